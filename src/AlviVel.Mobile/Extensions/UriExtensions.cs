/*
 * Appends key=value to a URI's query, using ? for the first parameter and & after that.
 */
using System;

namespace AlviVel.Mobile.Extensions
{
    // https://www.red-gate.com/simple-talk/dotnet/net-framework/handling-url-query-strings-and-form-posts-in-xamarin/
    public static class UriExtensions
    {
        public static Uri AppendQueryParameter(this Uri baseUri, string key, string value)
        {
            string prefix = string.IsNullOrEmpty(baseUri.Query) ? "?" : "&";
            string query = $"{prefix}{key}={value}";
            return new Uri(baseUri, baseUri.Query + query);
        }
    }
}
