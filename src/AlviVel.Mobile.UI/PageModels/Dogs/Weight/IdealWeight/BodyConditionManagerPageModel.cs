/*
 * Runs a three-step questionnaire about a dog's body condition and then shows a result screen.
 * BodyConditionManagerPageModel owns the ordered list of questions and, given the question just
 * answered, pushes either the next question page or the results page. Each question page holds the
 * manager and the shared question object; it writes the chosen answer onto that object before
 * handing control back to the manager. The results page reads the score from every question's
 * SelectedAnswer and picks one of four outcomes. IdealWeightBasePageModel supplies the cancel
 * command, which closes the modal flow and pops back to the navigation root.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight
{
    /// <summary>
    /// Coordinates the question sequence; it is never shown itself but is passed into each question
    /// page so those pages can ask it where to go next.
    /// </summary>
    public class BodyConditionManagerPageModel : AlviVelPageModel
    {
        /// <summary>
        /// Only used to hand on to each BodyConditionQuestionPageModel it creates.
        /// </summary>
        private readonly IModalService _modalService;

        /// <summary>
        /// List order defines step order. These same question objects are given to the question
        /// pages, which store the user's SelectedAnswer on them, so answers survive page changes
        /// and are read back when building the results.
        /// </summary>
        private List<BodyConditionQuestionViewModel> Questions { get; set; }

        /// <summary>
        /// Builds the three fixed questions (ribs, waist, belly), each with one answer per score.
        /// Step titles hard-code a total of 3, so adding or removing a question means updating
        /// every Title as well. Answer Ids run 1 to 9 across all questions.
        /// </summary>
        public BodyConditionManagerPageModel(IModalService modalService)
        {
            _modalService = modalService;

            // Setup the 'body condition' questions
            var questions = new List<BodyConditionQuestionViewModel>();
            
            // INITIAL Question
            questions.Add(new BodyConditionQuestionViewModel
            {
                Id = 1,
                HasBackButton = false,
                Title = string.Format(DogsResources.BodyConditionStepTitle, 1, 3),
                DescriptionTitle = DogsResources.BodyConditionRibsTitle,
                Description = new BodyConditionDescriptionViewModel
                {
                    ContentLine1 = DogsResources.BodyConditionRibsInfoLine1,
                    ContentLine2 = DogsResources.BodyConditionRibsInfoLine2,
                    ImageFilename = "Weight/body_condition_dog_ribs.png"
                },
                Answers = new FastObservableCollection<BodyConditionAnswerViewModel>
                {
                    new BodyConditionAnswerViewModel { Id = 1, Score = BodyConditionScore.UnderWeight, ContentSummary = DogsResources.BodyConditionAnswerYes, ContentFull = DogsResources.BodyConditionRibsAnswerUnderWeight },
                    new BodyConditionAnswerViewModel { Id = 2, Score = BodyConditionScore.IdealWeight, ContentSummary = DogsResources.BodyConditionAnswerYes, ContentFull = DogsResources.BodyConditionRibsAnswerIdealWeight },
                    new BodyConditionAnswerViewModel { Id = 3, Score = BodyConditionScore.OverWeight, ContentSummary = DogsResources.BodyConditionAnswerNo, ContentFull = DogsResources.BodyConditionRibsAnswerOverWeight }
                }
            });

            // SECOND Question
            questions.Add(new BodyConditionQuestionViewModel
            {
                Id = 2,
                HasBackButton = true,
                Title = string.Format(DogsResources.BodyConditionStepTitle, 2, 3),
                DescriptionTitle = DogsResources.BodyConditionWaistTitle,
                Description = new BodyConditionDescriptionViewModel
                {
                    ContentLine1 = DogsResources.BodyConditionWaistInfoLine1,
                    ContentLine2 = DogsResources.BodyConditionWaistInfoLine2,
                    ImageFilename = "Weight/body_condition_dog_waist.png"
                },
                Answers = new FastObservableCollection<BodyConditionAnswerViewModel>
                {
                    new BodyConditionAnswerViewModel { Id = 4, Score = BodyConditionScore.UnderWeight, ContentSummary = DogsResources.BodyConditionAnswerYes, ContentFull = DogsResources.BodyConditionWaistAnswerUnderWeight },
                    new BodyConditionAnswerViewModel { Id = 5, Score = BodyConditionScore.IdealWeight, ContentSummary = DogsResources.BodyConditionAnswerYes, ContentFull = DogsResources.BodyConditionWaistAnswerIdealWeight },
                    new BodyConditionAnswerViewModel { Id = 6, Score = BodyConditionScore.OverWeight, ContentSummary = DogsResources.BodyConditionAnswerNo, ContentFull = DogsResources.BodyConditionWaistAnswerOverWeight }
                }
            });

            // THIRD Question
            questions.Add(new BodyConditionQuestionViewModel
            {
                Id = 3,
                HasBackButton = true,
                Title = string.Format(DogsResources.BodyConditionStepTitle, 3, 3),
                DescriptionTitle = DogsResources.BodyConditionBellyTitle,
                Description = new BodyConditionDescriptionViewModel
                {
                    ContentLine1 = DogsResources.BodyConditionBellyInfoLine1,
                    ContentLine2 = DogsResources.BodyConditionBellyInfoLine2,
                    ImageFilename = "Weight/body_condition_dog_belly.png"
                },
                Answers = new FastObservableCollection<BodyConditionAnswerViewModel>
                {
                    new BodyConditionAnswerViewModel { Id = 7, Score = BodyConditionScore.UnderWeight, ContentSummary = DogsResources.BodyConditionAnswerYes, ContentFull = DogsResources.BodyConditionBellyAnswerUnderWeight },
                    new BodyConditionAnswerViewModel { Id = 8, Score = BodyConditionScore.IdealWeight, ContentSummary = DogsResources.BodyConditionAnswerYes, ContentFull = DogsResources.BodyConditionBellyAnswerIdealWeight },
                    new BodyConditionAnswerViewModel { Id = 9, Score = BodyConditionScore.OverWeight, ContentSummary = DogsResources.BodyConditionAnswerNo, ContentFull = DogsResources.BodyConditionBellyAnswerOverWeight }
                }
            });

            // The list is assigned once here and not replaced, so every question page created
            // later refers to these same objects.
            Questions = questions;
        }

        /// <summary>
        /// Picks the step after currentQuestion, or the first step when it is null. For example,
        /// with question 2 passed in, SkipWhile drops question 1, Skip(1) drops question 2, and
        /// question 3 is returned. After question 3 the sequence is empty, FirstOrDefault gives
        /// null, and the results page is shown. A question not found by Equals also empties the
        /// sequence and leads to the results page.
        /// </summary>
        public async Task NavigateToNextPage(BasePageModel callingPageModel, BodyConditionQuestionViewModel currentQuestion = null)
        {
            var nextQuestion = Questions.First();

            if (currentQuestion != null)
            {
                nextQuestion = Questions
                    .SkipWhile(q => !q.Equals(currentQuestion))
                    .Skip(1)
                    .FirstOrDefault();
            }

            // If there is a next question, navigate to the question page, otherwise we have completed the
            // questions and can navigate to the body condition results page
            if (nextQuestion != null)
            {
                // The new page is pushed from callingPageModel, so question pages stack and Back
                // can return to the previous step.
                await NavigateToNextQuestionPage(callingPageModel, nextQuestion);
            }
            else
            {
                // Reached only after the last question is answered, or when the passed question is
                // not in the list.
                await NavigateToResultsPage(callingPageModel);
            }
        }

        /// <summary>
        /// A fresh page model is created for each step because several question pages can be on the
        /// stack at once.
        /// </summary>
        private async Task NavigateToNextQuestionPage(BasePageModel callingPageModel, BodyConditionQuestionViewModel nextQuestion)
        {
            var pageModel = new BodyConditionQuestionPageModel(this, _modalService);

            var page = this.GetPageAsNewInstance(pageModel);

            // Init is given as the push callback, so the page model receives its question as part
            // of the push.
            await callingPageModel.PushPageAsync(page, model => model.Init(nextQuestion));
        }

        private async Task NavigateToResultsPage(BasePageModel callingPageModel)
        {
            // Relies on every question having a SelectedAnswer, which holds when the user arrives
            // here by answering each step in order. Scores come out in question order.
            var selectedAnswers = Questions.Select(q => q.SelectedAnswer.Score).ToList();

            // Uses the parameterless constructor, which resolves its state and modal services from
            // the static service provider.
            var pageModel = new BodyConditionResultsPageModel();

            var page = this.GetPageFromCache(pageModel);

            await callingPageModel.PushPageAsync(page, model => model.Init(selectedAnswers));
        }
    }

    /// <summary>
    /// Shows one question. Selecting an answer records it and moves forward through the manager.
    /// Back pops this page.
    /// </summary>
    public class BodyConditionQuestionPageModel : IdealWeightBasePageModel
    {
        private BodyConditionQuestionViewModel _question;
        /// <summary>
        /// Needed so SelectAnswer can delegate navigation to the object that owns the question
        /// order.
        /// </summary>
        private readonly BodyConditionManagerPageModel _managerPageModel;
        
        public BodyConditionQuestionPageModel(BodyConditionManagerPageModel managerPageModel, IModalService modalService)
            : base(modalService)
        {
            _managerPageModel = managerPageModel;
            
            SelectAnswerCommand = new BaseCommand<BodyConditionAnswerViewModel>(t => SelectAnswer(t));
            BackCommand = new BaseCommand(t => Back());
        }

        /// <summary>
        /// Must be called before the page is shown; until then Question is null and SelectAnswer
        /// would fail.
        /// </summary>
        public void Init(BodyConditionQuestionViewModel question)
        {
            Question = question;
        }
        
        /// <summary>
        /// THe current question that should be displayed
        /// </summary>
        public BodyConditionQuestionViewModel Question
        {
            get => _question;
            set => SetField(ref _question, value);
        }

        /// <summary>
        /// Command to trigger when an answer is selected
        /// </summary>
        public ICommand SelectAnswerCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// The answer is stored on the shared question object before navigating, because the
        /// manager later reads every SelectedAnswer to build the results. Choosing again after
        /// coming back overwrites the previous choice.
        /// </summary>
        private async Task SelectAnswer(BodyConditionAnswerViewModel selectedAnswer)
        {
            Question.SelectedAnswer = selectedAnswer;

            // Passes this page as the caller so the next page is pushed on top of it.
            await _managerPageModel.NavigateToNextPage(this, Question);
        }

        /// <summary>
        /// Command to trigger when the user wants to cancel selecting an answer and go back to the previous question
        /// </summary>
        public ICommand BackCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// Only pops the page. The answer already stored on the previous question stays there until
        /// the user picks again.
        /// </summary>
        private async Task Back()
        {
            await this.PopPageAsync();
        }
    }
    
    /// <summary>
    /// Turns the list of collected scores into one of four result texts and images, then finishes
    /// the flow.
    /// </summary>
    public class BodyConditionResultsPageModel : IdealWeightBasePageModel
    {
        private readonly IApplicationState _state;
        private string _resultHeading;
        private string _resultContentLine1;
        private string _resultContentLine2;
        private string _imageFilename;

        /// <summary>
        /// Used when the manager creates this page model directly without injected services.
        /// </summary>
        public BodyConditionResultsPageModel()
            : this(
                DependencyInjection.StaticServiceProvider.GetRequiredService<IApplicationState>(),
                DependencyInjection.StaticServiceProvider.GetRequiredService<IModalService>())
        {
        }
        
        public BodyConditionResultsPageModel(IApplicationState applicationState, IModalService modalService)
            : base(modalService)
        {
            _state = applicationState;

            FinishCommand = new BaseCommand(t => Finish());
        }

        /// <summary>
        /// Checks underweight, then ideal, then overweight, taking the first score chosen at least
        /// twice. With three answers only one score can reach two, so the order does not affect the
        /// outcome. For example, [OverWeight, IdealWeight, OverWeight] gives the overweight result,
        /// while [UnderWeight, IdealWeight, OverWeight] falls through to the not-clear result. An
        /// empty list also gives not-clear. With more questions, ties become possible and this
        /// order would then decide.
        /// </summary>
        public void Init(List<BodyConditionScore> selectedAnswers)
        {
            if (selectedAnswers.Count(a => a == BodyConditionScore.UnderWeight) >= 2)
            {
                ResultHeading = DogsResources.BodyConditionResultsUnderWeightSubTitle;
                ResultContentLine1 = DogsResources.BodyConditionResultsUnderWeightInfoLine1;
                ResultContentLine2 = DogsResources.BodyConditionResultsUnderWeightInfoLine2;
                // The underweight and overweight results share the same image.
                ImageFilename = "Patch/patch_worried.png";
            }
            else if (selectedAnswers.Count(a => a == BodyConditionScore.IdealWeight) >= 2)
            {
                ResultHeading = DogsResources.BodyConditionResultsHealthySubTitle;
                ResultContentLine1 = DogsResources.BodyConditionResultsHealthyInfoLine1;
                ResultContentLine2 = DogsResources.BodyConditionResultsHealthyInfoLine2;
                ImageFilename = "Patch/patch_happy.png";
            }
            else if (selectedAnswers.Count(a => a == BodyConditionScore.OverWeight) >= 2)
            {
                ResultHeading = DogsResources.BodyConditionResultsOverWeightSubTitle;
                ResultContentLine1 = DogsResources.BodyConditionResultsOverWeightInfoLine1;
                ResultContentLine2 = DogsResources.BodyConditionResultsOverWeightInfoLine2;
                ImageFilename = "Patch/patch_worried.png";
            }
            else
            {
                ResultHeading = DogsResources.BodyConditionResultsNotClearSubTitle;
                ResultContentLine1 = DogsResources.BodyConditionResultsNotClearInfoLine1;
                ResultContentLine2 = DogsResources.BodyConditionResultsNotClearInfoLine2;
                ImageFilename = "Patch/patch_puzzled.png";
            }
        }

        public string ResultHeading
        {
            get => _resultHeading;
            set => SetField(ref _resultHeading, value);
        }
     
        public string ResultContentLine1
        {
            get => _resultContentLine1;
            set => SetField(ref _resultContentLine1, value);
        }
        
        public string ResultContentLine2
        {
            get => _resultContentLine2;
            set => SetField(ref _resultContentLine2, value);
        }

        public string ImageFilename
        {
            get => _imageFilename;
            set => SetField(ref _imageFilename, value);
        }

        public ICommand FinishCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// The flag in application state decides whether finishing continues to the ideal-weight
        /// edit page or closes the whole modal flow through the inherited CancelCommand.
        /// </summary>
        private async Task Finish()
        {
            if (_state.IsBodyConditionInIdealWeightFlow)
            {
                await this.PushPageFromCacheAsync<IdealWeightEditPageModel>(null);
            }
            else
            {
                CancelCommand.Execute(null);
            }
        }
    }
    
    /// <summary>
    /// Info page whose Continue moves on to the ideal-weight menu, carrying along the manager it
    /// was given.
    /// </summary>
    public class ConsultVetPageModel : IdealWeightBasePageModel
    {
        private readonly BodyConditionManagerPageModel _dogConditionManagerPageModel;
        
        public ConsultVetPageModel(BodyConditionManagerPageModel dogConditionManagerPageModel, IModalService modalService)
            : base(modalService)
        {
            _dogConditionManagerPageModel = dogConditionManagerPageModel;

            ContinueCommand = new BaseCommand(t => Continue());
        }
        
        public ICommand ContinueCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        private async Task Continue()
        {
            // Passes the manager on so later screens can start the body-condition questions with
            // the same instance.
            var pageModel = new IdealWeightMenuPageModel(_dogConditionManagerPageModel);

            var page = this.GetPageFromCache(pageModel);

            await this.PushPageAsync(page);
        }
    }
    
    /// <summary>
    /// Base for the pages in the ideal-weight modal flow; it gives each of them a CancelCommand
    /// that dismisses the flow.
    /// </summary>
    public class IdealWeightBasePageModel : AlviVelPageModel
    {
        private IModalService _modalService;

        public IdealWeightBasePageModel(IModalService modalService)
        {
            _modalService = modalService;
            CancelCommand = new BaseCommand(t => CancelModal());
        }
        
        /// <summary>
        /// Command to trigger when the user wants to dismiss the modal flow
        /// </summary>
        public ICommand CancelCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// Pops the modal first, then resets this page's navigation stack to its root. An
        /// InvalidOperationException from the reset is wrapped with this page's description for the
        /// log, and then the original exception is rethrown with its stack intact. Other exceptions
        /// propagate without being logged.
        /// </summary>
        protected async Task CancelModal()
        {
            await _modalService.Pop(true);
            try
            {
                await this.PopPagesToRootAsync(false, false);
            }
            catch (System.InvalidOperationException e)
            {
                var ex = new System.InvalidOperationException($"InvalidOperationException calling PopPagesToRootAsync from {this}", e);
                L.Log(LogLevel.Error, this, LogData.Create(ex));
                throw;
            }            
        }
    }
}
