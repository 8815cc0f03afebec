/*
 * Models a user with names, contact details, agreements and settings, all set once in the
 * constructor. Identity rests on Id alone: Equals and GetHashCode read nothing else, so two User
 * objects with the same Id but different details are equal and hash alike.
 */
using System;
using JetBrains.Annotations;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Domain
{
    public sealed class User : DomainObject, IEquatable<User>
    {
        private readonly Names fullName;
        private readonly ContactDetails contactDetails;
        private readonly UserAgreements agreements;
        private readonly UserSettings settings;

        public User(Guid id, [NotNull] ITraceableTimestamp created, [NotNull] ITraceableTimestamp modified,
            [NotNull] Names fullName, [NotNull] ContactDetails contactDetails, [NotNull] UserAgreements agreements,
            [NotNull] UserSettings settings) : base(id, created,
            modified)
        {
            this.fullName = fullName;
            this.contactDetails = contactDetails;
            this.agreements = agreements;
            this.settings = settings;
        }

        public Names FullName => this.fullName;

        public ContactDetails ContactDetails => this.contactDetails;
        
        public UserAgreements Agreements => this.agreements;

        public UserSettings Settings => this.settings;


        #region Overrides of Object

        /// <inheritdoc />
        public bool Equals([CanBeNull] User other)
        {
            // Any non-null User with the same Id is equal, including this instance itself; names,
            // contact details, agreements and settings are not compared.
            if (other != null)
            {
                return other.Id.Equals(this.Id);
            }

            return false;
        }

        /// <inheritdoc />
        public override bool Equals([NotNull] object obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            // Null throws, but an object of any other type becomes null through the as cast and
            // yields false.
            return this.Equals(obj as User);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        #endregion
    }
}
