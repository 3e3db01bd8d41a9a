/*
 * Turns device touches, or when there are none the left mouse button, into one list of GlitchTouch
 * values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GlitchTouches {
	public static class InputHelper {
		private static Vector3 lastMousePosition;

		//the device's touches; without any, the mouse is one touch with fingerId 0
		public static IEnumerable<GlitchTouch> GetTouches() {
			List<GlitchTouch> touches = new List<GlitchTouch>();
			for (int i = 0; i < Input.touchCount; i++) {
				Touch touch = Input.GetTouch(i);
				touches.Add(new GlitchTouch(touch.fingerId, touch.position, touch.phase));
			}
			if (touches.Count > 0)
				return touches;

			// Mouse phases: the press frame gives Began, the release frame Ended, a held button
			// Moved if the mouse moved since the last call or else Stationary; no button gives an
			// empty list.
			Vector3 mousePosition = Input.mousePosition;
			if (Input.GetMouseButtonDown(0))
				touches.Add(new GlitchTouch(0, mousePosition, TouchPhase.Began));
			else if (Input.GetMouseButtonUp(0))
				touches.Add(new GlitchTouch(0, mousePosition, TouchPhase.Ended));
			else if (Input.GetMouseButton(0))
				touches.Add(new GlitchTouch(0, mousePosition, mousePosition != lastMousePosition ? TouchPhase.Moved : TouchPhase.Stationary));
			// Stored on each call that reaches here, so a second call in the same frame sees no
			// movement and reports Stationary; while touches exist it is not updated.
			lastMousePosition = mousePosition;

			return touches;
		}
	}
}
