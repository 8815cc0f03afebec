/*
 * Maps one step block between the table service's property dictionary and typed properties.
 * Reading goes through ReadEntity, which lets the base class fill the system columns and then
 * calls SetProperties to rebuild Id, MonitorId, the counts and CreatedAt, and to take
 * ServerTimestamp from the row's Timestamp. Writing goes through WriteEntity, which sets
 * PartitionKey and RowKey from Id and then calls GetEntityProperties to add the custom columns,
 * stamping CreatedAt if it is unset. Id, CreatedAt and ServerTimestamp reject null on set and
 * throw on get while unset, so a new entity needs an Id before it is written.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Storage.TableStorage.Extensions;
using AlviVel.Common.Time;

namespace AlviVel.Common.Storage.TableStorage.Entities
{
   /// <summary>
   /// One timed block of step counts for a dog, keyed by dog id (partition) and the block's data
   /// time (row).
   /// </summary>
   public class StepBlockEntity : TableEntity
    {
        #region Private Data Members

        /// <summary>
        /// Null until assigned, so WriteEntity on a fresh entity throws through the Id getter
        /// unless Id was set first.
        /// </summary>
        private StepBlockId _id;
        /// <summary>
        /// Read directly in GetEntityProperties because the CreatedAt getter would throw while this
        /// is still null.
        /// </summary>
        private UtcTime _createdAt;
        /// <summary>
        /// Only SetProperties assigns it, so an entity that was never read throws when
        /// ServerTimestamp is read.
        /// </summary>
        private UtcTime _serverTimestamp;
        /// <summary>
        /// Clock used only to stamp CreatedAt on first write.
        /// </summary>
        private readonly ITimeNow _timeNow = new PlatformTime();
        
        #endregion

        #region Constructors

        public StepBlockEntity()
        {
        }

        #endregion

        #region Public Methods

        public override void ReadEntity(IDictionary<string, EntityProperty> properties, OperationContext operationContext)
        {
            if (properties == null) throw new ArgumentNullException(nameof(properties));
            
            // Must run before SetProperties, which reads Timestamp from the values this call fills
            // in.
            base.ReadEntity(properties, operationContext);
            SetProperties(properties);
        }
        
        /// <summary>
        /// Public, so it can also parse a dictionary outside ReadEntity; ServerTimestamp then takes
        /// whatever Timestamp currently holds.
        /// </summary>
        public void SetProperties(IDictionary<string, EntityProperty> properties)
        {
            if (properties == null) throw new ArgumentNullException(nameof(properties));
            
            // DataTime and dog id together form the block id, from which WriteEntity later derives
            // the keys.
            var dataTime = properties[TableStorageKeys.DataTime].DateTime.Value.ToUtcTime();
            var dogId = AuditableEntity.GetGuid(properties, TableStorageKeys.DogId);
            Id = new StepBlockId(dogId, dataTime);
            // Not part of Id, so it has no effect on the partition or row key.
            MonitorId = AuditableEntity.GetGuid(properties, TableStorageKeys.MonitorId);
             
            // Counts may have been stored as 64-bit or 32-bit integers; both are read into an int.
            if (properties[TableStorageKeys.CumulativeStepCount].PropertyType == EdmType.Int64)
            {
                // Convert.ToInt32 throws OverflowException for values beyond int range; a null
                // boxed value becomes 0.
                CumulativeStepCount = Convert.ToInt32(properties[TableStorageKeys.CumulativeStepCount].Int64Value);
            }
            else
            {
                // A missing 32-bit value reads as 0 rather than throwing.
                CumulativeStepCount = properties[TableStorageKeys.CumulativeStepCount].Int32Value.GetValueOrDefault();
            }
            
            // Same 64-bit or 32-bit handling as the cumulative count, with the same overflow and
            // null behaviour.
            if (properties[TableStorageKeys.SecondsSinceEpoch].PropertyType == EdmType.Int64)
            {
                SecondsSinceEpoch = Convert.ToInt32(properties[TableStorageKeys.SecondsSinceEpoch].Int64Value);
            }
            else
            {
                SecondsSinceEpoch = properties[TableStorageKeys.SecondsSinceEpoch].Int32Value.GetValueOrDefault();
            }
            
            // Required column: a missing key throws KeyNotFoundException and a null DateTime
            // throws on .Value, just as for data_time.
            CreatedAt = properties[TableStorageKeys.CreatedAt].DateTime.Value.ToUtcTime();
            // Taken from the row's server-set Timestamp, not from a stored column, so
            // base.ReadEntity must run first.
            ServerTimestamp = Timestamp.UtcDateTime.ToUtcTime();
        }

        public override IDictionary<string, EntityProperty> WriteEntity(OperationContext operationContext)
        {
            // Keys are rebuilt from Id on every write so they cannot drift from the id's contents.
            PartitionKey = Id.DogId.GuidToStringForTableStorage();
            // Table storage identifies a row by partition and row key, so two blocks with the same
            // dog and data time map to the same row.
            RowKey = Id.DataTime.UtcTimeToStringForTableStorage();

            return GetEntityProperties(operationContext) ??
                   throw new InvalidOperationException(
                       $"[NullGuard] Return value of method '{typeof(IDictionary<string, EntityProperty>)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(StepBlockEntity)}::{nameof(WriteEntity)}({typeof(OperationContext)})' is null.");
        }

        public IDictionary<string, EntityProperty> GetEntityProperties(OperationContext operationContext)
        {
            // Every custom property carries IgnoreProperty, so the base dictionary holds none of
            // the keys below and none of the Add calls meets a duplicate key.
            var dictionary = base.WriteEntity(operationContext);
            
            // The dog id is also stored as a column, so SetProperties can rebuild Id from columns
            // without parsing PartitionKey.
            dictionary.Add(
                TableStorageKeys.DogId, 
                new EntityProperty(Id.DogId.GuidToStringForTableStorage()));

            // Stored as a DateTime column besides the string RowKey; SetProperties reads this
            // column back into Id.
            dictionary.Add(
                TableStorageKeys.DataTime, 
                new EntityProperty(Id.DataTime.ToDateTime()));

            dictionary.Add(
                TableStorageKeys.MonitorId, 
                new EntityProperty(MonitorId.GuidToStringForTableStorage()));

            // Always written as a 32-bit integer; the Int64 branch in SetProperties only matters
            // for rows that were stored as 64-bit.
            dictionary.Add(
                TableStorageKeys.CumulativeStepCount, 
                new EntityProperty(CumulativeStepCount));

            dictionary.Add(
                TableStorageKeys.SecondsSinceEpoch,
                new EntityProperty(SecondsSinceEpoch));

            // A block with no creation time gets the current time on its first write; later writes
            // keep the read value.
            if (_createdAt == null || _createdAt == UtcTime.Undefined) CreatedAt = _timeNow.UtcNow;
            
            // The CreatedAt getter cannot throw here, because the line above has just filled an
            // unset value.
            dictionary.Add(
                TableStorageKeys.CreatedAt, 
                new EntityProperty(CreatedAt.ToDateTime()));

            return dictionary ?? 
                   throw new InvalidOperationException(
                       $"[NullGuard] Return value of method '{typeof(IDictionary<string, EntityProperty>)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(StepBlockEntity)}::{nameof(GetEntityProperties)}({typeof(OperationContext)})' is null.");
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// IgnoreProperty keeps the base reflection from writing these properties;
        /// GetEntityProperties writes the ones it needs under its own key names.
        /// </summary>
        [IgnoreProperty]
        public StepBlockId Id
        {
            get =>
                _id ?? throw new InvalidOperationException(
                    $"[NullGuard] Return value of property '{typeof(StepBlockId)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(StepBlockEntity)}::{nameof(Id)}()' is null.");
            set => _id = value ??
                           throw new ArgumentNullException(
                               nameof(value),
                               $"[NullGuard] Cannot set the value of property '{typeof(StepBlockId)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(StepBlockEntity)}::{nameof(Id)}()' to null.");
        }

        [IgnoreProperty]
        public Guid MonitorId { get; set; }

        [IgnoreProperty]
        public int CumulativeStepCount { get; set; }

        [IgnoreProperty]
        public UtcTime CreatedAt
        {
            get =>
                _createdAt ?? throw new InvalidOperationException(
                    $"[NullGuard] Return value of property '{typeof(UtcTime)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(StepBlockEntity)}::{nameof(CreatedAt)}()' is null.");
            // Null is rejected, but UtcTime.Undefined is accepted and is replaced with the current
            // time on the next write.
            set => _createdAt = value ??
                           throw new ArgumentNullException(
                               nameof(value),
                               $"[NullGuard] Cannot set the value of property '{typeof(UtcTime)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(StepBlockEntity)}::{nameof(CreatedAt)}()' to null.");
        }

        [IgnoreProperty]
        public int SecondsSinceEpoch { get; set; }

        [IgnoreProperty]
        public UtcTime ServerTimestamp
        {
            get =>
                _serverTimestamp ?? throw new InvalidOperationException(
                    $"[NullGuard] Return value of property '{typeof(UtcTime)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(StepBlockEntity)}::{nameof(ServerTimestamp)}()' is null.");
            // Filled only from the row's Timestamp during a read; GetEntityProperties never writes
            // it out.
            set => _serverTimestamp = value ??
                           throw new ArgumentNullException(
                               nameof(value),
                               $"[NullGuard] Cannot set the value of property '{typeof(UtcTime)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(StepBlockEntity)}::{nameof(ServerTimestamp)}()' to null.");
        }

        /// <summary>
        /// ServerTimestamp maps to the table service's own Timestamp column and is never written by
        /// this class.
        /// </summary>
        public struct TableStorageKeys
        {
            public const string DogId = "dog_id";
            public const string MonitorId = "monitor_id";
            public const string DataTime = "data_time";
            public const string CumulativeStepCount = "cumulative_step_count";
            public const string CreatedAt = "created_at";
            public const string SecondsSinceEpoch = "seconds_since_epoch";
            public const string ServerTimestamp = "Timestamp";
        }

        #endregion
    }
}
