/*
 * Fills a legacy User DTO through its settable properties rather than through a constructor. Each
 * With method stores one value and returns the builder, and Build copies all fifteen fields into a
 * new User with an object initializer, so each value is matched by property name. Unset strings
 * arrive as null, unset flags as false, and unset times as the default UtcTime.
 */
using System;
using AlviVel.Common.Evolution;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Legacy.Dto
{
    public class UserBuilder : IBuilder<User>
    {
        private string _firstName;
        private string _lastName;
        private string _email;
        private string _mobileNumber;
        /// <summary>
        /// Kept separately from _address; setting one neither fills nor checks the other.
        /// </summary>
        private string _postalCode;
        private Address _address;
        /// <summary>
        /// The agreement flag and the three consent times are independent fields that the builder
        /// does not tie together. TermsAgreed can be true while TermsOfUseAgreedToAt is still at
        /// its default.
        /// </summary>
        private bool _termsAgreed;
        private UtcTime _termsOfUseAgreedToAt;
        private UtcTime _privacyPolicyUnderstoodAt;
        private UtcTime _marketingConsentedToAt;
        private bool _doNotNudge;
        /// <summary>
        /// Stored as given with no parsing, so both a tag such as "en-GB" and a malformed value
        /// pass through unchanged.
        /// </summary>
        private string _culture;
        /// <summary>
        /// Unset, the id is Guid.Empty, and every User built without WithId shares that same id.
        /// </summary>
        private Guid _id;
        private UtcTime _createdAt;
        private UtcTime _lastModified;

        public UserBuilder WithFirstName(string firstName)
        {
            _firstName = firstName;
            return this;
        }

        public UserBuilder WithLastName(string lastName)
        {
            _lastName = lastName;
            return this;
        }

        public UserBuilder WithEmail(string email)
        {
            _email = email;
            return this;
        }

        public UserBuilder WithMobileNumber(string mobileNumber)
        {
            _mobileNumber = mobileNumber;
            return this;
        }

        public UserBuilder WithPostalCode(string postalCode)
        {
            _postalCode = postalCode;
            return this;
        }

        public UserBuilder WithAddress(Address address)
        {
            _address = address;
            return this;
        }

        public UserBuilder WithTermsAgreed(bool termsAgreed)
        {
            _termsAgreed = termsAgreed;
            return this;
        }

        public UserBuilder WithTermsOfUseAgreedToAt(UtcTime termsOfUseAgreedToAt)
        {
            _termsOfUseAgreedToAt = termsOfUseAgreedToAt;
            return this;
        }

        public UserBuilder WithPrivacyPolicyUnderstoodAt(UtcTime privacyPolicyUnderstoodAt)
        {
            _privacyPolicyUnderstoodAt = privacyPolicyUnderstoodAt;
            return this;
        }

        public UserBuilder WithMarketingConsentedToAt(UtcTime marketingConsentedToAt)
        {
            _marketingConsentedToAt = marketingConsentedToAt;
            return this;
        }

        public UserBuilder WithDoNotNudge(bool doNotNudge)
        {
            _doNotNudge = doNotNudge;
            return this;
        }

        public UserBuilder WithCulture(string culture)
        {
            _culture = culture;
            return this;
        }

        public UserBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public UserBuilder WithCreatedAt(UtcTime createdAt)
        {
            _createdAt = createdAt;
            return this;
        }

        public UserBuilder WithLastModified(UtcTime lastModified)
        {
            _lastModified = lastModified;
            return this;
        }

        /// <summary>
        /// Each call yields a new User with the current field values. A later With call reassigns
        /// the builder's field only, so users that were already built keep their values.
        /// </summary>
        public User Build()
        {
            // A property that is added to User needs both a field with its With method and an
            // entry here. Without the initializer entry, the value would be stored but never
            // copied.
            var user = new User
            {
                FirstName = _firstName,
                LastName = _lastName,
                Email = _email,
                MobileNumber = _mobileNumber,
                PostalCode = _postalCode,
                Address = _address,
                TermsAgreed = _termsAgreed,
                TermsOfUseAgreedToAt = _termsOfUseAgreedToAt,
                PrivacyPolicyUnderstoodAt = _privacyPolicyUnderstoodAt,
                MarketingConsentedToAt = _marketingConsentedToAt,
                DoNotNudge = _doNotNudge,
                Culture = _culture,
                 Id = _id,
                CreatedAt = _createdAt,
                LastModified = _lastModified
            };

            return user;
        }
    }
}
