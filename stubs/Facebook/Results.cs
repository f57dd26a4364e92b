// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the result interfaces handed to callbacks, and the one
// result class the stand-in fills.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IAccessTokenRefreshResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
		IList<object> ResultList { get; }
		Texture2D Texture { get; }
	}

	public interface IAppLinkResult : IResult
	{
		string Url { get; }
		string TargetUrl { get; }
		string Ref { get; }
		IDictionary<string, object> Extras { get; }
	}

	internal class LocalResult : ILoginResult, IAccessTokenRefreshResult, IGraphResult, IAppLinkResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }
		public IList<object> ResultList { get; set; }
		public Texture2D Texture { get; set; }
		public string Url { get; private set; }
		public string TargetUrl { get; private set; }
		public string Ref { get; private set; }
		public IDictionary<string, object> Extras { get; private set; }

		public void SetDictionary(IDictionary<string, object> lDictionary)
		{
			ResultDictionary = lDictionary;
			RawResult = JsonConvert.SerializeObject(lDictionary);
		}

		public static LocalResult NoAppLink()
		{
			LocalResult lResult = new LocalResult();
			lResult.Url = string.Empty;
			lResult.TargetUrl = string.Empty;
			lResult.Ref = string.Empty;
			lResult.Extras = new Dictionary<string, object>();
			lResult.SetDictionary(new Dictionary<string, object> { { "url", string.Empty } });
			return lResult;
		}
	}
}
