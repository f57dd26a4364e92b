using System.Collections.Generic;
using EvneDor.MiniJSON;
using EvneDor.StaticDataAPI.Core;
using UnityEngine;

namespace EvneDor.StaticDataAPI.StaticDataCache
{
	/// <summary>
	/// Keeps one sector of static data (a document of the StaticDataAPI) on the device. The last
	/// document fetched is saved in PlayerPrefs as a CacheState; GetDocumentSync hands it back at
	/// once and GetDocument asks the server for a newer one.
	/// </summary>
	public abstract class StaticDataCache
	{
		public delegate void DocumentCallback(FuzzNetError lError, Dictionary<string, object> lData, bool lChangesOccurred);

		/// <summary>
		/// The document's name on the server.
		/// </summary>
		public abstract string SectorName { get; }

		/// <summary>
		/// Checks a document fetched at run time; one that fails is not taken.
		/// </summary>
		protected virtual bool RuntimeValidate(Dictionary<string, object> content)
		{
			return content != null;
		}

		/// <summary>
		/// Checks a document when the game's data is built.
		/// </summary>
		protected virtual bool BuildtimeValidate(Dictionary<string, object> content)
		{
			return RuntimeValidate(content);
		}

		private string PrefsKey { get { return "StaticDataCache_" + SectorName; } }

		/// <summary>
		/// The cached document (values naming a class come back as those objects); empty if none.
		/// </summary>
		public Dictionary<string, object> GetDocumentSync()
		{
			GetStaticDataResponse lCached = LoadCached();
			return (lCached != null && lCached.StaticData != null) ? lCached.StaticData : new Dictionary<string, object>();
		}

		/// <summary>
		/// Asks the server for the document if it is newer than the cached one. The callback gets
		/// the new document and true, or the cached one and false (with the error if it failed).
		/// </summary>
		public void GetDocument(DocumentCallback lCallback, BasicFuzzNetter lFuzzNetter = null)
		{
			if (lFuzzNetter == null)
			{
				lFuzzNetter = FuzzNetterManager.Instance.GetFuzzNetter();
			}
			if (lFuzzNetter == null)
			{
				lCallback(new FuzzNetError { message = "No FuzzNetter to fetch " + SectorName }, GetDocumentSync(), false);
				return;
			}

			GetStaticDataResponse lCached = LoadCached();
			GetStaticDataRequestIfNewer lRequest = new GetStaticDataRequestIfNewer();
			lRequest.DocumentName = SectorName;
			if (lCached != null)
			{
				lRequest.TimeStamp = lCached.TimeStamp;
				lRequest.VariationName = lCached.VariationName;
			}
			lRequest.fuzznetRequestCompleteCallback = (FuzzNetRequest lDone) =>
			{
				GetStaticDataResponse lNew = lDone.fuzznetResponse as GetStaticDataResponse;
				if (lDone.fuzznetError != null || lNew == null)
				{
					// Any other reply (a timestamp) means the cached document is current.
					lCallback(lDone.fuzznetError, GetDocumentSync(), false);
				}
				else if (!RuntimeValidate(lNew.StaticData))
				{
					lCallback(new FuzzNetError { message = "Static data '" + SectorName + "' failed validation" }, GetDocumentSync(), false);
				}
				else
				{
					CacheState lState = new CacheState();
					lState.StaticDataResponse = lNew;
					lState.ClientVersion = lFuzzNetter.ClientVersion;
					lState.ClientBuildType = lFuzzNetter.ClientBuildType;
					PlayerPrefs.SetString(PrefsKey, lState.Serialise());
					PlayerPrefs.Save();
					lCallback(null, lNew.StaticData, true);
				}
			};
			lFuzzNetter.Send(lRequest, new BasicFuzzNetter.Options { networkErrorAsFuzzNetError = true });
		}

		private GetStaticDataResponse LoadCached()
		{
			Dictionary<string, object> lJson = Json.Deserialize(PlayerPrefs.GetString(PrefsKey, "")) as Dictionary<string, object>;
			if (lJson == null)
			{
				return null;
			}
			CacheState lState = new CacheState();
			lState.Deserialise(lJson);
			return lState.StaticDataResponse;
		}
	}
}
