/*
 * A touch's finger id, screen position and phase, so device touches and the mouse share one type.
 */
using UnityEngine;

namespace GlitchTouches {
	public struct GlitchTouch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;

		public GlitchTouch(int fingerId, Vector2 position, TouchPhase phase) {
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
		}
	}
}
