/*
 * Generic enum helpers: listing and counting the values of an enum type, and a bitwise flag test.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Vellaro.Utilities
{
    public static class EnumUtils
    {
        public static IEnumerable<T> GetValues<T>() where T : IConvertible
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        public static int GetLength<T>() where T : IConvertible
        {
            return EnumUtils.GetValues<T>().Count();
        }

        public static bool HasFlag<T>(T value, T lookingForFlag)
            where T : struct
        {
            int intValue = ((int) (object) value); // Nasty hack because .net 3.0 does not allow enums constraints & .net 3.5 is awesome

            int intLookingForFlag = (int) (object) lookingForFlag;

            // True only when every bit of the flag is set, so 6 with flag 2 gives true and a zero
            // flag always gives true. The unboxing casts above require an int-based enum.
            return (intValue & intLookingForFlag) == intLookingForFlag;
        }
    }
}
