/*
 * Drives the idle-screen HUD: four upgrade tabs, the top readouts for currency, best score and
 * objective, a progress gauge used during a run, an end-run button and a rotating hint panel (the
 * "motivator"). Init registers this component for a set of notification names, each matching a
 * public NTF_ method here, and Finish removes the same names. ActivateTab is the hub: it stores
 * the static activeTab, fills the tab texts from clIdleManager and the profile, sets the upgrade
 * button state and refreshes the warning badges, and upgrades, money events and button re-enabling
 * all call it again. The static videoUpgrade record can mark one tab as free, and ActivateTab and
 * UpdateWarningTabs then treat that tab as affordable. SetupProgressPivotData must run before
 * UpdateProgress in each run, because it resets the flags and the best-score snapshot that
 * UpdateProgress compares against.
 */
using UnityEngine;
using TMPro;

public class clInterface : MonoBehaviour
{
	/// <summary>
	/// Tab indices are also used as indexes into warningTabs, so that array needs at least four
	/// entries in this order.
	/// </summary>
	public const int cTAB_STRENGTH = 0;
	public const int cTAB_SPEED = 1;
	public const int cTAB_SKIPPING = 2;
	public const int cTAB_OFFLINE = 3;

	public const int TAB_COUNT = 4;

	/// <summary>
	/// Static, so the chosen tab is kept across instances of this component and is reapplied by
	/// Init and EnableInterfaceButtons.
	/// </summary>
	public static int activeTab = cTAB_STRENGTH;

	/// <summary>
	/// State of the free-video upgrade offer. A videoUpgradeTargetTab of -1 matches no tab index (0
	/// to 3), so no tab is treated as free.
	/// </summary>
	public struct stVideoUpgrade
	{
		public const int cSTATE_COUNTING = 0;
		public const int cSTATE_SHOWING = 1;
		public const int cSTATE_DISABLED = -1;

		public const int cTARGET_GAMES_COUNT = 5;
		public const int cTARGET_VIDEO_INTERVAL = 15;

		public int videoUpgradeTargetTab;
		public int videoUpgradePlayedGamesCounter;
		public int currentState;

		public stVideoUpgrade(int _videoUpgradeTargetTab, int _videoUpgradePlayedGamesCounter, int _currentState)
		{
			videoUpgradeTargetTab = _videoUpgradeTargetTab;
			videoUpgradePlayedGamesCounter = _videoUpgradePlayedGamesCounter;
			currentState = _currentState;
		}
	}

	/// <summary>
	/// Starts in the counting state with no target tab, but Start calls EvaluateFreeVideoUpgrade,
	/// which switches it to disabled.
	/// </summary>
	public static stVideoUpgrade videoUpgrade = new stVideoUpgrade(-1, 0, 0);

	// color
	[Header("Color")]
	public Color colorTabStrenght;
	public Color colorTabSpeed;
	public Color colorTabSkipping;
	public Color colorTabOffline;
	public Color colorGreyButton;
	public Color colorGaugeTargetReached;

	// pivots
	[Header("Pivots")]
	public clMenuPositionComponent pivotBottom;
	public clMenuPositionComponent pivotTop;
	public clMenuPositionComponent pivotProgress;

	// buttons
	[Header("Tab Buttons")]
	public clMenuTouchComponent[] tcTabButtons;
	public clMenuTouchComponent tcBtnUpgrade;
	public clMenuTouchComponent[] tcSettingsButtons;

	// sprites
	[Header("Tab Sprites")]
	public SpriteRenderer srUpgradeButton;
	public SpriteRenderer srBaseBar;

	// icons
	[Header("Tab Icons")]
	public GameObject icoUpgradeMoney;
	public GameObject icoUpgradeVideo;

	// warnings
	[Header("Tab Warnings")]
	public GameObject[] warningTabs;

	// texts
	[Header("Tab Texts")]
	public TextMeshPro txtTabTitle;
	public TextMeshPro txtTabLevel;
	public TextMeshPro txtTabDesc;
	public TextMeshPro txtTabUpgradeCost;
	public TextMeshPro txtCurrency;
	public TextMeshPro txtBest;
	public TextMeshPro txtObjective;

	// progress stuff
	[Header("Progress")]
	public Transform transformBestLocator;

	public clMenuGauge gaugeProgress;
	public SpriteRenderer srGaugeSprite;
	public TextMeshPro txtProgressCurrent;
	public TextMeshPro txtProgressObjectCount;
	public Transform transformProgressMinPos;
	public Transform transformProgressMaxPos;

	public bool progressTargetReached;
	public bool powerDepleted;

	public float maxPowerTime;
	public GameObject icoFull;

	// end run button
	[Header("End Run")]
	public Transform endRunPivot;
	public clMenuTouchComponent tcEndRun;

	// motivator
	[Header("Motivator")]
	public clMenuPositionComponent  pcMotivatorPivot;
	/// <summary>
	/// Starts at -1 so the first EvaluateMotivator increment lands on hint group 0. Being static,
	/// the rotation continues across instances.
	/// </summary>
	private static int	 		    motivatorIndex = -1;
	public TextMeshPro 			    txtMotivator;

	// DEBUG
	[Header("DEBUG")]
	public bool DEBUG_NextMotivator;

	/// <summary>
	/// Each of these latches once per run and is reset by SetupProgressPivotData, so the matching
	/// sound plays only once per run.
	/// </summary>
	private bool newHighScoreReached;
	/// <summary>
	/// Best score taken when the run starts; a new best inside the run does not move it.
	/// </summary>
	private int  bestScoreValue;
	/// <summary>
	/// Id returned by the popup manager; HasVideoRewardResultForFreeVideoUpgrade uses it to dismiss
	/// the popup.
	/// </summary>
	private int  pPopUpInterID;

	private bool endRunButtonIsActive;

	// motivator
	private bool motivatorIsActive;

	public void Start ()
	{
		UpdateLanguage();
		EvaluateFreeVideoUpgrade();
	}

	/// <summary>
	/// Only changes the state. The target tab and the game counter keep their values.
	/// </summary>
	public void EvaluateFreeVideoUpgrade()
	{
		videoUpgrade.currentState = stVideoUpgrade.cSTATE_DISABLED;
	}

	/// <summary>
	/// Clears the target tab, so after this call no tab gets the free-upgrade treatment in
	/// ActivateTab or UpdateWarningTabs.
	/// </summary>
	public void ResetFreeUpgrade()
	{
		Debug.Log("Reset Free Video upgrade");

		videoUpgrade.currentState = stVideoUpgrade.cSTATE_COUNTING;
		videoUpgrade.videoUpgradeTargetTab = -1;
		videoUpgrade.videoUpgradePlayedGamesCounter = 0;
	}

	public void DisableFreeUpgrade()
	{
		Debug.Log("Disable Free Video upgrade");

		videoUpgrade.currentState = stVideoUpgrade.cSTATE_DISABLED;
		videoUpgrade.videoUpgradeTargetTab = -1;
		videoUpgrade.videoUpgradePlayedGamesCounter = 0;
	}

	public void FireLockPopup()
	{
		// The popup id is stored so the video-result handler can dismiss this exact popup later.
		pPopUpInterID = clGameRefs.pMenuManager.pScript.pPopupManager.RequestPopupNoButtons(8, string.Empty, string.Empty, string.Empty, false);
	}

	public void UpdateLanguage()
	{
	}

	// MENU EVENTS
	public void Init()
	{
		// we need to register for notifications
		clNotificationCenter.AddObserver(this, "NTF_ACTIVATE_TAB_0");
		// Each name added here must also be removed in Finish, or this component stays registered
		// after it is finished.
		clNotificationCenter.AddObserver(this, "NTF_ACTIVATE_TAB_1");
		clNotificationCenter.AddObserver(this, "NTF_ACTIVATE_TAB_2");
		clNotificationCenter.AddObserver(this, "NTF_ACTIVATE_TAB_3");

		clNotificationCenter.AddObserver(this, "NTF_BTN_UPGRADE");
		clNotificationCenter.AddObserver(this, "NTF_BTN_SHOP");
		clNotificationCenter.AddObserver(this, "NTF_BTN_SETTINGS");
		clNotificationCenter.AddObserver(this, "NTF_BTN_MAP");

		clNotificationCenter.AddObserver(this, "NTF_BTN_END_RUN");

		// Reapplies the tab kept in the static activeTab, then rebuilds the top texts, resets the
		// progress gauge, advances the hint rotation and hides the end-run button.
		ActivateTab(activeTab);
		UpdateTopPivotData();
		SetupProgressPivotData();
		EvaluateMotivator();
		ResetEndRunButton();

		// During the tap-to-start tutorial stage the settings buttons are deactivated outright.
		// EnableInterfaceButtons only toggles their input, so it does not bring them back.
		if (clTutorial.instance != null && clTutorial.instance.activeStage == clTutorial.stStage.TAP_TO_START)
		{
			for (int i = 0; i < tcSettingsButtons.Length; i++)
			{
				tcSettingsButtons[i].gameObject.SetActive(false);
			}
		}
	}

	// MENU EVENTS
	public void Finish()
	{
		clNotificationCenter.RemoveObserver(this, "NTF_ACTIVATE_TAB_0");
		clNotificationCenter.RemoveObserver(this, "NTF_ACTIVATE_TAB_1");
		clNotificationCenter.RemoveObserver(this, "NTF_ACTIVATE_TAB_2");
		clNotificationCenter.RemoveObserver(this, "NTF_ACTIVATE_TAB_3");

		clNotificationCenter.RemoveObserver(this, "NTF_BTN_UPGRADE");
		clNotificationCenter.RemoveObserver(this, "NTF_BTN_SHOP");
		clNotificationCenter.RemoveObserver(this, "NTF_BTN_SETTINGS");
		clNotificationCenter.RemoveObserver(this, "NTF_BTN_MAP");

		clNotificationCenter.RemoveObserver(this, "NTF_BTN_END_RUN");
	}

	// TOUCHES
	public void NTF_BTN_MAP()
	{
		// if we're not in idle state we don't react at all
		if (clGameRefs.pEngine.pScript.precision.currentState != clPrecision.cSTATE_IDLE)
		{
			// Taps outside the precision idle state are ignored. The shop and settings handlers
			// follow the same pattern and differ only in the menu index they request.
			return;
		}

		// we return back to hover state
		clGameRefs.pEngine.pScript.precision.IdleStateHide();

		// Springs the top and bottom pivots out and turns off input on the tab, settings and
		// upgrade buttons before the other menu is requested.
		HideIdleInterface();

		clMenuManager.GetInstance().RequestMenuIndex(7);
	}

	// TOUCHES
	public void NTF_BTN_SHOP()
	{
		// if we're not in idle state we don't react at all
		if (clGameRefs.pEngine.pScript.precision.currentState != clPrecision.cSTATE_IDLE)
		{
			return;
		}

		// we return back to hover state
		clGameRefs.pEngine.pScript.precision.IdleStateHide();

		HideIdleInterface();

		clMenuManager.GetInstance().RequestMenuIndex(5);
	}

	// TOUCHES
	public void NTF_BTN_SETTINGS()
	{
		// if we're not in idle state we don't react at all
		if (clGameRefs.pEngine.pScript.precision.currentState != clPrecision.cSTATE_IDLE)
		{
			return;
		}

		// we return back to hover state
		clGameRefs.pEngine.pScript.precision.IdleStateHide();

		HideIdleInterface();

		clMenuManager.GetInstance().RequestMenuIndex(1);
	}

	public void EventPlayerReceivedMoney()
	{
		// A change in currency can change affordability, so the tab is rebuilt to update the
		// upgrade button and warning badges.
		UpdateTopPivotData();
		ActivateTab(activeTab);
	}

	//PROGRESS
	public void UpdateTopPivotData()
	{
		// currency is always the same
		txtCurrency.text = clAuxFunctions.mFormatValue(clGameRefs.pProfileManager.mGetShopTokens()) + "$";

		// score best
		txtBest.text = clAuxFunctions.mFormatValue(clGameRefs.pProfileManager.mGetScoreBest());

		// objective
		int bestTarget = clIdleManager.GetInstance().GetCurrentTarget();
		txtObjective.text = "Profit " + clAuxFunctions.mFormatValue(bestTarget) + "$";

		// The suffix is added only when the profile reports a next product other than -1.
		if (clGameRefs.pProfileManager.mGetNextProductAvailableForPurchase() != -1)
		{
			txtObjective.text += " to unlock a new ball";
		}
	}

	public void SetupProgressPivotData()
	{
		bestScoreValue = clGameRefs.pProfileManager.mGetScoreBest();

		gaugeProgress.SetValue(0.0f);

		int objective = clIdleManager.GetInstance().GetCurrentTarget();
		txtProgressCurrent.text = "0$";
		txtProgressObjectCount.text = "0";
		// Share of the objective already reached by the best score. For example, best 500 and
		// objective 1000 give 0.5, so the locator sits halfway between the min and max markers.
		// Vector3.Lerp clamps t to 0 to 1, so a best above the objective places it at the max
		// marker.
		float f = bestScoreValue / (objective * 1.0f);

		transformBestLocator.position = Vector3.Lerp(transformProgressMinPos.position, transformProgressMaxPos.position, f);

		progressTargetReached = false;
		newHighScoreReached = false;
		powerDepleted = false;

		icoFull.SetActive(false);
		txtProgressObjectCount.gameObject.SetActive(true);
	}

	public void EnableIcoFull()
	{
		icoFull.SetActive(true);
		txtProgressObjectCount.gameObject.SetActive(false);
	}

	public void SetMaxForce(float v)
	{
		maxPowerTime = v;
	}

	public void UpdateProgress(int hoardingValue)
	{
		int objective = clIdleManager.GetInstance().GetCurrentTarget();
		// For example, a hoarding value of 750 with an objective of 1000 gives 0.75. Values at or
		// above the objective are capped at 1 for the gauge.
		float f = hoardingValue * 1.0f / objective;

		if (f >= 1.0f)
		{
			f = 1.0f;

			// The target sound and the gauge recolour happen only on the first frame the objective
			// is reached in a run.
			if (!progressTargetReached)
			{
				clGameRefs.pSoundManager.mPlaySound(clGameDefs.cSOUND_TARGET_REACHED);
				progressTargetReached = true;

				srGaugeSprite.color = colorGaugeTargetReached;
			}
		}

		gaugeProgress.SetValue(f);
		// The text is built from the jumper's own hoardingValue and object count, not from the
		// parameter.
		txtProgressCurrent.text = (int)clGameRefs.pEngine.pScript.jumper.hoardingValue + "$";
		txtProgressObjectCount.text = clGameRefs.pEngine.pScript.jumper.currentObjectCount.ToString();

		// Fires once per run, the first time the value passes the snapshot taken at run start. The
		// floating "new best" text is skipped when the previous best was 0, so a first-ever run
		// only plays the sound.
		if (!newHighScoreReached && hoardingValue > bestScoreValue)
		{
			newHighScoreReached = true;
			clGameRefs.pSoundManager.mPlaySound(clGameDefs.cSOUND_NEW_HIGHSCORE);

			if (bestScoreValue != 0)
			{
				FireTextParticleNewBest();
			}
		}

		if (!powerDepleted)
		{
			// Ratio of remaining force time to the value given to SetMaxForce. The flag only
			// latches to true here and is cleared in SetupProgressPivotData.
			float v = clGameRefs.pEngine.pScript.jumper.forceTime / maxPowerTime;

			if (v <= 0.0f)
			{
				powerDepleted = true;
			}
		}
	}

	public void EventEndRun()
	{
		HideEndRunButtonIfActive();
	}

	public void DisableInterfaceButtons()
	{
		for (int i = 0; i < tcTabButtons.Length; i++)
		{
			tcTabButtons[i].SetInputEnabled(false);
		}
		for (int i = 0; i < tcSettingsButtons.Length; i++)
		{
			tcSettingsButtons[i].SetInputEnabled(false);
		}

		// The upgrade button is disabled here, but EnableInterfaceButtons does not re-enable it
		// directly.
		tcBtnUpgrade.SetInputEnabled(false);
	}

	public void EnableInterfaceButtons()
	{
		for (int i = 0; i < tcTabButtons.Length; i++)
		{
			tcTabButtons[i].SetInputEnabled(true);
		}

		for (int i = 0; i < tcSettingsButtons.Length; i++)
		{
			tcSettingsButtons[i].SetInputEnabled(true);
		}

		// ActivateTab decides whether the upgrade button gets input back, based on cost, level cap
		// and the free-video target.
		ActivateTab(activeTab);
	}

	public void TutorialSetTabButtonInputEnabled(bool state)
	{
		// Unlike EnableInterfaceButtons, this leaves the upgrade button untouched.
		for (int i = 0; i < tcTabButtons.Length; i++)
		{
			tcTabButtons[i].SetInputEnabled(state);
		}
		for (int i = 0; i < tcSettingsButtons.Length; i++)
		{
			tcSettingsButtons[i].SetInputEnabled(state);
		}
	}

	public void HideIdleInterface()
	{
		pivotBottom.SpringToHiddenPosition();
		pivotTop.SpringToHiddenPosition();

		// This also clears motivatorIsActive, so a later ShowIdleInterface does not bring the hint
		// back. It returns only when EvaluateMotivator runs again.
		SpringOutMotivatorIfActive();

		DisableInterfaceButtons();
	}

	public void ShowIdleInterface()
	{
		pivotBottom.SpringToShowingPosition();
		pivotTop.SpringToShowingPosition();

		SpringInMotivatorIfActive();

		EnableInterfaceButtons();
	}

	public void ShowProgressInterface()
	{
		pivotProgress.SpringToShowingPosition();
	}

	public void HideProgressInterface()
	{
		pivotProgress.SpringToHiddenPosition();
	}

	public void UpdateWarningTabs()
	{
		long value = clGameRefs.pProfileManager.mGetShopTokens();

		// A tab counts as upgradable when the tokens cover its cost or it is the free-video
		// target. For example, 1200 tokens against a speed cost of 1000 sets speedState to true.
		bool strengthState	 = (clIdleManager.GetInstance().GetStrengthUpgradeCost() <= value) || (cTAB_STRENGTH == videoUpgrade.videoUpgradeTargetTab);
		bool speedState 	 = (clIdleManager.GetInstance().GetSpeedUpgradeCost() <= value) || (cTAB_SPEED == videoUpgrade.videoUpgradeTargetTab);
		bool skippingState   = (clIdleManager.GetInstance().GetSkippingUpgradeCost() <= value) || (cTAB_SKIPPING == videoUpgrade.videoUpgradeTargetTab);
		bool offlineState	 = (clIdleManager.GetInstance().GetOfflineUpgradeCost() <= value) || (cTAB_OFFLINE == videoUpgrade.videoUpgradeTargetTab);

		// A badge is shown only if the stat is also below clIdleManager.cMAX_LEVEL, so maxed stats
		// never show one even when they are affordable.
		warningTabs[cTAB_STRENGTH].SetActive(strengthState && clIdleManager.GetInstance().strengthLevel < clIdleManager.cMAX_LEVEL);
		warningTabs[cTAB_SPEED].SetActive(speedState && clIdleManager.GetInstance().speedLevel < clIdleManager.cMAX_LEVEL);
		warningTabs[cTAB_SKIPPING].SetActive(skippingState && clIdleManager.GetInstance().skippingLevel < clIdleManager.cMAX_LEVEL);
		warningTabs[cTAB_OFFLINE].SetActive(offlineState && clIdleManager.GetInstance().offlineLevel < clIdleManager.cMAX_LEVEL);
	}

	public bool CanUpgradeStat(int statIndex)
	{
		// Checks only the level cap, not cost. Any index outside the four tabs returns false.
		switch (statIndex)
		{
			case cTAB_STRENGTH:
			{
				return (clIdleManager.GetInstance().strengthLevel < clIdleManager.cMAX_LEVEL);
			}

			case cTAB_SPEED:
			{
				return (clIdleManager.GetInstance().speedLevel < clIdleManager.cMAX_LEVEL);
			}

			case cTAB_SKIPPING:
			{
				return (clIdleManager.GetInstance().skippingLevel < clIdleManager.cMAX_LEVEL);
			}

			case cTAB_OFFLINE:
			{
				return (clIdleManager.GetInstance().offlineLevel < clIdleManager.cMAX_LEVEL);
			}
		}

		return false;
	}

	public void ActivateTab(int idx)
	{
		// The index is stored before validation. An index outside 0 to 3 leaves the texts as they
		// were, keeps canUpgrade false, and so greys out the button.
		activeTab = idx;

		bool canUpgrade = false;

		switch (idx)
		{
		case cTAB_STRENGTH:
			{
				// Chained assignment gives the title, description, button and base bar the tab
				// colour. The button colour is overwritten with grey further down if no upgrade is
				// possible.
				txtTabTitle.color = txtTabDesc.color = srUpgradeButton.color = srBaseBar.color = colorTabStrenght;

				long cost = clIdleManager.GetInstance().GetStrengthUpgradeCost();

				// Being the free-video target skips the cost check, but the level cap still blocks
				// the upgrade.
				if (idx == videoUpgrade.videoUpgradeTargetTab || cost <= clGameRefs.pProfileManager.mGetShopTokens())
				{
					if (clIdleManager.GetInstance().strengthLevel < clIdleManager.cMAX_LEVEL)
					{
						canUpgrade = true;
					}
				}

				txtTabTitle.text = "SIZE";
				txtTabDesc.text = "Get larger, more profitable stuff";

				if (clIdleManager.GetInstance().strengthLevel < clIdleManager.cMAX_LEVEL)
				{
					// Levels are stored zero-based and shown one-based, so internal level 0
					// displays "Lv 1".
					txtTabLevel.text = "Lv " + (clIdleManager.GetInstance().strengthLevel + 1);
					txtTabUpgradeCost.text = "Upgrade for " + clAuxFunctions.mFormatValue(cost) + "$";
				}
				else
				{
					// At the cap the cost text is cleared. canUpgrade stayed false above, so the
					// button also turns grey.
					txtTabLevel.text = "MAX";
					txtTabUpgradeCost.text = string.Empty;
				}
				break;
			}

		case cTAB_SPEED:
			{
				txtTabTitle.color = txtTabDesc.color = srUpgradeButton.color = srBaseBar.color = colorTabSpeed;

				long cost = clIdleManager.GetInstance().GetSpeedUpgradeCost();

				if (idx == videoUpgrade.videoUpgradeTargetTab || cost <= clGameRefs.pProfileManager.mGetShopTokens())
				{
					if (clIdleManager.GetInstance().speedLevel < clIdleManager.cMAX_LEVEL)
					{
						canUpgrade = true;
					}
				}

				txtTabTitle.text = "POWER";

				txtTabDesc.text = "Go further and grab more things";

				if (clIdleManager.GetInstance().speedLevel < clIdleManager.cMAX_LEVEL)
				{
					txtTabLevel.text = "Lv " + (clIdleManager.GetInstance().speedLevel + 1);
					txtTabUpgradeCost.text = "Upgrade for " + clAuxFunctions.mFormatValue(cost) + "$";
				}
				else
				{
					txtTabLevel.text = "MAX";
					txtTabUpgradeCost.text = string.Empty;
				}
				break;
			}

		case cTAB_SKIPPING:
			{
				txtTabTitle.color = txtTabDesc.color = srUpgradeButton.color = srBaseBar.color = colorTabSkipping;

				long cost = clIdleManager.GetInstance().GetSkippingUpgradeCost();

				if (idx == videoUpgrade.videoUpgradeTargetTab || cost <= clGameRefs.pProfileManager.mGetShopTokens())
				{
					if (clIdleManager.GetInstance().skippingLevel < clIdleManager.cMAX_LEVEL)
					{
						canUpgrade = true;
					}
				}

				txtTabTitle.text = "HOARDING";

				// Grab count shown is skippingLevel + 1 + clJumper.cBASE_GRAB_COUNT. The singular
				// "item" is used only when that sum is 1.
				int val = clIdleManager.GetInstance().skippingLevel + 1 + clJumper.cBASE_GRAB_COUNT;
				string s = (val == 1) ? "item" : "items";

				txtTabDesc.text = "Grab up to " + val + " " + s;

				if (clIdleManager.GetInstance().skippingLevel < clIdleManager.cMAX_LEVEL)
				{
					txtTabLevel.text = "Lv " + (clIdleManager.GetInstance().skippingLevel + 1);
					txtTabUpgradeCost.text = "Upgrade for " + clAuxFunctions.mFormatValue(cost) + "$";
				}
				else
				{
					txtTabLevel.text = "MAX";
					txtTabUpgradeCost.text = string.Empty;
				}
				break;
			}

		case cTAB_OFFLINE:
			{
				txtTabTitle.color = txtTabDesc.color = srUpgradeButton.color = srBaseBar.color = colorTabOffline;

				long cost = clIdleManager.GetInstance().GetOfflineUpgradeCost();

				if (idx == videoUpgrade.videoUpgradeTargetTab || cost <= clGameRefs.pProfileManager.mGetShopTokens())
				{
					if (clIdleManager.GetInstance().offlineLevel < clIdleManager.cMAX_LEVEL)
					{
						canUpgrade = true;
					}
				}

				txtTabTitle.text = "OFFLINE";

				// The per-minute rate is multiplied by 60 for an hourly figure. The "N0" format
				// adds group separators and no decimals, following the current culture.
				txtTabDesc.text = "Earning " + (clIdleManager.GetInstance().GetOfflineEarningsPerMinute() * 60).ToString("N0") + "$ per hour";

				if (clIdleManager.GetInstance().offlineLevel < clIdleManager.cMAX_LEVEL)
				{
					txtTabLevel.text = "Lv " + (clIdleManager.GetInstance().offlineLevel + 1);
					txtTabUpgradeCost.text = "Upgrade for " + clAuxFunctions.mFormatValue(cost) + "$";
				}
				else
				{
					txtTabLevel.text = "MAX";
					txtTabUpgradeCost.text = string.Empty;
				}
				break;
			}
		}

		// control upgrade button
		if (!canUpgrade)
		{
			// When no upgrade is possible, the button is greyed, takes no input and shows the
			// money icon.
			srUpgradeButton.color = colorGreyButton;
			tcBtnUpgrade.SetInputEnabled(false);

			icoUpgradeMoney.SetActive(true);
			icoUpgradeVideo.SetActive(false);
		}
		else
		{
			tcBtnUpgrade.SetInputEnabled(true);

			// is the active tab a video one?
			if (idx == videoUpgrade.videoUpgradeTargetTab)
			{
				// For the free-video tab, the cost text is replaced with the localized
				// free-upgrade string, picked by the current language index, and the video icon is
				// shown.
				txtTabUpgradeCost.text = clLocStrings.cLST_FREE_UPGRADE[clGameData.pLocalization.pLanguageIdx];

				icoUpgradeMoney.SetActive(false);
				icoUpgradeVideo.SetActive(true);
			}
			else
			{
				icoUpgradeMoney.SetActive(true);
				icoUpgradeVideo.SetActive(false);
			}
		}

		// Badges on every tab are refreshed each time any tab is activated.
		UpdateWarningTabs();
	}

	// BTN SIZE
	public void NTF_ACTIVATE_TAB_0()
	{
		ActivateTab(cTAB_STRENGTH);
		clGameRefs.pSoundManager.mPlaySound(clGameDefs.cSOUND_CLICK_TAP);
	}

	// BTN SPEED
	public void NTF_ACTIVATE_TAB_1()
	{
		ActivateTab(cTAB_SPEED);
		clGameRefs.pSoundManager.mPlaySound(clGameDefs.cSOUND_CLICK_TAP);
	}

	// BTN SKIPPING
	public void NTF_ACTIVATE_TAB_2()
	{
		ActivateTab(cTAB_SKIPPING);
		clGameRefs.pSoundManager.mPlaySound(clGameDefs.cSOUND_CLICK_TAP);
	}

	// BTN OFFLINE
	public void NTF_ACTIVATE_TAB_3()
	{
		ActivateTab(cTAB_OFFLINE);
		clGameRefs.pSoundManager.mPlaySound(clGameDefs.cSOUND_CLICK_TAP);
	}

	// BTN UPGRADE
	public void NTF_BTN_UPGRADE()
	{
		// A paid upgrade runs only when the active tab is not the free-video target. The free path
		// goes through HasVideoRewardResultForFreeVideoUpgrade.
		if (activeTab == videoUpgrade.videoUpgradeTargetTab)
		{
		}
		else
		{
			FinalizeUpgradeActiveTab(false);
		}
	}

	// BTN END RUN
	public void NTF_BTN_END_RUN()
	{
		ActivateEndRun();
	}

	public void HasVideoRewardResultForFreeVideoUpgrade(bool completed)
	{
		// The popup is dismissed whatever the result, while the upgrade happens only when the
		// video completed.
		clGameRefs.pMenuManager.pScript.pPopupManager.RequestDismissPopUp(pPopUpInterID);

		if (completed)
		{
			// Clearing the target tab before finalizing means the ActivateTab call inside
			// FinalizeUpgradeActiveTab shows the normal cost again.
			ResetFreeUpgrade();
			FinalizeUpgradeActiveTab(true);
		}
	}

	public void FinalizeUpgradeActiveTab(bool freeUpgrade)
	{
		// The active tab selects which clIdleManager upgrade runs, and freeUpgrade is passed
		// through unchanged.
		switch (activeTab)
		{
			case cTAB_STRENGTH:
			{
				clIdleManager.GetInstance().UpgradeParameterStrength(freeUpgrade);
				// Only the strength upgrade changes size, so only this case resyncs the jumper's
				// size and the camera's player offset with the idle manager.
				clGameRefs.pEngine.pScript.jumper.UpdateSizeToIdleManager();
				clGameRefs.pMainCamera.pScript.UpdatePlayerOffsetToIdleManager();

				break;
			}

			case cTAB_SPEED:
			{
				clIdleManager.GetInstance().UpgradeParameterSpeed(freeUpgrade);
				break;
			}

			case cTAB_SKIPPING:
			{
				clIdleManager.GetInstance().UpgradeParameterSkipping(freeUpgrade);
				break;
			}

			case cTAB_OFFLINE:
			{
				clIdleManager.GetInstance().UpgradeParameterOffline(freeUpgrade);
				break;
			}
		}

		// Rebuilds the tab for the new level and cost, then refreshes the currency text, since a
		// paid upgrade changes the balance.
		ActivateTab(activeTab);

		UpdateTopPivotData();

		clGameRefs.pSoundManager.mPlaySound(clGameDefs.cSOUND_UPGRADE);
	}

	public void FireTextParticleNewBest()
	{
		string displayText = clLocStrings.cLST_NEW_BEST[clGameData.pLocalization.pLanguageIdx];
		string path = "Particles/TextParticleNewBest";

		// Loads the prefab from Resources on every call and spawns it at a fixed world position.
		// If the load does not yield a GameObject, o is null and the next line throws.
		GameObject o = Instantiate(Resources.Load(path), new Vector3(0.0f, 3.0f, 0.0f), Quaternion.identity) as GameObject;
		o.GetComponent<clTextParticle>().ActivateWithText(displayText);
	}

	public void ResetEndRunButton()
	{
		// Hides the button, turns off its input and clears the flag together, keeping the three in
		// step.
		endRunPivot.gameObject.SetActive(false);
		tcEndRun.SetInputEnabled(false);
		endRunButtonIsActive = false;
	}

	public void EnableEndRunButton()
	{
		endRunPivot.gameObject.SetActive(true);
		tcEndRun.SetInputEnabled(true);
		endRunButtonIsActive = true;
	}

	public void HideEndRunButtonIfActive()
	{
		// Only resets the button when EnableEndRunButton showed it earlier.
		if (endRunButtonIsActive)
		{
			ResetEndRunButton();
		}
	}

	public void ActivateEndRun()
	{
		// Asks the jumper to end the run, then hides the button so it cannot be tapped again.
		clGameRefs.pEngine.pScript.jumper.RequestEndRun();
		ResetEndRunButton();
	}

	public void EvaluateMotivator()
	{
		// we don't show it on the first game at all
		if (clTutorial.instance != null)
		{
			// While a tutorial instance exists the hint stays hidden, and motivatorIndex is not
			// advanced.
			DisableMotivator();
			return;
		}

		// The panel is shown first. Cases that find nothing to say hide it again through
		// DisableMotivator.
		pcMotivatorPivot.gameObject.SetActive(true);
		motivatorIsActive = true;

		// Each call advances the rotation: 0 shows the next object hint, 1 to 4 show random tips,
		// 5 shows a settings tip, and 6 falls to the default, which hides the panel and resets to
		// -1. So every seventh call shows nothing and the next one starts again at group 0.
		motivatorIndex++;
		switch (motivatorIndex)
		{
			// show the next object that is avaialble
			case 0:
			{
				bool entered = false;
				int v = clIdleManager.GetInstance().strengthLevel;
				// Starts at index 1 and picks the first entry whose attachLevel is above the
				// current strength level and within the cap. The text adds 1 to match the
				// one-based level display.
				for (int i = 1; i < clEnemyDispenser.cENEMY_META.Length; i++)
				{
					if (v < clEnemyDispenser.cENEMY_META[i].attachLevel && clEnemyDispenser.cENEMY_META[i].attachLevel <= clIdleManager.cMAX_LEVEL)
					{
						txtMotivator.text = "Reach SIZE " + (clEnemyDispenser.cENEMY_META[i].attachLevel + 1) + " to\ngrab even larger objects";
						entered = true;
						break;
					}
				}

				if (!entered)
				{
					// When no entry qualifies, for example at a high strength level, the hint
					// panel is hidden for this call.
					DisableMotivator();
				}

				break;
			}

			case 1:
			{
				// Random.Range with int arguments excludes the upper bound, so idx is 0 to 4, one
				// value per tip case.
				int idx = Random.Range(0, 5);

				switch (idx)
				{
					case 0: {
						txtMotivator.text = "Grab cars in the City!";
						break;
					}

					case 1: {
						txtMotivator.text = "Grab planes at the Airport!";
						break;
					}

					case 2: {
						txtMotivator.text = "Grab boats at the Beach!";
						break;
					}

					case 3: {
						txtMotivator.text = "Grab expensive military gear!";
						break;
					}

					case 4: {
						txtMotivator.text = "Grab Clouds, Airplanes and\nHelicopters in the sky!";
						break;
					}

					default: {
						DisableMotivator();
						break;
					}
				}
				break;
			}

			case 2:
			{
				int idx = Random.Range(0, 5);

				switch (idx)
				{
				case 0: {
						txtMotivator.text = "SIZE is nothing without POWER!";
						break;
					}

				case 1: {
						txtMotivator.text = "POWER enables you to go further and\nreach more valuable items";
						break;
					}

				case 2: {
						txtMotivator.text = "Upgrade POWER to hoard longer";
						break;
					}

				case 3: {
						txtMotivator.text = "Grab buildings and make millions!";
						break;
					}

				case 4: {
						txtMotivator.text = "More expensive items become\navailable as you level up";
						break;
					}

				default: {
						DisableMotivator();
						break;
					}
				}
				break;
			}

			case 3:
			{
				int idx = Random.Range(0, 5);

				switch (idx)
				{
					case 0: {
						txtMotivator.text = "Upgrade HOARDING and collect\nmore objects each run";
						break;
					}

				case 1: {
						txtMotivator.text = "Upgrade evenly for best results";
						break;
					}

				case 2: {
						txtMotivator.text = "Grow big and grab the\nstuff in the air";
						break;
					}

				case 3: {
						txtMotivator.text = "Clouds are super valuable!";
						break;
					}

				case 4: {
						txtMotivator.text = "Aerial vehicles are worth\na lot of money!";
						break;
					}

				default: {
						DisableMotivator();
						break;
					}
				}
				break;
			}

			case 4:
			{
				// This group has six tips, so the upper bound is 6, giving idx 0 to 5.
				int idx = Random.Range(0, 6);

				switch (idx)
				{
					case 0: {
						txtMotivator.text = "Play everyday and collect\nhuge OFFLINE earnings";
						break;
					}

				case 1: {
						txtMotivator.text = "Upgrade OFFLINE to increase\nprofits while you're away";
						break;
				}

				case 2: {
						txtMotivator.text = "STEER left and right to grab\nmore objects each run";
						break;
				}

				case 3: {
						txtMotivator.text = "Carefully select what you\ngrab to maximize profits!";
						break;
					}

				case 4: {
						txtMotivator.text = "Go over Speed zones\nto reach further!";
						break;
					}

				case 5: {
						txtMotivator.text = "Use Ramps to reach\nobjects in the sky!";
						break;
					}

				default: {
						DisableMotivator();
						break;
					}
				}
				break;
			}

			// settings
			case 5:
			{
				// Three settings tips, so idx is 0 to 2.
				int idx = Random.Range(0, 3);
				switch (idx)
				{
					case 0: {
						txtMotivator.text = "You can enable or disable\nsounds in settings";
						break;
						}

					case 1: {
						txtMotivator.text = "You can enable or disable\nvibration in settings";
						break;
						}

					case 2: {
						txtMotivator.text = "Are you the best? Check the\nLeaderboard in settings";
						break;
					}

					default: {
						DisableMotivator();
						break;
					}
				}
				break;
			}

			default:
			{
				// Resets the rotation so the next call increments to 0 again.
				motivatorIndex = -1;
				DisableMotivator();
				break;
			}
		}
	}

	public void DisableMotivator()
	{
		motivatorIsActive = false;
		pcMotivatorPivot.gameObject.SetActive(false);
	}

	public void SpringOutMotivatorIfActive()
	{
		if (motivatorIsActive)
		{
			// Clears the flag along with springing out, so SpringInMotivatorIfActive will not show
			// it again until EvaluateMotivator runs.
			pcMotivatorPivot.SpringToHiddenPosition(0.0f);
			motivatorIsActive = false;
		}
	}

	public void SpringInMotivatorIfActive()
	{
		if (motivatorIsActive)
		{
			// Springs the panel back in only when it is still flagged active, so a hint that was
			// disabled or sprung out stays hidden.
			pcMotivatorPivot.SpringToShowingPosition(0.0f);
		}
	}
}
