/// <summary>
/// Friend entry states, numbered from zero so the default is Normal.
/// </summary>
public enum eFriendState
{
    Normal              = 0,
    WaitingForFriend    = 1,
    FriendRequest       = 2,
    StartMatch          = 3
}
