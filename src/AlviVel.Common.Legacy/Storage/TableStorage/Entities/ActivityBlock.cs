/*
 * Maps one block of a dog's activity to an Azure table row. The constructor keys the row by dog id
 * and data time. ReadEntity and GetEntityProperties convert the effort and per-activity byte
 * values, dog id and data time to and from named properties, on top of ActivityEntity's
 * update_time handling, and WriteEntity delegates to GetEntityProperties.
 */
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using AlviVel.Common.Time;
using System.Collections.Generic;

namespace AlviVel.Common.Legacy.Storage.TableStorage.Entities
{
    public class ActivityBlock : ActivityEntity
    {
        /// <summary>
        /// Property names used in storage; the string literals in ReadEntity and
        /// GetEntityProperties match these values.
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
        }

        /// <summary>
        /// Blocks for one dog share a partition and the data time picks the row, so two blocks with
        /// the same dog and data time address the same row.
        /// </summary>
        public ActivityBlock(System.Guid dogId, UtcTime dataTime, UtcTime updateTime)
            : base(updateTime)
        {
            DogId = dogId;
            DataTime = dataTime;
            PartitionKey = DogId.ToString("D");
            RowKey = DataTime.ToString("s");
        }

        /// <summary>
        /// The storage library's generic queries need a parameterless constructor; the values are
        /// then filled by ReadEntity.
        /// </summary>
        public ActivityBlock() { }

        public override void ReadEntity(IDictionary<string, EntityProperty> properties, OperationContext operationContext)
        {
            // After the base reads update_time, each activity value is read through GetByte, which
            // accepts Int32 or Int64 columns. Rows written by GetEntityProperties always hold
            // Int64 because the values are cast to long there.
            base.ReadEntity(properties, operationContext);

            // copy the data in the explicitly passed properties

            Effort = ActivityEntity.GetByte(properties, "effort");
            Resting = ActivityEntity.GetByte(properties, "resting");
            Walking = ActivityEntity.GetByte(properties, "walking");
            Running = ActivityEntity.GetByte(properties, "running");
            Playing = ActivityEntity.GetByte(properties, "playing");

            DogId = AuditableEntity.GetGuid(properties, "dog_id");

            //This is the client time that the activity data occurred, it has no timestamp
            //as such it doesnt adhere to TimeConvert conventions of undefined if not
            //available
            DataTime = properties["data_time"].DateTime.Value.ToUtcTime();
        }

        public override IDictionary<string, EntityProperty> WriteEntity(OperationContext operationContext)
        {
            return this.GetEntityProperties(operationContext);
        }

        public IDictionary<string, EntityProperty> GetEntityProperties(OperationContext operationContext)
        {
            // Starts from the base dictionary, which already holds update_time. Entries are added
            // with Add, so none of these names may repeat a base key.
            var dictionary = base.WriteEntity(operationContext);

            // copy the data in the explicitly passed properties

            dictionary.Add("effort", new EntityProperty((long)Effort));
            dictionary.Add("resting", new EntityProperty((long)Resting));
            dictionary.Add("walking", new EntityProperty((long)Walking));
            dictionary.Add("running", new EntityProperty((long)Running));
            dictionary.Add("playing", new EntityProperty((long)Playing));
            dictionary.Add("dog_id", new EntityProperty(DogId.ToString("D")));
            dictionary.Add("data_time", new EntityProperty(DataTime.ToDateTime()));

            return dictionary;
        }

        [IgnoreProperty]
        public System.Guid DogId { get; set; }

        [IgnoreProperty]
        public UtcTime DataTime { get; set; }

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
    }
}
