/*
 * Returns a copy of a Color struct with its alpha replaced.
 */
using UnityEngine;

public static class ColorExtensions
{
	public static Color SetA(this Color color, float a)
	{
		color.a = a;
		return color;
	}
}
