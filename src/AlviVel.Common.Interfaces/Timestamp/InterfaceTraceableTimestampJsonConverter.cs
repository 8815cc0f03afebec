/*
 * Lets Json.NET deserialise the ITraceableTimestamp interface, which it cannot instantiate
 * directly. ReadJson loads the JSON object, reads By as an integer cast to ApplicationComponent
 * and At as a DateTime turned into UtcTime, then returns a private concrete implementation.
 * CanConvert accepts any type assignable to the interface, so the attribute on the interface
 * routes all its reads here.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlviVel.Common.Shared;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Time;

namespace AlviVel.Common.Interfaces.Timestamp
{
    internal class InterfaceTraceableTimestampJsonConverter : ReflectedPropertyWriterJsonConverter
    {
        /// <summary>
        /// Equality accepts any ITraceableTimestamp, not only this class, and compares both At and
        /// By.
        /// </summary>
        private class ConverterTraceableTimestamp : ITraceableTimestamp
        {
            public ApplicationComponent By { get; set; }
            public UtcTime At { get; set; }

            public override bool Equals(object obj)
            {
                var other = obj as ITraceableTimestamp;
                return other != null && other.At.Equals(At) && other.By.Equals(By);
            }

            public override int GetHashCode()
            {
                return (int)By * 397 ^ (At != null ? At.GetHashCode() : 0);
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            ThrowForNonConvertableType(objectType);

            var jObject = JObject.Load(reader);

            var by = (ApplicationComponent)jObject["By"].Value<int>();
            var at = jObject["At"].Value<DateTime>().ToUtcTime();

            return new ConverterTraceableTimestamp { At = at, By = @by };
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(ITraceableTimestamp).IsAssignableFrom(objectType);
        }
    }
}
