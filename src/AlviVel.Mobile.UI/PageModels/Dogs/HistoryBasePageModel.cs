/*
 * Base for dog history page models. It holds the application state, dog facade, messenger, clock,
 * time zone and modal services that derived pages share. It also offers an empty LastDogRemoved
 * hook and a helper that shows the dog's overridden activity goal on today's activity day.
 */
using AlviVel.Common.Time;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs
{
    public class HistoryBasePageModel : AlviVelPageModel
    {
        public const int ResumeAppCoolOffPeriodSeconds = -20;
        protected readonly IApplicationState _state;
        protected readonly IMessenger _messenger;
        protected readonly IDogFacade _dogFacade;
        protected readonly ITimeNow _timeNow;
        protected readonly ILocalisedDateTimeProvider _dateTimeProvider;
        /// <summary>
        /// Starts as UtcTime.Undefined, and nothing in this class updates it, so derived classes
        /// own its value.
        /// </summary>
        protected AlviVel.Common.Time.UtcTime _lastResumeTime = UtcTime.Undefined;
        protected ITimeZoneProvider _timeZoneProvider;
        protected readonly IModalService _modalService;
        protected readonly ITimeZoneInfoGetter _timeZoneInfoGetter;

        public HistoryBasePageModel(IApplicationState state, IDogFacade dogFacade, IMessenger messenger, ITimeNow timeNow, 
            ILocalisedDateTimeProvider dateTimeProvider, ITimeZoneProvider timeZoneProvider, IModalService modalService, ITimeZoneInfoGetter timeZoneInfoGetter)
        {
            _state = state;
            _messenger = messenger;
            _dogFacade = dogFacade;
            _timeNow = timeNow;
            _dateTimeProvider = dateTimeProvider;
            _timeZoneProvider = timeZoneProvider;
            _timeZoneInfoGetter = timeZoneInfoGetter;
            _modalService = modalService;
        }

        /// <summary>
        /// A no-op unless a derived class overrides it.
        /// </summary>
        public virtual void LastDogRemoved()
        {

        }

        /// <summary>
        /// Mutates and returns the same instance. A null day or dog is returned unchanged, as is a
        /// day other than today in the dog's local time zone. For example, with an overridden goal
        /// of 120 and a stored UserGoal of 100 on today's date, UserGoal becomes 120. Without an
        /// override, displayGoal equals UserGoal and nothing changes.
        /// </summary>
        public ActivityDay OverrideUserGoalIfActivityIsToday(ActivityDay activityDay, AlviVel.Common.Domain.Dog dog)
        {
            if (activityDay == null || dog == null) return activityDay;

            if (activityDay.Date != _timeNow.LocalNow(_timeZoneInfoGetter.GetTimeZoneInfoWtihDefaults(dog)).Date) return activityDay; //This method is only for today's activity

            var displayGoal = dog.ActivityGoal.IsOverridden ? dog.ActivityGoal.Overridden.Value : activityDay.UserGoal;

            if (activityDay.UserGoal != displayGoal)
            {
                activityDay.UserGoal = displayGoal;
            }

            return activityDay;
        }
    }
}
