/*
 * Base for table storage entities that adds an Id, creation and modification times and a Deleted
 * flag to TableEntity. Both times start as UtcTime.Undefined, so a freshly built entity can be
 * read without the null-refusing getters throwing, while assigning null later is rejected. Equals
 * and GetHashCode rest on Id alone, not on the partition and row keys. GetGuid gives subclasses a
 * shared way to read a Guid column that may be stored either as a Guid or as text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using AlviVel.Common.Time;

namespace AlviVel.Common.Storage.TableStorage.Entities
{
    public abstract class AuditableEntity : TableEntity
    {
        #region Private Data Members

        private UtcTime _lastModified = UtcTime.Undefined;
        private UtcTime _createdAt = UtcTime.Undefined;

        #endregion

        #region Constructors

        /// <summary>
        /// Passes both keys to TableEntity. The parameterless form leaves them to be set later, as
        /// deserialization does.
        /// </summary>
        protected AuditableEntity(string partitionKey, string rowKey)
            : base(partitionKey, rowKey)
        {
        }

        protected AuditableEntity()
        {
        }

        #endregion

        /// <summary>
        /// Example: a column typed EdmType.Guid returns its GuidValue directly. A string column,
        /// such as one written with ToString("D"), goes through Guid.Parse, which throws
        /// FormatException on text that is not a Guid. A missing key throws KeyNotFoundException.
        /// </summary>
        public static Guid GetGuid(IDictionary<string, EntityProperty> properties, string param)
        {
            if (properties == null) throw new ArgumentNullException(nameof(properties));
            if (param == null) throw new ArgumentNullException(nameof(param));
            
            // ids not stored as Guid are assumed to be saved as strings
            return properties[param].PropertyType == EdmType.Guid ? 
                properties[param].GuidValue.Value : 
                Guid.Parse(properties[param].StringValue);
        }

        #region Public Properties

        public Guid Id { get; set; }
        
        public UtcTime LastModified
        {
            get =>
                _lastModified ?? throw new InvalidOperationException(
                    $"[NullGuard] Return value of property '{typeof(UtcTime)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(AuditableEntity)}::{nameof(LastModified)}()' is null.");
            set => _lastModified = value ??
                                   throw new ArgumentNullException(
                                       nameof(value),
                                       $"[NullGuard] Cannot set the value of property '{typeof(UtcTime)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(AuditableEntity)}::{nameof(LastModified)}()' to null.");
        }

        public UtcTime CreatedAt
        {
            get =>
                _createdAt ?? throw new InvalidOperationException(
                    $"[NullGuard] Return value of property '{typeof(UtcTime)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(AuditableEntity)}::{nameof(CreatedAt)}()' is null.");
            set => _createdAt = value ??
                                throw new ArgumentNullException(
                                    nameof(value),
                                    $"[NullGuard] Cannot set the value of property '{typeof(UtcTime)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(AuditableEntity)}::{nameof(CreatedAt)}()' to null.");
        }

        public bool Deleted { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the same dictionary it was given, unchanged. A null argument throws
        /// ArgumentNullException.
        /// </summary>
        public virtual IDictionary<string, EntityProperty> ToDictionaryOfEntityProperties(
            IDictionary<string, EntityProperty> dictionary)
        {
            if (dictionary == null) throw new ArgumentNullException(nameof(dictionary));
            
            var d = dictionary ?? new Dictionary<string, EntityProperty>();

            return d ??
                   throw new InvalidOperationException(
                       $"[NullGuard] Return value of method '{typeof(IDictionary<string, EntityProperty>)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(AuditableEntity)}::{nameof(ToDictionaryOfEntityProperties)}({typeof(IDictionary<string, EntityProperty>)})' is null.");
        }

        /// <summary>
        /// Two entities are equal when the other object is an AuditableEntity of any subclass with
        /// the same Id. A null argument throws ArgumentNullException.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            
            if (obj == null) return false;

            var entity = obj as AuditableEntity;
            return entity != null && Id == entity.Id;
        }

        /// <summary>
        /// Hashes Id only, matching Equals, so an entity used as a dictionary key must not have its
        /// Id changed while it is stored.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion
    }
}
