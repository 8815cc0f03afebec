/*
 * Backs the exercise-goal modal. It computes a recommended goal with ExerciseGuidelines from the
 * dog's age (taken in the dog's time zone), its weight in kilograms and its breed, and lets the
 * user override it with one of the values in CustomGoals. An override equal to the recommendation
 * is stored as 0, meaning no override. Every change rewrites SetByDescription to show how far the
 * goal sits from the recommendation. MergeChanges copies the override onto the service's dog, and
 * Notify and SaveChanges broadcast the effective goal. In onboarding, ShowNextPage creates the dog
 * when online before moving on.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Algorithms.Exercise;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Time;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using AlviVel.Common.Domain;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class ExerciseGoalComponentViewModel : ProfileComponentContentBaseViewModel, IMergeProfileChanges, INotifyProfileChanges, IShowNextProfilePage, ISaveProfileChanges
    {
        private readonly ITimeNow _timeNow;
        private readonly IConnectivity _connectivity;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly IMap _mapper;
        private readonly IMessenger _messenger;
        public ExerciseGoalComponentViewModel(IConnectivity connectivity, IPlatformTimeZone platformTimeZone, ITimeZoneProvider timeZoneProvider, ITimeNow timeNow, IMap map, IMessenger messenger)
        {
            _connectivity = connectivity;
            _platformTimeZone = platformTimeZone;
            _timeZoneProvider = timeZoneProvider;
            _timeNow = timeNow;
            _mapper = map;
            _messenger = messenger;
            
            // 72 options in steps of 5, from 5 up to 360.
            CustomGoals = new FastObservableCollection<int>(Enumerable.Range(1, 72).Select(g => g * 5));
            ResetToRecommendedGoalCommand = new BaseCommand(_ => ResetToRecommendedGoal());
        }

        protected override async Task Init()
        {
            await base.Init();
            
            IsPrimaryButtonVisible = false;
            PageTitle = Resources.DogsResources.DogProfileModalExerciseGoalTitle;
            IsValid = true;
            
            // After a restored connection, the recommended and overridden values already on the
            // view model are kept rather than recomputed.
            if (!PageModel.HasRestoredConnection)
            {
                ResetToRecommendedGoal();
                // The recommendation is computed first so the override setter compares against it;
                // a stored override equal to the new recommendation collapses to 0.
                OverriddenExerciseGoal = Dog.OverridenGoal;
            }
        }
        
        public int RecommendedExerciseGoal
        {
            get => GetField<int>();
            set
            {
                SetField(value, ()=> RecommendedExerciseGoal, ()=> IsGoalOverridden);
                UpdateSetByDescription();
            }
        }
        public int OverriddenExerciseGoal
        {
            get => GetField<int>();
            set
            {
                // For example, with a recommendation of 60, picking 60 stores 0, so
                // IsGoalOverridden is false and the suggested text is shown.
                SetField(value == RecommendedExerciseGoal ? 0 : value, ()=> OverriddenExerciseGoal, ()=> IsGoalOverridden);
                UpdateSetByDescription();
            }
        }
        
        public string SetByDescription
        {
            get => GetField<string>();
            set => SetField(value);
        }
        public bool IsGoalOverridden => OverriddenExerciseGoal != 0;
        public FastObservableCollection<int> CustomGoals
        {
            get => GetField<FastObservableCollection<int>>();
            set => SetField(value);
        }
        public ICommand ResetToRecommendedGoalCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
        
        private void UpdateSetByDescription()
        {
            // Relative gap between override and recommendation; for example, override 75 against
            // 60 gives (75-60)/60 = 0.25, which "P0" with pattern 1 formats as "25%".
            var difference = IsGoalOverridden ? (double)(OverriddenExerciseGoal - RecommendedExerciseGoal) / RecommendedExerciseGoal : 0;
            var setNumberFormat = new NumberFormatInfo { PercentPositivePattern = 1, PercentNegativePattern = 1 };
        
            // With no override, or an override that equals a later-changed recommendation, the
            // difference is 0 and the suggested text is used.
            if (IsGoalOverridden && difference != 0)
            {
                if (difference > 0)
                {
                    // Joins the two resource parts and wraps them in content tags; the lower-goal
                    // branch has the same shape, and Math.Abs keeps the percentage unsigned there.
                    SetByDescription = "<content>" + string.Format(Resources.DogsResources.DogProfileModalExerciseGoalSetByYouHigherDescriptionPart1, RecommendedExerciseGoal) + " " + string.Format(Resources.DogsResources.DogProfileModalExerciseGoalSetByYouHigherDescriptionPart2, Math.Abs(difference).ToString("P0", setNumberFormat)) + "</content>";
                }
                else if (difference < 0)
                {
                    SetByDescription = "<content>" + string.Format(Resources.DogsResources.DogProfileModalExerciseGoalSetByYouLowerDescriptionPart1, RecommendedExerciseGoal) + " " + string.Format(Resources.DogsResources.DogProfileModalExerciseGoalSetByYouLowerDescriptionPart2, Math.Abs(difference).ToString("P0", setNumberFormat)) + "</content>";
                }
            }
            else
            {
                SetByDescription = string.Format(Dog.IsFemale ? Resources.DogsResources.DogProfileModalExerciseGoalSuggestedDescriptionFemale : Resources.DogsResources.DogProfileModalExerciseGoalSuggestedDescriptionMale, Dog.Name);
            }
        }
        
        private void ResetToRecommendedGoal()
        {
            // Prefers the dog's IANA zone when set, so the age in months is taken from the dog's
            // local date.
            var dogTimeZone = Dog.IanaTimeZoneName != null ? _timeZoneProvider.CreateTimeZoneInfo(Dog.IanaTimeZoneName) : _platformTimeZone.PlatformTimeZone;
            var dateNow = _timeNow.DateNow(dogTimeZone);
            var ageInMonths = dateNow.NumberOfCompleteAverageMonthsFrom(Dog.BirthDate);
            // Weights stored in pounds are converted, so the guidelines always receive kilograms.
            var weight = Dog.WeightUnit == Common.Legacy.Enums.WeightUnit.Kilogram ? Dog.Weight : ConvertPoundsToKg(Dog.Weight);
            // Maps the dog's breed through DogBreedBasic into the domain DogBreed that the
            // guidelines expect.
            var dogGuidelineBreed = _mapper.MapTo<DogBreed>(_mapper.MapTo<Common.Basic.DogBreedBasic>(Dog.DogBreed));
             
            // Clears any override first, so the guideline call receives 0 and returns the plain
            // recommendation.
            OverriddenExerciseGoal = 0;
            RecommendedExerciseGoal = ExerciseGuidelines.GuidelineAndStage(ageInMonths, weight, dogGuidelineBreed, OverriddenExerciseGoal).Goal();
        }
        
        private double ConvertPoundsToKg(double pounds) => Weight.From(WeightUnit.Pound, pounds).In(WeightUnit.Kilogram);
        
        public Task Notify(IProfileComponentService profileComponentService)
        {
            _messenger.Send(new DogGoalMessage
            {
                Dog = profileComponentService.Dog,
                ExerciseGoal = IsGoalOverridden ? OverriddenExerciseGoal : RecommendedExerciseGoal,
                HasOverridden = IsGoalOverridden,
                Result = DogGoalMessage.Status.Success
            });

            return Task.CompletedTask;
        }
        
        public async Task ShowNextPage(IProfileComponentService profileComponentService)
        {
            if (Mode == ProfileComponentMode.Onboarding)
            {
                // When offline, the page switches to the offline view and stays put.
                if (!_connectivity.IsConnected)
                {
                    PageModel?.SetUpOfflineView();
                    return;
                }
                
                // The DogSaved flag stops a second create when the user comes back to this page;
                // since it stores CreateDog's result, a failed create is retried on the next
                // attempt.
                if (!profileComponentService.DogSaved)
                    profileComponentService.DogSaved = await profileComponentService.CreateDog();
                
                await profileComponentService.ShowPage(profileComponentService.GetPageModel<GrabYourAlviVelComponentViewModel>(), true);
            }
            else
            {
                await profileComponentService.ShowNextPageBase();
            }
        }
        
        public Task MergeChanges(IProfileComponentService profileComponentService)
        {
            // Writes when the override is switched on or off, or when its value changes; for
            // example, going from an override of 90 to none writes 0.
            if (profileComponentService.Dog.IsOverriden() != IsGoalOverridden || 
                (IsGoalOverridden && profileComponentService.Dog.OverridenGoal != OverriddenExerciseGoal))
            {
                profileComponentService.Dog.OverridenGoal = OverriddenExerciseGoal;
                profileComponentService.Dog.IsDirty = true;
                
                // Only edits also mark the page's Dog as having changed settings.
                if (Mode == ProfileComponentMode.Edit)
                {
                    Dog.SettingsChanged = true;
                }
            }
            
            return Task.CompletedTask;
        } 
        
        public Task SaveChanges(IProfileComponentService profileComponentService)
        {
            // The effective goal is the override when one is set, and otherwise the
            // recommendation.
            var goal = IsGoalOverridden ? OverriddenExerciseGoal : RecommendedExerciseGoal;

            
            _messenger.Send(new DogGoalMessage
            {
                Dog = profileComponentService.Dog, Result = DogGoalMessage.Status.Success,
                ExerciseGoal = goal, HasOverridden = IsGoalOverridden
            });

            // When the service's dog has changed settings, a second message goes out built from
            // the page's Dog, with that dog's own override state.
            if (profileComponentService.Dog.SettingsChanged)
            {
                _messenger.Send(new DogGoalMessage
                {
                    Dog = Dog, Result = DogGoalMessage.Status.Success,
                    ExerciseGoal = goal, HasOverridden = Dog.IsOverriden()
                });
            }
            
            return Task.CompletedTask;
        }
    }
}
