/*
 * Tracks free card-pack chests for a button. Up to MAX_CHESTS chests build up, one per
 * OPEN_PACK_TIME_MINUTES, with the next due time and the count kept in BigDataController's
 * FreePackData. Start and every Update move the count forward once the due time has passed. Update
 * also drives a small state machine that swaps between an "Open" label and a countdown. A press
 * either asks the server to open a pack or, with no chest left, shows an advert whose result may
 * shorten the wait. Chests still to come are offered as local notifications.
 */
using CodeStage.AntiCheat.ObscuredTypes;

using FacebookMiniJSON;

using BrivaRo.FFBundleManager;
using BrivaRo.Metrics;

using EvneDor;

using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

using GSData = GameSparks.Core.GSData;

using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Random = UnityEngine.Random;

public class UIFreePackShield : UIAdvertShield, ILocalNotificationPublishable
{
    [SerializeField] private UnityEngine.GameObject m_AdvertIcon;

    /// <summary>
    /// Cap on stored chests; the FreeChestsAvailable setter clamps to 0..MAX_CHESTS.
    /// </summary>
    private readonly int MAX_CHESTS = 2;

    public long NextChestRewardTime
    {
        // Returns 0 when FreePackData is missing, which Start treats as a countdown not yet
        // started; the setter then does nothing.
        get { return SingletonMonoBehaviour<BigDataController>.Instance.FreePackData != null ? SingletonMonoBehaviour<BigDataController>.Instance.FreePackData.NextChestRewardTime : 0; }
        set { if (SingletonMonoBehaviour<BigDataController>.Instance.FreePackData != null) SingletonMonoBehaviour<BigDataController>.Instance.FreePackData.NextChestRewardTime = value; }
    }

    public int FreeChestsAvailable
    {
        get { return SingletonMonoBehaviour<BigDataController>.Instance.FreePackData != null ? SingletonMonoBehaviour<BigDataController>.Instance.FreePackData.FreeChestsAvailable : 0; }
        // Clamping makes ++ at the cap and -- at zero do nothing; for example, 2 stays 2.
        set { if (SingletonMonoBehaviour<BigDataController>.Instance.FreePackData != null) SingletonMonoBehaviour<BigDataController>.Instance.FreePackData.FreeChestsAvailable = UnityEngine.Mathf.Clamp(value, 0, MAX_CHESTS); }
    }

    [SerializeField] private UISprite m_BackgroundItem;
    [SerializeField] private Color m_BackgroundDisabledColour;

    /// <summary>
    /// Wait between chests; the TimeSpan values built from it below all come to 240 minutes.
    /// </summary>
    private readonly ObscuredInt OPEN_PACK_TIME_MINUTES = 240;

    void Start()
    {
        if (SingletonMonoBehaviour<User>.Instance != null)
        {
            // Registers this button with the local notification manager as a notification
            // publisher.
            SingletonMonoBehaviour<LocalNotificationManager>.Instance.Register(this);

            // Increase chests
            if (NextChestRewardTime > 0 && SingletonMonoBehaviour<GameController>.Instance.UtcNowTimestamp > NextChestRewardTime && FreeChestsAvailable < MAX_CHESTS)
            {
                // The next due time advances from the old due time, not from now, so missed
                // intervals are kept. Start grants at most one chest here, and Update catches up
                // the rest.
                DateTime newPackTime = FuzzNetTime.Convert(NextChestRewardTime, DateTimeKind.Utc);
                newPackTime = newPackTime.Add(new TimeSpan(0, 0, OPEN_PACK_TIME_MINUTES,0));
                long lNextRewardTime = FuzzNetTime.Convert(newPackTime);

                NextChestRewardTime = lNextRewardTime;
                ++FreeChestsAvailable;

                m_State = State.BecomeAvailable;
            }
            else if (NextChestRewardTime <= 0)
            {
                // A zero or negative due time means no countdown has started yet, so one starts
                // from now.
                NextChestRewardTime = FuzzNetTime.Convert(SingletonMonoBehaviour<GameController>.Instance.UtcNow.Add(new TimeSpan(0, OPEN_PACK_TIME_MINUTES, 0)));
                m_State = State.BecomeUnavailable;
            }

            RefreshContents();
        }
    }

    protected override void Update()
    {
        // The transitional states run once and settle: BecomeAvailable moves to Available and
        // BecomeUnavailable to Unavailable. Unavailable recounts every frame, and Active is left
        // alone.
        switch (m_State)
        {
            case State.BecomeAvailable:
                {
                    m_TimerLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Open);
                    m_AdvertIcon.SetActive(false);
                    m_State = State.Available;
                    break;
                }
            case State.BecomeUnavailable:
                {
                    m_AdvertIcon.SetActive(true);
                    m_State = State.Unavailable;
                    break;
                }
            case State.Unavailable:
                {
                    TimeSpan lRemaining = GetTimeUntilAvailable();

                    // Shows hours:minutes when at least an hour remains, else minutes:seconds. 1h
                    // 5m 30s gives "01:05" and 4m 9s gives "04:09".
                    m_TimerLabel.text = $"{(lRemaining.Hours > 0 ? lRemaining.Hours : lRemaining.Minutes):00}:{(lRemaining.Hours > 0 ? lRemaining.Minutes : lRemaining.Seconds):00}";
                    // Reaching zero only switches the label to Open; the chest count itself rises
                    // through the catch-up check below.
                    if (lRemaining.TotalSeconds <= 0)
                    {
                        m_State = State.BecomeAvailable;
                    }
                    break;
                }
        }

        // If we are still behind the server time
        if (NextChestRewardTime > 0 && SingletonMonoBehaviour<GameController>.Instance.UtcNowTimestamp > NextChestRewardTime && FreeChestsAvailable < MAX_CHESTS)
        {
            // Runs every frame and adds one interval per frame. With 0 chests, due time T and now
            // T+5h, the first frame sets T+4h and 1 chest, the next sets T+8h and 2 chests, and
            // then the cap stops it.
            DateTime newPackTime = FuzzNetTime.Convert(NextChestRewardTime, DateTimeKind.Utc);
            newPackTime = newPackTime.Add(new TimeSpan(0, 0, OPEN_PACK_TIME_MINUTES,0));
            long lNextRewardTime = FuzzNetTime.Convert(newPackTime);

            NextChestRewardTime = lNextRewardTime;
            ++FreeChestsAvailable;

            m_State = State.BecomeAvailable;
        }

        // The background is white only while more than one chest is stored, otherwise it takes the
        // disabled colour.
        m_BackgroundItem.color = FreeChestsAvailable > 1 ? Color.white : m_BackgroundDisabledColour;
    }

    protected override void RefreshContents()
    {
        if (SingletonMonoBehaviour<User>.Instance != null)
        {
            // With no chest, the state goes through BecomeUnavailable so the advert icon appears
            // on the next Update.
            m_State = FreeChestsAvailable > 0 ? State.Available : State.BecomeUnavailable;
        }
    }

    protected override TimeSpan GetTimeUntilAvailable()
    {
        // The stored due time is read through DateTime_Epoch.FromUnixTime; the result turns
        // negative once that time has passed.
        long lServerTime = NextChestRewardTime;
        DateTime lFromUnixTime = DateTime_Epoch.FromUnixTime(lServerTime, true);
        return lFromUnixTime - SingletonMonoBehaviour<GameController>.Instance.UtcNow;
    }

    protected override void HandleButtonPress()
    {
        // With chests in hand, a press acts only in the Available state. With none, it acts only
        // in Unavailable, where it offers an advert.
        if (FreeChestsAvailable > 0)
        {
            if (m_State == State.Available)
            {
                int appVersion = BigDataUtils.GetCurrentAppVersion();

                var eventReq = new LogEventRequest_OpenFreePack();
                eventReq.Set_AppVersion(appVersion);
                // The server decides whether a pack may be opened; the local count and due time
                // change only inside this callback, after it agrees.
                eventReq.Send((response) =>
                {
                    if (response.HasErrors)
                    {
                        UnityEngine.Debug.LogError("[RewardPack]::OpenPack - Free pack opening from server has produced errors: " + response.Errors.JSON);
                    }
                    else
                    {
                        // A missing flag counts as false and a missing FreePackId as -1, and
                        // either one ends the flow with only a log entry.
                        bool lCanOpenAPack = response.ScriptData.GetBoolean("CanOpenAPack") ?? false;

                        if (!lCanOpenAPack)
                        {
                            UnityEngine.Debug.LogWarning("[RewardPack]::OpenPack - Cannot reward pack.");
                            return;
                        }

                        int lFreePackId = response.ScriptData.GetInt("FreePackId") ?? -1;

                        if(lFreePackId == -1)
                        {
                            UnityEngine.Debug.LogError("[RewardPack]::OpenPack - Free pack id cannot be found in script data. Check cloud code.");
                            return;
                        }

                        // Update currency
                        SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.UpdateCurrency(response.ScriptData);

                        // Missing reward values default to 0 and are carried by the pack shown on
                        // the opening screen.
                        int lSoftCurrencyReward = response.ScriptData.GetInt("CurrencyRewardSoft") ?? 0;
                        int lHardCurrencyReward = response.ScriptData.GetInt("CurrencyRewardHard") ?? 0;

                        var lMainMenu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
                        // Makes the store panel the place the main menu returns to after the pack
                        // opening screen.
                        lMainMenu.SetReturnPanel(lMainMenu.SwipeMenu.GetPanelFromType<SwipePanelStore>());
                        var lPackOpeningScreen = SingletonMonoBehaviour<UI>.Instance.GetScreen<PackOpeningScreen>();
                        var lPack = new DataDrivenBoosterPack(lFreePackId)
                        {
                            SoftCurrencyRewardValue = lSoftCurrencyReward,
                            HardCurrencyRewardValue = lHardCurrencyReward
                        };
                        lPackOpeningScreen.ShowWithPack(lPack, null, null);
                        // The timer restarts from now only when the cap was held before opening,
                        // since no countdown was running then; a running countdown is kept.
                        --FreeChestsAvailable;
                        // For example, 2 chests before opening leaves 1 here and a new due time of
                        // now plus 240 minutes. 1 chest before opening leaves 0 and keeps the
                        // running due time.
                        if (FreeChestsAvailable == MAX_CHESTS - 1)
                        {
                            NextChestRewardTime = GSTime.Convert(SingletonMonoBehaviour<GameController>.Instance.UtcNow.AddMinutes(OPEN_PACK_TIME_MINUTES));
                        }
                        m_State = FreeChestsAvailable > 0 ? State.BecomeAvailable : State.BecomeUnavailable;
                    }
                });
            }
        }
        else if (m_State == State.Unavailable)
        {
            // A TimerIndex of -1 goes into the advert parameters. Once the advert shows, the state
            // becomes Active, which Update leaves alone until AdvertCallback sets Unavailable.
            if (SingletonMonoBehaviour<FenmevoAdsManager>.Instance.ShowAd(m_AdvertId, new Dictionary<string, object> { { "TimerIndex", -1 } }, AdvertCallback))
            {
                Debug.Log("UIAdvertButton::Showing");
                SingletonMonoBehaviour<SuspensionController>.Instance.BlockRestart = true;
                m_State = State.Active;
            }
            else
            {
                // If no advert can be shown, a localised no-adverts message appears and the state
                // stays Unavailable.
                var lMessage = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_NoAdverts);
                var lGenericMessage = SingletonMonoBehaviour<UI>.Instance.GetScreen<GenericMessage>();
                lGenericMessage.DisplaySimpleMessage(lMessage, null, null, false, lShowButtons: true);
                UnityEngine.Debug.LogWarning("UIAdvertButton::Showing Failed");
            }
        }
    }

    protected override void AdvertCallback(bool lSuccess, int lFreePackId, int lSoftCurrencyReward, int lHardCurrencyReward, GSData lScriptData = null)
    {
        base.AdvertCallback(lSuccess, lFreePackId, lSoftCurrencyReward, lHardCurrencyReward, lScriptData);

        // Returns to the countdown whether or not the advert succeeded.
        m_State = State.Unavailable;
        if (lSuccess)
        {
            SingletonMonoBehaviour<FenmevoMetrics>.Instance.LogAdvertWatchedForReward(m_AdvertId, new Dictionary<string, object>
            {
                {"Reward", "FreePackTimeReduction" }
            });

            // A ReducedTimer number in the script data replaces the due time directly. If that
            // time has already passed, the next Update grants a chest.
            long? lReducedTime = lScriptData.GetNumber("ReducedTimer");
            if (lReducedTime != null)
            {
                SingletonMonoBehaviour<BigDataController>.Instance.FreePackData.NextChestRewardTime = lReducedTime.Value;
            }
        }
    }

    public IEnumerable<Notification> ScheduleLocalNotifications()
    {
        // Notifications are built only while at least one chest is missing; at 2 chests the cap is
        // reached and nothing is scheduled.
        if (FreeChestsAvailable <= 1)
        {
            TimeSpan lRemaining = GSTime.Convert(NextChestRewardTime) - SingletonMonoBehaviour<GameController>.Instance.UtcNow;
            // Builds one notification per missing chest, spaced 240 minutes apart. With 0 chests
            // and 30 minutes left, "Free Pack Available-2" fires in 30 minutes and "Free Pack
            // Available-1" in 270.
            for (int i = MAX_CHESTS; i > FreeChestsAvailable; --i)
            {
                // The remaining span is measured against UtcNow but added to the local
                // DateTime.Now, so only the offset carries over.
                DateTime lFireDate = DateTime.Now.AddSeconds(lRemaining.TotalSeconds);
                yield return new Notification($"Free Pack Available-{i}", SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.NotificationTitle_FreePackOpening), SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.NotificationMsg_FreePackOpening), lFireDate, Notification.DateAdjustmentType.AdjustForward, Notification.NotificationProfiles.CardPacks);
                lRemaining = lRemaining.Add(new TimeSpan(0,OPEN_PACK_TIME_MINUTES,0));
            }
        }
    }
}
