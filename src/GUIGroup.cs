/*
 * Groups, for the inspector, the screen, buttons, decorations and modal window shown for one
 * GameState.
 */
using System;
using UnityEngine;

namespace HoloDeck.GUI {
	[Serializable]
	public class GUIGroup {
		public GameState gameState;
		public Transform guiLayoutsScreen;
		public Transform[] guiButtonGroup = new Transform[0];
		public Transform[] guiDecoration = new Transform[0];
		public Transform guiModalWindow;
	}
}
