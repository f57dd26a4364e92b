/// <summary>
/// Fades a waiting message in and out with one alpha tween. m_Active holds the requested state, so
/// repeated Activate or Deactivate calls do nothing. A non-immediate Deactivate leaves the object
/// visible while it fades out. Event_OnTweenComplete then hides the object once its active state
/// differs from m_Active.
/// </summary>
public class UIWaitingForOpponentMessage : UIComponent
{
    [UnityEngine.SerializeField]
    [UnityEngine.TooltipAttribute("Tweener used to display and hide the warning.")]
    private TweenAlpha m_DisplayTween;
    private bool m_Active;
    protected override void
    OnSetup(UIScreen lUIScreen)
    {
        this.m_DisplayTween.gameObject.SetActive(false);
        this.m_DisplayTween.ResetToBeginning();
        this.m_Active = false;
    }
    public void
    Deactivate(bool lImmediate = false)
    {
        if (!this.m_Active)
        {
            return;
        }
        this.m_Active = false;
        // An immediate deactivation hides the object at once and skips the fade-out.
        if (lImmediate)
        {
            this.m_DisplayTween.gameObject.SetActive(false);
        }
        else
        {
            this.m_DisplayTween.PlayReverse();
            this.m_DisplayTween.ResetToBeginning();
        }
    }
    public void
    Activate()
    {
        if (this.m_Active)
        {
            return;
        }
        this.m_Active = true;
        this.m_DisplayTween.gameObject.SetActive(true);
        this.m_DisplayTween.PlayForward();
        this.m_DisplayTween.ResetToBeginning();
    }
    public void
    Event_OnTweenComplete()
    {
        if (this.m_DisplayTween.gameObject.activeInHierarchy != this.m_Active)
        {
            this.m_DisplayTween.gameObject.SetActive(this.m_Active);
        }
    }
}
