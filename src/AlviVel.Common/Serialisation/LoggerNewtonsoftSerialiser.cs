/*
 * Turns any non-null value into JSON text with JsonConvert.SerializeObject and its default
 * settings. A null argument throws ArgumentNullException instead of producing "null".
 */
using System;

using Newtonsoft.Json;

using AlviVel.Common.Shared.Serialisation;

using static Newtonsoft.Json.JsonConvert;


namespace AlviVel.Common.Serialisation
{
    public class LoggerNewtonsoftSerialiser : ISerialise
    {
        public string Serialise<T>(T serialisable)
        {
            if (serialisable == null)
            {
                throw new ArgumentNullException(nameof(serialisable));
            }

            return SerializeObject(serialisable) ?? throw new InvalidOperationException();
        }
     }
}
