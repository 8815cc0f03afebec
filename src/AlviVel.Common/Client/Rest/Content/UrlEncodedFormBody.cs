/*
 * Builds application/x-www-form-urlencoded request bodies without mutation: each WithField call
 * escapes a key and a value and returns a new body with the pair appended.
 * Body.WithUrlEncodedField starts such a chain from an empty body.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using AlviVel.Common.Extensions;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.Client.Rest.Content
{
    public static class Body
    {
        public static UrlEncodedFormBody WithUrlEncodedField(string key, string value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));
            return new UrlEncodedFormBody().WithField(key, value) ?? throw new InvalidOperationException("WithUrlEncodedField returns null.");
        }
    }

    public class UrlEncodedFormBody : IBody
    {
        private readonly string _content;

        public string ContentType => "application/x-www-form-urlencoded";

        public string Content => _content ?? throw new InvalidOperationException(nameof(Content) + " returns null unexpectedly");

        public bool MultiPartData => false;

        /// <summary>
        /// Starts from empty content, so the first field is added without a leading separator.
        /// </summary>
        public UrlEncodedFormBody() : this(string.Empty)
        {
        }

        private UrlEncodedFormBody(string content)
        {
            _content = content;
        }

        public UrlEncodedFormBody WithField(string key, string value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));
            // Uri.EscapeDataString percent-encodes both parts, so a space becomes %20 and a
            // literal & or = inside a key or value cannot split the pair.
            key = Uri.EscapeDataString(key);
            value = Uri.EscapeDataString(value);

            StringBuilder builder = new StringBuilder(Content);
            // Example: WithField("a b", "1") gives "a%20b=1", and then WithField("c", "x&y") gives
            // "a%20b=1&c=x%26y".
            if (!Content.IsEmpty())
            {
                builder.Append('&');
            }

            builder.Append(key + "=" + value);

            // The original instance is left unchanged, so one body can be extended along separate
            // branches.
            return new UrlEncodedFormBody(builder.ToString()) ?? throw new InvalidOperationException("WithField returns null.");
        }

        public override string ToString() =>
            Stringify.Class(this) ?? throw new InvalidOperationException(nameof(ToString) + " returns null unexpectedly");
    }
}
