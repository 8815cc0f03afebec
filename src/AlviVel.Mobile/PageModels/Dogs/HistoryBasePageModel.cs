/*
 * Base page model for a dog's history pages. It holds the services those pages share: app state,
 * messenger, API, activity and dog facades, clock, localised dates and time zones. The
 * parameterless constructor resolves each one from AlviVelIoC and passes them to the injecting
 * constructor, so both paths fill the same fields. OverrideUserGoalIfActivityIsToday puts a dog's
 * overridden goal onto today's ActivityDay. Dispose removes this instance's DogSelectedMessage
 * subscription from the messenger.
 */
using AlviVel.Common.Time;
using AlviVel.Mobile.Facades.Activity;
using AlviVel.Mobile.Facades.Dogs;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Localize.Time;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs
{
    public class HistoryBasePageModel : AlviVelPageModel
    {
        public const int ResumeAppCoolOffPeriodSeconds = -20;

        protected readonly IApplicationState _state;
        protected readonly IMessenger _messenger;
        protected readonly IAlviVelApiService _apiService;
        protected readonly IActivityDataFacade _activityDataFacade;
        protected readonly IDogFacade _dogFacade;
        protected readonly ITimeNow _timeNow;
        protected readonly ILocalisedDateTimeProvider _dateTimeProvider;
        protected ITimeZoneProvider _timeZoneProvider;
        /// <summary>
        /// Resolves every dependency from the container in the order the injecting constructor
        /// expects, then delegates to it.
        /// </summary>
        public HistoryBasePageModel() : this(
            AlviVelIoC.Resolve<IApplicationState>(),
            AlviVelIoC.Resolve<IAlviVelApiService>(),
            AlviVelIoC.Resolve<IActivityDataFacade>(),
            AlviVelIoC.Resolve<IDogFacade>(),
            AlviVelIoC.Resolve<IMessenger>(),
            AlviVelIoC.Resolve<ITimeNow>(),
            AlviVelIoC.Resolve<ILocalisedDateTimeProvider>(),
            AlviVelIoC.Resolve<ITimeZoneProvider>())
        {

        }
        protected UtcTime _lastResumeTime = UtcTime.Undefined;
        public HistoryBasePageModel(
            IApplicationState state,
            IAlviVelApiService apiService,
            IActivityDataFacade activityDataFacade,
            IDogFacade dogFacade,
            IMessenger messenger,
            ITimeNow timeNow,
            ILocalisedDateTimeProvider dateTimeProvider,
            ITimeZoneProvider timeZoneProvider)
        {
            _state = state;
            _messenger = messenger;
            _apiService = apiService;
            _activityDataFacade = activityDataFacade;
            _dogFacade = dogFacade;
            _timeNow = timeNow;
            _dateTimeProvider = dateTimeProvider;
            _timeZoneProvider = timeZoneProvider;


        }

        public virtual void LastDogRemoved()
        {
        }
        /// <summary>
        /// Changes the passed ActivityDay in place and returns that same instance, so callers may
        /// ignore the result. A null day or dog comes back unchanged.
        /// </summary>
        public ActivityDay OverrideUserGoalIfActivityIsToday(ActivityDay activityDay, Dog dog)
        {
            if (activityDay == null || dog == null)
            {
                return activityDay;
            }

            // "Today" means the date in the dog's own time zone, not the device's. Any day that is
            // not today keeps its stored goal.
            if (activityDay.Date != _timeNow.LocalNow(dog.GetTimeZoneInfo(_timeZoneProvider, L)).Date)
            {
                return activityDay;
            }

            // A zero OverridenGoal means there is no override. With OverridenGoal 120 and UserGoal
            // 100, UserGoal becomes 120. With OverridenGoal 0, UserGoal stays 100.
            var dailyGoal = dog.OverridenGoal != 0 ? dog.OverridenGoal : activityDay.UserGoal;
            if (activityDay.UserGoal != dailyGoal)
            {
                activityDay.UserGoal = dailyGoal;
            }

            return activityDay;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Runs after base disposal so the messenger stops delivering DogSelectedMessage to
            // this instance.
            _messenger.Unsubscribe<DogSelectedMessage>(this);
        }
    }
}
