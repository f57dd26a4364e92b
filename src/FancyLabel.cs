/*
 * Animated message label. Show sets the text, activates the object and plays the intro tweens, and
 * can hide again after a duration. Hiding plays the outro tweens, or plays the intro tweens in
 * reverse when there are none and m_RecycleIntroForOutro is set. When the longest tween in a group
 * finishes, it fires OnIntroComplete or OnOutroComplete; OnOutroComplete deactivates the object
 * and runs the stored callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FancyLabel : MonoBehaviour 
{
    /*===============================================================
        PROPERTIES
    ===============================================================*/

    [SerializeField]
    private UILabel m_Label;
    [SerializeField]
    private UILabel m_SubLabel;
    [SerializeField]
    private UITweener[] m_IntroTweens;
    [SerializeField]
    private UITweener[] m_OutroTweens;
    [SerializeField]
    private bool m_RecycleIntroForOutro;

    private Action m_OnIntroComplete;
    private Action m_OnOutroComplete;

    /*===============================================================
        FUNCTIONS
    ===============================================================*/

    public virtual void Show(string lMessage, string lSubtext, float lDuration = 0f, Action lOnIntroComplete = null, Action lOnOutroComplete = null)
    {
        this.m_Label.text = lMessage;

        if (m_SubLabel != null)
            this.m_SubLabel.text = lSubtext;

        // Both callbacks are overwritten on each Show, so callbacks from an earlier Show are
        // dropped.
        this.m_OnIntroComplete = lOnIntroComplete;
        this.m_OnOutroComplete = lOnOutroComplete;

        this.gameObject.SetActive(true);
        this._PlayTweenGroup(m_IntroTweens, true, true);

        // A duration of zero or less keeps the label up until Hide or HideImmediate is called.
        if (lDuration > 0f)
            StartCoroutine(this._HideAfterDelay(lDuration));
    }

    public void Hide(Action lOnComplete = null)
    {
        // Stopping coroutines cancels a timed hide still pending from Show, so the outro starts
        // only once.
        StopAllCoroutines();

        // A null argument keeps the outro callback given to Show.
        if (lOnComplete != null)
            m_OnOutroComplete = lOnComplete;

        StartCoroutine(this._HideAfterDelay(0f));
    }

    public void HideImmediate()
    {
        StopAllCoroutines();
        // No outro plays and OnOutroComplete is not called, so the stored outro callback does not
        // run.
        this.gameObject.SetActive(false);
    }

    private IEnumerator _HideAfterDelay(float lDelay)
    {
        if (lDelay > 0f)
        {
            yield return new WaitForSeconds(lDelay);
        }

        // With no outro tweens and recycling off, nothing plays, so the object stays active and
        // OnOutroComplete is not reached.
        if (m_OutroTweens == null || m_OutroTweens.Length == 0)
        {
            if (m_RecycleIntroForOutro)
            {
                this._PlayTweenGroup(m_IntroTweens, false, false);
            }
        }
        else
        {
            this._PlayTweenGroup(m_OutroTweens, true, false);
        }
    }

    private void _PlayTweenGroup(UITweener[] lTweens, bool lForward, bool lIntro)
    {
        // Needs at least one tween. The longest tween carries the completion callback, and on a
        // tie the earlier one is kept. Each tween's onFinished is cleared first so callbacks from
        // a previous play do not fire.
        UITweener lLongestTween = lTweens[0];
        float lDuration = lLongestTween.duration;

        for (int i = 0; i < lTweens.Length; ++i)
        {
            if (lTweens[i].duration > lDuration)
            {
                lDuration = lTweens[i].duration;
                lLongestTween = lTweens[i];
            }

            lTweens[i].onFinished = null;

            if (lForward)
            {
                lTweens[i].PlayForward();
            }
            else
            {
                lTweens[i].PlayReverse();
            }

            lTweens[i].ResetToBeginning();
        }

        if (lIntro)
        {
            lLongestTween.onFinished = new List<EventDelegate>() { new EventDelegate(this.OnIntroComplete)};
        }
        else
        {
            lLongestTween.onFinished = new List<EventDelegate>() { new EventDelegate(this.OnOutroComplete) };
        }
    }

    public void SetLabelColours(Color lGradientTop, Color lGradientBottom, Color lEffectColor)
    {
        m_Label.gradientBottom = lGradientBottom;
        m_Label.gradientTop = lGradientTop;
        m_Label.effectColor = lEffectColor;

        if (m_SubLabel != null)
        {
            m_SubLabel.gradientBottom = lGradientBottom;
            m_SubLabel.gradientTop = lGradientTop;
            m_SubLabel.effectColor = lEffectColor;
        }
    }

    protected virtual void OnIntroComplete()
    {
        if (m_OnIntroComplete != null)
        {
            m_OnIntroComplete();
        }
    }

    protected virtual void OnOutroComplete()
    {
        this.gameObject.SetActive(false);

        if (m_OnOutroComplete != null)
        {
            m_OnOutroComplete();
        }
    }
}
