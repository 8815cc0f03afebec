/*
 * Holds one day of activity totals for a dog and maps them to and from table storage properties.
 * The totals are minutes per activity, calories, steps, distance, weight, goals and effort
 * aggregates. ReadEntity lets ActivityEntity read the keys and update time, then reads each total
 * by its TableStorageKeys name and fills defaults where optional groups are absent.
 * GetEntityProperties, behind WriteEntity, writes the same names on top of the base dictionary.
 * Activeness and the two goal checks are computed from the minutes and are not added to the
 * dictionary by these methods.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;

using NullGuard;
using AlviVel.Common.Time;

namespace AlviVel.Common.Storage.TableStorage.Entities
{
    public class ActivityDay : ActivityEntity
    {
        public ActivityDay()
        {
        }

        /// <summary>
        /// Each stored property is marked IgnoreProperty so the reflection-based base write skips
        /// it and the explicit Add calls in GetEntityProperties do not collide with a reflected
        /// entry.
        /// </summary>
        [IgnoreProperty]
        [AllowNull]
        public int Blocks { get; set; }

        [IgnoreProperty]
        [AllowNull]
        public Guid DogId { get; set; }

        [IgnoreProperty]
        public Date Date { get; set; }

        [IgnoreProperty]
        [AllowNull]
        public int TotalWalkMinutes { get; set; }

        [IgnoreProperty]
        [AllowNull]
        public int TotalRunMinutes { get; set; }

        [IgnoreProperty]
        [AllowNull]
        public int TotalPlayMinutes { get; set; }

        [IgnoreProperty]
        [AllowNull]
        public int TotalRestMinutes { get; set; }

        [IgnoreProperty]
        [AllowNull]
        public int TotalPotteringMinutes { get; set; }

        [IgnoreProperty]
        [AllowNull]
        public int TotalCalories { get; set; }

        [IgnoreProperty]
        [AllowNull]
        public double AggregatedEffort { get; set; }

        [IgnoreProperty]
        [AllowNull]
        public int UserGoal { get; set; }

        [IgnoreProperty]
        [AllowNull]
        public int RecommendedGoal { get; set; }

        /// <summary>
        /// Counts only walking, running and playing minutes; resting and pottering are left out.
        /// For example, 30 walk + 10 run + 5 play gives 45.
        /// </summary>
        public int Activeness => this.TotalWalkMinutes + this.TotalRunMinutes + this.TotalPlayMinutes;

        /// <summary>
        /// The test is inclusive: with Activeness 45, a RecommendedGoal of 60 gives false and a
        /// goal of 45 gives true.
        /// </summary>
        public bool RecommendedGoalAchieved => this.Activeness >= this.RecommendedGoal;

        /// <summary>
        /// When a user goal of 0 is read, ReadEntity replaces it with RecommendedGoal, so such a
        /// day is judged against the recommended goal.
        /// </summary>
        public bool UserGoalAchieved => this.Activeness >= this.UserGoal;

        [IgnoreProperty]
        [AllowNull]
        public int TotalSteps { get; set; }

        [IgnoreProperty]
        [AllowNull]
        public double TotalDistance { get; set; }

        [IgnoreProperty]
        [AllowNull]
        public double WeightKg { get; set; }

        [IgnoreProperty]
        public UtcTime EarliestDataTime { get; set; }

        [IgnoreProperty]
        public UtcTime LatestDataTime { get; set; }

        /// <summary>
        /// This is read only when earliestdatatime exists; otherwise it keeps whatever value the
        /// instance already had.
        /// </summary>
        [IgnoreProperty]
        [AllowNull]
        public double SumOfBlockEffortSquares { get; set; }

        [IgnoreProperty]
        public string WindowsTimeZoneName { get; set; }

        /// <summary>
        /// Set from the storage Timestamp at the end of ReadEntity and not written back by
        /// GetEntityProperties.
        /// </summary>
        [IgnoreProperty]
        public UtcTime ServerTimestamp { get; set; }

        /// <summary>
        /// Column names shared by ReadEntity and GetEntityProperties must match stored data
        /// exactly; Date is capitalized, unlike the rest.
        /// </summary>
        public struct TableStorageKeys
        {
            public const string DogId = "dog_id";
            public const string Blocks = "blocks";
            public const string Calories = "calories";
            public const string Effort = "effort";
            public const string Resting = "resting";
            public const string Walking = "walking";
            public const string Running = "running";
            public const string Playing = "playing";
            public const string Pottering = "pottering";
            public const string UserGoal = "userGoal";
            public const string RecommendedGoal = "recommendedGoal";
            public const string Steps = "steps";
            public const string Distance = "distance";
            public const string WeightKg = "weightKg";
            public const string EarliestDataTime = "earliestdatatime";
            public const string LatestDataTime = "latestdatatime";
            public const string SumOfBlockEffortSquares = "sumofblockeffortsquares";
            public const string Date = "Date";
            public const string WindowsTimeZoneName = "windowstimezonename";
        }

        public override void ReadEntity(
            [AllowNull] IDictionary<string, EntityProperty> properties,
            OperationContext operationContext)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties", "[NullGuard] properties is null.");
            }

            base.ReadEntity(properties, operationContext);
            // These keys are required: a missing key throws KeyNotFoundException, and a null value
            // throws InvalidOperationException from .Value.
            this.Blocks = properties[TableStorageKeys.Blocks].Int32Value.Value;
            this.TotalCalories = properties[TableStorageKeys.Calories].Int32Value.Value;
            this.TotalRestMinutes = properties[TableStorageKeys.Resting].Int32Value.Value;
            this.TotalWalkMinutes = properties[TableStorageKeys.Walking].Int32Value.Value;
            this.TotalRunMinutes = properties[TableStorageKeys.Running].Int32Value.Value;
            this.TotalPlayMinutes = properties[TableStorageKeys.Playing].Int32Value.Value;
            this.TotalPotteringMinutes = properties[TableStorageKeys.Pottering].Int32Value.Value;
            this.Date = TimeConvert.ToDate(properties[TableStorageKeys.Date].DateTime.Value);
            
            // Reset before the optional read so that a missing effort column, a null value or a
            // stored NaN all yield 0 rather than a previous value.
            this.AggregatedEffort = 0;

            if (properties.ContainsKey(TableStorageKeys.Effort))
            {
                var value = properties[TableStorageKeys.Effort].DoubleValue;

                if (value != null && !double.IsNaN(value.Value))
                    this.AggregatedEffort = value.Value;
            }
                

            this.UserGoal = properties[TableStorageKeys.UserGoal].Int32Value.Value;
            this.RecommendedGoal = properties[TableStorageKeys.RecommendedGoal].Int32Value.Value;

            // A stored user goal of 0 falls back to the recommended goal; for example, userGoal 0
            // and recommendedGoal 60 leave UserGoal at 60.
            if (this.UserGoal == 0)
                this.UserGoal = this.RecommendedGoal;
            
            // Steps and distance are read as a pair: when steps is present, distance must be too,
            // and when steps is absent both become 0.
            if (properties.ContainsKey(TableStorageKeys.Steps))
            {
                this.TotalSteps = properties[TableStorageKeys.Steps].Int32Value.Value;
                this.TotalDistance = properties[TableStorageKeys.Distance].DoubleValue.Value;
            }
            else
            {
                this.TotalSteps = 0;
                this.TotalDistance = 0;
            }

            // Like the required totals above, dog_id and weightKg have no default, so a row
            // lacking either fails to read.
            this.DogId = AuditableEntity.GetGuid(properties, TableStorageKeys.DogId);
            this.WeightKg = properties[TableStorageKeys.WeightKg].DoubleValue.Value;

            // The earliest time gates three columns: latestdatatime and sumofblockeffortsquares
            // must also exist when it does. Without it both times become Undefined, and
            // GetEntityProperties then leaves them out on the next write.
            if (properties.ContainsKey(TableStorageKeys.EarliestDataTime))
            {
                this.EarliestDataTime = TimeConvert.ToUtcTime(properties[TableStorageKeys.EarliestDataTime].DateTime.Value);
                this.LatestDataTime = TimeConvert.ToUtcTime(properties[TableStorageKeys.LatestDataTime].DateTime.Value);
                this.SumOfBlockEffortSquares = properties[TableStorageKeys.SumOfBlockEffortSquares].DoubleValue.Value;
            }
            else
            {
                this.EarliestDataTime = UtcTime.Undefined;
                this.LatestDataTime = UtcTime.Undefined;
            }
            
            // When the column is absent, the property keeps its prior value, which is null on a
            // new instance.
            if (properties.ContainsKey(TableStorageKeys.WindowsTimeZoneName))
            {
                this.WindowsTimeZoneName = properties[TableStorageKeys.WindowsTimeZoneName].StringValue;
            }

            // Taken from the entity's Timestamp, converted through its UTC DateTime.
            this.ServerTimestamp = TimeConvert.ToUtcTime(base.Timestamp.UtcDateTime);
        }

        /// <summary>
        /// Returns the same dictionary that GetEntityProperties builds.
        /// </summary>
        public override IDictionary<string, EntityProperty> WriteEntity(OperationContext operationContext)
        {
            return this.GetEntityProperties(operationContext) ??
                   throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IDictionary`2<System.String,Microsoft.WindowsAzure.Storage.Table.EntityProperty> AlviVel.Common.Storage.TableStorage.Entities.ActivityDay::WriteEntity(Microsoft.WindowsAzure.Storage.OperationContext)' is null.");
        }

        public IDictionary<string, EntityProperty> GetEntityProperties(OperationContext operationContext)
        {
            // Starts from ActivityEntity's dictionary, which already holds update_time and any
            // reflected properties; Add throws ArgumentException on a duplicate key.
            IDictionary<string, EntityProperty> properties = base.WriteEntity(operationContext);

            // Date goes through TimeConvert.ToDateTime so ReadEntity can turn it back with
            // TimeConvert.ToDate.
            properties.Add(TableStorageKeys.Date, new EntityProperty(TimeConvert.ToDateTime(this.Date)));
            properties.Add(TableStorageKeys.Blocks, new EntityProperty(this.Blocks));
            properties.Add(TableStorageKeys.Calories, new EntityProperty(this.TotalCalories));
            properties.Add(TableStorageKeys.Effort, new EntityProperty(this.AggregatedEffort));
            properties.Add(TableStorageKeys.Resting, new EntityProperty(this.TotalRestMinutes));
            properties.Add(TableStorageKeys.Walking, new EntityProperty(this.TotalWalkMinutes));
            properties.Add(TableStorageKeys.Running, new EntityProperty(this.TotalRunMinutes));
            properties.Add(TableStorageKeys.Playing, new EntityProperty(this.TotalPlayMinutes));
            properties.Add(TableStorageKeys.Pottering, new EntityProperty(this.TotalPotteringMinutes));
            properties.Add(TableStorageKeys.UserGoal, new EntityProperty(this.UserGoal));
            properties.Add(TableStorageKeys.RecommendedGoal, new EntityProperty(this.RecommendedGoal));
            properties.Add(TableStorageKeys.DogId, new EntityProperty(this.DogId.ToString("D")));
            properties.Add(TableStorageKeys.Steps, new EntityProperty(this.TotalSteps));
            properties.Add(TableStorageKeys.Distance, new EntityProperty(this.TotalDistance));
            properties.Add(TableStorageKeys.WeightKg, new EntityProperty(this.WeightKg));

            // Undefined or null times are omitted, and ReadEntity then sees no earliestdatatime
            // and sets both times to Undefined. Both times must be defined together for a later
            // read to find latestdatatime alongside earliestdatatime.
            if (this.EarliestDataTime != UtcTime.Undefined && this.EarliestDataTime != null)
            {
                properties.Add(TableStorageKeys.EarliestDataTime, new EntityProperty(TimeConvert.ToDateTime(this.EarliestDataTime)));
            }

            if (this.LatestDataTime != UtcTime.Undefined && this.LatestDataTime != null)
            {
                properties.Add(TableStorageKeys.LatestDataTime, new EntityProperty(TimeConvert.ToDateTime(this.LatestDataTime)));
            }

            // Written unconditionally, unlike the times above, so it can be stored without an
            // earliestdatatime; in that case ReadEntity does not read it.
            properties.Add(TableStorageKeys.SumOfBlockEffortSquares, new EntityProperty(this.SumOfBlockEffortSquares));
            properties.Add(TableStorageKeys.WindowsTimeZoneName, new EntityProperty(this.WindowsTimeZoneName));

            return properties ??
                   throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IDictionary`2<System.String,Microsoft.WindowsAzure.Storage.Table.EntityProperty> AlviVel.Common.Storage.TableStorage.Entities.ActivityDay::GetEntityProperties(Microsoft.WindowsAzure.Storage.OperationContext)' is null.");
        }
    }
}
