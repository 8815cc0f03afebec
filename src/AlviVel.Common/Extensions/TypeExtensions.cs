using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared;
using AlviVel.Common.Shared.Reflection;
using System;
using System.Linq;

namespace AlviVel.Common.Extensions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// Matches any construction of the generic `Maybe&lt;&gt;`, such as `Maybe&lt;int&gt;`. A
        /// non-generic type returns false.
        /// </summary>
        public static bool IsMaybe([NoNullArgument] this Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(AlviVel.Maybe.Maybe<>);

        public static bool HasAttribute<TAttribute>([NoNullArgument] this Type type) where TAttribute: Attribute => TypeReflection.HasAttribute<TAttribute>(type);

        [return: NoNullReturnValue]
        public static TAttribute GetAttribute<TAttribute>([NoNullArgument] this Type type) where TAttribute: Attribute
        {
            // Only attributes declared directly on the type are searched, not inherited ones. The
            // first match is returned, and the method throws when there is none.
            if (!(type.GetCustomAttributes(typeof(TAttribute), false).FirstOrDefault() is TAttribute alias)) throw new ArgumentException($"Type does not have attribute: {typeof(TAttribute)}");
            return alias;
        }

        /// <summary>
        /// Throws through `GetAttribute` when the type has no `TypeQualifierAliasAttribute`.
        /// </summary>
        [return: NoNullReturnValue]
        public static string GetAlias([NoNullArgument] this Type type) => type.GetAttribute<TypeQualifierAliasAttribute>().Qualifier;

        [return: NoNullReturnValue]
        public static string GetSeperatedClassNameFor([NoNullArgument] this Type type, [NoNullArgument] string seperator = "_")
        {
            // Non-generic types and open generic definitions have no type arguments, so they keep
            // their plain name, for example "List`1".
            if (!type.GenericTypeArguments.Any()) return type.Name;
            // The arity suffix is cut off and each argument's short name is appended.
            // `Dictionary<string,int>` becomes "Dictionary_String_Int32", while `List<List<int>>`
            // becomes "List_List`1" because argument names are not processed.
            var name = type.Name.Remove(type.Name.IndexOf('`'));
            foreach (var argument in type.GenericTypeArguments) name += seperator + argument.Name;
            return name;
        }
    }
}
