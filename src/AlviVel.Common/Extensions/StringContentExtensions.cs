/*
 * Builds an HTTP body by serialising an object with Newtonsoft.Json into UTF-8 text with an
 * "application/json" content type.
 */
using Newtonsoft.Json;
using AlviVel.Common.Shared;
using System.Net.Http;
using System.Text;

namespace AlviVel.Common.Extensions
{
    public static class StringContentExtensions
    {
        [return: NoNullReturnValue]
        public static StringContent JsonStringContent<T>([NoNullArgument] T dataObject) =>
            new StringContent(JsonConvert.SerializeObject(dataObject), Encoding.UTF8, "application/json");
    }
}
