/*
 * Serializable description of one mini-game: ids, name, intro, tutorial messages (an empty array,
 * not null, by default), icons and bonus base value.
 */
using System;
using UnityEngine;

[Serializable]
public class GameData {
	public int gameId;
	public int LevelId;
	public string gameName;
	public string gameIntroduction;
	public TutorialMessage[] tutorialMessages = new TutorialMessage[0];
	public Sprite gameIcon;
	public Sprite gameShopIcon;
	public int bonusBaseValue;
}
