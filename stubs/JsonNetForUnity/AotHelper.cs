// Stand-in for Json.NET for Unity's AotHelper: on AOT platforms its Ensure* calls keep generic
// Json.NET types from being stripped. Under the .NET runtime nothing is stripped, so they do nothing.
namespace Newtonsoft.Json.Utilities
{
	public static class AotHelper
	{
		public static void EnsureType<T>() where T : new() { }
		public static void EnsureList<T>() { }
		public static void EnsureDictionary<TKey, TValue>() { }
	}
}
