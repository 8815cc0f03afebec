/*
 * Keeps a fixed map from types to short alias strings, split into types that need a type check and
 * types that do not, and publishes their union as All. The static constructor builds both maps and
 * checks them before it assigns All. A failed check therefore surfaces as a
 * TypeInitializationException on first use of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlviVel.Common.Basic;
using AlviVel.Common.Extensions;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Serialisation
{
    public static class StaticTypeQualifierAliases
    {
        public static readonly IDictionary<Type, string> All;

        private static readonly Dictionary<Type, string> Validated;
        private static readonly Dictionary<Type, string> UnValidated;

        public static bool RequiresTypeCheck(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            // Only exact keys of UnValidated return false. A type in neither map, or a subclass of
            // BasicObject, returns true.
            return !UnValidated.ContainsKey(type);
        }

        static StaticTypeQualifierAliases()
        {
            Validated = new Dictionary<Type, string>
                        {
                            { typeof(bool), "Bool" },
                            { typeof(byte), nameof(Byte) },
                            { typeof(Int16), "Int16" },
                            { typeof(Int32), "Int32" },
                            { typeof(Int64), "Int64" },
                            { typeof(Single), "Float32" },
                            { typeof(Double), "Float64" },
                            { typeof(string), nameof(String) },
                            { typeof(Maybe<>), "Maybe" },
                            { typeof(Byte[]), "Byte[]" },
                            { typeof(Guid), nameof(Guid) },
                            { typeof(UtcTime), nameof(UtcTime) },
                            { typeof(Date), nameof(Date) }
                        };

            UnValidated = new Dictionary<Type, string>
                          {
                              { typeof(BasicObject), "Basic" }
                          };

            ValidateTypes();
            ValidateAliases();

            All = Validated.MergedWith(UnValidated);
        }

        private static void ValidateTypes()
        {
            // Open generic definitions such as Maybe<> pass, because IsConstructedGenericType is
            // false for them. List<int> or an abstract class would be rejected.
            var notConcreteTypes = Validated.Keys.Where(type => type.IsAbstract || type.IsConstructedGenericType).ToList();

            if(notConcreteTypes.Any())
            {
                throw new Exception("All types in Validated must be concrete non-generics (e.g: typeof(string))" +
                                   $"or unconstructed generics (e.g: typeof(Maybe<>)), found: {notConcreteTypes.First()}");
            }
        }

        private static void ValidateAliases()
        {
            var aliases = Validated.Values.Concat(UnValidated.Values).ToList();

            // The 14 aliases from both maps must be distinct under case-sensitive comparison.
            // Adding "Bool" to UnValidated would give 15 aliases against 14 distinct ones and
            // throw.
            if (aliases.Count != aliases.Distinct().Count())
            {
                throw new Exception("All aliases should be unique");
            }
        }
    }
}
