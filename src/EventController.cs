/*
 * Holds the game-wide delegates for mini-game start, pause and finish and for in-game score and
 * meter updates, behind one persistent instance created from a Resources prefab on first access.
 */
using UnityEngine;

public class EventController : MonoBehaviour {
    private static EventController _instance;

    public static EventController Instance {
        get {
            // Instantiate runs the prefab's Awake, which registers it as _instance; the assignment
            // below picks up the same component.
            if (_instance == null) {
                GlitchDebug.Log("************************** This is the first time EventController is instantiated **************************", "GUI");
                GameObject eventControllerObject = Instantiate(Resources.Load("_EventController", typeof(GameObject))) as GameObject;
                _instance = eventControllerObject.GetComponent<EventController>();
            }
            return _instance;
        }
    }
    
    
    public static bool IsInstantiated() {
        return !(_instance == null );
    }

    /// <summary>
    /// Keeps the first instance across scenes and destroys later copies, so a scene copy that wakes
    /// before first access becomes the instance.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != _instance)
        {
            Destroy(gameObject);
        }
    }

    #region EVENTS

    public InGameEnded OnMiniGameFinished;

    public delegate void InGameEnded(float scoreParameter1, float ScoreParameter2);

    public InGamePause OnMiniGamePaused;

    public delegate void InGamePause();

    public InGameStart OnMiniGameStarted;

    public delegate void InGameStart();


    public IngameGUIActions OnUpdateScore;
    public IngameGUIActions OnUpdateOMeter;

    public delegate void IngameGUIActions(float value);

    #endregion
}
