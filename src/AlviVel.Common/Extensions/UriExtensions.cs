/*
 * Adds query parameters to relative URIs. One version appends the key and value as given, and the
 * other percent-escapes them first.
 */
using AlviVel.Common.Shared;
using System;
using System.Text;

namespace AlviVel.Common.Extensions
{
    public static class UriExtensions
    {
        [return: NoNullReturnValue]
        public static Uri WithParameter([NoNullArgument] this Uri uri, [NoNullArgument] string key, [NoNullArgument] string value)
        {
            // Only relative URIs are accepted, and the result is relative too.
            if (uri.IsAbsoluteUri) throw new InvalidOperationException("Cannot append parameter to absolute URI");
            var uriString = uri.ToString();
            // The first parameter starts with "?" and later ones use "&". So "items" becomes
            // "items?k=v", and "items?a=1" becomes "items?a=1&k=v".
            var appendCharacter = uriString.Contains("?") ? '&' : '?';
            return new Uri(new StringBuilder(uriString).Append(appendCharacter).Append(key + "=" + value).ToString(), UriKind.Relative);
        }

        [return: NoNullReturnValue]
        public static Uri WithUrlEncodedParameter([NoNullArgument] this Uri uri, [NoNullArgument] string key, [NoNullArgument] string value) => uri.WithParameter(Uri.EscapeDataString(key), Uri.EscapeDataString(value));
    }
}
