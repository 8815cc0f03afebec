using System;

namespace AlviVel.Mobile.Utilities.Extensions
{
    public static class UriExtensions
    {
        /// <summary>
        /// Adds key=value to the query ("?" for the first parameter, "&amp;" after). Key and value
        /// are added as given, so they must already be URL-encoded.
        /// </summary>
        public static Uri AppendQueryParameter(this Uri baseUri, string key, string value)
        {
            var prefix = string.IsNullOrEmpty(baseUri.Query) ? "?" : "&";
            return new Uri(baseUri, $"{baseUri.Query}{prefix}{key}={value}");
        }
    }
}
