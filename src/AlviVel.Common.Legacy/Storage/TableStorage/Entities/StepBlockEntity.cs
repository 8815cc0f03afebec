/*
 * Maps one block of a dog's step data to an Azure table row: a StepBlockId built from dog id and
 * data time, the monitor id, a cumulative step count, seconds since the epoch and a creation time.
 * On read, SetProperties rebuilds these from the named columns and copies the server Timestamp. On
 * write, WriteEntity first derives PartitionKey and RowKey from Id, then GetEntityProperties emits
 * the columns and stamps CreatedAt with the current time if it was never set.
 */
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Time;
using System.Collections.Generic;

namespace AlviVel.Common.Legacy.Storage.TableStorage.Entities
{  
    public class StepBlockEntity : TableEntity
    {
        /// <summary>
        /// Clock used only to stamp CreatedAt when it is unset at write time.
        /// </summary>
        private readonly ITimeNow _timeNow = new PlatformTime();
        /// <summary>
        /// Column names used by SetProperties and GetEntityProperties. ServerTimestamp names the
        /// storage system property, which is read from Timestamp rather than through this
        /// dictionary.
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

        public StepBlockEntity()
        {
        }

        public override void ReadEntity(IDictionary<string, EntityProperty> properties, OperationContext operationContext)
        {
            base.ReadEntity(properties, operationContext);
            this.SetProperties(properties);
        }

        /// <summary>
        /// Public, so a caller can fill the entity from a property dictionary without ReadEntity;
        /// ServerTimestamp then comes from whatever Timestamp the instance already holds.
        /// </summary>
        public void SetProperties(IDictionary<string, EntityProperty> properties)
        {
            UtcTime datatime = properties[TableStorageKeys.DataTime].DateTime.Value.ToUtcTime();
            System.Guid dogId = AuditableEntity.GetGuid(properties, TableStorageKeys.DogId);

            // Id is rebuilt from the dog_id and data_time columns, not from PartitionKey and
            // RowKey.
            this.Id = new StepBlockId(dogId, datatime);
            this.MonitorId = AuditableEntity.GetGuid(properties, TableStorageKeys.MonitorId);
           
            // Counts may be stored as Int64 or Int32. Convert.ToInt32 throws OverflowException
            // above 2147483647, and a null Int64 value, like a null Int32 one, becomes 0.
            if (properties[TableStorageKeys.CumulativeStepCount].PropertyType == EdmType.Int64)
            {
                var cumulativeSteps = properties[TableStorageKeys.CumulativeStepCount].Int64Value;
                this.CumulativeStepCount = System.Convert.ToInt32(cumulativeSteps);
            }
            else
            {
                var cumulativeSteps = properties[TableStorageKeys.CumulativeStepCount].Int32Value ?? 0;
                this.CumulativeStepCount = cumulativeSteps;
            }

            if (properties[TableStorageKeys.SecondsSinceEpoch].PropertyType == EdmType.Int64)
            {
                var secondsSinceEpoch = properties[TableStorageKeys.SecondsSinceEpoch].Int64Value;
                this.SecondsSinceEpoch = System.Convert.ToInt32(secondsSinceEpoch);
            }
            else
            {
                var secondsSinceEpoch = properties[TableStorageKeys.SecondsSinceEpoch].Int32Value ?? 0;
                this.SecondsSinceEpoch = secondsSinceEpoch;
            }

            this.CreatedAt = properties[TableStorageKeys.CreatedAt].DateTime.Value.ToUtcTime();
            this.ServerTimestamp = this.Timestamp.DateTime.ToUtcTime();
        }


        public override IDictionary<string, EntityProperty> WriteEntity(OperationContext operationContext)
        {
            // Keys are recomputed from Id on every write, so changing Id moves the entity to a
            // different partition and row.
            base.PartitionKey = this.Id.DogId.ToString("D");
            this.RowKey = this.Id.DataTime.ToString("s");
            return this.GetEntityProperties(operationContext);
        }

        /// <summary>
        /// Calling this directly skips the key derivation done in WriteEntity.
        /// </summary>
        public IDictionary<string, EntityProperty> GetEntityProperties(OperationContext operationContext)
        {
            var dictionary = base.WriteEntity(operationContext);
            dictionary.Add(TableStorageKeys.DogId, new EntityProperty(this.Id.DogId.ToString("D")));
            dictionary.Add(TableStorageKeys.DataTime, new EntityProperty(this.Id.DataTime.ToDateTime()));
            dictionary.Add(TableStorageKeys.MonitorId, new EntityProperty(this.MonitorId.ToString("D")));

            dictionary.Add(TableStorageKeys.CumulativeStepCount, new EntityProperty(this.CumulativeStepCount));

            dictionary.Add(TableStorageKeys.SecondsSinceEpoch, new EntityProperty(this.SecondsSinceEpoch));

            // The first write stamps CreatedAt and keeps it on this instance, so later writes
            // reuse that value instead of the current time.
            if (this.CreatedAt == null || this.CreatedAt == UtcTime.Undefined)
            {
                this.CreatedAt = _timeNow.UtcNow;
            }
            dictionary.Add(TableStorageKeys.CreatedAt, new EntityProperty(this.CreatedAt.ToDateTime()));
            return dictionary;
        }

        [IgnoreProperty]
        public StepBlockId Id { get; set; }

        [IgnoreProperty]
        public System.Guid MonitorId { get; set; }

        [IgnoreProperty]
        public int CumulativeStepCount { get; set; }

        [IgnoreProperty]
        public UtcTime CreatedAt { get; set; }

        [IgnoreProperty]
        public int SecondsSinceEpoch { get; set; }

        [IgnoreProperty]
        public UtcTime ServerTimestamp { get; set; }
    }
}
