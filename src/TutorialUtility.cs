/*
 * Drives tutorial hints. One is a finger graphic placed over a world point and tweened along a
 * drag offset; the other is a character prompt found lazily in the scene. Hide resets the finger
 * tween group, hides the finger and hides the prompt if one was found.
 */
using UnityEngine;
using BriviRix.Markers;

public class TutorialUtility : MonoBehaviour
{
    [SerializeField] TweenGroupController m_TweenController;
    [SerializeField] GameObject m_FingerRoot;
    [SerializeField] TweenPosition m_PositionTween;

    GameObject m_WorldFingerRoot;
    TweenPosition m_WorldFingerTween;
    UICharacterPrompt m_PromptMessage;

    void Awake()
    {
        m_FingerRoot.SetActive(false);
    }

    public void ShowPromptMessage(string lHeading, string lMessage, bool lTop)
    {
        if (m_PromptMessage == null)
        {
            // The search runs only while no prompt is cached; if none exists in the scene, the
            // call does nothing.
            m_PromptMessage = FindObjectOfType<UICharacterPrompt>();
        }

        if (m_PromptMessage != null)
        {
            m_PromptMessage.ShowPromptMessage(lHeading, lMessage, lTop, false, null);
        }
    }

    public void PlayWorldFingerDrag(Vector3 lWorldPosOrigin, Vector3 lDeltaMove)
    {
        m_FingerRoot.SetActive(true);

        // Maps a world point seen by the main camera into the UI camera's space, then the next
        // line flattens z to 0.
        NGUIMath.OverlayPosition(m_FingerRoot.transform, lWorldPosOrigin, Camera.main, SingletonMonoBehaviour<UI>.Instance.UICameraRef);
        m_FingerRoot.transform.position = new Vector3(m_FingerRoot.transform.position.x, m_FingerRoot.transform.position.y, 0.0f);

        // The tween runs in local space: a finger at (100, 50, 0) with lDeltaMove (0, -80, 0)
        // moves to (100, -30, 0), so lDeltaMove is in local units.
        m_PositionTween.from = m_FingerRoot.transform.localPosition;
        m_PositionTween.to = m_FingerRoot.transform.localPosition + lDeltaMove;

        m_TweenController.PlayTweenGroupForward("FingerDrag", false, true);
    }

    public void Hide()
    {
        m_TweenController.Reset("FingerDrag");
        m_FingerRoot.SetActive(false);

        if (m_PromptMessage != null)
        {
            m_PromptMessage.Hide();
        }
    }
}
