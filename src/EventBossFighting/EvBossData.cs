/*
 * Schedules a recurring boss-fight event from clock times read out of remote config, shows
 * countdowns to each slot's start and end, and turns a stored boss-health value into a tiered
 * reward the player can claim. CheckDelayTimeEvent is the hub: it picks the current or next slot
 * for today's day type and starts one of two once-per-second countdown coroutines. It then calls
 * GetRewardEvent, which decides which popup, badge and glow to show. Both countdowns call
 * CheckDelayTimeEvent again at zero, so the schedule re-arms itself, and each scheduling path
 * calls StopAllCoroutines before starting its countdown, so one countdown runs at a time. Reward
 * state lives in PlayerPrefs (the "health_boss_event" float, the received flag and the
 * weekday/weekend tag); ClaimReward resets it, and so does the start of a new wait countdown when
 * the received flag is set or the stored value is at least 0.8.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using VELDANIA.Ship;
using UnityAndroid.UtilLib;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace EventBossFighting
{
    /// <summary>
    /// Scene singleton that drives both the timing and the reward UI. Awake reads the button's
    /// first two children, so btnBossFight must have at least two child objects.
    /// </summary>
    public class EvBossData : Singleton<EvBossData>
    {        
        /// <summary>
        /// Analytics event name logged each time a player with a profile presses the boss button in
        /// ShowPopUp.
        /// </summary>
        public const string TAG_FIREBASE_EVENT_BOSS_CLICK = "ev_boss_fight_clicked";
        
        #region PROPERTY DECLARATION
        /// <summary>
        /// Ship card pack chosen by SetRewardByDate: 1 for RewardId 4, 2 for RewardId 3, 3 for
        /// RewardId 2 or 1. ClaimReward maps 1/2/3 to Raider, Saber and Infender packs, and
        /// SetRewardSumary uses it minus one as a sprite index.
        /// </summary>
        int ShipTicketType;
        int ShipTicketAmount;

        /// <summary>
        /// Filled by SetRewardByDate and read later by SetRewardSumary and ClaimReward, so a claim
        /// pays whatever table entry was last loaded.
        /// </summary>
        int goldReward;
        int bombReward;
        int shieldReward;
        
        //Time Weekdays
        double TotalSeconds_Weekdays_1st = 0;
        /// <summary>
        /// Slot start times in seconds since midnight. CheckDelayTimeEvent tests them in ascending
        /// order, so each later slot must start after the earlier one for its branch to be reached.
        /// </summary>
        double TotalSeconds_Weekdays_2nd = 0;

        //Time Weekend
        double TotalSeconds_Weekend_1st = 0;
        /// <summary>
        /// Weekends have three slots; Mon/Wed/Fri have two, and Tue/Thu have none.
        /// </summary>
        double TotalSeconds_Weekend_2nd = 0;
        double TotalSeconds_Weekend_3th = 0;
        
        /// <summary>
        /// Length of every slot in seconds. It closes each window (start + Duration_Event) and sets
        /// how long a saved result counts as belonging to the current event in
        /// CheckRewardInCurrentEvent.
        /// </summary>
        double Duration_Event = 0;
        
        //Rewards
        static readonly int[] AmountShipTicketWeekdays = new int[] { 10, 5, 10, 5 };
        /// <summary>
        /// Reward tables are indexed by RewardId minus one, so RewardId 1 takes index 0, the
        /// largest entry (300 gold on weekdays), and RewardId 4 takes the smallest (50).
        /// Set_Default_1stReward always shows index 0.
        /// </summary>
        static readonly int[] GoldRewardsWeekdays = new int[] { 300,200,100,50};
        static readonly int[] BomdRewardsWeekdays = new int[] { 8,5,2,1};
        static readonly int[] ShieldRewardsWeekdays = new int[] { 8,5,2,1};
        
        //Rewards
        static readonly int[] AmountShipTicketWeekend = new int[] { 15, 8, 15, 8 };
        /// <summary>
        /// Weekend tables have the same layout, with larger amounts (e.g. RewardId 3 gives 200 gold
        /// instead of 100).
        /// </summary>
        static readonly int[] GoldRewardsWeekend = new int[] { 500,350,200,100};
        static readonly int[] BomdRewardsWeekend = new int[] {10,8,5,3};
        static readonly int[] ShieldRewardsWeekend = new int[] {10,8,5,3};
        
        /// <summary>
        /// Zero means no reward is pending; 1 to 4 select the table row, rating icon and prize
        /// title. Values 1 to 4 are set by GetRewardEvent, and ClaimReward resets it to zero.
        /// </summary>
        int RewardId;

        /// <summary>
        /// PlayerPrefs key holding an int flag written by PrefsSetBool, set when the reward has
        /// been claimed.
        /// </summary>
        public const string RECEIVED_REWARD = "received_reward_boss_event_key";
        /// <summary>
        /// PlayerPrefs key holding REWARD_WEEKDAYS, REWARD_WEEKEND or empty. It pins which table a
        /// pending reward uses, so a result earned on Friday still shows the weekday table when
        /// viewed on Saturday.
        /// </summary>
        public const string TAG_REWARDS_DAY = "tag_rewards_days";
        public const string REWARD_WEEKDAYS = "weekdays";
        public const string REWARD_WEEKEND = "weekend";
        
        /// <summary>
        /// Fight popup, outer event popup and result summary; GetRewardEvent toggles the first and
        /// third, ShowPopUp and CLosePopUp the second.
        /// </summary>
        public GameObject PopUpBossFight;
        public GameObject PopUpBossEvent;
        public GameObject PopUpSummaryBossFight;
        public GameObject btnTestBoss;
        public Text txtWait4EventCountdown;
        public Text txtEventCountdown;
        public Button btnBossFight;
        public Button btnFight;

        /// <summary>
        /// Neither field is read or written anywhere in this class.
        /// </summary>
        float timeWait4Event = 0;
        float timeCountDownEvent = 0;
        
        /// <summary>
        /// Wall-clock start of the next slot, written by CheckTimeDelayEvent and
        /// CheckDelayTimeEventAfterDay just before they start the wait countdown.
        /// </summary>
        DateTime nextEventTime;

        [Header("Input Summary Boss Event")]
        public Image imgShipTicket;
        public Text amoundShipTicket;
        public Text amoundGold;
        public Text amoundBomb;
        public Text amoundShield;

        /// <summary>
        /// Indexed by ShipTicketType minus one, so it needs at least three sprites.
        /// </summary>
        public Sprite[] spriteShipTickets;
        
        public Image iconRating;
        /// <summary>
        /// Indexed by RewardId minus one; needs four entries in the same order as strRatingPrizes.
        /// </summary>
        public Sprite[] iconRatingCollection;
        public RectTransform ratingHandle;
        public ParticleSystem ratingHandle_Spark;
        
        public Text txtTitlePrize;
        /// <summary>
        /// Title order matches the reward tables: RewardId 1 gives "PLATINUM PRIZE", RewardId 4
        /// gives "BRONZE PRIZE".
        /// </summary>
        string[] strRatingPrizes = { "PLATINUM", "GOLD", "SILVER", "BRONZE" };
        public Text txtClaim;

        [Header("Set default 1st reward")]
        public Text deAmoundShipTicket;
        public Text deAmoundGold;
        public Text deAmoundBomb;
        public Text deAmoundShield;
        
        //Rating
        const float ratingHandle_MinX_4th = 510f;
        const float ratingHandle_MinX_3th = 340f;
        const float ratingHandle_MinX_2nd = 170f;
        const float Max_eachRating = 170f;
        /// <summary>
        /// Stored value times 100, set by GetRewardEvent and passed to SummaryProgress; with
        /// nothing saved it defaults to 100.
        /// </summary>
        float ratio;

        public Animator summaryBoss_animator;
        /// <summary>
        /// Hashed once in Awake so SummaryProgressAnimation can restart the rating-icon state
        /// without hashing each time.
        /// </summary>
        int hashRatingIcon_anim;
        
        /// <summary>
        /// True from the moment countDownEvent starts until countDownDelayEvent starts;
        /// GetRewardEvent and ShowPopUp branch on it.
        /// </summary>
        bool InEvent = false;
        GameObject Notify;
        
        //Shiney effect
        GameObject EffectEyes;
        
        /// <summary>
        /// Handle to the latest summary animation, kept so CLosePopUp can stop just that coroutine.
        /// </summary>
        Coroutine coroutineSummaryProgress;
        
        #endregion

        #region TEST
        /// <summary>
        /// Static, so the test mode and the chosen boss survive scene loads; SetReward2UI reads
        /// them only when no day tag is stored.
        /// </summary>
        public static bool isTest = false;
        public static int boss_value = 0;

        public GameObject BossOfEvent_Weekdays;
        public GameObject BossOfEvent_Weekend;
        #endregion
        /// <summary>
        /// Loads the slot times and duration before OnEnable runs CheckDelayTimeEvent, which needs
        /// them to pick a slot.
        /// </summary>
        protected override void Awake ()
        {
            base.Awake();
            TotalSeconds_Weekdays_1st = RemoteConfigWrapper.GetParameterTimeEvent("boss_fight_event_datetime_weekdays_1st");
            TotalSeconds_Weekdays_2nd = RemoteConfigWrapper.GetParameterTimeEvent("boss_fight_event_datetime_weekdays_2nd");
            TotalSeconds_Weekend_1st  = RemoteConfigWrapper.GetParameterTimeEvent("boss_fight_event_datetime_weekend_1st");
            TotalSeconds_Weekend_2nd  = RemoteConfigWrapper.GetParameterTimeEvent("boss_fight_event_datetime_weekend_2nd");
            TotalSeconds_Weekend_3th  = RemoteConfigWrapper.GetParameterTimeEvent("boss_fight_event_datetime_weekend_3th");

            Duration_Event = RemoteConfigWrapper.GetDurationEventBoss();
           
            // Child order matters: index 0 is the glow and index 1 the notify badge; ClaimReward
            // hides index 1 directly.
            EffectEyes = btnBossFight.transform.GetChild(0).gameObject;
            Notify = btnBossFight.transform.GetChild(1).gameObject;
            LocalizeString.SetLocalizeStringByKey("home_claim",txtClaim,true);

            // Stored once here; summaryBoss_animator.Play at the end of SummaryProgressAnimation
            // uses this hash.
            hashRatingIcon_anim = Animator.StringToHash("BossEvSummaryRatingIcon");
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        
        /// <summary>
        /// Each enable recomputes the schedule from the wall clock rather than resuming an old
        /// countdown.
        /// </summary>
        private void OnEnable()
        {
            CheckDelayTimeEvent();
        }
        private void OnDisable()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Pausing stops the countdowns; on resume CheckDelayTimeEvent recomputes from the real
        /// clock so time spent paused is counted, and a pending result replays its bar animation.
        /// </summary>
        private void OnApplicationPause(bool statusPause)
        {
            if (statusPause)
            {
                StopAllCoroutines();
    
            }
            else
            {
                CheckDelayTimeEvent();
                if (RewardId != StaticVariable.VALUE_ZERO)
                {
                    SummaryProgress(RewardId, ratio);
                }
            }
        }

        /// <summary>
        /// Starts the in-event countdown: e.g. at 37800 s past midnight with a window ending at
        /// 39600 s, it counts down 1800 seconds.
        /// </summary>
        void CheckTimeCountDownEvent(double totalSeconds, double totalSecondsCurrentEvent)
        {
            double TimeCountDown = totalSecondsCurrentEvent - totalSeconds;
            
            StopAllCoroutines();
            StartCoroutine(countDownEvent(TimeCountDown));
        }

        /// <summary>
        /// Builds today's date at the slot's clock time. TimeSpan.Hours drops whole days, so a slot
        /// value of 86400 or more wraps to an earlier hour of the same day.
        /// </summary>
        void CheckTimeDelayEvent(DateTime currentTime, double TotalSecondsNextTime)
        {
            nextEventTime = new DateTime(currentTime.Year,currentTime.Month,currentTime.Day,TimeSpan.FromSeconds(TotalSecondsNextTime).Hours,TimeSpan.FromSeconds(TotalSecondsNextTime).Minutes,TimeSpan.FromSeconds(TotalSecondsNextTime).Seconds);

            StopAllCoroutines();
            StartCoroutine(countDownDelayEvent(nextEventTime.Subtract(currentTime).TotalSeconds));
        }

        /// <summary>
        /// Finds where now falls among today's slots: before a start it waits for that start,
        /// inside a window it counts down to the window's end, and past the last window it waits
        /// for the next event day. It then refreshes the reward UI. E.g. with a Monday 1st slot at
        /// 36000 s and a 3600 s duration, 37800 s lands in the second branch.
        /// </summary>
        void CheckDelayTimeEvent()
        {
            StopAllCoroutines();
            DateTime currentTime = System.DateTime.Now;
            BossEvent eventType = GetStateEvent(currentTime);
            // Rounded to whole seconds so the countdowns tick in integer steps.
            double TotalSecondsCurrent = System.Math.Round(currentTime.TimeOfDay.TotalSeconds,0);

            if (eventType == BossEvent.Weekdays)
            {
                if (TotalSecondsCurrent < TotalSeconds_Weekdays_1st)
                {
                    CheckTimeDelayEvent(currentTime, TotalSeconds_Weekdays_1st);
                }
                else if(TotalSecondsCurrent < TotalSeconds_Weekdays_1st + Duration_Event)
                {
                    CheckTimeCountDownEvent(TotalSecondsCurrent,TotalSeconds_Weekdays_1st + Duration_Event);
                }
                else if (TotalSecondsCurrent < TotalSeconds_Weekdays_2nd)
                {
                    CheckTimeDelayEvent(currentTime, TotalSeconds_Weekdays_2nd);
                }
                else if (TotalSecondsCurrent < TotalSeconds_Weekdays_2nd + Duration_Event)
                {
                    CheckTimeCountDownEvent(TotalSecondsCurrent,TotalSeconds_Weekdays_2nd + Duration_Event);
                }
                else
                {
                    CheckDelayTimeEventAfterDay(StaticVariable.VALUE_ONE);
                }
            }
            else if (eventType == BossEvent.Weekend)
            {
                if (TotalSecondsCurrent < TotalSeconds_Weekend_1st)
                {
                    CheckTimeDelayEvent(currentTime, TotalSeconds_Weekend_1st);
                }
                else if (TotalSecondsCurrent < TotalSeconds_Weekend_1st + Duration_Event)
                {
                    CheckTimeCountDownEvent(TotalSecondsCurrent, TotalSeconds_Weekend_1st + Duration_Event);
                }
                else if (TotalSecondsCurrent < TotalSeconds_Weekend_2nd)
                {
                    CheckTimeDelayEvent(currentTime, TotalSeconds_Weekend_2nd);
                }
                else if (TotalSecondsCurrent < TotalSeconds_Weekend_2nd + Duration_Event)
                {
                    CheckTimeCountDownEvent(TotalSecondsCurrent,TotalSeconds_Weekend_2nd + Duration_Event);
                }
                else if (TotalSecondsCurrent < TotalSeconds_Weekend_3th)
                {
                    CheckTimeDelayEvent(currentTime, TotalSeconds_Weekend_3th);
                }
                else if (TotalSecondsCurrent < TotalSeconds_Weekend_3th + Duration_Event)
                {
                    CheckTimeCountDownEvent(TotalSecondsCurrent,TotalSeconds_Weekend_3th + Duration_Event);
                }
                else
                {
                    CheckDelayTimeEventAfterDay(StaticVariable.VALUE_ONE);
                }
            }
            else
            {
                CheckDelayTimeEventAfterDay(StaticVariable.VALUE_ONE);
            }
            
            // Runs after the countdown choice because GetRewardEvent reads InEvent, which the
            // newly started coroutine sets on its first step.
            GetRewardEvent();
        }

        /// <summary>
        /// Schedules the first slot of the day deltaDay days ahead. When that day has no event
        /// (today is Monday or Wednesday, so tomorrow is Tuesday or Thursday), it retries two days
        /// ahead, which lands on Wednesday or Friday.
        /// </summary>
        void CheckDelayTimeEventAfterDay(double deltaDay)
        {
            DateTime currentTime = System.DateTime.Now.AddDays(deltaDay);
            BossEvent eventType = GetStateEvent(currentTime);

            if (eventType == BossEvent.Weekdays)
            {
                nextEventTime = new DateTime(currentTime.Year,currentTime.Month,currentTime.Day,
                TimeSpan.FromSeconds(TotalSeconds_Weekdays_1st).Hours,
                TimeSpan.FromSeconds(TotalSeconds_Weekdays_1st).Minutes,
                TimeSpan.FromSeconds(TotalSeconds_Weekdays_1st).Seconds); 

                StopAllCoroutines();
                // Subtracts from the real current time, not the shifted date, so the countdown is
                // the true number of seconds until that future slot.
                StartCoroutine(countDownDelayEvent(nextEventTime.Subtract(System.DateTime.Now).TotalSeconds));
            }
            else if(eventType == BossEvent.Weekend)
            {
                nextEventTime = new DateTime(currentTime.Year,currentTime.Month,currentTime.Day,
                    TimeSpan.FromSeconds(TotalSeconds_Weekend_1st).Hours,
                    TimeSpan.FromSeconds(TotalSeconds_Weekend_1st).Minutes,
                    TimeSpan.FromSeconds(TotalSeconds_Weekend_1st).Seconds); 

                StopAllCoroutines();
                StartCoroutine(countDownDelayEvent(nextEventTime.Subtract(System.DateTime.Now).TotalSeconds));
            }
            else
            {
                CheckDelayTimeEventAfterDay(2);
            }
        }

        /// <summary>
        /// Like CheckDelayTimeEvent but skips the in-event windows, so after a claim the player
        /// waits for the next slot's start even if the current window is still open.
        /// </summary>
        void CheckDelayTimeEventAfterReceivedReward()
        {
            DateTime currentTime = System.DateTime.Now;
            BossEvent eventType = GetStateEvent(currentTime);
            double TotalSecondsCurrent = System.Math.Round(currentTime.TimeOfDay.TotalSeconds,0);

            if (eventType == BossEvent.Weekdays)
            {
                if (TotalSecondsCurrent < TotalSeconds_Weekdays_1st)
                {
                    CheckTimeDelayEvent(currentTime, TotalSeconds_Weekdays_1st);
                }
                else if (TotalSecondsCurrent < TotalSeconds_Weekdays_2nd)
                {
                    CheckTimeDelayEvent(currentTime, TotalSeconds_Weekdays_2nd);
                }
                else
                {
                    CheckDelayTimeEventAfterDay(StaticVariable.VALUE_ONE);
                }
            }
            else if (eventType == BossEvent.Weekend)
            {
                if (TotalSecondsCurrent < TotalSeconds_Weekend_1st)
                {
                    CheckTimeDelayEvent(currentTime, TotalSeconds_Weekend_1st);
                }
                else if (TotalSecondsCurrent < TotalSeconds_Weekend_2nd)
                {
                    CheckTimeDelayEvent(currentTime, TotalSeconds_Weekend_2nd);
                }
                else if (TotalSecondsCurrent < TotalSeconds_Weekend_3th)
                {
                    CheckTimeDelayEvent(currentTime, TotalSeconds_Weekend_3th);
                }
                else
                {
                    CheckDelayTimeEventAfterDay(StaticVariable.VALUE_ONE);
                }
            }
            else
            {
                CheckDelayTimeEventAfterDay(StaticVariable.VALUE_ONE);
            }
        }

        /// <summary>
        /// Marks the event as live, enables the button and hides the wait panel. The value is
        /// decremented before it is displayed, so a start of 3 shows 2, 1, 0 at one-second
        /// intervals, then waits one more second and re-runs the schedule.
        /// </summary>
        IEnumerator countDownEvent(double TimeCountDown)
        {
            InEvent = true;
            var delay = new WaitForSeconds(1);
            double timeCount = TimeCountDown;
            btnBossFight.interactable = true;
            txtWait4EventCountdown.transform.parent.gameObject.SetActive(false);
            while (true)
            {
                timeCount--;
                txtEventCountdown.SetString(TimeSpan.FromSeconds(timeCount).ToString(), true);
                if (timeCount <= 0)
                {
                    //Time countdown end
                    yield return delay;
                    // CheckDelayTimeEvent begins with StopAllCoroutines, so from here on this
                    // coroutine's own later steps may not run.
                    CheckDelayTimeEvent();
                    yield return null;
                    if (RewardId != StaticVariable.VALUE_ZERO)
                    {
                        SummaryProgress(RewardId, ratio);
                    }
                    break;
                }
                yield return delay;
            }
        }
        /// <summary>
        /// Waits for the next slot. On entry it resets the stored health to 1 and clears the day
        /// tag when the reward was already claimed or the stored value is 0.8 or more, so a
        /// finished or non-qualifying result does not carry into the next event.
        /// </summary>
        IEnumerator countDownDelayEvent(double TimeCountDown)
        {
            InEvent = false;
            if (PrefsGetBool(RECEIVED_REWARD,false) || PlayerPrefs.GetFloat("health_boss_event",StaticVariable.VALUE_ONE)>= 0.8f)////reset status lost game event for lasttime
            {
                PlayerPrefs.SetFloat("health_boss_event",StaticVariable.VALUE_ONE);
                PlayerPrefs.SetString(TAG_REWARDS_DAY,string.Empty);
            }
            
            var delay = new WaitForSeconds(1);
            // Rounded because the date arithmetic can yield fractional seconds; the same
            // decrement-then-show order applies as in countDownEvent.
            double timeCount = System.Math.Round(TimeCountDown,0);
            while (true)
            {
                timeCount--;
                txtWait4EventCountdown.SetString(TimeSpan.FromSeconds(timeCount).ToString(), true);
                if (timeCount <= 0)
                {
                    //Time countdown end
                    yield return delay;
                    CheckDelayTimeEvent();
                    break;
                }
                yield return delay;
            }
        }

        /// <summary>
        /// Mon/Wed/Fri map to the weekday schedule, Sat/Sun to the weekend schedule, and Tue/Thu to
        /// no event.
        /// </summary>
        BossEvent GetStateEvent(DateTime dateTime)
        {
            DayOfWeek currentWeeday = dateTime.DayOfWeek;
            if (currentWeeday == DayOfWeek.Monday || currentWeeday == DayOfWeek.Wednesday || currentWeeday == DayOfWeek.Friday)
            {
                return BossEvent.Weekdays;
            }
            else if(currentWeeday == DayOfWeek.Saturday || currentWeeday == DayOfWeek.Sunday)
            {
                return BossEvent.Weekend;
            }
            return BossEvent.Have_Not_Event;
        }
        
        
        /// <summary>
        /// Turns the stored value into RewardId: 0.8 or more gives 0, above 0.5 gives 4, above 0.2
        /// gives 3, above 0 gives 2, and 0 or below gives 1. E.g. 0.35 gives ratio 35 and RewardId
        /// 3. It then shows either the fight popup or the summary with badge, depending on InEvent,
        /// the received flag and whether the saved result is still inside the event window.
        /// </summary>
        void GetRewardEvent()
        { 
            ratio = PlayerPrefs.GetFloat("health_boss_event", 1) * 100;
            //ratings
            if(ratio >=80){ //PLATINUM
                RewardId = StaticVariable.VALUE_ZERO;
            }else if(ratio >50){ //GOLD
                RewardId = 4;
            }else if(ratio >20){
                RewardId = 3;
            }else if(ratio >0){
                RewardId = 2;
            }else{ //LOST
                RewardId = 1;
            }
            
            if (RewardId == 1) //Lost
            {
                if (InEvent)
                {
                    if (!PrefsGetBool(RECEIVED_REWARD))
                    {
                        PopUpBossFight.SetActive(false);
                        PopUpSummaryBossFight.SetActive(true);
                        btnBossFight.interactable = true;
                        Notify.SetActive(true);
                        EffectEyes.SetActive(false);
                        txtWait4EventCountdown.transform.parent.gameObject.SetActive(false);
                    }
                    
                }
                else
                {
                    PopUpBossFight.SetActive(false);
                    if (!PrefsGetBool(RECEIVED_REWARD))
                    {
                        PopUpSummaryBossFight.SetActive(true);
                        btnBossFight.interactable = true;
                        Notify.SetActive(true);
                        EffectEyes.SetActive(false);
                        txtWait4EventCountdown.transform.parent.gameObject.SetActive(false);
                    }
                }
                // Only reached with RewardId 1 to 4, which SetRewardByDate needs because it
                // subtracts one for every index.
                SetReward2UI();
            }
            else if (RewardId != 0)
            {
                if (InEvent)
                {
                    if (CheckRewardInCurrentEvent())
                    {
                        PopUpBossFight.SetActive(true);
                        PopUpSummaryBossFight.SetActive(false);
                        btnBossFight.interactable = true;
                        Notify.SetActive(false);
                        EffectEyes.SetActive(true);
                        txtWait4EventCountdown.transform.parent.gameObject.SetActive(false);
                        
                    }
                    else
                    {
                        SetReward2UI();
                        PopUpBossFight.SetActive(false);
                        PopUpSummaryBossFight.SetActive(true);
                        btnBossFight.interactable = true;
                        Notify.SetActive(true);
                        EffectEyes.SetActive(false);
                        txtWait4EventCountdown.transform.parent.gameObject.SetActive(false);
                    }
                }
                else
                {
                    PopUpBossFight.SetActive(false);
                    if (!PrefsGetBool(RECEIVED_REWARD))
                    {
                        PopUpSummaryBossFight.SetActive(true);
                        btnBossFight.interactable = true;
                        Notify.SetActive(true);
                        EffectEyes.SetActive(false);
                        txtWait4EventCountdown.transform.parent.gameObject.SetActive(false);
                    }
                    else
                    {
                        // With a received flag still set outside the event, the schedule is
                        // recomputed, which runs this method again for the new state.
                        CheckDelayTimeEvent();
                    }
                    SetReward2UI();
                }
            }
            else if (RewardId == 0)
            {
                if (InEvent)
                {
                    // A saved result older than Duration_Event belongs to a past event, so the
                    // received flag is cleared and the player may fight again.
                    if (!CheckRewardInCurrentEvent())
                    {
                        PrefsSetBool(RECEIVED_REWARD, false);
                        PopUpBossEvent.SetActive(false);
                    }
                    if (!PrefsGetBool(RECEIVED_REWARD))
                    {
                        PopUpBossFight.SetActive(true);
                        PopUpSummaryBossFight.SetActive(false);
                        btnBossFight.interactable = true;
                        Notify.SetActive(false);
                        EffectEyes.SetActive(true);
                    }
                    else
                    {
                        PopUpBossFight.SetActive(false);
                        PopUpSummaryBossFight.SetActive(true);
                        Notify.SetActive(false);
                        EffectEyes.SetActive(false);
                        // Reward already claimed in this window, so the countdown skips to the
                        // next slot's start instead of the window's end.
                        CheckDelayTimeEventAfterReceivedReward();
                    }
                    
                }
                else
                {
                    PopUpBossFight.SetActive(false);
                    Notify.SetActive(false);
                    EffectEyes.SetActive(false);
                    // Outside an event with nothing pending, a leftover received flag is cleared
                    // so the next event starts fresh.
                    if (PrefsGetBool(RECEIVED_REWARD))
                    {
                        PrefsSetBool(RECEIVED_REWARD, false);
                    }
                }
            }
            // Runs on every path, so the default reward labels always show today's top tier; on
            // Tue/Thu they keep their previous text.
            Set_Default_1stReward(); //set reward

        }
        
        /// <summary>
        /// Loads one tier from the chosen table and shows it. E.g. weekdays with RewardId 3 gives
        /// ship type 2, 10 tickets, 100 gold, 2 bombs, 2 shields and the title "SILVER PRIZE". With
        /// saveReward it also pins the day tag. With Have_Not_Event only the icon and title change,
        /// and the amounts keep their previous values.
        /// </summary>
        void SetRewardByDate(BossEvent DayOfWeek,bool saveReward = false)
        {
            if (DayOfWeek == BossEvent.Weekdays)
            {
                if (RewardId == 4)
                {
                    ShipTicketType = 1;
                }
                else if (RewardId == 3)
                {
                    ShipTicketType = 2;
                }
                else if (RewardId == 2 || RewardId == StaticVariable.VALUE_ONE)
                {
                    ShipTicketType = StaticVariable.VALUE_THREE;
                }
            
                ShipTicketAmount    = AmountShipTicketWeekdays[RewardId - StaticVariable.VALUE_ONE];
                goldReward      = GoldRewardsWeekdays[RewardId - StaticVariable.VALUE_ONE];
                bombReward      = BomdRewardsWeekdays[RewardId - StaticVariable.VALUE_ONE];
                shieldReward    = ShieldRewardsWeekdays[RewardId - StaticVariable.VALUE_ONE];

                if (saveReward) //save time share reward event in day
                {
                    PlayerPrefs.SetString(TAG_REWARDS_DAY,REWARD_WEEKDAYS);
                }

                SetRewardSumary();

            }else if (DayOfWeek == BossEvent.Weekend)
            {
                if (RewardId == 4)
                {
                    ShipTicketType = 1;
                }
                else if (RewardId == 3)
                {
                    ShipTicketType = 2;
                }
                else if (RewardId == 2 || RewardId == StaticVariable.VALUE_ONE)
                {
                    ShipTicketType = StaticVariable.VALUE_THREE;
                }
            
                ShipTicketAmount    = AmountShipTicketWeekend[RewardId - StaticVariable.VALUE_ONE];
                goldReward      = GoldRewardsWeekend[RewardId - StaticVariable.VALUE_ONE];
                bombReward      = BomdRewardsWeekend[RewardId - StaticVariable.VALUE_ONE];
                shieldReward    = ShieldRewardsWeekend[RewardId - StaticVariable.VALUE_ONE];
                
                if (saveReward) //save time share reward event in day
                {
                    PlayerPrefs.SetString(TAG_REWARDS_DAY,REWARD_WEEKEND);
                }
                SetRewardSumary();
            }
            
            iconRating.overrideSprite = iconRatingCollection[RewardId - StaticVariable.VALUE_ONE];
            //amound
            txtTitlePrize.SetString(string.Format("{0} PRIZE", strRatingPrizes[RewardId - StaticVariable.VALUE_ONE]));

        }

        void SetReward2UI()
        {
            // A stored tag wins over today's date; only when none is stored does it use today (or
            // the test choice) and save the tag.
            string tagSaveReward = PlayerPrefs.GetString(TAG_REWARDS_DAY, string.Empty);
            if (tagSaveReward.CompareTo(REWARD_WEEKDAYS)==0)
            {
                SetRewardByDate(BossEvent.Weekdays);
            }else if (tagSaveReward.CompareTo(REWARD_WEEKEND) == 0)
            {
                SetRewardByDate(BossEvent.Weekend);
            }
            else
            {
                if (!isTest)
                {
                    BossEvent eventType = GetStateEvent(System.DateTime.Now);
                    SetRewardByDate(eventType,true);
                }
                else
                {
                    // Values other than 1 or 2 load no table, leaving the previous amounts in
                    // place.
                    switch (boss_value)
                    {
                        case 1:
                            SetRewardByDate(BossEvent.Weekdays,true);
                            break;
                        case 2:
                            SetRewardByDate(BossEvent.Weekend,true);
                            break;
                    }
                }
                
            }
            
            
        }
        
        /// <summary>
        /// Pays out the currently loaded amounts and resets all reward state: the received flag is
        /// set, RewardId becomes zero, the health is reset to 1 and the tag is cleared. The
        /// analytics name is built from the tag and RewardId read before they are reset.
        /// </summary>
        public void ClaimReward()
        {
            //ratings
            string tagSaveReward = PlayerPrefs.GetString(TAG_REWARDS_DAY, string.Empty);
            FireBaseLogEvent.LogEventNoParameter($"ev_boss_fight_{tagSaveReward}_claim_{RewardId}");
            
            PrefsSetBool(RECEIVED_REWARD, true);
            RewardId = StaticVariable.VALUE_ZERO;
            PlayerPrefs.SetFloat("health_boss_event", StaticVariable.VALUE_ONE);
            PlayerPrefs.SetString(TAG_REWARDS_DAY,string.Empty);
            btnBossFight.transform.GetChild(StaticVariable.VALUE_ONE).gameObject.SetActive(false);
            //popup
            PopUpBossEvent.SetActive(false);
            //reward
            StaticFuntion._instance.InstanceGoldEffect(btnFight.transform.position, goldReward);
            StaticFuntion.SetItemPrefs("bomb",bombReward);
            StaticFuntion.SetItemPrefs("shield",shieldReward);
            
            // Only types 1 to 3 grant ship cards; any other value grants none.
            switch (ShipTicketType)
            {
                case StaticVariable.VALUE_ONE:
                    VELDANIA.Ship.CardShipManager.SetCardMainShip((int) WarShip.Raider_Pack2, ShipTicketAmount);
                    break;
                case StaticVariable.VALUE_TWO:
                    VELDANIA.Ship.CardShipManager.SetCardMainShip((int) WarShip.Saber_Pack2, ShipTicketAmount);
                    break;
                case StaticVariable.VALUE_THREE:
                    VELDANIA.Ship.CardShipManager.SetCardMainShip((int) WarShip.Infender_Pack2, ShipTicketAmount);
                    break;
            }

            // When the saved result is older than the event window, the received flag is cleared
            // again so it cannot block the next event; either way the schedule and UI are
            // recomputed from the now-reset state.
            if (CheckRewardInCurrentEvent())
            {
                CheckDelayTimeEvent();
            }
            else
            {
                PrefsSetBool(RECEIVED_REWARD, false);
                CheckDelayTimeEvent();
            }
        }
        

        /// <summary>
        /// Copies the loaded tier into the summary labels; ShipTicketType must already be 1 to 3
        /// for the sprite index.
        /// </summary>
        void SetRewardSumary()
        {
            imgShipTicket.overrideSprite = spriteShipTickets[ShipTicketType - StaticVariable.VALUE_ONE];
            amoundShipTicket.SetString(ShipTicketAmount.ToString());
            amoundGold.SetString(goldReward.ToString());
            amoundBomb.SetString(bombReward.ToString());
            amoundShield.SetString(shieldReward.ToString());
        }
        
        /// <summary>
        /// Without a live event or pending reward it shows the info screen; otherwise it opens the
        /// event popup, leaves test mode, plays the result bar when a reward is pending and, if the
        /// fight popup is showing, reveals the boss model after a short delay.
        /// </summary>
        public void ShowPopUp()
        {
            AudioManager.instance.ClickEffect();
            if (ProfileManager.instance.HadProfileInfo())
            {
                FireBaseLogEvent.LogEventNoParameter(TAG_FIREBASE_EVENT_BOSS_CLICK); 
                if (!InEvent && (RewardId == StaticVariable.VALUE_ZERO))
                {
                    AppRate.ShowBossEventInfo();
                }
                else
                {
                    PopUpBossEvent.SetActive(true);
                    btnTestBoss.SetActive(false);
                    isTest = false;
                    if (RewardId != StaticVariable.VALUE_ZERO)
                    {
                        SummaryProgress(RewardId, ratio);
                    }

                    if (PopUpBossFight.activeSelf)
                    {
                        StartCoroutine(ActiveBossEvent());
                    }
                }
            }
        }

        /// <summary>
        /// Stops the bar animation and hides both boss models so the next ShowPopUp starts from a
        /// clean view.
        /// </summary>
        public void CLosePopUp()
        {
            AudioManager.instance.ClickEffect();
            if(coroutineSummaryProgress != null)
            {
                StopCoroutine(coroutineSummaryProgress);
            }
            BossOfEvent_Weekdays.SetActive(false);
            BossOfEvent_Weekend.SetActive(false);
            
            PopUpBossEvent.SetActive(false);
        }

        /// <summary>
        /// Logs the fight with the day type (an empty suffix on Tue/Thu), switches play mode and
        /// loads the boss level.
        /// </summary>
        public void BeginFightingBoss()
        {
            SelectedLevelManager.instance.CheckItemBought();
            StaticVariable.playmode = PlayMode.BOSS_EVENT;
            string tagDayTimeEvent = string.Empty;
            if (GetStateEvent(DateTime.Now) == BossEvent.Weekdays)
            {
                tagDayTimeEvent = REWARD_WEEKDAYS;
            }else if (GetStateEvent(DateTime.Now) == BossEvent.Weekend)
            {
                tagDayTimeEvent = REWARD_WEEKEND;
            }
            
            FireBaseLogEvent.LogEventNoParameter($"ev_boss_fight_{tagDayTimeEvent}");
            
            StaticFuntion.LoadSceneName("levelBossEvent");
        }

        #region TEST
        /// <summary>
        /// Forces the fight popup open regardless of schedule and enables the test boss picker;
        /// isTest makes SetReward2UI use boss_value when no day tag is stored.
        /// </summary>
        public void ShowPopUpTestBoss()
        {
            AudioManager.instance.ClickEffect();
            if (ProfileManager.instance.HadProfileInfo())
            {
                isTest = true;
                PopUpBossEvent.SetActive(true);
                PopUpBossFight.SetActive(true);
                PopUpSummaryBossFight.SetActive(false);
                btnTestBoss.SetActive(true);
            }
        }
        public void SetBossTest(int value)
        {
            boss_value = value;
        }
        
        #endregion
        #region Summary reward

        /// <summary>
        /// Runs only while both the event popup and the summary are visible. It maps the percentage
        /// to a bar position by rating band: BRONZE 10 gives 170 + 170 × 0.5 = 255, SILVER 35 gives
        /// 340 + 85 = 425, GOLD 65 gives 510 + 85 = 595, and LOST goes to 0. Any other rating
        /// starts no animation.
        /// </summary>
        void SummaryProgress(int ratingValue, float ratioHealth)
        {
            if (!PopUpSummaryBossFight.activeSelf || !PopUpBossEvent.activeSelf)
            {
                return;
            }
            float ratio = 0;
            float pos_x = 0;
            //[ratings]
            //+> Lost
            if(ratingValue == (int)EventRatingType.LOST){
                pos_x = 0;
                //rating lost
                coroutineSummaryProgress = StartCoroutine(SummaryProgressAnimation(pos_x));
                return;
            }
            else if(ratingValue == (int)EventRatingType.BRONZE){
                ratio = ratioHealth / 20f;
                pos_x = Max_eachRating + Max_eachRating*ratio;
                coroutineSummaryProgress = StartCoroutine(SummaryProgressAnimation(pos_x));
                return;
            }
            else if(ratingValue == (int)EventRatingType.SILVER){
                ratio = (ratioHealth - 20f) / 30f;
                pos_x = ratingHandle_MinX_3th + Max_eachRating*ratio;
                coroutineSummaryProgress = StartCoroutine(SummaryProgressAnimation(pos_x));
                return;
            }
            else if(ratingValue == (int)EventRatingType.GOLD){
                ratio = (ratioHealth - 50f) / 30f;
                pos_x = ratingHandle_MinX_4th + Max_eachRating*ratio;
                coroutineSummaryProgress = StartCoroutine(SummaryProgressAnimation(pos_x));
                return;
            }
        }

        /// <summary>
        /// Slides the handle left from 680. First it eases 5% of the gap per frame until within 20
        /// units, then steps 1 unit per frame to the target, then stops the spark and restarts the
        /// icon animation. Yielding a float waits one frame in Unity; a target of 680 or more skips
        /// both loops.
        /// </summary>
        IEnumerator SummaryProgressAnimation(float pos_x)
        {
            float pos_delta = 680; //start screen ModolLevelBossEvent = 680f
            yield return new WaitForSeconds(0.2f);
            ratingHandle_Spark.Play();
            while (pos_delta>pos_x+20f)
            {
                pos_delta = Mathf.Lerp(pos_delta, pos_x, 0.05f);
                yield return pos_delta;
                ratingHandle.anchoredPosition = new Vector2(pos_delta, 0);
            }

            while (pos_delta > pos_x)
            {
                pos_delta = Mathf.MoveTowards(pos_delta, pos_x, 1);
                yield return pos_delta;
                ratingHandle.anchoredPosition = new Vector2(pos_delta,0);
            }
            ratingHandle_Spark.Stop();
            summaryBoss_animator.Play(hashRatingIcon_anim, StaticVariable.VALUE_ZERO, StaticVariable.VALUE_ZERO);
        }

        #endregion
        //Cach de luu 1 boolean thi bam vo key
        void PrefsSetBool(string key, bool value)
        {
            // Stored as VALUE_ONE for true and VALUE_ZERO for false.
            PlayerPrefs.SetInt(key, value ? StaticVariable.VALUE_ONE: StaticVariable.VALUE_ZERO);
        }

        bool PrefsGetBool(string key, bool defaultValue = false)
        {
            // True only when the stored int equals VALUE_ONE; with the key absent, defaultValue
            // decides.
            return PlayerPrefs.GetInt(key, defaultValue ? StaticVariable.VALUE_ONE : StaticVariable.VALUE_ZERO) == StaticVariable.VALUE_ONE;
        }

        /// <summary>
        /// The 0.2-second wait lets the popup open before the boss model matching today's day type
        /// appears; on Tue/Thu neither model is shown.
        /// </summary>
        IEnumerator ActiveBossEvent()
        {
            yield return new WaitForSeconds(0.2f);
            BossEvent eventType = GetStateEvent(System.DateTime.Now);
            if (eventType == BossEvent.Weekdays)
            {
                if (BossOfEvent_Weekdays != null)
                {
                    BossOfEvent_Weekdays.SetActive(true);
                    BossOfEvent_Weekend.SetActive(false);
                }
            }
            else if (eventType == BossEvent.Weekend)
            {
                if (BossOfEvent_Weekend != null)
                {
                    BossOfEvent_Weekend.SetActive(true);
                    BossOfEvent_Weekdays.SetActive(false);
                }
            }
            
        }
        
        /// <summary>
        /// True when a result time is saved and no more than Duration_Event seconds have passed
        /// since it; a future saved time also counts as true. A saved string that DateTime.Parse
        /// cannot read makes it throw.
        /// </summary>
        bool CheckRewardInCurrentEvent()
        {
            string datetimeSave = PlayerPrefs.GetString("datetime_save_health_boss");
            if (string.IsNullOrEmpty(datetimeSave))
            {
                return false;
                
            }
            else
            {
                DateTime timesave = DateTime.Parse(datetimeSave);
                TimeSpan checkEvent = DateTime.Now.Subtract(timesave);
                if (checkEvent.TotalSeconds > Duration_Event)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Shows the top-tier (index 0) amounts for today's day type as the headline reward.
        /// </summary>
        void Set_Default_1stReward()
        {
            switch (GetStateEvent(DateTime.Now))
            {
                case BossEvent.Weekdays:
                    deAmoundShipTicket.SetString(AmountShipTicketWeekdays[StaticVariable.VALUE_ZERO].ToString());
                    deAmoundGold.SetString(GoldRewardsWeekdays[StaticVariable.VALUE_ZERO].ToString());
                    deAmoundBomb.SetString(BomdRewardsWeekdays[StaticVariable.VALUE_ZERO].ToString());
                    deAmoundShield.SetString(ShieldRewardsWeekdays[StaticVariable.VALUE_ZERO].ToString());
                    break;
                case BossEvent.Weekend:
                    deAmoundShipTicket.SetString(AmountShipTicketWeekend[StaticVariable.VALUE_ZERO].ToString());
                    deAmoundGold.SetString(GoldRewardsWeekend[StaticVariable.VALUE_ZERO].ToString());
                    deAmoundBomb.SetString(BomdRewardsWeekend[StaticVariable.VALUE_ZERO].ToString());
                    deAmoundShield.SetString(ShieldRewardsWeekend[StaticVariable.VALUE_ZERO].ToString());
                    break;
            }
        }
    }
}
