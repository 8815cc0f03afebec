/*
 * Maps CLR types to stable string aliases, so serialised data names types by alias rather than by
 * their runtime names. A TypeQualifier is built either from a Type, which is checked at
 * construction, or from an alias string, in which case it holds only that string. FullAlias is
 * formatted lazily and cached, and equality and hashing use only that alias.
 * TypeQualifierAliasFinder scans the loaded assemblies for the alias attribute and closes the
 * generic aliased types over the non-generic ones.
 */
using Newtonsoft.Json;
using AlviVel.Common.Extensions;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static System.Collections.Generic.EqualityComparer<string>;
using static AlviVel.Common.Shared.Serialisation.Stringify;

namespace AlviVel.Common.Serialisation
{
    public class TypeQualifier
    {
        /// <summary>
        /// Null when the qualifier was built from an alias string; FullAlias then comes only from
        /// _fullAlias.
        /// </summary>
        private readonly Type _type;
        private string _fullAlias;

        /// <summary>
        /// Used by Json.NET and by Parse; the alias is stored unchecked, so it need not match any
        /// known type.
        /// </summary>
        [JsonConstructor]
        internal TypeQualifier(string fullAlias)
        {
            FullAlias = fullAlias;
        }

        public TypeQualifier(Type type)
        {
            if (type is null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // The check runs before the type is stored, so a type lacking an alias fails here
            // rather than on the first FullAlias read.
            CheckTypeIsQualifiable(type);
            _type = type;
        }

        public static TypeQualifier Parse(string fullAlias)
        {
            if (fullAlias is null)
            {
                throw new ArgumentNullException(nameof(fullAlias));
            }

            fullAlias.ThrowIfEmpty(nameof(fullAlias));

            var typeQualifier = new TypeQualifier(fullAlias);
            return typeQualifier ?? throw new InvalidOperationException();
        }

        private static void CheckTypeIsQualifiable(Type type)
        {
            // Only types flagged by StaticTypeQualifierAliases must be concrete. An unflagged open
            // generic definition passes, because its GenericTypeArguments is empty and only its
            // own alias is checked.
            if (StaticTypeQualifierAliases.RequiresTypeCheck(type))
            {
                if (type.IsGenericTypeDefinition || type.IsAbstract)
                {
                    throw new ArgumentException(
                        $"Given type must be concrete (able to be instantiated), got: {type}");
                }
            }

            // For a closed generic such as OccurrenceResponse<Weight>, the definition
            // OccurrenceResponse<> must have an alias, and Weight is checked recursively. GetAlias
            // is called here only for the exception it may throw.
            if (type.IsGenericType)
            {
                GetAlias(type.GetGenericTypeDefinition());
                foreach (var typeArgument in type.GenericTypeArguments)
                {
                    CheckTypeIsQualifiable(typeArgument);
                }
            }
            else
            {
                GetAlias(type);
            }
        }

        /// <summary>
        /// Formats the alias once just to see whether it throws; any exception becomes Nothing.
        /// Concreteness is not checked at this point, so the constructor below can still throw.
        /// </summary>
        public static Maybe<TypeQualifier> TryParse(Type type)
        {
            if (type is null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            try
            {
                StringFormatter(type, GetAlias);
            }
            catch (Exception)
            {
                return Maybe<TypeQualifier>.Nothing;
            }

            return new TypeQualifier(type).ToMaybe() ?? throw new InvalidOperationException();
        }

        public string FullAlias
        {
            get
            {
                if (_fullAlias != null)
                {
                    return _fullAlias;
                }

                // The first read on a type-built qualifier formats the alias and caches it; later
                // reads return the cached string.
                var alias = StringFormatter(_type, GetAlias);
                FullAlias = alias;

                return alias ?? throw new InvalidOperationException();
            }
            private set => _fullAlias = value;
        }

        /// <summary>
        /// Recursive: a generic type prints its definition's alias, then its arguments' formatted
        /// names, comma-joined inside angle brackets with no spaces. For example, if a
        /// two-parameter definition were aliased "P" and int were aliased "I", P&lt;int, P&lt;int,
        /// int&gt;&gt; would format as "P&lt;I,P&lt;I,I&gt;&gt;".
        /// </summary>
        private static string StringFormatter(Type type, Func<Type, string> nameFactory)
        {
            if (!type.IsGenericType)
            {
                return nameFactory(type);
            }

            var identifier = nameFactory(type.GetGenericTypeDefinition());
            string genericArguments = string.Join(",",
                    type.GenericTypeArguments.Select(t => StringFormatter(t, nameFactory)));

            return $"{identifier}<{genericArguments}>";
        }

        /// <summary>
        /// The static alias table takes precedence over the attribute, and the attribute is read
        /// only from the type itself, never from its base classes.
        /// </summary>
        private static string GetAlias(Type type)
        {
            if (StaticTypeQualifierAliases.All.ContainsKey(type))
            {
                return StaticTypeQualifierAliases.All[type];
            }

            if (type.GetCustomAttributes(typeof(TypeQualifierAliasAttribute), false)
                    .FirstOrDefault() is TypeQualifierAliasAttribute typeAlias)
            {
                return typeAlias.Qualifier;
            }

            throw new ArgumentException(
                $"Given type is not attributed with TypeQualifierAliasAttribute, and is not in " +
                $"{nameof(StaticTypeQualifierAliases)}.{nameof(StaticTypeQualifierAliases.All)}: {type}");
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // A qualifier parsed from a string equals one built from any type whose formatted
            // alias is that same string.
            return obj is TypeQualifier typeQualifier && FullAlias == typeQualifier.FullAlias;
        }

        public override int GetHashCode()
        {
            var hashCode = -32591601;
            // Hashes only FullAlias to stay consistent with Equals; reading it triggers the lazy
            // formatting.
            hashCode = unchecked(hashCode * -1521134295 + Default.GetHashCode(FullAlias));

            return hashCode;
        }

        public override string ToString()
        {
            return Class(this) ?? throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Inherited = false, so a subclass of an aliased class has no alias unless it declares one of
    /// its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum, Inherited = false)]
    public class TypeQualifierAliasAttribute : Attribute
    {
        private readonly string _qualifier;

        public string Qualifier => _qualifier ?? throw new InvalidOperationException();

        public TypeQualifierAliasAttribute(string qualifier)
        {
            if (qualifier is null)
            {
                throw new ArgumentNullException(nameof(qualifier));
            }

            if (string.IsNullOrEmpty(qualifier))
            {
                throw new ArgumentException($"{nameof(TypeQualifierAliasAttribute)}" +
                                            $" cannot be null or empty");
            }

            _qualifier = qualifier;
        }
    }

    public static class TypeQualifierAliasFinder
    {
        /// <summary>
        /// Maps each attributed type to its Qualifier. Because the keys are types, two types that
        /// share one alias both appear without error.
        /// </summary>
        public static IDictionary<Type, string>
            GetAttributedTypeAliasesInAlviVelAssemblies() =>
            GetAliasedTypesInAlviVelAssemblies()
                .ToDictionary(
                    Functions.Identity,
                    type => type.GetAttribute<TypeQualifierAliasAttribute>().Qualifier)
            ?? throw new InvalidOperationException();

        private static IEnumerable<Type> GetAliasedTypesInAlviVelAssemblies() =>
            GetAlviVelAssemblies()
                .SelectMany(assembly => assembly.GetTypes())
                .Where(type => type.HasAttribute<TypeQualifierAliasAttribute>());

        /// <summary>
        /// Only assemblies already loaded whose name starts with "AlviVel" are scanned, so an
        /// assembly loaded later is missed.
        /// </summary>
        private static IEnumerable<Assembly> GetAlviVelAssemblies() =>
            AppDomain
                .CurrentDomain
                .GetAssemblies()
                .Where(assembly => assembly.FullName.StartsWith("AlviVel"));

        /// <summary>
        /// Returns every non-generic attributed type, plus each generic aliased type closed over
        /// each of them. For example, non-generic A and B with generic G&lt;&gt; give A, B,
        /// G&lt;A&gt; and G&lt;B&gt;. Non-generic types known only from the static table are not
        /// included.
        /// </summary>
        public static IEnumerable<Type> FindAllAliasedTypes(Logging.ILogger logger)
        {
            if (logger is null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            var concreteAliasedTypes = GetAliasedTypesInAlviVelAssemblies().ToList();
            logger.Log(Logging.LogEntry.Debug(nameof(FindAllAliasedTypes),
                Logging.LogData.Create("Found Aliased Types: ", concreteAliasedTypes)));

            var genericAliasedTypes =
                concreteAliasedTypes
                    .Concat(StaticTypeQualifierAliases.All.Keys)
                    .ToList()
                    .Where(t => t.IsGenericType);
            logger.Log(Logging.LogEntry.Debug(nameof(FindAllAliasedTypes),
                Logging.LogData.Create("Found Generic Aliased Types: ", genericAliasedTypes)));

            var concreteOnlyAliasedTypes =
                concreteAliasedTypes
                    .Where(t => !t.IsGenericType)
                    .ToList();

            //N.B. This currently bans generic generic types.
            var allAliasedTypes =
                concreteOnlyAliasedTypes.Concat(
                    WrappedTypes(genericAliasedTypes, concreteOnlyAliasedTypes));

            logger.Log(Logging.LogEntry.Debug(nameof(FindAllAliasedTypes),
                Logging.LogData.Create("All Aliased Types (inc Generic): ", allAliasedTypes)));

            return allAliasedTypes ?? throw new InvalidOperationException();
        }

        /// <summary>
        /// Forms a cartesian product, so the count is the number of generic types times the number
        /// of concrete types. MakeGenericType throws if a concrete type breaks a generic
        /// constraint.
        /// </summary>
        private static IEnumerable<Type> WrappedTypes(IEnumerable<Type> genericTypes,
            IEnumerable<Type> concreteTypes) =>
            genericTypes.SelectMany(genericType =>
                concreteTypes.Select(concreteType =>
                    genericType.MakeGenericType(concreteType)));

        private static class Functions
        {
            public static T Identity<T>(T obj) => obj;
        }
    }
}
