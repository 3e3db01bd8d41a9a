/*
 * Builds the great-flip bonus text from the localized string plus two exclamation marks, in
 * yellow.
 */
using UnityEngine;
using SmartLocalization;

public static class PancakesHelper {

    public static BonusText MakeGreatFlipMessage() {
        return new BonusText(LanguageManager.Instance.GetTextValue("Ingame.BonusMessage.Pancake.GreatFlip") + "!!", 1.0f, Color.yellow, MiniGameGUIControl.S_FONT_SIZE);
    }
 }
