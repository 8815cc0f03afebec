/*
 * Groups a user's names with nested contact details, agreements and settings objects. Each of the
 * four is written to SerializationInfo as a whole object under its property name, so the formatter
 * serializes the nested object as well, with UserAgreementsBasic going through its own
 * GetObjectData. The private constructor restores the BasicObject part and then reads the four
 * back under the same names.
 */
using System;
using System.Runtime.Serialization;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support.Naming;
using AlviVel.NullGuard;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("UserBasic")]
    public class UserBasic : BasicObject
    {
        public UserBasic() {}

        private UserBasic(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            FullName = info.GetValue<Names>(nameof(FullName));
            ContactDetails = info.GetValue<ContactDetailsBasic>(nameof(ContactDetails));
            Agreements = info.GetValue<UserAgreementsBasic>(nameof(Agreements));
            Settings = info.GetValue<UserSettingsBasic>(nameof(Settings));
        }

        [AllowNull]
        private Names fullName;

        public virtual Names FullName
        {
            get => fullName;
            set => fullName = value;
        }

        [AllowNull]
        private ContactDetailsBasic contactDetails;

        public virtual ContactDetailsBasic ContactDetails
        {
            get => contactDetails;
            set => contactDetails = value;
        }

        [AllowNull]
        private UserAgreementsBasic agreements;

        public virtual UserAgreementsBasic Agreements
        {
            get => agreements;
            set => agreements = value;
        }

        [AllowNull]
        private UserSettingsBasic settings;

        public virtual UserSettingsBasic Settings
        {
            get => settings;
            set => settings = value;
        }

        /// <summary>
        /// Sealed. The four nested objects are added as object values, so a null one is stored as a
        /// null entry under its name rather than left out, and the constructor then reads that null
        /// back.
        /// </summary>
        public sealed override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(FullName), FullName);
            info.AddValue(nameof(ContactDetails), ContactDetails);
            info.AddValue(nameof(Agreements), Agreements);
            info.AddValue(nameof(Settings), Settings);

            base.GetObjectData(info, context);
        }
    }
}
