/*
 * Holds contact details as a serialisable object, storing email, mobile number and address in
 * SerializationInfo under their property names and reading them back by the same keys.
 */
using System;
using System.Runtime.Serialization;
using AlviVel.Common.Domain;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using Address = AlviVel.Common.Domain.Address;

namespace AlviVel.Common.Basic
{
    /// <summary>
    /// Email is required, while phone number and address are optional and held as Maybe.
    /// </summary>
    [Serializable]
    [TypeQualifierAlias("ContactDetailsBasic")]
    public class ContactDetailsBasic : BasicObject
    {
        /// <summary>
        /// Leaves all three properties unset; callers assign them after construction.
        /// </summary>
        public ContactDetailsBasic()
        {
        }

        /// <summary>
        /// Private constructor used only by the serialiser; keys mirror GetObjectData.
        /// </summary>
        private ContactDetailsBasic(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Keys here must match those written in GetObjectData; renaming a property changes its
            // nameof key, so earlier serialised data would no longer be found under it.
            Email = info.GetValue<Email>(nameof(Email));
            MobileNumber = info.GetValue<Maybe<PhoneNumber>>(nameof(MobileNumber));
            Address = info.GetValue<Maybe<Address>>(nameof(Address));
        }

        public Email Email { get; set; }

        public Maybe<PhoneNumber> MobileNumber { get; set; }

        public Maybe<Address> Address { get; set; }

        /// <summary>
        /// Sealed, so derived types cannot change how these three values are stored; base values
        /// are added after them.
        /// </summary>
        public sealed override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(Email), Email);
            info.AddValue(nameof(MobileNumber), MobileNumber);
            info.AddValue(nameof(Address), Address);

            base.GetObjectData(info, context);
        }
    }
}
