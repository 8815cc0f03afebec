/*
 * Pairs a user's id with a group of data packages for upload. Equality and hashing cover both the
 * id and the group's ordered packages.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Utility.Annotations;

namespace AlviVel.Common.DataTransfer
{
    public class UploadPackage : IEquatable<UploadPackage>
    {
        private readonly DataPackageGroup _dataPackageGroup;

        /// <summary>
        /// Used when reading from JSON. A missing group
        /// is not rejected here, but reading DataPackageGroup then throws.
        /// </summary>
        [JsonConstructor]
        private UploadPackage(Guid userId, DataPackageGroup dataPackageGroup)
        {
            UserId = userId;
            _dataPackageGroup = dataPackageGroup;
        }

        /// <summary>
        /// Only the user's Id is kept, so two uploads from different User objects with the same Id
        /// and equal groups are equal. A null user or group throws ArgumentNullException before the
        /// private constructor runs.
        /// </summary>
        public UploadPackage(Domain.User user, DataPackageGroup dataPackageGroup)
            : this((user ?? throw new ArgumentNullException(nameof(user))).Id, dataPackageGroup ?? throw new ArgumentNullException(nameof(dataPackageGroup)))
        {
        }

        public Guid UserId { get; }

        public DataPackageGroup DataPackageGroup => _dataPackageGroup ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.DataTransfer.DataPackageGroup AlviVel.Common.DataTransfer.UploadPackage::DataPackageGroup()' is null.");

        /// <summary>
        /// The as-cast gives null for other types, which the typed Equals treats as unequal. Unlike
        /// DataPackage, an instance of a subclass can still compare equal here.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as UploadPackage);

        public bool Equals(UploadPackage other)
        {
            return other != null &&
                   UserId.Equals(other.UserId) &&
                   EqualityComparer<DataPackageGroup>.Default.Equals(DataPackageGroup, other.DataPackageGroup);
        }

        /// <summary>
        /// Folds UserId and then the group hash into a fixed seed with a fixed multiplier. Reading
        /// DataPackageGroup here and in Equals throws for an instance built without a group.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -202319351;
            hashCode = (hashCode * -1521134295) + EqualityComparer<Guid>.Default.GetHashCode(UserId);
            hashCode = (hashCode * -1521134295) + EqualityComparer<DataPackageGroup>.Default.GetHashCode(DataPackageGroup);
            return hashCode;
        }

        [NotNull]
        public override string ToString() => Stringify.Class(this) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String AlviVel.Common.DataTransfer.UploadPackage::ToString()' is null.");
    }
}
