using UnityEngine;

public static class Physics2DExtension {
	// The hit under the point that is drawn in front (highest sorting order), or an empty hit.
	public static RaycastHit2D LinecastFrontmost(Vector3 position, int layerMask)
	{
		RaycastHit2D[] hits = Physics2D.LinecastAll(position, position, layerMask);
		RaycastHit2D frontmost = new RaycastHit2D();
		int frontmostOrder = int.MinValue;
		foreach (RaycastHit2D hit in hits)
		{
			if (hit.collider == null)
			{
				continue;
			}
			SpriteRenderer spriteRenderer = hit.transform.GetComponentInChildren<SpriteRenderer>();
			int order = spriteRenderer != null ? spriteRenderer.sortingOrder : 0;
			if (frontmost.collider == null || order > frontmostOrder)
			{
				frontmost = hit;
				frontmostOrder = order;
			}
		}
		return frontmost;
	}
}
