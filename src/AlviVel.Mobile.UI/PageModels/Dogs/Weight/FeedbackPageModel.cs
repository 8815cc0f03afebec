/*
 * Turns a SerialIdealWeightFeedback into the text and image of a modal feedback page. Init must be
 * called before the page is shown. It runs two independent switches: the first uses
 * FeedbackDirection to fill ContentLine1 with a formatted, gender-specific statement, and the
 * second uses FeedbackCategory to pick PageTitle, ImageFileName and ContentLine2. Cancel, which
 * CancelCommand also runs, pops the modal and then calls the optional close callback stored by
 * Init. Either switch calls Cancel when it meets a value it has no case for.
 */
using AlviVel.Common.Enums;
using AlviVel.Common.Support;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.UI.PageModels.Dogs.Weight;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Weight
{
    public class FeedbackPageModel : AlviVelPageModel
    {
        #region Private Members

        /// <summary>
        /// Used only to turn NumberOfDaysForLastChange into localised period text for the
        /// statements.
        /// </summary>
        private readonly ILocalisedDateTimeProvider _localisedDateTimeProvider;
        private readonly IModalService _modalService;
        /// <summary>
        /// Optional callback from Init; Cancel runs it after the modal has been popped, and skips
        /// it when it is null.
        /// </summary>
        private Action _closeAction;

        #endregion

        #region Public Properties

        public string PageTitle
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string ImageFileName
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string ContentLine1
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string ContentLine2
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public ICommand CancelCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
        #endregion

        public FeedbackPageModel(ILocalisedDateTimeProvider localisedDateTimeProvider, IModalService modalService)
        {
            _modalService = modalService;
            _localisedDateTimeProvider = localisedDateTimeProvider;

            // The command parameter is ignored, so any binding parameter has no effect.
            CancelCommand = new BaseCommand((t) => Cancel());
        }

        #region Public Methods

        public void Init(SerialIdealWeightFeedback serialIdealWeightFeedback, string dogName, WeightUnit weightUnit, bool isFemale, Action closeAction = null)
        {
            #region Apply Text for Chat Header

            // The callback is stored before either switch, so a Cancel called from a default
            // branch already sees it.
            _closeAction = closeAction;
            // The absolute value is used, so a gain and a loss show the same magnitude and the
            // direction comes only from the chosen resource text: a change of -2.5 in the chosen
            // unit becomes 2.5, and 2.5 becomes 2.5 as well.
            var adjustBy = Math.Abs(serialIdealWeightFeedback.WeightChange.In(weightUnit)).RoundToTwoDecimalPlaces().ToString();
            // The unit text carries its own leading space, so a format string can place it
            // directly after the number.
            string weightUnitString = $" {(weightUnit == WeightUnit.Kilogram ? CommonResources.UnitsKilogram : CommonResources.UnitsPound)}";
            var updateForPeriodString = _localisedDateTimeProvider.DaysString(serialIdealWeightFeedback.NumberOfDaysForLastChange);

            switch (serialIdealWeightFeedback.FeedbackDirection)
            {
                case IdealFeedbackDirection.Towards:
                    ContentLine1 = isFemale
                        ? DogsResources.IdealWeightChangeFactualStatementTowardsFemale
                        : DogsResources.IdealWeightChangeFactualStatementTowardsMale;
                    // Fills four placeholders: {0} dog name, {1} magnitude, {2} unit with its
                    // space, {3} period text. The resource strings must use this order.
                    ContentLine1 = string.Format(ContentLine1, dogName, adjustBy, weightUnitString, updateForPeriodString);
                    break;
                case IdealFeedbackDirection.AwayFrom:
                    ContentLine1 = isFemale
                        ? DogsResources.IdealWeightChangeFactualStatementAwayFromFemale
                        : DogsResources.IdealWeightChangeFactualStatementAwayFromMale;
                    ContentLine1 = string.Format(ContentLine1, dogName, adjustBy, weightUnitString, updateForPeriodString);
                    break;
                case IdealFeedbackDirection.NoChange:
                    // Any day count of 1 or less, including 0, picks the one-day wording.
                    if (serialIdealWeightFeedback.NumberOfDaysForLastChange > 1)
                    { 
                        ContentLine1 = isFemale
                            ? DogsResources.IdealWeightChangeFactualStatementNoChangeFemale
                            : DogsResources.IdealWeightChangeFactualStatementNoChangeMale;
                    }
                    else
                    {
                        ContentLine1 = isFemale
                            ? DogsResources.IdealWeightChangeFactualStatementNoChangeFemaleOneDay
                            : DogsResources.IdealWeightChangeFactualStatementNoChangeMaleOneDay;
                    }
                    // The no-change strings get only two arguments, {0} dog name and {1} period,
                    // because no weight amount applies.
                    ContentLine1 = string.Format(ContentLine1, dogName, updateForPeriodString);
                    break;
                default:
                    // Cancel is async void and is not awaited, so Init goes straight on to the
                    // category switch while the pop is in progress.
                    Cancel();
                    break;
            }

            #endregion

            #region Apply Text for Chat Body

            // The image depends on the category: Perfect and GoodProgress share the happy image,
            // SlowProgress, Oops and NoProgress the neutral one, and Careful and Warning the
            // unhappy one.
            switch (serialIdealWeightFeedback.FeedbackCategory)
            {
                case IdealFeedbackCategory.Perfect:
                    PageTitle = DogsResources.IdealWeightChangePerfectProgressTitle;
                    ImageFileName = "Patch/patch_happy_large_circle.png";
                    ContentLine2 = isFemale
                        ? DogsResources.IdealWeightChangePerfectProgressMessageFemale
                        : DogsResources.IdealWeightChangePerfectProgressMessageMale;
                    break;
                case IdealFeedbackCategory.GoodProgress:
                    PageTitle = DogsResources.IdealWeightChangeGoodProgressTitle;
                    ImageFileName = "Patch/patch_happy_large_circle.png";
                    ContentLine2 = isFemale
                        ? DogsResources.IdealWeightChangeGoodProgressMessageFemale
                        : DogsResources.IdealWeightChangeGoodProgressMessageMale;
                    break;
                case IdealFeedbackCategory.SlowProgress:
                    PageTitle = DogsResources.IdealWeightChangeSlowProgressTitle;
                    ImageFileName = "Patch/patch_neutral_large_circle.png";
                    ContentLine2 = isFemale
                        ? DogsResources.IdealWeightChangeSlowProgressMessageFemale
                        : DogsResources.IdealWeightChangeSlowProgressMessageMale;
                    break;
                case IdealFeedbackCategory.Careful:
                    PageTitle = DogsResources.IdealWeightChangeCarefulProgressTitle;
                    ImageFileName = "Patch/patch_unhappy_large_circle.png";
                    ContentLine2 = isFemale
                        ? DogsResources.IdealWeightChangeCarefulProgressMessageFemale
                        : DogsResources.IdealWeightChangeCarefulProgressMessageMale;
                    break;
                case IdealFeedbackCategory.Oops:
                    PageTitle = DogsResources.IdealWeightChangeOopsProgressTitle;
                    ImageFileName = "Patch/patch_neutral_large_circle.png";
                    ContentLine2 = isFemale
                        ? DogsResources.IdealWeightChangeOopsProgressMessageFemale
                        : DogsResources.IdealWeightChangeOopsProgressMessageMale;
                    break;
                case IdealFeedbackCategory.Warning:
                    PageTitle = DogsResources.IdealWeightChangeWarningProgressTitle;
                    ImageFileName = "Patch/patch_unhappy_large_circle.png";
                    ContentLine2 = isFemale
                        ? DogsResources.IdealWeightChangeWarningProgressMessageFemale
                        : DogsResources.IdealWeightChangeWarningProgressMessageMale;
                    break;
                case IdealFeedbackCategory.NoProgress:
                    PageTitle = DogsResources.IdealWeightChangeNoProgressTitle;
                    ImageFileName = "Patch/patch_neutral_large_circle.png";
                    ContentLine2 = isFemale
                        ? DogsResources.IdealWeightChangeNoProgressMessageFemale
                        : DogsResources.IdealWeightChangeNoProgressMessageMale;
                    break;
                default:
                    // The bound texts and image are cleared before closing, so nothing from an
                    // earlier Init stays on screen.
                    PageTitle = "";
                    ImageFileName = "";
                    ContentLine2 = "";
                    Cancel();
                    break;
            }

            #endregion
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// async void, so callers cannot await it or see failures.
        /// </summary>
        public async void Cancel()
        {
            try
            {
                // The close callback runs only after Pop completes; if Pop throws, the empty catch
                // swallows the exception and the callback is skipped without notice.
                await _modalService.Pop(true);
                if (_closeAction != null)
                {
                    _closeAction();
                }
            }
            catch
            { }
        }
        #endregion
    }
}
