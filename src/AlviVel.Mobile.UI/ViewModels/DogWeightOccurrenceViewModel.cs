using System;
using System.Globalization;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels
{
    /// <summary>
    /// One day's weight in the weight history list, with the scale centre and full-scale
    /// difference the row is drawn against.
    /// </summary>
    public class DogWeightOccurrenceViewModel : BasePageModel, IDogWeightHistoryViewModel
    {
        protected readonly TimeZoneInfo _dogTimeZoneInfo;

        public DogWeightOccurrenceViewModel(Date date, Weight weight, WeightUnit weightUnit, Weight displayCentreWeight, Weight displayFullScaleWeightDifference, TimeZoneInfo dogTimeZoneInfo)
        {
            _dogTimeZoneInfo = dogTimeZoneInfo;

            // Held as the UTC instant of local midnight in the dog's time zone; EntryDate turns it
            // back into the local date.
            Occurrence = new Occurrence<Weight>(date.UtcTimeStartOfDay(dogTimeZoneInfo), weight);
            WeightUnit = weightUnit;
            DisplayCentreWeight = displayCentreWeight;
            DisplayFullScaleWeightDifference = displayFullScaleWeightDifference;
        }

        public Occurrence<Weight> Occurrence { get; }

        public WeightUnit WeightUnit { get; }

        public Weight DisplayCentreWeight { get; }

        public Weight DisplayFullScaleWeightDifference { get; }

        public Date EntryDate => Occurrence.Time.ToLocalTime(_dogTimeZoneInfo).Date;

        public double WeightInCurrentUnit => ConvertWeightToCurrentUnit(Occurrence.Value);

        public double DisplayCentreWeightInCurrentUnit => ConvertWeightToCurrentUnit(DisplayCentreWeight);

        public double DisplayFullScaleWeightDifferenceInCurrentUnit => ConvertWeightToCurrentUnit(DisplayFullScaleWeightDifference);

        /// <summary>
        /// Day and abbreviated month in the current culture.
        /// </summary>
        public string RecordedAtDateString => EntryDate.ToString("dd MMM", CultureInfo.CurrentCulture);

        public virtual bool IsSameAs(IDogWeightHistoryViewModel other)
        {
            if (other is not DogWeightOccurrenceViewModel otherViewModel)
            {
                return false;
            }

            return Occurrence.Equals(otherViewModel.Occurrence)
                   && WeightUnit == otherViewModel.WeightUnit
                   && Equals(DisplayCentreWeight, otherViewModel.DisplayCentreWeight)
                   && DisplayFullScaleWeightDifferenceInCurrentUnit == otherViewModel.DisplayFullScaleWeightDifferenceInCurrentUnit
                   && _dogTimeZoneInfo.Equals(otherViewModel._dogTimeZoneInfo);
        }

        /// <summary>
        /// With no unit set every converted value reads 0.
        /// </summary>
        private double ConvertWeightToCurrentUnit(Weight weight)
        {
            if (WeightUnit == null || weight == null)
            {
                return 0;
            }

            return weight.In(WeightUnit);
        }
    }
}
