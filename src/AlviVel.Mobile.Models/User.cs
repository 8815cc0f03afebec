using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Mail;
using AutoMapper;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models.Base;
using SQLite;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// A stored user. Each consent time is kept as a UtcTime and saved through a DateTime column of
    /// the same name.
    /// </summary>
    public class User : AlviVelBaseModel, IStorableEntity
    {
        /// <summary>
        /// Consent times start as Undefined until the user gives that consent.
        /// </summary>
        private UtcTime _termsOfUseAgreedToAt = UtcTime.Undefined;
        private UtcTime _privacyPolicyUnderstoodAt = UtcTime.Undefined;
        private UtcTime _marketingConsentedToAt = UtcTime.Undefined;

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string MobileNumber { get; set; }

        public string PostalCode { get; set; }

        /// <summary>
        /// Address is not saved in this table.
        /// </summary>
        [Ignore]
        public Address Address { get; set; }

        public bool TermsAgreed { get; set; }

        [Column("TermsOfUseAgreedToAt")]
        public DateTime TermsOfUseAgreedToAtDateTime
        {
            get => TimeConvert.ToDateTime(_termsOfUseAgreedToAt);
            set => _termsOfUseAgreedToAt = TimeConvert.ToUtcTime(value);
        }

        [Ignore]
        public UtcTime TermsOfUseAgreedToAt
        {
            get => _termsOfUseAgreedToAt;
            set => _termsOfUseAgreedToAt = value;
        }

        [Column("PrivacyPolicyUnderstoodAt")]
        public DateTime PrivacyPolicyUnderstoodAtDateTime
        {
            get => TimeConvert.ToDateTime(_privacyPolicyUnderstoodAt);
            set => _privacyPolicyUnderstoodAt = TimeConvert.ToUtcTime(value);
        }

        [Ignore]
        public UtcTime PrivacyPolicyUnderstoodAt
        {
            get => _privacyPolicyUnderstoodAt;
            set => _privacyPolicyUnderstoodAt = value;
        }

        [Column("MarketingConsentedToAt")]
        public DateTime MarketingConsentedToAtDateTime
        {
            get => TimeConvert.ToDateTime(_marketingConsentedToAt);
            set => _marketingConsentedToAt = TimeConvert.ToUtcTime(value);
        }

        [Ignore]
        public UtcTime MarketingConsentedToAt
        {
            get => _marketingConsentedToAt;
            set => _marketingConsentedToAt = value;
        }

        /// <summary>
        /// Gets or sets the culture, this has been added to allow for users to select the locale that they wish to have.
        /// </summary>
        /// <value>
        /// The culture.
        /// </value>
        public string Culture { get; set; }

        /// <summary>
        /// Gets or sets the modified date of the model.
        /// </summary>
        /// <value>
        /// The last modified date.
        /// </value>
        [Ignore]
        [IgnoreMap]
        public UtcTime Stored { get => LastModified; set => LastModified = value; }

        /// <summary>
        /// Gets or sets the modified at.
        /// </summary>
        /// <value>
        /// The modified at.
        /// </value>
        [Ignore]
        [IgnoreMap]
        public UtcTime ModifiedAt { get => LastModified; set => LastModified = value; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is deleted.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is deleted; otherwise, <c>false</c>.
        /// </value>
        [Ignore]
        [IgnoreMap]
        public bool IsDeleted { get => false; set { } }
    }
}
