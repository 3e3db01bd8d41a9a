/*
 * Lets a player type a lobby code and join a hosted game. OnValueChange upper-cases the input as
 * it changes. LobbyNameEntered accepts only a five-character code: it asks MultiplayerConnector to
 * join and wait for the connection, and disables the join button. Any other length flashes the
 * field red with a short scale tween. Update moves to the join-lobby state once the connector
 * reports a connection, and re-enables the button after a failed join.
 */
using Holoville.HOTween;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MultiDeviceJoinGame : MonoBehaviour
{
    public TextMeshProUGUI Join;
    public TextMeshProUGUI HelpText;
    public InputField LobbyName;
    public TextMeshProUGUI ButtonJoinText;
    public Button JoinButton;
    public Text InputText;

    private bool isConnected;
    /// <summary>
    /// Field colour read in Awake and restored after the red error flash.
    /// </summary>
    private Color InputFieldColor;

    private void Awake()
    {
        InputFieldColor = LobbyName.GetComponent<Image>().color;
    }

    private void OnEnable()
    {
        isConnected = false;
        JoinButton.interactable = true;
        LobbyName.text = string.Empty;
        SetGUIText();
    }

    public void SetGUIText()
    {
        Join.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MD_JoinGameState.Label.Join");
        HelpText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MD_JoinGameState.Value.GetTheCode");
        ButtonJoinText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MD_JoinGameState.Button.Join");
        InputText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MD_JoinGameState.Label.EnterTheCode");
    }

    public void LobbyNameEntered()
    {
        // Length is the only check: any five characters are accepted, while a four-character code
        // makes the field shake.
        if (LobbyName.text.Length == 5)
        {
            GUI_Controller.Instance.SwitchButtonBackAndQuitButtons(true);
            MultiplayerConnector.Instance.Join(LobbyName.text);
            MultiplayerConnector.Instance.WaitForConnection();
            JoinButton.interactable = false;
        }
        else
        {
            LobbyName.GetComponent<Image>().color = new Color(216f / 255f, 93f / 255f, 70f / 255f);
            // Scales to 1.2 over 0.2 seconds and back (two yoyo loops), then OnComplete restores
            // the original colour.
            HOTween.To(LobbyName.transform, 0.2f,
                    new TweenParms()
                        .Prop("localScale", Vector3.one * 1.2f)
                        .Loops(2, LoopType.Yoyo).Ease(EaseType.EaseInOutSine)
                        .OnComplete(() =>
                        {
                            LobbyName.GetComponent<Image>().color = InputFieldColor;
                        }));
        }
    }

    public void OnValueChange()
    {
        var stringValue = LobbyName.text.ToUpperInvariant();
        // Assigning only on change leaves text that is already upper-case untouched.
        if (stringValue != LobbyName.text)
            LobbyName.text = stringValue;
    }

    private void Update()
    {
        // The local flag makes the state change happen once per enable.
        if (!isConnected && MultiplayerConnector.Instance.isConnected)
        {
            isConnected = true;
            GameController.Instance.UpdateGameState(GameState.State_JoinLobby);
        }

        if (!JoinButton.interactable && MultiplayerConnector.Instance.joinFailed)
        {
            JoinButton.interactable = true;
            ButtonJoinText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("MD_JoinGameState.Button.Join");
            // Clearing joinFailed means one failure re-enables the button only once.
            MultiplayerConnector.Instance.joinFailed = false;
        }
    }
}
