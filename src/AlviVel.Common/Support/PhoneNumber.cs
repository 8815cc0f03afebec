/*
 * Holds a mobile number string that must pass UserValidator's mobile check. The constructor
 * rejects null and hands the instance to FailFastValidator. TryParse runs the same check first and
 * returns Nothing for a failing string instead of constructing one. Equality compares the exact
 * text ordinally, so differently spaced forms of one number are unequal.
 */
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Validation;
using AlviVel.Maybe;
using System;

namespace AlviVel.Common.Support
{
    [TypeQualifierAlias("PhoneNumber")]
    public class PhoneNumber : IEquatable<PhoneNumber>, IValidatable
    {
        [JsonConstructor]
        public PhoneNumber(string phoneNumber)
        {
            if (phoneNumber == null) {
                throw new ArgumentNullException(nameof(phoneNumber));
            }
            Value = phoneNumber;
            FailFastValidator.EnsureValid(this);
        }
        
        public static Maybe<PhoneNumber> TryParse(string phoneNumber)
        {
            if (phoneNumber == null) {
                throw new ArgumentNullException(nameof(phoneNumber));
            }
            if (!UserValidator.IsValidMobileNumberMatch(phoneNumber))
                return Maybe<PhoneNumber>.Nothing;

            return new PhoneNumber(phoneNumber).ToMaybe();
        }

        public string Value { get; }
        public bool IsValid => UserValidator.IsValidMobileNumberMatch(Value);

        public bool Equals(PhoneNumber other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return string.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The exact same runtime type is required, so through this overload a subclass
            // instance never equals a PhoneNumber, even with the same text.
            if (obj.GetType() != GetType())
                return false;
            return Equals((PhoneNumber) obj);
        }

        public override int GetHashCode()
        {
            return Value?.GetHashCode() ?? 0;
        }
    }
}
