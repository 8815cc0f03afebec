/*
 * Maps one day of a dog's activity totals to an Azure table row: minutes per activity, calories,
 * effort, goals, steps, distance, weight, data time range and time zone name. ReadEntity requires
 * most properties and fills defaults for the few a row may lack (effort, steps, data time range,
 * time zone). GetEntityProperties writes them all back and leaves out only unset data times. Goal
 * state is derived: Activeness, RecommendedGoalAchieved and UserGoalAchieved are computed from the
 * minute totals rather than stored.
 */
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using AlviVel.Common.Time;
using System;
using System.Collections.Generic;

namespace AlviVel.Common.Legacy.Storage.TableStorage.Entities
{
    public class ActivityDay : ActivityEntity
    {
        /// <summary>
        /// Storage property names; the literals in ReadEntity and GetEntityProperties match these
        /// values, and "Date" is the only capitalised one.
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

        /// <summary>
        /// This constructor sets no PartitionKey or RowKey, unlike the keyed constructors of
        /// ActivityBlock and ActivityMonth.
        /// </summary>
        public ActivityDay()
            : base()
        {

        }

        public override void ReadEntity(IDictionary<string, EntityProperty> properties, OperationContext operationContext)
        {
            // The required integer properties below are read with .Value and no ContainsKey check,
            // so each must be present and hold an Int32 value.
            base.ReadEntity(properties, operationContext);

            // copy the data in the explicitly passed properties

            this.Blocks = properties["blocks"].Int32Value.Value;
            this.TotalCalories = properties["calories"].Int32Value.Value;
            this.TotalRestMinutes = properties["resting"].Int32Value.Value;
            this.TotalWalkMinutes = properties["walking"].Int32Value.Value;
            this.TotalRunMinutes = properties["running"].Int32Value.Value;
            this.TotalPlayMinutes = properties["playing"].Int32Value.Value;
            this.TotalPotteringMinutes = properties["pottering"].Int32Value.Value;

            Date = properties["Date"].DateTime.Value.ToDate();

            // Effort defaults to 0 when the column is missing, null or NaN, so a stored NaN never
            // reaches AggregatedEffort.
            this.AggregatedEffort = 0;

            if (properties.ContainsKey("effort"))
            {
                var effort = properties["effort"].DoubleValue ?? 0;
                if (!double.IsNaN(effort))
                {
                    this.AggregatedEffort = effort;
                }
            }

            this.UserGoal = properties["userGoal"].Int32Value.Value;
            this.RecommendedGoal = properties["recommendedGoal"].Int32Value.Value;

            // A user goal of 0 counts as unset and falls back to the recommended goal. For
            // example, stored values 0 and 60 give UserGoal 60, and UserGoalAchieved then matches
            // RecommendedGoalAchieved.
            if (this.UserGoal == 0)
            {
                this.UserGoal = this.RecommendedGoal;
            }

            // Steps and distance are written together, so the presence of steps is taken to mean
            // distance is present too. Without steps, both become 0.
            if (properties.ContainsKey("steps"))
            {
                TotalSteps = properties["steps"].Int32Value.Value;
                var distance = properties["distance"].DoubleValue;
                TotalDistance = (double)distance;
            }
            else
            {
                TotalSteps = 0;
                TotalDistance = 0;
            }

            DogId = AuditableEntity.GetGuid(properties, "dog_id");


            // weightKg is required; the cast from double? throws InvalidOperationException if it
            // has no value.
            var weight = properties["weightKg"].DoubleValue;
            WeightKg = (double)weight;


            // Earliest time, latest time and sumofblockeffortsquares are read as one group keyed
            // on earliestdatatime. When that column is absent, both times become Undefined and
            // SumOfBlockEffortSquares keeps its current value.
            if (properties.ContainsKey("earliestdatatime"))
            {
                EarliestDataTime = properties["earliestdatatime"].DateTime.Value.ToUtcTime();
                LatestDataTime = properties["latestdatatime"].DateTime.Value.ToUtcTime();
                var sumOfBlockEffortSquares = properties["sumofblockeffortsquares"].DoubleValue;
                SumOfBlockEffortSquares = (double)sumOfBlockEffortSquares;
            }
            else
            {
                EarliestDataTime = UtcTime.Undefined;
                LatestDataTime = UtcTime.Undefined;
            }

            // Without the column, WindowsTimeZoneName keeps its current value, which is null on a
            // freshly built instance.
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
            // Begins with the base dictionary holding update_time. Entries are added with Add, so
            // none of these names may already be present.
            var dictionary = base.WriteEntity(operationContext);

            // copy the data in the explicitly passed properties
            dictionary.Add("Date", new EntityProperty(Date.ToDateTime()));
            dictionary.Add("blocks", new EntityProperty(Blocks));
            dictionary.Add("calories", new EntityProperty(TotalCalories));
            dictionary.Add("effort", new EntityProperty(this.AggregatedEffort));
            dictionary.Add("resting", new EntityProperty(this.TotalRestMinutes));
            dictionary.Add("walking", new EntityProperty(this.TotalWalkMinutes));
            dictionary.Add("running", new EntityProperty(this.TotalRunMinutes));
            dictionary.Add("playing", new EntityProperty(this.TotalPlayMinutes));
            dictionary.Add("pottering", new EntityProperty(this.TotalPotteringMinutes));
            dictionary.Add("userGoal", new EntityProperty(this.UserGoal));
            dictionary.Add("recommendedGoal", new EntityProperty(this.RecommendedGoal));
            dictionary.Add("dog_id", new EntityProperty(DogId.ToString("D")));
            dictionary.Add("steps", new EntityProperty(this.TotalSteps));
            dictionary.Add("distance", new EntityProperty(this.TotalDistance));
            dictionary.Add("weightKg", new EntityProperty(WeightKg));
            // Undefined or null times are left out, and ReadEntity turns their absence back into
            // Undefined. sumofblockeffortsquares is still always written.
            if (EarliestDataTime != UtcTime.Undefined && EarliestDataTime != null)
            {
                dictionary.Add("earliestdatatime", new EntityProperty(EarliestDataTime.ToDateTime()));
            }
            if (LatestDataTime != UtcTime.Undefined && LatestDataTime != null)
            {
                dictionary.Add("latestdatatime", new EntityProperty(LatestDataTime.ToDateTime()));
            }
            dictionary.Add("sumofblockeffortsquares", new EntityProperty(SumOfBlockEffortSquares));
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
        public int TotalWalkMinutes { get; set; }

        [IgnoreProperty]
        public int TotalRunMinutes { get; set; }

        [IgnoreProperty]
        public int TotalPlayMinutes { get; set; }

        [IgnoreProperty]
        public int TotalRestMinutes { get; set; }

        [IgnoreProperty]
        public int TotalPotteringMinutes { get; set; }

        [IgnoreProperty]
        public int TotalCalories { get; set; }

        [IgnoreProperty]
        public double AggregatedEffort { get; set; }

        /// <summary>
        /// After ReadEntity this is never 0 unless the recommended goal is also 0.
        /// </summary>
        [IgnoreProperty]
        public int UserGoal { get; set; }

        [IgnoreProperty]
        public int RecommendedGoal { get; set; }

        /// <summary>
        /// Active minutes count walking, running and playing but not resting or pottering, so 30
        /// walk, 10 run, 5 play and 100 rest give 45.
        /// </summary>
        public int Activeness => this.TotalWalkMinutes + this.TotalRunMinutes + this.TotalPlayMinutes;

        /// <summary>
        /// Met when active minutes reach the goal or exceed it: 45 against a recommended goal of 60
        /// is not achieved, while 60 is.
        /// </summary>
        public bool RecommendedGoalAchieved => Activeness >= this.RecommendedGoal;

        public bool UserGoalAchieved => Activeness >= this.UserGoal;

        [IgnoreProperty]
        public int TotalSteps { get; set; }

        [IgnoreProperty]
        public double TotalDistance { get; set; }

        [IgnoreProperty]
        public double WeightKg { get; set; }

        [IgnoreProperty]
        public UtcTime EarliestDataTime { get; set; }

        [IgnoreProperty]
        public UtcTime LatestDataTime { get; set; }

        /// <summary>
        /// Only read back when earliestdatatime is present.
        /// </summary>
        [IgnoreProperty]
        public double SumOfBlockEffortSquares { get; set; }

        [IgnoreProperty]
        public string WindowsTimeZoneName { get; set; }
    }
}
