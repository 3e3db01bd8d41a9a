/*
 * Drives a yes/no popup: on enable it sets the message and both button labels from the back-home
 * confirmation texts, and its public methods either hide the window or hide it and pass the
 * current shop item id to the shop controller.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script handle the layout of the sd alert.
/// </summary>
public class Script_GUI_PopUpFakeEnd : MonoBehaviour 
{
    #region Variables
    public  Text  PopUpLabel;
    public  Text  ButtonYeslabel;
    public  Text  ButtonNoLabel;
    
    #endregion
    //-----------------------------------------------------------------------------

    #region MonoBehaviour
    void OnEnable()
    {
        SetGUIData();
    }
    #endregion

    //-----------------------------------------------------------------------------

    #region Methods
	
    public void SetPopUpLabel(string textPopUp)
    {
        PopUpLabel.text = textPopUp;
    }

    public void SetButtonYesLabel(string buttonLabel)
    {
        ButtonYeslabel.text = buttonLabel;
    }
    
    public void SetButtonNoLabel(string buttonLabel)
    {
        ButtonNoLabel.text = buttonLabel;
    }

    /// <summary>
    /// Only deactivates this popup's object; no state elsewhere changes.
    /// </summary>
    public void HideModalWindow()
    {
        transform.gameObject.SetActive(false);
    }

    public void ConfirmBuyItem()
    {
        // The window is closed before the coin update runs.
        transform.gameObject.SetActive(false);
        ShopController.Instance.UpdateUserCoins(ShopController.Instance.GetCurrentItemId()); 
    }

    /// <summary>
    /// Method that set the text of the PopUp.
    /// </summary>
    private void SetGUIData()
    {
        // Each label is read from the localization tables on every enable, so a language change
        // shows on the next opening.
        SetPopUpLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpBackHome.Label.Confirm"));
        SetButtonYesLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpBackHome.Button.Yes"));
        SetButtonNoLabel(SmartLocalization.LanguageManager.Instance.GetTextValue("PopUpBackHome.Button.No"));
    }
    

    #endregion
}
