/*
 * Table storage row holding one dog's activity figures for a date: block count, user goals met,
 * recommended goals met and a time zone name. Rows use the dog id as partition key and the date as
 * row key. The figures are written and read by hand through WriteEntity, GetEntityProperties and
 * ReadEntity, which is why each figure property carries IgnoreProperty. Date and
 * WindowsTimeZoneName refuse null in both getter and setter, so both must be set before an entity
 * is written.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using AlviVel.Common.Storage.TableStorage.Extensions;
using AlviVel.Common.Time;

namespace AlviVel.Common.Storage.TableStorage.Entities
{
    public class ActivityMonth : ActivityEntity
    {
        private Date _date;
        private string _windowsTimeZoneName;

        /// <summary>
        /// Both keys are derived here, so all dates for one dog share a partition and each date is
        /// its own row within it.
        /// </summary>
        public ActivityMonth(Guid dogId, Date date, UtcTime updateTime) : base(updateTime)
        {
            if (date == null) throw new ArgumentNullException(nameof(date));
            if (updateTime == null) throw new ArgumentNullException(nameof(updateTime));
            
            DogId = dogId;
            Date = date;

            PartitionKey = DogId.GuidToStringForTableStorage();
            RowKey = Date.DateToStringForTableStorage();
        }

        /// <summary>
        /// The parameterless form lets the table client construct the entity before ReadEntity
        /// fills it. Date and WindowsTimeZoneName stay unset until then.
        /// </summary>
        public ActivityMonth()
        {
        }

        public override void ReadEntity(IDictionary<string, EntityProperty> properties, OperationContext operationContext)
        {
            if (properties == null) throw new ArgumentNullException(nameof(properties));
            
            // Base fields are read first. After that, a missing column throws KeyNotFoundException
            // from the dictionary indexer, and a column with no value makes .Value throw
            // InvalidOperationException.
            base.ReadEntity(properties, operationContext);

            Date = properties["Date"].DateTime.Value.ToDate();
            Blocks = properties["blocks"].Int32Value.Value;
            UserGoalsMet = properties["userGoalsMet"].Int32Value.Value;
            RecommendedGoalsMet = properties["recommendedGoalsMet"].Int32Value.Value;

            // GetGuid accepts the dog id either as a Guid column or as a string, and
            // GetEntityProperties writes it as a string.
            DogId = AuditableEntity.GetGuid(properties, TableStorageKeys.DogId);
            // The time zone column is optional on read. A row without it leaves
            // WindowsTimeZoneName unset, and its getter then throws.
            if (properties.ContainsKey(TableStorageKeys.WindowsTimeZoneName))
            {
                WindowsTimeZoneName = properties[TableStorageKeys.WindowsTimeZoneName].StringValue;
            }
        }

        public override IDictionary<string, EntityProperty> WriteEntity(OperationContext operationContext) 
            => GetEntityProperties(operationContext) ??
               throw new InvalidOperationException(
                   $"[NullGuard] Return value of method '{typeof(IDictionary<string, EntityProperty>)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(ActivityMonth)}::{nameof(WriteEntity)}({typeof(OperationContext)})' is null.");

        public IDictionary<string, EntityProperty> GetEntityProperties(OperationContext operationContext)
        {
            // Starts from the base class's dictionary. IDictionary.Add throws ArgumentException if
            // the base already produced any of the keys added below.
            var dictionary = base.WriteEntity(operationContext);
            
            dictionary.Add(
                TableStorageKeys.Date, 
                new EntityProperty(Date.ToDateTime()));
            
            dictionary.Add(
                TableStorageKeys.Blocks,
                new EntityProperty(Blocks));
            
            dictionary.Add(
                TableStorageKeys.UserGoalsMet,
                new EntityProperty(UserGoalsMet));
            
            dictionary.Add(
                TableStorageKeys.RecommendedGoalsMet,
                new EntityProperty(RecommendedGoalsMet));

            // Format "D" gives the hyphenated form, such as 0f8fad5b-d9cb-469f-a165-70867728950e,
            // which GetGuid parses back on read.
            dictionary.Add(
                TableStorageKeys.DogId,
                new EntityProperty(DogId.ToString("D")));

            // Reading WindowsTimeZoneName here goes through its null-refusing getter, so writing
            // an entity whose zone name was never set throws.
            dictionary.Add(
                TableStorageKeys.WindowsTimeZoneName,
                new EntityProperty(WindowsTimeZoneName));

            return dictionary ??
                   throw new InvalidOperationException(
                       $"[NullGuard] Return value of method '{typeof(IDictionary<string, EntityProperty>)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(ActivityMonth)}::{nameof(GetEntityProperties)}({typeof(OperationContext)})' is null.");
        }
        
        [IgnoreProperty]
        public int Blocks { get; set; }

        [IgnoreProperty]
        public Guid DogId { get; set; }

        /// <summary>
        /// Backed by _date. The getter throws InvalidOperationException when nothing was assigned,
        /// and the setter rejects null with ArgumentNullException.
        /// </summary>
        [IgnoreProperty]
        public Date Date
        {
            get =>
                _date ?? throw new InvalidOperationException(
                    $"[NullGuard] Return value of property '{typeof(Date)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(ActivityMonth)}::{nameof(Date)}()' is null.");
            set => _date = value ??
                           throw new ArgumentNullException(
                               nameof(value),
                               $"[NullGuard] Cannot set the value of property '{typeof(Date)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(ActivityMonth)}::{nameof(Date)}()' to null.");
        }

        [IgnoreProperty] 
        public int UserGoalsMet { get; set; }

        [IgnoreProperty] 
        public int RecommendedGoalsMet { get; set; }

        [IgnoreProperty]
        public string WindowsTimeZoneName
        {
            get =>
                _windowsTimeZoneName ?? throw new InvalidOperationException(
                    $"[NullGuard] Return value of property '{typeof(string)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(ActivityMonth)}::{nameof(WindowsTimeZoneName)}()' is null.");
            set => _windowsTimeZoneName = value ??
                           throw new ArgumentNullException(
                               nameof(value),
                               $"[NullGuard] Cannot set the value of property '{typeof(string)} {nameof(AlviVel)}.{nameof(Common)}.{nameof(Storage)}.{nameof(TableStorage)}.{nameof(Entities)}.{nameof(ActivityMonth)}::{nameof(WindowsTimeZoneName)}()' to null.");
        }

        /// <summary>
        /// Column names used on write. Renaming one means rows already stored under the old name
        /// are no longer found. ReadEntity uses matching literal strings for the date and the three
        /// counts.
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
    }
}
