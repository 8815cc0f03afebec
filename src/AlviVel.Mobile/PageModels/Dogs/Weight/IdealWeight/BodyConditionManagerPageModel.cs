/*
 * Runs a three-step questionnaire on a dog's ribs, waist and belly, and moves the user between its
 * pages. The constructor builds a fixed, ordered list of questions, each with three answers scored
 * under, ideal or over weight. Each question page calls NavigateToNextPage with itself and the
 * question it shows. The next question in list order is then pushed on a new page, and after the
 * last one the chosen scores are collected in question order and passed to the results page.
 * Selections live on the shared question objects, so every question must have an answer before the
 * results step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.ViewModels;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight
{
    public class BodyConditionManagerPageModel : AlviVelPageModel
    {
        /// <summary>
        /// Ordered list that sets the step order. The same question objects are handed to the
        /// question pages, which write SelectedAnswer onto them, and the results step reads those
        /// answers back. Nothing here clears an earlier selection.
        /// </summary>
        private List<BodyConditionQuestionViewModel> Questions { get; set; }

        public BodyConditionManagerPageModel()
        {
            Questions = new List<BodyConditionQuestionViewModel>()
            {
                new BodyConditionQuestionViewModel() {
                    // The step number and total are hard-coded in each title, so adding or
                    // removing a question means updating every title's count as well as the list.
                    // Only the first step has no back button.
                    Id = 1,
                    HasBackButton = false,
                    Title = string.Format(DogsResources.BodyConditionStepTitle, 1, 3),
                    DescriptionTitle = DogsResources.BodyConditionRibsTitle,
                    Description = new BodyConditionDescriptionViewModel() {
                        ContentLine1 = DogsResources.BodyConditionRibsInfoLine1,
                        ContentLine2 = DogsResources.BodyConditionRibsInfoLine2,
                        ImageFilename = "Weight/body_condition_dog_ribs.png"
                    },
                    Answers = new FastObservableCollection<BodyConditionAnswerViewModel>() {
                        new BodyConditionAnswerViewModel() {
                            // Answer Ids run 1 to 9 across all three questions instead of
                            // restarting for each question. In each question both the under-weight
                            // and ideal answers show the Yes summary and only the over-weight
                            // answer shows No, so ContentFull is what tells the first two apart.
                            Id = 1,
                            Score = BodyConditionScore.UnderWeight,
                            ContentSummary = DogsResources.BodyConditionAnswerYes,
                            ContentFull = DogsResources.BodyConditionRibsAnswerUnderWeight
                        },
                        new BodyConditionAnswerViewModel() {
                            Id = 2,
                            Score = BodyConditionScore.IdealWeight,
                            ContentSummary = DogsResources.BodyConditionAnswerYes,
                            ContentFull = DogsResources.BodyConditionRibsAnswerIdealWeight
                        },
                        new BodyConditionAnswerViewModel() {
                            Id = 3,
                            Score = BodyConditionScore.OverWeight,
                            ContentSummary = DogsResources.BodyConditionAnswerNo,
                            ContentFull = DogsResources.BodyConditionRibsAnswerOverWeight
                        }
                    }
                },
                new BodyConditionQuestionViewModel() {
                    Id = 2,
                    HasBackButton = true,
                    Title = string.Format(DogsResources.BodyConditionStepTitle, 2, 3),
                    DescriptionTitle = DogsResources.BodyConditionWaistTitle,
                    Description = new BodyConditionDescriptionViewModel() {
                        ContentLine1 = DogsResources.BodyConditionWaistInfoLine1,
                        ContentLine2 = DogsResources.BodyConditionWaistInfoLine2,
                        ImageFilename = "Weight/body_condition_dog_waist.png"
                    },
                    Answers = new FastObservableCollection<BodyConditionAnswerViewModel>() {
                        new BodyConditionAnswerViewModel() {
                            Id = 4,
                            Score = BodyConditionScore.UnderWeight,
                            ContentSummary = DogsResources.BodyConditionAnswerYes,
                            ContentFull = DogsResources.BodyConditionWaistAnswerUnderWeight
                        },
                        new BodyConditionAnswerViewModel() {
                            Id = 5,
                            Score = BodyConditionScore.IdealWeight,
                            ContentSummary = DogsResources.BodyConditionAnswerYes,
                            ContentFull = DogsResources.BodyConditionWaistAnswerIdealWeight
                        },
                        new BodyConditionAnswerViewModel() {
                            Id = 6,
                            Score = BodyConditionScore.OverWeight,
                            ContentSummary = DogsResources.BodyConditionAnswerNo,
                            ContentFull = DogsResources.BodyConditionWaistAnswerOverWeight
                        }
                    }
                },
                new BodyConditionQuestionViewModel() {
                    Id = 3,
                    HasBackButton = true,
                    Title = string.Format(DogsResources.BodyConditionStepTitle, 3, 3),
                    DescriptionTitle = DogsResources.BodyConditionBellyTitle,
                    Description = new BodyConditionDescriptionViewModel() {
                        ContentLine1 = DogsResources.BodyConditionBellyInfoLine1,
                        ContentLine2 = DogsResources.BodyConditionBellyInfoLine2,
                        ImageFilename = "Weight/body_condition_dog_belly.png"
                    },
                    Answers = new FastObservableCollection<BodyConditionAnswerViewModel>() {
                        new BodyConditionAnswerViewModel() {
                            Id = 7,
                            Score = BodyConditionScore.UnderWeight,
                            ContentSummary = DogsResources.BodyConditionAnswerYes,
                            ContentFull = DogsResources.BodyConditionBellyAnswerUnderWeight
                        },
                        new BodyConditionAnswerViewModel() {
                            Id = 8,
                            Score = BodyConditionScore.IdealWeight,
                            ContentSummary = DogsResources.BodyConditionAnswerYes,
                            ContentFull = DogsResources.BodyConditionBellyAnswerIdealWeight
                        },
                        new BodyConditionAnswerViewModel() {
                            Id = 9,
                            Score = BodyConditionScore.OverWeight,
                            ContentSummary = DogsResources.BodyConditionAnswerNo,
                            ContentFull = DogsResources.BodyConditionBellyAnswerOverWeight
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Picks the step after currentQuestion, or the first step when it is null. It skips
        /// entries until one equals currentQuestion and takes the one after it. For question 2 that
        /// leaves [2, 3], Skip(1) gives [3], and question 3 is shown. For question 3, or a question
        /// that equals no entry, nothing remains, FirstOrDefault returns null and the results page
        /// is shown instead.
        /// </summary>
        public async Task NavigateToNextPage(BasePageModel callingPageModel, BodyConditionQuestionViewModel currentQuestion = null)
        {
            BodyConditionQuestionViewModel nextQuestion = Questions.First();
            if (currentQuestion != null)
            {
                nextQuestion = Questions.SkipWhile(q => !q.Equals(currentQuestion)).Skip(1).FirstOrDefault();
            }

            if (nextQuestion != null)
            {
                await NavigateToNextQuestionPage(callingPageModel, nextQuestion);
            }
            else
            {
                await NavigateToResultsPage(callingPageModel);
            }
        }

        /// <summary>
        /// Builds a page model for the question and pushes its page onto the calling page's stack.
        /// The callback runs Init on the pushed page model so it shows nextQuestion.
        /// </summary>
        private async Task NavigateToNextQuestionPage(BasePageModel callingPageModel, BodyConditionQuestionViewModel nextQuestion)
        {
            BodyConditionQuestionPageModel nextPageModel = new BodyConditionQuestionPageModel();
            var nextPage = this.GetPageAsNewInstance(nextPageModel);
            await callingPageModel.PushPageAsync(nextPage, (pm) =>
            {
                pm.Init(nextQuestion);
            });
        }

        private async Task NavigateToResultsPage(BasePageModel callingPageModel)
        {
            // Scores are read in list order. A question with no SelectedAnswer makes this line
            // throw, so it must only run once every step has been answered.
            List<BodyConditionScore> selectedAnswers = Questions.Select(q => q.SelectedAnswer.Score).ToList();

            BodyConditionResultsPageModel nextPageModel = new BodyConditionResultsPageModel();
            // Unlike the question pages, the results page is taken from the cache. Init runs with
            // the current scores on each push, so its text matches the latest answers.
            var nextPage = this.GetPageFromCache(nextPageModel);
            await callingPageModel.PushPageAsync(nextPage, (pm) => pm.Init(selectedAnswers));
        }
    }
}
