/*
 * Holds a JSON request body as an already serialised string. It is built through From, which runs
 * an ISerialise over a non-null value, or through Empty. Equality and hashing use the content
 * string alone, so two bodies that serialise to the same text are equal. The content type comes
 * from a static field shared by every instance.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.Client.Rest
{
    public class JsonBody : IBody, IEquatable<JsonBody>
    {
        /// <summary>
        /// Public and writable, so assigning it changes ContentType for every body; ContentType
        /// turns a null here into an empty string.
        /// </summary>
        public static string ContentTypeString = "application/json";

        private readonly string _json;

        /// <summary>
        /// The string is not checked here; if a serialiser returns null, the Content getter throws
        /// InvalidOperationException later.
        /// </summary>
        private JsonBody(string json) : base()
        {
            _json = json;
        }

        public string ContentType => ContentTypeString ?? "";
        public string Content => _json ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Client.Rest.JsonBody::Content()' is null.");
        /// <summary>
        /// Each access builds a new instance whose content is the empty string.
        /// </summary>
        public static JsonBody Empty => new JsonBody(string.Empty) ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Client.Rest.JsonBody AlviVel.Common.Client.Rest.JsonBody::Empty()' is null.");
        
        public static JsonBody From<T>(T serialisable, ISerialise serialiser)
        {
            if (serialisable == null) throw new ArgumentNullException(paramName: nameof(serialisable), message: "[NullGuard] serialisable is null.");
            if (serialiser == null) throw new ArgumentNullException(paramName: nameof(serialiser), message: "[NullGuard] serialiser is null.");
            return new JsonBody(serialiser.Serialise(serialisable)) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Client.Rest.JsonBody AlviVel.Common.Client.Rest.JsonBody::From(T,AlviVel.Common.Shared.Serialisation.ISerialise)' is null.");
        }

        public override string ToString() => Stringify.Class(this) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String AlviVel.Common.Client.Rest.JsonBody::ToString()' is null.");
        /// <summary>
        /// A null argument throws ArgumentNullException instead of returning false; any object that
        /// is not a JsonBody returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) throw new ArgumentNullException(paramName: nameof(obj), message: "[NullGuard] obj is null.");
            return obj is JsonBody body && Equals(other: body);
        }

        public bool Equals(JsonBody other)
        {
            if (other == null) throw new ArgumentNullException(paramName: nameof(other), message: "[NullGuard] other is null.");
            return Content == other?.Content;
        }

        /// <summary>
        /// Hashes only Content, matching Equals, so equal bodies share a hash code.
        /// </summary>
        public override int GetHashCode() => 1997410482 + EqualityComparer<string>.Default.GetHashCode(Content);
    }
}
