/*
 * Immutable JSON request body whose text comes from an ISerialise serialiser, with equality and
 * hashing based only on the JSON string.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.Client.Rest.Content
{
    public class JsonBody : IBody, IEquatable<JsonBody>
    {
        /// <summary>
        /// Public and writable, so a change applies to every instance at once; ContentType falls
        /// back to an empty string if it is set to null.
        /// </summary>
        public static string ContentTypeString = "application/json";

        private readonly string _json;

        private JsonBody(string json)
        {
            _json = json;
        }

        public string ContentType => ContentTypeString ?? "";

        public string Content => _json ?? throw new InvalidOperationException(nameof(Content) + " is null.");

        public bool MultiPartData => false;

        /// <summary>
        /// Each access creates a new instance with empty content, and all such instances compare
        /// equal.
        /// </summary>
        public static JsonBody Empty => new JsonBody(string.Empty) ?? throw new InvalidOperationException(nameof(Empty) + " is null.");

        public static JsonBody From<T>(T serialisable, ISerialise serialiser)
        {
            if (serialisable == null) throw new ArgumentNullException(nameof(serialisable));
            if (serialiser == null) throw new ArgumentNullException(nameof(serialiser));
            return new JsonBody(serialiser.Serialise(serialisable)) ?? throw new InvalidOperationException("From returns null.");
        }

        public override string ToString() =>
            Stringify.Class(this) ?? throw new InvalidOperationException(nameof(ToString) + " returns null unexpectedly.");

        public override bool Equals(object obj)
        {
            // In both Equals overloads, passing null throws ArgumentNullException instead of
            // returning false.
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            return obj is JsonBody body && Equals(body);
        }

        public bool Equals(JsonBody other)
        {
            if (other == null) throw new ArgumentNullException(nameof(other));
            return Content == other?.Content;
        }

        public override int GetHashCode()
        {
            // Hashes only Content, matching Equals, so equal bodies produce the same hash code.
            return 1997410482 + EqualityComparer<string>.Default.GetHashCode(Content);
        }
    }
}
