/*
 * Turns the list of chosen scores into a result message and picture, and decides where Finish
 * goes. Init picks the first category that at least two answers share, checking under weight, then
 * ideal, then over weight, and falls back to a not-clear result. Finish goes on to the
 * ideal-weight edit page when the application state says the check was reached from that flow.
 * Otherwise it closes the modal flow through the inherited cancel command.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.State;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight
{
    public class BodyConditionResultsPageModel : IdealWeightBasePageModel
    {
        /// <summary>
        /// Application state that Finish reads to choose the next page. The parameterless
        /// constructor resolves it from the container.
        /// </summary>
        private IApplicationState _state;

        public BodyConditionResultsPageModel()
            : this(AlviVelIoC.Resolve<IApplicationState>())
        {
        }

        public BodyConditionResultsPageModel(IApplicationState applicationState)
        {
            _state = applicationState;

            FinishCommand = BaseCommand.FromTask(t => Finish());
        }

        public void Init(List<BodyConditionScore> selectedAnswers)
        {
            // With three answers at most one score can reach two, so the order of the checks only
            // matters for longer lists. For example Under, Ideal, Ideal gives the healthy result,
            // while Under, Ideal, Over matches no check and gives the not-clear result. An empty
            // list also falls through to not clear.
            if (selectedAnswers.Count((a) => a == BodyConditionScore.UnderWeight) >= 2)
            {
                ResultHeading = DogsResources.BodyConditionResultsUnderWeightSubTitle;
                ResultContentLine1 = DogsResources.BodyConditionResultsUnderWeightInfoLine1;
                ResultContentLine2 = DogsResources.BodyConditionResultsUnderWeightInfoLine2;
                ImageFilename = "Patch/patch_worried.png";
                return;
            }

            if (selectedAnswers.Count((a) => a == BodyConditionScore.IdealWeight) >= 2)
            {
                ResultHeading = DogsResources.BodyConditionResultsHealthySubTitle;
                ResultContentLine1 = DogsResources.BodyConditionResultsHealthyInfoLine1;
                ResultContentLine2 = DogsResources.BodyConditionResultsHealthyInfoLine2;
                ImageFilename = "Patch/patch_happy.png";
                return;
            }

            if (selectedAnswers.Count((a) => a == BodyConditionScore.OverWeight) >= 2)
            {
                ResultHeading = DogsResources.BodyConditionResultsOverWeightSubTitle;
                ResultContentLine1 = DogsResources.BodyConditionResultsOverWeightInfoLine1;
                ResultContentLine2 = DogsResources.BodyConditionResultsOverWeightInfoLine2;
                ImageFilename = "Patch/patch_worried.png";
                return;
            }

            ResultHeading = DogsResources.BodyConditionResultsNotClearSubTitle;
            ResultContentLine1 = DogsResources.BodyConditionResultsNotClearInfoLine1;
            ResultContentLine2 = DogsResources.BodyConditionResultsNotClearInfoLine2;
            ImageFilename = "Patch/patch_puzzled.png";

            return;
        }

        private string _resultHeading;
        public string ResultHeading
        {
            get { return _resultHeading; }
            set { SetField(ref _resultHeading, value); }
        }

        private string _resultContentLine1;
        public string ResultContentLine1
        {
            get { return _resultContentLine1; }
            set { SetField(ref _resultContentLine1, value); }
        }

        private string _resultContentLine2;
        public string ResultContentLine2
        {
            get { return _resultContentLine2; }
            set { SetField(ref _resultContentLine2, value); }
        }

        private string _imageFilename;
        public string ImageFilename
        {
            get { return _imageFilename; }
            set { SetField(ref _imageFilename, value); }
        }

        public ICommand FinishCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        private async Task Finish()
        {
            if (_state.IsBodyConditionInIdealWeightFlow)
            {
                await this.PushPageFromCacheAsync<IdealWeightEditPageModel>(null);
                return;
            }

            // Outside the ideal-weight flow this runs the base class CancelModal, which pops the
            // modal and then the remaining pages to the root.
            CancelCommand.Execute(null);
        }
    }
}
