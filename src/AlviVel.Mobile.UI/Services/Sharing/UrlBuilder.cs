using System;
using System.Collections.Generic;
using System.Linq;

namespace AlviVel.Mobile.UI.Services.Sharing
{
    /// <summary>
    /// Builds an absolute link from a base address, a relative path and query parameters. Parameter
    /// names and values are escaped; parameters keep the order they were added in.
    /// </summary>
    public class UrlBuilder
    {
        private readonly Uri _baseUri;
        private readonly Uri _relativeUri;
        private readonly List<KeyValuePair<string, string>> _parameters = new List<KeyValuePair<string, string>>();

        public UrlBuilder(Uri baseUri, Uri relativeUri)
        {
            _baseUri = baseUri ?? throw new ArgumentNullException(nameof(baseUri));
            _relativeUri = relativeUri ?? throw new ArgumentNullException(nameof(relativeUri));
        }

        public UrlBuilder WithParameter(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("A parameter needs a name.", nameof(name));

            _parameters.Add(new KeyValuePair<string, string>(name, value ?? string.Empty));
            return this;
        }

        public Uri Build()
        {
            var uriBuilder = new UriBuilder(new Uri(_baseUri, _relativeUri))
            {
                Query = string.Join("&", _parameters.Select(parameter =>
                    Uri.EscapeDataString(parameter.Key) + "=" + Uri.EscapeDataString(parameter.Value)))
            };

            return uriBuilder.Uri;
        }
    }
}
