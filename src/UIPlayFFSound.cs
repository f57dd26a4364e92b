/*
 * Plays an FFSoundMarker on one chosen trigger. The trigger can be a UI input message (click,
 * hover, press, select), the component being enabled or disabled, a tween group starting forward
 * at a set index, or a direct Play call. Input triggers are gated by CanPlay, which needs this
 * component enabled and, if the object has a UIButton, that button enabled. With a delay of zero
 * the sound plays at once. Otherwise a coroutine waits first, and OnDisable stops it unless the
 * trigger is OnDisable.
 */
using UnityEngine;
using System.Collections;
using IxmeZa;

public class UIPlayFFSound : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        Custom,
        OnEnable,
        OnDisable,
        TweenGroup,
    }

    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("trigger")]
    [Tooltip("The beahviour that triggers this audio to play.")]
    private Trigger m_Trigger = Trigger.OnClick;

    [SerializeField]
    private TweenGroupController m_TriggerGroupController = null;

    [SerializeField]
    private int m_TweenTriggerIndex = 0;

    [SerializeField]
    [Tooltip("The FFSoundMarker you wish to play when the trigger occurs.")]
    private FFSoundMarker m_Sound = null;

    [SerializeField]
    [Tooltip("Delay in seconds between the trigger and the sound playing.")]
    private float m_PlayDelay = 0f;

    [SerializeField]
    [TextArea]
    [Tooltip("Additional notes for developer convenience.")]
    private string m_Notes;

    /// <summary>
    /// Last hover or press value seen, used to drop repeated messages; OnMouseOver and OnPress both
    /// use it, each only when it is the configured trigger.
    /// </summary>
    private bool m_IsOver = false;

    private bool CanPlay
    {
        get
        {
            if(!enabled)
                return false;
            
            UIButton button = GetComponent<UIButton>();
            // With no button on the object, input is allowed whenever the component is enabled.
            return button == null || button.isEnabled;
        }
    }

    void OnEnable()
    {
        if(m_Trigger == Trigger.OnEnable)
            PlaySound();

        // Subscribing here and unsubscribing in OnDisable ties tween sounds to the component being
        // active; removing first avoids a double subscription.
        if (m_Trigger == Trigger.TweenGroup && m_TriggerGroupController != null)
        {
            m_TriggerGroupController.OnTweenGroupStarted -= OnTriggerTweenStarted;
            m_TriggerGroupController.OnTweenGroupStarted += OnTriggerTweenStarted;
        }
    }

    void OnTriggerTweenStarted(int lTweenIndex, TweenGroupController.Direction lDirection)
    {
        // Only a forward start of the configured tween index plays the sound.
        if (lTweenIndex == m_TweenTriggerIndex && lDirection == TweenGroupController.Direction.Forward)
        {
            PlaySound();
        }
    }

    void OnDisable()
    {
        if (m_Trigger == Trigger.OnDisable)
        {
            if (m_PlayDelay == 0)
                PlaySound();
            else
                Debug.LogError("Unable to play sound on 'OnDisable' trigger, delay cannot be 0 for these sounds.");
        }
        else
        {
            // Any pending delayed sound is cancelled when the component is disabled.
            StopAllCoroutines();
        }

        if (m_Trigger == Trigger.TweenGroup && m_TriggerGroupController != null)
        {
            m_TriggerGroupController.OnTweenGroupStarted -= OnTriggerTweenStarted;
        }
    }

    void OnHover(bool lIsOver)
    {
        if(m_Trigger == Trigger.OnMouseOver)
        {
            // A repeated hover message with the same value is dropped, so two enter messages in a
            // row play once.
            if(m_IsOver == lIsOver) return;
            m_IsOver = lIsOver;
        }
        
        if(!CanPlay) return;
        if((lIsOver && m_Trigger == Trigger.OnMouseOver) ||
           (!lIsOver && m_Trigger == Trigger.OnMouseOut))
        {
            PlaySound();
        }
    }
    
    void OnPress(bool lIsPressed)
    {
        if(m_Trigger == Trigger.OnPress)
        {
            // Uses the same flag as hover: a second press without a release in between does not
            // play again.
            if(m_IsOver == lIsPressed) return;
            m_IsOver = lIsPressed;
        }
        
        if(!CanPlay) return;
        if((lIsPressed && m_Trigger == Trigger.OnPress) ||
           (!lIsPressed && m_Trigger == Trigger.OnRelease))
        {
            PlaySound();
        }
    }

    void OnClick()
    {
        if(!CanPlay) return;
        if(m_Trigger == Trigger.OnClick)
        {
            PlaySound();
        }
    }
    
    void OnSelect(bool lIsSelected)
    {
        if(!CanPlay) return;
        // Deselection is always passed on as a hover exit; selection counts as a hover enter only
        // under the controller scheme.
        if(!lIsSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller)
        {
            OnHover(lIsSelected);
        }
    }

    /// <summary>
    /// Skips both the trigger check and CanPlay.
    /// </summary>
    public void Play()
    {
        PlaySound();
    }

    void PlaySound()
    {

        // Exact comparison with 0: any nonzero delay, however small, goes through the coroutine.
        if(m_PlayDelay == 0)
        {
            m_Sound.Play();
        }
        else
        {
            StartCoroutine(PlaySoundDelayed());
        }
    }

    IEnumerator PlaySoundDelayed()
    {
        yield return new WaitForSeconds(m_PlayDelay);
        m_Sound.Play();
    }

    public void SetSound(string lPool, string lSound)
    {
        // Creates a marker if none is assigned; otherwise the existing marker is pointed at the
        // new pool and sound.
        if(this.m_Sound == null)
        {
            this.m_Sound = new FFSoundMarker(lPool, lSound);
        }
        else
        {
            this.m_Sound.SetSound(lPool, lSound);
        }
    }
}
