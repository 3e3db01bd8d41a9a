using UnityEngine;

public class BonusText
{
    public string bonusString;
    public float duration;
    public Color color;
    public int fontSize;

    /// <summary>
    /// Stores each argument unchecked, so null text or a negative duration is kept as given.
    /// </summary>
    public BonusText(string bonusString,float duration,Color color,int fontSize)
    {
        this.bonusString = bonusString;
        this.duration = duration;
        this.color = color;
        this.fontSize = fontSize;
    }
    /// <summary>
    /// Leaves every field at its default: null text, zero duration and zero font size.
    /// </summary>
    public BonusText()
    {

    }
}
