using UnityEngine;

/// <summary>
/// Hands out the AssetProvider through which the UI loads team art from the loaded bundles.
/// </summary>
public class GameAssetBundleSystem : SingletonMonoBehaviour<GameAssetBundleSystem>
{
	private AssetProvider m_AssetProvider = new AssetProvider();

	public AssetProvider GetAssetProvider()
	{
		return m_AssetProvider;
	}

	/// <summary>
	/// Loads assets by name from the loaded bundles. Art that no bundle holds comes back as a
	/// blank texture, and any other missing asset as null.
	/// </summary>
	public class AssetProvider
	{
		/// <summary>
		/// Looks in the named bundle, or in every loaded bundle when the name is empty.
		/// </summary>
		public T LoadAsset<T>( string lBundleName, string lAssetName ) where T : Object
		{
			foreach ( AssetBundle lBundle in AssetBundle.GetAllLoadedAssetBundles() )
			{
				if ( string.IsNullOrEmpty( lBundleName ) || lBundle.name == lBundleName )
				{
					T lAsset = lBundle.LoadAsset<T>( lAssetName );
					if ( lAsset != null )
					{
						return lAsset;
					}
				}
			}
			return typeof( T ).IsAssignableFrom( typeof( Texture2D ) ) ? new Texture2D( 1, 1 ) as T : null;
		}

		public T LoadAsset<T>( string lAssetName ) where T : Object
		{
			return LoadAsset<T>( string.Empty, lAssetName );
		}
	}
}
