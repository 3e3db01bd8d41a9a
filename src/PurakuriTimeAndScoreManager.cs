/*
 * An empty subclass whose behaviour comes entirely from MiniGameGUIControl.
 */
using UnityEngine;

public class PurakuriTimeAndScoreManager : MiniGameGUIControl {

}
