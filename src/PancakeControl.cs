/*
 * Runs the pancake-flipping minigame. Each frame, Update reads tilt or mouse input and low-pass
 * filters it into the pan angle and position. It launches a FlyingPancake when a downward flick of
 * the pan angle peaks and fades. While the pancake sits in the pan a timer drives smoke and then
 * burning; while it is airborne the camera and the bear's head follow it and its flips are shown.
 * CatchPancake scores the flips and advances the flip challenge, which refills the time meter.
 * Sticking to the ceiling or burning instead waits a delay before a new pancake is put back.
 */
using UnityEngine;
using System;
using System.Collections;
using SmartLocalization;
using Holoville.HOTween;
using UnityEngine.UI;

public class PancakeControl : MiniGameControl {
    /// <summary>
    /// Set in Awake; PancakeCollider caches it in its own Awake, so this Awake has to have run
    /// first.
    /// </summary>
    public static PancakeControl instance;    
    [InspectorNote("Settings", NoteColor.yellow)]
    public bool __settingsLaunching;
    public Separator _difficultyProgression;
    /// <summary>
    /// Evaluated at challengeID and multiplied by the scale below and by the launch speed to size
    /// the sideways launch force.
    /// </summary>
    public AnimationCurve launchXForceMultiplierPerWave;
    public float launchXForceMultiplierPerWaveScale;
    public AnimationCurve windForceMultiplierPerWave;
    public float windForceMultiplierPerWaveScale;
    /// <summary>
    /// Evaluated at challengeID and truncated to int to give each challenge's flip goal.
    /// </summary>
    public AnimationCurve challengeFlipsPerWave;
    /// <summary>
    /// Lowered by 0.1 per completed challenge and kept within 0.1 to 1.
    /// </summary>
    public float centerMagnet;
    public float maxPushTowardsCenterForce;
    public Separator _time;    
    public Separator _points;
    public int pointsPerFlip;
    public Separator _launchSettings;
    public float launchForceStaticMultiplier;
    public float launchTorqueStaticMultiplier;
    public float minRandomLaunchForceX;
    public float maxRandomLaunchForceX;
    /// <summary>
    /// A flick only launches if the angle speed on the frame it ends exceeds this; launch speed is
    /// then peak times forceMultiplier plus forceMinimumAdd.
    /// </summary>
    public float minFrameAngleHeight;
    public float forceMultiplier;
    public float forceMinimumAdd;
    
    public Separator _pancakeSettings;
    public float maxXVelocity;
    
    public Separator _bearMovementSettings;
    /// <summary>
    /// The input angle is clamped to minAngle..maxAngle, and the same range maps the pan animation
    /// onto 0..1.
    /// </summary>
    public float maxAngle;
    public float minAngle;
    /// <summary>
    /// The pan is clamped to ±maxPos, and the flying pancake is given 90% of it.
    /// </summary>
    public float maxPos;
    public float speedAngle;
    public float speedPos;

    public Separator _lowPassSettings;
    /// <summary>
    /// Lerp factors for accelerometer, angle and position smoothing; the angle one is used only
    /// while the pancake is in the pan.
    /// </summary>
    public float accelLowPassConstant;
    public float angleLowPassConstant;
    public float posLowPassConstant;

    /// <summary>
    /// Replaces angleLowPassConstant as the angle smoothing factor while the pancake is airborne.
    /// </summary>
    public float launchAngleLowPassLerpSpeed;
    
    public Separator _smokingAndBurning;    
    /// <summary>
    /// Seconds in the pan before smoke starts and before it burns; burnWaitTime is the delay before
    /// a new pancake after burning.
    /// </summary>
    public float inThePanStartSmokeTime;
    public float inThePanBurnTime;
    public float burnWaitTime;

    public Separator _wind;    
    public float minWindForce;
    public float maxWindForce;
    public float minWindDuration;
    public float maxWindDuration;
    public float minHeightForWind;
    
    public Separator _ceiling;    
    public float stuckWaitTime;
    
    
    public Separator _bonus;
    public int numberOfFlipsForGreatFlip;
    
    [InspectorNote("Scene Object References", NoteColor.green)]
    public bool __referencesInScene;
    public SpriteRenderer bearSprite;
    public SpriteRenderer hatSprite;
    public SpriteRenderer snoutSprite;
    public SpriteRenderer eyesSprite;
    public SpriteRenderer splatFX;
    public SpriteRenderer apronSprite;    
    public Transform panTrans;
    public Transform pancakePos;
    public Transform panSpriteTrans;
    public Transform armSpriteTrans;
    public GameObject flameSystem;
    public SineMove bobLayer;
    public Text flipChallengeText;    
    
    private FlyingPancake currFlyingPancake;
    private PancakeWindControl windCtrl;
    
    [InspectorNote("Prefabs", NoteColor.green)]
    public bool __prefabs;
    public Transform flyingPancakePrefab;
    
    [InspectorNote("Resource References", NoteColor.green)]
    public bool __references;
    public RuntimeAnimatorController HasPancakeController;
    public RuntimeAnimatorController HasBearPancakeController;
    public RuntimeAnimatorController NoPancakeController;
    public RuntimeAnimatorController HasPancakeChromeController;
    public RuntimeAnimatorController HasBearPancakeChromeController;
    public RuntimeAnimatorController NoPancakeChromeController;
    public Sprite[] headUpAnimationSprites;
    public Sprite[] headUpAnimationSprites_Apron;
    
    [InspectorNote("Internal (public)", NoteColor.pink)]
    public bool __internal;
    public bool useChromePan;
    public bool useBearPancake;
    public int challengeID;
    public int currentChallengeGoal;
    public int currentChallengeFlips;
    public bool hasApron;
    /// <summary>
    /// Camera rest position, captured in CorrectTiltAchieved; SetCamera adds all its offsets to
    /// this.
    /// </summary>
    Vector3 camVec;
    private float angle;
    private float pos;
    private int currPancakeFlips;
    /// <summary>
    /// Filtered angle and position that actually drive the pan; launch detection compares
    /// softenedAngle against its previous-frame value.
    /// </summary>
    private float softenedAngle;
    private float softenedPos;
    private float lastFrameAngleSpeed;
    private int points;
    private float gameTimer;
    private int lastPancakeFlips;
    private int perfectCatches;
    /// <summary>
    /// True while a pancake lies in the pan; false while one flies or during a burn/stuck wait.
    /// </summary>
    private bool hasPancake = true;
    /// <summary>
    /// Time meter from 1 (full) down; drains by 1/bomMaxTime per second, so with 13 a full meter
    /// empties in 13 seconds.
    /// </summary>
    private float bomMeter;
    public float bomMaxTime = 13;
    private Vector3 smoothedAccel;
    private float rotateTimer;
    private float inThePanTimer;
    private float lastSoftenedAngle;
    private float lastDist;
    private bool didShowTutorialIntro;
    private bool didShowTutorialBurning;
    private Vector3 flameNeutralPosOffset;
    private Tweener camTweener;
    private float PancakeInAirTimer; //How much time the pancake has been in the air
    private float PancakeInPanTimer; //How much time the pancake has been in the pan
    private Vector3 pancakePosStart;
    private float lastPositionX;
    /// <summary>
    /// Highest per-frame angle drop of the flick in progress; reset when a flick ends.
    /// </summary>
    private float frameAngleSpeedPeak;
    private static System.Action gm;
    
    public override void Awake() {
        base.Awake();
        
        instance = this;
        
        guiCtrl = GetComponent<PancakeGUI>();

        windCtrl = GetComponent<PancakeWindControl>();

        // 0.5 puts both animators at the middle of the PanAngle range before input arrives.
        panSpriteTrans.GetComponent<Animator>().SetFloat("PanAngle", 0.5f);
        armSpriteTrans.GetComponent<Animator>().SetFloat("PanAngle", 0.5f);
        SetPancakeAnimationController();

        smoothedAccel = Input.acceleration;
        bomMeter = 1;
        perfectCatches = 0;
        challengeID = 0;
        // The cast truncates, so a curve value of 3.7 gives a goal of 3.
        currentChallengeGoal = (int)challengeFlipsPerWave.Evaluate(challengeID);
        currentChallengeFlips = 0;
        // Saved before SetPanSprite starts adding height offsets, which are always applied to this
        // neutral position.
        flameNeutralPosOffset = flameSystem.transform.localPosition;
        ((PancakeGUI)guiCtrl).InitFlipsChallengeCounter(currentChallengeFlips, currentChallengeGoal);
        AchievementsManager.NewSession();
        flameSystem.SetActive(false);
       
    }

    void Start() {
        SetPancakeAnimationController();
        //Save for later
        pancakePosStart = pancakePos.position;
        UpdateHeadUpAnimation();
    }

    void Update() {
        // The gates run in order: not running, tilt not yet correct, intro tutorial (once, ending
        // the frame), countdown. Only after all of them does play advance.
        Screen.orientation = ScreenOrientation.Portrait;
        if (!gameStarted || gamePaused || gameEnded)
        {
            return;
        }
        
        if(!correctTiltAchieved) return;
        
        if(ShowTutorial && !didShowTutorialIntro) {
            TutorialController.Instance.StartTutorial(0, 4);
            didShowTutorialIntro = true;
            return;
        }
        
        if(!gameCountdownOver) {
            CountdownToStart();
            return;
        }
        
        gameTimer += Time.deltaTime;

        bomMeter -= Time.deltaTime * 1 / bomMaxTime;
        // The game ends only when the meter is empty while a pancake is in the pan; an airborne
        // pancake keeps play going.
        if (hasPancake && bomMeter < 0) {
            bobLayer.on = false;
            GameEnded(points, perfectCatches);
            return;
        }
        ((PancakeGUI)guiCtrl).UpdateProgressBar(bomMeter);
        // Order matters: input is read and filtered before CheckAngleSpeedForLaunch compares the
        // new softened angle with last frame's.
        PancakeBurnCheck();
        PlayerInput();
        LowPassFilter();        
        CheckAngleSpeedForLaunch();        
        DisplayPancakeFlips();        
        SetPanSprite();
        SetCamera();
        UpdateHeadUpAnimation();
        
        // Keys launch directly with fixed speeds from 3.45 (key 7) up to 13.8 (key 8), in steps of
        // 1.15.
        if (Input.GetKeyUp(KeyCode.Alpha0) && hasPancake) LaunchPancake(11.5f);
        if (Input.GetKeyUp(KeyCode.Alpha1) && hasPancake) LaunchPancake(10.35f);
        if (Input.GetKeyUp(KeyCode.Alpha2) && hasPancake) LaunchPancake(9.2f);
        if (Input.GetKeyUp(KeyCode.Alpha3) && hasPancake) LaunchPancake(8.05f);
        if (Input.GetKeyUp(KeyCode.Alpha4) && hasPancake) LaunchPancake(6.9f);
        if (Input.GetKeyUp(KeyCode.Alpha5) && hasPancake) LaunchPancake(5.75f);
        if (Input.GetKeyUp(KeyCode.Alpha6) && hasPancake) LaunchPancake(4.6f);
        if (Input.GetKeyUp(KeyCode.Alpha7) && hasPancake) LaunchPancake(3.45f);
        if (Input.GetKeyUp(KeyCode.Alpha8) && hasPancake) LaunchPancake(13.8f);
        if (Input.GetKeyUp(KeyCode.Alpha9) && hasPancake) LaunchPancake(12.65f);

        // These timers feed the 0.3 s launch guard and the 0.35 s pan animation cap.
        if (hasPancake) {
            PancakeInAirTimer = 0;
            PancakeInPanTimer += Time.deltaTime;
        }
        else {
            PancakeInAirTimer += Time.deltaTime;
            PancakeInPanTimer = 0;
        }
        
        // Stored last so the next frame's flip and flick checks compare against this frame.
        lastPancakeFlips = currPancakeFlips;        
        lastSoftenedAngle = softenedAngle;
        lastPositionX = panTrans.position.x;
    }  
    

    public override void CorrectTiltAchieved() {
        Screen.orientation = ScreenOrientation.Portrait;
        
        // Also hands over a fresh pancake and drops any flying one, so play starts from the pan.
        camVec = Camera.main.transform.localPosition;
        currFlyingPancake = null;
        hasPancake = true;
        correctTiltAchieved = true; 
    }
    
    public override void ShowTiltEnforceMessage(bool on, string msg) {
        guiCtrl.SpawnFlashingMessage(on, msg);
    }

    private void PancakeBurnCheck() {
        // inThePanTimer only grows while the pancake is in the pan; launching, catching and
        // burning reset it.
        if (hasPancake) {
            inThePanTimer += Time.deltaTime;
        
            if (inThePanTimer > inThePanStartSmokeTime) {
                if(ShowTutorial && !didShowTutorialBurning) {
                    TutorialController.Instance.TutorialTimers.Add(Timer.DelayedExecute(() => {
                        TutorialController.Instance.StartTutorial(5, -1);
                    }, 1, false));
                    didShowTutorialBurning = true;
                }
                EnablePanSmoke(true);
                // panSmoking makes the flip warning flash once per smoking episode;
                // EnablePanSmoke(false) clears it.
                if(!panSmoking) {
                    panSmoking = true;
                    guiCtrl.SpawnFlashingMessage(true, LanguageManager.Instance.GetTextValue("Ingame.FlashingMessage.Pancake.PancakeFlip")+"!");
                }
            }
            if (inThePanTimer > inThePanBurnTime) {
                BurnPancake();
            }
        }
    }

    //Count the flips in the air. 
    private void DisplayPancakeFlips() {
        if (currFlyingPancake != null) {
            currPancakeFlips = currFlyingPancake.GetNrFlips();
        }
        // Fires only on frames where the pancake's flip count rose; the sound index is clamped, so
        // a 10th flip plays InAir8.
        if (currPancakeFlips > lastPancakeFlips) {
            AchievementsManager.PancakeFlipped();
            ((PancakeGUI)guiCtrl).UpdateInTheAirFlipsMessage(true, currentChallengeFlips, currentChallengeGoal, currPancakeFlips);
            audioCtrl.PlayOneShot("InAir" + Mathf.Clamp(currPancakeFlips, 1, 8));
        }
    }

    private void SetPanSprite() {
        //Pos
        panTrans.position = new Vector3(softenedPos, panTrans.position.y, panTrans.position.z);
        //Angle
        float panAngleFloat = 1 - ((softenedAngle - minAngle) / Mathf.Abs(minAngle - maxAngle));

        // After 0.35 s in the air the pan animation is held at 0.5 or below.
        if( !hasPancake && PancakeInAirTimer > 0.35f ) {
            panAngleFloat = Mathf.Min( panAngleFloat, 0.5f );
        }
        panSpriteTrans.GetComponent<Animator>().SetFloat("PanAngle", panAngleFloat);
        armSpriteTrans.GetComponent<Animator>().SetFloat("PanAngle", panAngleFloat);
        SetPancakeAnimationController();


        // Picks a flame height for each fifth of the animation range; e.g. 0.7 falls under 0.875
        // and raises the flames by 0.8.
        float newFlameOffset = 0f;
        if (panAngleFloat < 0.125f)
        {
            newFlameOffset = 0.35f;
        }
        else if (panAngleFloat < 0.375f)
        {
            newFlameOffset = 0.4f;
        }
        else if (panAngleFloat < 0.625f)
        {
            newFlameOffset = 0.5f;
        }
        else if (panAngleFloat < 0.875f)
        {
            newFlameOffset = 0.8f;
        }
        else
        {
            newFlameOffset = 1.3f;
        }

        Vector3 flamePosition = flameNeutralPosOffset;
        flamePosition.y += newFlameOffset;
        flameSystem.transform.localPosition = flamePosition;

        //Bob when the position changes
        if (Mathf.Abs(panTrans.position.x - lastPositionX) < 0.01f) {
            bobLayer.on = false;
        }
        else {
            bobLayer.on = true;
        }
    }
    private bool panSmoking = false;
    private void EnablePanSmoke(bool on) {
        // Smoke is the flame system shown at 0.3 scale; BurnPancake later tweens it to full size.
        if(on) {
            flameSystem.SetActive(true);
            flameSystem.transform.localScale = Vector3.one * 0.3f;
            audioCtrl.Play("BurnStarting",false, 1, true, 1);
        }
        else {
            panSmoking = false;
            audioCtrl.FadeOutClip("BurnStarting", 0.1f, false);
        }
    }    

    private void BurnPancake() {
        // No flying pancake is spawned, so the pan stays empty for burnWaitTime. Setting the meter
        // to 0 means it is already below zero when PancakeWait returns the pancake, so the next
        // Update ends the game unless a catch refills it first.
        hasPancake = false;
        inThePanTimer = 0;
        audioCtrl.Play("Burn", false, 1, true, 1);
        flameSystem.SetActive(true);
        HOTween.To(flameSystem.transform, .3f, "localScale", Vector3.one);
        SetPancakeAnimationController();
        bomMeter = 0;
        guiCtrl.UpdateProgressBar(bomMeter);
        StartCoroutine(PancakeWait(burnWaitTime));
    }

    private void PlayerInput() {
        if (SystemInfo.supportsAccelerometer) {
            //Smooth out the acceleration
            smoothedAccel = Vector3.Lerp(smoothedAccel, Input.acceleration, accelLowPassConstant * (Time.deltaTime * 60F));            
            // Tilt maps 90 degrees per unit of gravity: y = -0.5 gives -45 before clamping.
            angle = Mathf.Clamp(smoothedAccel.y * 90, minAngle, maxAngle);
            pos = Mathf.Clamp(smoothedAccel.x * speedPos, -maxPos, maxPos);

        } else {
            //The Bear follows the mousecursor all the time
            angle = Mathf.Clamp((Input.mousePosition.y - (Screen.height / 2)) / Screen.height * speedAngle, minAngle, maxAngle);

            if (Input.GetMouseButton(0)) {
                pos = (Camera.main.ScreenToViewportPoint(Input.mousePosition).x - 0.5f) * speedPos;
            }
            pos = Mathf.Clamp(pos, -maxPos, maxPos);


        }
    }

    void CheckAngleSpeedForLaunch() {
        if (hasPancake == false) return;
        
        // Positive when the softened angle is falling, i.e. the pan is flicking.
        float frameAngleSpeed = (lastSoftenedAngle - softenedAngle);
        float deltaAngleSpeed = frameAngleSpeed - lastFrameAngleSpeed;
        float rotateTimer = 0f;
        if (frameAngleSpeed > 0) {
            if (frameAngleSpeed > frameAngleSpeedPeak) {
                frameAngleSpeedPeak = frameAngleSpeed;
            }
            // The flick counts as ongoing while it speeds up or stays above 66% of its peak. Once
            // it slows below that, it has ended and may launch; the peak resets either way.
            if (deltaAngleSpeed > 0 || frameAngleSpeed > frameAngleSpeedPeak * 0.66f) {
                rotateTimer += Time.deltaTime;
            }
            else {
                // The pancake must have rested 0.3 s; e.g. with peak 4, forceMultiplier 2 and
                // forceMinimumAdd 3, launch speed is 11.
                if (frameAngleSpeed > minFrameAngleHeight && PancakeInPanTimer > 0.3f) {
                    LaunchPancake(frameAngleSpeedPeak * forceMultiplier + forceMinimumAdd);
                }
                frameAngleSpeedPeak = 0;
                rotateTimer = 0;
            }
        }
        lastFrameAngleSpeed = frameAngleSpeed;
    }
    void LaunchPancake(float launchSpeed) {
        // Stops any running camera tween so SetCamera's lerp alone moves the camera toward the new
        // pancake.
        if(camTweener != null) camTweener.Kill();
        camTweener = null;
        Vector3 launchPos = pancakePos.position;
        launchPos.z = -0.5f;
        //We need to spawn the pancake higher otherwise it will collide with the pancake stuck colliders
        launchPos.y += 0.05f;
        currFlyingPancake = ((Transform)Instantiate(flyingPancakePrefab, launchPos, flyingPancakePrefab.rotation)).GetComponentInChildren<FlyingPancake>();        
        
        Vector3 forceToApply = Vector3.up * launchSpeed * launchForceStaticMultiplier;
        // Sideways force is a random magnitude from the min/max range times
        // RandomExtension.sign(), then scaled by launch speed and the wave curve at challengeID.
        float randomXForce = RandomExtension.sign()*UnityEngine.Random.Range(minRandomLaunchForceX, maxRandomLaunchForceX);
        forceToApply.x = randomXForce*(launchSpeed * launchXForceMultiplierPerWave.Evaluate(challengeID) * launchXForceMultiplierPerWaveScale);
        currFlyingPancake.Init(maxPos*0.90f, windCtrl);
        currFlyingPancake.GetComponent<Rigidbody>().AddForce(forceToApply, ForceMode.Impulse);
        // Spin grows with the square of the launch speed: a speed of 10 gives torque 10 before the
        // static multiplier.
        float torque = (Mathf.Pow(launchSpeed, 2) / 10);
        currFlyingPancake.GetComponent<Rigidbody>().AddTorque(Vector3.right * torque* launchTorqueStaticMultiplier, ForceMode.Impulse);
        // Clears all in-pan state so burning and smoke start over on the next catch.
        hasPancake = false;
        inThePanTimer = 0;
        guiCtrl.SpawnFlashingMessage(false, string.Empty);
        EnablePanSmoke(false);
        flameSystem.SetActive(false);
        
    }

    public void CatchPancake(Vector3 pancakePos) {
        

        // When the goal is met, leftover flips are not carried over. With goal 3 and 2 done, a
        // 4-flip catch makes 6, which advances the challenge and resets the counter to 0.
        currentChallengeFlips += currPancakeFlips;

        if(currentChallengeFlips >= currentChallengeGoal) {
            challengeID += 1;
            currentChallengeGoal = (int)challengeFlipsPerWave.Evaluate(challengeID);
            currentChallengeFlips = 0;
            // Completing a challenge refills the time meter.
            bomMeter = 1;

            //Make the challenge flash
            ((PancakeGUI)guiCtrl).FlashFlipsChallengeCounter(currentChallengeFlips, currentChallengeGoal);

            //Also make the pancake center seek shorter	
            centerMagnet = Mathf.Clamp(centerMagnet - 0.1f, 0.1f, 1f);
        }

        // Points are flips times pointsPerFlip, so a zero-flip catch scores nothing.
        points += currPancakeFlips * pointsPerFlip;
        guiCtrl.UpdateScore(points);

        if (currPancakeFlips >= numberOfFlipsForGreatFlip) {
            guiCtrl.SpawnBonusMessage(PancakesHelper.MakeGreatFlipMessage());
            SystemAudioController.Instance.PlayOneShot("BonusAction");
            perfectCatches++;
            AchievementsManager.PancakeGreatCatch();
        }
        // Integer Random.Range excludes the upper bound, so this picks PancakeCatch1 or
        // PancakeCatch2.
        audioCtrl.Play("PancakeCatch" + UnityEngine.Random.Range(1, 3), false, 1, true, 1);
        hasPancake = true;
        windCtrl.Disable();
        currPancakeFlips = 0;
        inThePanTimer = 0;
        StartCoroutine("TriggerPancakeAnimator");
    }

    IEnumerator TriggerPancakeAnimator() {
        splatFX.enabled = true;
        // Resumes after this frame's Update, which has already switched the pan to its
        // with-pancake controller, so the trigger reaches that controller.
        yield return new WaitForEndOfFrame();
        panSpriteTrans.GetComponent<Animator>().SetTrigger("PancakeCatchTrigger");
        armSpriteTrans.GetComponent<Animator>().SetTrigger("PancakeCatchTrigger");
        yield return new WaitForSeconds(0.2f);
        splatFX.enabled = false;
    }

    private void SetCamera() {
        float newCamPosX = camVec.x;
        float newCamPosY = camVec.y;
        float newCamPosZ = camVec.z;
        if (currFlyingPancake != null) {
            // The camera follows 60% of the pancake's sideways offset. It rises by 0.45 and pulls
            // back by 1.5 of the pancake's height above the start, only when that is positive;
            // e.g. 2 units up gives y +0.9 and z -3.
            newCamPosX += ((currFlyingPancake.transform.position.x - pancakePosStart.x) * 0.6f);
            float camYOffset = (currFlyingPancake.transform.position.y - pancakePosStart.y) * 0.45f;
            if (camYOffset > 0) {
                newCamPosY += camYOffset;
            }

            float camZOffset = (currFlyingPancake.transform.position.y - pancakePosStart.y) * -1.5f;

            if (camZOffset < 0) {
                newCamPosZ += camZOffset;
            }

        }
        else {
            newCamPosX += panTrans.position.x;
        }

        // Eases 7% of the way per 60 fps frame toward the target.
        Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, new Vector3(newCamPosX, newCamPosY, newCamPosZ), 0.07f * (Time.deltaTime * 60F));
    }

    //We're putting on the hat and the apron too
    private void UpdateHeadUpAnimation() {
        if(hasApron) {
            // Hat and apron are only switched on here, never off.
            hatSprite.enabled = true;
            apronSprite.enabled = true;
        }

        float puff = 0;
        if (currFlyingPancake != null) {
            // puff is 0.3 of the pancake's height above the start; e.g. 1.5 units gives 0.45,
            // which selects sprite 1. Each array needs at least 4 entries.
            puff = (currFlyingPancake.transform.position.y - pancakePosStart.y)*0.3f;
        }
                
        if (puff < 0.1f) {
            if(hasApron) {
                hatSprite.sprite = headUpAnimationSprites_Apron[3];
                bearSprite.sprite = headUpAnimationSprites[3];
            }
            else {
                bearSprite.sprite = headUpAnimationSprites[3];
            }
            // The eyes layer shows only in the lowest band, with the pancake near or below the
            // start.
            eyesSprite.enabled = true;
        }
        else if (puff < 0.3f) {
            if(hasApron) {
                hatSprite.sprite = headUpAnimationSprites_Apron[0];
                bearSprite.sprite = headUpAnimationSprites[0];
            }
            else {
                bearSprite.sprite = headUpAnimationSprites[0];
            }
            eyesSprite.enabled = false;
        }
        else if (puff < 0.6f) {
            if(hasApron) {
                hatSprite.sprite = headUpAnimationSprites_Apron[1];
                bearSprite.sprite = headUpAnimationSprites[1];
            }
            else {
                bearSprite.sprite = headUpAnimationSprites[1];
            }
            eyesSprite.enabled = false;
        }
        else {
            if(hasApron) {
                hatSprite.sprite = headUpAnimationSprites_Apron[2];
                bearSprite.sprite = headUpAnimationSprites[2];
            }
            else {
                bearSprite.sprite = headUpAnimationSprites[2];
            }
            eyesSprite.enabled = false;
        }
    }

    private void LowPassFilter() {
        if (hasPancake)
        {
            // Lerp without deltaTime, so smoothing strength depends on frame rate.
            softenedAngle = Mathf.Lerp(softenedAngle, angle, angleLowPassConstant);
        }
        else
        {
            softenedAngle = Mathf.Lerp(softenedAngle, angle, launchAngleLowPassLerpSpeed);
        }
        softenedPos = Mathf.Lerp(softenedPos, pos, posLowPassConstant);
    }


    // catch Pancake if it hits the ceiling
    public void PancakeStuck() {
        // Called by PancakeCollider. The stuck pancake's flips are not added to the challenge; the
        // counter just shows the banked total.
        windCtrl.Disable();
        audioCtrl.Play("PancakeStuck", false, 1, true, 1);
        StartCoroutine(PancakeWait(stuckWaitTime));
        ((PancakeGUI)guiCtrl).UpdateInTheAirFlipsMessage(false, currentChallengeFlips, currentChallengeGoal, 0);
    }

    IEnumerator PancakeWait(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        // Shared end of the burn and stuck waits: clearing the flying pancake returns the camera
        // and head to the pan, and a new pancake appears.
        currFlyingPancake = null;
        hasPancake = true;
        flameSystem.SetActive(false);
    }

    private void SetPancakeAnimationController() {
        // Picks one of six controllers by pan style and pancake state; the bear choice only
        // matters while a pancake is in the pan.
        if (useChromePan) {
            if (hasPancake) {
                if (useBearPancake) {
                    panSpriteTrans.GetComponent<Animator>().runtimeAnimatorController = HasBearPancakeChromeController;
                }
                else
                {
                    panSpriteTrans.GetComponent<Animator>().runtimeAnimatorController = HasPancakeChromeController;
                }
            }
            else {
                panSpriteTrans.GetComponent<Animator>().runtimeAnimatorController = NoPancakeChromeController;
            }
        }
        else {
            if (hasPancake) {
                if (useBearPancake) {
                    panSpriteTrans.GetComponent<Animator>().runtimeAnimatorController = HasBearPancakeController;
                }
                else {
                    panSpriteTrans.GetComponent<Animator>().runtimeAnimatorController = HasPancakeController;
                }
            }
            else {
                panSpriteTrans.GetComponent<Animator>().runtimeAnimatorController = NoPancakeController;
            }
        }

    }

    void OnDrawGizmos() {
        // Draws the ±maxPos pan limits in the editor.
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(new Vector3(-maxPos, -10), new Vector3(-maxPos, 10));
        Gizmos.DrawLine(new Vector3(maxPos, -10), new Vector3(maxPos, 10));
    }
}
