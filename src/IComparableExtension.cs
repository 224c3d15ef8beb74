/*
 * InRange is true only strictly between from and to, so 5.InRange(5, 10) is false.
 */
using System;
using UnityEngine;

public static class IComparableExtension
{
    public static bool InRange<T>(this T value, T from, T to) where T : IComparable<T>
    {
        // CompareTo may return any positive or negative int. Here, >= 1 means above from, and the
        // negated > -1 means below to.
        return value.CompareTo(from) >= 1 && !(value.CompareTo(to) > -1);
    }
}
