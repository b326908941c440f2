/*
 * Computes a polygon's centroid and area with the shoelace formula, joining the last vertex back
 * to the first.
 */
using UnityEngine;

public static class Centroid
{
	public static Vector2 ForPolygon(out float area, params Vector2[] points)
	{
		float crossSum = 0;
		Vector2 ret = Vector2.zero;
		for (int i = 0; i < points.Length; i++) {
			Vector2 pos = points[i];
			Vector2 next = points[(i + 1) % points.Length];
			float cross = (pos.x * next.y) - (next.x * pos.y);
			crossSum += cross;
			ret += new Vector2((pos.x + next.x) * cross, (pos.y + next.y) * cross);
		}
		
		// Cross sums and weighted sums share a sign, so winding order does not change the
		// centroid, and only the area needs Abs.
		float factor = 1 / (3 * crossSum);
		area = Mathf.Abs(crossSum) / 2;
		return new Vector2(ret.x * factor, ret.y * factor);
	}
}
