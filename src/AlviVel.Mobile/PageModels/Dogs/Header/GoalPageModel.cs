/*
 * Shows exercise-goal advice for a dog and reports the user's choice to other screens through a
 * ChangeGoalMessage. The constructors resolve a messenger when none is passed and store the goal.
 * They then pick an advice text by life stage and sex and fill it with the dog's name and goal.
 * Every command closes the modal through Cancel, which sends SetOwnGoal for the set-own-goal
 * command and AcceptedGoal for the other two.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Header
{
    public class GoalPageModel : AlviVelPageModel
    {
        private readonly IMessenger _messenger;

        /// <summary>
        /// The defaults describe an unnamed adult male with a goal of 0, so the adult text is
        /// formatted with a null name, which shows as empty, and 0.
        /// </summary>
        public GoalPageModel() : this(null, 0, false, LifeStage.Adult) { }

        public GoalPageModel(string name, int goal, bool isFemale, LifeStage lifeStage)
            : this(name, goal, isFemale, lifeStage, AlviVelIoC.Resolve<IMessenger>()) { }

        public GoalPageModel(string name, int goal, bool isFemale, LifeStage lifeStage, IMessenger messenger)
        {
            _messenger = messenger;
            
            CancelCommand = BaseCommand.FromTask(t => Cancel(false));
            // Cancel and accept run the same path, so both report AcceptedGoal to subscribers.
            AcceptGoalCommand = BaseCommand.FromTask(t => Cancel(false));
            SetOwnGoalCommand = BaseCommand.FromTask(t => SetOwnGoal());

            ExerciseGoal = goal;
            SetFormattedAdviceText(name, isFemale, lifeStage, goal);
        }

        private void SetFormattedAdviceText(string name, bool isFemale, LifeStage lifeStage, int goal)
        {
            var obeseMale = DogsResources.GoalPageFormattedAdviceObeseMale;
            var obeseFemale = DogsResources.GoalPageFormattedAdviceObeseFemale;
            var puppyMale = DogsResources.GoalPageFormattedAdvicePuppyMale;
            var puppyFemale = DogsResources.GoalPageFormattedAdvicePuppyFemale;
            var seniorMale = DogsResources.GoalPageFormattedAdviceSeniorMale;
            var seniorFemale = DogsResources.GoalPageFormattedAdviceSeniorFemale;
            var adultBoth = DogsResources.GoalPageFormattedAdviceAdultBoth;
            string adviceText;
            // Puppy, Senior and Obese each pick a male or female text, while Adult and any other
            // value use the single adult text. For example, Senior with isFemale true, name Rex
            // and goal 60 formats the senior female text with Rex as argument 0 and 60 as argument
            // 1.
            switch (lifeStage) {
                case LifeStage.Puppy:
                    adviceText = isFemale ? puppyFemale : puppyMale;
                    break;
                case LifeStage.Senior:
                    adviceText = isFemale ? seniorFemale : seniorMale;
                    break;
                case LifeStage.Obese:
                    adviceText = isFemale ? obeseFemale : obeseMale;
                    break;
                default:
                    adviceText = adultBoth;
                    break;
            }
            FormattedAdviceText = string.Format(adviceText, name, goal);
        }

        private async Task SetOwnGoal()
        {
            await Cancel(true);
        }

        public string FormattedAdviceText
        {
            get => GetField<string>(nameof(FormattedAdviceText));
            set => SetField(value, nameof(FormattedAdviceText));
        }

        public int ExerciseGoal
        {
            get => GetField<int>(nameof(ExerciseGoal));
            set => SetField(value, nameof(ExerciseGoal));
        }

        public ICommand AcceptGoalCommand
        {
            get => GetField<ICommand>(nameof(AcceptGoalCommand));
            set => SetField(value, nameof(AcceptGoalCommand));
        }

        public ICommand SetOwnGoalCommand
        {
            get => GetField<ICommand>(nameof(SetOwnGoalCommand));
            set => SetField(value, nameof(SetOwnGoalCommand));
        }

        public async Task Cancel(bool setOwnGoal)
        {
            try
            {
                // The message is sent only after the pop completes. If the pop throws, the
                // exception is swallowed and no message is sent.
                await this.PopModalPageAsync();
                _messenger.Send(new ChangeGoalMessage {Result = setOwnGoal ? ChangeGoalMessage.Status.SetOwnGoal : ChangeGoalMessage.Status.AcceptedGoal});
            }
            catch (Exception e)
            {
                // ignored
            }
        }
    }
}
