/*
 * Shows a game name on a legacy UI Text separator label.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ItemSeparator : MonoBehaviour
{
    public Text GameNameValue;

    public void SetGameName(string gameName)
    {
        GameNameValue.text = gameName;
    }
}
