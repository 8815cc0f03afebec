/*
 * Typed shortcut for SerializationInfo.GetValue: asks for the value stored under name as type T
 * and casts the returned object to T.
 */
using System;
using System.Runtime.Serialization;

// ReSharper disable once CheckNamespace

namespace AlviVel.Common.Shared.Extensions
{
    public static class SerialisationInfoExtensions
    {
        public static T GetValue<T>(this SerializationInfo info, string name)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            if (name == null) throw new ArgumentNullException(nameof(name));
            return (T) info.GetValue(name, typeof(T));
        }
    }
}
