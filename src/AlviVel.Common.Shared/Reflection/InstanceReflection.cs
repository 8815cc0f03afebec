using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AlviVel.Common.Shared.Reflection
{
    public static class InstanceReflection
    {
        /// <summary>
        /// The public readable instance properties of the object's runtime type; indexers are left out.
        /// </summary>
        public static IEnumerable<PropertyInfo> GetPropertyInfos(object instance)
        {
            if (instance == null) throw new ArgumentNullException(nameof(instance));

            return instance
                .GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0);
        }
    }
}
