/*
 * Builds a User fluently: each With method stores one value and returns this, and Build passes the
 * seven stored values to the User constructor. The agreements and settings can come from
 * UserAgreementsBuilder and UserSettingsBuilder.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support.Naming;
using System;


namespace AlviVel.Common.DataGeneration.Builders.Domain
{
    public class UserBuilder : IBuilder<User>
    {
        private Guid _id;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;
        private Names _fullName;
        private ContactDetails _contactDetails;
        /// <summary>
        /// The agreements and settings each carry their own user id, and the builder does not check
        /// that it matches _id. Set them to the same Guid when a consistent user is needed.
        /// </summary>
        private UserAgreements _agreements;
        private UserSettings _settings;

        public UserBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public UserBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public UserBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public UserBuilder WithFullName(Names fullName)
        {
            _fullName = fullName;
            return this;
        }

        public UserBuilder WithContactDetails(ContactDetails contactDetails)
        {
            _contactDetails = contactDetails;
            return this;
        }

        public UserBuilder WithAgreements(UserAgreements agreements)
        {
            _agreements = agreements;
            return this;
        }

        public UserBuilder WithSettings(UserSettings settings)
        {
            _settings = settings;
            return this;
        }

        /// <summary>
        /// Each call builds a new User. Any nested values are passed in as given, so two users
        /// built from the same builder receive the same agreements and settings values.
        /// </summary>
        public User Build()
            => new User(_id, _created, _modified, _fullName, _contactDetails, _agreements, _settings);
    }
}
