/*
 * Enums and a delegate for the Play Games basic API.
 */
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork  = 0,
        ReadNetworkOnly     = 1
    }

    /// <summary>
    /// The values match Android's Gravity constants. A vertical and a horizontal value can be
    /// combined by cast: TOP | CENTER_HORIZONTAL gives 49, which has no member name.
    /// </summary>
    public enum Gravity
    {
        TOP                 = 48,
        BOTTOM              = 80,
        LEFT                = 3,
        RIGHT               = 5,
        CENTER_HORIZONTAL   = 1
    }

    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);

    /// <summary>
    /// The leaderboard enums start at 1, so their default of zero matches no member.
    /// </summary>
    public enum LeaderboardCollection
    {
        Public  = 1,
        Social  = 2
    }

    public enum LeaderboardStart
    {
        TopScores       = 1,
        PlayerCentered  = 2
    }

    public enum LeaderboardTimeSpan
    {
        Daily   = 1,
        Weekly  = 2,
        AllTime = 3
    }

    /// <summary>
    /// The video enums use -1 for Unknown.
    /// </summary>
    public enum VideoCaptureMode
    {
        Unknown = -1,
        File    = 0,
        Stream  = 1
    }

    public enum VideoCaptureOverlayState
    {
        Unknown     = -1,
        Shown       = 1,
        Started     = 2,
        Stopped     = 3,
        Dismissed   = 4
    }

    public enum VideoQualityLevel
    {
        Unknown = -1,
        SD      = 0,
        HD      = 1,
        XHD     = 2,
        FullHD  = 3
    }
}
