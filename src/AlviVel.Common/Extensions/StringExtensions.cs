/*
 * Small string helpers for emptiness checks, caller-tagged strings, formatting and loose
 * comparison.
 */
using AlviVel.Common.Shared;
using System;
using System.Runtime.CompilerServices;

namespace AlviVel.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Only the exact empty string counts. Whitespace such as " " is not empty.
        /// </summary>
        public static bool IsEmpty([NoNullArgument] this string str) => String.Empty.Equals(str);

        public static void ThrowIfEmpty([NoNullArgument] this string str)
        {
            if (IsEmpty(str)) throw new ArgumentException("String argument cannot be empty");
        }

        public static void ThrowIfEmpty([NoNullArgument] this string str, [NoNullArgument] string parameterName)
        {
            if (IsEmpty(str)) throw new ArgumentException("String argument cannot be empty", parameterName);
        }

        [return: NoNullReturnValue]
        public static string AppendCallerMemberName([NoNullArgument] this string str, [NoNullArgument, CallerMemberName] string caller = "") => str + ":" + caller;

        [return: NoNullReturnValue]
        public static string Format([NoNullArgument] this string format, [NoNullArgument] params object[] args) => String.Format(format, args);

        /// <summary>
        /// Both sides are trimmed and lower-cased with the current culture, so " Foo" equals "foo
        /// ".
        /// </summary>
        public static bool EqualsTrimToLower([NoNullArgument] this string str, [NoNullArgument] string strToCompare) => str.Trim().ToLower() == strToCompare.Trim().ToLower();
    }
}
