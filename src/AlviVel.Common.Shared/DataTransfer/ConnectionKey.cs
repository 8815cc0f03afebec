/*
 * Wraps a non-empty string as a key with value equality, so two instances holding the same text
 * compare equal and hash alike. From is the public way in; the protected constructor is marked for
 * Newtonsoft.Json so a serialised Value turns back into a key.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AlviVel.Common.Shared.DataTransfer
{
    public class ConnectionKey
    {
        readonly string _value;

        [JsonConstructor]
        protected ConnectionKey(string value)
        {
            if (string.IsNullOrEmpty(value)) throw new ArgumentException(nameof(ConnectionKey));
            _value = value;
        }

        public static ConnectionKey From(string connectionKeyString)
        {
            // Null is rejected here; an empty string passes on, and the constructor then throws
            // ArgumentException.
            if (connectionKeyString == null) throw new ArgumentNullException(nameof(connectionKeyString));
            return new ConnectionKey(connectionKeyString);
        }

        public string Value => _value;

        public override bool Equals(object obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            return obj is ConnectionKey o
                   && Value == o.Value;
        }

        public override int GetHashCode()
        {
            return -1937169414 + EqualityComparer<string>.Default.GetHashCode(Value);
        }
    }
}
