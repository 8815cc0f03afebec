/*
 * Builds application/x-www-form-urlencoded bodies without mutation. Each WithField call escapes
 * the key and value with Uri.EscapeDataString and returns a new body with "key=value" appended.
 * Fields are joined by '&'. Body.WithUrlEncodedField is a shortcut that starts from an empty body.
 */
using System;
using System.Text;
using AlviVel.Common.Extensions;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.Client.Rest
{
    public static class Body
    {
        public static UrlEncodedFormBody WithUrlEncodedField(string key, string value)
        {
            if (key == null) throw new ArgumentNullException(paramName: nameof(key), message: "[NullGuard] key is null.");
            if (value == null) throw new ArgumentNullException(paramName: nameof(value), message: "[NullGuard] value is null.");
            return new UrlEncodedFormBody().WithField(key, value) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Client.Rest.UrlEncodedFormBody AlviVel.Common.Client.Rest.Body::WithUrlEncodedField(System.String,System.String)' is null.");
        }
    }

    public class UrlEncodedFormBody : IBody
    {
        private readonly string _content;

        public string ContentType => "application/x-www-form-urlencoded";
        public string Content => _content ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.Client.Rest.UrlEncodedFormBody::Content()' is null.");

        public UrlEncodedFormBody() : this(content: string.Empty)
        {
        }

        /// <summary>
        /// Private, so content can only grow through WithField, which escapes everything it adds.
        /// </summary>
        private UrlEncodedFormBody(string content) : base()
        {
            _content = content;
        }

        /// <summary>
        /// Returns a new body and leaves this one unchanged. Starting empty, WithField("a b", "1")
        /// gives "a%20b=1"; a following WithField("c", "2") gives "a%20b=1&amp;c=2". Duplicate keys
        /// are appended again, not replaced.
        /// </summary>
        public UrlEncodedFormBody WithField(string key, string value)
        {
            if (key == null) throw new ArgumentNullException(paramName: nameof(key), message: "[NullGuard] key is null.");
            if (value == null) throw new ArgumentNullException(paramName: nameof(value), message: "[NullGuard] value is null.");
            key = Uri.EscapeDataString(key);
            value = Uri.EscapeDataString(value);

            var builder = new StringBuilder(Content);

            // The separator is added only when earlier fields exist, so the first pair has no
            // leading '&'.
            if (!Content.IsEmpty())
            {
                builder.Append('&');
            }

            builder.Append(key + "=" + value);

            return new UrlEncodedFormBody(builder.ToString()) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Client.Rest.UrlEncodedFormBody AlviVel.Common.Client.Rest.UrlEncodedFormBody::WithField(System.String,System.String)' is null.");
        }

        public override string ToString() => Stringify.Class(this) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String AlviVel.Common.Client.Rest.UrlEncodedFormBody::ToString()' is null.");
    }
}
