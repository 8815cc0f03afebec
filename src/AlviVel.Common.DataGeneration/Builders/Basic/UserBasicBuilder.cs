/*
 * Assembles a UserBasic from a name, contact details, agreements and settings plus an id and
 * timestamps. Each part is set through a chained With call that stores the value and returns the
 * same builder. The nested parts, such as the agreements and settings, are taken as finished
 * values, so they can be produced by their own builders and passed in before Build is called.
 */
namespace AlviVel.Common.DataGeneration.Builders.Basic
{
    using AlviVel.Common.Basic;
    using AlviVel.Common.Support.Naming;
    using AlviVel.Common.Evolution;

    using System;

    public class UserBasicBuilder
        : IBuilder<UserBasic>
    {
        /// <summary>
        /// Each field keeps its default when its setter is not called. A UserBasic built without
        /// WithAgreements or WithSettings therefore gets the default value of those types, not a
        /// freshly constructed instance.
        /// </summary>
        private Names _fullName = default;
        private ContactDetailsBasic _contactDetails = default;
        private UserAgreementsBasic _agreements = default;
        private UserSettingsBasic _settings = default;
        private Guid _id = default;
        private Interfaces.Timestamp.ITraceableTimestamp _created = default;
        private Interfaces.Timestamp.ITraceableTimestamp _modified = default;

        public UserBasicBuilder WithFullName(Names fullName)
        {
            _fullName = fullName;
            return this;
        }

        public UserBasicBuilder WithContactDetails(ContactDetailsBasic contactDetails)
        {
            _contactDetails = contactDetails;
            return this;
        }

        public UserBasicBuilder WithAgreements(UserAgreementsBasic agreements)
        {
            _agreements = agreements;
            return this;
        }

        public UserBasicBuilder WithSettings(UserSettingsBasic settings)
        {
            _settings = settings;
            return this;
        }

        public UserBasicBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public UserBasicBuilder WithCreated(Interfaces.Timestamp.ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public UserBasicBuilder WithModified(Interfaces.Timestamp.ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        /// <summary>
        /// The nested values are assigned as given and are not rebuilt, so the UserBasic holds
        /// exactly what was passed to the With calls.
        /// </summary>
        public UserBasic Build()
        {
            return new UserBasic
            {
                FullName = _fullName,
                ContactDetails = _contactDetails,
                Agreements = _agreements,
                Settings = _settings,
                Id = _id,
                Created = _created,
                Modified = _modified
            };
        }
    }
}
