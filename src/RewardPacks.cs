/*
 * Tracks a free card-pack timer and up to two stored packs, and keeps the two pack widgets in step
 * with them. The stored count and the next-reward timestamp live in BigDataController's
 * FreePackData and are read and written through two properties. The count setter redraws the
 * widgets on every change. Start catches up on time that passed while the screen was not running,
 * Update counts down each frame and adds a pack when the deadline passes, and OpenPack spends the
 * top pack. A full suspend freezes both the countdown and opening, and the same timestamp drives
 * the scheduled local notification.
 */
using UnityEngine;

public class RewardPacks : MonoBehaviour, ILocalNotificationPublishable, ISuspendable
{
    /// <summary>
    /// Cap on stored packs. The top widget shows the first pack and the bottom widget the second,
    /// and AddFreeChestAvailableClamp keeps the count within 0 to this value.
    /// </summary>
    private const int MAX_CHESTS = 2;
    /// <summary>
    /// Serialized view of one pack slot. It is a struct held in fields, so its ReadyToOpen flag
    /// lives inside those fields and only changes when methods are called on the field itself, as
    /// this class does.
    /// </summary>
    [System.Serializable]
    public struct PackDisplay
    {
        [SerializeField]
        private UIWidget m_RewardPack;
        [SerializeField]
        private UILabel m_RewardLabel;
        [SerializeField]
        private TweenRotation m_OpenTween;
        [SerializeField]
        private GameObject m_BlackOut;

        /// <summary>
        /// Exposes the pack widget's transform so that PlayScaleTween can move and scale the slot.
        /// </summary>
        public Transform transform
        {
            get
            {
                return m_RewardPack.transform;
            }
        }

        /// <summary>
        /// Unity does not serialize this property, so it starts false on each load until
        /// SetReadyToOpen runs. Update and OpenPack read it to decide which slot is live.
        /// </summary>
        public bool ReadyToOpen { get; private set; }

        /// <summary>
        /// Marks the slot as openable and hides the blackout overlay. When a label is assigned, it
        /// also shows the localised Open text.
        /// </summary>
        public void SetReadyToOpen()
        {
            ReadyToOpen = true;
            m_BlackOut.SetActive(false);
            if (m_RewardLabel != null)
            {
                m_RewardLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Open);
            }
        }

        /// <summary>
        /// Used while the slot is counting down: it marks the slot not ready and shows the blackout
        /// overlay, and leaves the label as it was.
        /// </summary>
        public void SetTimer(System.TimeSpan lRemaining)
        {
            ReadyToOpen = false;
            DisableFlair();
        }

        /// <summary>
        /// Does the same as the timer state, and also writes the localised Locked text when a label
        /// is assigned.
        /// </summary>
        public void SetLocked()
        {
            ReadyToOpen = false;
            if (m_RewardLabel != null)
            {
                m_RewardLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Locked);
            }
            DisableFlair();
        }

        /// <summary>
        /// Shows the blackout overlay over the slot, or does nothing when no overlay is assigned.
        /// </summary>
        private void DisableFlair()
        {
            if (m_BlackOut != null)
            {
                m_BlackOut.SetActive(true);
            }
        }
    }
    [Header("Reward Packs")]
    [SerializeField]
    private PackDisplay m_TopPack;
    [SerializeField]
    private PackDisplay m_BottonPack;
    [Header("Miscellaneous")]
    [SerializeField]
    private TweenGroupController m_TweenGroupController;
    [SerializeField]
    private TweenAlpha m_GoalHighlight;
    [SerializeField]
    private UILabel m_NextInLabel;
    [SerializeField]
    private UILabel m_TimerLabel;
    [SerializeField]
    [Tooltip("Display group for when a pack is available for colletion.")]
    private GameObject m_AvailableDisplay;
    [SerializeField]
    [Tooltip("Display group for when a pack is available for colletion.")]
    private GameObject m_TimerDisplay;
    [SerializeField]
    private TooltipController m_TooltipController;

    /// <summary>
    /// Set only by a full suspend and cleared on any resume. While it is true, Update stops
    /// counting down and OpenPack ignores taps.
    /// </summary>
    private bool m_SuspendFrozen;

    /// <summary>
    /// Deadline for the next free pack as a converted UTC timestamp; 0 also means that no timer is
    /// set. With no FreePackData, the getter reports 0 and the setter discards the value.
    /// </summary>
    public long NextChestRewardTime
    {
        get
        {
            if (SingletonMonoBehaviour<BigDataController>.Instance.FreePackData != null)
            {
                return SingletonMonoBehaviour<BigDataController>.Instance.FreePackData.NextChestRewardTime;
            }
            return 0;
        }
        set
        {
            if (SingletonMonoBehaviour<BigDataController>.Instance.FreePackData != null)
            {
                SingletonMonoBehaviour<BigDataController>.Instance.FreePackData.NextChestRewardTime = value;
                return;
            }
        }
    }

    /// <summary>
    /// Number of stored packs. Writing it stores the value and redraws both slots through
    /// RefreshForAvailablePacks. With no FreePackData, the write is dropped and nothing is redrawn.
    /// </summary>
    public int FreeChestsAvailable
    {
        get
        {
            if (SingletonMonoBehaviour<BigDataController>.Instance.FreePackData != null)
            {
                return SingletonMonoBehaviour<BigDataController>.Instance.FreePackData.FreeChestsAvailable;
            }
            return 0;
        }
        set
        {
            if (SingletonMonoBehaviour<BigDataController>.Instance.FreePackData != null)
            {
                SingletonMonoBehaviour<BigDataController>.Instance.FreePackData.FreeChestsAvailable = value;
                RefreshForAvailablePacks(value);
            }
        }
    }


    private void Start()
    {
        // Registers for suspension callbacks and for notification scheduling, which OnSuspend,
        // OnResume and ScheduleLocalNotifications implement below.
        SingletonMonoBehaviour<SuspensionController>.Instance.Register(this);
        SingletonMonoBehaviour<LocalNotificationManager>.Instance.Register(this);
        if (SingletonMonoBehaviour<User>.Instance != null)
        {
            // Catch-up only runs when a timer has been set and there is room for another pack. At
            // the cap, nothing changes here except the redraw below.
            if (NextChestRewardTime > 0 && FreeChestsAvailable < MAX_CHESTS)
            {
                if (SingletonMonoBehaviour<GameController>.Instance.UtcNowTimestamp > NextChestRewardTime)
                {
                    //We have a maximum time you can store a packet time of 12 hours
                    //we want to reset the time to 4 hours for the second pack however that causes bad periods if:
                    //player waits greater than 12 hours and loads the game or opens the page.
                    System.DateTime rewardTime = EvneDor.FuzzNetTime.Convert(NextChestRewardTime, System.DateTimeKind.Utc);
                    // The old deadline plus eight hours is the point past which both slots are
                    // filled at once, instead of adding one pack and moving the countdown on.
                    System.TimeSpan maximumDelay = new System.TimeSpan(0, 8, 0, 0);
                    rewardTime = rewardTime.Add(maximumDelay);
                    long rewardTimeLong = EvneDor.FuzzNetTime.Convert(rewardTime);
                    if (SingletonMonoBehaviour<GameController>.Instance.UtcNowTimestamp > rewardTimeLong)
                    {
                        // Adds the cap and then limits the total to MAX_CHESTS, so any starting
                        // count ends at exactly two.
                        AddFreeChestAvailableClamp(MAX_CHESTS);
                    }
                    else
                    {
                        // Moves the deadline to four hours after the old one: now + 4h − (now −
                        // old). Example: with an old deadline of 10:00 and now at 13:00, diff is
                        // 3h and the new deadline is 13:00 + 4h − 3h = 14:00.
                        if (!m_TopPack.ReadyToOpen)
                        {
                            System.DateTime next = EvneDor.FuzzNetTime.Convert(NextChestRewardTime, System.DateTimeKind.Utc);
                            System.TimeSpan diff = SingletonMonoBehaviour<GameController>.Instance.UtcNow.Subtract(next);

                            NextChestRewardTime = EvneDor.FuzzNetTime.Convert(SingletonMonoBehaviour<GameController>.Instance.UtcNow.Add(new System.TimeSpan(4, 0, 0)).Subtract(diff)); //The extra 4 hours is becaues we have already added an extra 4 hours to start off
                        }
                        // This increment is not clamped, but the outer check ensures the count was
                        // below MAX_CHESTS, so the result is at most two. The setter redraws the
                        // slots.
                        FreeChestsAvailable++;
                    }
                }
            }
            else if (NextChestRewardTime <= 0)
            {
                // There is no timer yet, so a four-hour countdown starts from now. When
                // FreePackData is missing, this write is dropped and the getter keeps returning 0.
                NextChestRewardTime = EvneDor.FuzzNetTime.Convert(SingletonMonoBehaviour<GameController>.Instance.UtcNow.Add(new System.TimeSpan(4, 0, 0)));
            }
            // Redraws from the stored count so the slots match it even when no branch above
            // changed anything.
            RefreshForAvailablePacks(FreeChestsAvailable);
        }
    }

    private void Update()
    {
        if (m_SuspendFrozen) return;
        // The countdown only runs while at least one slot is not openable and the count is below
        // the cap.
        if (!m_TopPack.ReadyToOpen || !m_BottonPack.ReadyToOpen)
        {
            if (FreeChestsAvailable < MAX_CHESTS)
            {
                // This value turns negative once the deadline has passed, which is what the Ticks
                // < 0 checks below test.
                System.TimeSpan remaining = EvneDor.FuzzNetTime.Convert(NextChestRewardTime, System.DateTimeKind.Utc) - SingletonMonoBehaviour<GameController>.Instance.UtcNow;
                // The shared timer label shows the countdown only while neither slot is ready,
                // that is, with no packs stored.
                if (!m_TopPack.ReadyToOpen && !m_BottonPack.ReadyToOpen)
                {
                    m_TimerLabel.text = UI.GetPrettyTimeString(remaining);
                }

                // The stored count picks which slot is counting down: the top slot when none are
                // stored, the bottom slot when one is stored.
                switch (FreeChestsAvailable)
                {
                    case 0:
                        {
                            m_TopPack.SetTimer(remaining);
                            if (remaining.Ticks < 0)
                            {
                                m_TopPack.SetReadyToOpen();
                                // The next deadline is measured from the frame in which the pack
                                // becomes ready, not from the old deadline. Adding the pack
                                // through the setter then redraws both slots for the new count.
                                NextChestRewardTime = GSTime.Convert(SingletonMonoBehaviour<GameController>.Instance.UtcNow.Add(new System.TimeSpan(4, 0, 0)));
                                m_TimerLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Open);
                                AddFreeChestAvailableClamp(1);
                            }
                            break;
                        }
                    case 1:
                        {
                            m_BottonPack.SetTimer(remaining);
                            if (remaining.Ticks < 0)
                            {
                                m_BottonPack.SetReadyToOpen();
                                // Same steps as for the top slot. After this the count reaches
                                // MAX_CHESTS, so the countdown branch stops until a pack is
                                // opened.
                                NextChestRewardTime = GSTime.Convert(SingletonMonoBehaviour<GameController>.Instance.UtcNow.Add(new System.TimeSpan(4, 0, 0)));
                                m_TimerLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Open);
                                m_NextInLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.FreePack);
                                AddFreeChestAvailableClamp(1);
                            }
                            break;
                        }
                }
            }
        }
    }

    public void OpenPack(GameObject lObject)
    {
        // Taps are ignored during a full suspend.
        if (m_SuspendFrozen)
            return;

        // Only the top slot opens a pack. The redraw marks the top slot ready for a count of one
        // or two, so it is live whenever a pack is stored.
        if (m_TopPack.ReadyToOpen)
        {
            var screen = SingletonMonoBehaviour<UI>.Instance.GetScreen<PackOpeningScreen>();

            // Spending the pack before the screen is shown redraws the slots. One stored pack
            // becomes none and both slots lock; two stored packs become one, with only the top
            // slot ready.
            AddFreeChestAvailableClamp(-1);

            screen.ShowWithPack(new StandardCardPack(), null, null);
            // The timer is restarted only when the cap was held before opening, since no countdown
            // was running then. With 2 packs stored before opening, 1 remains, so this applies.
            if (FreeChestsAvailable == MAX_CHESTS - 1)
            {
                NextChestRewardTime = GSTime.Convert(SingletonMonoBehaviour<GameController>.Instance.UtcNow.Add(new System.TimeSpan(4, 0, 0)));
            }
        }
        else
        {
            // With nothing to open, the tap shows the free-pack message instead.
            ShowTooltip();
        }
    }

    /// <summary>
    /// Passes the localised free-pack message to the tooltip and shows it. Nothing happens when no
    /// tooltip controller is assigned.
    /// </summary>
    private void ShowTooltip()
    {
        if (m_TooltipController != null)
        {
            var localisation = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Free_Pack_Message);
            m_TooltipController.TooltipText.SetText("FreePacks", localisation);
            m_TooltipController.TooltipText.Show();
        }
    }

    /// <summary>
    /// Redraws the slots for the stored count, then shrinks the bottom slot to zero scale and
    /// places both slots at fixed local positions.
    /// </summary>
    public void PlayScaleTween()
    {
        RefreshForAvailablePacks(FreeChestsAvailable);
        m_BottonPack.transform.localScale = Vector3.zero;
        m_TopPack.transform.localPosition = new Vector3(-64f, 0f, 0f);
        m_BottonPack.transform.localPosition = new Vector3(-168f, 0f, 0f);
    }

    /// <summary>
    /// Schedules a reminder only while fewer than 2 packs are held. The UTC gap is added to the
    /// device's local clock, so a 90 minute gap fires 90 minutes from now in local time. Yields
    /// nothing when nothing is scheduled.
    /// </summary>
    public System.Collections.Generic.IEnumerable<Notification> ScheduleLocalNotifications()
    {
        if (FreeChestsAvailable <= 1)
        {
            // If the deadline has already passed, dif is negative and the computed local time lies
            // before now.
            System.TimeSpan dif = GSTime.Convert(NextChestRewardTime) - SingletonMonoBehaviour<GameController>.Instance.UtcNow;
            System.DateTime local = System.DateTime.Now.AddSeconds(dif.TotalSeconds);
            var body = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.NotificationMsg_FreePackOpening);
            yield return new Notification("Free Pack Available", "Free Pack Available", body, local, Notification.DateAdjustmentType.Immediate, Notification.NotificationProfiles.CardPacks);
        }
    }

    /// <summary>
    /// Adds the amount, clamps the total to 0..MAX_CHESTS and writes it through the setter so that
    /// the slots redraw. Examples: 1 + 2 = 3 stores 2, and 0 − 1 stores 0.
    /// </summary>
    void AddFreeChestAvailableClamp(int lAmountToAdd)
    {
        var total = FreeChestsAvailable + lAmountToAdd;
        FreeChestsAvailable = Mathf.Clamp(total, 0, MAX_CHESTS);
    }

    /// <summary>
    /// Only a full suspend freezes the component; a partial suspend clears the freeze.
    /// </summary>
    public void OnSuspend(bool lFullSuspend)
    {
        m_SuspendFrozen = lFullSuspend;
    }

    /// <summary>
    /// Any resume unfreezes the component, however long the suspend lasted.
    /// </summary>
    public void OnResume(bool lFullSuspend, float lDurationOfSuspend, bool lWillTriggerRestart)
    {
        m_SuspendFrozen = false;
    }

    /// <summary>
    /// Maps a pack count onto the two slots and their labels. The countdown group shows only at
    /// zero, and the available group shows for any other count.
    /// </summary>
    void RefreshForAvailablePacks(int lAvailable)
    {
        m_TimerDisplay.SetActive(lAvailable == 0);
        m_AvailableDisplay.SetActive(lAvailable != 0);
        switch (lAvailable)
        {
            //We shuck the problem of  locked in the default
            default:
            // Any count outside 1..2, such as a negative one, falls through to here and shows both
            // slots locked.
            case 0:
                {
                    m_TopPack.SetLocked();
                    m_BottonPack.SetLocked();
                    m_NextInLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.FreePackIn);
                    break;
                }
            case 1:
                {
                    m_TopPack.SetReadyToOpen();
                    m_BottonPack.SetLocked();
                    m_TimerLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Open);
                    m_NextInLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.FreePack);
                    break;
                }
            // At the cap the labels are left untouched, so they keep whatever the previous state
            // wrote.
            case 2:
                {
                    m_TopPack.SetReadyToOpen();
                    m_BottonPack.SetReadyToOpen();
                    break;
                }
        }

    }
}
