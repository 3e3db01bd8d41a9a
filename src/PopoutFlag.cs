/*
 * An empty serializable class in the HoloDeck.GUI namespace that carries no data.
 */
using System;

namespace HoloDeck.GUI {
	[Serializable]
	public class PopoutFlag {
	}
}
