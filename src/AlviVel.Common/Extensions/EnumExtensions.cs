/*
 * Adds a `Wrap` extension that puts any enum value into a new `WrappedEnum<T>`.
 */
using AlviVel.Common.Shared;
using AlviVel.Common.Support;
using System;

namespace AlviVel.Common.Extensions
{
    public static class EnumExtensions
    {
        [return: NoNullReturnValue]
        public static WrappedEnum<T> Wrap<T>(this T e) where T : struct, Enum => new WrappedEnum<T>(e);
    }
}
