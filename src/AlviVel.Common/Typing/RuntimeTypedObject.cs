/*
 * Pairs an object with a Type that is either supplied or taken from the object's runtime type.
 * Equality, hashing and casting all go through the wrapped value.
 */
using System;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.Typing
{
    public class RuntimeTypedObject
    {
        private readonly object value;
        private readonly Type type;

        /// <summary>
        /// Takes the type as given, with no check that the value is null-free or matches it.
        /// </summary>
        public RuntimeTypedObject(object value, Type type)
        {
            this.value = value;
            this.type = type;
        }

        /// <summary>
        /// The type is the value's own runtime type.
        /// </summary>
        public RuntimeTypedObject(object value) : this(value, (value ?? throw new ArgumentNullException(nameof(value))).GetType())
        {
        }

        public object Value => this.value;
        public Type Type => this.type;

        /// <summary>
        /// This is a plain cast. A boxed value type must be read back as its exact type, so a boxed
        /// int read as long throws InvalidCastException.
        /// </summary>
        public T As<T>() => (T) this.Value;

        /// <summary>
        /// Only the values are compared, so two wrappers that differ only in Type are still equal.
        /// </summary>
        public override bool Equals(object value)
            => value is RuntimeTypedObject runtimeTypedObject && this.Value.Equals(runtimeTypedObject.Value);

        public override int GetHashCode() => this.Value.GetHashCode();
        public override string ToString() => Stringify.Class(this);
    }
}
