/*
 * Runs a two-phase screen transition over a hex grid. PlayTransition plays the "Transition" and
 * "Shine" tween groups forward. When a non-Shine group finishes, the midway callbacks fire and
 * "Transition" plays in reverse. The next finish fires the complete callbacks and deactivates the
 * object. m_PlayDirection tracks the phase, and each callback event is cleared right after it
 * fires. After the grid is rebuilt, OnRefresh staggers cell tween delays by distance from a
 * control marker and tints sprites randomly.
 */
using System;
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Provide centered animation for a grid of objects.
/// </summary>
////////////////////////////////////////////////////////////////////////////////
public class HexTransition : HexGrid, ISuspendable
{
    [UnityEngine.SerializeField]
    private UnityEngine.Transform m_ControlMarker;

    [UnityEngine.SerializeField]
    private float m_MaxDelay;

    [UnityEngine.SerializeField]
    private TweenGroupController m_TweenController;

    [SerializeField]
    private Gradient m_ColourRange;

    private event Action m_MidwayCallback;
    private event Action m_CompleteCallback;

    private ePlayDirection m_PlayDirection;


	public bool IsTransitioning
	{
		get
		{
			return m_PlayDirection != ePlayDirection.NONE;
		}
	}


    /// <summary>
    /// A frame-delayed command that fires and clears any pending midway callbacks, then reverses
    /// the "Transition" group; OnExecute returns true whether or not anything was pending.
    /// </summary>
    public class MidwayCallbackCommand : FrameDelayCommand<HexTransition>
    {
        public MidwayCallbackCommand(HexTransition lHexTransition, int lFrameToExecute)
            : base(lHexTransition, lFrameToExecute)
        {
        }


        public override void Cancel()
        {
        }


        public override bool OnExecute()
        {
            if (ObjectRef.m_MidwayCallback != null)
            {
                // Copying and clearing before invoking means callbacks added during the call are
                // kept for a later fire rather than wiped by the clear.
                Action copy = ObjectRef.m_MidwayCallback;
                ObjectRef.m_MidwayCallback = null;
                copy();

                ObjectRef.m_TweenController.PlayTweenGroupReverse("Transition", false, true);
            }
            return true;
        }
    }


    /// <summary>
    /// A frame-delayed command that fires and clears any pending complete callbacks, returning true
    /// in both cases.
    /// </summary>
    public class CompleteCallbackCommand : FrameDelayCommand<HexTransition>
    {
        public CompleteCallbackCommand(HexTransition lHexTransition, int lFrameToExecute)
            : base(lHexTransition, lFrameToExecute)
        {
        }


        public override void Cancel()
        {
        }


        public override bool OnExecute()
        {
            if (ObjectRef.m_CompleteCallback != null)
            {
                Action lCopy = ObjectRef.m_CompleteCallback;
                ObjectRef.m_CompleteCallback = null;
                lCopy();
            }
            return true;
        }
    }

    private void Awake()
    {
        if (m_TweenController == null)
        {
            m_TweenController = GetComponent<TweenGroupController>();
        }

        // Removing the handler before adding it keeps a single subscription on the controller.
        m_TweenController.OnTweenGroupFinished -= OnTweenComplete;
        m_TweenController.OnTweenGroupFinished += OnTweenComplete;

        m_PlayDirection = ePlayDirection.NONE;

        // The component is registered for suspend and resume notices only when a suspension
        // controller exists at Awake.
        if (SuspensionController.Instance != null)
        {
            SuspensionController.Instance.Register(this);
        }
    }

    public void ResetTransition()
    {
        m_TweenController.Reset();
        m_PlayDirection = ePlayDirection.NONE;
    }


    public void PlayTransition(Action lMidwayCallback, Action lCompleteCallback)
    {
        // Callbacks are added even while a transition runs, so they join the pending lists of that
        // run.
        m_MidwayCallback += lMidwayCallback;
        m_CompleteCallback += lCompleteCallback;

        if (m_PlayDirection == ePlayDirection.NONE)
        {
            gameObject.SetActive(true);

            m_TweenController.Reset();
            m_PlayDirection = ePlayDirection.FORWARD;
            
            m_TweenController.PlayTweenGroupForward("Transition",false,true);            
            m_TweenController.PlayTweenGroupForward("Shine",false,true);
        }
        else
        {
            Debug.LogError("HexTransition already running");
            // In the reverse phase the screen has already been covered, so the newly added midway
            // callback fires at once. The complete callback still waits for this run's end.
            if (m_PlayDirection == ePlayDirection.REVERSE)
            {
                // Second callback done quickly, we want the covered callback to be called before it.
                DoCoveredCallback();
            }
        }
    }


    private void OnTweenComplete(int lGroup, string lGroupName, TweenGroupController.Direction lDirection)
    {
        // "Shine" is just there for the visual flare of colours, not part of 
        // the transition to state the covered point.
        if (!lGroupName.Contains("Shine"))
        {
            SingletonMonoBehaviour<Transitions>.Instance.StartCoroutine(MidTransitionDelay());
        }
    }

    
    protected override void OnRefresh()
    {
        base.OnRefresh();
        
        // These are the tweens on the cells that HexGrid.Refresh has just spawned under
        // m_TargetParent.
        UITweener[] lTweens                 = m_TargetParent.GetComponentsInChildren<UITweener>();

        float lMinDistance                  = float.MaxValue;
        float lMaxDistance                  = float.MinValue;

        for (int i = 0; i < lTweens.Length; ++i)
        {
            float lDistance                 = Vector3.Distance(lTweens[i].transform.position, m_ControlMarker.position);
            if (lDistance < lMinDistance)
            {
                lMinDistance = lDistance;
            }
            if (lDistance > lMaxDistance)
            {
                lMaxDistance = lDistance;
            }
            // At this point delay temporarily holds the raw distance; the next loop turns it into
            // seconds.
            lTweens[i].delay                = lDistance;
        }

        for (int i = 0; i < lTweens.Length; ++i)
        {
            // Worked example with distances from 50 to 250 and m_MaxDelay 1: a cell at 150 gets
            // (150-50)/250 = 0.4. The farthest cell gets 0.8, reaching m_MaxDelay only when the
            // nearest cell sits at distance 0.
            float lNormalise                = (lTweens[i].delay - lMinDistance) / lMaxDistance;
            lTweens[i].delay                = m_MaxDelay * lNormalise;
        }

        for (int i = 0; i < lTweens.Length; ++i)
        {
            UISprite lSprite                = lTweens[i].GetComponent<UISprite>();
            if (lSprite != null)
            {
                // Random.value lies in [0, 1], so each sprite takes a random point along the
                // gradient.
                lSprite.color               = m_ColourRange.Evaluate(UnityEngine.Random.value);
            }
        }
    }


    private System.Collections.IEnumerator MidTransitionDelay()
    {
        yield return new WaitForSeconds(0.0f);
        // A FORWARD finish means the screen is covered, and a REVERSE finish means it is uncovered
        // again. NONE, for example after a reset, does nothing.
        switch(m_PlayDirection)
        {
            case ePlayDirection.FORWARD:
                DoCoveredCallback();
                m_TweenController.PlayTweenGroupReverse("Transition", false, true);
                m_PlayDirection = ePlayDirection.REVERSE;
                break;
            case ePlayDirection.REVERSE:
                DoCompleteCallback();
                m_PlayDirection = ePlayDirection.NONE;
                break;
        }
    }


    private void DoCoveredCallback()
    {
        if (m_MidwayCallback != null)
        {
            Action lCopy = m_MidwayCallback;
            m_MidwayCallback = null;
            lCopy();
        }
    }


    private void DoCompleteCallback()
    {
        if (m_CompleteCallback != null)
        {
            Action lCopy = m_CompleteCallback;
            m_CompleteCallback = null;
            lCopy();

            // The object is deactivated only when complete callbacks were pending.
            gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Unlike ResetTransition, this also stops this object's coroutines and drops all pending
    /// callbacks.
    /// </summary>
    private void OnPreRestart()
    {
        StopAllCoroutines();
        m_TweenController.Reset();
        m_PlayDirection = ePlayDirection.NONE;
        m_MidwayCallback = null;
        m_CompleteCallback = null;
    }

    /// <summary>
    /// Suspend and resume only reset the tweens and phase. Pending callbacks stay attached and fire
    /// with the next PlayTransition run.
    /// </summary>
    public void OnSuspend(bool lFullSuspend)
    {
        ResetTransition();
    }

    public void OnResume(bool lFullSuspend, float lDurationOfSuspend, bool lWillTriggerRestart)
    {
        ResetTransition();
    }


    private enum ePlayDirection
    {
        NONE,
        FORWARD,
        REVERSE,
    }
}
