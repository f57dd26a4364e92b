/// <summary>
/// The league and stadium information screen, opened from the league progress display.
/// </summary>
public class LeagueInfoScreen : UIPopup
{
	protected override string m_ScreenName { get { return "LeagueInfoInner"; } }
}
