/*
 * Turns a CLR type into a SQLite column type string, adding " not null" when asked. Integral
 * types, bool and enums become integer; float, double and decimal become float; strings become
 * varchar, sized when a positive maximum length is given; TimeSpan and DateTimeOffset become
 * bigint; DateTime becomes bigint or datetime; byte arrays become blob; Guid becomes varchar(36).
 * Any other type throws NotSupportedException, and a nullable type such as int? is not unwrapped,
 * so it throws too.
 */
using System;
using System.Reflection;

namespace AlviVel.Mobile.DataAccess.Database
{
    public class SqliteTypeMapper
    {
        static string IsNotNull (string val, bool notNull)
        {
            // Example: ("integer", true) gives "integer not null".
            return (notNull ? val + " not null" : val);
        }

        public static string SqlType(Type t, bool notNull = false, int maxStringLength = 0, bool storeDateTimeAsTicks = true)
        {
            var tt = t;
            if ((tt == typeof(bool))
                || (tt == typeof(byte))
                || (tt == typeof(ushort))
                || (tt == typeof(sbyte))
                || (tt == typeof(short))
                || (tt == typeof(int))
                || (tt == typeof(uint))
                || (tt == typeof(long)))
            {
                return IsNotNull("integer", notNull);
            }
            else if ((tt == typeof(float))
                     || (tt == typeof(double))
                     || (tt == typeof(decimal)))
            {
                return IsNotNull("float", notNull);
            }
            else if (tt == typeof(string))
            {
                // A length of 50 gives "varchar(50)"; zero or a negative length gives a plain
                // "varchar".
                if (maxStringLength > 0)
                {
                    return IsNotNull("varchar(" + maxStringLength + ")", notNull);
                }
                else
                    return IsNotNull("varchar", notNull);
            }
            else if (tt == typeof(TimeSpan))
            {
                return IsNotNull("bigint", notNull);
            }
            else if (tt == typeof(DateTime))
            {
                // With the default storeDateTimeAsTicks set to true, DateTime is stored as bigint
                // ticks.
                return storeDateTimeAsTicks ? IsNotNull("bigint", notNull) : IsNotNull("datetime", notNull);
            }
            else if (tt == typeof(DateTimeOffset))
            {
                return IsNotNull("bigint", notNull);
            }
            else if (t.GetTypeInfo().IsEnum)
            {
                return IsNotNull("integer", notNull);
            }
            else if (tt == typeof(byte[]))
            {
                return IsNotNull("blob", notNull);
            }
            else if (tt == typeof(Guid))
            {
                // Holds the 36-character text form of a Guid.
                return IsNotNull("varchar(36)", notNull);
            }
            else
            {
                throw new NotSupportedException("SqliteTypeMapper doesn't know how to map " + t);
            }
        }
    }
}
