/*
 * Runs the precision meter shown before a throw as a state machine in Update. ENTER waits for the
 * panel to spring in, then starts the needle. IDLE sweeps the needle until a touch, delivered
 * through a notification and a flag, locks a score. LOCKED holds for half a second before sending
 * the panel out mirrored, and EXIT either sets up the next stage or, once all stages are done,
 * starts the jumper's flight and swaps the interface. The score peaks when the interpolator sits
 * at 0.5, and it drives text feedback, the perfect count and the power-throw bonus.
 */
using UnityEngine;
using UnityEngine.UI;

public class clPrecision : MonoBehaviour
{
    public enum eSTATE
    {
        IDLE,
        LOCKED,
        EXIT,
        ENTER,
		/// <summary>
		/// DONE has no case in Update, so the machine stops there.
		/// </summary>
		DONE = 333
    }
    public const eSTATE cSTATE_IDLE = eSTATE.IDLE;

    [HeaderAttribute("Pivot")]
    public clMenuPositionComponent pcPivot;

    [HeaderAttribute("Touch Component")]
    public clMenuTouchComponent tcInput;

    [HeaderAttribute("Sprite Renderer")]
    public SpriteRenderer srDescTab;

    [HeaderAttribute("Text")]
    public TextMesh txtDesc;

    [HeaderAttribute("Color")]
    public Color[] colorStage;

    [HeaderAttribute("Transform")]
    public Transform trNeedle;

    [HeaderAttribute("NeedlePosition")]
    public Vector3 needleMin;
    public Vector3 needleMax;
    public float anglePrecisionValue;
    public int perfectCounter;
    public bool powerThrow;


    [HeaderAttribute("DEBUG")]
    public bool DEBUG_autoFire;
    public bool DEBUG_instaFire;

    [HeaderAttribute("State")]
    public eSTATE currentState;
    public int activeStage;

    [HeaderAttribute("Data")]
    public float[] valStage = new float[3];

    public const int STAGE_STRENGTH = 0;
    public const int STAGE_SPEED = 1;
    public const int STAGE_SKIPPING = 2;
    /// <summary>
    /// With a count of 1 only the strength stage is played, and a single perfect is enough for the
    /// power throw.
    /// </summary>
    public const int STAGE_COUNT = 1;

    readonly string[] cSTAGE_STRINGS = new string[] {"STRENGTH", "SPEED", "SKIPPING" };

    bool touchDownRequestFlag;

    clInterpolator interpolator;
    float elapsedTime;

    public void IdleStateHide() {
        // Acts only in IDLE so it cannot disturb a panel that is springing in or out.
        if (currentState != eSTATE.IDLE) { return;  }

        pcPivot.SpringToHiddenPosition();
        tcInput.SetInputEnabled(false);
    }

    public void IdleStateShow()
    {
        if (currentState != eSTATE.IDLE) { return; }

        pcPivot.SpringToShowingPosition();
        tcInput.SetInputEnabled(true);
    }

    void Start()
    {
        activeStage = STAGE_STRENGTH;

        // Created before SetupCurrentStage, which resets it.
        interpolator = new clInterpolator(1, 0, 0, true);

        perfectCounter = 0;
        powerThrow = false;

        if (!DEBUG_instaFire)
        {
            SetupCurrentStage();
            currentState = eSTATE.ENTER;
        }
        else
        {
            // Instant fire skips the meter, gives every stage a full score and launches the jumper
            // straight away.
            valStage[STAGE_STRENGTH] = valStage[STAGE_SPEED] = valStage[STAGE_SKIPPING] = 1;

            currentState = eSTATE.DONE;
            clGameRefs.pEngine.pScript.jumper.Fly();
            clGameRefs.pEngine.pScript.theInterface.HideIdleInterface();
        }

    }

    /// <summary>
    /// The observer added here stays registered until Finish removes it.
    /// </summary>
    public void Init()
    {
        clNotificationCenter.AddObserver(this, "NTF_BTN_PRECISION_TOUCH_DOWN");
    }

    public void Finish()
    {
       clNotificationCenter.RemoveObserver(this, "NTF_BTN_PRECISION_TOUCH_DOWN");
    }

    private bool tutorialInputLocked = false;

    public void NTF_BTN_PRECISION_TOUCH_DOWN ()
    {
        //Notification fired from the clMenuTouchComponent
        if (tutorialInputLocked) { return; }

        // Input is turned off so repeated taps cannot fire again, and the flag lets Update handle
        // the touch in its own frame.
        tcInput.SetInputEnabled(false);
        touchDownRequestFlag = true;
    }

    public void FirePowerThrowFeedback()
    {
        string particleName = "Particles/TextParticlePowerBonus";
        GameObject particle = Instantiate(Resources.Load(particleName), new Vector3(0, 3, 0), Quaternion.identity) as GameObject;

        particle.GetComponent<clTextParticle>().ActivateWithText(clLocStrings.cLST_POWER_BONUS[clGameData.pLocalization.pLanguageIdx]);
    }

    public void FireTextParticleFeedback(float stageValue)
    {
        bool inTutorialP1 = false;
        // A best score of 0 counts as the first tutorial play: text is suppressed, but the perfect
        // count, sound and vibration still run.
        if (clGameRefs.pProfileManager.mGetScoreBest() == 0)
        {
            inTutorialP1 = true;
        }

        string textToShow = string.Empty;

        clTutorial.AdvanceStage_0();

        // Since scores are 1 minus the needle's distance from 0.5, perfect needs the needle within
        // 0.03 of the centre, good under 0.1 and ok under 0.3. Anything worse shows no text.
        if (stageValue >= 0.97f)
        {
            textToShow = clLocStrings.cLST_FEEDBACK_PERFECT[clGameData.pLocalization.pLanguageIdx];
            perfectCounter++;

            clGameRefs.pSoundManager.mPlaySound(clGameDefs.cSOUND_PERFECT_PRECISION);

            if (clGameRefs.pProfileManager.mGetVibration())
            {
                clIOSTools.Impact(clIOSTools.ImpactFeedback.Light);
            }
 
        }
        else if (stageValue > 0.9)
        {
            textToShow = clLocStrings.cLST_FEEDBACK_GOOD[clGameData.pLocalization.pLanguageIdx];
        }
        else if (stageValue > 0.7)
        {
            textToShow = clLocStrings.cLST_FEEDBACK_OK[clGameData.pLocalization.pLanguageIdx];
        }

        if ((textToShow.CompareTo(string.Empty) != 0) && inTutorialP1 == false)
        {
            string particleName = "Particles/TextParticlePrecisionFeedback";
            GameObject particle = Instantiate(Resources.Load(particleName), new Vector3(0, 3, 0), Quaternion.identity) as GameObject;

            particle.GetComponent<clTextParticle>().ActivateWithText(textToShow);
        }


    }

    /// <summary>
    /// Clears stale taps and keeps input off until ENTER sees the panel arrive. The label and
    /// colour come from arrays indexed by activeStage, so both need an entry for each stage played.
    /// </summary>
    private void SetupCurrentStage()
    {
        touchDownRequestFlag = false;
        tcInput.SetInputEnabled(false);

        txtDesc.text = cSTAGE_STRINGS[activeStage];
        srDescTab.color = colorStage[activeStage];

        pcPivot.SpringToShowingPosition();
        trNeedle.gameObject.SetActive(false);
        trNeedle.gameObject.transform.localPosition = needleMin;

        interpolator.reset();
    }


    void Update()
    {
        switch(currentState) {
     
            case eSTATE.ENTER: {
                    if (pcPivot.IsNearEnough())
                    {
                        tcInput.SetInputEnabled(true);
                        interpolator.start();
                        trNeedle.gameObject.SetActive(true);

                        currentState = eSTATE.IDLE;
                    }
                } break;

            case eSTATE.IDLE:
                {
                    if (touchDownRequestFlag || (DEBUG_autoFire && (interpolator.currentIntepolationValue > 0.49f && interpolator.currentIntepolationValue < 0.51f)))
                    {
                        touchDownRequestFlag = false;

                        // For example, a needle at 0.45 or 0.55 scores 0.95, and one at 0.5 scores
                        // 1.
                        valStage[STAGE_STRENGTH] = valStage[STAGE_SPEED] = valStage[STAGE_SKIPPING] = (1 - Mathf.Abs(interpolator.currentIntepolationValue - 0.5f));
                        anglePrecisionValue = interpolator.currentIntepolationValue;

                        clGameRefs.pEngine.pScript.theInterface.SpringOutMotivatorIfActive();

                        clGameRefs.pSoundManager.mPlaySound(clGameDefs.cSOUND_CLICK_TAP);

                        FireTextParticleFeedback(valStage[activeStage]);

                        elapsedTime = 0;
                        currentState = eSTATE.LOCKED;

                    } else
                    {
                        interpolator.process();
                        trNeedle.transform.localPosition = Vector3.Lerp(needleMin, needleMax, interpolator.currentIntepolationValue);
                    }

                } break;

            case eSTATE.LOCKED: {
                    elapsedTime += Time.deltaTime;
                    if (elapsedTime > 0.5f)
                    {
                        // Mirroring the hidden x sends the panel out on the side opposite to where
                        // it is hidden.
                        pcPivot.ChangeHiddenPosition(new Vector3(-pcPivot.hiddenPosition.x, pcPivot.hiddenPosition.y, pcPivot.hiddenPosition.z));
                        pcPivot.SpringToHiddenPosition();

                        currentState = eSTATE.EXIT;
                    }

                } break;

            case eSTATE.EXIT: {

                    if (pcPivot.IsNearEnough())
                    {
                        activeStage++;

                        // After the last stage, a perfect on every stage gives the power throw
                        // before the jumper starts flying.
                        if (activeStage >= STAGE_COUNT)
                        {
                            if (perfectCounter >= STAGE_COUNT)
                            {
                                FirePowerThrowFeedback();
                                powerThrow = true;
                            }


                            clGameRefs.pEngine.pScript.jumper.Fly();
                            clGameRefs.pEngine.pScript.theInterface.HideIdleInterface();
                            clGameRefs.pEngine.pScript.theInterface.ShowProgressInterface();

                            currentState = eSTATE.DONE;

                        } else
                        {
                            // Mirrors the hidden x back and snaps the panel there, so the next
                            // stage springs in from its usual side.
                            pcPivot.ChangeHiddenPosition(new Vector3(-pcPivot.hiddenPosition.x, pcPivot.hiddenPosition.y, pcPivot.hiddenPosition.z));
                            pcPivot.SnapToHiddenPosition();

                            SetupCurrentStage();
                            currentState = eSTATE.ENTER;
                        }

                    }
                } break;
        }
    }

    public void TutorialSetInputEnabled(bool state) {
        // The lock also blocks touches that arrive while the touch component is still enabled.
        tutorialInputLocked = !state;
        tcInput.SetInputEnabled(state);
    }


}
