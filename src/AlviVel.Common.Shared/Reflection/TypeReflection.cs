using System;

namespace AlviVel.Common.Shared.Reflection
{
    public static class TypeReflection
    {
        /// <summary>
        /// Only attributes declared on the type itself count, not those inherited from a base type.
        /// </summary>
        public static bool HasAttribute<TAttribute>(Type type) where TAttribute : Attribute
        {
            if (type == null) throw new ArgumentNullException(nameof(type));

            return type.IsDefined(typeof(TAttribute), false);
        }
    }
}
