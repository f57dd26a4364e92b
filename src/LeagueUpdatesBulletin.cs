/*
 * Shows the player's trophy total as a bar that fills from empty, with a label that counts up.
 * Trophy markers are drawn beside the bar at heights proportional to their values and are split
 * between two holders.
 */
using UnityEngine;
using FyberPlugin;

public class LeagueUpdatesBulletin : BulletinPopup
{
	[SerializeField]
	private TweenGroupController	m_TweenGroupController	= null;

	[SerializeField]
    private UILabel     			m_BarTrophysLabel      	= null;
	
    [SerializeField]
    private int                 	m_BarMaxTrophies   		= 0;
    [SerializeField]
    private int[]               	m_TrophyMarkers    		= null;  
    [SerializeField]
    private GameObject          	m_TrophyMarkerPrefab	= null;
	[SerializeField]
    private UIWidget            	m_TrophyMarkerLeftHolder	= null;
    [SerializeField]
    private UIWidget            	m_TrophyMarkerRightHolder	= null;
    
    [SerializeField]
    private TweenProgress       	m_TweenProgress    		= null;
    [SerializeField]
    private UIProgressBar       	m_ProgressBar      		= null;

	protected override string m_ScreenName { get { return "LeagueUpdatesInner"; } }

	public override void ShowMenu()
	{
		base.ShowMenu();

		Currency currency = SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.TROPHY);

        // Animate existing trophies from 0
		m_BarTrophysLabel.text = "0";
          
        m_TweenProgress.from = 0;
        // The target fill is trophies over the bar maximum, so 300 trophies on a 1200 bar tweens
        // to 0.25.
        m_TweenProgress.to = (float)currency.CurrentAmount / (float)m_BarMaxTrophies;
        m_TweenProgress.ResetToBeginning();
        m_TweenProgress.PlayForward();

        // Setup benchmarks
        Generic.DestroyChildren(m_TrophyMarkerLeftHolder.transform);
        Generic.DestroyChildren(m_TrophyMarkerRightHolder.transform);

        for (int i = 0; i < m_TrophyMarkers.Length; ++i)
        {
            int     trophies    = m_TrophyMarkers[i];
            // Evens on left, odds on right
            UIWidget holder      = ((i & 1) == 0)? m_TrophyMarkerLeftHolder : m_TrophyMarkerRightHolder;

            GameObject trophyMarker = NGUITools.AddChild(holder.gameObject, m_TrophyMarkerPrefab);
            UILabel trophyMarkerLabel = trophyMarker.GetComponentInChildren<UILabel>();
            // The prefab may lack a label, in which case the marker is placed without text.
            if (trophyMarkerLabel != null)
                trophyMarkerLabel.text = trophies.ToString();
            
            Vector3 trophyMarkerPosition = trophyMarker.transform.localPosition;
            // The value is scaled to the holder's pixel height, so a holder 400 high with a 1200
            // maximum puts a 300 marker at y = 100.
            trophyMarkerPosition.y = trophies * ((float)holder.height / m_BarMaxTrophies);
            trophyMarker.transform.localPosition = trophyMarkerPosition;
        }
	}

	/// <summary>
	/// Turns the bar's current fill back into a whole trophy count for the label, so 0.25 on a 1200
	/// bar shows 300.
	/// </summary>
	public void BarEvent_Update()
	{
	    m_BarTrophysLabel.text = Mathf.RoundToInt(m_BarMaxTrophies * m_ProgressBar.value).ToString();
	}
}
