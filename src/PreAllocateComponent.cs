using System;
using UnityEngine;

/// <summary>
/// Reserves a block of managed memory at start-up and lets it go, so the heap is grown once
/// before the game needs it.
/// </summary>
public class PreAllocateComponent : MonoBehaviour
{
	public int m_PreallocMegabytes = 64;

	private Action m_OnChosen;

	/// <summary>
	/// Allocates m_PreallocMegabytes in 1 MB blocks and drops them; lCollect runs the collector
	/// afterwards, so the space is free but kept by the heap.
	/// </summary>
	public void Preallocate( bool lCollect )
	{
		byte[][] lBlocks = new byte[m_PreallocMegabytes][];
		for ( int i = 0; i < lBlocks.Length; i++ )
		{
			lBlocks[i] = new byte[1024 * 1024];
		}
		lBlocks = null;
		if ( lCollect )
		{
			GC.Collect();
		}
	}

	/// <summary>
	/// Shows a window for picking the size; lOnChosen runs once the chosen size is allocated.
	/// </summary>
	public void ShowDebugWindow( Action lOnChosen )
	{
		m_PreallocMegabytes = PlayerPrefs.GetInt( LandingSceneController.kPrefKey_PreAllocate, m_PreallocMegabytes );
		m_OnChosen = lOnChosen;
	}

	private void OnGUI()
	{
		if ( m_OnChosen == null )
		{
			return;
		}
		GUILayout.Label( "Pre-allocate: " + m_PreallocMegabytes + " MB" );
		if ( GUILayout.Button( "-16" ) )
		{
			m_PreallocMegabytes = Mathf.Max( 0, m_PreallocMegabytes - 16 );
		}
		if ( GUILayout.Button( "+16" ) )
		{
			m_PreallocMegabytes += 16;
		}
		if ( GUILayout.Button( "OK" ) )
		{
			Action lDone = m_OnChosen;
			m_OnChosen = null;
			Preallocate( true );
			lDone();
		}
	}
}
