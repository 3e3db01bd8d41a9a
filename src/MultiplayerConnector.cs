using UnityEngine;
using System.Collections.Generic;
using System;
using SmartLocalization;

public class MultiplayerConnector : MonoBehaviour {

	#region Vars

    public bool isConnected = false;
    public bool joinFailed = false;
    
	public string lobby;

	private const int connectionsAllowed = 2;
	public bool someoneHasConnected = false;
	public bool seedAccepted = false;
	public bool[] playerIsReady;
	public bool[] playerFinished;

	public bool isHost = false;

	public bool hostSucceeded = false;
	public bool canStartGame = false;

	public System.Guid sessionID;
    public Coroutine waitingForConnection;

    public const string UpperCaseAlphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ";
    public const string Numbers = "123456789";
    #endregion

    #region Properties


    private static MultiplayerConnector _instance;

    public static MultiplayerConnector Instance
    {
        get
        {
            if (_instance == null)
            {
                var instance = Instantiate(Resources.Load("_NetworkController", typeof(GameObject))) as GameObject;
                _instance = instance.GetComponent<MultiplayerConnector>();
            }

            return _instance;
        }
    }
    #endregion

    void Awake()
	{
		if (_instance == null || _instance == this)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
            transform.parent = null;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	// Use this for initialization
	void Start () {
    }
	
	void OnDestroy () {
	
	}

    public string Host()
    {
        return string.Empty;
    }

    public void Join(string lobbyName)
    {
    }

    public string LobbyNameGenerator(int length = 5)
    {
        var totalNumbers = 0;
        var Chars = new char[length];
        for (int j = 0; j < length; j++)
        {
            if (UnityEngine.Random.value > 0.6 || (totalNumbers == 0 && j == length - 2))
            {
                Chars[j] = Numbers[UnityEngine.Random.Range(0, Numbers.Length)];
                totalNumbers++;
            }
            else
            {
                Chars[j] = UpperCaseAlphabet[UnityEngine.Random.Range(0, UpperCaseAlphabet.Length)];
            }
        }
        return new string(Chars);
    }

	public void Disconnect (bool throwEvents = true)
	{
    }

    public void SendTournamentGameList(List<int> gameList)
    {
    }

    public void SendPlayerList()
    {
    }

	public void ResetReady(){
	}

	public void ResetFinished(){
		for(int i = 0; i < playerFinished.Length; i++){
			playerFinished[i] = false;
		}
	}

	public void SetPlayerReady(){
		
	}

    public void SendScore(int score)
    {
    }

	public void SetPlayerFinished(){

	}

    public void SendCommand(WBBCommands command, string parameters = null)
    {
    }

    public void SendCommandUnreliably(WBBCommands command, string data = null)
    {
    }


    public static string VectorToString(Vector3 vector)
    {
        return vector.x + "," + vector.y + "," + vector.z;
    }

    public static Vector3 StringToVector(string vector)
    {
        string[] arr = vector.Split(char.Parse(","));
        return new Vector3(float.Parse(arr[0]), float.Parse(arr[1]), float.Parse(arr[2]));
    }

    public void StartGame(int game = 0)
    {
    }



    public void ForceDisconnect()
    {
    }

    public void WaitForConnection()
    {
    }
}
