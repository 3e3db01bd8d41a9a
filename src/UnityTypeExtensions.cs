/*
 * Extension helpers that return altered copies of colors and vectors, plus a random point in a
 * rect. The structs are passed by value, so the caller's originals never change.
 */
using UnityEngine;

public static class UnityTypeExtensions {
	public static Color SetA(this Color color, float a)
	{
		color.a = a;
		return color;
	}

	public static Vector3 withX(this Vector3 v, float x)
	{
		return new Vector3(x, v.y, v.z);
	}

	public static Vector3 withY(this Vector3 v, float y)
	{
		return new Vector3(v.x, y, v.z);
	}

	public static Vector3 withZ(this Vector3 v, float z)
	{
		return new Vector3(v.x, v.y, z);
	}

	public static Vector3 withXY(this Vector3 v, float x, float y)
	{
		return new Vector3(x, y, v.z);
	}

	public static Vector3 addY(this Vector3 v, float y)
	{
		return new Vector3(v.x, v.y + y, v.z);
	}

	public static Vector3 addVector2(this Vector3 v, Vector2 add)
	{
		return new Vector3(v.x + add.x, v.y + add.y, v.z);
	}

	// A random point inside the rect.
	public static Vector2 insideRect(this Rect rect)
	{
		// Random.Range on floats includes both ends, so a point can fall exactly on the rect's far
		// edges.
		return new Vector2(Random.Range(rect.x, rect.x + rect.width), Random.Range(rect.y, rect.y + rect.height));
	}
}
