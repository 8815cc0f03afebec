/*
 * Sums today's per-activity-type durations for one dog from a local SQLite activity cache and
 * exposes them as minute totals for a day view, plus a progress value for the activity circle.
 * InitInternalAsync reads the agent id from the navigation data, runs a grouped sum over today's
 * local date range and assigns the totals inside a callback handed to BeginInvokeOnMainThread,
 * then defers to the base initialisation. A completed cloud sync triggers a cache refresh, while
 * RefreshInternalAsync itself does no work. LoadActivityCircleData turns the graph percentage into
 * degrees of a full circle.
 */
namespace AlviVel.Mobile.PageModels.Dogs.Activity
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using OxyPlot.Series;

    using AlviVel.Mobile.Constants;
    using AlviVel.Mobile.Controls.Extensions;
    using AlviVel.Mobile.Evergreen.Events;
    using AlviVel.Mobile.Evergreen.Utilities;
    using AlviVel.Mobile.Extensions.SQLite;
    using AlviVel.Mobile.Models.Dogs;
    using AlviVel.Mobile.Services;
    using AlviVel.Mobile.Services.Application;
    using AlviVel.Mobile.Services.Caches;
    using AlviVel.Mobile.Services.Data;
    using AlviVel.Mobile.Services.Events;
    using AlviVel.Mobile.Services.Resources;
    using AlviVel.Mobile.Services.State;

    using Xamarin.Forms;

    public class DayPageModel : ActivityPageModel
    {
        /// <summary>
        /// Degrees in a full circle: the percentage is scaled by this over 100, so 50 percent gives
        /// 180.
        /// </summary>
        private const float ActivityCircleProgressMax = 360.0f;
        private readonly IApplicationState _appState;
        private readonly ICacheManager _cacheManager;
        private readonly ILocalizedResources _localizedResources;

        public DayPageModel(
           IApplicationState appState,
           ICacheManager cacheManager,
           ILocalizedResources localizedResources,
           ILogger logger)
            : base(appState, cacheManager, logger)
        {
            _appState = appState;
            _cacheManager = cacheManager;
            _localizedResources = localizedResources;
        }

        public string ActivityDate { get; set; }
        public int WalkingMins { get; set; }
        public int RunningMins { get; set; }
        public int PlayingMins { get; set; }
        public int RestingValue { get; set; }
        public string RestingUnit { get; set; }

        protected override void OnPoppedToRoot()
        {
            // do nothing - we dont use this logic because the day page doesnt have the dog switcher
        }

        /// <summary>
        /// Only CloudSyncComplete is acted on; every other event name falls through the switch and
        /// is ignored.
        /// </summary>
        protected override void OnEventPublished(string eventName)
        {
            switch (eventName)
            {
                case ApplicationEventNames.CloudSyncComplete:
                    RefreshDataFromCache();
                    break;
            }
        }


        protected override Task InitInternalAsync(object data)
        {
            // The navigation data must be a boxed long, because unboxing any other type, a boxed
            // int included, throws InvalidCastException.
            AgentId = (long)data;
            var cachedChartData = _cacheManager.GetDayActivityChartDataCacheByDog(AgentId);
            // The using declaration disposes the connection when the method returns.
            using var db = DataConnectionFactory.GetConnection();

            // Yields one row per activity type holding the summed Duration for this agent between
            // the start and end of today by DateTime.Now.
            var query = new SQLiteQueryBuilder()
               .Table(ActivityDataCacheTable.TableName)
               .BaseProjectionColumns(ActivityDataCacheTable.ActivityType.ToString())
               .Sum(CommonDefines.ActivityColumnsInPinpat.Duration.ToString(), true)
               .EqualTo(ActivityDataCacheTable.AgentId, AgentId)
               .Between(CommonDefines.ActivityColumnsInPinpat.DateTimeLocal.ToString(), DateTime.Now.ToStartOfDayString(), DateTime.Now.ToEndOfDayString())
               .GroupBy(ActivityDataCacheTable.ActivityType.ToString())
               .Build();

            var rows = db.RawCursor(query.QueryString);
            // With no rows the minute properties are left as they were, which is zero on a fresh
            // instance.
            if (rows.Any())
            {
                BeginInvokeOnMainThread(() =>
               {
                   foreach (var row in rows)
                   {
                       var activityTypeGroup = row.Get<int>(ActivityDataCacheTable.ActivityType.ToString());
                       var minsValue = row[CommonDefines.ActivityColumnsInPinpat.Duration.ToString()].ToString();
                       // The summed duration is read back as text, parsed to a nullable decimal,
                       // converted to minutes and truncated by the int cast.
                       var totalMinsForActivityType = (int)minsValue.ToNullableDecimal().ToMinutes();
                       switch ((ActivityType)activityTypeGroup)
                       {
                           case ActivityType.ACTIVITY_WALKING:
                               WalkingMins = totalMinsForActivityType;
                               break;
                           case ActivityType.ACTIVITY_RUNNING:
                               RunningMins = totalMinsForActivityType;
                               break;
                           case ActivityType.ACTIVITY_PLAYING:
                               PlayingMins = totalMinsForActivityType;
                               break;
                           // STILL and RESTING both write RestingValue, so if both rows are
                           // present the later row wins; STILL pairs it with the no-information
                           // hyphen and RESTING with the minutes abbreviation.
                           case ActivityType.ACTIVITY_STILL:
                               RestingValue = totalMinsForActivityType;
                               RestingUnit = _localizedResources.NoInformationHyphenResource;
                               break;
                           case ActivityType.ACTIVITY_RESTING:
                               RestingValue = totalMinsForActivityType;
                               RestingUnit = _localizedResources.MinAbbreviationResource;
                               break;
                       }
                   }
               });
            }

            return base.InitInternalAsync(data);
        }

        protected override Task RefreshInternalAsync()
        {
            return Task.FromResult(true);
        }

        protected override void LoadActivityCircleData()
        {
            ActivityDate = DateTime.Now.ToString("dddd, d MMMM yyyy");
            // The divide happens first: 75 percent gives 3.6 times 75, which is 270 degrees.
            ActivityProgress = (ActivityCircleProgressMax / 100) * ActivityProgressPercentageForGraph;
            ActivityProgressColor = ColourHelper.GetDogActivityColour(ActivityProgressPercentageForGraph);
        }
    }
}
