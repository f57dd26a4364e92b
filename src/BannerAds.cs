/*
 * Rotates banner prefabs inside a panel. Every m_SecondsDelay seconds Update plays the "FadeOut"
 * tween group. FadeOuComplete_Callback then calls Setup, which draws the next displayable prefab
 * from a shuffle bag, destroys the previous banner, adds the new one under m_Anchor and plays
 * "FadeIn".
 */
using UnityEngine;

[AdvancedInspector.AdvancedInspectorAttribute(true, true)]
public class BannerAds : MonoBehaviour
{
    [SerializeField]
    private BannerAdsBase[] m_BannerPrefabs;
    [SerializeField]
    private TweenGroupController m_TweenGroupController;
    [SerializeField]
    private GameObject m_Anchor;

    private ShuffleBag<BannerAdsBase> m_ShuffleBag;
    private GameObject m_LastBanner;
    private UIPanel m_Root;
    private float m_Timer;

    [SerializeField]
    private float m_SecondsDelay = 5f;

    public void Start()
    {
        m_Root = GetComponent<UIPanel>();
        m_ShuffleBag = new ShuffleBag<BannerAdsBase>(m_BannerPrefabs);

        // Show the first banner one second after start.
        m_Timer = m_SecondsDelay - 1f;
    }

    public void Update()
    {
        m_Timer += Time.deltaTime;

        // The timer is set to zero rather than reduced by the delay, so any overshoot past the
        // threshold is dropped instead of carried into the next cycle.
        if (m_Timer >= m_SecondsDelay)
        {
            m_Timer = 0f;
            m_TweenGroupController.PlayTweenGroupForward("FadeOut", true, true);
        }
    }

    private void Setup()
    {
        if (m_ShuffleBag == null)
            return;

        // If a draw is null or its CanDisplay returns false, Setup calls itself again to draw
        // another prefab.
        BannerAdsBase lBannerPrefab = m_ShuffleBag.Next();
        if (lBannerPrefab == null || !lBannerPrefab.CanDisplay())
        {
            Setup();
            return;
        }

        if (m_LastBanner != null)
        {
            Destroy(m_LastBanner);
            m_LastBanner = null;
        }

        m_TweenGroupController.Reset("FadeIn");

        m_LastBanner = NGUITools.AddChild(m_Anchor, lBannerPrefab.gameObject);
        if (m_LastBanner != null)
        {
            UIWidget lWidget = m_LastBanner.GetComponent<UIWidget>();
            // The banner widget is stretched to the panel's width, truncated to an int.
            if (m_Root != null && lWidget != null)
                lWidget.width = (int)m_Root.width;

            m_TweenGroupController.PlayTweenGroupForward("FadeIn", true, true);
        }

        // Once Remain reaches zero the bag is reshuffled so later draws can continue.
        if (m_ShuffleBag.Remain <= 0)
            m_ShuffleBag.ReShuffle();
    }

    public void FadeInComplete_Callback()
    {
    }

    public void FadeOuComplete_Callback()
    {
        Setup();
    }
}
