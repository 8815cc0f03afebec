/*
 * Describes an error by a short name and a message, with identity taken from the short name alone:
 * Equals and GetHashCode both ignore Message, so definitions with one name but different text
 * compare equal and collide as keys in sets and dictionaries.
 */
using System;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.Shared.Error
{
    public class ErrorDefinition : IEquatable<ErrorDefinition>
    {
        readonly string _shortName;
        readonly string _message;

        public ErrorDefinition(string shortName, string message)
        {
            if (shortName == null) throw new ArgumentNullException(nameof(shortName));
            if (message == null) throw new ArgumentNullException(nameof(message));
            // A non-null but empty message is rejected too, whereas ShortName may be empty.
            if (string.IsNullOrEmpty(message)) throw new ArgumentException();

            _shortName = shortName;
            _message = message;
        }

        public string ShortName => _shortName;
        public string Message => _message;

        public bool Equals(ErrorDefinition other)
        {
            if (other == null) throw new ArgumentNullException(nameof(other));
            return other != null && string.Equals(ShortName, other.ShortName);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            return obj is ErrorDefinition o
                   && Equals(o);
        }

        public override int GetHashCode()
        {
            // ReSharper disable once HeuristicUnreachableCode
            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            if (ShortName == null) return 0;
            // Hashing the same field that Equals compares keeps equal definitions hashing alike.
            return ShortName.GetHashCode();
        }

        public override string ToString()
        {
            return Stringify.Class(this);
        }
    }
}
