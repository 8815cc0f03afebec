/*
 * Internal attribute that holds nullability flags as a byte array. It applies to classes,
 * properties, fields, return values, parameters, events and generic parameters, at most once per
 * target and not inherited.
 */
using System;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property |
        AttributeTargets.Field | AttributeTargets.ReturnValue | AttributeTargets.Parameter |
        AttributeTargets.Event | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte value)
        {
            // Wraps the single byte in an array, so NullableFlags is an array whichever
            // constructor is used.
            NullableFlags = new byte[] { value };
        }

        public NullableAttribute(byte[] value)
        {
            NullableFlags = value;
        }
    }
}
