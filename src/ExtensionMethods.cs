using System;
using UnityEngine;

/// <summary>
/// Small conversions used by the table parsers and the 2D position code.
/// </summary>
public static class ExtensionMethods
{
    /// <summary>
    /// Parses an enum member by its exact name; anything else gives the fallback.
    /// </summary>
    public static T ToEnum<T>(this string value, T fallback) where T : struct
    {
        // IsDefined with a string matches member names only, so digits and "A,B" lists fall back.
        if (value != null && Enum.IsDefined(typeof(T), value))
        {
            return (T)Enum.Parse(typeof(T), value);
        }
        return fallback;
    }

    // Drops z.
    public static Vector2 ToVec2(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    // z becomes 0.
    public static Vector3 ToVec3(this Vector2 v)
    {
        return new Vector3(v.x, v.y, 0f);
    }
}
