/*
 * Extension helpers: parsing an enum with a fallback, reordering a card queue at random, copying a
 * card function, and formatting a time span. The copy calls object's protected MemberwiseClone,
 * which is looked up once by reflection and kept in a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public static class MyExtensions
{
    private static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

    public static T ToEnum<T>(this string value, T defaultValue = default(T)) where T : struct
    {
        T result;
        // Enum.TryParse also accepts a number such as "99", so IsDefined turns down values that no
        // member of the enum has.
        if (string.IsNullOrEmpty(value) || !Enum.TryParse(value, out result) || !Enum.IsDefined(typeof(T), result))
        {
            return defaultValue;
        }

        return result;
    }

    public static Queue<Card> Shuffle(this Queue<Card> queue)
    {
        return new Queue<Card>(queue.OrderBy(x => UnityEngine.Random.value));
    }

    public static CardFunction Clone(this CardFunction function)
    {
        // Every function holds only value fields, so a member-wise copy is independent.
        return (CardFunction)_memberwiseClone.Invoke(function, null);
    }

    public static string ToCustomString(this TimeSpan span)
    {
        // Hours come from TotalHours, so a day and a half shows as 36:00:00 rather than wrapping
        // back to 12.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds);
    }
}
