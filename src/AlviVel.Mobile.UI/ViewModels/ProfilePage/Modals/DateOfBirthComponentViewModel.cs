/*
 * Backs the date-of-birth modal, where day, month and year are entered separately. Each field
 * setter rebuilds DateOfBirth. That recomputes validity and the dog's life stage, and the life
 * stage in turn refreshes a subtitle naming the date the stage ends or began. The life stage is
 * found by briefly putting the candidate date on the dog, mapping the dog to the domain model and
 * running LifeStageCalculator in the dog's time zone. In edit mode Init seeds the three fields
 * from the stored birth date. Notify, MergeChanges and ShowNextPage hand the result on, and
 * onboarding continues to the weight page.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Enums;
using AlviVel.Common.Enums.Physiological;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Time;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using LifeStage = AlviVel.Common.Enums.Physiological.LifeStage;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class DateOfBirthComponentViewModel : ProfileComponentContentBaseViewModel, IMergeProfileChanges, INotifyProfileChanges, IShowNextProfilePage, IInsuranceRatingFactorModal
    {
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly LifeStageCalculator _lifeStageCalculator;
        private readonly ILocalisedDateTimeProvider _dateTimeProvider;
        private readonly IDevicePlatformService _devicePlatformService;
        private readonly IMap _mapper;
        private readonly ITimeNow _timeNow;
        /// <summary>
        /// Today's date in the platform time zone, which the future-date check compares against.
        /// </summary>
        private Date LocalDateNow => _timeNow.DateNow(_platformTimeZone.PlatformTimeZone);
        private readonly IMessenger _messenger;

        public int Day
        {
            get => GetField<int>();
            set
            {
                SetField(value);
                // Any day of 1 counts as a guessed birth date, so picking the 1st sets
                // BirthDateGuess even when it is exact.
                BirthDateGuess = value == 1;
                SetDateOfBirth();
            }
        }
        public int Month
        {
            get => GetField<int>();
            set
            {
                SetField(value);
                SetDateOfBirth();
            }
        }
        public int Year
        {
            get => GetField<int>();
            set
            {
                SetField(value);
                SetDateOfBirth();
            }
        }
        public Date DateOfBirth
        {
            get => GetField<Date>();
            set
            {
                // Validity is recomputed only when the date actually changes, but the life stage
                // is recalculated on every assignment.
                if (SetField(value))
                {
                    var isValid = value != null && !IsDateOfBirthInFuture;

                    // Onboarding accepts any non-future date; in any other case, including a null
                    // service, the date must also differ from the dog's stored birth date.
                    IsValid = ProfileComponentService?.Mode == ProfileComponentMode.Onboarding ? isValid : isValid && value != Dog?.BirthDate;
                }
                
                SetLifeStage();
            }
        }
        public LifeStage DogsLifeStage
        {
            get => GetField<LifeStage>();
            set
            {
                SetField(value);
                SetDogLabelSubText();
            }
        }
        public bool BirthDateGuess
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool HasDateOfBirth => DateOfBirth != null;
        /// <summary>
        /// This is computed and has no setter, so SetDateOfBirth raises its change notification by
        /// hand.
        /// </summary>
        public bool IsDateOfBirthInFuture => DateOfBirth != null && DateOfBirth > LocalDateNow;
        public string DogLabelSubText
        {
            get => GetField<string>();
            set => SetField(value);
        }
        
        public Gender DogGender
        {
            get => GetField<Gender>();
            set => SetField(value);
        }
        
        public DateOfBirthComponentViewModel(IPlatformTimeZone platformTimeZone, ITimeZoneProvider timeZoneProvider, LifeStageCalculator lifeStageCalculator, ILocalisedDateTimeProvider localisedDateTimeProvider, IDevicePlatformService devicePlatformService, IMap map, ITimeNow timeNow, IMessenger messenger)
        {
            _platformTimeZone = platformTimeZone;
            _timeZoneProvider = timeZoneProvider;
            _lifeStageCalculator = lifeStageCalculator;
            _dateTimeProvider = localisedDateTimeProvider;
            _devicePlatformService = devicePlatformService;
            _mapper = map;
            _timeNow = timeNow;
            _messenger = messenger;
        }

        protected override async System.Threading.Tasks.Task Init()
        {
            await base.Init();
            
            PageTitle = string.Format(DogsResources.DogProfileModalDateOfBirthTitle, Dog.Name);
            DogGender = Dog.IsFemale ? Gender.Female : Gender.Male;
            if (Mode == ProfileComponentMode.Edit && !PageModel.HasRestoredConnection)
            {
                // Uses a day offset of -1, the opposite of the +1 that SetDateOfBirth passes when
                // it builds DateOfBirth from the fields.
                var dateOfBirth = DateTimeHelpers.CreateDateWithDayOffset(Dog.BirthDate.Year, Dog.BirthDate.Month, Dog.BirthDate.Day, -1, 15);

                // A guessed stored date is shown with day 1, which also sets BirthDateGuess. Each
                // of the three assignments rebuilds DateOfBirth, so the first ones run against the
                // old month and year.
                Day = Dog.BirthDateGuess? 1 : dateOfBirth.Day;
                Month = dateOfBirth.Month;
                Year = dateOfBirth.Year;
            }
        }

        private void SetDateOfBirth()
        {
            // Any field at zero or below, as after Reset, gives null; that makes the page invalid
            // and skips the life-stage calculation.
            DateOfBirth = Year <= 0 || Month <= 0 || Day <= 0 ? null : DateTimeHelpers.CreateDateWithDayOffset(Year, Month, Day, 1, 15);
            OnPropertyChanged(nameof(HasDateOfBirth));
            OnPropertyChanged(nameof(IsDateOfBirthInFuture));
        }
        
        private void SetLifeStage()
        {
            if (HasDateOfBirth)
            {
                // The calculator works from the mapped dog, so the candidate date is swapped in
                // for the mapping and the original is put back afterwards; the stored dog only
                // changes through MergeChanges.
                var originalBirthDate = Dog.BirthDate;
                Dog.BirthDate = DateOfBirth;

                var dog = _mapper.MapTo<Common.Domain.Dog>(Dog);
                // Uses the dog's own time zone when one can be resolved, and otherwise the
                // platform zone.
                var timeZoneInfo = Dog.GetTimeZoneInfo(_timeZoneProvider, L, _devicePlatformService) ?? _platformTimeZone.PlatformTimeZone;
                
                DogsLifeStage = _lifeStageCalculator.Calculate(dog, timeZoneInfo);
                Dog.BirthDate = originalBirthDate;
            }
        }

        private void SetDogLabelSubText()
        {
            if (HasDateOfBirth)
            {
                // A puppy shows when adulthood starts (birth date plus the breed's
                // AdultFromAgeInMonths), an adult when senior age starts, and a senior since when.
                // For example, 12 months added to a March birth date gives March of the next year.
                // Any other stage throws.
                DogLabelSubText = DogsLifeStage switch
                {
                    LifeStage.Puppy => string.Format(DogsResources.DogProfileModalDateOfBirthLifeStageUntilSubText, _dateTimeProvider.Get(DateOfBirth!.AddMonths(Dog!.DogBreed!.AdultFromAgeInMonths), DateTimeViewFormat.DayMonthNameYear)),
                    LifeStage.Adult => string.Format(DogsResources.DogProfileModalDateOfBirthLifeStageUntilSubText, _dateTimeProvider.Get(DateOfBirth!.AddMonths(Dog!.DogBreed!.SeniorFromAgeInMonths), DateTimeViewFormat.DayMonthNameYear)),
                    LifeStage.Senior => string.Format(DogsResources.DogProfileModalDateOfBirthLifeStageSinceSubText, _dateTimeProvider.Get(DateOfBirth!.AddMonths(Dog!.DogBreed!.SeniorFromAgeInMonths), DateTimeViewFormat.DayMonthNameYear)),
                    _ => throw new ArgumentException(nameof(DogsLifeStage))
                };
            }
        }

        public override void Reset()
        {
            base.Reset();

            // The chained assignment sets Year, then Month, then Day to 0. Each set rebuilds
            // DateOfBirth to null, and Day 0 also clears BirthDateGuess.
            Day = Month = Year = 0;
            DogLabelSubText = "";
        }

        public Task Notify(IProfileComponentService profileComponentService)
        {
            // Sends the raw day, month and year fields rather than the built DateOfBirth.
            _messenger.Send(new DogBirthDateMessage(profileComponentService.Dog, Day, Month, Year, DogBirthDateMessage.Status.Success));
            
            return Task.CompletedTask;
        }

        public async Task ShowNextPage(IProfileComponentService profileComponentService)
        {
            if (profileComponentService.Mode == ProfileComponentMode.Onboarding)
            {
                await profileComponentService.ShowPage(profileComponentService.GetPageModel<WeightComponentViewModel>(), true);
            }
            else
            {
                await profileComponentService.ShowNextPageBase();
            }
        }

        public Task MergeChanges(IProfileComponentService profileComponentService)
        {
            // Writes when the dog has no birth date or a different one; the guess flag is copied
            // only in that case.
            if (profileComponentService.Dog.BirthDate == null || profileComponentService.Dog.BirthDate != DateOfBirth)
            {
                profileComponentService.Dog.BirthDateGuess = BirthDateGuess;
                profileComponentService.Dog.BirthDate = DateOfBirth;
                profileComponentService.Dog.IsDirty = true;
            }
            
            return Task.CompletedTask;
        }
    }
}
