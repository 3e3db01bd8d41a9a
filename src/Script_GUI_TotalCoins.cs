using UnityEngine;
using TMPro;

public class Script_GUI_TotalCoins : MonoBehaviour {
    public TextMeshProUGUI totalCoins;

    //It should be the responsible to call the update of every GUI element
    void OnEnable()
    {
        // User.coinsEarned is read on each enable. Call UpdateGUIElements to refresh the label
        // while the object stays active.
        UpdateGUIElements();
    }

    //Update every GUI element
    public void UpdateGUIElements()
    {
        //Set the value of total coins
        totalCoins.text = User.coinsEarned.ToString();
    }
}
