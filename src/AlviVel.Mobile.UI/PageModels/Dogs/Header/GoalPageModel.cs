/*
 * Shows exercise-goal advice in a modal and reports the user's choice when the modal closes. The
 * constructor stores the goal, builds the commands and formats the advice text from the dog's
 * name, sex, life stage and goal. Every command ends in Cancel. Cancel pops the modal and then
 * sends a ChangeGoalMessage whose status depends on the flag passed in.
 */
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Resources;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Enums;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Header
{
    public class GoalPageModel : AlviVelPageModel
    {
        private readonly IMessenger _messenger;
        private readonly IModalService _modalService;

        /// <summary>
        /// Parameterless use gets no name, a goal of 0, male and adult. The services come from the
        /// static provider.
        /// </summary>
        public GoalPageModel() : this(null, 0, false, LifeStage.Adult)
        {
        }

        /// <summary>
        /// Resolves the messenger and the modal service from the static service provider, so both
        /// must be registered before this constructor runs.
        /// </summary>
        public GoalPageModel(
            string name,
            int goal,
            bool isFemale,
            LifeStage lifeStage)
            : this(name, goal, isFemale, lifeStage, StaticServiceProvider.GetRequiredService<IMessenger>(), StaticServiceProvider.GetRequiredService<IModalService>())
        {
        }

        public GoalPageModel(
            string name,
            int goal,
            bool isFemale,
            LifeStage lifeStage,
            IMessenger messenger,
            IModalService modalService)
        {
            _messenger = messenger;
            _modalService = modalService;

            // The cancel and accept commands both call Cancel(false). Only SetOwnGoalCommand,
            // through SetOwnGoal, passes true.
            CancelCommand = new BaseCommand(t => Cancel(false));
            AcceptGoalCommand = new BaseCommand(t => Cancel(false));
            SetOwnGoalCommand = new BaseCommand(t => SetOwnGoal());

            ExerciseGoal = goal;

            SetFormattedAdviceText(name, isFemale, lifeStage, goal);
        }

        private void SetFormattedAdviceText(
            string name,
            bool isFemale,
            LifeStage lifeStage,
            int goal)
        {
            var obeseMaleAdviceFormat = DogsResources.GoalPageFormattedAdviceObeseMale;
            var obeseFemaleAdviceFormat = DogsResources.GoalPageFormattedAdviceObeseFemale;
            var puppyMaleAdviceFormat = DogsResources.GoalPageFormattedAdvicePuppyMale;
            var puppyFemaleAdviceFormat = DogsResources.GoalPageFormattedAdvicePuppyFemale;
            var seniorMaleAdviceFormat = DogsResources.GoalPageFormattedAdviceSeniorMale;
            var seniorFemaleAdviceFormat = DogsResources.GoalPageFormattedAdviceSeniorFemale;
            var adultAdviceFormat = DogsResources.GoalPageFormattedAdviceAdultBoth;

            string adviceFormat;

            // Puppy, Senior and Obese each pick a male or a female format, and Adult or any other
            // stage uses the shared adult format. For example, Senior with isFemale false selects
            // GoalPageFormattedAdviceSeniorMale.
            switch (lifeStage)
            {
                case LifeStage.Puppy:
                    adviceFormat = isFemale ? puppyFemaleAdviceFormat : puppyMaleAdviceFormat;
                    break;

                case LifeStage.Senior:
                    adviceFormat = isFemale ? seniorFemaleAdviceFormat : seniorMaleAdviceFormat;
                    break;

                case LifeStage.Obese:
                    adviceFormat = isFemale ? obeseFemaleAdviceFormat : obeseMaleAdviceFormat;
                    break;

                default:
                    adviceFormat = adultAdviceFormat;
                    break;
            }

            // The name fills placeholder 0 and the goal fills placeholder 1. The null name from
            // the parameterless constructor is formatted as an empty string.
            FormattedAdviceText = string.Format(adviceFormat, name, goal);
        }

        private async Task SetOwnGoal()
        {
            await Cancel(true);
        }

        /*
         * Public properties
         */

        public string FormattedAdviceText
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public int ExerciseGoal
        {
            get => GetField<int>();
            set => SetField(value);
        }

        public ICommand AcceptGoalCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand SetOwnGoalCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /*
        * Command methods
        */

        public async Task Cancel(bool setOwnGoal)
        {
            // The message is sent only after Pop completes. Any exception from either step is
            // swallowed, so a failed pop sends no message.
            try
            {
                await _modalService.Pop(true);
                // A true flag maps to Accepted and false maps to RequiredChange.
                _messenger.Send(new ChangeGoalMessage { Result = setOwnGoal ? ChangeGoalMessage.Status.Accepted : ChangeGoalMessage.Status.RequiredChange });
            }
            catch { }
        }
    }
}
