/*
 * Plays the match intro camera as a chain of three named tween groups: TunnelExit, then TeamPanA,
 * then TeamPanB. The camera pose is read from a tweened anchor. PlayIntro stores a completion
 * action and activates this behaviour through the camera controller. BeginUse resets the groups,
 * subscribes to group-finished events, starts TunnelExit and records it. TweenGroupComplete
 * advances only when the finished group matches the recorded one, and SkipIntro ends the chain.
 */
using System;
using UnityEngine;

public class CameraBehaviour_Intro : CameraBehaviour 
{
    [SerializeField]
    [Tooltip("Tweened transform that will represent the position/orientation for this behaviour.")]
    private Transform m_Anchor;
    
    [SerializeField]
    [Tooltip("Controller for the tweens that power the introduction camera.")]
    private TweenGroupController m_TweenController;

    private Action m_OnComplete;
    private bool m_IntroPlaying = false;

    private string m_GroupTweenPlaying = String.Empty;

    /// <summary>
    /// The pose comes from the anchor, so the tweens drive the camera by moving that transform.
    /// </summary>
    public override Vector3 Position { get { return m_Anchor.position; } }

    public override Quaternion Rotation { get { return m_Anchor.rotation; } }

    public override float FOV { get { return m_FieldOfView; } }

    public override void BeginUse()
    {
        base.BeginUse();

        m_TweenController.Reset("TeamPanB");
        m_TweenController.Reset("TeamPanA");
        m_TweenController.Reset("TunnelExit");

        // Removed again in SkipIntro; the handler ignores finish events for groups other than
        // m_GroupTweenPlaying.
        m_TweenController.OnTweenGroupFinished += TweenGroupComplete;

        SingletonMonoBehaviour<Transitions>.Instance.PlayTransition(Transitions.eTransitionTypes.BlackFade, null, null);

        m_TweenController.PlayTweenGroupForward("TunnelExit", false);
        GameHUD.Instance.TogglePerMatchUI(SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasReceivedStarterPack);

        m_GroupTweenPlaying = "TunnelExit";
        m_IntroPlaying = true;
    }

    void TweenGroupComplete(int lGroup, string lGroupName)
    {
        // Without the starter pack the intro ends after the tunnel exit; otherwise it continues to
        // the team pans.
        if(lGroupName.Equals("TunnelExit") && m_GroupTweenPlaying == "TunnelExit")
        {
            if (!SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasReceivedStarterPack)
            {
                SkipIntro();
            }
            else
            {
                GameHUD.Instance.TogglePerMatchUI(false);
                m_TweenController.PlayTweenGroupForward("TeamPanA", false);
                m_GroupTweenPlaying = "TeamPanA";
            }
        }
        else if (lGroupName.Equals("TeamPanA") && m_GroupTweenPlaying == "TeamPanA")
        {
            m_TweenController.PlayTweenGroupForward("TeamPanB", false);
            m_GroupTweenPlaying = "TeamPanB";
        }
        else if (lGroupName.Equals("TeamPanB") && m_GroupTweenPlaying == "TeamPanB")
        {
            SkipIntro();
        }
    }

    public void PlayIntro(Action lOnComplete)
    {
        m_OnComplete = lOnComplete;
        SingletonMonoBehaviour<CameraController>.Instance.BeginUse(this.name, false);
    }

    public void SkipIntro()
    {
        // Without an active game the completion action is not run, and the controller's current
        // behaviour is cleared instead.
        if (SingletonMonoBehaviour<MatchController>.Instance.ActiveGame != null)
        {
            // m_IntroPlaying makes the completion run at most once per BeginUse, even if SkipIntro
            // is called again.
            if (m_IntroPlaying)
            {
                GameHUD.Instance.TogglePerMatchUI(false);
                m_IntroPlaying = false;
                m_TweenController.OnTweenGroupFinished -= TweenGroupComplete;

                if (m_OnComplete != null)
                {
                    m_OnComplete();
                }
            }
        }
        else
        {
            SingletonMonoBehaviour<CameraController>.Instance.ClearCameraBehaviour();
        }
    }
}
