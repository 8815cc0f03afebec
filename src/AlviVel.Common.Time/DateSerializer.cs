/*
 * Converts Date to and from JSON for Json.NET. ReadJson reads a nullable DateTime and passes a
 * present value to TimeConvert.ToDate, while WriteJson writes the internal midnight-UTC DateTime
 * or a JSON null. Both directions go through the serializer's own DateTime handling, so its date
 * settings apply.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Shared.Validation;

namespace AlviVel.Common.Time
{
    /// <summary>
    /// Dates are written to JSON as a nullable DateTime. A JSON null reads as Date.Undefined.
    /// </summary>
    public class DateSerializer : JsonConverter
    {
        private readonly Type _type = typeof(Date);

        #region CanConvert 

        public override bool CanConvert(Type objectType)
        {
            return objectType == _type;
        }

        #endregion

        #region ReadJson

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            // The type check is exact equality, so a type derived from Date is refused and throws
            // here.
            if (!CanConvert(objectType))
            {
                throw new JsonSerializationException();
            }
            // Starting from Undefined means a JSON null reads back as Undefined, never as a null
            // reference.
            var date = Date.Undefined;
            var nullableDateTime = serializer.Deserialize<DateTime?>(reader);
            if (nullableDateTime.HasValue)
            {
                date = TimeConvert.ToDate(nullableDateTime.Value);
            }
            return date;
        }

        #endregion

        #region CanWrite

        public override bool CanWrite => true;

        #endregion

        #region WriteJson

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var date = value as Date;
            // A null reference or an Undefined date is written as JSON null.
            serializer.Serialize(writer,
                date == null || date.Equals(Date.Undefined) ? (DateTime?)null : date.DateDateTime);
        }

        #endregion
    }
}
