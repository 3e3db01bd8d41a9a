/*
 * Flips ButtonOn on each click and tints the button image red when on, white when off.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour {
    public bool ButtonOn;
    public Button MyButton;

    public void BeenClicked()
    {
        ButtonOn = !ButtonOn;
        if (ButtonOn)
        { 
            MyButton.image.color = Color.red;  
        }
        else
        {
            MyButton.image.color = Color.white;
        }
    }
}
