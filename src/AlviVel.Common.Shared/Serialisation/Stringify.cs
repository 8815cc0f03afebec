using System;
using System.Linq;
using System.Reflection;

namespace AlviVel.Common.Shared.Serialisation
{
    /// <summary>
    /// Readable text for an object: its type name and each public readable property.
    /// </summary>
    public static class Stringify
    {
        public static string Class<T>(T obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));

            var type = obj.GetType();
            var properties = type
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .Select(p => p.Name + " = " + (p.GetValue(obj) ?? "null"));

            return type.Name + " { " + string.Join(", ", properties) + " }";
        }
    }
}
