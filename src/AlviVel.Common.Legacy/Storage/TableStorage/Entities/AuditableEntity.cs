/*
 * Gives table entities an id, audit times and a deleted flag, and compares and hashes them by Id
 * alone. Its static GetGuid is shared by the activity and step entities to read ids stored either
 * as Guid or as string.
 */
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using AlviVel.Common.Time;
using System;
using System.Collections.Generic;

namespace AlviVel.Common.Legacy.Storage.TableStorage.Entities
{
    public abstract class AuditableEntity : TableEntity
    {
        protected AuditableEntity(string partitionKey, string rowKey) : base(partitionKey, rowKey) { }
        protected AuditableEntity() { }

        public static Guid GetGuid(IDictionary<string, EntityProperty> properties, string param)
        {
            if (properties[param].PropertyType == EdmType.Guid)
                return properties[param].GuidValue.Value;

            // Any non-Guid column is parsed as text, so Guid.Parse throws FormatException for text
            // that is not a GUID.
            return Guid.Parse(properties[param].StringValue);
        }

        public System.Guid Id { get; set; }

        private UtcTime _lastModified = UtcTime.Undefined;
        public UtcTime LastModified
        {
            get => _lastModified;
            set => _lastModified = value;
        }
        private UtcTime _createdAt = UtcTime.Undefined;
        public UtcTime CreatedAt
        {
            get => _createdAt;
            set => _createdAt = value;
        }

        public bool Deleted { get; set; }

        public virtual IDictionary<string, EntityProperty> ToDictionaryOfEntityProperties(IDictionary<string, EntityProperty> dictionary)
        {
            // A null dictionary gives a new empty one; subclasses can override this to add their
            // own entries.
            return dictionary ?? new Dictionary<string, EntityProperty>();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            var entity = obj as AuditableEntity;
            // Only Id is compared, so entities of different subclasses with the same Id are equal,
            // and all entities left at Guid.Empty equal one another. GetHashCode uses Id so it
            // stays consistent with this.
            return entity != null && this.Id == entity.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
