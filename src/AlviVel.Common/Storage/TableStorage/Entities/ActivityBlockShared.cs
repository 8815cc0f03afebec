/*
 * Maps one activity block to and from a table storage property dictionary. A block holds a dog id,
 * a data time, five byte-sized activity scores, and an optional interval, pottering value and time
 * zone name. Every one of these properties is marked IgnoreProperty, so the reflection-based
 * TableEntity write skips them and GetEntityProperties adds each under its TableStorageKeys name
 * on top of what ActivityEntity writes. ReadEntity first lets the base chain read keys and update
 * time, then reads the same names back.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;

using AlviVel.Common.Time;

namespace AlviVel.Common.Storage.TableStorage.Entities
{
    public abstract class ActivityBlockShared : ActivityEntity
    {
        /// <summary>
        /// UpdateTime starts as UtcTime.Undefined, and ActivityEntity.ReadEntity overwrites it with
        /// the stored update_time or the Timestamp when the entity is read.
        /// </summary>
        protected ActivityBlockShared()
            : base(UtcTime.Undefined)
        {
        }

        protected ActivityBlockShared(UtcTime updateTime, Guid dogId, UtcTime dataTime)
            : base(updateTime)
        {
            this.DogId = dogId;
            this.DataTime = dataTime;
        }

        /// <summary>
        /// Only the explicit read and write code below stores this property, and DogId is kept in
        /// storage as a "D"-formatted string.
        /// </summary>
        [NullGuard.AllowNull]
        [IgnoreProperty]
        public Guid DogId { get; set; }

        [IgnoreProperty]
        public UtcTime DataTime { get; set; }

        [NullGuard.AllowNull]
        [IgnoreProperty]
        public int? Interval { get; set; }

        [NullGuard.AllowNull]
        [IgnoreProperty]
        public byte? Pottering { get; set; }

        [IgnoreProperty]
        public byte Effort { get; set; }

        [IgnoreProperty]
        public byte Resting { get; set; }

        [IgnoreProperty]
        public byte Walking { get; set; }

        [IgnoreProperty]
        public byte Playing { get; set; }

        [IgnoreProperty]
        public byte Running { get; set; }

        [NullGuard.AllowNull]
        [IgnoreProperty]
        public string TimeZoneName { get; set; }

        /// <summary>
        /// The five activity scores, dog_id and data_time are required: a missing one throws
        /// KeyNotFoundException from the indexer, and a null data_time throws from .Value. Optional
        /// keys that are absent leave their properties untouched, which is null on a new instance.
        /// </summary>
        public override void ReadEntity(
            [NullGuard.AllowNull] IDictionary<string, EntityProperty> properties,
            OperationContext operationContext)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties", "[NullGuard] properties is null.");
            }

            base.ReadEntity(properties, operationContext);
            this.Effort = GetByte(properties, TableStorageKeys.Effort);
            this.Resting = GetByte(properties, TableStorageKeys.Resting);
            this.Walking = GetByte(properties, TableStorageKeys.Walking);
            this.Running = GetByte(properties, TableStorageKeys.Running);
            this.Playing = GetByte(properties, TableStorageKeys.Playing);
            this.DogId = AuditableEntity.GetGuid(properties, TableStorageKeys.DogId);
            this.DataTime = TimeConvert.ToUtcTime(properties[TableStorageKeys.DataTime].DateTime.Value);

            EntityProperty timeZoneNameProperty;

            // An empty stored name is treated like a missing one, matching GetEntityProperties,
            // which never writes an empty name.
            if (properties.TryGetValue(TableStorageKeys.TimeZoneName, out timeZoneNameProperty)
                && !string.IsNullOrEmpty(timeZoneNameProperty.StringValue))
            {
                this.TimeZoneName = timeZoneNameProperty.StringValue;
            }

            EntityProperty potteringProperty;

            if (properties.TryGetValue(TableStorageKeys.Pottering, out potteringProperty))
            {
                // Pottering is written as Int64 and narrowed back to byte? here, and a null stored
                // value stays null.
                this.Pottering = (byte?)potteringProperty.Int64Value;
            }

            EntityProperty intervalProperty;

            if (properties.TryGetValue(TableStorageKeys.Interval, out intervalProperty))
            {
                this.Interval = intervalProperty.Int32Value;
            }
        }

        /// <summary>
        /// The result is the same dictionary that GetEntityProperties builds.
        /// </summary>
        public override IDictionary<string, EntityProperty> WriteEntity(OperationContext operationContext)
        {
            return this.GetEntityProperties(operationContext) ??
                   throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IDictionary`2<System.String,Microsoft.WindowsAzure.Storage.Table.EntityProperty> AlviVel.Common.Storage.TableStorage.Entities.ActivityBlockShared::WriteEntity(Microsoft.WindowsAzure.Storage.OperationContext)' is null.");
        }

        public IDictionary<string, EntityProperty> GetEntityProperties(OperationContext operationContext)
        {
            // Starts from ActivityEntity's dictionary, which holds the reflected properties plus
            // update_time. Add throws ArgumentException if a key below already exists there, which
            // is why these properties carry IgnoreProperty.
            IDictionary<string, EntityProperty> properties = base.WriteEntity(operationContext);

            // Scores are widened to long so they are stored as Int64, the type GetByte checks
            // first when reading; for example, Effort 42 is stored as 42L.
            properties.Add(TableStorageKeys.Effort, new EntityProperty((long)this.Effort));
            properties.Add(TableStorageKeys.Resting, new EntityProperty((long)this.Resting));
            properties.Add(TableStorageKeys.Walking, new EntityProperty((long)this.Walking));
            properties.Add(TableStorageKeys.Running, new EntityProperty((long)this.Running));
            properties.Add(TableStorageKeys.Playing, new EntityProperty((long)this.Playing));
            properties.Add(TableStorageKeys.DogId, new EntityProperty(this.DogId.ToString("D")));
            properties.Add(TableStorageKeys.DataTime, new EntityProperty(TimeConvert.ToDateTime(this.DataTime)));
            
            // Null optional values are left out rather than stored, so ReadEntity's TryGetValue
            // finds nothing and the property stays null.
            if (this.Interval != null)
            {
                properties.Add(TableStorageKeys.Interval, new EntityProperty(this.Interval));
            }

            if (this.Pottering != null)
            {
                properties.Add(TableStorageKeys.Pottering, new EntityProperty((long?)this.Pottering));
            }

            if (!string.IsNullOrEmpty(this.TimeZoneName))
            {
                properties.Add(TableStorageKeys.TimeZoneName, new EntityProperty(this.TimeZoneName));
            }

            return properties ??
                   throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IDictionary`2<System.String,Microsoft.WindowsAzure.Storage.Table.EntityProperty> AlviVel.Common.Storage.TableStorage.Entities.ActivityBlockShared::GetEntityProperties(Microsoft.WindowsAzure.Storage.OperationContext)' is null.");
        }

        /// <summary>
        /// Column names shared by the read and write paths; renaming one leaves data already stored
        /// under the old name unread.
        /// </summary>
        public struct TableStorageKeys
        {
            public const string DogId = "dog_id";
            public const string Effort = "effort";
            public const string Resting = "resting";
            public const string Walking = "walking";
            public const string Running = "running";
            public const string Playing = "playing";
            public const string DataTime = "data_time";
            public const string TimeZoneName = "timezonename";
            public const string Interval = "interval";
            public static string Pottering = "pottering";
        }
    }
}
