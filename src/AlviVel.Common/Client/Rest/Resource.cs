/*
 * Describes a request target relative to a client's base URL, together with the headers to send
 * and whether the request may only go over HTTPS. Instances never change: WithHeader and
 * ForHttpAuthCredentials build new objects, so a resource can be shared and extended freely.
 * Equality compares the URI and the set of header pairs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.Client.Rest
{
    public class Resource : IEquatable<Resource>
    {
        private readonly Uri _uri;
        private readonly ReadOnlyDictionary<string, string> _headers;

        /// <summary>
        /// Only relative URIs are accepted, because the HTTP client resolves them against its own
        /// base URL. Every caller passes a freshly built dictionary, so no other code holds a
        /// reference that could change the wrapped headers.
        /// </summary>
        private Resource(Uri uri, IDictionary<string, string> headers, bool requiresHttps = false)
        {
            if (uri.IsAbsoluteUri)
            {
                throw new ArgumentException("Resource URI must be relative");
            }

            _uri = uri;
            _headers = new ReadOnlyDictionary<string, string>(headers);
            RequiresHttps = requiresHttps;
        }

        public Resource(Uri uri) : this(uri ?? throw new ArgumentNullException(nameof(uri)), new Dictionary<string, string>())
        {
        }

        public static Resource ForHttpAuthCredentials(Uri uri, IHttpAuthCredentials credentials)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            
            // The credentials supply both the Authorization value and whether they may only be
            // sent over HTTPS. The HTTP client refuses such a resource when its base URL is not
            // HTTPS.
            return new Resource(uri, new Dictionary<string, string>
            {
                {"Authorization", credentials.AuthorizationHeaderValue.Value}
            }, credentials.RequiresHttps);
        }

        public Uri Uri => _uri;
        public ReadOnlyDictionary<string, string> Headers => _headers;
        public bool RequiresHttps { get; }

        public Resource WithHeader(String name, String value)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            
            // Content-Type is rejected in any casing because the HTTP client sets it from the
            // request body after copying these headers.
            if (name.ToLower() == "content-type")
            {
                throw new ArgumentException("Cannot add content type as header", nameof(name));
            }
            
            // The indexer replaces an existing value for the same name instead of throwing. For
            // example, WithHeader("Accept","a").WithHeader("Accept","b") leaves one entry, with
            // "b". Names are matched case-sensitively.
            var headers = new Dictionary<string, string>(Headers)
            {
                [name] = value
            };

            return new Resource(
                Uri,
                headers,
                RequiresHttps
            );
        }

        public override string ToString()
        {
            return Stringify.Class(this);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            
            return Equals(obj as Resource);
        }

        public bool Equals(Resource other)
        {
            // The counts are equal and no pair of this set is missing from the other, so both sets
            // hold the same name-value pairs.
            return other != null &&
                   EqualityComparer<Uri>.Default.Equals(Uri, other.Uri) &&
                   Headers.Count == other.Headers.Count &&
                   Headers.Except(other.Headers).Any() == false;
        }
        
        /// <summary>
        /// Only the URI and the header count feed the hash. This stays consistent with Equals
        /// because equal resources share both.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -442873764;
            hashCode = hashCode * -1521134295 + EqualityComparer<Uri>.Default.GetHashCode(Uri);
            hashCode = hashCode * -1521134295 + Headers.Count;
            return hashCode;
        }
    }
}
