using UnityEngine;
using SmartLocalization;

public static class PancakesHelper {

    public static BonusText MakeGreatFlipMessage() {
        BonusText bonus_text = new BonusText(LanguageManager.Instance.GetTextValue("Ingame.BonusMessage.Pancake.GreatFlip") + "!!", 1.0f, Color.yellow, MiniGameGUIControl.S_FONT_SIZE);
        return bonus_text;
    }
 }
