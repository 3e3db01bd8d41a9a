/*
 * Drives the menu screens by mapping each game state to a GUIGroup of system buttons, decorations,
 * a layout screen and a modal window. SetGUILayout swaps the current group for the new state's
 * group with a slide, fade, special or delayed instant transition. The controller is a singleton
 * that survives scene loads and is built from a Resources prefab on first access if none exists.
 * Each transition patches some button arrays, blocks input by disabling the EventSystem, then
 * tweens with HOTween and uses Timer.DelayedExecute to reactivate objects and buttons later.
 * currentGUIGroup and nextGUIGroup are shared by the transition methods, and actions queued in
 * ThingsToDoOnLevelWasLoaded run once after the next scene load.
 */
using UnityEngine;
using System;
using System.Linq;
using HoloDeck.GUI;
using UnityEngine.Events;
using Holoville.HOTween;
using System.Collections.Generic;

/// <summary>
/// Most fields are set in the inspector; the transition methods change button arrays inside the
/// GUIGroups at run time, so those changes persist for the rest of the session.
/// </summary>
public class GUI_Controller : MonoBehaviour
{
	/// <summary>
	/// Backing field for Instance; Awake sets it on the first live copy, or the Instance getter
	/// sets it.
	/// </summary>
	private static GUI_Controller _instance;

	//list of thins to do when level has been loaded
	private List<Action> ThingsToDoOnLevelWasLoaded;

	/// <summary>
	/// Group whose objects are on screen now; every transition method replaces it, and some do so
	/// only when a tween completes.
	/// </summary>
	public GUIGroup currentGUIGroup;
	/// <summary>
	/// Incoming group during a transition; HideSimpleLeftOrRight reads it to leave shared objects
	/// in place. SimpleLeftOrRight and FadeOut set it back to null.
	/// </summary>
	public GUIGroup nextGUIGroup;
	/// <summary>
	/// Set to true by PopupDisconnect; nothing in this class resets it.
	/// </summary>
	public bool disconnectionGUIState;
	/// <summary>
	/// Holds the type passed to PopupFailedToConnect, stored before the modal window is shown.
	/// </summary>
	public GlitchConnectionEvent.GlitchConnectionEventType failToConnectEventType;
	public bool forceQuitGUIState;
	public Transform TOUPopup;
	public Transform NoInternetPopup;
	/// <summary>
	/// Full-screen image that FadeIn, FadeOut and DoSpecial show and then fade; each of them kills
	/// its running tweens first so fades do not stack.
	/// </summary>
	public UnityEngine.UI.Image BlurredBackground;
	public PopoutFlag popoutFlag;
	/// <summary>
	/// Indexed by the current game's gameId, so it needs an entry for every gameId that can reach
	/// FadeIn or FadeOut.
	/// </summary>
	public Sprite[] BlurredBGs;
	/// <summary>
	/// EventSystem object found or built by Resolve_EventSystemComponent; it is switched off during
	/// transitions so clicks are ignored until the tweens finish.
	/// </summary>
	private GameObject eventSystem;
	/// <summary>
	/// Swapped into slot 0 or slot 2 of some button groups in place of GameQuitButton, and the
	/// reverse.
	/// </summary>
	public Transform GameBackButton;
	public Transform GameQuitButton;
	/// <summary>
	/// Searched by gameState in GetGUIGroupByGameState; when two groups share a state, the first in
	/// the list wins.
	/// </summary>
	public List<GUIGroup> ListOfGUIGroups = new List<GUIGroup>();
	public List<GUI_GameIntroData> ListGameIntroData = new List<GUI_GameIntroData>();

	/// <summary>
	/// Chooses the branch in SetGUILayout; None goes to PlaceholderTransition, which waits for the
	/// duration and then switches with no animation.
	/// </summary>
	public enum TransitionType
	{
		None = 0,
		SlideLeft = 1,
		SlideRight = 2,
		FadeIn = 3,
		FadeOut = 4,
		Special = 5,
	}

	public static GUI_Controller Instance
	{
		// Lazy creation: if no instance has registered yet, the "_GUIController" prefab is loaded
		// and instantiated, then marked to survive scene loads.
		get {
			if (_instance == null)
			{ 	//one time only
				GlitchDebug.Log("************************** This is the first time GUI_Controller is instantiated **************************", "GUI");
				GameObject GUI_Prefab=(GameObject)Instantiate(Resources.Load("_GUIController", typeof(GameObject)));
				// If the prefab has no GUI_Controller component, _instance stays null, this getter
				// returns null, and the next access instantiates the prefab again.
				_instance = GUI_Prefab.GetComponent<GUI_Controller>();
				if (_instance!=null)
					DontDestroyOnLoad(_instance.gameObject);
	
			}
			return _instance;
		}
	}

	/// <summary>
	/// Drains the queue front to back, removing each action only after it runs, so an action that
	/// appends more actions has them run in this same call. The queue is empty afterward, and
	/// nothing runs while the list is still null before Start.
	/// </summary>
	public void OnLevelWasLoaded(int level){	
		GlitchDebug.Log("**************************** Level has been loaded ******************************", "GUI");

		
		//invoke all functions in list
		while (ThingsToDoOnLevelWasLoaded != null && ThingsToDoOnLevelWasLoaded.Count > 0)
		{
			Action action = ThingsToDoOnLevelWasLoaded[0];
			action.Invoke();
			//removeThie action from list
			ThingsToDoOnLevelWasLoaded.RemoveAt(0);
		}
	}

	/// <summary>
	/// Keeps one controller: the first to wake registers itself and persists across loads, and any
	/// later copy destroys its whole GameObject.
	/// </summary>
	void Awake()
	{
		//make sure only one GUI_Controller (singleton)
		if (_instance == null){
			_instance = this;
			DontDestroyOnLoad(this);			
		}
		else
		{
			// Skips destruction when this object was already registered as the instance.
			if (this != _instance)
				Destroy (this.gameObject);
		}
	}


	// Use this for initialization
	void Start ()
	{		
		// The EventSystem is resolved before the first layout so that SetGUILayout has an object
		// to disable.
		InitializeLevel();
		
		//create things that are going to happen in Level
		ThingsToDoOnLevelWasLoaded=new List<Action>();
		
		// The list is created on the line above because SetGUILayout clears it. With
		// TransitionType.None this goes to PlaceholderTransition, which shows the current state's
		// group after 0.2 s with no animation.
		SetGUILayout(GameController.Instance.GetCurrentGameState(), TransitionType.None, 0.2f);
	}

	void InitializeLevel()
	{
		Resolve_EventSystemComponent();
	}

	void Resolve_EventSystemComponent()
	{
		// An existing EventSystem is reused only when its object is active and a
		// StandaloneInputModule and a TouchInputModule both exist somewhere in the scene.
		// Otherwise a new object with all three components is built, and the old object is left
		// where it is.
		UnityEngine.EventSystems.EventSystem evt = FindObjectOfType<UnityEngine.EventSystems.EventSystem>();
		bool existingIncomplete = false;
		if (evt != null)
		{
			if (evt.gameObject.activeSelf == false || 
				FindObjectOfType<UnityEngine.EventSystems.StandaloneInputModule>() == null || 
				FindObjectOfType<UnityEngine.EventSystems.TouchInputModule>() == null)
			{
				existingIncomplete = true;
			}
		}

		if (evt == null || existingIncomplete == true)
		{ //if no eventsystem in scene
			eventSystem = new GameObject();
			eventSystem.name = "_EventSystem";
			eventSystem.AddComponent<UnityEngine.EventSystems.EventSystem>();
			eventSystem.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
			eventSystem.AddComponent<UnityEngine.EventSystems.TouchInputModule>();
			// DontDestroy is added to the new object, so the input object it creates persists
			// across scene loads like the controller.
			eventSystem.AddComponent<DontDestroy>();
		}
		else
		{
			eventSystem = evt.gameObject;
		}
	}
	
	/// <summary>
	/// Sets the third GameIntro button, and acts only when the game is currently in GameIntro. It
	/// uses GameQuitButton unless the mode is SingleGame, or PlayAll with at least 6 tournament
	/// games; those cases use GameBackButton. Example: PlayAll with 4 games gives quit, and with 6
	/// gives back. The group needs at least two buttons.
	/// </summary>
	void SetButtonGroupForGameIntro()
	{
		//dirty fix for custom layouts for game intro
		if (GameController.Instance.GetCurrentGameState() == GameState.State_GameIntro)
		{
			GUIGroup guiGroup = GetGUIGroupByGameState((int)GameState.State_GameIntro);
			
			if (GameController.Instance.GetCurrentGameMode() != GameMode.SingleGame &&
				(GameController.Instance.GetCurrentGameMode() != GameMode.PlayAll || GameController.Instance.TournamentListOfGames.Count < 6))
			{
				// Builds a new three-entry array, so any entries past the second are dropped and
				// slot 2 becomes the quit button.
				guiGroup.guiButtonGroup = new Transform[] {guiGroup.guiButtonGroup[0], guiGroup.guiButtonGroup[1], GameQuitButton};

			}
			else
			{
				// Replaces slot 2 only when it is missing or holds the quit button, so any other
				// third entry stays untouched.
				if (guiGroup.guiButtonGroup.Length < 3 || guiGroup.guiButtonGroup[2] == GameQuitButton)
				{
					guiGroup.guiButtonGroup = new Transform[] {guiGroup.guiButtonGroup[0], guiGroup.guiButtonGroup[1], GameBackButton};				
				}
			}
			
		}
	}

	public void SetButtonForJoinGame()
	{
		// Checks the GameController's current state rather than the state being laid out, and
		// writes straight into the shared group array.
		if (GameController.Instance.currentGameState == GameState.State_MD_JoinGame)
		{
			GUIGroup guiGroup = GetGUIGroupByGameState((int)GameState.State_MD_JoinGame);
			
			guiGroup.guiButtonGroup[0] = GameBackButton;
		}
	}

	public void SetButtonForSDMDTotalScores()
	{
		// Same pattern as SetButtonForJoinGame: for SD total score, slot 0 becomes the quit button
		// whenever this runs.
		if (GameController.Instance.currentGameState == GameState.State_SD_TotalScore)
		{
			GUIGroup guiGroup = GetGUIGroupByGameState((int)GameState.State_SD_TotalScore);
			
			guiGroup.guiButtonGroup[0] = GameQuitButton;
		}
	}

	public void SwitchButtonBackAndQuitButtons(bool activateQuitButton=true)
	{
		// Animated back/quit swap in slot 0 of the current group, limited to these two states. The
		// outgoing button shrinks for 0.25 s; the incoming one grows from zero for 0.25 s after a
		// 0.25 s delay, so the swap ends at 0.5 s, the length of the input lock.
		if (GameController.Instance.currentGameState == GameState.State_MD_JoinGame ||
		    	GameController.Instance.currentGameState == GameState.State_SD_TotalScore)
		{
			float tweenDuration = 0.5f;
			if (eventSystem!=null)
			{
				// Input stays off for the full 0.5 s of the swap and is turned back on only if the
				// object still exists then.
				eventSystem.SetActive(false);
				Timer.DelayedExecute(()=>
				                     {
					if (eventSystem!=null)
					{
						eventSystem.SetActive(true);
					}
				}, tweenDuration, true);
			}
			if (activateQuitButton)
			{
				HOTween.To(GameBackButton.transform, tweenDuration/2, new TweenParms().Prop("localScale", Vector3.zero)
				           .Ease(EaseType.EaseOutBack).OnComplete(delegate()
				                                                  {
					// Scale goes back to one after hiding, so the button appears at normal size
					// the next time it is shown.
					GameBackButton.gameObject.SetActive(false);
					GameBackButton.transform.localScale = Vector3.one;
				}));
				
				// The group array changes at once, before the tweens end, so a layout change
				// during the swap already sees the new button.
				currentGUIGroup.guiButtonGroup[0] = GameQuitButton;
				GameQuitButton.gameObject.SetActive(true);
				GameQuitButton.transform.localScale = Vector3.zero;
				
				HOTween.To(GameQuitButton.transform, tweenDuration/2, new TweenParms().Prop("localScale", Vector3.one)
				           .Ease(EaseType.EaseOutBack).Delay(tweenDuration/2));
			}
			else
			{
				HOTween.To(GameQuitButton.transform, tweenDuration/2, new TweenParms().Prop("localScale", Vector3.zero)
				           .Ease(EaseType.EaseOutBack).OnComplete(delegate()
				                                                  {
					GameQuitButton.gameObject.SetActive(false);
					GameQuitButton.transform.localScale = Vector3.one;
				}));
				
				currentGUIGroup.guiButtonGroup[0] = GameBackButton;
				GameBackButton.gameObject.SetActive(true);
				GameBackButton.transform.localScale = Vector3.zero;
				
				HOTween.To(GameBackButton.transform, tweenDuration/2, new TweenParms().Prop("localScale", Vector3.one)
				           .Ease(EaseType.EaseOutBack).Delay(tweenDuration/2));
			}
		}
	}

	void SetButtonGroupForPlayAllScore()
	{
	}
	
	
	public void SetGUILayout(GameState gameState, TransitionType transition, float duration=0.2f)
	{
		// Order matters. The level-loaded queue is cleared first, which drops any intro fade-in
		// queued by an earlier FadeIn. Input is then disabled for duration + 0.2 s (0.4 s for the
		// default 0.2). The button patches follow, and they read the GameController's current
		// state, not gameState. Last comes the transition dispatch.
		GlitchDebug.Log("------------------------------------------------------------ SetGUILayout: " + gameState + " ------------------------------------------------------------------", "GUI");
		GlitchDebug.Log("--------------- Transition Type: " + transition.ToString() + " ----------------", "GUI");

		//clear calback function when new level is called
		ThingsToDoOnLevelWasLoaded.Clear();

		//deactivate eventSystem untile tranition completes
		if (eventSystem!=null)
		{
			// Disabling the EventSystem blocks clicks while objects are moving; the delayed call
			// turns it back on only if the object still exists.
			eventSystem.SetActive(false);
			Timer.DelayedExecute(()=>
			                     { 
				if (eventSystem!=null)
				{
					eventSystem.SetActive(true);
				}
			}, duration+0.2f, true);

		}

		//dirty fix for custom layouts for JoinGames with back button instead of quit button
		SetButtonForJoinGame();

		SetButtonForSDMDTotalScores();

		//dirty fix for custom layouts for game intro
		SetButtonGroupForGameIntro();

		if (gameState == GameState.State_T_Score || gameState == GameState.State_TotalScores)
		{
			SetButtonGroupForPlayAllScore();
		}

		// SlideLeft and SlideRight share one method, which picks the offset direction from the
		// transition value.
		if ((transition == TransitionType.SlideLeft) || (transition == TransitionType.SlideRight))
		{
			SimpleLeftOrRight(gameState, transition, duration);
		}
		else if (transition == TransitionType.FadeIn)
		{
			FadeIn(gameState, duration);
		}
		else if (transition == TransitionType.FadeOut)
		{
			FadeOut(gameState, duration);
		}
		else if (transition == TransitionType.Special)
		{
			DoSpecial(gameState, duration);
		}
		else
		{
			PlaceholderTransition(gameState, duration);
		}
	}

	/// <summary>
	/// Fades the blurred background in over 2/3 of the duration while the current buttons fade out
	/// over the first third. The next group's buttons fade in during the last third. When the
	/// background tween ends, the old layout is hidden, currentGUIGroup is switched, and the new
	/// layout fades in and grows from half scale over duration/3. Example for 0.6: buttons fade out
	/// from 0 to 0.2, the background runs from 0 to 0.4, and the new buttons and layout run from
	/// 0.4 to 0.6.
	/// </summary>
	void FadeIn(GameState gameState, float duration)
	{
		//Hide Previous Background
		HOTween.Kill(BlurredBackground);
		
		BlurredBackground.sprite = BlurredBGs[GameController.Instance.currentGame.gameId];

		BlurredBackground.gameObject.SetActive(true);
		
		// The background is set to opaque white here because the From tween below uses this colour
		// as its end value and starts from alpha 0.
		BlurredBackground.color = Color.white;
		
		
		//tween "fade" for current SystemButtons and decorations
		
		float tweenDuration = duration*1/3;
		FadeOutButtonsAndDecorations(currentGUIGroup, tweenDuration);
		
		//do the layout transition
		nextGUIGroup = GetGUIGroupByGameState((int)gameState);

		tweenDuration = duration*1/3;
		float layoutDelay = duration*2/3;
		
		// For GameIntro the button fade-in is queued and runs only when OnLevelWasLoaded fires,
		// with no delay. A later SetGUILayout before the load clears the queue and discards it.
		if (gameState == GameState.State_GameIntro)
		{
			ThingsToDoOnLevelWasLoaded.Add((() => 
			{
				if (nextGUIGroup!=null)
				{
					FadeInGuiButtonsAndDecorations(nextGUIGroup, tweenDuration, 0);
				}
			})
			);
		}
		else
		{
			FadeInGuiButtonsAndDecorations(nextGUIGroup, tweenDuration, layoutDelay);
		}

		HOTween.From(BlurredBackground, duration*2/3, new TweenParms().Prop("color", BlurredBackground.color.SetA(0))
		             .UpdateType(UpdateType.TimeScaleIndependentUpdate).OnComplete(delegate()
		                                                                           {
			if (currentGUIGroup.guiLayoutsScreen!=null)
			{
				currentGUIGroup.guiLayoutsScreen.gameObject.SetActive(false);
			}
			
			//current GameObject
			GlitchDebug.Log("/////////////////////////////////////" + " " + gameState, "GUI");
			
			// currentGUIGroup changes only here in the completion callback, so until the
			// background finishes it still refers to the outgoing group.
			currentGUIGroup = GetGUIGroupByGameState((int)gameState);
			
			//turn on current layout
			if (currentGUIGroup.guiLayoutsScreen!=null)
			{
				currentGUIGroup.guiLayoutsScreen.gameObject.SetActive(true);

				//fade
				UnityEngine.UI.Image image = currentGUIGroup.guiLayoutsScreen.GetComponentInChildren<UnityEngine.UI.Image>();
				if (image!=null)
				{
					HOTween.From(image, duration/3, new TweenParms().Prop("color", image.color.SetA(0))
					             .UpdateType(UpdateType.TimeScaleIndependentUpdate));
				}
				//change size
				HOTween.From(currentGUIGroup.guiLayoutsScreen, duration/3, new TweenParms().Prop("localScale", currentGUIGroup.guiLayoutsScreen.localScale*0.5f)
				             .Ease(EaseType.EaseOutBack, 1.1f).UpdateType(UpdateType.TimeScaleIndependentUpdate));
			}
			                                                                               }));
		
	}

	/// <summary>
	/// Shows the background opaque, fades the old buttons over duration/5, and shrinks the old
	/// layout to zero after 0.15 s before fading the background out. The new group becomes current
	/// at once, and its buttons fade in during the last third of the shortened duration. Example
	/// for 0.6: old buttons fade from 0 to 0.12, the working duration becomes 0.45, the layout
	/// shrinks from 0.15 to 0.3, and the new buttons fade in from 0.3 to 0.45.
	/// </summary>
	void FadeOut(GameState gameState, float duration)
	{
		//do the tween from previous game

		nextGUIGroup = null;
		
		//Hide Previous Background
		HOTween.Kill(BlurredBackground);
		
		BlurredBackground.sprite = BlurredBGs[GameController.Instance.currentGame.gameId];
		
		BlurredBackground.gameObject.SetActive(true);
		
		BlurredBackground.color = Color.white;
		
		//tween "fade" for current SystemButtons and decorations
		FadeOutButtonsAndDecorations(currentGUIGroup, duration/5);

		
		//if previous GUI hass layout, animate it, then hide it
		if (currentGUIGroup.guiLayoutsScreen!=null)
		{
			//do the animation here
			Transform currentLayout = currentGUIGroup.guiLayoutsScreen;
			// The original scale is restored after hiding, so the layout reappears at its normal
			// size later.
			Vector3 origSize = currentLayout.localScale;

			float tweenFraction = 0.15f;
			
			// The 0.15 s delay is taken out of the duration, so the layout tween and the
			// background tween that chains after it fit the requested time. The button fade-out
			// above already used the unshortened value.
			duration = duration - tweenFraction;
			HOTween.To(currentLayout, duration/3, new TweenParms().Prop("localScale", currentLayout.localScale*0)
			           .Ease(EaseType.EaseOutExpo).Delay(tweenFraction).UpdateType(UpdateType.TimeScaleIndependentUpdate)
			           .OnComplete(delegate()
			                       {
				currentLayout.gameObject.SetActive(false);
				currentLayout.localScale = origSize;
				
				HOTween.To(BlurredBackground, duration*2/3, new TweenParms().Prop("color", BlurredBackground.color.SetA(0))
				           .UpdateType(UpdateType.TimeScaleIndependentUpdate)
				           .OnComplete(delegate()
				                       {
					BlurredBackground.gameObject.SetActive(false);
				}));
				
			}));
		}
		else //hide it
		{
			// Without a layout, the background fades straight out over 2/3 of the shortened
			// duration.
			HOTween.To(BlurredBackground, duration*2/3, new TweenParms().Prop("color", BlurredBackground.color.SetA(0))
			           .UpdateType(UpdateType.TimeScaleIndependentUpdate)
			           .OnComplete(delegate()
			                       {
				BlurredBackground.gameObject.SetActive(false);
			}));
		}

		//do FadeInto new buttons and decorations
		//current GameObject
		GlitchDebug.Log("/////////////////////////////////////" + " " + gameState, "GUI");
		
		// Unlike FadeIn, the group switches immediately, and the new layout appears at once
		// without a tween.
		currentGUIGroup = GetGUIGroupByGameState((int)gameState);
		if (currentGUIGroup.guiLayoutsScreen!=null)
			currentGUIGroup.guiLayoutsScreen.gameObject.SetActive(true);
		
		float tweenDuration = duration*1/3;
		float layoutDelay = duration*2/3;

		FadeInGuiButtonsAndDecorations(currentGUIGroup, tweenDuration, layoutDelay);
	}

	/// <summary>
	/// Each button and decoration is activated 0.1 s before fadeDelay. Every child Image and
	/// TextMeshProUGUI drops to alpha 0 right away, then tweens back to its own colour from
	/// fadeDelay over tweenDuration. Buttons stay non-interactable until fadeDelay + tweenDuration.
	/// Example: delay 0.4 and tween 0.2 activate at 0.3 and enable clicks at 0.6.
	/// </summary>
	void FadeInGuiButtonsAndDecorations(GUIGroup guiGroup, float tweenDuration, float fadeDelay)
	{
		//set Layout objects
		//make Systembuttons invisible
		foreach (Transform systemButton in guiGroup.guiButtonGroup)
		{
			//disable temporarily
			UnityEngine.UI.Button ownButton = systemButton.GetComponent<UnityEngine.UI.Button>();
			if (ownButton!=null)
			{
				ownButton.interactable = false;
				//enable later
				Timer.DelayedExecute(() => ownButton.interactable = true, tweenDuration+fadeDelay, true);
			}

			// A local copy gives each delayed call its own button reference.
			Transform butt = systemButton;
			Timer.DelayedExecute(() => {GlitchDebug.Log("////////////////////////////////////////////////  + SystemButtons Active: " + butt.name, "GUI"); butt.transform.gameObject.SetActive(true);}, fadeDelay-0.1f, true);
			
			foreach (UnityEngine.UI.Image systemButtonImage in systemButton.GetComponentsInChildren<UnityEngine.UI.Image>())
			{
				// The colour is read before zeroing, so the tween returns the element to whatever
				// colour it had when this ran.
				Color color = systemButtonImage.color;
				systemButtonImage.color = color.SetA(0); 
				HOTween.To(systemButtonImage, tweenDuration, new TweenParms().Prop("color", color)
				           .Delay(fadeDelay).UpdateType(UpdateType.TimeScaleIndependentUpdate));
			}
			
			foreach (TMPro.TextMeshProUGUI systemButtonText in systemButton.GetComponentsInChildren<TMPro.TextMeshProUGUI>())
			{
				Color color = systemButtonText.color;
				systemButtonText.color = color.SetA(0);
				HOTween.To(systemButtonText, tweenDuration, new TweenParms().Prop("color", color)
				           .Delay(fadeDelay).UpdateType(UpdateType.TimeScaleIndependentUpdate));
			}
		}
		
		//make decorations invisible
		foreach (Transform decoration in guiGroup.guiDecoration)
		{
			// Decorations get the same delayed activation and fade as buttons, but they have no
			// interactable lock.
			Transform decor = decoration;
			Timer.DelayedExecute(() => {GlitchDebug.Log("////////////////////////////////////////////////  + Decorations Active: " + decor.name, "GUI"); decor.transform.gameObject.SetActive(true);}, fadeDelay-0.1f, true);
			
			foreach (UnityEngine.UI.Image decorationImage in decoration.GetComponentsInChildren<UnityEngine.UI.Image>())
			{
				Color color = decorationImage.color;
				decorationImage.color = color.SetA(0);
				
				HOTween.To(decorationImage, tweenDuration, new TweenParms().Prop("color", color)
				           .Delay(fadeDelay).UpdateType(UpdateType.TimeScaleIndependentUpdate));
			}
			
			foreach (TMPro.TextMeshProUGUI decorationText in decoration.GetComponentsInChildren<TMPro.TextMeshProUGUI>())
			{
				Color color = decorationText.color;
				decorationText.color = color.SetA(0);
				HOTween.To(decorationText, tweenDuration, new TweenParms().Prop("color", color)
				           .Delay(fadeDelay).UpdateType(UpdateType.TimeScaleIndependentUpdate));
			}
		}
	}

	/// <summary>
	/// Tweens every child Image and TextMeshProUGUI to alpha 0 over tweenDuration and restores the
	/// original colour when each tween completes. The object itself is deactivated 0.1 s before the
	/// tweens end, so the restored colour is ready for the next fade-in. Buttons become
	/// interactable again after tweenDuration, by which time they are already inactive.
	/// </summary>
	void FadeOutButtonsAndDecorations(GUIGroup guiGroup, float tweenDuration)
	{
		//fade out previous SystemButtons and decorations
		foreach (Transform systemButton in guiGroup.guiButtonGroup)
		{
			//disable temporarily
			UnityEngine.UI.Button ownButton = systemButton.GetComponent<UnityEngine.UI.Button>();
			
			if (ownButton!=null)
			{
				ownButton.interactable = false;
				//enable later
				Timer.DelayedExecute(() => ownButton.interactable = true, tweenDuration, true);
			}

			foreach (UnityEngine.UI.Image systemButtonImage in systemButton.GetComponentsInChildren<UnityEngine.UI.Image>())
			{
				
				UnityEngine.UI.Image img = systemButtonImage;
				//fadeto
				Color originalColor = img.color;
				// The original colour is captured per element and put back on completion; without
				// that, the element would stay transparent when it is shown again.
				HOTween.To(img, tweenDuration, new TweenParms().Prop("color", img.color.SetA(0))
				           .UpdateType(UpdateType.TimeScaleIndependentUpdate)
				           .OnComplete(delegate()
				                       {
					//restore original color
					img.color = originalColor;
				}));
				
			}

			foreach (TMPro.TextMeshProUGUI systemButtonText in systemButton.GetComponentsInChildren<TMPro.TextMeshProUGUI>())
			{				
				TMPro.TextMeshProUGUI txt = systemButtonText;
				//fadeout
				Color originalColor = txt.color;
				HOTween.To(txt, tweenDuration, new TweenParms().Prop("color", txt.color.SetA(0))
				           .UpdateType(UpdateType.TimeScaleIndependentUpdate)
				           .OnComplete(delegate()
				            		{
					//restore original color
					txt.color = originalColor;
				}));

			}

			Transform butt = systemButton;
			// Deactivation is scheduled 0.1 s before the fade ends, so the object disappears just
			// before it reaches full transparency.
			Timer.DelayedExecute(() => {GlitchDebug.Log("////////////////////////////////////////////////  + SystemButtons deactivated: " + butt.name, "GUI"); butt.transform.gameObject.SetActive(false);}, tweenDuration-0.1f, true);
		}
		
		//fadeout for decorations
		
		foreach (Transform decoration in guiGroup.guiDecoration)
		{
			
			foreach (UnityEngine.UI.Image decorationImage in decoration.GetComponentsInChildren<UnityEngine.UI.Image>())
			{

				UnityEngine.UI.Image img = decorationImage;
				//fadeto
				Color originalColor = img.color;
				HOTween.To(img, tweenDuration, new TweenParms().Prop("color", img.color.SetA(0))
				           .UpdateType(UpdateType.TimeScaleIndependentUpdate).OnComplete(delegate()
				                                                                         {
					//restore original color
					img.color = originalColor;
				}));
			}

			foreach (TMPro.TextMeshProUGUI decorationText in decoration.GetComponentsInChildren<TMPro.TextMeshProUGUI>())
			{
				TMPro.TextMeshProUGUI txt = decorationText;
				//fadeout
				Color originalColor = txt.color;
				HOTween.To(txt, tweenDuration, new TweenParms().Prop("color", txt.color.SetA(0))
				           .UpdateType(UpdateType.TimeScaleIndependentUpdate).OnComplete(delegate()
				                                                                         {
					//restore original color
					txt.color = originalColor;
				}));
			}

			Transform decor = decoration;
			Timer.DelayedExecute(() =>  {GlitchDebug.Log("////////////////////////////////////////////////  + Decorations deactivated: " + decor.name, "GUI"); decor.transform.gameObject.SetActive(false);}, tweenDuration-0.1f, true);
		}
	}

	/// <summary>
	/// Sets the background to a solid colour with no sprite, hides the old layout, and switches the
	/// group at once; old buttons and decorations are not hidden here. The background fades out
	/// over duration/5, then the new layout appears with its buttons scattered into place. For
	/// Settings the buttons fade in; otherwise buttons and decorations drop 200 units into place
	/// after duration/3.
	/// </summary>
	void DoSpecial(GameState gameState, float duration)
	{
		//Hide Previous Background
		HOTween.Kill(BlurredBackground);
		
		BlurredBackground.sprite = null;
		
		BlurredBackground.gameObject.SetActive(true);
		
		BlurredBackground.color = new Color(0.26666668f, 0.21960784f, 0.16470589f);
		
		if (currentGUIGroup.guiLayoutsScreen!=null)
		{
			currentGUIGroup.guiLayoutsScreen.gameObject.SetActive(false);
		}
		
		//current GameObject
		GlitchDebug.Log("/////////////////////////////////////" + " " + gameState, "GUI");
		
		currentGUIGroup = GetGUIGroupByGameState((int)gameState);
		
		//make Systembuttons visible
		if (gameState == GameState.State_Settings)
		{
			//turn on components straight away
			FadeInGuiButtonsAndDecorations(currentGUIGroup, duration*2/3, duration/3);
		}
		else
		{
			foreach (Transform systemButton in currentGUIGroup.guiButtonGroup)
			{
				GlitchDebug.Log("////////////////////////////////////////////////  + SystemButtons Active", "GUI");
				systemButton.transform.gameObject.SetActive(true);
				// The object is raised first, and the tween target is computed from the raised
				// position minus 200, so it lands back where it started.
				systemButton.transform.position = systemButton.transform.position + Vector3.up*200;
				
				HOTween.To(systemButton.transform, duration*2/3, new TweenParms().Prop("position", systemButton.transform.position-Vector3.up*200)
				           .Delay(duration/3).UpdateType(UpdateType.TimeScaleIndependentUpdate));
			}
		}
		
		//make decorations visible
		foreach (Transform decoration in currentGUIGroup.guiDecoration)
		{
			GlitchDebug.Log("////////////////////////////////////////////////  + Decorations Active", "GUI");
			// Decorations get the drop in every state, including Settings.
			decoration.gameObject.SetActive(true);
			decoration.transform.position = decoration.transform.position + Vector3.up*200;

			HOTween.To(decoration.transform, duration*2/3, new TweenParms().Prop("position", decoration.transform.position-Vector3.up*200)
			           .Delay(duration/3).UpdateType(UpdateType.TimeScaleIndependentUpdate));
		}
		
		HOTween.To(BlurredBackground, duration/5, new TweenParms().Prop("color", BlurredBackground.color.SetA(0))
		           .UpdateType(UpdateType.TimeScaleIndependentUpdate)
		           .OnComplete(delegate()
		                       {
			BlurredBackground.gameObject.SetActive(false);
			
			//fade the ModalWindow in
			if (currentGUIGroup.guiLayoutsScreen!=null)
			{
				currentGUIGroup.guiLayoutsScreen.gameObject.SetActive(true);

				foreach (UnityEngine.UI.Button button in currentGUIGroup.guiLayoutsScreen.GetComponentsInChildren<UnityEngine.UI.Button>())
				{
					//make the buttons spread out
					float tweenDelay = UnityEngine.Random.Range(duration/10, duration/5);
					float tweenDurationButton = UnityEngine.Random.Range(duration*3/5, duration*4/5);
					HOTween.From(button.transform, tweenDurationButton, new TweenParms().Prop("localPosition", button.transform.localPosition + UnityEngine.Random.insideUnitSphere.withZ(0)*20)
					             .UpdateType(UpdateType.TimeScaleIndependentUpdate).Delay(tweenDelay));
					
					//fade in buttons
					if (button.targetGraphic!=null)
					{
						// targetGraphic and the first child text fade in from transparent on the
						// same timing as the button's movement.
						HOTween.From(button.targetGraphic, tweenDurationButton, new TweenParms().Prop("color", button.targetGraphic.color.SetA(0))
						             .Delay(tweenDelay).UpdateType(UpdateType.TimeScaleIndependentUpdate));
					}
					
					TMPro.TextMeshProUGUI text = button.GetComponentInChildren<TMPro.TextMeshProUGUI>();
					if (text != null)
					{
						HOTween.From(text, tweenDurationButton, new TweenParms().Prop("color", text.color.SetA(0))
						             .Delay(tweenDelay).UpdateType(UpdateType.TimeScaleIndependentUpdate));
					}
				}
				
			}
		}
		           ));
		
	}

	void PlaceholderTransition(GameState gameState, float duration)
	{		
		// Waits the full duration, then switches with None and zero duration, so objects appear
		// with no tween. The input lock from SetGUILayout lasts 0.2 s longer than the wait.
		Timer.DelayedExecute(delegate() { SimpleLeftOrRight(gameState, TransitionType.None, 0f); }, duration, true);
	}

	//slides the next layout in from the left, or from the right for SlideRight
	void SimpleLeftOrRight(GameState gameState, TransitionType transition, float duration)
	{
		// Incoming objects start Screen.width away: to the left for SlideLeft (and None), to the
		// right for SlideRight. HideSimpleLeftOrRight moves outgoing objects the opposite way.
		Vector3 positionOffset = Vector3.left*Screen.width;

		if (transition == TransitionType.SlideRight)
		{
			positionOffset = Vector3.right*Screen.width;
		}

		//keep track of next game group
		nextGUIGroup = GetGUIGroupByGameState((int)gameState);

		//turn off current layouts and buttons
		if (currentGUIGroup != null)
		{
			// nextGUIGroup must be set before this call and cleared after it, because the hide
			// step compares names against it to leave shared buttons and decorations alone.
			HideSimpleLeftOrRight(duration, transition);
		}

		// Cleared so later code that reads nextGUIGroup does not see this transition's target.
		nextGUIGroup = null;
		
		//do the transition
		if (GameController.Instance != null)
		{

			//current GameObject
			GlitchDebug.Log("/////////////////////////////////////" + " " + gameState, "GUI");
			
			// A null group here, when no GUIGroup matches the state, throws on the loops below.
			currentGUIGroup = GetGUIGroupByGameState((int)gameState);

			//set new
			foreach (Transform systemButton in currentGUIGroup.guiButtonGroup)
			{
				GlitchDebug.Log("////////////////////////////////////////////////  + SystemButtons Active: " + systemButton.name, "GUI");

				//disable button if it has one
				UnityEngine.UI.Button ownButton = systemButton.GetComponent<UnityEngine.UI.Button>();

				if (ownButton!=null)
				{
					// New buttons stay non-interactable for the slide's duration, which is zero
					// under PlaceholderTransition.
					ownButton.interactable = false;
					//enable it after duration
					Timer.DelayedExecute(() => ownButton.interactable = true, duration, true);
				}
				// Only objects that are inactive are activated and slid in; objects shared with
				// the old group stay active and in place.
				if (systemButton.gameObject.activeSelf==false)
				{
					systemButton.transform.gameObject.SetActive(true);
					if (transition!=TransitionType.None)
						HOTween.From(systemButton.transform, duration, new TweenParms().Prop("position", systemButton.transform.position+positionOffset));
				}
			}
			
			//make decorations visible
			foreach (Transform decoration in currentGUIGroup.guiDecoration)
			{
				GlitchDebug.Log("////////////////////////////////////////////////  + Decorations Active: " + decoration.name, "GUI");
				
				if (decoration.gameObject.activeSelf==false)
				{
					decoration.gameObject.SetActive(true);
					if (transition!=TransitionType.None)
						HOTween.From(decoration.transform, duration, new TweenParms().Prop("position", decoration.transform.position+positionOffset));
				}
			}
			
			// The layout is always activated, and it slides in only when a transition is given.
			if (currentGUIGroup.guiLayoutsScreen!=null)
			{
				currentGUIGroup.guiLayoutsScreen.gameObject.SetActive(true);
				if (transition!=TransitionType.None)
					HOTween.From(currentGUIGroup.guiLayoutsScreen, duration, new TweenParms().Prop("position", currentGUIGroup.guiLayoutsScreen.position+positionOffset)
				         );
			}
		}
		else
		{
			GlitchDebug.Log("No GameDataController Created", "GUI");
		}
	}
	
	/// <summary>
	/// Moves the outgoing group out the side opposite the incoming slide. A layout slides out, then
	/// is deactivated and put back at its start position; with None it is hidden at once. A button
	/// or decoration whose name appears in nextGUIGroup is left untouched, and all others slide
	/// out. The modal window is hidden immediately.
	/// </summary>
	public void HideSimpleLeftOrRight(float duration, TransitionType transition)
	{
		Vector3 positionOffset = Vector3.right*Screen.width;
		
		if (transition == TransitionType.SlideRight)
		{
			positionOffset = Vector3.left*Screen.width;
		}

		//turn off old systembuttons and decorations

		//set layout objects on top of the display objects
		//but first lets turn off the current one
		if (currentGUIGroup.guiLayoutsScreen!=null)
		{
			//do the animation here
			Transform currentLayout = currentGUIGroup.guiLayoutsScreen;
			Vector3 origPos = currentLayout.position;
			
			if (transition!=TransitionType.None)
				HOTween.To(currentLayout, duration, new TweenParms().Prop("position", currentLayout.position+positionOffset)
			           .OnComplete(delegate()
			                       {
				currentLayout.gameObject.SetActive(false);
				currentLayout.position = origPos;
			}));
			else
				currentLayout.gameObject.SetActive(false);
		}
		
		//Transform to GUI_SystemButtons
		//Systembuttons
		//do the transition
		//lets turn off the layout first then we will turn off all displayed objects after the transition
		
		//tween and turn off
		//all buttons: from current screen to the right
		foreach (Transform button in currentGUIGroup.guiButtonGroup)
		{
			Vector3 origPos = button.transform.position;
			Transform butt = button;
			
			//disable it first
			GlitchDebug.Log("////////////////////////////////////////////////  + SystemButtons Deactivated: " + button.name, "GUI");
			UnityEngine.UI.Button ownButton = button.GetComponent<UnityEngine.UI.Button>();
			
			if (ownButton!=null)
			{
				ownButton.interactable = false;
				//enable it after duration
				Timer.DelayedExecute(() => ownButton.interactable = true, duration, true);
			}
			
			// Matching is by name, not by reference, so two objects with the same name count as
			// shared.
			if (nextGUIGroup == null || nextGUIGroup.guiButtonGroup == null || nextGUIGroup.guiButtonGroup.Any( item => item.name.Equals(button.name)) == false)
			{
				if (transition!=TransitionType.None)
					HOTween.To(button.transform, duration, new TweenParms().Prop("position", button.transform.position + positionOffset)
				           .OnComplete(delegate()
				                       {
					
					//only turn off if it is not used by the current group
					if (currentGUIGroup.guiButtonGroup.Any( item => item.name == (butt.name)) == false)
					{
						// By completion, currentGUIGroup is already the incoming group, so an
						// object it also lists by name stays active; its position is reset either
						// way.
						butt.transform.gameObject.SetActive(false);
					}
					//set position back
					butt.transform.position = origPos;
				}));
				else
					button.transform.gameObject.SetActive(false);
			}
		}
		
		
		//Transform to GUI_Decorations
		//decorations
		//do the transition
		foreach (Transform decoration in currentGUIGroup.guiDecoration)
		{
			Vector3 origPos = decoration.transform.position;
			Transform decor = decoration;
			
			GlitchDebug.Log("////////////////////////////////////////////////  + Decorations Deavtivated: " + decoration.name, "GUI");
			
			if (nextGUIGroup == null || nextGUIGroup.guiDecoration == null || nextGUIGroup.guiDecoration.Any( item => item.name.Equals(decoration.name)) == false)
			{
				if (transition!=TransitionType.None)
					HOTween.To(decoration.transform, duration, new TweenParms().Prop("position", decoration.transform.position + positionOffset)
				           .OnComplete(delegate()
				                       {
					// Same completion rule as for buttons: deactivate only if the new current
					// group has no decoration with this name, then restore the position.
					if (currentGUIGroup.guiDecoration.Any( item => item.name == (decor.name)) == false)
						decor.transform.gameObject.SetActive(false);
					
					//set position back
					decor.transform.position = origPos;
				}));
				else
					decoration.transform.gameObject.SetActive(false);
			}
		}
		
		
		
		if (currentGUIGroup.guiModalWindow!=null)
		{
			// The modal window is hidden at once, not tweened, whatever the transition.
			currentGUIGroup.guiModalWindow.gameObject.SetActive(false);
		}
	}

	//return GUIGroup based on GameState
	public GUIGroup GetGUIGroupByGameState(int gameState)
	{
		//search list
		GUIGroup returnGUI = ListOfGUIGroups.Find(x => (int)x.gameState == gameState);
		
		// List.Find returns the first group whose state matches, or null when none does; several
		// callers index the result without checking for null.
		GlitchDebug.Log("GUI_Controller.GetGUIGroupByGameState = " + (GameState)gameState, "GUI");
		
		return returnGUI;
	}

	public void UpdateSystemButtonsLocalization()
	{
		// Localizes the first Script_GUI_SystemButtons found on this object or its children;
		// without one, the call throws.
		GetComponentInChildren<Script_GUI_SystemButtons>().LocalizeButtons();
	}

	public void PopupFailedToConnect(GlitchConnectionEvent.GlitchConnectionEventType type)
	{
		//init logic for popup failed to connect
		GlitchDebug.Log("GUI_Controller.PopupFailedToConnect", "GUI");

		// The type is stored before the window is activated, so it is already set when the window
		// becomes active.
		failToConnectEventType = type;

		ActivateCurrentModalWindow();
	}

	public void PopupDisconnect()
	{
		//init logic for popup disconnect
		GlitchDebug.Log("GUI_Controller.PopupDisconnect", "GUI");
		// The flag is raised before the modal window is activated and is never cleared here.
		disconnectionGUIState = true;
		ActivateCurrentModalWindow();
	}

	public GUIGroup GetCurrentGUIGroup()
	{
		return currentGUIGroup;
	}

	/// <summary>
	/// Activates the current group's modal window; a missing group or window is only logged with
	/// the current state, with no exception.
	/// </summary>
	public void ActivateCurrentModalWindow()
	{
		GUIGroup gui = GetCurrentGUIGroup();

		if (gui != null)
		{
			Transform modalWindow = gui.guiModalWindow;

			if (modalWindow != null)
			{
				modalWindow.gameObject.SetActive(true);
			}
			else
			{
				GlitchDebug.Log("There is not ModalWidow associated with GameState." + GameController.Instance.GetCurrentGameState(), "error");
			}
		}
		else
		{
			GlitchDebug.Log("There is not GUIGroup associated with this GameState." + GameController.Instance.GetCurrentGameState(), "error");
		}
	}

	public void GoToAppStore(string url)
	{
		// The string goes straight to Application.OpenURL, so any URL passed here is opened.
		Application.OpenURL(url);
	}
}
