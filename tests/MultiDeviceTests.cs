/*
 * The local device is driven with Click and Run, and the peer is driven by text commands written
 * to its standard input. The peer's progress is read from what its show command prints. All tests
 * use the master server started by ToMultiplayerMenu on the MasterServerPort preference. Host
 * clicks New and returns the lobby code, and JoinedBy has the peer type that code and waits until
 * both lobbies show the join. The waits are bounded loops that mix frames with real sleeps, so
 * each one fails after a fixed number of rounds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// Multi-device play: this test process is one device, a second example player (its own process and data folder) is the other;
// the master server runs in-process on settings.json's port.
public class MultiDeviceTests : GameTest
{
    static void ToMultiplayerMenu()
    {
        ToMainMenu();
        // The returned listener is dropped, so the server keeps serving on background threads for
        // the rest of the test process.
        try { MasterServerProgram.Start(PlayerPrefs.GetInt("MasterServerPort")); }
        catch (SocketException) { } // already running (an earlier test, or one started by hand)
        Click("Multiplayer");
    }

    // Network replies arrive between frames, so frames run in real time until they came.
    static void RunUntil(Func<bool> done)
    {
        // At most 300 rounds: 30 seconds of game time plus about 3 seconds of sleep. The assert
        // checks done once more, so the test fails if the condition never held.
        for (int i = 0; i < 300 && !done(); i++)
        {
            Run(0.1f);
            Thread.Sleep(10);
        }
        Assert.True(done());
    }

    static string Host()
    {
        Click("New");
        RunUntil(() => MultiplayerConnector.Instance.hostSucceeded);
        return MultiplayerConnector.Instance.lobby;
    }

    static void JoinedBy(Peer peer)
    {
        string code = Host();
        // The code is typed in lowercase, so joining has to accept it regardless of case; the peer
        // must then show it as hosted.
        peer.Send("click Multiplayer", "click Join", "type LobbyCode " + code.ToLowerInvariant(), "click JoinGame");
        peer.WaitFor("MDLobby/LobbyCode: " + code);
        RunUntil(() => Screen().Contains("StartGame/Label: Start game"));
    }

    [Fact]
    public void HostRegistersItsCodeAndBothSeeThePlayersInTheLobby()
    {
        using (var peer = new Peer())
        {
            ToMultiplayerMenu();
            JoinedBy(peer);

            Assert.Contains("Tell your friends this code!", Screen());
            // The host is the first, local player and the joined peer is the second, remote one;
            // on the peer's screen it is Player2 that reads You.
            Assert.Equal(2, PlayerController.Instance.ListOfPlayers.Count);
            Assert.True(PlayerController.Instance.ListOfPlayers[0].local);
            Assert.False(PlayerController.Instance.ListOfPlayers[1].local);
            peer.WaitFor("MDLobby/Players/Player2/You: You");
        }
    }

    [Fact]
    public void StartPlaysTheSameGameOnBothAndScoresAndWinnerAreExchanged()
    {
        using (var peer = new Peer())
        {
            ToMultiplayerMenu();
            JoinedBy(peer);
            Click("StartGame");
            Assert.Equal(GameState.State_GameIntro, State);
            // The whole card line is taken, and the peer must show the same trimmed line, so both
            // devices picked the same game.
            string gameName = Array.Find(Screen().Split('\n'), line => line.Contains("Card/GameName: "));
            peer.WaitFor(gameName.Trim());

            Click("Start");
            peer.Send("wait 1", "click Start", "axis Vertical 1"); // the card shows at once, its level loads behind it
            // These commands are sent again on every WaitFor round until the peer reaches its
            // score state.
            peer.WaitFor("State: State_SD_Score", "click TutorialOK", "wait 2");
            // Index 1 is the peer, as in ListOfPlayers.
            RunUntil(() => MultiplayerConnector.Instance.playerFinished[1]);
            int peerScore = PlayerController.Instance.ListOfPlayers[1].currentScore;

            // Ending the local game with 5000 points; the asserts expect Player1 to win with it
            // and both screens to show the same result.
            UnityEngine.Object.FindObjectOfType<MiniGameControl>().GoToResultsScreen(5000, 0);
            Run(1);
            Assert.Contains("Players/Player2/ScoreValue: " + peerScore, Screen());
            Assert.Contains("Players/Player1/Winner: Winner!", Screen());
            peer.WaitFor("Players/Player1/ScoreValue: 5000");
            peer.WaitFor("Players/Player1/Winner: Winner!");
        }
    }

    [Fact]
    public void QuitDisconnectsAndTheOtherDeviceIsTold()
    {
        using (var peer = new Peer())
        {
            ToMultiplayerMenu();
            JoinedBy(peer);
            peer.Send("wait 1", "click Quit", "click Yes");
            peer.WaitFor("State: State_MultiplayerMenu");
            RunUntil(() => Screen().Contains("The connection was lost."));
            Click("Yes");
            Assert.Equal(GameState.State_MultiplayerMenu, State);
        }
    }

    [Fact]
    public void NewAfterTheHotSeatSignUpHostsWithTheLocalPlayer()
    {
        ToMultiplayerMenu();
        // Going through the hot-seat sign-up and back first checks that New still hosts with just
        // the local player.
        Click("Play");
        Click("Back");
        Host();
        Assert.True(PlayerController.Instance.ListOfPlayers[0].local);
        Assert.Single(PlayerController.Instance.ListOfPlayers);
    }

    [Fact]
    public void AShortCodeShakesAndAWrongCodeFailsToJoin()
    {
        ToMultiplayerMenu();
        Click("Join");
        Program.TypeText("LobbyCode", "ab");
        // Program.Click here runs no frames, so after 0.1 s the field is caught mid-shake, scaled
        // above 1.
        Program.Click("JoinGame");
        Run(0.1f);
        Assert.True(UnityEngine.Object.FindObjectOfType<UnityEngine.UI.InputField>().transform.localScale.x > 1f);

        Program.TypeText("LobbyCode", "zzzzz");
        Click("JoinGame");
        RunUntil(() => Screen().Contains("Could not join the game."));
        Assert.Equal(GameState.State_MD_JoinGame, State);
        Click("No");
        Assert.Contains("JoinGame", Screen());
    }

    [Fact]
    public void JoinWithoutMasterServerSaysSo()
    {
        ToMultiplayerMenu();
        // Port 0 lets the system pick a free port; stopping the listener right away leaves nothing
        // listening there. The preference is changed only after the server started on the real
        // port.
        var unused = new TcpListener(IPAddress.Loopback, 0);
        unused.Start();
        PlayerPrefs.SetInt("MasterServerPort", ((IPEndPoint)unused.LocalEndpoint).Port);
        unused.Stop();

        Click("Join");
        Program.TypeText("LobbyCode", "ABCDE");
        Click("JoinGame");
        RunUntil(() => Screen().Contains("Could not reach the game server."));
    }

    // The other device: an example player in its own process and data folder, fed commands on standard input.
    sealed class Peer : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();

        public Peer()
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            // The example player assembly is expected next to the test assembly and is run through
            // dotnet.
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            info.ArgumentList.Add("--data");
            info.ArgumentList.Add(Path.Combine(Path.GetTempPath(), "wbb-tests", Guid.NewGuid().ToString("N")));
            process = Process.Start(info);
            // The output handlers run on other threads, so the buffer is used only under its lock;
            // standard error is read and discarded.
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Queued at once; the peer works through them as it reads its input.
            Send("click Accept", "click TapToStart", "click StoryButton1", "click StoryButton2", "wait 2");
        }

        public void Send(params string[] commands)
        {
            foreach (string command in commands)
                process.StandardInput.WriteLine(command);
        }

        // Runs both devices (the commands there, frames here) until the peer's screen shows the text.
        public string WaitFor(string text, params string[] commands)
        {
            // 200 rounds, each with at least 0.5 s of local game time and a 100 ms sleep.
            for (int i = 0; i < 200; i++)
            {
                int seen;
                // Only output that arrives after this mark is searched, so text shown in earlier
                // rounds does not count.
                lock (output) seen = output.Length;
                Send(commands.Length > 0 ? commands : new[] { "wait 0.5" });
                Send("show");
                // The result is ignored; clicking keeps local tutorial messages from holding the
                // local game while the test waits.
                Program.Click("TutorialOK");
                Run(0.5f);
                Thread.Sleep(100);
                string shown;
                lock (output) shown = output.ToString(seen, output.Length - seen);
                if (shown.Contains(text))
                    return shown;
            }
            throw new Exception("the other device never showed " + text);
        }

        public void Dispose()
        {
            Send("quit");
            // Gives the peer 10 seconds to quit by itself before it is killed.
            if (!process.WaitForExit(10000))
                process.Kill();
        }
    }
}
