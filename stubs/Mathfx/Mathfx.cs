// Stand-in for Mathfx (a community interpolation helper for Unity, not available here): the member
// src/ScrollContentsSkill.cs calls.
using UnityEngine;

public static class Mathfx
{
    /// <summary>Eases out along a quarter sine: fast at the start, slowing into the end.</summary>
    public static float Sinerp(float start, float end, float value)
    {
        return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));
    }
}
