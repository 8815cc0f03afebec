/*
 * Turns a CLR type into the column type text used in SQLite DDL, with an optional " not null"
 * suffix; the StepBlock migration builds its ALTER statement with it. Each supported type is
 * matched by exact Type equality, and any other type throws NotSupportedException.
 */
using System;
using System.Reflection;

namespace AlviVel.Mobile.Services.Database
{
    public class SqliteTypeMapper
    {
        /// <summary>
        /// Appends " not null" when notNull is set, so "integer" becomes "integer not null".
        /// </summary>
        static string IsNotNull(string val, bool notNull)
        {
            if (notNull)
            {
                return val + " not null";
            }

            return val;
        }

        public static string SqlType(Type t, bool notNull = false, int maxStringLength = 0, bool storeDateTimeAsTicks = true)
        {
            var usedT = t;
            // Because matching is exact, Nullable<T> is not unwrapped, so typeof(int?) reaches the
            // exception below.
            if ((usedT == typeof(Boolean)) ||
                (usedT == typeof(Byte)) ||
                (usedT == typeof(UInt16)) ||
                (usedT == typeof(SByte)) ||
                (usedT == typeof(Int16)) ||
                (usedT == typeof(Int32)) ||
                (usedT == typeof(UInt32)) ||
                (usedT == typeof(Int64)))
            {
                return IsNotNull("integer", notNull);
            }
            else if ((usedT == typeof(Single)) ||
                    (usedT == typeof(Double)) ||
                    (usedT == typeof(Decimal)))
            {
                return IsNotNull("float", notNull);
            }
            else if (usedT == typeof(String))
            {
                // A positive maxStringLength adds a size: (typeof(string), true, 50) gives
                // "varchar(50) not null". A length of zero or less gives plain "varchar".
                if (maxStringLength > 0)
                {
                    return IsNotNull("varchar(" + maxStringLength + ")", notNull);
                }
                else
                {
                    return IsNotNull("varchar", notNull);
                }
            }
            else if (usedT == typeof(TimeSpan))
            {
                return IsNotNull("bigint", notNull);
            }
            else if (usedT == typeof(DateTime))
            {
                // TimeSpan and DateTimeOffset always map to bigint, but DateTime follows the flag:
                // ticks give "bigint", otherwise "datetime".
                if (storeDateTimeAsTicks)
                {
                    return IsNotNull("bigint", notNull);
                }
                else
                {
                    return IsNotNull("datetime", notNull);
                }
            }
            else if (usedT == typeof(DateTimeOffset))
            {
                return IsNotNull("bigint", notNull);
            }
            else if (usedT.GetTypeInfo().IsEnum)
            {
                return IsNotNull("integer", notNull);
            }
            else if (usedT == typeof(byte[]))
            {
                return IsNotNull("blob", notNull);
            }
            else if (usedT == typeof(Guid))
            {
                // Thirty-six characters is the length of a Guid's hyphenated text form.
                return IsNotNull("varchar(36)", notNull);
            }
            else
            {
                throw new NotSupportedException("SqliteTypeMapper doesn't know how to map " + usedT);
            }
        }
    }
}
