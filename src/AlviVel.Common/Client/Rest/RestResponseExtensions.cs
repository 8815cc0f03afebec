/*
 * Turns a RestSharp response's header parameters into a name-to-text dictionary. ToDictionary
 * throws when two headers share a name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RestSharp;

namespace AlviVel.Common.Client.Rest
{
    public static class RestResponseExtensions
    {
        public static IDictionary<string, string> GetHeaders(this IRestResponse response)
        {
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }
            
            return response.Headers.ToDictionary(parameter => parameter.Name, parameter => parameter.Value.ToString());
        }
    }
}
