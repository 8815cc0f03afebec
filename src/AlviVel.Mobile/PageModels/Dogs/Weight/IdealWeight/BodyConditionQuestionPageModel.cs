/*
 * Shows one body-condition question and moves the flow on when an answer is tapped. Init must be
 * called with the question before the page is shown. Selecting an answer stores it on that
 * question object and asks the manager to push the next step, while Back pops this page.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight
{
    public class BodyConditionQuestionPageModel : IdealWeightBasePageModel
    {
        public BodyConditionQuestionPageModel()
        {
            SelectAnswerCommand = BaseCommand.FromTask<BodyConditionAnswerViewModel>(t => SelectAnswer(t));
            BackCommand = BaseCommand.FromTask(t => Back());
        }

        public void Init(BodyConditionQuestionViewModel question)
        {
            Question = question;
        }

        private BodyConditionQuestionViewModel _question;
        public BodyConditionQuestionViewModel Question
        {
            get { return _question; }
            set
            {
                SetField(ref _question, value, nameof(Question));
            }
        }

        public ICommand SelectAnswerCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// The answer is stored before navigating because the results step reads SelectedAnswer
        /// from each question object when the last question is answered.
        /// </summary>
        private async Task SelectAnswer(BodyConditionAnswerViewModel selectedAnswer)
        {
            Question.SelectedAnswer = selectedAnswer;

            await AlviVelIoC.Resolve<BodyConditionManagerPageModel>().NavigateToNextPage(this, Question);
        }

        public ICommand BackCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        private async Task Back()
        {
            await this.PopPageAsync();
        }
    }
}
