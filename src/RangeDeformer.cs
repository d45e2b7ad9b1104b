/*
 * Clamps a distance to at least min and at most a cap set by range and dot.
 */
using UnityEngine;

[System.Serializable]
public class RangeDeformer
{
	public float forwardMultiplier = 0.9f;
	public float baseMultiplier = 0.5f;
	public float DeformDistance(float dis, float min, float range, float dot)
	{
		// With range 10 and dot 1 the cap is 9 + 5 = 14, so a distance of 20 becomes 14.
		return Mathf.Clamp(dis, min, forwardMultiplier * range + baseMultiplier * range * dot);
	}
}
