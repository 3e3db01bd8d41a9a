/*
 * Runs a two-device session over Unity's Network and MasterServer APIs, where one device hosts
 * under a random lobby code and others join by that code. Host starts a server that registers once
 * initialized; Join requests the host list and connects to the matching name. The joining client
 * sends its session id, and the host adds that player and broadcasts the full list. Clients
 * rebuild that list in the host's order, so player indices in later ready, finish and score RPCs
 * match everywhere. WaitForConnection reports a failed join after ten seconds unless a list
 * arrives first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using SmartLocalization;

public class MultiplayerConnector : MonoBehaviour {

	#region Vars

    public bool isConnected = false;
    public bool joinFailed = false;
    
	public string lobby;

	/// <summary>
	/// Maximum incoming connections passed to Network.InitializeServer.
	/// </summary>
	private const int connectionsAllowed = 2;
	/// <summary>
	/// Game type that hosts register under and clients search, so other games' hosts are not
	/// listed.
	/// </summary>
	private const string gameTypeName = "WBB_FFA";
	public bool someoneHasConnected = false;
	public bool seedAccepted = false;
	/// <summary>
	/// Indexed by position in PlayerController's ListOfPlayers, as given by LocalPlayerIndex.
	/// </summary>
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

    /// <summary>
    /// Returns the code at once; success comes later through OnServerInitialized and the
    /// RegistrationSucceeded event.
    /// </summary>
    public string Host()
    {
        isHost = true;
        ResetConnection();
        lobby = LobbyNameGenerator();

        if (Network.InitializeServer(connectionsAllowed, 0, false) != NetworkConnectionError.NoError)
            ConnectionFailed(GlitchConnectionEvent.GlitchConnectionEventType.UnableToHostGame);

        return lobby;
    }

    /// <summary>
    /// Only asks for the host list; the connection is made in OnMasterServerEvent when the list
    /// arrives.
    /// </summary>
    public void Join(string lobbyName)
    {
        isHost = false;
        ResetConnection();
        lobby = lobbyName;
        MasterServer.ClearHostList();
        MasterServer.RequestHostList(gameTypeName);
    }

    // a multi-device game starts with the local player alone (the hot-seat sign-up may have emptied the list)
    void ResetConnection()
    {
        isConnected = joinFailed = hostSucceeded = canStartGame = someoneHasConnected = false;
        sessionID = Guid.NewGuid();
        PlayerController.Instance.ClearPlayerList();
        PlayerController.Instance.InstantiatePlayer(true, sessionID);
        MasterServer.ipAddress = PlayerPrefs.GetString("MasterServerIP");
        MasterServer.port = PlayerPrefs.GetInt("MasterServerPort");
    }

    /// <summary>
    /// Only a client sets joinFailed; a host just gets the popup.
    /// </summary>
    void ConnectionFailed(GlitchConnectionEvent.GlitchConnectionEventType type)
    {
        StopWaitingForConnection();
        joinFailed = !isHost;
        GUI_Controller.Instance.PopupFailedToConnect(type);
    }

    void OnServerInitialized()
    {
        isConnected = true;
        MasterServer.RegisterHost(gameTypeName, lobby);
    }

    void OnFailedToConnectToMasterServer(NetworkConnectionError error)
    {
        ConnectionFailed(GlitchConnectionEvent.GlitchConnectionEventType.ConnectionToMasterServerFailed);
    }

    /// <summary>
    /// Any side marks hostSucceeded on registration, but only a client searches the list. Names
    /// must match exactly, so code AB3CD connects only to the host registered as AB3CD; no match
    /// reports a failed join.
    /// </summary>
    void OnMasterServerEvent(MasterServerEvent msEvent)
    {
        if (msEvent == MasterServerEvent.RegistrationSucceeded)
            hostSucceeded = true;

        if (msEvent != MasterServerEvent.HostListReceived || isHost)
            return;

        foreach (HostData host in MasterServer.PollHostList())
        {
            if (host.gameName == lobby)
            {
                Network.Connect(host);
                return;
            }
        }
        ConnectionFailed(GlitchConnectionEvent.GlitchConnectionEventType.UnableToJoinGame);
    }

    void OnFailedToConnect(NetworkConnectionError error)
    {
        ConnectionFailed(GlitchConnectionEvent.GlitchConnectionEventType.UnableToJoinGame);
    }

    /// <summary>
    /// The session id lets the host add this player and lets the client find itself in the list
    /// sent back.
    /// </summary>
    void OnConnectedToServer()
    {
        GetComponent<NetworkView>().RPC("AddPlayer", RPCMode.Server, sessionID.ToString());
    }

    void OnPlayerConnected(NetworkPlayer player)
    {
        someoneHasConnected = true;
    }

    [RPC]
    void AddPlayer(string playerSessionID)
    {
        PlayerController.Instance.InstantiatePlayer(false, new Guid(playerSessionID));
        canStartGame = true;
        SendPlayerList();
    }

    void OnPlayerDisconnected(NetworkPlayer player)
    {
        Disconnect();
    }

    /// <summary>
    /// Disconnect clears isConnected before Network.Disconnect, so a disconnect event caused by
    /// that call does not run Disconnect again.
    /// </summary>
    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        if (isConnected)
            Disconnect();
    }

    /// <summary>
    /// Each character is a digit with chance 0.4 (Random.value above 0.6) and a letter otherwise.
    /// If no digit has appeared by the second-to-last position, that position is forced to a digit.
    /// With the default length 5, letters up to index 2 give a code like ABC7D, so such codes
    /// always hold a digit.
    /// </summary>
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

	/// <summary>
	/// wasConnected is read before the flags are cleared, so the popup shows only for a connection
	/// that existed.
	/// </summary>
	public void Disconnect (bool throwEvents = true)
	{
        bool wasConnected = isConnected;
        isConnected = hostSucceeded = canStartGame = someoneHasConnected = false;
        StopWaitingForConnection();
        if (isHost)
            MasterServer.UnregisterHost();
        Network.Disconnect();

        if (throwEvents && wasConnected)
            GUI_Controller.Instance.PopupDisconnect();
    }

    public void SendTournamentGameList(List<int> gameList)
    {
        // Ids travel as one comma-joined string, so [2,5,1] becomes 2,5,1.
        GetComponent<NetworkView>().RPC("ReceiveTournamentGameList", RPCMode.Others, string.Join(",", gameList.ConvertAll(x => x.ToString()).ToArray()));
    }

    [RPC]
    void ReceiveTournamentGameList(string gameList)
    {
        // Expects at least one id, since an empty list arrives as an empty string that int.Parse
        // rejects.
        GameController.Instance.TournamentListOfGames = new List<int>(Array.ConvertAll<string, int>(gameList.Split(','), int.Parse));
    }

    // the host's list is everyone's: session id, icon, score and tournament score of each player
    public void SendPlayerList()
    {
        var players = new List<string>();
        foreach (PlayerData player in PlayerController.Instance.ListOfPlayers)
            players.Add(player.playerSessionId + "," + player.playerIconId + "," + player.currentScore + "," + player.currentTournamenetScore);

        // Entries are joined with semicolons and fields with commas, so two players give
        // guid1,2,10,50;guid2,0,0,0.
        GetComponent<NetworkView>().RPC("ReceivePlayerList", RPCMode.Others, string.Join(";", players.ToArray()));
    }

    [RPC]
    void ReceivePlayerList(string players)
    {
        // Rebuilds the list in the received order: the second entry becomes playerId 1 named
        // Player1. The entry with this device's sessionID becomes currentPlayer.
        var list = new List<PlayerData>();
        foreach (string entry in players.Split(';'))
        {
            string[] values = entry.Split(',');
            var player = new PlayerData();
            player.playerId = list.Count;
            player.playerSessionId = new Guid(values[0]);
            player.playerName = "Player" + list.Count;
            player.playerIconId = int.Parse(values[1]);
            player.currentScore = int.Parse(values[2]);
            player.currentTournamenetScore = int.Parse(values[3]);
            player.local = player.playerSessionId == sessionID;
            if (player.local)
                PlayerController.Instance.currentPlayer = player;
            list.Add(player);
        }
        PlayerController.Instance.SetListOfPlayers(list);

        // A received list ends the join timeout and marks the client connected.
        StopWaitingForConnection();
        isConnected = true;
    }

	public void ResetReady(){
		for(int i = 0; i < playerIsReady.Length; i++){
			playerIsReady[i] = false;
		}
	}

	public void ResetFinished(){
		for(int i = 0; i < playerFinished.Length; i++){
			playerFinished[i] = false;
		}
	}

	/// <summary>
	/// Sent to All, so the sender's own flag is set by the same RPC.
	/// </summary>
	public void SetPlayerReady(){
		GetComponent<NetworkView>().RPC("PlayerReady", RPCMode.All, LocalPlayerIndex());
	}

	[RPC]
	void PlayerReady(int player){
		playerIsReady[player] = true;
	}

    /// <summary>
    /// Sent to Others only, so the local entry is not updated by this call.
    /// </summary>
    public void SendScore(int score)
    {
        GetComponent<NetworkView>().RPC("ReceiveScore", RPCMode.Others, LocalPlayerIndex(), score, PlayerController.Instance.currentPlayer.currentTournamenetScore);
    }

    [RPC]
    void ReceiveScore(int player, int score, int tournamentScore)
    {
        PlayerController.Instance.ListOfPlayers[player].currentScore = score;
        PlayerController.Instance.ListOfPlayers[player].currentTournamenetScore = tournamentScore;
    }

	public void SetPlayerFinished(){
		GetComponent<NetworkView>().RPC("PlayerFinished", RPCMode.All, LocalPlayerIndex());
	}

	// a player who finished is not ready for the next game until they say so
	[RPC]
	void PlayerFinished(int player){
		playerFinished[player] = true;
		playerIsReady[player] = false;
	}

	/// <summary>
	/// Returns -1 when currentPlayer is not in the list.
	/// </summary>
	int LocalPlayerIndex(){
		return PlayerController.Instance.ListOfPlayers.IndexOf(PlayerController.Instance.currentPlayer);
	}

    public void SendCommand(WBBCommands command, string parameters = null)
    {
        GetComponent<NetworkView>().RPC("ReceiveCommand", RPCMode.Others, (int)command, parameters ?? string.Empty);
    }

    [RPC]
    void ReceiveCommand(int command, string parameters)
    {
        GlitchDebug.Log("Command " + (WBBCommands)command + " " + parameters, "info");
    }

    public void SendCommandUnreliably(WBBCommands command, string data = null)
    {
        SendCommand(command, data);
    }


    /// <summary>
    /// Invariant culture keeps the decimal point a dot, so the commas still split into exactly
    /// three parts; (1.5, 0, -2) becomes 1.5,0,-2.
    /// </summary>
    public static string VectorToString(Vector3 vector)
    {
        return vector.x.ToString(CultureInfo.InvariantCulture) + "," + vector.y.ToString(CultureInfo.InvariantCulture) + "," + vector.z.ToString(CultureInfo.InvariantCulture);
    }

    public static Vector3 StringToVector(string vector)
    {
        string[] arr = vector.Split(',');
        return new Vector3(float.Parse(arr[0], CultureInfo.InvariantCulture), float.Parse(arr[1], CultureInfo.InvariantCulture), float.Parse(arr[2], CultureInfo.InvariantCulture));
    }

    // the game list goes with the start: a new tournament (Play again) has a new one
    public void StartGame(int game = 0)
    {
        // Takes the lobby off the master server list before the game starts.
        MasterServer.UnregisterHost();
        SendTournamentGameList(GameController.Instance.TournamentListOfGames);
        ResetReady();
        GetComponent<NetworkView>().RPC("ReceiveStartGame", RPCMode.Others, game);
    }

    [RPC]
    void ReceiveStartGame(int game)
    {
        ResetReady();
        GameController.Instance.SetNextGameTournament((int)GameMode.MultiDevice);
    }

    public void ForceDisconnect()
    {
        Disconnect(false);
    }

    /// <summary>
    /// Restarts the ten-second timeout, stopping any earlier one.
    /// </summary>
    public void WaitForConnection()
    {
        StopWaitingForConnection();
        waitingForConnection = StartCoroutine(WaitingForConnection());
    }

    System.Collections.IEnumerator WaitingForConnection()
    {
        yield return new WaitForSeconds(10);
        // Cleared before ConnectionFailed, so its StopWaitingForConnection finds nothing to stop.
        waitingForConnection = null;
        ConnectionFailed(GlitchConnectionEvent.GlitchConnectionEventType.UnableToJoinGame);
    }

    void StopWaitingForConnection()
    {
        if (waitingForConnection != null)
            StopCoroutine(waitingForConnection);
        waitingForConnection = null;
    }
}
