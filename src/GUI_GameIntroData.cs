/*
 * Empty serializable class that carries no intro data yet.
 */
using System;

namespace HoloDeck.GUI {
	[Serializable]
	public class GUI_GameIntroData {
	}
}
