using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using SmartLocalization;
using GlitchTouches;

public class PurakuriController : MiniGameControl
{
    public static PurakuriController Instance ;

    [InspectorNote("Settings", NoteColor.yellow)]

    /// <summary>
    /// If true, all the settings above will overwrite the wardrobe settings.
    /// </summary>
    public bool __settingsLaunching = false ;

    public Separator _DifficultyProgression ;
    public float minLevelBeforeDuplicates ;

    public Separator _time ;
    public float bomMaxTime ; //between 1 and 12
    public float bomTimePerSticker ;
    public float dropAreaCooldown = 0f ;
    public float dropAreaTime ;

    public Separator _points ;
    public float finishedChallengedSelfieIncreasePerSticker = 1f ;
    public float pointsPerStickerMultiplier = 1.0f ;
    public float pointsPerPhotoMultiplier = 1.0f ;

    public Separator _Bearpaw_rip ;
    public float initialBearPawCooldown ;
    public float bearPawCooldownMax ;
    public float bearPawCooldownMin ;
    public float challengeHasPawChance ;              //the chance that a paw will appear at this challenge
    public float challengeHasPawChanceIncr = 0.2f ;   //increase this number when there are no paws shown
    public float minChallengeIDForPaw = 2 ;           //before this number, no paws are shown

    public Separator _other ;
    public float UpperBorder ;                  //The borders for swipe collision calculations above, otherwise shake forever is the result. e.g.
    public float LowerBorder ;
    public Rect StickerFieldRect ;

    [InspectorNote("Scene Object References", NoteColor.green)]

    public bool __referencesInScene = false ;

    public List<StickerDef> stickerDefs;
    public List<StickerDef> inUseStickers = new List<StickerDef>();
    public List<StickerDef> availableStickers = new List<StickerDef>();
    public List<StickerDef> excessStickers = new List<StickerDef>();

    public ParticleSystem sparkles;

    public GameObject phone;
    public Transform phoneGroup;

    [InspectorNote("Prefabs", NoteColor.green)]

    public bool __prefabs = false ;

    /// <summary>
    /// Prefab containing all graphical objects of a single sticker.
    /// </summary>
    public GameObject StickerPrefab;

    /// <summary>
    /// Prefabs for Image renderers.
    /// </summary>
    public List<GameObject> StickerImagePrefabs;

    public GameObject dropStickerPrefab ;
    public Transform myStickerPrefab ;
    public GameObject BearpawPrefab;

	public GameObject particlesPrefab ;


	[InspectorNote("Resource References", NoteColor.green)]

    public bool __references = false ;



    [InspectorNote("Internal (public)", NoteColor.pink)]

    public bool __internal = false ;
    public bool firstTimeShowingDisturbingPaw = false ;    //flag for the disturbing paw, don't touch.
    public bool firstTimeRemovingDisturbingPaw = false ;   //flag for the disturbing paw, don't touch.

    private bool firstTimeSeeingGame = true ;
    private bool showShakeMessage = false ;

    private SpriteRenderer Flash ;
    private Transform Frame ;

    //the currently swiped sticker
    private Dictionary<int, Sticker> stickerTouchDictionary;

    //the container objects that hold the bounds and the stickers
    private GameObject stickerFolder;

	private List<PurakuriFace> possibleFaces ;

    private int points;          //the points
    private float counter;       //a counter for a period of snapshot state
	private int sortingOrderIncrement = 0 ; //Needed for dragging the stickers into a preferred order first -> bottom, last -> top

	private List<Sticker> inPosStickers = new List<Sticker>();

	private float delayedTimerStart = -100f ;

	private int lastLevelDropTargetCount = 0 ; // save the last count of dropTargets, for achievement info

    //the different states
    private System.Action state;

    private int challengeID = 0;         //between 0 and 1
    private float nextChallengeTimer;    //after a challenge is done, this is the time the "success" animation is being played
    private float bomMeter;              //0 to 1, is a countdown that resets to 1 after each successful challenge and spawns snapshot mode after reaching 0
    private int inTheZones = 0;          //amount of photos taken while the bomMeter has more than half its bar

    private bool firstChallengeSpawned = false;
    private bool firstStickersSpawned = false;

    private int currentFace = 0;

    private bool readyToLeave = false;

    public override void Awake()
    {
        base.Awake() ;
        Instance = this ;
        stickerTouchDictionary = new Dictionary<int, Sticker>();
        guiCtrl = FindObjectOfType<PurakuriTimeAndScoreManager>();
        firstTimeShowingDisturbingPaw = true;
        firstTimeRemovingDisturbingPaw = true;
        AchievementsManager.NewSession();   // for detecting combo achievements!

        //set paw
        challengeHasPawChance = challengeHasPawChanceIncr ;
    }

	/// <summary>
	/// Use this for initialization
	/// </summary>
	private void Start()
	{
        // Every def starts in the excess pool; availableStickers and inUseStickers fill from it.
        foreach(StickerDef def in stickerDefs)
        {
            excessStickers.Add(def);
        }

        //Initialize the boundlines on the camera
        InitializeBounds();

		//start the shake listener thingy
		AccelerometerSpikeDetector spikeDetector = (AccelerometerSpikeDetector)GameObject.FindObjectOfType(typeof(AccelerometerSpikeDetector));

		Flash = GameObject.Find("Flash").GetComponent<SpriteRenderer>();
		Frame = GameObject.Find("Frame").transform;
		possibleFaces = new List<PurakuriFace>();

		//initalize faces
		bool firstFace = true;
		foreach(Transform face in GameObject.Find("Faces").transform)
		{
			// Faces inactive at start are never added to possibleFaces and never cycled.
			if(face.gameObject.activeSelf)//only faces active in hierarchy are used
			{
				possibleFaces.Add(face.GetComponent<PurakuriFace>());
				face.gameObject.SetActive(firstFace);//only the first one stays visible
				firstFace = false;
			}
		}

		//Subscribe to the actions that are called on spike
		spikeDetector.OnSpikeX += ShakeX;
		spikeDetector.OnSpikeY += ShakeY;

        ///INITALIZE STUFF
        SetSnapshopState();
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {

        // No state runs before the start, while paused or after the end, so counters and the meter
        // freeze.
        if (!gameStarted || gamePaused || gameEnded)
            return;

        //Update the current state
        if (state != null)
            state();

    }

    #region States
    void SetSnapshopState()
    {
        // This resets the run: all stickers are destroyed, and points, challengeID and the meter
        // start over.
        state = SnapshotState;
        Frame.gameObject.SetActive(false);

        //Destroy all the stickers
        foreach(Sticker item in FindObjectsOfType<Sticker>())
        {
            Destroy(item.gameObject);
        }

        //reset time and score
        points = 0;
        counter = 0f;
        challengeID = 0;
        bomMeter = 1f;
        guiCtrl.UpdateProgressBar(bomMeter);
    }

    /// <summary>
    /// Snapshot state is when the face chnages between 4 in 1
    /// </summary>
    void SnapshotState()
    {
        // The first snapshot frame only starts the tutorial; face cycling begins on the next
        // frame.
        if (firstTimeSeeingGame)
        {
            //show the photo booth inital tutorial the first time
            if(ShowTutorial) {
                TutorialController.Instance.StartTutorial(0,1);
            }
            firstTimeSeeingGame = false;
            return;
        }

	    // counter starts at 0 from SetSnapshopState, so the face switches on the first tick and
	    // then once per second, wrapping back to the first face.
	    counter-=Time.deltaTime;
		if(counter<=0f)
		{
			counter = 1f;
			currentFace++;
			if(currentFace >= possibleFaces.Count)
			{
				currentFace = 0;
			}

			//disable all faces
            foreach(PurakuriFace item in possibleFaces)
            {
                item.gameObject.SetActive(false);
            }
			possibleFaces[currentFace].gameObject.SetActive(true);
		}
    }

    void SetAnimateFaceIntoPhotoState()
    {
        state = AnimateFaceIntoPhotoState;

        counter = 0f;

        //HIDE STUFF
        Flash.color = Color.white.SetA(0f);
        HOTween.To(Flash, 0.2f, new TweenParms()
            .Prop("color", Color.white.SetA(1f))
            .Ease(EaseType.EaseOutQuad));

        Frame.gameObject.SetActive(true);
        Frame.FindChild("face").GetComponent<SpriteRenderer>().sprite = possibleFaces[currentFace].GetComponent<SpriteRenderer>().sprite;

        Frame.rotation = Quaternion.Euler(0, 0, 8);
        Frame.localScale = Vector3.one;
        HOTween.To(Frame, 0.8f, new TweenParms()
            .Prop("localScale", Frame.localScale * 1.15f)
            .Prop("rotation", Quaternion.Euler(0, 0, 0))
            .Ease(EaseType.EaseOutCirc)
            .Delay(0.5f));

        Vector3 endPos = Frame.position;
        Frame.position += Vector3.up * 6;
        HOTween.To(Frame, 0.7f, new TweenParms()
            .Prop("position", endPos)
            .Ease(EaseType.EaseOutBounce)
            .Delay(0.5f));

        Timer.DelayedExecute(() =>
        {
            //Move the phone down vertically and rotate slightly
            HOTween.To(phoneGroup, 0.7f, new TweenParms()
            .Prop("position", phoneGroup.position + Vector3.down * 10)
            .Prop("rotation", Quaternion.Euler(0, 0, -60))
            .OnComplete(() =>
            {
                phoneGroup.gameObject.SetActive(false);
            }));

            guiCtrl.HideInfo();

            //hides the faces
            foreach (PurakuriFace item in possibleFaces)
            {
                item.gameObject.SetActive(false);
            }

        }, 0.05f);
        //Play shutter
        audioCtrl.Play("Snapshot");
    }

    void AnimateFaceIntoPhotoState()
    {
        counter+=Time.deltaTime;
        // 1.3 s is the 0.5 s delay plus the 0.8 s scale and rotation tween on the frame.
        if(counter >= 1.3f)
        {
            SetPlayState();
        }
    }

    void SetPlayState()
    {
        state = PlayState;
        counter = 0f;

		// The very first challenge is spawned by PlayState during the countdown; later entries
		// spawn here with no extra delay. The -100 written first is always overwritten by the
		// returned delay.
		if(firstChallengeSpawned)
		{
			//Initialize challenge after time
			delayedTimerStart = -100f;
			delayedTimerStart = InitializeChallenge(0f);
		}

        guiCtrl.HideInfo();
    }

    void PlayState()
    {
		if(!gameCountdownOver)
		{
			if(!firstChallengeSpawned)
			{
				// This runs only on the first PlayState frame, because firstChallengeSpawned is
				// set below whether or not the countdown is over. The extra 0.3 s goes only to the
				// drop targets.
				float challengeDelay = InitializeChallenge(0.3f);

				Timer.DelayedExecute(()=>
				{
					firstStickersSpawned = true;
					//show the photo booth inital tutorial the first time
					if(ShowTutorial) {
                    	TutorialController.Instance.StartTutorial(1,1);
						showShakeMessage = true;
					}
				},challengeDelay);

				delayedTimerStart = challengeDelay;
			}

			// CountdownToStart is polled only once the first stickers' delay has passed.
			if(firstStickersSpawned)
			{
				bool canStart = CountdownToStart();
				if(!canStart)
				{
					return;
				}
			}
			firstChallengeSpawned = true;
			return;//return here
		}
		else
		{
			//show shake stuff message
			if(showShakeMessage)
			{
				if(ShowTutorial) {
                    TutorialController.Instance.StartTutorial(3,-1);
				}
				// Clearing the flag makes the shake tutorial start once. That frame skips the
				// meter and touch handling.
				showShakeMessage = false;
				return;
			}
		}
        //Update the progress bar display and the amount
		if(delayedTimerStart > 0f)
		{
			// delayedTimerStart holds the meter still. While it is positive it counts down the
			// sticker spawn delay. Once it falls to zero or just below (above -1), the meter
			// drains. The initial -100 keeps the meter full until a challenge has set a delay.
			delayedTimerStart-=Time.deltaTime;
		}
		else if(delayedTimerStart > -1f)
		{
        	// The bar drains at 1/bomMaxTime per second, so a full bar lasts bomMaxTime seconds;
        	// with bomMaxTime 10 it loses 0.1 each second. bomMaxTime must not be zero.
        	bomMeter -= Time.deltaTime/bomMaxTime;
		}
        
        // Only a negative meter ends the game; exactly 0 still plays.
        if(bomMeter < 0f)
        {
            SetGameoverState();
            return;
        }

        guiCtrl.UpdateProgressBar(bomMeter);

        foreach (GlitchTouch touch in InputHelper.GetTouches())
        {
            Sticker itemDragged;
            switch (touch.phase)
            {
                case TouchPhase.Began:

                    // One linecast covers both the Sticker and Bearpaw layers. The frontmost hit
                    // is then tested for a Sticker and for a DisturbingPaw.
                    RaycastHit2D hit = Physics2DExtension.LinecastFrontmost(Camera.main.ScreenToWorldPoint(touch.position),1 << LayerMask.NameToLayer("Sticker") | 1 << LayerMask.NameToLayer("Bearpaw"));
                    if (hit.collider != null && hit.transform != null)  {
                        itemDragged = hit.transform.GetComponent<Sticker>();
                        if (itemDragged != null) {
                            //Register touch
                            itemDragged.StartTouch(touch);

                            //Store the combination of item and touch in a dictionary
                            if (stickerTouchDictionary.ContainsKey(touch.fingerId))
                            {
                                stickerTouchDictionary.Remove(touch.fingerId);
                            }
                            // Dictionary.Add throws on an existing key, hence the removal above.
                            // Each finger maps to at most one sticker.
                            stickerTouchDictionary.Add(touch.fingerId, itemDragged);

                            //Reset draw order to highest
                            sortingOrderIncrement++;
				            // Pre-increment puts the grabbed sticker above every order handed out
				            // so far, spawn orders included.
				            itemDragged.GetComponentInChildren<SpriteRenderer>().sortingOrder = sortingOrderIncrement;
                        }
                        DisturbingPaw paw = hit.transform.GetComponent<DisturbingPaw>();
                        if(paw != null)
                        {
                            paw.Hide(true);
                        }
                    }
                    break;

                //Case: Touch Failed Or Touch Ended
                case TouchPhase.Canceled:
                case TouchPhase.Ended:
                    // The Remove below runs for every ended finger, including ones that hit
                    // nothing. Removing an absent key does nothing.
                    if (stickerTouchDictionary.ContainsKey(touch.fingerId))
                    {
                        //Get sticker
                        itemDragged = stickerTouchDictionary[touch.fingerId];

                        //Register touch
                        itemDragged.EndTouch(touch);

                        if (!itemDragged.locked)
                        {
                        	audioCtrl.Play("Shuffle"+Random.Range(1,7));
                        }
                    }
                    //Remove Touch
                    stickerTouchDictionary.Remove(touch.fingerId);
                    break;

                //Case: Touch Stationary Or Touch Moved
                case TouchPhase.Moved:
                case TouchPhase.Stationary:

                    if (stickerTouchDictionary.ContainsKey(touch.fingerId))
                    {
                        //Get sticker
                        itemDragged = stickerTouchDictionary[touch.fingerId];

                        //Register touch
                        itemDragged.MoveTouch(touch);
                    }

                    break;
            }
        }
    }

    void SetNextChallengeState()
    {
        state = NextChallengeState;
        // Fingers still held from the finished challenge no longer reach a sticker; their Moved
        // and Ended phases are ignored.
        stickerTouchDictionary.Clear();
        nextChallengeTimer = 1.2f;
    }

    void NextChallengeState()
    {
        nextChallengeTimer-=Time.deltaTime;

        // This runs once per challenge at the 0.6 s mark, since the list is cleared right after. A
        // sticker joins inPosStickers only when its 0.4 s snap tween ends, which falls before this
        // mark even for the last one.
        if(nextChallengeTimer<0.6f && inPosStickers.Count > 0)
		{
			//throw the placed stickers off and destroy them after a time
			foreach(Sticker item in inPosStickers)
			{
				item.GetComponent<Collider2D>().enabled = true;
				item.GetComponent<Rigidbody2D>().isKinematic = false;
	           	item.GetComponent<Rigidbody2D>().AddForce(Vector2.right * Random.Range(-35000,35000));
	          	// Negative gravity sends the stickers upward off screen, and each is destroyed one
	          	// second later.
	          	item.GetComponent<Rigidbody2D>().gravityScale = -10;
	          	item.thrownOff = true;
	            item.gameObject.layer = 16;
	            Destroy(item.gameObject,1f);
	        }
	        inPosStickers.Clear();

	        audioCtrl.Play("PhotoCompleted");

	        sparkles.Play();
		}

        if (nextChallengeTimer < 0f)
            SetPlayState();
    }

    void SetGameoverState()
    {

        state = GameOverState;
		float delay = 0f;

		//hide all targets
		foreach(DropTarget item in FindObjectsOfType<DropTarget>())
		{
			// This per-iteration local gives each delayed lambda its own target, which older C#
			// foreach capture rules would otherwise share.
			DropTarget target = item;
			HOTween.To(target.transform,0.5f,new TweenParms()
				.Prop("localScale", Vector3.zero)
				.Ease(EaseType.EaseInElastic));

			Timer.DelayedExecute(()=>
			{
				// The target may already be gone by now, which Unity's null comparison reports.
				if(target!=null)
				{
					Destroy(target.gameObject);
				}
			},0.5f+delay);

			// The delay keeps growing through the sticker loop below. With 3 targets and 5
			// stickers, stickers fall at 0.03 to 0.07 s and readyToLeave is set at 0.08 s.
			delay+=0.01f;
		}

		//Destroy borders!
		foreach(GameObject item in GameObject.FindGameObjectsWithTag("Boundary"))
		{
			Destroy(item.gameObject);
		}

        //Let all stickers fall down

		foreach(Transform item in stickerFolder.transform)
		{
			//capture a copy
			Sticker sticker = item.GetComponent<Sticker>();

			// The sticker local above is captured per iteration for the same reason as target.
			Timer.DelayedExecute(()=>
			{
				sticker.GetComponent<Collider2D>().enabled = true;
				sticker.GetComponent<Rigidbody2D>().isKinematic = false;
	 			sticker.GetComponent<Rigidbody2D>().AddForce(Vector2.right * Random.Range(-3500,3500));
				sticker.GetComponent<Rigidbody2D>().gravityScale = 10;
				sticker.thrownOff = true;
				sticker.gameObject.layer = 16;
			},delay);

			delay+=0.01f;
		}

		Timer.DelayedExecute(()=>{
			// GameOverState waits for this flag before calling GameEnded.
			readyToLeave = true;
		},delay);
    }

    void GameOverState()
    {
        //wait until all stickers are off-screen
        if (!readyToLeave)
            return;

        correctTiltAchieved = true;
        GameEnded(points, inTheZones);
    }
    #endregion

    public void MenuButtonPressed()
	{
		// The menu button only takes the snapshot; in any other state it does nothing.
		if(state == SnapshotState)
		{
			//Increment state and stuff
			SetAnimateFaceIntoPhotoState();
		}
	}

    float InitializeChallenge(float dropStickerDelay)
    {
        //Initialize stickers
		if(stickerFolder == null)
        {
			stickerFolder = new GameObject();
			stickerFolder.name = "Stickers";
		}

        int stickerAmount = PurakuriChallengeHelper.GetStickerAmount(challengeID);
        int delayMultiplicator = 0;

		//first create the stickers
		while(availableStickers.Count < stickerAmount)
		{
			// The loop stops early when excess runs dry, so fewer than GetStickerAmount stickers
			// can exist. delayMultiplicator counts the stickers made and staggers them 0.08 s
			// apart: three stickers start at 0, 0.08 and 0.16 s.
			if(excessStickers.Count==0)
				break;
			if(!CreateSticker(delayMultiplicator*0.08f))
				break;
				
			delayMultiplicator++;
		}

		//then create the dropTargets
		Timer.DelayedExecute(()=>
		{
			// Drop targets come 0.01 s after the last sticker slot, plus dropStickerDelay. With
			// three stickers and 0.3 that is 0.24 + 0.01 + 0.3 = 0.55 s.
			CreateDropTargets();
		},delayMultiplicator*0.08f+0.01f+dropStickerDelay);

		// From challenge minChallengeIDForPaw on, each challenge without a paw raises the chance
		// by challengeHasPawChanceIncr, and a spawned paw resets it. Awake seeds the chance with
		// the increment, replacing any inspector value. With 0.2 the chances run 0.2, 0.4, 0.6,
		// 0.8, 1.0.
		if(challengeID >= minChallengeIDForPaw)
		{
			//calculate paw chance
			if(challengeHasPawChance > Random.Range(0f,1f))
			{
				//reset
				challengeHasPawChance = challengeHasPawChanceIncr;
				Instantiate(BearpawPrefab);
			}
			else
			{
				//increase
				challengeHasPawChance+=challengeHasPawChanceIncr;
			}
		}

        // The returned delay (0.24 s for three stickers) holds the meter still while stickers
        // arrive. It is 0 when none were created.
        return delayMultiplicator*0.08f;
    }

    /// <summary>
    /// Create DropTargets
    /// </summary>
    void CreateDropTargets()
    {
		//set the correct face position
		possibleFaces[currentFace].transform.position = Frame.FindChild("face").transform.position;
		//now create the drop targets
        PurakuriFace face = possibleFaces[currentFace]; // Get our current face

		//now go through all stickers that are needed to be set up and add the drop targets on the face
		int dropStickerAmount = PurakuriChallengeHelper.GetDropStickerAmount(challengeID);
        List<PurakuriFaceArea> freeDropAreas = face.dropAreas.ToList();
        // Each pass uses up one free face area and moves one def from available to inUse. Every
        // pass therefore needs a free area whose type some available sticker has, or it throws
        // below. If inUse already holds dropStickerAmount defs, no targets are added.
        while (inUseStickers.Count < dropStickerAmount)
        {
            //filter all available drop areas from all known stickers
            IEnumerable<PurakuriFaceArea> possibleDropAreas = freeDropAreas.Where((item) => availableStickers.Any((stick) => stick.stickerTyp == item.stickerType));

            //check if we have enough sticker to go by, if not, somethign went horribly wrong, already - this safety should never apply
            if (possibleDropAreas.Count() == 0)
                throw new System.Exception("This should never happen!");

            //get random drop area
            int ran = Random.Range(0,possibleDropAreas.Count());
            PurakuriFaceArea faceArea = possibleDropAreas.ElementAt(ran);

            //get all possible stickers and get one random
            IEnumerable<StickerDef> possibleStickersForDropArea = availableStickers.Where((item) => item.stickerTyp == faceArea.stickerType);
            // This is never empty, because the chosen area passed the Any filter for this type.
            ran = Random.Range(0, possibleStickersForDropArea.Count());
            StickerDef sticker = possibleStickersForDropArea.ElementAt(ran);

            //create new drop target prefab
			GameObject dropTarget = (GameObject)Instantiate(dropStickerPrefab, faceArea.facePos.position, faceArea.facePos.rotation);

            //initialize the drop target
            DropTarget target = dropTarget.GetComponent<DropTarget>();
            target.Init(sticker);

            inUseStickers.Add(sticker); // when the sticker is in use, save it
            availableStickers.Remove(sticker); // remove it from teh available list

            freeDropAreas.Remove(faceArea); // remove the drop area for the next drop target creation
        }

		lastLevelDropTargetCount = dropStickerAmount;
    }

	/// <summary>
	/// Creates a sticker.
	/// </summary>
	/// <returns><c>true</c>, if sticker was created, <c>false</c> if no sticker has been created.</returns>
	/// <param name="delay">The delay as float this function will create the sticker with after being called from somewhere.</param>
	bool CreateSticker(float delay)
	{
		if(excessStickers.Count>0)
		{
			//THIS is the mechanic that decides which sticker should spawn next
			int stickerIndex = Random.Range(0,excessStickers.Count);

			//keep def
			StickerDef stickerDef = excessStickers[stickerIndex];

			//Get all distinct sticker types that are currently available in stickers
			IEnumerable<StickerType> availableStickerTypes = availableStickers.Select((item) => item.stickerTyp).Distinct();

			//Get all distinct sticker types that are currently available in excessStickers
			IEnumerable<StickerType> excessStickerTypes = excessStickers.Select((item) => item.stickerTyp).Distinct();

			//Count types
			int availableStickerTypesCount = availableStickerTypes.Count();
			// When excess holds a type that available lacks, the random pick is replaced by a def
			// of a missing type. For example, available {A} and excess {A, B} forces a B. This
			// keeps types on screen that CreateDropTargets can match to face areas.
			int excessStickerTypesCount = excessStickerTypes.Count();

			//If the amount of types are different, we prefer a missing type
			if (excessStickerTypesCount != availableStickerTypesCount)
			{
				//Select all remaining stickers that are not part of teh availableStickerTypes, hence give us only those missing types
				IEnumerable<StickerDef> fillList = excessStickers.Where((item) => !availableStickerTypes.Any((stick) => stick == item.stickerTyp));
				
				//if there are any...
				if (fillList.Count() > 0)
				{
					//Select a random Sticker from list of remaining types
					stickerDef = fillList.ElementAt(Random.Range(0, fillList.Count()));
				}
			}

			//create new sticker object
			Sticker sticker = Instantiate(myStickerPrefab).GetComponent<Sticker>();
			sticker.transform.SetParent(stickerFolder.transform);
			sticker.transform.Rotate (0,0,Random.Range(0,360));
			// The sticker starts at the bottom center of the screen and stays kinematic until its
			// 0.3 s move into StickerFieldRect completes.
			sticker.transform.position = Camera.main.ScreenToWorldPoint( new Vector3(Screen.width/2f,0,0)).withZ( 0);

			//disable gavitiy
			sticker.GetComponentInChildren<Rigidbody2D>().isKinematic = true;

			//add to available and remove from excess
			availableStickers.Add(stickerDef);
			// The lists change at once, while the sprite appears only after the delay.
			excessStickers.Remove(stickerDef);

			sticker.stickerDef = stickerDef;
			
			Timer.DelayedExecute(()=>
			{
				//create visual sticker
				Transform instantiatedImagePrefab = Instantiate(stickerDef.spritePrefab);
				instantiatedImagePrefab.SetParent(sticker.transform);
				instantiatedImagePrefab.localPosition = Vector2.zero;
				instantiatedImagePrefab.localRotation = Quaternion.identity;
				instantiatedImagePrefab.GetComponent<Collider2D>().isTrigger = true;

				//set renderer
				sticker.StickerImageRenderer = sticker.GetComponentInChildren<SpriteRenderer>();
				sticker.imageStartScale = sticker.StickerImageRenderer.transform.localScale;

				//disable gavitiy
				sticker.GetComponentInChildren<Rigidbody2D>().isKinematic = true;

				//do a slightly random movement
				HOTween.To(sticker.transform,0.3f,new TweenParms()
					.Prop("position",Vector3.zero.addVector2(StickerFieldRect.insideRect()))
					.OnComplete(()=>
					{
						//enable gravity
						sticker.GetComponentInChildren<Rigidbody2D>().isKinematic = false;
				}));

				audioCtrl.PlayOneShot("EnterScreen" + Random.Range(1, 10));

				// Post-increment: this sticker gets the current value, and the next grab or spawn
				// goes higher.
				sticker.StickerImageRenderer.sortingOrder = sortingOrderIncrement++;
			},delay);

			return true;
		}

		return false;
	}

    /// <summary>
    /// Called when the phone is shaken left and right (aka on the X axis)
    /// </summary>
    void ShakeX()
    {
        Shake(Vector2.right);
    }

    /// <summary>
    /// Called when the phone is shaken up and down (aka on the Y axis)
    /// </summary>
    void ShakeY()
    {
        Shake(Vector2.up);
    }

    void Shake(Vector2 direction)
    {
		//Shuffle the render queue so the bottom sticker isn't always on top when it falls down
		int shuffFactor = 0;
 		// Random Guid keys shuffle the order. Orders restart at 0 here while sortingOrderIncrement
 		// keeps its value, so a later grab still lands on top.
 		foreach (Sticker item in FindObjectsOfType<Sticker>().OrderBy(a => System.Guid.NewGuid()).ToList())
        {
            item.GetComponent<Rigidbody2D>().AddForce(direction * Random.Range(-20000,20000));
			item.GetComponentInChildren<SpriteRenderer>().sortingOrder = shuffFactor;
			shuffFactor++;
        }

    }

	/// <summary>
	/// Creates boundlines according to screen pixel size and then fits them to camera
	/// </summary>
	void InitializeBounds()
	{
		int thickness = 10;			//needs to be flexible according to resolution settings
		float touchCormp = 0.1f;	//this value increments the bound lines for a teensy bit so stickers are not peeking around the edges
        float touchCormpUp = 1f;

		// thickness/2 is integer division (10/2 = 5), so each line sits 4.9 units outside the
		// screen edge and its 10-unit collider reaches 0.1 unit into view. An odd thickness loses
		// the half unit. The bottom corners are also raised by touchCormpUp.
		Vector3 topLeftCorner 	= Camera.main.ScreenToWorldPoint(new Vector3(0,					Camera.main.pixelHeight		,0)) + new Vector3(-1,1,0)*(thickness/2-touchCormp);
		Vector3 topRightCorner 	= Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth,Camera.main.pixelHeight		,0)) + new Vector3(1,1,0)*(thickness/2-touchCormp);
        Vector3 bottomLeftCorner = Camera.main.ScreenToWorldPoint(new Vector3(0, 0  , 0)) + (Vector3.up * touchCormpUp) + new Vector3(-1, -1, 0) * (thickness / 2 - touchCormp);
		Vector3 bottomRightCorner = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, 0, 0)) + (Vector3.up * touchCormpUp) + new Vector3(1, -1, 0) * (thickness / 2 - touchCormp);
		
		//Create mah bounds, it's more dynamic that way
		GameObject folder = new GameObject();
		folder.name = "Boundaries";
		MakeBound(topLeftCorner,topRightCorner,"Up",thickness,folder.transform);
		MakeBound(topLeftCorner,bottomLeftCorner,"Left",thickness,folder.transform);
		MakeBound(topRightCorner,bottomRightCorner,"Right",thickness,folder.transform);
		MakeBound(bottomLeftCorner,bottomRightCorner,"Bottom",thickness,folder.transform);
	}

	/// <summary>
	/// Initializes a bound.
	/// </summary>
	/// <param name="pointa">one point that defines the bound.</param>
	/// <param name="pointb">other point that defines the bound.</param>
	/// <param name="name">Name that will be given to the gameobjct the bound is attached to.</param>
	/// <param name="thickness">Thickness of the object which gets converted to world units.</param>
	/// <param name="folder">Parent Transform the created boundline is grouped under</param>
	void MakeBound(Vector3 pointa, Vector3 pointb, string name, float thickness, Transform folder)
	{
		GameObject bound = new GameObject();
		bound.name = name;
		bound.tag = "Boundary";
        bound.layer = 18;
		//Put it in the middle of point a and point b
		bound.transform.position= pointa+(pointb-pointa)/2;
		//Add a BoxCollider to it calculated from the pixel values of pointa and pointb plus a minimum thickness
		BoxCollider2D coll = bound.AddComponent<BoxCollider2D>();
		// The thin side takes thickness and the long side the distance between the corners. The
		// top bound is the full offset width by 10.
		coll.size = new Vector2(Mathf.Max(Mathf.Abs(pointa.x-pointb.x),thickness),Mathf.Max(Mathf.Abs(pointa.y-pointb.y),thickness));
		bound.transform.parent = folder;
	}

    /// <summary>
    /// Calculates a point in square space (i.e. around 0 between minus and plus dimension) around an object
    /// </summary>
    /// <param name="_Object">an object containing scaling and having a defined Sprite (is assumed as square)</param>
    /// <returns>A random point in Screen space.</returns>
    public static Vector3 RandomPointInSquare(GameObject _Object)
    {
        //Create a dummy Vector2 that holds the sprite pixel dimensions
        Vector2 spriteDimension = _Object.GetComponentInChildren<SpriteRenderer>().sprite.rect.size;
        //Create a dummy Vector2 that holds the local objects scale
        Vector3 scale = _Object.transform.localScale;
        //Add the dummy Vector2 to multiply itself with the spriteDimesion, resulting in a correctly sized tilemap
        Vector2 correctObjDimensions = new Vector2(spriteDimension.x * scale.x, spriteDimension.y * scale.y);

        //create a random point from 0 to the sceen dimensions, but offset by the value of the object dimensions
        Vector3 randomPoint = new Vector3(Random.Range(0 + correctObjDimensions.x, Screen.width - correctObjDimensions.x), Random.Range((Screen.height / 3f) - correctObjDimensions.y, 0 + correctObjDimensions.y), 0);

        //Return the screenPoint with a correct z
        return Camera.main.ScreenToWorldPoint(randomPoint).withZ(0);
    }

    public void Success(Transform dropTarget, Transform stickerTrans)
    {
		float rotateTime = 0.4f;
        //animate and play effects
		counter = 0f;

		HOTween.To(stickerTrans,rotateTime,new TweenParms()
			.Prop("localRotation",Quaternion.Euler(0,0,dropTarget.localEulerAngles.z))
			.Ease(EaseType.EaseOutCubic)
			.OnComplete(()=>
			{
				// The sticker is added only after the snap rotation completes; NextChallengeState
				// throws off only stickers in this list.
				inPosStickers.Add(stickerTrans.GetComponent<Sticker>());

				// It pops to 1.25x, then bounces toward two thirds of that, about 0.83x of the
				// original scale.
				stickerTrans.localScale = stickerTrans.localScale*1.25f;

				HOTween.To(stickerTrans,0.15f,new TweenParms()
				.Prop("localScale",stickerTrans.localScale*2f/3f)
				.Loops(3,LoopType.Yoyo)
				.Ease(EaseType.EaseInOutBounce));
			}));

		Timer.DelayedExecute(()=>{
			// The target is destroyed when the 0.4 s rotation ends.
			Destroy(dropTarget.gameObject);
		},rotateTime);

        Sticker sticker = stickerTrans.GetComponent<Sticker>();

        // The def returns to the excess pool so it can be drawn for a later challenge.
        inUseStickers.Remove(sticker.stickerDef);

        excessStickers.Add(sticker.stickerDef);

        // Past minLevelBeforeDuplicates challenges, the returned def goes into excess a second
        // time, so that sticker is more likely to be drawn again. The pool stops growing once
        // excess reaches twice the number of stickerDefs.
        if(challengeID>minLevelBeforeDuplicates && excessStickers.Count<stickerDefs.Count*2)
        {
            //increase difficulty
            excessStickers.Add(sticker.stickerDef);
        }

        //points
        points += (int)pointsPerStickerMultiplier;
        // points was just raised by the multiplier truncated to int; 1.9 adds 1.
        guiCtrl.UpdateScore(points);

		//sound effects
		audioCtrl.Play("SnapTo" + Random.Range(1,3));

		//particles
		Instantiate(particlesPrefab,dropTarget.transform.position,Quaternion.identity);

		//Add to meter the time for completing a sticker
		bomMeter+=bomTimePerSticker/bomMaxTime;

        // The challenge is complete once every def placed by CreateDropTargets has left inUse.
        if (inUseStickers.Count <= 0)
        {
            challengeID++; // increase the challenge id !!!

			//add extra points for finishing the challenge
			points += (int)pointsPerPhotoMultiplier;
			guiCtrl.UpdateScore(points);

			// The zone check sees the meter after this sticker's bonus of
			// bomTimePerSticker/bomMaxTime was added, e.g. 2/10 = 0.2. That addition is not
			// clamped, so the meter can exceed 1 until the reset below.
			if(bomMeter>0.5)
			{
				inTheZones++;

				BonusText bonusText = new BonusText(LanguageManager.Instance.GetTextValue("Ingame.BonusMessage.Purikura.InThezone"), 1.2f, Color.red, 100);
				guiCtrl.SpawnBonusMessage(bonusText);


				SystemAudioController.Instance.PlayOneShot("BonusAction");
			}

			bomMeter = 1f;//restart timer
			guiCtrl.UpdateProgressBar(bomMeter);

            //then go to next challengeState
            SetNextChallengeState();

			// This is the count of drop targets set by the last CreateDropTargets call.
			AchievementsManager.PurikuraPhoto(lastLevelDropTargetCount);
        }
    }

    public void Failure()
    {
        guiCtrl.UpdateScore(points);
    }

    public void OnDrawGizmos()
	{
		//Draw Swipe bounds
		Gizmos.DrawLine(new Vector3(-10,UpperBorder,0),new Vector3(10,UpperBorder,0));
		Gizmos.DrawLine(new Vector3(-10,LowerBorder,0),new Vector3(10,LowerBorder,0));
		//Draw Stickar field
		GizmosExtension.DrawRect(StickerFieldRect);//default axixes is XY
	}
}
