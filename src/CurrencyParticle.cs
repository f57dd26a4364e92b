/// <summary>
/// Flies a currency icon to a target in two tweened phases. Init sets the sprite for the currency
/// type, places the object and starts a position tween toward a random nearby point, plus an alpha
/// tween with the same random delay. The first call to OnTweenComplete then retargets the position
/// tween from the current spot to the stored target. The second call passes the particle to the
/// callback given to Init, so Init must run first.
/// </summary>
public class CurrencyParticle : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private UISprite m_Sprite;
    [UnityEngine.SerializeField]
    private TweenPosition m_PositionTween;
    [UnityEngine.SerializeField]
    private TweenAlpha m_AlphaTween;
    [UnityEngine.SerializeField]
    private float m_TweenOffsetRange;
    [UnityEngine.SerializeField]
    private UnityEngine.AnimationCurve m_PhaseOneCurve;
    [UnityEngine.SerializeField]
    private UnityEngine.AnimationCurve m_PhaseTwoCurve;
    [UnityEngine.SerializeField]
    private float m_SpawnOffset;
    private bool m_PhaseOne;
    private UnityEngine.Vector3 m_TargetPosition;
    private System.Action<CurrencyParticle> m_OnComplete;
    public CurrencyData.eType CurrencyType { get; private set; }
    public int ContributionAmount { get; private set; }
    public void
    Init(CurrencyData.eType lType, UnityEngine.Vector3 lPosition, UnityEngine.Vector3 lTargetPosition, System.Action<CurrencyParticle> lOnComplete, int lContribution)
    {
        this.ContributionAmount = lContribution;
        this.CurrencyType = lType;
        // Only PREMIUM and SOFT set a sprite; any other type keeps whatever sprite the object
        // already had.
        switch (lType)
        {
        case CurrencyData.eType.PREMIUM:
            SingletonMonoBehaviour<UI>.Instance.SetSpriteWithAspect(this.m_Sprite, "CashIcon", UI.eSpriteAspectMode.PreserveHeight);
            break;
        case CurrencyData.eType.SOFT:
            SingletonMonoBehaviour<UI>.Instance.SetSpriteWithAspect(this.m_Sprite, "SingleCoin", UI.eSpriteAspectMode.PreserveHeight);
            break;
        }
        this.m_OnComplete = lOnComplete;
        this.m_PhaseOne = true;
        this.transform.localPosition = lPosition;
        this.m_TargetPosition = lTargetPosition;
        // The random delay lies between 0 and m_TweenOffsetRange, e.g. 0.5 × 0.4 = 0.2, and both
        // tweens share it.
        this.m_AlphaTween.delay = UnityEngine.Random.value * this.m_TweenOffsetRange;
        this.m_PositionTween.animationCurve = this.m_PhaseOneCurve;
        this.m_PositionTween.delay = this.m_AlphaTween.delay;
        this.m_PositionTween.from = lPosition;
        // Rotates the up vector by a random angle about Z and scales it by a separate random
        // fraction of m_SpawnOffset, e.g. 90° and 0.5 × 40 give from + (-20, 0, 0).
        this.m_PositionTween.to = this.m_PositionTween.from + UnityEngine.Quaternion.AngleAxis(UnityEngine.Random.value * 360.0f, UnityEngine.Vector3.forward) * UnityEngine.Vector3.up * (UnityEngine.Random.value * this.m_SpawnOffset);
        this.m_PositionTween.PlayForward();
        this.m_PositionTween.ResetToBeginning();
        this.m_AlphaTween.PlayForward();
        this.m_AlphaTween.ResetToBeginning();
        this.gameObject.SetActive(true);
    }
    public void
    OnTweenComplete()
    {
        if (this.m_PhaseOne)
        {
            this.m_PositionTween.animationCurve = this.m_PhaseTwoCurve;
            this.m_PositionTween.delay = 0.0f;
            // Starting from the current local position lets phase two continue smoothly from
            // wherever phase one stopped.
            this.m_PositionTween.from = this.transform.localPosition;
            this.m_PositionTween.to = this.m_TargetPosition;
            this.m_PositionTween.PlayForward();
            this.m_PositionTween.ResetToBeginning();
            this.m_PhaseOne = false;
        }
        else
        {
            this.m_OnComplete.Invoke(this);
        }
    }
}
