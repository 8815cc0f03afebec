/*
 * A weight-history row for one day that also carries the weight's feedback against the dog's ideal
 * weight. The constructor passes everything to the base row. It then wraps the weight in an
 * occurrence stamped at the start of that day in the dog's time zone, and derives the feedback
 * icon from it. IsSameAs compares two such rows field by field. The feedback counts in that
 * comparison only when both sides hold serial feedback.
 */
using System;
using AlviVel.Common.Decorator;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Utilities.Utilities;

namespace AlviVel.Mobile.UI.ViewModels
{
    /// <summary>
    /// A day's weight for a dog with an ideal weight, carrying the feedback against that ideal.
    /// </summary>
    public class DogWeightWithIdealFeedbackOccurrenceViewModel : DogWeightOccurrenceViewModel
    {
        public DogWeightWithIdealFeedbackOccurrenceViewModel(Date date, WeightDecoratedWithIdealFeedback weight, WeightUnit weightUnit, Weight displayCentreWeight, Weight displayFullScaleWeightDifference, TimeZoneInfo dogTimeZoneInfo)
            : base(date, weight, weightUnit, displayCentreWeight, displayFullScaleWeightDifference, dogTimeZoneInfo)
        {
            // Stamped with the UTC instant at which the date begins in the dog's time zone, so the
            // same date and zone give the same occurrence time.
            OccurrenceWithIdealFeedback = new Occurrence<WeightDecoratedWithIdealFeedback>(date.UtcTimeStartOfDay(dogTimeZoneInfo), weight);

            // Must run after the occurrence is set, because it reads the feedback from it.
            InitFeedbackButton();
        }

        public Occurrence<WeightDecoratedWithIdealFeedback> OccurrenceWithIdealFeedback { get; }

        public bool FeedbackIconVisible
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public string FeedbackImageFileName
        {
            get => GetField<string>();
            set => SetField(value);
        }

        /// <summary>
        /// Two serial feedbacks are compared directly; any other pair of feedbacks counts as equal
        /// and is left to the remaining checks.
        /// </summary>
        public override bool IsSameAs(IDogWeightHistoryViewModel other)
        {
            // Year headings and any other row type never match this row.
            if (other is not DogWeightWithIdealFeedbackOccurrenceViewModel otherTyped)
            {
                return false;
            }

            // Stays true when either side lacks serial feedback, so the feedback alone cannot make
            // the rows differ.
            var feedbackIsSame = true;
            if (OccurrenceWithIdealFeedback.Value.Feedback is SerialIdealWeightFeedback selfAsSerial &&
                otherTyped.OccurrenceWithIdealFeedback.Value.Feedback is SerialIdealWeightFeedback otherAsSerial)
            {
                feedbackIsSame = selfAsSerial.Equals(otherAsSerial);
            }

            return feedbackIsSame
                   && OccurrenceWithIdealFeedback.Equals(otherTyped.OccurrenceWithIdealFeedback)
                   && WeightUnit == otherTyped.WeightUnit
                   && Equals(DisplayCentreWeight, otherTyped.DisplayCentreWeight)
                   && DisplayFullScaleWeightDifferenceInCurrentUnit == otherTyped.DisplayFullScaleWeightDifferenceInCurrentUnit
                   && _dogTimeZoneInfo.Equals(otherTyped._dogTimeZoneInfo);
        }

        /// <summary>
        /// The icon shows only for serial feedback whose category maps to a non-blank image.
        /// </summary>
        private void InitFeedbackButton()
        {
            // Cleared first so that non-serial feedback leaves the icon hidden; in that case the
            // image name is never assigned.
            FeedbackIconVisible = false;

            if (OccurrenceWithIdealFeedback.Value.Feedback is SerialIdealWeightFeedback serialIdealWeightFeedback)
            {
                FeedbackImageFileName = WeightHelper.GetPatchImageForIdealFeedbackCategory(serialIdealWeightFeedback.FeedbackCategory);
                // A category whose image name comes back null or blank keeps the icon hidden.
                FeedbackIconVisible = !string.IsNullOrWhiteSpace(FeedbackImageFileName);
            }
        }
    }
}
