/*
 * Shows a dog's exercise goal on a profile panel. The goal is either the one ExerciseGuidelines
 * recommends from age, weight and breed, or a user override fed back into that calculation. Goals
 * map to zero-based indices in steps of five, and setting ExerciseGoalOverriddenIndex stores an
 * override or clears it when the recommended step is picked. Birth-date and breed change messages
 * recalculate the goal unless the dog model holds an override. The handlers read _dog, so
 * UpdateForDog has to run first. Dispose removes both subscriptions.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Algorithms.Exercise;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using static AlviVel.Common.Legacy.Enums.WeightUnit;
using DogBreed = AlviVel.Common.Domain.DogBreed;
using DogModel = AlviVel.Mobile.Models.Dog;
using DogBreedBasic = AlviVel.Common.Basic.DogBreedBasic;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class ExerciseGoalPanelViewModel : ProfilePanelViewModel, IExerciseGoalPanelViewModel
    {
        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly IMessenger _messenger;
        private readonly ITimeNow _timeNow;
        /// <summary>
        /// Index of the goal computed with no override. A chosen index is compared against it to
        /// decide whether the choice counts as an override.
        /// </summary>
        private int _recommendedIndex;
        /// <summary>
        /// Override passed into the guideline calculation; 0 means no override.
        /// </summary>
        private int _dogOverriddenGoal;
        /// <summary>
        /// Result of the most recent guideline calculation.
        /// </summary>
        private ExerciseGuidelineResult _guideline;
        
        private DogModel _dog;

        public ExerciseGoalPanelViewModel(ITimeZoneProvider timeZoneProvider, IPlatformTimeZone platformTimeZone,
            IMessenger messenger, ITimeNow timeNow, IProfileComponentService profileComponentService) : base(profileComponentService)
        {
            _timeZoneProvider = timeZoneProvider;
            _platformTimeZone = platformTimeZone;
            _messenger = messenger;
            _timeNow = timeNow;
            PanelTappedCommand = new BaseCommand<NavigationPage>(SelectExerciseGoal);
            // These subscriptions stay active until Dispose removes them.
            _messenger.Subscribe<DogBirthDateMessage>(this, HandleDogBirthDateMessage);
            _messenger.Subscribe<DogBreedMessage>(this, HandleDogBreedMessage);
        }

        private void HandleDogBirthDateMessage(object sender, DogBirthDateMessage message)
        {
            if (message.Result == DogBirthDateMessage.Status.Success)
                ChangeGoalIfNotOverriden();
        }
        
        private void HandleDogBreedMessage(object sender, DogBreedMessage message)
        {
            if (message.Result == DogBreedMessage.Status.Success)
                ChangeGoalIfNotOverriden();
        }
        
        private void ChangeGoalIfNotOverriden()
        {
            // Checks the dog model's stored override, not the panel's _dogOverriddenGoal. A stored
            // non-zero override is left untouched.
            if (_dog.OverridenGoal == default)
            {
                {
                    CalculateRecommendedGoal();
                    UpdateGoal();
                }
            }
        }
        
        protected override Task UpdateForDog(DogModel dog)
        {
            _dog = dog;
            // HasExerciseGoal starts false and becomes true once UpdateGoal calculates a goal.
            HasExerciseGoal = false;
            ExerciseGoalOverridden = dog.OverridenGoal > 0;
            CalculateRecommendedGoal();
            UpdateGoal();
            // A stored override (greater than 0) replaces the calculated goal on display and marks
            // the goal as overridden.
            if (_dog.OverridenGoal > 0)
            {
                ExerciseGoal = dog.OverridenGoal;
                ExerciseGoalOverridden = true;
            }

            return Task.CompletedTask;
        }

        private void CalculateRecommendedGoal()
        {
            // Calculated with no override, so the index reflects the guideline alone.
            var guideline = GetGuideline(overridenGoal: default);
            _recommendedIndex = IndexFromGoal(guideline.Goal());
        }

        private ExerciseGuidelineResult GetGuideline(int overridenGoal)
        {
            // Uses the dog's IANA zone when one is named, otherwise the platform zone.
            var dogTimeZoneInfo = (_dog.IanaTimeZoneName != null) ? _timeZoneProvider.CreateTimeZoneInfo(_dog.IanaTimeZoneName) : _platformTimeZone.PlatformTimeZone;
            var dateTimeOffsetNow = _timeNow.DateNow(dogTimeZoneInfo);
            // Age is counted in complete average months from the birth date to today in that zone.
            var age = dateTimeOffsetNow.NumberOfCompleteAverageMonthsFrom(_dog.BirthDate);
            // The guideline takes kilograms, so a weight stored in pounds is converted first.
            var weightKg = _dog.WeightUnit == Kilogram ? _dog.Weight : ConvertPoundsToKg(_dog.Weight);
            // The model breed is mapped to the basic breed type and then to the domain DogBreed.
            var breed = _mapper.MapTo<DogBreed>(_mapper.MapTo<DogBreedBasic>(_dog.DogBreed));

            return ExerciseGuidelines.GuidelineAndStage(age, weightKg, breed, overridenGoal);
        }
        
        private void CalculateAndUpdateGoal()
        {
            _guideline = GetGuideline(overridenGoal: _dogOverriddenGoal);
            ExerciseGoal = _guideline.Goal();
            HasExerciseGoal = true;
        }

        private void ResetExerciseGoal()
        {
            _dogOverriddenGoal = default;
            CalculateAndUpdateGoal();
            ExerciseGoalOverridden = false;
            _recommendedIndex = IndexFromGoal(ExerciseGoal);
            OnPropertyChanged(nameof(ExerciseGoalOverriddenIndex));
        }
        
        private void UpdateGoal()
        {
            CalculateAndUpdateGoal();
            // An index of 0 is treated as unset and recomputed from the goal just calculated. That
            // also happens when the recommended goal is 5, whose index is 0.
            if (_recommendedIndex == default)
                _recommendedIndex = IndexFromGoal(ExerciseGoal);
            // The index is derived from ExerciseGoal, so it is re-announced whenever the goal
            // changes.
            OnPropertyChanged(nameof(ExerciseGoalOverriddenIndex));
        }

        private int IndexFromGoal(int goal)
        {
            // Example: 30 gives 5 and 5 gives 0. Integer division means 32 also gives 5, and goals
            // below 5 give -1.
            return (goal / 5) - 1;
        }

        private int GoalFromIndex(int index)
        {
            // Inverse of IndexFromGoal for multiples of five; for example, 5 gives 30.
            return (index * 5) + 5;
        }

        /// <summary>
        /// Reads as the index of the displayed goal. Writing it runs the override rules below
        /// rather than storing the value.
        /// </summary>
        private int ExerciseGoalOverriddenIndex
        {
            get => IndexFromGoal(ExerciseGoal);
            set => ReCalculateOverriddenGoal(value);
        }

        void ReCalculateOverriddenGoal(int val)
        {
            var goal = GoalFromIndex(val);
                
            // Picking the recommended step clears any override; picking it or the current goal
            // does not count as an override, so nothing is stored.
            if (val == _recommendedIndex && ExerciseGoalOverridden)
            {
                ResetExerciseGoal();
                return;
            }
            // Example: with the recommended index 5 (30) and a goal of 30, picking 7 gives 40,
            // which is stored as the override.
            if (val == _recommendedIndex || ExerciseGoal == goal) 
                return;
            // The override goes back through GuidelineAndStage, so ExerciseGoal becomes whatever
            // goal that result reports rather than the picked number directly.
            ChangeGoal(goal);
            ExerciseGoalOverridden = true;
        }
        
        private void ChangeGoal(int value)
        {
            _dogOverriddenGoal = value;
            CalculateAndUpdateGoal();
        }
        
        private async Task SelectExerciseGoal(NavigationPage page)
        {
            // Opens the exercise-goal editor for the stored dog.
            await ProfileComponentService.Edit<ExerciseGoalComponentViewModel>(_dog, Parent.ToMaybe<DogProfilePageModel>(), ((IProfilePanelViewModel)this).ToMaybe<IProfilePanelViewModel>(), default, page);
        }
        
        private double ConvertPoundsToKg(double pounds) => Weight.From(WeightUnit.Pound, pounds).In(WeightUnit.Kilogram);
        
        public bool HasExerciseGoal { get => GetField<bool>(); set => SetField(value); }
       
        public bool ExerciseGoalOverridden { get => GetField<bool>(); set => SetField(value); }

        public int ExerciseGoal { get => GetField<int>(); set => SetField(value); }
        public ICommand PanelTappedCommand { get; }

        public override string AutomationId => "ExerciseGoalPanel";

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing stops the messenger from calling the handlers on this panel after
            // disposal.
            _messenger.Unsubscribe<DogBirthDateMessage>(this);
            _messenger.Unsubscribe<DogBreedMessage>(this);
            base.Dispose(disposing);
        }
    }
}
