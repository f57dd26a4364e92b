// Stand-in for Full Inspector (editor extension): the game only names the namespace in usings and uses none of its
// types; a namespace exists in an assembly only with a type in it.
namespace FullInspector
{
	internal static class NamespaceHolder
	{
	}
}
