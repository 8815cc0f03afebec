/*
 * Shows a dog's birth date and life stage on a profile panel and opens the date-of-birth editor
 * when the panel is tapped. UpdateForDog stores the dog it receives and rebuilds both display
 * strings. The life stage is calculated after the dog's time zone is resolved, with the platform
 * time zone as the fallback. The tap command passes the stored dog to the profile component
 * service.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Enums.Physiological;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using DogDomain = AlviVel.Common.Domain.Dog;
using DogModel = AlviVel.Mobile.Models.Dog;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class DateOfBirthPanelViewModel : ProfilePanelViewModel, IDateOfBirthPanelViewModel
    {
        private readonly ILocalisedDateTimeProvider _dateTimeProvider;
        private readonly IDevicePlatformService _devicePlatformService;
        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly LifeStageCalculator _lifeStageCalculator;
        /// <summary>
        /// Last dog given to UpdateForDog; both the display update and the editor command read it.
        /// </summary>
        private DogModel _dog;
        
        public DateOfBirthPanelViewModel(IProfileComponentService profileComponentService, IDevicePlatformService devicePlatformService, ILocalisedDateTimeProvider dateTimeProvider, ITimeZoneProvider timeZoneProvider, IPlatformTimeZone platformTimeZone, LifeStageCalculator lifeStageCalculator) : base(profileComponentService)
        {
            _lifeStageCalculator = lifeStageCalculator;
            _devicePlatformService = devicePlatformService;
            _dateTimeProvider = dateTimeProvider;
            _timeZoneProvider = timeZoneProvider;
            _platformTimeZone = platformTimeZone;
            // The command receives the NavigationPage from its caller and awaits the editor on
            // that page.
            SelectDateOfBirthCommand = new BaseCommand<NavigationPage>((async (page) => await SelectDateOfBirth(page)));
        }

        protected override Task UpdateForDog(DogModel dog)
        {
            _dog = dog;
            UpdateBirthdateText();
            return Task.CompletedTask;
        }

        private void UpdateBirthdateText()
        {
            var domainDog = MapToDomainDog(_dog);
            // The platform zone is used when _dog is null or when the dog's own zone lookup yields
            // null, because ?? covers both cases.
            var timeZone = _dog?.GetTimeZoneInfo(_timeZoneProvider, L, _devicePlatformService) ?? _platformTimeZone.PlatformTimeZone;
            // The calculator receives the mapped domain dog together with the resolved zone.
            var lifeStage = _lifeStageCalculator.Calculate(domainDog, timeZone);
            // A birth date flagged as a guess is shown as month and year only. Other dates show
            // day, month name and year.
            var displayBirthDateFormat = _dog.BirthDateGuess ? DateTimeViewFormat.MonthAndYear : DateTimeViewFormat.DayMonthNameYear;
            BirthDateText = _dateTimeProvider.Get(_dog.BirthDate, displayBirthDateFormat);
            
            // A life stage outside the three listed values keeps the current LifeStageText, which
            // is null before the first assignment.
            LifeStageText = lifeStage switch
            {
                LifeStage.Puppy => DogsResources.DogProfileEditLifeStagePuppy,
                LifeStage.Adult => DogsResources.DogProfileEditLifeStageAdult,
                LifeStage.Senior => DogsResources.DogProfileEditLifeStageSenior,
                _ => LifeStageText
            };
                
            OnPropertyChanged("BirthDateText");
            OnPropertyChanged("LifeStageText");
        }

        private async Task SelectDateOfBirth(NavigationPage page)
        {
            // Opens the date-of-birth editor for the stored dog. The parent page model and this
            // panel are passed as Maybe values, and default is passed as the fourth argument.
            await ProfileComponentService.Edit<DateOfBirthComponentViewModel>(_dog, Parent.ToMaybe<DogProfilePageModel>(), ((IProfilePanelViewModel)this).ToMaybe<IProfilePanelViewModel>(), default, page);
        }
        
        /// <summary>
        /// Fixed identifier that UI automation uses to locate this panel.
        /// </summary>
        public override string AutomationId => "DateOfBirthPanel";
        
        public ICommand SelectDateOfBirthCommand { get => GetField<ICommand>(); set => SetField(value); }

        public string BirthDateText { get => GetField<string>(); set => SetField(value); }
        
        public string LifeStageText { get => GetField<string>(); set => SetField(value); }
    }
}
