/*
 * Tracks the idle-game progression. This covers four upgradable levels (strength, speed, skipping
 * and offline), plus a target level, along with the stats and costs derived from them. It also
 * pays out the money earned at the end of a run and while the app was away. GetInstance returns
 * the instance that ran Awake most recently. LoadData pulls the levels from the profile manager
 * and checks offline earnings. Every upgrade or collection writes the levels back with the current
 * time as the last session. Popups answer through clNotificationCenter, and choosing the video
 * stores a target that HasVideoRewardResult later collects, doubled if the video completed.
 * Offline evaluation is deferred while other popups or a jump are active.
 */
using UnityEngine;
using System;

public class clIdleManager : MonoBehaviour {

    //Cost upgrades defines
    public const int cCOST_BASE_STRENGTH = 200;
    /// <summary>
    /// Below cSWITCH_TO_LINEAR_COST_AT_LEVEL, a cost is base × power^level. For example, level 5
    /// gives 200 × 1.2^5 ≈ 497.66, which is truncated to 497.
    /// </summary>
    public const int cCOST_BASE_SPEED = 200;
    public const int cCOST_BASE_SKIPPING = 200;
    public const int cCOST_BASE_OFFLINE = 200;

    public const float cPROGRESSION_POWER_STRENGTH = 1.2f;
    public const float cPROGRESSION_POWER_SPEED = 1.2f;
    public const float cPROGRESSION_POWER_SKIPPING = 1.2f;
    public const float cPROGRESSION_POWER_OFFLINE = 1.2f;

    /// <summary>
    /// Level 17 is also the first row of cLINEAR_UPGRADE_DATA, so the switch lands on that row's
    /// zero offset: 200 × 17 × 1.2 = 4080, up from 3697 at level 16.
    /// </summary>
    public const int cSWITCH_TO_LINEAR_COST_AT_LEVEL = 17;

    //Max levels defines
    public const int cMAX_LEVEL = 199;

    //Offline Earnings
    public const float cOFFLINE_UPGRADES_PER_HOUR = 1.0f;

    //Minimum minutes of offline to apply earnings
    public const int cOFFLINE_MINIMUM_MINUTES_TO_EARN = 2;

    //Unlocks target defines
    public const int cUNLOCK_TARGET_BASE = 500;

    //Retrival video ads targets
    public const int cVIDEO_REWARD_TARGET_COLLECT_END_RUN = 0;
    /// <summary>
    /// HasVideoRewardResult uses these values to decide which collection to run.
    /// </summary>
    public const int cVIDEO_REWARD_TARGET_COLLECT_OFFLINE = 1;

    public const float cMARKET_VALUE_MULTIPLIER = 0.05f;

    /// <summary>
    /// One row of the linear cost table. From its level up to the next row's level, the cost is
    /// base × level × multiplier + offset.
    /// </summary>
    public struct stLinearUpgrade
    {
        public int level;
        public int offset;
        public float multiplier;

        public stLinearUpgrade(int level, int offset, float multiplier)
        {
            this.level = level;
            this.offset = offset;
            this.multiplier = multiplier;
        }
    }

    /// <summary>
    /// The rows must stay sorted by ascending level, because the cost lookup keeps the last row
    /// whose level does not exceed the current level.
    /// </summary>
    public static stLinearUpgrade[] cLINEAR_UPGRADE_DATA = new stLinearUpgrade[]
    {
        new stLinearUpgrade( 17, 0, 1.2f ),
        new stLinearUpgrade( 35, 4000, 1.2f ),
        new stLinearUpgrade( 70, 30500, 1.2f ),
        new stLinearUpgrade( 90, 50500, 1.2f ),
        new stLinearUpgrade( 110, 60500, 1.2f ),
        new stLinearUpgrade( 140, 220500, 4 ),
        new stLinearUpgrade( 180, 4590500, 8 ),
        new stLinearUpgrade( 190, 15590500, 10 ),
    };

    /// <summary>
    /// These are the levels persisted through SaveData and restored by LoadData.
    /// </summary>
    [Header("Idle Data")]
    public int strengthLevel;
    public int speedLevel;
    public int skippingLevel;
    public int offlineLevel;
    public int targetLevel;

    /// <summary>
    /// runHasEnded is set in EventEndRun and cleared in ResetForNewRun. While it is set,
    /// CollectOfflineMoney still adds tokens but skips the money event and the particle.
    /// </summary>
    [Header("State")]
    public bool runHasEnded;

    /// <summary>
    /// The run's score, paid out by CollectRunMoney.
    /// </summary>
    public int runScore;

    /// <summary>
    /// Set after run money is collected or by mInterstitialCallback, and cleared by ResetForNewRun.
    /// </summary>
    public bool triggerGameOver;

    /// <summary>
    /// Set when offline evaluation is deferred, and consumed by EvaluateDelayedOfflineEarnings.
    /// </summary>
    public bool delayedIdleEarningsEvaluationRequest;

    [Header("Debug")]
    public bool DEBUG_Verbose;
    public int DEBUG_OfflineMinutes;
    public bool DEBUG_GetOfflineEarnings;
    public bool DEBUG_ShowOffLinePopup;

    /// <summary>
    /// A static reference, so it always points at the last instance whose Awake ran.
    /// </summary>
    private static clIdleManager instance;

    /// <summary>
    /// True from the offline popup request until CollectOfflineMoney runs. While true, no further
    /// offline evaluation starts.
    /// </summary>
    public bool collectingOfflinePopupActive;

    private Vector3 vectorParticleCollect = new Vector3(0.0f, 0.0f, -4.0f);

    /// <summary>
    /// Snapshot of the idle data taken when evaluation is first deferred.
    /// </summary>
    private clProfileManagerDefs.stIdleData delayedData;

    /// <summary>
    /// A value of -1 matches neither target, so a video result with no choice pending only
    /// dismisses the lock popup.
    /// </summary>
    private int videoRewardTarget = -1;

    /// <summary>
    /// Static, so it stays true for every later instance once any LoadData has run. Pause-time
    /// saving and resume-time evaluation both wait for it.
    /// </summary>
    private static bool idleSystemInitialized = false;

    /// <summary>
    /// The id returned by the lock popup, kept so the video result can dismiss that popup.
    /// </summary>
    private int pPopUpInterID = -1;

    void Awake()
    {
        instance = this;
        runHasEnded = false;
        triggerGameOver = false;
    }

    // Use this for initialization
    void Start() {
        // Each handler method below has the same name as the notification it answers.
        clNotificationCenter.AddObserver(this, "NTF_BTN_COLLECT_RUN");
        clNotificationCenter.AddObserver(this, "NTF_BTN_COLLECT_OFFLINE");
        clNotificationCenter.AddObserver(this, "NTF_FIRE_COLLECT_RUN_MONEY_POPUP");
    }

    public static clIdleManager GetInstance()
    {
        return instance;   
    }

    /// <summary>
    /// Call this before relying on the levels or costs. It also evaluates offline earnings against
    /// the saved last session.
    /// </summary>
    public void LoadData()
    {
        clProfileManagerDefs.stIdleData data = clGameRefs.pProfileManager.mGetIdleData();
        this.strengthLevel = data.strengthLevel;
        this.speedLevel = data.speedLevel;
        this.skippingLevel = data.skippingLevel;
        this.offlineLevel = data.offlineLevel;
        this.targetLevel = data.targetLevel;

        idleSystemInitialized = true;

        if (this.DEBUG_Verbose)
        {
            Debug.Log("Idle manager Load Data - Preparing to evaluate offline earnings");
        }
        EvaluateOfflineEarnings(false);
    }

    private void SaveData()
    {
        clProfileManagerDefs.stIdleData data = new clProfileManagerDefs.stIdleData();
        data.strengthLevel = this.strengthLevel;
        data.speedLevel = this.speedLevel;
        data.skippingLevel = this.skippingLevel;
        data.offlineLevel = this.offlineLevel;
        data.targetLevel = this.targetLevel;
        // The local time is stored as the last session. Offline minutes are later measured against
        // it with DateTime.Now.
        data.lastSession = DateTime.Now;

        clGameRefs.pProfileManager.mSetIdleData(data);
        clGameRefs.pProfileManager.mSaveData();
    }

    //These are the current base values
    public float GetStrengthForCurrentLevel()
    {
        // Strength is 0.5 + 0.15 × level; for example, level 10 gives 2.0.
        float baseStrenght = 1.0f;
        return 0.5f + (baseStrenght * (this.strengthLevel * 0.15f));
    }

    public float GetSpeedForCurrentLevel()
    {
        // Speed is 10 × (1 + 0.075 × level); for example, level 10 gives 17.5.
        float baseSpeed = 10.0f;
        return baseSpeed + (baseSpeed * (this.speedLevel * 0.075f));
    }

    public float GetSkippingForCurrentLevel()
    {
        // Skipping is 10 × (1 + 0.1 × level); for example, level 10 gives 20.
        float baseSkip = 10.0f;
        return baseSkip + (baseSkip * (this.skippingLevel * 0.1f));
    }

    public int GetOfflineForCurrentLevel()
    {
        // The result is truncated to an int, so offline levels 0 to 9 all return 1.
        float baseOffline = 1.0f;
        return (int)(baseOffline + (baseOffline * (this.offlineLevel * 0.1f)));
    }

    //Current percentages after upgrade level
    public int GetStrengthPercentage()
    {
        // The percentage is 10 + 10 × level, truncated; for example, level 3 gives 40.
        float baseStrenght = 10.0f;
        return (int)(baseStrenght + (100.0f * (this.strengthLevel * 0.1f)));
    }

    public long GetStrengthUpgradeCost()
    {
        // The cost is that of buying the next level. The exponential formula applies up to level
        // 16.
        if(this.strengthLevel < cSWITCH_TO_LINEAR_COST_AT_LEVEL)
        {
            return (long)(cCOST_BASE_STRENGTH * Mathf.Pow(cPROGRESSION_POWER_STRENGTH, this.strengthLevel));
        }

        int idx = 0;

        // Every row is scanned and the last match is kept. Levels of 190 and above therefore stay
        // on the final row.
        for (int i = 0; i < cLINEAR_UPGRADE_DATA.Length; i++)
        {
            if(cLINEAR_UPGRADE_DATA[i].level <= this.strengthLevel)
            {
                idx = i;
            }
        }
        
        // Worked example: level 40 matches the row for level 35, so the cost is 200 × 40 × 1.2 +
        // 4000 = 13600.
        return (long)((cCOST_BASE_STRENGTH * this.strengthLevel) * cLINEAR_UPGRADE_DATA[idx].multiplier) + cLINEAR_UPGRADE_DATA[idx].offset;
    }

    public int GetSpeedPercentage()
    {
        float baseSpeed = 10.0f;
        return (int)(baseSpeed + (100.0f * (this.speedLevel * 0.1f)));
    }

    /// <summary>
    /// Uses the same two-stage formula as the strength cost, applied to speedLevel.
    /// </summary>
    public long GetSpeedUpgradeCost()
    {
        if (this.speedLevel < cSWITCH_TO_LINEAR_COST_AT_LEVEL)
        {
            return (long)(cCOST_BASE_SPEED * Mathf.Pow(cPROGRESSION_POWER_SPEED, this.speedLevel));
        }

        int idx = 0;

        for (int i = 0; i < cLINEAR_UPGRADE_DATA.Length; i++)
        {
            if (cLINEAR_UPGRADE_DATA[i].level <= this.speedLevel)
            {
                idx = i;
            }
        }

        return (long)((cCOST_BASE_SPEED * this.speedLevel) * cLINEAR_UPGRADE_DATA[idx].multiplier) + cLINEAR_UPGRADE_DATA[idx].offset;
    }

    public int GetSkippingPercentage()
    {
        float baseSkipping = 10.0f;
        return (int)(baseSkipping + (100.0f * (this.skippingLevel * 0.1f)));
    }

    /// <summary>
    /// Uses the same two-stage formula as the strength cost, applied to skippingLevel.
    /// </summary>
    public long GetSkippingUpgradeCost()
    {
        if (this.skippingLevel < cSWITCH_TO_LINEAR_COST_AT_LEVEL)
        {
            return (long)(cCOST_BASE_SKIPPING * Mathf.Pow(cPROGRESSION_POWER_SKIPPING, this.skippingLevel));
        }

        int idx = 0;

        for (int i = 0; i < cLINEAR_UPGRADE_DATA.Length; i++)
        {
            if (cLINEAR_UPGRADE_DATA[i].level <= this.skippingLevel)
            {
                idx = i;
            }
        }

        return (long)((cCOST_BASE_SKIPPING * this.skippingLevel) * cLINEAR_UPGRADE_DATA[idx].multiplier) + cLINEAR_UPGRADE_DATA[idx].offset;
    }

    public int GetOfflinePercentage()
    {
        float baseOffline = 10.0f;
        return (int)(baseOffline + (100.0f * (this.offlineLevel * 0.1f)));
    }

    /// <summary>
    /// Uses the same two-stage formula as the strength cost, applied to offlineLevel. This cost
    /// also sets the offline earning rate.
    /// </summary>
    public long GetOfflineUpgradeCost()
    {
        if (this.offlineLevel < cSWITCH_TO_LINEAR_COST_AT_LEVEL)
        {
            return (long)(cCOST_BASE_OFFLINE * Mathf.Pow(cPROGRESSION_POWER_OFFLINE, this.offlineLevel));
        }

        int idx = 0;

        for (int i = 0; i < cLINEAR_UPGRADE_DATA.Length; i++)
        {
            if (cLINEAR_UPGRADE_DATA[i].level <= this.offlineLevel)
            {
                idx = i;
            }
        }

        return (long)((cCOST_BASE_OFFLINE * this.offlineLevel) * cLINEAR_UPGRADE_DATA[idx].multiplier) + cLINEAR_UPGRADE_DATA[idx].offset;
    }

    //Get offline earnings statistics

    public long GetOfflineEarningsPerMinute()
    {
        // The rate is the next offline upgrade's cost spread over 60 minutes and truncated. For
        // example, level 0 costs 200, which gives 3 per minute.
        long offlineUpgradeCost = GetOfflineUpgradeCost();

        return (long)(offlineUpgradeCost / 60.0f);
    }

    public long GetOfflineEarningsForMinutes(long minutes)    
    {
        // Fewer than 2 minutes earn nothing, and this includes a negative span when the clock
        // moved backwards. Longer spans are capped at 1440 minutes.
        if(minutes >= cOFFLINE_MINIMUM_MINUTES_TO_EARN)
        {
            if (minutes > 1440)
            {
                minutes = 1440;
            }

            long earningsPerMinute = GetOfflineEarningsPerMinute();

            // Worked example: at level 0, 90 minutes give 3 × 90 = 270.
            long totalMoneyEarned = earningsPerMinute * minutes;

            if (DEBUG_GetOfflineEarnings)
            {
                Debug.Log("OFFLINE EARNINGS DEBUG");
                Debug.Log("Upgrade cost: " + GetOfflineUpgradeCost());
                Debug.Log("Earnings per minute: " + earningsPerMinute);
                Debug.Log("minutes: " + minutes + "  | Total Earning: " + totalMoneyEarned.ToString("N"));
            }

            return totalMoneyEarned;
        }

        return 0;
    }

    // Target progression methods
    public int GetCurrentTarget()
    {
        // The target is 500 × (1 + level²): level 0 gives 500, level 1 gives 1000, level 2 gives
        // 2500 and level 3 gives 5000.
        return cUNLOCK_TARGET_BASE + (this.targetLevel * this.targetLevel * cUNLOCK_TARGET_BASE);
    }

    public int GetNewTarget(int bestTarget)
    {
        int newTarget = GetCurrentTarget();

        // targetLevel only ever rises here, until the target strictly exceeds bestTarget. For
        // example, starting at level 0 with a best of 2600, the loop steps through 1000 and 2500
        // to 5000, leaving targetLevel at 3.
        while (newTarget <= bestTarget)
        {
            this.targetLevel++;
            newTarget = GetCurrentTarget();
        }

        return newTarget;
    }

    public void UpgradeParameterStrength(bool forFree)
    {
        // The cost is read before the level rises, so the player pays for the level being bought.
        // forFree skips the charge, and no balance check happens here.
        if (!forFree)
        {
            long cost = GetStrengthUpgradeCost();
            clGameRefs.pProfileManager.mDecShopTokens(cost);
        }
        this.strengthLevel++;
        SaveData();
    }

    public void UpgradeParameterSpeed(bool forFree)
    {
        if (!forFree)
        {
            long cost = GetSpeedUpgradeCost();
            clGameRefs.pProfileManager.mDecShopTokens(cost);
        }
        this.speedLevel++;
        SaveData();
    }

    public void UpgradeParameterSkipping(bool forFree)
    {
        if (!forFree)
        {
            long cost = GetSkippingUpgradeCost();
            clGameRefs.pProfileManager.mDecShopTokens(cost);
        }
        this.skippingLevel++;
        SaveData();
    }

    public void UpgradeParameterOffline(bool forFree)
    {
        if (!forFree)
        {
            long cost = GetOfflineUpgradeCost();
            clGameRefs.pProfileManager.mDecShopTokens(cost);
        }
        this.offlineLevel++;
        SaveData();
    }

    //Event handlers
    public void EventEndRun(int hoardingValue)
    {
        // The run score becomes the displayed points and is saved before any popup opens.
        runHasEnded = true;

        this.runScore = hoardingValue;

        clGameData.pProperties.pPoints = this.runScore;
        clGameRefs.pProfileManager.mSetScore(clGameData.pProperties.pPoints);
        clGameRefs.pProfileManager.mSaveData();

        bool fireNotification = false;

        int unlockedCharIndex = -1;

        if (clGameRefs.pEngine.pScript.theInterface.progressTargetReached)
        {
            // Only when the interface reports that the progress target was reached is the next
            // purchasable product unlocked and selected; -1 means there was nothing to unlock.
            unlockedCharIndex = clGameRefs.pProfileManager.mGetNextProductAvailableForPurchase();

            if (unlockedCharIndex != -1)
            {
                clGameRefs.pProfileManager.mSetShopPurchaseState(unlockedCharIndex, true);
                clGameRefs.pProfileManager.mSetShopIndex(unlockedCharIndex);
                clGameRefs.pProfileManager.mSaveData();
                fireNotification = true;
            }
        }
        
        if (fireNotification)
        {
            clPopupFunnyUnlock.BallToBeUnlockedIndex = unlockedCharIndex;
            // The unlock popup carries NTF_FIRE_COLLECT_RUN_MONEY_POPUP, registered in Start,
            // whose handler opens the collect popup.
            clGameRefs.pMenuManager.pScript.pPopupManager.RequestPopupOK(6, string.Empty, string.Empty, string.Empty, "NTF_FIRE_COLLECT_RUN_MONEY_POPUP", false);
        }
        else
        {
            FireCollectRunMoneyPopup();
        }
    }

    public void NTF_FIRE_COLLECT_RUN_MONEY_POPUP()
    {
        FireCollectRunMoneyPopup();
    }

    private void FireCollectRunMoneyPopup()
    {
        // The collect popup answers through NTF_BTN_COLLECT_RUN.
        clGameRefs.pMenuManager.pScript.pPopupManager.RequestPopupYesNo(16, string.Empty, string.Empty, string.Empty, string.Empty, "NTF_BTN_COLLECT_RUN", false);
    }

    public void NTF_BTN_COLLECT_RUN(clNotification n)
    {
        // The popup supplies "result" as an int: 0 means collect, and 1 marks the run money as
        // the target that HasVideoRewardResult collects when the video ends.
        int result = (int)n.pData["result"];
        switch (result)
        {
            case 0 : //Just Collect
                {
                    if (DEBUG_Verbose)
                        Debug.Log("Just collect");
                    CollectRunMoney(false);
                    break;
                }
            case 1 : //Video reward
                {
                    // Choosing the video only records the target; the money is paid when
                    // HasVideoRewardResult arrives.
                    this.videoRewardTarget = cVIDEO_REWARD_TARGET_COLLECT_END_RUN;
                    break;
                }
            default:
                break;
        }
    }

    public void FireLockPopup()
    {
        // A popup without buttons; its id is stored so the video result can dismiss it.
        pPopUpInterID = clGameRefs.pMenuManager.pScript.pPopupManager.RequestPopupNoButtons(8, string.Empty, string.Empty, string.Empty, false, 0.0f);
    }

    public void HasVideoRewardResult(bool completed)
    {
        // The lock popup is dismissed first, and then the pending target is collected, doubled
        // only when the video completed.
        clGameRefs.pMenuManager.pScript.pPopupManager.RequestDismissPopUp(pPopUpInterID);
        switch (this.videoRewardTarget)
        {
            case cVIDEO_REWARD_TARGET_COLLECT_END_RUN:
                {
                    CollectRunMoney(completed);
                    break;
                }
            case cVIDEO_REWARD_TARGET_COLLECT_OFFLINE:
                {
                    CollectOfflineMoney(completed);
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    public void mInterstitialCallback()
    {
        this.triggerGameOver = true;
    }

    public void CollectRunMoney(bool doubleAmount)
    {
        // Doubling is done in int arithmetic, and only the result is widened to long.
        long earningsToCollect = doubleAmount ? this.runScore * 2 : this.runScore;

        // The same amount is added to the shop tokens and to the profit statistics.
        clGameRefs.pProfileManager.mAddShopTokens(earningsToCollect);
        clGameRefs.pProfileManager.mStatsAddProfit(earningsToCollect);

        // The target advances past the best score, and the new targetLevel is saved just after.
        GetNewTarget(clGameRefs.pProfileManager.mGetScoreBest());

        SaveData();

        if (clGameRefs.pEngine != null && clGameRefs.pEngine.pScript != null && clGameRefs.pEngine.pScript.theInterface != null)
            clGameRefs.pEngine.pScript.theInterface.EventPlayerReceivedMoney();

        mFireParticle("CollectMoney", vectorParticleCollect);

        // Both branches set triggerGameOver; only the non-doubled one logs.
        if (!doubleAmount)
        {
            this.triggerGameOver = true;

            if (DEBUG_Verbose)
                Debug.Log("Call interstitial");
        }
        else
        {
            this.triggerGameOver = true;
        }
        // If an offline evaluation was deferred, it runs now from the snapshot.
        EvaluateDelayedOfflineEarnings();
}

    /// <summary>
    /// Clears the run flags so a new run can end and offline collection shows its effects again.
    /// </summary>
    public void ResetForNewRun()
    {
        this.triggerGameOver = false;
        runHasEnded = false;
    }

    public void EvaluateDelayedOfflineEarnings()
    {
        if (this.delayedIdleEarningsEvaluationRequest)
        {
            Debug.Log("Delayed offline earning evaluation...");
            this.delayedIdleEarningsEvaluationRequest = false;
            EvaluateOfflineEarnings(true);
        }
    }

    /// <summary>
    /// Unity calls this with true when the app pauses and false when it resumes. Saving on pause
    /// stores the last session that the resume then measures against.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (idleSystemInitialized)
            {
                if (DEBUG_Verbose)
                {
                    Debug.Log("Aplication exit - Saving idle data");
                }
                SaveData();
            }
            else
            {
                if (DEBUG_Verbose)
                {
                    Debug.Log("Aplication exit - System not init. bypassing save data");
                }
            }
        }
        else
        {
            if (idleSystemInitialized)
            {
                // While an offline popup is open, resuming does not start another evaluation.
                if (!this.collectingOfflinePopupActive)
                {
                    if (DEBUG_Verbose)
                    {
                        Debug.Log("Aplication Enter - Preparing to evaluate offline earnings");
                    }
                    EvaluateOfflineEarnings(false);
                }
                else
                {
                    if (DEBUG_Verbose)
                        Debug.Log("Aplication Enter - Collect popup already active. Bypassing.");
                }
            }
            else
            {
                if (DEBUG_Verbose)
                {
                    Debug.Log("Aplication Enter - System not init. bypassing Evaluation of idle earnings");
                }
            }
        }
    }

    /// <summary>
    /// delayed selects the snapshot kept in delayedData instead of fresh profile data.
    /// </summary>
    private void EvaluateOfflineEarnings(bool delayed)
    {
        if (this.collectingOfflinePopupActive)
        {
            Debug.Log("Canceling offline earning due to already active offline popup...");
            return;
        }

        // While an end run popup, an unlock popup or a jump is in progress, the idle data is
        // snapshotted and evaluation is deferred to EvaluateDelayedOfflineEarnings. The snapshot
        // keeps the earlier lastSession even if a save or another resume happens in between.
        if (clPopupEndRun.isActive || clPopupFunnyUnlock.isActive || clJumper.isFlying)
        {
            if(clPopupEndRun.isActive)
                Debug.Log("Canceling offline earning due to active end run popup...Delaying offline calculation");

            if (clPopupFunnyUnlock.isActive)
                Debug.Log("Canceling offline earning due to char unlock popup...Delaying offline calculation");

            if (clJumper.isFlying)
                Debug.Log("Canceling offline earning due to jumper flying...Delaying offline calculation");

            // The snapshot is taken only if no deferral is pending yet.
            if (!this.delayedIdleEarningsEvaluationRequest)
                this.delayedData = clGameRefs.pProfileManager.mGetIdleData();
            this.delayedIdleEarningsEvaluationRequest = true;
            return;
        }

        if (DEBUG_Verbose)
            Debug.Log("Evaluating offline earnings...");

        clProfileManagerDefs.stIdleData idleData;

        if (!delayed)
        {
            idleData = clGameRefs.pProfileManager.mGetIdleData();
        }
        else
        {
            idleData = this.delayedData;
        }

        TimeSpan diff = DateTime.Now.Subtract(idleData.lastSession);
        // Partial minutes are dropped; for example, 89.9 minutes count as 89.
        int minutesDiff = (int)(diff.TotalMinutes);

        long offlineEarnings = GetOfflineEarningsForMinutes(minutesDiff);

        if (DEBUG_Verbose)
        {
            Debug.Log("Offline earnings = " + offlineEarnings + " for a period of minutes: " + minutesDiff);
        }

        // With zero earnings, no popup opens and collectingOfflinePopupActive stays false.
        if (offlineEarnings > 0)
        {
            this.collectingOfflinePopupActive = true;
            // The amount is handed over through a static on the popup class, and
            // CollectOfflineMoney reads it back.
            clPopupOfflineEarnings.offlineEarningsBaseAmount = offlineEarnings;
            clGameRefs.pMenuManager.pScript.pPopupManager.RequestPopupYesNo(17, string.Empty, string.Empty, string.Empty, string.Empty, "NTF_BTN_COLLECT_OFFLINE", true);
        }
    }

    public void NTF_BTN_COLLECT_OFFLINE(clNotification n)
    {
        int result = (int)n.pData["result"];
        switch (result)
        {
            case 0: //Just Collect
                {
                    if (DEBUG_Verbose)
                        Debug.Log("Just collect offline");
                    CollectOfflineMoney(false);
                    break;
                }
            case 1: //Video reward
                {
                    // As in the run popup, the video choice only records the target for
                    // HasVideoRewardResult.
                    this.videoRewardTarget = cVIDEO_REWARD_TARGET_COLLECT_OFFLINE;
                    break;
                }
            default:
                break;
        }
    }

    public void CollectOfflineMoney(bool doubleAmount)
    {
        // The stored amount is doubled when the video completed.
        long tokensToAdd = doubleAmount ? clPopupOfflineEarnings.offlineEarningsBaseAmount * 2 : clPopupOfflineEarnings.offlineEarningsBaseAmount;
        
        clGameRefs.pProfileManager.mAddShopTokens(tokensToAdd);

        SaveData();

        // Cleared after the save, so a later resume can evaluate offline earnings again.
        this.collectingOfflinePopupActive = false;

        // Once a run has ended or a game over is pending, the tokens are still added but the money
        // event and particle are skipped.
        if (this.runHasEnded || this.triggerGameOver)
        {
            return;
        }

        if (clGameRefs.pEngine != null && clGameRefs.pEngine.pScript != null && clGameRefs.pEngine.pScript.theInterface != null)
            clGameRefs.pEngine.pScript.theInterface.EventPlayerReceivedMoney();

        mFireParticle("CollectMoney", vectorParticleCollect);
    }

    //	--------------------------
    protected void mFireParticle(string aParticle, Vector3 aPosition)
    {
        // An empty name does nothing. Otherwise the prefab is loaded from Resources; for example,
        // "CollectMoney" loads "Particles/PAR_CollectMoney".
        if (aParticle.Length > 0)
        {
            string lPath = "Particles/PAR_" + aParticle;

            GameObject lGO = Instantiate(Resources.Load(lPath)) as GameObject;
            
            if (lGO != null)
            {
                lGO.name = aParticle;
                
                lGO.transform.position = aPosition;
            }
        }
    }   //	----------------------
}
