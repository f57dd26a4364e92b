/*
 * Tracks a goal challenge that is gated by a cooldown. The goal count comes from the GOAL currency
 * in the player wallet, the last completion time from the free-pack data, and the goal target and
 * cooldown length from config. CurrentState combines these into Cooldown, InProgress or Collect.
 * CollectReward sends a server request; a positive response opens a reward pack, stamps the
 * completion time and raises OnChallengeUpdated, which also fires when the config changes.
 * UpdateOldGoals and UpdateNewGoals record before and after snapshots, which
 * CalculateChallengeGoals turns into a delta.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.Api.Responses;

public class ChallengeController : SingletonMonoBehaviour<ChallengeController>, ILocalNotificationPublishable {

    public enum State
    {
        Cooldown,
        InProgress,
        Collect
    }

    [SerializeField]
    GenericConfig.ChallengeDataPack    m_Data;

    /// <summary>
    /// This is non-null only while a collect request is in flight. CollectReward refuses a second
    /// send until the response callback clears it.
    /// </summary>
    LogEventRequest_OpenChallengeGoalChest m_Request;

    /// <summary>
    /// A value of -1 means the snapshot is not yet recorded. CalculateChallengeGoals needs both
    /// snapshots at zero or above.
    /// </summary>
    private int m_OldGoals = -1;
    private int m_NewGoals = -1;
    public int ChallengeGoals
    {
        get
        {
            // With no wallet loaded, the goal count reads as 0, so the state cannot be Collect.
            if ( BigDataController.Instance.PlayerWallet != null )
                return  BigDataController.Instance.GetCurrency( CurrencyData.eType.GOAL ).CurrentAmount;            
            else
                return 0;
        }
    }

    public System.DateTime LastTimeChallengeCompletedTime
    {
        get
        {            
            // Without free-pack data, this falls back to the current local time.
            if ( BigDataController.Instance.FreePackData != null )
                return BigDataController.Instance.FreePackData.LastTimeChallengeCompletedTime;
            else
                return System.DateTime.Now;
        }
        set
        {            
            // The setter drops the value when there is no free-pack data.
            if ( BigDataController.Instance.FreePackData != null )
                BigDataController.Instance.FreePackData.LastTimeChallengeCompletedTime = value;
        }
    }

    public float CooldownSeconds
    {
        get
        {
               // Gives the cooldown length in seconds minus the seconds since the last completion.
               // For example, 24 hours configured and 20 hours elapsed gives 86400 - 72000 =
               // 14400. The result goes negative once the cooldown has passed. The hour count is
               // cast to int first, so any fractional part is dropped.
               return ( (int)m_Data.cooldownHours * 60 * 60 ) - (float)(GameController.Instance.UtcNow - LastTimeChallengeCompletedTime ).TotalSeconds;
        }
    }

    public bool AbleToCompleteChallenge
    {
        get
        {
            // Zero or a negative number of remaining seconds means the cooldown is over.
            return CooldownSeconds <= 0;
        }
    }

    public int ChallengeGoalsToScore
    {
        get
        {
            return (int)m_Data.goals;
        }
    }

    public bool DebugChallengeCooldown {get; private set;}

    public State CurrentState
    {
        get
        {
            // The debug flag forces Cooldown whatever the goals and time.
            if ( DebugChallengeCooldown == true )
                return State.Cooldown;

            if ( AbleToCompleteChallenge == true )
            {
                // Once off cooldown, reaching the configured goal count (for example 5 of 5) makes
                // the reward collectable. Fewer goals keep the state at InProgress.
                if ( ChallengeGoals >= (int)m_Data.goals )
                    return State.Collect;
                else
                    return State.InProgress;
            }
            else
            {
                return State.Cooldown;
            }
        }
    }

    public string ChallengeTimerString
    {
        get
        {
            // Shows the remaining time in the largest unit whose total is above one, rounded up.
            // For example, 3.2 hours shows as 4 hours and 90 seconds as 2 minutes. Exactly 3600
            // seconds gives TotalHours of 1, which is not above 1, so it shows as 60 minutes.
            System.TimeSpan cooldownTimespan = System.TimeSpan.FromSeconds( CooldownSeconds ); 
                   
            if ( cooldownTimespan.TotalHours > 1 )
            {
                int hours = System.Convert.ToInt32( Mathf.CeilToInt( (float)cooldownTimespan.TotalHours ) );
                return string.Format( LocalisationManager.Instance.GetLocalisationPlural( LocalisationEnum.Hour.ToString(), hours ), hours );
            }
            else if ( cooldownTimespan.TotalMinutes > 1 )
            {
                int minutes = System.Convert.ToInt32( Mathf.CeilToInt( (float)cooldownTimespan.TotalMinutes ) );
                return string.Format( LocalisationManager.Instance.GetLocalisationPlural( LocalisationEnum.Minute.ToString(), minutes ), minutes );
            }
            else
            {
                // Uses the Seconds component of the span rather than its total, which matches the
                // total only for spans under a minute.
                int seconds = System.Convert.ToInt32( Mathf.CeilToInt( (float)cooldownTimespan.Seconds ) );
                return string.Format( LocalisationManager.Instance.GetLocalisationPlural( LocalisationEnum.Second.ToString(), seconds ), seconds );
            }
        }
    }
    
    //==========================================================================================
    //==========================================================================================
    private static event System.Action m_OnChallengeUpdated;
    /// <summary>
    /// The add accessor removes the handler before adding it. Subscribing the same handler twice
    /// therefore leaves one registration, which fires once per update.
    /// </summary>
    public static event System.Action OnChallengeUpdated
    {
        add
        {
            m_OnChallengeUpdated -= value;
            m_OnChallengeUpdated += value;
        }
        remove
        {
            m_OnChallengeUpdated -= value;
        }
    }

    //==========================================================================================
    //==========================================================================================
	public void Start()
	{
        // Registering lets the notification manager ask ScheduleLocalNotifications for the
        // cooldown notice. The config subscription keeps m_Data current.
        SingletonMonoBehaviour<LocalNotificationManager>.Instance.Register( this );

        GenericConfig.OnConfigUpdated += OnConfigUpdated;
	}

    //==========================================================================================
    //==========================================================================================
    public int GoalsToBeAddedToChallenge
    {
        get;
        set;
    }

    //==========================================================================================
    //==========================================================================================
	public void CollectReward()
	{
        // Sends only when the state is Collect and no request is outstanding, so repeated taps
        // while waiting do nothing.
        if ( CurrentState == State.Collect && m_Request == null )
        {
            m_Request = new LogEventRequest_OpenChallengeGoalChest();
            m_Request.Set_AppVersion( BigDataUtils.GetCurrentAppVersion() );

            m_Request.Send( ( lResponse ) =>
            {
                if ( lResponse.HasErrors == false )
                {
                    // The chest opens only when the server returns CanOpenChest as true; a missing
                    // value counts as false. The wallet and inventory are still refreshed from the
                    // response either way.
                    bool? canOpenChest =  lResponse.ScriptData.GetBoolean("CanOpenChest");
                    if (canOpenChest.HasValue && canOpenChest == true)
                    {
     
                        PackOpeningScreen packOpeningScreen = UI.Instance.GetScreen<PackOpeningScreen>();
                        // A missing currency amount in the response defaults to 0.
                        BoosterPack challengeGoalRewards = new ChallengeGoalPack() {SoftCurrencyRewardValue = lResponse.ScriptData.GetInt("CurrencyRewardSoft") ?? 0,
                                                                                    HardCurrencyRewardValue = lResponse.ScriptData.GetInt("CurrencyRewardHard") ?? 0};
                        packOpeningScreen.ShowWithPack(challengeGoalRewards);
                        // Stamping the completion time starts a new cooldown, so CurrentState
                        // reads Cooldown before listeners are told.
                        LastTimeChallengeCompletedTime = GameController.Instance.UtcNow;
                        TriggerChallengeUpdatedEvent();
                    }
                    BigDataController.Instance.PlayerWallet.UpdateCurrency(lResponse.ScriptData);
                    GSInventoryManager.Instance.UpdateInventory(lResponse.ScriptData);
                }
                else
                {
                    Debug.Log( "[ChallengeController]::CollectReward - Server has returned errors. " + lResponse.Errors.JSON );
                }

                // Cleared after both success and error, so a later collect can be attempted.
                m_Request = null;
            } );
        }
    }             

    public void UpdateChallenge()
    {
        TriggerChallengeUpdatedEvent();
    }

    public void UpdateOldGoals(int lOldGoals = -1)
    {
        // A value of -1 means the snapshot is read from the GOAL currency's OldAmount. Any other
        // value, including other negatives, is stored as given.
        if(lOldGoals == -1)
        {
            m_OldGoals = BigDataController.Instance.GetCurrency(CurrencyData.eType.GOAL).OldAmount;
        }
        else
        {
            m_OldGoals = lOldGoals;
        }
    }

    public void UpdateNewGoals(int lNewGoals = -1)
    {
        if(lNewGoals == -1)
        {
            // A value of -1 reads the GOAL currency's current amount. Any other value is stored as
            // given.
            m_NewGoals = BigDataController.Instance.GetCurrency(CurrencyData.eType.GOAL).CurrentAmount;
        }
        else
        {
            m_NewGoals = lNewGoals;
        }
    }

    public void CalculateChallengeGoals()
    {
        // Computes only while off cooldown and once both snapshots are set. For example, old 3 and
        // new 5 gives 2 goals to add. Both snapshots are then reset, so the next call needs fresh
        // ones. During a cooldown the snapshots are kept.
        if(m_OldGoals >= 0 && m_NewGoals >= 0 && AbleToCompleteChallenge)
        {
            GoalsToBeAddedToChallenge = m_NewGoals - m_OldGoals;

            // Reset
            m_OldGoals = -1;
            m_NewGoals = -1;
        }
    }

    private void OnConfigUpdated()
    {
        // A config update with null challenge data leaves the previous data in place and raises no
        // event.
        if ( GameController.Instance.GenericConfiguration.ChallengeData != null )
        {
            m_Data = GameController.Instance.GenericConfiguration.ChallengeData;
            TriggerChallengeUpdatedEvent();
        }
    }

    private static void TriggerChallengeUpdatedEvent()
    {
        if (m_OnChallengeUpdated != null)
        {
            m_OnChallengeUpdated();
        }
    }

    public IEnumerable<Notification> ScheduleLocalNotifications()
    {
        // Nothing is scheduled once the cooldown is over. Otherwise the notification fires at
        // local now plus the remaining seconds.
        if ( CooldownSeconds > 0.0f )
        {
            System.DateTime fireDate = System.DateTime.Now.AddSeconds( CooldownSeconds );

            yield return new Notification( "Daily Challenge Cooldown",
                                            LocalisationManager.Instance.GetLocalisation( LocalisationEnum.NotificationTitle_DailyChallengeCooldownFinished ),
                                            LocalisationManager.Instance.GetLocalisation( LocalisationEnum.NotificationMsg_DailyChallengeCooldownFinished ),
                                            fireDate,
                                            Notification.DateAdjustmentType.Immediate,
                                            Notification.NotificationProfiles.CardPacks );
        }
    }
}
