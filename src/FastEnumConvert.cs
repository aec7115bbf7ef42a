using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Enum to int without boxing. Usable as FastEnumConvert.ToInt32(x) and as x.ToInt32(). Callers
/// also pass a plain int (CardManager), so the constraint is struct, not Enum.
/// </summary>
public static class FastEnumConvert
{
    public static int ToInt32<T>(this T value) where T : struct
    {
        // Every enum of the game has an int underlying type, as int itself; others go the boxed way.
        if (Unsafe.SizeOf<T>() == sizeof(int))
        {
            return Unsafe.As<T, int>(ref value);
        }
        return Convert.ToInt32(value);
    }

    public static int ToInt(this ADJUST_EVENT value)
    {
        return (int)value;
    }
}
