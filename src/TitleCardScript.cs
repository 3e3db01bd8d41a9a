using UnityEngine;

/// <summary>
/// Title card (level 0): shows the terms of use popup until they are accepted
/// and leaves for the festival level and the main menu.
/// </summary>
public class TitleCardScript : MonoBehaviour
{
	private bool waitingForTOU;
	private bool sceneLoading;

	void Start()
	{
		if (IsTOUPending())
			ShowTOUPopup();
	}

	void Update()
	{
		if (waitingForTOU && !IsTOUPending())
		{
			waitingForTOU = false;
			GoToMainMenu();
		}
	}

	// ignoreTOU false: the terms must have been accepted first (the popup is shown and the load waits for Accept)
	public void LoadScene(bool ignoreTOU)
	{
		if (sceneLoading)
			return;

		if (!ignoreTOU && IsTOUPending())
		{
			ShowTOUPopup();
			waitingForTOU = true;
			return;
		}

		GoToMainMenu();
	}

	bool IsTOUPending()
	{
		return PlayerPrefs.GetInt("ShowTOUPopup", 1) != 0;
	}

	void ShowTOUPopup()
	{
		if (GUI_Controller.Instance.TOUPopup != null)
			GUI_Controller.Instance.TOUPopup.gameObject.SetActive(true);
	}

	void GoToMainMenu()
	{
		sceneLoading = true;
		GlitchDebug.Log("TitleCardScript.LoadScene: festival level and main menu", "GUI");
		GameController.Instance.UpdateGameState((int)GameState.State_OnlineMenu, true);
	}
}
