/*
 * Easing curves that map a phase from 0 to 1 onto progress from 0 to 1.
 */
using UnityEngine;

public static class Ease
{
	public static float Cubic(float phase)
	{
		return phase * phase * phase * (phase * (6 * phase - 15) + 10);
	}
	public static float QuadOut(float phase)
	{
		return -1 * phase * (phase - 2);
	}
}
