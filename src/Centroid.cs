using UnityEngine;

public static class Centroid
{
	public static Vector2 ForPolygon(out float area, params Vector2[] points)
	{
		float temp = 0;
		Vector2 ret = Vector2.zero;
		for (int i = 0; i < points.Length; i++) {
			Vector2 pos = points[i];
			Vector2 post = points[(i + 1) % points.Length];
			float fTemp = (pos.x * post.y) - (post.x * pos.y);
			temp += fTemp;
			ret += new Vector2((pos.x + post.x) * fTemp, (pos.y + post.y) * fTemp);
		}
		
		float DTemp = 1 / (3 * temp);
		area = Mathf.Abs(temp) / 2;
		return new Vector2(ret.x * DTemp, ret.y * DTemp);
	}
}
