/*
 * Predicts the physics state some frames ahead. It captures a snapshot of the live simulation,
 * steps it lFrames times, captures the result, then restores the first snapshot so live play goes
 * on unchanged. Predict keeps that result for OnGUI to draw, and SimulateFuture returns it. Both
 * do nothing while m_Enabled is false.
 */
using System;
using BrivaRo.Physics2D;
using UnityEngine;

public class Clairvoyant : SingletonMonoBehaviour<Clairvoyant>
{
	private PhysicsSnapshot m_Present;
	private PhysicsSnapshot m_Future;

	public static int FrameAhead = 100;
	int m_IncreaseIndex = 0, m_DecreaseIndex = 0;

	bool m_Enabled = false;

	public void Predict( int lFrames )
	{
		if (!m_Enabled)
			return;
		
		m_Future = SimulateFuture (lFrames);
	}

	public PhysicsSnapshot SimulateFuture( int lFrames )
	{
		if (!m_Enabled)
			return null;
		m_Present = PhysicsManager.Instance.CaptureSnapshot ();

		DateTime currTime = DateTime.Now;
		for ( int i = 0; i < lFrames; ++i )
			PhysicsManager.Instance.SimulateStep( false );

		PhysicsSnapshot future = PhysicsManager.Instance.CaptureSnapshot();

		float diff = (float)(DateTime.Now - currTime).TotalSeconds;
		Debug.LogWarning(string.Format("Clairvoyant too {0:0.000000} seconds to predict {1} frames.", diff, lFrames));
		// Restoring must come after the second capture; without it the live world would stay
		// lFrames steps ahead.
		PhysicsManager.Instance.AssumeSnapshot( m_Present );
		m_Present = null;
		return future;
	}

	public void ClearFuture()
	{
		m_Future = null;
	}

	void OnGUI()
	{
        if (!m_Enabled)
		    return;

		if ( m_Future != null )
			m_Future.DebugDraw( 1f );
	}
}
