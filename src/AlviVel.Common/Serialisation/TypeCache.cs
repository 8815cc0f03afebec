/*
 * Builds a TypeQualifier for each given Type and keeps the pairs in Cache. Lookups by qualifier go
 * straight to the dictionary, while lookups by FullAlias string scan every key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlviVel.Maybe;

using static AlviVel.Maybe.MaybeConversions;

namespace AlviVel.Common.Serialisation
{
    public class TypeCache : IConvert<TypeQualifier, Type>, IConvert<string, TypeQualifier>, IEnumerable<KeyValuePair<TypeQualifier, Type>>, ITryConvert<string, Type>
    {
        /// <summary>
        /// Cache is a public mutable dictionary, so entries added by callers are seen by every
        /// lookup and by enumeration.
        /// </summary>
        public            Dictionary<TypeQualifier, Type> Cache { get; }

        public TypeCache(IEnumerable<Type> types)
        {
            if (types == null)
            {
                throw new ArgumentNullException(nameof(types));
            }
            Cache = new Dictionary<TypeQualifier, Type>();
            foreach (var type in types)
            {
                // Add throws ArgumentException if two types produce equal qualifiers.
                Cache.Add(new TypeQualifier(type), type);
            }
        }

        public static TypeCache WithDefinedGenericCollection(Type genericType, IEnumerable<Type> typeList)
        {
            if (genericType == null)
            {
                throw new ArgumentNullException(nameof(genericType));
            }

            if (typeList == null)
            {
                throw new ArgumentNullException(nameof(typeList));
            }

            // Each listed type closes the generic definition; for example, typeof(List<>) with int
            // and string caches List<int> and List<string>. MakeGenericType throws when
            // genericType is not a generic definition taking one argument.
            return new TypeCache(typeList.Select(type => genericType.MakeGenericType(type)).ToList()) ?? throw new InvalidOperationException();
        }

        public Type                           Convert(TypeQualifier qualifier)      => Cache[qualifier]                                                                   ?? throw new InvalidOperationException();
        public TypeQualifier                  Convert(string        qualifier)
        {
            if (qualifier == null) { throw new ArgumentNullException(nameof(qualifier)); }

            // SingleOrDefault throws InvalidOperationException if two keys share the alias. No
            // match leaves null, which ends in KeyNotFoundException.
            var key = Cache.Keys.SingleOrDefault(tq => tq.FullAlias.Equals(qualifier));

            return key ?? throw new KeyNotFoundException($"The given key was not present: {qualifier}");
        }

        public Maybe<Type>                    TryConvert(string input)
        {
            if (input == null) { throw new ArgumentNullException(nameof(input)); }

            // A missing alias does not raise KeyNotFoundException here: SingleOrDefault's null
            // goes to ToMaybe, and Select then maps the qualifier through Convert(TypeQualifier).
            return Cache.Keys.SingleOrDefault(qualifer => qualifer.FullAlias == input).ToMaybe().Select(Convert) ?? throw new InvalidOperationException();
        }

        public IEnumerator<KeyValuePair<TypeQualifier, Type>> GetEnumerator() =>Cache.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.        GetEnumerator() => GetEnumerator()                                            ?? throw new InvalidOperationException();
    }
}
