using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace BrivaRo.FFBundleManager
{
	/// <summary>
	/// Loads asset bundles one request at a time: from memory, from a file on the device (built in,
	/// or cached by an earlier download), or downloaded from the bundle server into the cache.
	/// </summary>
	public class AssetBundleManager : SingletonMonoBehaviour<AssetBundleManager>
	{
		public enum LoadedState
		{
			NotLoaded,
			NotDownloaded,
			Unloaded,
			Memory,
			FilePath,
			NOTLOADED
		}

		public enum E_ASSET_CACHE_VERSION
		{
			BOOT
		}

		private class Request
		{
			public string m_BundleName;
			public Action<AssetBundleLoadedArgs> m_Callback;
		}

		[SerializeField]
		private AssetBundleDatabase m_AssetDatabase = new AssetBundleDatabase();

		/// <summary>
		/// Bundles shipped inside the app, so they load without a download.
		/// </summary>
		[SerializeField]
		private string[] m_BuiltInBundles = { "generic_players" };

		/// <summary>
		/// Where bundles are downloaded from ({0} is the bundle name); empty means none can be.
		/// </summary>
		[SerializeField]
		private string m_ServerURL = string.Empty;

		private Dictionary<string, LoadedAssetBundle> m_Loaded = new Dictionary<string, LoadedAssetBundle>();
		private Queue<Request> m_Queue = new Queue<Request>();
		private bool m_Serving;
		private WWW m_Download;

		public AssetBundleDatabase AssetDatabase { get { return m_AssetDatabase; } }

		private string CachePath( string lBundleName )
		{
			return Path.Combine( Application.persistentDataPath, "AssetBundles", lBundleName );
		}

		public LoadedState GetLoadedState( string lBundleName )
		{
			if ( m_Loaded.ContainsKey( lBundleName ) )
			{
				return LoadedState.Memory;
			}
			if ( Array.IndexOf( m_BuiltInBundles, lBundleName ) >= 0 || File.Exists( CachePath( lBundleName ) ) )
			{
				return LoadedState.FilePath;
			}
			return LoadedState.NotLoaded;
		}

		public void LoadAssetBundle( string lBundleName, E_ASSET_CACHE_VERSION lCacheVersion, Action<AssetBundleLoadedArgs> lCallback )
		{
			LoadAssetAsync( lBundleName, null, null, lCacheVersion, lCallback );
		}

		/// <summary>
		/// Queues a load; the callback runs in a later frame, once the requests before it are served. A request with
		/// no bundle name only waits its turn.
		/// </summary>
		public void LoadAssetAsync( string lBundleName, string lAssetName, Type lType, E_ASSET_CACHE_VERSION lCacheVersion, Action<AssetBundleLoadedArgs> lCallback )
		{
			m_Queue.Enqueue( new Request { m_BundleName = lBundleName, m_Callback = lCallback } );
			if ( !m_Serving )
			{
				StartCoroutine( ServeQueue() );
			}
		}

		private IEnumerator ServeQueue()
		{
			m_Serving = true;
			yield return null;
			while ( m_Queue.Count > 0 )
			{
				Request lRequest = m_Queue.Dequeue();
				string lName = lRequest.m_BundleName;
				LoadedAssetBundle lBundle = null;
				if ( lName != null )
				{
					LoadedState lState = GetLoadedState( lName );
					if ( lState == LoadedState.NotLoaded && !string.IsNullOrEmpty( m_ServerURL ) )
					{
						m_Download = new WWW( string.Format( m_ServerURL, lName ) );
						yield return m_Download;
						if ( m_Download != null && string.IsNullOrEmpty( m_Download.error ) )
						{
							Directory.CreateDirectory( Path.GetDirectoryName( CachePath( lName ) ) );
							File.WriteAllBytes( CachePath( lName ), m_Download.bytes );
							lState = LoadedState.FilePath;
						}
						else
						{
							Debug.LogWarning( "[AssetBundleManager] Download failed: " + lName );
						}
						m_Download = null;
					}
					if ( lState == LoadedState.Memory )
					{
						lBundle = m_Loaded[lName];
					}
					else if ( lState == LoadedState.FilePath )
					{
						lBundle = new LoadedAssetBundle( AssetBundle.LoadFromFile( CachePath( lName ) ) );
						m_Loaded[lName] = lBundle;
					}
				}
				if ( lRequest.m_Callback != null )
				{
					lRequest.m_Callback( new AssetBundleLoadedArgs( lName, lBundle ) );
				}
			}
			m_Serving = false;
		}

		public void UnloadAssetBundle( string lBundleName )
		{
			LoadedAssetBundle lBundle;
			if ( lBundleName != null && m_Loaded.TryGetValue( lBundleName, out lBundle ) )
			{
				lBundle.m_AssetBundle.Unload( false );
				m_Loaded.Remove( lBundleName );
			}
		}

		/// <summary>
		/// 1 when nothing is loading, else the progress of the current download.
		/// </summary>
		public float GetLoadingProgress()
		{
			return m_Download != null ? m_Download.progress : 1f;
		}

		/// <summary>
		/// Drops the queued requests and the current download; their callbacks never run.
		/// </summary>
		public void CancelAllDownloads()
		{
			StopAllCoroutines();
			if ( m_Download != null )
			{
				m_Download.Dispose();
				m_Download = null;
			}
			m_Queue.Clear();
			m_Serving = false;
		}
	}
}
