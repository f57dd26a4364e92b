using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrivaRo.FFBundleManager
{
	/// <summary>
	/// One bundle the game can fetch.
	/// </summary>
	[Serializable]
	public class AssetBundleInfo
	{
		public string Name;
	}

	/// <summary>
	/// Every bundle the game can fetch.
	/// </summary>
	[Serializable]
	public class AssetBundleDatabase
	{
		public List<AssetBundleInfo> assetBundles = new List<AssetBundleInfo>();
	}

	/// <summary>
	/// A bundle the manager holds in memory.
	/// </summary>
	public class LoadedAssetBundle
	{
		public AssetBundle m_AssetBundle;

		public LoadedAssetBundle( AssetBundle lAssetBundle )
		{
			m_AssetBundle = lAssetBundle;
		}
	}

	/// <summary>
	/// Handed to a load callback: the bundle asked for and the loaded bundle, null when it could
	/// not be loaded.
	/// </summary>
	public class AssetBundleLoadedArgs
	{
		public string bundleName;
		public LoadedAssetBundle loadedBundle;

		public AssetBundleLoadedArgs( string lBundleName, LoadedAssetBundle lLoadedBundle )
		{
			bundleName = lBundleName;
			loadedBundle = lLoadedBundle;
		}
	}
}
