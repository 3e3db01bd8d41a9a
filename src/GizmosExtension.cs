/*
 * Adds a Gizmos helper that draws a rect as four lines joining its corners.
 */
using UnityEngine;

public static class GizmosExtension {
	// Outline of the rect in the XY plane.
	public static void DrawRect(Rect rect)
	{
		// Corners run from (x, y) to (x + width, y + height) at z 0; a rect at (1, 2) sized 3 by 4
		// gives (1, 2), (4, 2), (1, 6) and (4, 6).
		Vector3 bottomLeft = new Vector3(rect.x, rect.y, 0);
		Vector3 bottomRight = new Vector3(rect.x + rect.width, rect.y, 0);
		Vector3 topLeft = new Vector3(rect.x, rect.y + rect.height, 0);
		Vector3 topRight = new Vector3(rect.x + rect.width, rect.y + rect.height, 0);
		Gizmos.DrawLine(bottomLeft, bottomRight);
		Gizmos.DrawLine(bottomRight, topRight);
		Gizmos.DrawLine(topRight, topLeft);
		Gizmos.DrawLine(topLeft, bottomLeft);
	}
}
