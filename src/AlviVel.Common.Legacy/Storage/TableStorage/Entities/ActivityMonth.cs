/*
 * Maps one month of a dog's activity summary to an Azure table row: block count, how many user and
 * recommended goals were met, the month's date and a time zone name. The constructor keys the row
 * by dog id and date. ReadEntity requires every column except the time zone name, and
 * GetEntityProperties writes all of them after ActivityEntity's update_time.
 */
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using AlviVel.Common.Time;
using System;
using System.Collections.Generic;

namespace AlviVel.Common.Legacy.Storage.TableStorage.Entities
{
    public class ActivityMonth : ActivityEntity
    {
        /// <summary>
        /// Storage names; the literals below match these values, including the capitalised "Date".
        /// </summary>
        public struct TableStorageKeys
        {
            public const string DogId = "dog_id";
            public const string Blocks = "blocks";
            public const string UserGoalsMet = "userGoalsMet";
            public const string RecommendedGoalsMet = "recommendedGoalsMet";
            public const string Date = "Date";
            public const string WindowsTimeZoneName = "windowstimezonename";
        }

        /// <summary>
        /// All months of one dog share a partition and the date string selects the row, so the same
        /// dog and date always address the same row.
        /// </summary>
        public ActivityMonth(Guid dogId, Date date, UtcTime updateTime)
            : base(updateTime)
        {
            DogId = dogId;
            Date = date;
            PartitionKey = DogId.ToString("D");
            RowKey = Date.ToString("s");
        }

        /// <summary>
        /// Parameterless constructor for materialising stored rows; keys and values then come from
        /// ReadEntity.
        /// </summary>
        public ActivityMonth() { }

        public override void ReadEntity(IDictionary<string, EntityProperty> properties, OperationContext operationContext)
        {
            base.ReadEntity(properties, operationContext);

            // copy the data in the explicitly passed properties

            Date = properties["Date"].DateTime.Value.ToDate();
            // These reads use .Value with no ContainsKey check, so each column must exist and hold
            // an Int32 value.
            Blocks = properties["blocks"].Int32Value.Value;

            UserGoalsMet = properties["userGoalsMet"].Int32Value.Value;
            RecommendedGoalsMet = properties["recommendedGoalsMet"].Int32Value.Value;

            DogId = AuditableEntity.GetGuid(properties, "dog_id");

            // A missing time zone column leaves WindowsTimeZoneName unchanged, which is null for a
            // new instance.
            if (properties.ContainsKey("windowstimezonename"))
            {
                WindowsTimeZoneName = properties["windowstimezonename"].StringValue;
            }
        }

        public override IDictionary<string, EntityProperty> WriteEntity(OperationContext operationContext)
        {
            return this.GetEntityProperties(operationContext);
        }

        public IDictionary<string, EntityProperty> GetEntityProperties(OperationContext operationContext)
        {
            var dictionary = base.WriteEntity(operationContext);

            // copy the data in the explicitly passed properties
            dictionary.Add("Date", new EntityProperty(Date.ToDateTime()));
            dictionary.Add("blocks", new EntityProperty(Blocks));
            dictionary.Add("userGoalsMet", new EntityProperty(UserGoalsMet));
            dictionary.Add("recommendedGoalsMet", new EntityProperty(RecommendedGoalsMet));
            dictionary.Add("dog_id", new EntityProperty(DogId.ToString("D")));
            // Written on every save, whether or not a name was set.
            dictionary.Add("windowstimezonename", new EntityProperty(WindowsTimeZoneName));

            return dictionary;
        }

        [IgnoreProperty]
        public int Blocks { get; set; }

        [IgnoreProperty]
        public Guid DogId { get; set; }

        [IgnoreProperty]
        public Date Date { get; set; }

        [IgnoreProperty]
        public int UserGoalsMet { get; set; }

        [IgnoreProperty]
        public int RecommendedGoalsMet { get; set; }

        [IgnoreProperty]
        public string WindowsTimeZoneName { get; set; }
    }
}
