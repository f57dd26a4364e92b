/*
 * Plays the CameraPan tween group on its anchor and calls back when a group finishes; PlayMatchEnd
 * stores the callback and asks the CameraController to switch to this behaviour by name.
 */
using System;
using UnityEngine;

/// <summary>
/// Camera used at the end of a match when the winner is announced.
/// </summary>
public class CameraBehaviour_MatchEnd : CameraBehaviour
{
	[SerializeField, Tooltip("Tweened transform that will represent the position/orientation for this behaviour.")]
	private Transform m_Anchor;
	[SerializeField, Tooltip("Controller for the tweens that power the introduction camera.")]
	private TweenGroupController m_TweenController;

	private Action m_OnComplete;
	private string m_GroupTweenPlaying = string.Empty;

	/// <summary>
	/// The controller reads the pose from the tweened anchor rather than from this object's
	/// transform.
	/// </summary>
	public override Vector3 Position { get { return m_Anchor.position; } }
	public override Quaternion Rotation { get { return m_Anchor.rotation; } }
	public override float FOV { get { return m_FieldOfView; } }

	public void PlayMatchEnd(Action lOnComplete)
    {
		m_OnComplete = lOnComplete;
		SingletonMonoBehaviour<CameraController>.Instance.BeginUse(name, false);
	}

	public override void BeginUse()
    {
		base.BeginUse();
		// Reset first so every use replays the pan from its start.
		m_TweenController.Reset("CameraPan");
		m_TweenController.PlayTweenGroupForward("CameraPan", false);
		// Removed before subscribing so repeated uses keep a single subscription.
		m_TweenController.OnTweenGroupFinished -= TweenGroupComplete;
		m_TweenController.OnTweenGroupFinished += TweenGroupComplete;
	}


	private void TweenGroupComplete(int lGroup, string lGroupName)
    {
		// Runs for any finished group, whatever its name.
		m_OnComplete();
	}
}
