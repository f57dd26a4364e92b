using UnityEngine;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;
using FyberPlugin;
using BrivaRo.KoS;
using AdvancedInspector;
using System;
using System.Linq;

/// <summary>
/// SwipePanel: Social
/// </summary>
[AdvancedInspector(true, true)]
public class SwipePanelSocial : SwipePanelBase, ISuspendable
{
    #region Serialised Unity Inspector Fields

    [SerializeField, Group("Facebook", 2)]
    UnityEngine.GameObject m_Facebook_Panel;
    [SerializeField, Group("Facebook")]
    UILabel m_Facebook_RewardCash;

    [SerializeField, Group("Friends", 3)]
    UnityEngine.GameObject m_Friends_Panel;
    [SerializeField, Group("Friends")]
    UnityEngine.GameObject m_Friends_Prefab;
    [SerializeField, Group("Friends")]
    UITable m_Friends_Table;

    [SerializeField, Group("Online Friends", 4)]
    UnityEngine.GameObject m_Online_Root;
    [SerializeField, Group("Online Friends")]
    UIGrid m_Online_Grid;
    [SerializeField, Group("Online Friends")]
    UnityEngine.GameObject m_Online_NoFriends;

    [SerializeField, Group("Offline Friends", 5)]
    UnityEngine.GameObject m_Offline_Root;
    [SerializeField, Group("Offline Friends")]
    UIGrid m_Offline_Grid;
    [SerializeField, Group("Offline Friends")]
    UnityEngine.GameObject m_Offline_NoFriends;

    #endregion

    #region privates

    private bool m_ConnectionTween = true;
    private bool m_ListenersSetup = false;
    private bool m_GetFriendsSetup = false;
    private Dictionary<string, SocialFriend> m_DictionaryUserFriends;
    //Keep a list of UIFriendPanel's to prevent destroying and re-creating prefabs on each Challenge Update.
    //We will refresh the same panel objects being move between grids for Online & Offline status.
    private Dictionary<string, UIFriendPanel> m_DictionaryUIFriendPanel = new Dictionary<string, UIFriendPanel>();

    #endregion

    #region SwipePanel

    // --- Callbacks
    public void OnGameConfig(GameConfig lConfig)
    {
        if (m_Facebook_RewardCash != null
            && lConfig.FacebookReward != null
            && lConfig.FacebookReward.ContainsKey("Cash"))
        {
            string formattingLabel = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.XCash);
            m_Facebook_RewardCash.text = string.Format(formattingLabel, lConfig.FacebookReward["Cash"]);
        }
    }

    private void OnEnable()
    {
        Setup();
    }

    private void OnDisable()
    {

    }

    public override void GainedTargeting()
    {
        base.GainedTargeting();

        // The reset happens only while m_ConnectionTween is still true, which is only until the
        // first open tween has played in GainedFocus.
        if (SingletonMonoBehaviour<GameController>.Instance.Facebook.IsLoggedIn() == false && m_ConnectionTween == true)
        {
            // Reset the NoConnectionPanelOpen tweener back to original position, for tween to animate into view on Focus.
            m_TweenController.Reset((int)SwipeSocialTweenGroups.NoConnectionPanelOpen);
        }

        RefreshUI();
    }

    public override void GainedFocus()
    {
        base.GainedFocus();

        // Focus events before MainMenu.InitialFocusComplete neither clear the badge nor play
        // tweens.
        if (MainMenu.InitialFocusComplete)
        {
            //Clear badge
            SetBadge(false);
            if (SingletonMonoBehaviour<GameController>.Instance.Facebook.IsLoggedIn() == false)
            {
                // Play the panel for the No connection panel flip/Translation on Focus
                m_TweenController.PlayTweenGroupForward((int)SwipeSocialTweenGroups.NoConnectionPanelOpen, false, m_ConnectionTween);
                // After the first open tween plays, later focuses call it with false and
                // GainedTargeting stops resetting it.
                m_ConnectionTween = false;
            }
            else
            {
                RefreshUI();
            }
        }
    }

    public override void LostTargeting()
    {
        base.LostTargeting();
    }

    public override void LostFocus()
    {
        base.LostFocus();
    }

    /// <summary>
    /// Round is over, when suspended, process extended social GameSparks Messages.
    /// </summary>
    public void OnSuspend(bool lFullSuspend)
    {
        //Force social GetFriends if the app is restarted.
        m_GetFriendsSetup = false;
    }

    /// <summary>
    /// App restart.
    /// </summary>
    public void OnResume(bool lFullSuspend, float lDurationOfSuspend, bool lWillTriggerRestart)
    {

    }

    #endregion

    #region Events

    /// <summary>
    /// Event when the login button is pressed.
    /// </summary>
    public void ButtonEvent_FacebookLogin()
    {
        FacebookController.TryFacebookLogin();
    }

    /// <summary>
    /// Brings up the Social Rules popup.
    /// </summary>
    public void ButtonEvent_Rules()
    {
        SingletonMonoBehaviour<UI>.Instance.GetScreen<SocialRulesPopup>().ShowMenu();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Setup Fb Login array
    /// </summary>
    private void Setup()
    {
        // Setup runs on every enable. Friends are only fetched again after OnSuspend clears
        // m_GetFriendsSetup.
        if(SingletonMonoBehaviour<GameController>.Instance.Facebook.IsLoggedIn())
        {
            // Hide the Fb Button panel
            ShowFacebookPanel(false);
            // If we have the Fb Id, request friends.
            GetFriends();
        }
        else
        {
            // No Fb Id; hide friends and show normal Fb button
            ShowFriendsPanel(false);
            ShowFacebookPanel(true);
        }
    }

    /// <summary>
    /// Setup message listeners.
    /// </summary>
    private void SetUpListeners()
    {
        // Check if listener setup has already happened
        if (!m_ListenersSetup)
        {
            //challenge listener section
            m_ListenersSetup = true;
            //these messages require a friendChallenge data object
            SingletonMonoBehaviour<ChallengeFriendController>.Instance.OnChallengeIssued += ProcessChallengeIssuedMessage;
            SingletonMonoBehaviour<ChallengeFriendController>.Instance.OnChallengeWithdrawn += ProcessChallengeWithdrawnMessage;
            SingletonMonoBehaviour<ChallengeFriendController>.Instance.OnChallengeWon += ProcessChallengeWonMessage;
            SingletonMonoBehaviour<ChallengeFriendController>.Instance.OnChallengeDrawn += ProcessChallengeDrawnMessage;
            SingletonMonoBehaviour<ChallengeFriendController>.Instance.OnChallengeLost += ProcessChallengeLostMessage;
            //These messages just require the playerId
            SingletonMonoBehaviour<ChallengeFriendController>.Instance.OnFriendOnline += ProcessFriendOnlineMessage;
            SingletonMonoBehaviour<ChallengeFriendController>.Instance.OnFriendInMatch += ProcessFriendInMatchMessage;

            // Add to Suspension Controller as observer
            SingletonMonoBehaviour<SuspensionController>.Instance.Register(this);
        }
    }

    /// <summary>
    /// Shows/Hides the FacebookPanel (event)
    /// </summary>
    private void ShowFacebookPanel(bool lShow)
    {
        if (m_Facebook_Panel != null)
        {
            m_Facebook_Panel.SetActive(lShow);
        }
    }

    /// <summary>
    /// Shows/Hides the FriendsPanel (event)
    /// </summary>
    private void ShowFriendsPanel(bool lShow)
    {
        if (m_Friends_Panel != null)
        {
            m_Friends_Panel.SetActive(lShow);
        }
    }

    /// <summary>
    /// Adds the Fb Friends in-game
    /// </summary>
    private void GetFriends()
    {
         Debug.Log("**** Social: GetFriends");

        if (!m_GetFriendsSetup)
        {
            // The flag is set before the request returns, so repeated enables do not send
            // duplicate fetches. A failed request leaves it set until the next suspend.
            m_GetFriendsSetup = true;

            SingletonMonoBehaviour<ChallengeFriendController>.Instance.FetchFriendPresenceList(
                HandleErrorResponse,
                lResponse =>
            {
                // A response with no "friends" object leaves the friends panel hidden, and
                // challenge states are not fetched.
                GSData friendslist = lResponse.ScriptData.GetGSData("friends");
                if (friendslist != null)
                {
                    ShowFriendsPanel(true);
                    UpdateFriendsList(friendslist.JSON);
                    // Challenges are fetched only after the friends dictionary exists, because
                    // challenge processing looks friends up by ID.
                    GetChallengeStates();
                }
            }
            );
        }
    }

    /// <summary>
    /// Gets the challenge states (after getting the list of friends in-game).
    /// </summary>
    private void GetChallengeStates()
    {
        SingletonMonoBehaviour<ChallengeFriendController>.Instance.FetchChallengeList(
            HandleErrorResponse,
            lResponse =>
        {
            //Listeners set up after MTX
            UpdateFriendStates(lResponse.ChallengeInstances);
            //set up the listeners after the inital retrieval from the cloud is completed.
            SetUpListeners();
        }
        );
    }

    /// <summary>
    /// Updates the Friends list (popup)
    /// </summary>
    /// <param name="lJSON">L json.</param>
    private void UpdateFriendsList(string lJSON)
    {
        // The friends dictionary is replaced on each fetch, but the panels in
        // m_DictionaryUIFriendPanel are kept and reused by GameSparks ID.
        m_DictionaryUserFriends = BigDataUtils.DeSerialiseObject<Dictionary<string, SocialFriend>>(lJSON);

        if (m_DictionaryUserFriends != null && m_DictionaryUserFriends.Count > 0)
        {
            GameObject newFriend = null;
            foreach (KeyValuePair<string, SocialFriend> pair in m_DictionaryUserFriends)
            {
                SocialFriend newSocialFriend = pair.Value;
                // Assigns a property before the null check on the next line, so a null value in
                // the JSON throws here rather than being skipped.
                newSocialFriend.GameSparksID = pair.Key;

                if (newSocialFriend != null)
                {
                    if (!m_DictionaryUIFriendPanel.ContainsKey(pair.Key))
                    {
                        // create new panel and add it to the dictionary keyed by game sparks ID
                        if (newSocialFriend.IsOnline)
                        {
                            //Initially set online grid active.
                            newFriend = NGUITools.AddChild(m_Online_Grid.gameObject, m_Friends_Prefab);
                        }
                        else
                        {
                            newFriend = NGUITools.AddChild(m_Offline_Grid.gameObject, m_Friends_Prefab);
                        }

                        newSocialFriend.FriendPanel = newFriend.GetComponent<UIFriendPanel>();
                        m_DictionaryUIFriendPanel.Add(pair.Key, newSocialFriend.FriendPanel);
                    }
                    else
                    {
                        // use existing panel
                        newSocialFriend.FriendPanel = m_DictionaryUIFriendPanel[pair.Key];
                        if (newSocialFriend.IsOnline)
                        {
                            // A reused panel is reparented to the grid that matches its current
                            // online status.
                            Generic.ObjectAttach(newSocialFriend.FriendPanel.transform, m_Online_Grid.transform);
                        }
                        else
                        {
                            Generic.ObjectAttach(newSocialFriend.FriendPanel.transform, m_Offline_Grid.transform);
                        }  
                    }
                }
            }
        }
        else
        {
            // Panels left over from an earlier fetch stay in the grids. UpdateGrids just below
            // sets the markers again from the actual child counts.
            m_Online_NoFriends.SetActive(true);
            m_Offline_NoFriends.SetActive(true);
        }
        UpdateGrids();
    }

    /// <summary>
    /// Update UI (used when we get the all friend challenge state from the cloud).
    /// It will also be used when returning from the Story ticker so
    /// to instantly update the status of a challenged friend (prevent them from challenging).
    /// </summary>
    private void RefreshUI()
    {
        if (m_DictionaryUserFriends != null && m_DictionaryUserFriends.Count > 0)
        {
            foreach (KeyValuePair<string, SocialFriend> pair in m_DictionaryUserFriends)
            {
                // When triggered by the story ticker friend is always going to be offline.
                if (!pair.Value.IsFriendActive)
                {
                    pair.Value.IsOnline = false;
                    Generic.ObjectAttach(pair.Value.FriendPanel.transform, m_Offline_Grid.transform);
                }
                else
                {
                    Generic.ObjectAttach(pair.Value.FriendPanel.transform, m_Online_Grid.transform);
                }
                // Assumes each friend has a FriendPanel, which UpdateFriendsList assigns to every
                // non-null entry.
                pair.Value.Update(true);
            }

            UpdateGrids();
        }
    }

    /// <summary>
    /// Updates the online/offline grids of friends.
    /// Each grid shows its NO FRIENDS panel when it has no friend panels.
    /// </summary>
    private void UpdateGrids()
    {
        // Child count decides the empty marker, so a grid showing only reused panels still counts
        // them.
        m_Online_NoFriends.SetActive(m_Online_Grid.transform.childCount == 0);

        // repositionNow together with Reposition() makes NGUI lay out this frame as well as on its
        // next update.
        m_Online_Grid.repositionNow = true;
        m_Online_Grid.Reposition();

        m_Offline_NoFriends.SetActive(m_Offline_Grid.transform.childCount == 0);

        m_Offline_Grid.repositionNow = true;
        m_Offline_Grid.Reposition();

        // The table is repositioned last, because its layout depends on the sizes of the two grids
        // it contains.
        m_Friends_Table.repositionNow = true;
        m_Friends_Table.Reposition();
    }

    /// <summary>
    /// Update game states on retrieval of all existing challenges from the cloud.
    /// </summary>
    /// <param name="lChallengeInstances">L challenge instances from cloud.</param>
    private void UpdateFriendStates(GSEnumerable<ListChallengeResponse._Challenge> lChallengeInstances)
    {
        foreach (ListChallengeResponse._Challenge challenge in lChallengeInstances)
        {
            ProcessChallengeResponse(challenge);
        }
    }

    /// <summary>
    /// Interpret game state for the challenge pairing received from GameSparks.
    /// This information uses the Challenger ID as it's key into the dictionary,
    /// because challenge pairings are created from the perspective of a challenger.
    /// If we are also a challenger, they'll also appear in the receiver list, which
    /// we'll ignore.
    /// </summary>
    /// <param name="lChallenge">L challenge.</param>
    private void ProcessChallengeResponse(ListChallengeResponse._Challenge lChallenge)
    {
        switch (lChallenge.State)
        {
            case "WAITING":
                //Challenge is waiting for more players to join.
                //Only the first player to accept will cause the game to start.
                //This challenge was issued using the async mechanic
                break;
            case "RUNNING":
                //Challenge has at least two accepted players and a match has just started.
                break;
            case "ISSUED":
                //Challenge has been created and it ready to be accepted pushed to the challenged player.
                if (lChallenge.Challenger.Id == SingletonMonoBehaviour<GameController>.Instance.GameSparksManager.authenticationData.UserId)
                {
                }   
                else if (m_DictionaryUserFriends.ContainsKey(lChallenge.Challenger.Id))
                {
                    m_DictionaryUserFriends[lChallenge.Challenger.Id].Challenged(
                        lChallenge.ChallengeId,
                        IsActiveTarget
                        );
                    //Badge the nagivation bar if the SwipePanelSocial is not focused.
                    SetBadge(!IsActiveTarget);
                }
                break;
            case "RECEIVED":
                //Challenge has been received by the person they weee challenged.
                break;
            case "COMPLETE":
                //A score was submitted matching the accept type - could happen if 
                //one person accepts, and then submits a score while another is still
                //undecided.
                break;
            case "DECLINED":
                //Challenge was declined by the person they were challenged (may have expired).
                break;
        }
    }

    /// <summary>
    /// Process ChallengeIssued message, updates panel UI.
    /// </summary>
    /// <param name="lChallenge">L challenge.</param>
    private void ProcessChallengeIssuedMessage(ChallengeIssuedMessage._Challenge lChallenge)
    {
        string lChallengerId = lChallenge.Challenger.Id;

        if (m_DictionaryUserFriends.ContainsKey(lChallengerId))
        {
            // The grid moves only when Challenged reports a change. The badge is set regardless.
            if (m_DictionaryUserFriends[lChallengerId].Challenged(lChallenge.ChallengeId, IsActiveTarget))
            {
                UpdatePlayerGrid(lChallengerId, true);
            }
            //Badge the nagivation bar if the SwipePanelSocial is not focused.
            SetBadge(!IsActiveTarget);
        }
    }

    /// <summary>
    /// Process ChallengeWithdrawn message, updates panel UI.
    /// </summary>
    /// <param name="lChallenge">L challenge.</param>
    private void ProcessChallengeWithdrawnMessage(ChallengeWithdrawnMessage._Challenge lChallenge)
    {
        string lChallengerId = lChallenge.Challenger.Id;

        if (m_DictionaryUserFriends.ContainsKey(lChallengerId))
        {
            if (m_DictionaryUserFriends[lChallengerId].Declined(lChallenge.ChallengeId, IsActiveTarget))
            {
                UpdatePlayerGrid(lChallengerId, true);
            }
        }
    }

    /// <summary>
    /// Process ChallengeWon message, updates panel UI.
    /// </summary>
    /// <param name="lChallenge">L challenge.</param>
    private void ProcessChallengeWonMessage(ChallengeWonMessage._Challenge lChallenge)
    {
        // Results are keyed by the accepted players, not by the challenger as issued challenges
        // are.
        foreach (ChallengeWonMessage._Challenge._PlayerDetail playerDetail in lChallenge.Accepted)
        {
            string lChallengedId = playerDetail.Id;
            if (m_DictionaryUserFriends.ContainsKey(lChallengedId))
            {
                if (m_DictionaryUserFriends[lChallengedId].MatchResult(true, IsActiveTarget))
                {
                    UpdatePlayerGrid(lChallengedId, true);
                }
            }
        }
    }

    /// <summary>
    /// Process ChallengeLost message, updates panel UI.
    /// </summary>
    /// <param name="lChallenge">L challenge.</param>
    private void ProcessChallengeLostMessage(ChallengeLostMessage._Challenge lChallenge)
    {
        foreach (ChallengeLostMessage._Challenge._PlayerDetail playerDetail in lChallenge.Accepted)
        {
            string lChallengedId = playerDetail.Id;
            if (m_DictionaryUserFriends.ContainsKey(lChallengedId))
            {
                if (m_DictionaryUserFriends[lChallengedId].MatchResult(false, IsActiveTarget))
                {
                    UpdatePlayerGrid(lChallengedId, true);
                }
            }
        }
    }

    /// <summary>
    /// Process ChallengeDrawn message, updates panel UI.
    /// </summary>
    /// <param name="lChallenge">L challenge.</param>
    private void ProcessChallengeDrawnMessage(ChallengeDrawnMessage._Challenge lChallenge)
    {
        foreach (ChallengeDrawnMessage._Challenge._PlayerDetail playerDetail in lChallenge.Accepted)
        {
            string lChallengedId = playerDetail.Id;
            if (m_DictionaryUserFriends.ContainsKey(lChallengedId))
            {
                if (m_DictionaryUserFriends[lChallengedId].MatchDraw(IsActiveTarget))
                {
                    UpdatePlayerGrid(lChallengedId, true);
                }
            }
        }
    }

    /// <summary>
    /// Processes the friend online message, updates panel UI.
    /// </summary>
    /// <param name="lData">L data.</param>
    private void ProcessFriendOnlineMessage(ScriptMessage_FRIEND_ONLINE lData)
    {
        string playerId = lData.Data.GetString("playerId");
        if (m_DictionaryUserFriends.ContainsKey(playerId))
        {
            // The panel is moved to the online grid before the friend's state is updated.
            UpdatePlayerGrid(playerId, true);
            m_DictionaryUserFriends[playerId].FriendOnline(true, IsActiveTarget);
        }
    }

    /// <summary>
    /// Processes the friend in match message, updates panel UI.
    /// </summary>
    /// <param name="lData">L data.</param>
    private void ProcessFriendInMatchMessage(ScriptMessage_INMATCH_STATUS_CHANGE lData)
    {
        string playerId = lData.Data.GetString("playerId");
        if (m_DictionaryUserFriends.ContainsKey(playerId))
        {
            // GetBoolean returns a nullable, so a message without "inMatch" throws on this cast.
            bool inMatch = (bool)lData.Data.GetBoolean("inMatch");
            if (m_DictionaryUserFriends[playerId].FriendInMatch(inMatch, IsActiveTarget))
            {
                UpdatePlayerGrid(playerId, true);
            }
        }
    }

    /// <summary>
    /// Changes state of grids that player is in
    /// </summary>
    private void UpdatePlayerGrid(string lPlayerID, bool lOnline)
    {
        // Moves and layout are skipped while the panel is not the active target. RefreshUI in
        // GainedTargeting re-sorts the panels when it next becomes the target.
        if (IsActiveTarget == true)
        {
            // Every caller passes true, so this only ever moves panels to the online grid.
            Generic.ObjectAttach(m_DictionaryUserFriends[lPlayerID].FriendPanel.transform, (lOnline) ? m_Online_Grid.transform : m_Offline_Grid.transform);
        
            UpdateGrids();
        }
    }

    private void HandleErrorResponse(GSData lResponse)
    {
        Debug.LogWarning("[SwipePanelSocial] Error: " + ((lResponse == null) ? "No Response Object" : lResponse.JSON));
    }

    /// <summary>
    /// Player was challenged by a Friend.
    /// Set the propagated badge.
    /// </summary>
    /// <param name="lSet">If set to <c>true</c> l set.</param>
    private void SetBadge(bool lSet)
    {
        // Badge state is global under the "SocialBadge" key and shared with the navigation bar.
        SingletonMonoBehaviour<FFBadgeManager>.Instance.SetBadge("SocialBadge", lSet);
    }

    #endregion
}
