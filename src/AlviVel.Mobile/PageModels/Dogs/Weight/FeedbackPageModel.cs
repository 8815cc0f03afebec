/*
 * Builds the title, image and two lines of text for a modal page that reports how a dog's weight
 * moved against its ideal weight, from a SerialIdealWeightFeedback passed to Init. The constructor
 * wires CancelCommand to Cancel, which pops the modal page. Init first writes ContentLine1 from
 * the direction of change, then sets PageTitle, ImageFileName and ContentLine2 from the feedback
 * category. An unrecognised direction or category closes the page. Nothing sets the bound
 * properties before Init, so it must be called after construction.
 */
using System;
using System.Windows.Input;
using AlviVel.Common.Enums;
using AlviVel.Common.Support;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.Localize.Time;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Utilities;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Weight
{
    public class FeedbackPageModel : AlviVelPageModel
    {
        private IApplicationState _state;
        /// <summary>
        /// Used only by Init, to turn the number of days since the last change into localised text.
        /// </summary>
        private ILocalisedDateTimeProvider _localisedDateTimeProvider;

        /// <summary>
        /// Stored through the base class's GetField/SetField helpers rather than a backing field.
        /// Init assigns it, as it does the other text and image properties below.
        /// </summary>
        public string PageTitle
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        public string ImageFileName
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        public string ContentLine1
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        public string ContentLine2
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        public ICommand CancelCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }


        /// <summary>
        /// Resolves both dependencies from the container, so the page model can be created with no
        /// arguments. The second constructor takes them directly.
        /// </summary>
        public FeedbackPageModel() : this(AlviVelIoC.Resolve<IApplicationState>(), AlviVelIoC.Resolve<ILocalisedDateTimeProvider>())
        {
        }

        public FeedbackPageModel(IApplicationState state, ILocalisedDateTimeProvider localisedDateTimeProvider)
        {
            _state = state;
            _localisedDateTimeProvider = localisedDateTimeProvider;
            // The command parameter t is ignored; every invocation just closes the page.
            CancelCommand = BaseCommand.FromAction((t) =>
            {
                Cancel();
            });
        }

        public void Init(SerialIdealWeightFeedback serialIdealWeightFeedback, string dogName, WeightUnit weightUnit, bool isFemale)
        {
            // Converts the change into the display unit and drops its sign, because the direction
            // is carried by the chosen template. For example, a change that converts to -0.456
            // becomes 0.456 and then 0.46, formatted with the current culture.
            var changeAmountString = WeightHelper.RoundToTwoDecimalPlaces(Math.Abs(serialIdealWeightFeedback.WeightChange.In(weightUnit))).ToString();
            // Starts with a space so the unit can follow the number directly in the template's
            // placeholder.
            var unitString = " " + (weightUnit == WeightUnit.Kilogram ? Resources.CommonResources.UnitsKilogram : Resources.CommonResources.UnitsPound);
            var dayString = _localisedDateTimeProvider.DaysString(serialIdealWeightFeedback.NumberOfDaysForLastChange);
            switch (serialIdealWeightFeedback.FeedbackDirection)
            {
                case IdealFeedbackDirection.Towards:
                    ContentLine1 = isFemale ? Resources.DogsResources.IdealWeightChangeFactualStatementTowardsFemale : Resources.DogsResources.IdealWeightChangeFactualStatementTowardsMale;
                    // Arguments are positional: {0} is the name, {1} the amount, {2} the unit and
                    // {3} the days. Each template decides which of them it shows.
                    ContentLine1 = string.Format(ContentLine1, dogName, changeAmountString, unitString, dayString);
                    break;
                case IdealFeedbackDirection.AwayFrom:
                    ContentLine1 = isFemale ? Resources.DogsResources.IdealWeightChangeFactualStatementAwayFromFemale : Resources.DogsResources.IdealWeightChangeFactualStatementAwayFromMale;
                    ContentLine1 = string.Format(ContentLine1, dogName, changeAmountString, unitString, dayString);
                    break;
                case IdealFeedbackDirection.NoChange:
                    // More than one day selects the plural wording. A value of 1, or 0 or less,
                    // selects the OneDay variant.
                    if (serialIdealWeightFeedback.NumberOfDaysForLastChange > 1)
                    {
                        ContentLine1 = isFemale ? Resources.DogsResources.IdealWeightChangeFactualStatementNoChangeFemale : Resources.DogsResources.IdealWeightChangeFactualStatementNoChangeMale;
                    }
                    else
                    {
                        ContentLine1 = isFemale ? Resources.DogsResources.IdealWeightChangeFactualStatementNoChangeFemaleOneDay : Resources.DogsResources.IdealWeightChangeFactualStatementNoChangeMaleOneDay;
                    }
                    // Only the name and the day string are passed, so the NoChange templates may
                    // use only {0} and {1}.
                    ContentLine1 = string.Format(ContentLine1, dogName, dayString);
                    break;
                // Cancel does not stop Init. The category switch below still runs, and
                // ContentLine1 keeps whatever value it had before.
                default:
                    Cancel();
                    break;
            }

            switch (serialIdealWeightFeedback.FeedbackCategory)
            {
                case IdealFeedbackCategory.Perfect:
                    PageTitle = Resources.DogsResources.IdealWeightChangePerfectProgressTitle;
                    // Images follow the category. Perfect and GoodProgress use the happy patch;
                    // SlowProgress, Oops and NoProgress use the neutral one; Careful and Warning
                    // use the unhappy one.
                    ImageFileName = "Patch/patch_happy_large_circle.png";
                    ContentLine2 = isFemale ? Resources.DogsResources.IdealWeightChangePerfectProgressMessageFemale : Resources.DogsResources.IdealWeightChangePerfectProgressMessageMale;
                    break;
                case IdealFeedbackCategory.GoodProgress:
                    PageTitle = Resources.DogsResources.IdealWeightChangeGoodProgressTitle;
                    ImageFileName = "Patch/patch_happy_large_circle.png";
                    ContentLine2 = isFemale ? Resources.DogsResources.IdealWeightChangeGoodProgressMessageFemale : Resources.DogsResources.IdealWeightChangeGoodProgressMessageMale;
                    break;
                case IdealFeedbackCategory.SlowProgress:
                    PageTitle = Resources.DogsResources.IdealWeightChangeSlowProgressTitle;
                    ImageFileName = "Patch/patch_neutral_large_circle.png";
                    ContentLine2 = isFemale ? Resources.DogsResources.IdealWeightChangeSlowProgressMessageFemale : Resources.DogsResources.IdealWeightChangeSlowProgressMessageMale;
                    break;
                case IdealFeedbackCategory.Careful:
                    PageTitle = Resources.DogsResources.IdealWeightChangeCarefulProgressTitle;
                    ImageFileName = "Patch/patch_unhappy_large_circle.png";
                    ContentLine2 = isFemale ? Resources.DogsResources.IdealWeightChangeCarefulProgressMessageFemale : Resources.DogsResources.IdealWeightChangeCarefulProgressMessageMale;
                    break;
                case IdealFeedbackCategory.Oops:
                    PageTitle = Resources.DogsResources.IdealWeightChangeOopsProgressTitle;
                    ImageFileName = "Patch/patch_neutral_large_circle.png";
                    ContentLine2 = isFemale ? Resources.DogsResources.IdealWeightChangeOopsProgressMessageFemale : Resources.DogsResources.IdealWeightChangeOopsProgressMessageMale;
                    break;
                case IdealFeedbackCategory.Warning:
                    PageTitle = Resources.DogsResources.IdealWeightChangeWarningProgressTitle;
                    ImageFileName = "Patch/patch_unhappy_large_circle.png";
                    ContentLine2 = isFemale ? Resources.DogsResources.IdealWeightChangeWarningProgressMessageFemale : Resources.DogsResources.IdealWeightChangeWarningProgressMessageMale;
                    break;
                case IdealFeedbackCategory.NoProgress:
                    PageTitle = Resources.DogsResources.IdealWeightChangeNoProgressTitle;
                    ImageFileName = "Patch/patch_neutral_large_circle.png";
                    ContentLine2 = isFemale ? Resources.DogsResources.IdealWeightChangeNoProgressMessageFemale : Resources.DogsResources.IdealWeightChangeNoProgressMessageMale;
                    break;
                default:
                    // Clears the category-driven fields so the page shows no stale title, image or
                    // message while it closes.
                    PageTitle = "";
                    ImageFileName = "";
                    ContentLine2 = "";
                    Cancel();
                    break;
            }
        }

        /// <summary>
        /// Because this method is async void, callers cannot await it, so Init and the command
        /// continue before the pop completes. The empty catch keeps a failed pop from escaping as
        /// an exception.
        /// </summary>
        public async void Cancel()
        {
            try
            {
                await this.PopModalPageAsync();
            }
            catch
            {
            }
        }
    }
}
