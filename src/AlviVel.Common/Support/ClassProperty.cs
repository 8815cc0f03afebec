/*
 * Identifies a named property on a parent type qualifier, with value equality on both parts. Two
 * instances with the same parent and name compare equal and hash alike, so either can serve as a
 * dictionary key.
 */
using System;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.Support
{
    public class ClassProperty : IEquatable<ClassProperty>
    {
        public ClassProperty(TypeQualifier parent, string name)
        {
            if (parent == null) { throw new ArgumentNullException(nameof(parent)); }

            if (name == null) { throw new ArgumentNullException(nameof(name)); }
            Parent = parent;
            Name = name;
        }

        public TypeQualifier Parent { get; }

        public string Name { get; }

        /// <summary>
        /// Throws on null. Parent is compared through its own Equals, and Name by case-sensitive
        /// ordinal comparison.
        /// </summary>
        public bool Equals(ClassProperty other)
        {
            if (other == null) { throw new ArgumentNullException(nameof(other)); }

            if (ReferenceEquals(null, other)) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            return Parent.Equals(other.Parent) && string.Equals(Name, other.Name);
        }

        /// <summary>
        /// Requires the exact same runtime type, so a subclass instance never equals a base
        /// instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) { throw new ArgumentNullException(nameof(obj)); }

            if (ReferenceEquals(null, obj)) { return false; }
            if (ReferenceEquals(this, obj)) { return true; }
            if (obj.GetType() != GetType()) { return false; }
            return Equals((ClassProperty)obj);
        }

        /// <summary>
        /// The constructor rejects null for both parts, so the zero fallbacks are never taken.
        /// Mixing both values with 397 keeps the hash consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return ((Parent != null ? Parent.GetHashCode() : 0) * 397) ^ (Name != null ? Name.GetHashCode() : 0);
            }
        }
    }
}
