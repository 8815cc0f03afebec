/*
 * Wraps an email address that must pass validation when it is built. The constructor stores the
 * string and then runs FailFastValidator on the new instance. IsValid checks Full through
 * UserValidator, so the field is assigned before validation runs. EmailJsonConverter writes the
 * address as an object with a single Full property. It reads that property back through the
 * constructor, so a deserialised address is validated the same way as a new one.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Validation;
using AlviVel.Guards;
using Guard = AlviVel.Guards.Guard;

namespace AlviVel.Common.Support
{
    [TypeQualifierAlias(nameof(Email))]
    [JsonConverter(typeof(EmailJsonConverter))]
    public class Email : IValidatable
    {
        private readonly string email;

        public Email(string email)
        {
            if (email == null) { throw new ArgumentNullException(nameof(email)); }

            this.email = email;
            FailFastValidator.EnsureValid(this);
        }

        public string Full => email.NullGuard();
        public bool IsValid => UserValidator.IsValidEmailMatch(Full);

        /// <summary>
        /// Equals and GetHashCode both use Full, so equal instances hash the same.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) { throw new ArgumentNullException(nameof(obj)); }

            // String equality here is ordinal and case-sensitive, so addresses that differ only in
            // letter case are not equal.
            return obj is Email other && other.Full.Equals(Full);
        }

        public override int GetHashCode()
        {
            return Full.GetHashCode();
        }
    }

    public class EmailJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (writer == null) { throw new ArgumentNullException(nameof(writer)); }

            if (value == null) { throw new ArgumentNullException(nameof(value)); }

            if (serializer == null) { throw new ArgumentNullException(nameof(serializer)); }

            var email = (Email)value;
            // The object holds only the Full property, which is the shape that ReadJson expects.
            var o = new JObject {{"Full", email.Full}};
            o.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader == null) { throw new ArgumentNullException(nameof(reader)); }

            if (objectType == null) { throw new ArgumentNullException(nameof(objectType)); }

            if (serializer == null) { throw new ArgumentNullException(nameof(serializer)); }

            JToken jsonObject = JToken.ReadFrom(reader);
            // Builds the instance through the public constructor, so the validator runs on every
            // value read from JSON.
            return new Email(jsonObject["Full"].ToObject<string>()).NullGuard();
        }

        public override bool CanConvert(Type objectType)
        {
            if (objectType == null) { throw new ArgumentNullException(nameof(objectType)); }

            // Matches only the exact Email type.
            return objectType == typeof(Email);
        }
    }
}
