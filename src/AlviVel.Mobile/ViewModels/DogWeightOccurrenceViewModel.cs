/*
 * Represents one recorded dog weight as a chart point. The entry date is stored as the UTC start
 * of that day in the dog's time zone. The weight, the display centre and the full-scale difference
 * are shown in the chosen unit. IsSameAs compares two entries by value, and RaiseAllChange sends
 * change notifications for every property to bindings.
 */
using System;
using System.Globalization;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.ViewModels
{
    public class DogWeightOccurrenceViewModel : BasePageModel, IDogWeightHistoryViewModel
    {
        private readonly ITimeNow _timeNow;
        protected readonly TimeZoneInfo _dogTimeZoneInfo;

        public DogWeightOccurrenceViewModel(Date date, Weight weight, WeightUnit weightUnit, Weight displayCentreWeight, Weight displayFullScaleWeightDifference, TimeZoneInfo dogTimeZoneInfo, ITimeNow timeNow)
        {
            _dogTimeZoneInfo = dogTimeZoneInfo;

            _timeNow = timeNow;

            // Stores the day as the UTC instant of local midnight in the dog's time zone;
            // EntryDate converts it back in the same zone to recover the date.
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
        /// Day and abbreviated month in the current culture, for example "05 Mar".
        /// </summary>
        public string RecordedAtDateString => EntryDate.ToString("dd MMM", CultureInfo.CurrentCulture);

        /// <summary>
        /// We want to raise this from time to time since the 'RecordedAt' time will change as time passes.
        /// </summary>
        public void RaiseAllChange() => NotifyAllPropertiesChanged();

        // Strictly speaking, this would be better placed on the domain head as a new interface IDogHistoryViewModel.
        // However, for speed of development, I am putting it here. Clean coders would want to refactor this.
        public virtual bool IsSameAs(IDogWeightHistoryViewModel other)
        {
            // Null or any other IDogWeightHistoryViewModel type compares unequal.
            if (other is not DogWeightOccurrenceViewModel otherViewModel)
            {
                return false;
            }

            // The full-scale difference is compared after conversion to the current unit, while
            // the centre weight is compared as stored.
            return Occurrence.Equals(otherViewModel.Occurrence)
                   && WeightUnit == otherViewModel.WeightUnit
                   && Equals(DisplayCentreWeight, otherViewModel.DisplayCentreWeight)
                   && DisplayFullScaleWeightDifferenceInCurrentUnit == otherViewModel.DisplayFullScaleWeightDifferenceInCurrentUnit
                   && _dogTimeZoneInfo.Equals(otherViewModel._dogTimeZoneInfo);
        }

        private double ConvertWeightToCurrentUnit(Weight weight)
        {
            // With no unit set, every converted value reads 0.
            if (WeightUnit == null)
            {
                return 0;
            }

            return weight.In(WeightUnit);
        }
    }
}
