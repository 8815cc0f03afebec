/*
 * Turns a dog's weight series into a newest-first list of per-day weight cells with year header
 * rows, for display against a scale. Every public mutator replaces one piece of state (dog, unit
 * or series) and then calls UpdateCurrentExtendedDogWeightSeries. That method first recomputes the
 * scale values (mean, centre, full-scale difference), because the cells it then builds copy those
 * values in. It builds one cell per day from the last weight of each day in the dog's time zone
 * and adds year headers. It then merges the result into the existing observable collection in
 * place, changing only rows that differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Collections;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Collections;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Mobile.Utilities;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.ViewModels
{
    public class DogWeightSeriesViewModel : BasePageModel
    {
        /// <summary>
        /// Fraction of the centre weight used as the full-scale difference, e.g. a 20 kg centre
        /// gives a 5 kg full-scale difference.
        /// </summary>
        const double WeightHistoryOccurrenceScalingPercentage = 0.25 ;

        Dog _dog;
        TimeZoneInfo _dogTimeZoneInfo;
        WeightUnit _weightUnit;
        ITimeZoneProvider _timeZoneProvider;
        ITimeNow _timeNow;

        public DogWeightSeriesViewModel(Dog dog,
                                        WeightSeries weightSeries,
                                        WeightUnit weightUnit,
                                        ITimeZoneProvider timeZoneProvider,
                                        ITimeNow timeNow)
        {
            _dog = dog;
            _timeZoneProvider = timeZoneProvider;
            // The dog's time zone decides which calendar day each weight falls in and which year a
            // header belongs to; UpdateDog rebuilds it because the dog's settings may name a
            // different zone.
            _dogTimeZoneInfo = _timeZoneProvider.CreateTimeZoneInfo(_dog.Settings.TimeZoneName.Value);
            _weightUnit = weightUnit;
            WeightSeries = weightSeries;
            _timeNow = timeNow;

            // The collection must exist before the first update, because the merge reads and edits
            // it rather than replacing it.
            CurrentWeightHistoryList = new FastObservableCollection<IDogWeightHistoryViewModel>();
            UpdateCurrentExtendedDogWeightSeries();
        }

        public Weight MeanWeight { get; private set; }
        public WeightSeries WeightSeries { get; private set; }
        public Weight DisplayCentreWeight { get; private set; }
        public Weight DisplayFullScaleWeightDifference { get; private set; }

        public FastObservableCollection<IDogWeightHistoryViewModel> CurrentWeightHistoryList
        {
            get => GetField<FastObservableCollection<IDogWeightHistoryViewModel>>();
            set => SetField(value);
        }

        public void UpdateDog(Dog dog)
        {
            _dog = dog;
            _dogTimeZoneInfo    = _timeZoneProvider.CreateTimeZoneInfo(_dog.Settings.TimeZoneName.Value);
            UpdateCurrentExtendedDogWeightSeries();
        }

        public void UpdateWeightUnit(WeightUnit weightUnit)
        {
            _weightUnit = weightUnit;
            UpdateCurrentExtendedDogWeightSeries();
        }

        public void Clear()
        {
            // An empty series makes the mean 0 and makes the merge clear the whole list.
            UpdateWeightSeries(new WeightSeries(new TimeSeries<Weight, Occurrence<Weight>>()));
        }

        public void UpdateWeightSeries(WeightSeries weightSeries)
        {
            WeightSeries = weightSeries;
            
            UpdateCurrentExtendedDogWeightSeries();
        }

        public void AddWeightOccurrence(Occurrence<Weight> weightOccurrence)
        {
            // The series is rebuilt as a new instance from the AddEntry result, and the list is
            // recomputed from it.
            WeightSeries = new WeightSeries(new TimeSeries<Weight, Occurrence<Weight>>(WeightSeries.AddEntry(weightOccurrence)));
            
            UpdateCurrentExtendedDogWeightSeries();
        }

        public void RemoveWeightOccurrence(IEnumerable<Occurrence<Weight>> weightOccurrencesToRemove)
        {
            // Occurrences are removed by equality; ones that are not in the series have no effect.
            WeightSeries = new WeightSeries(new TimeSeries<Weight, Occurrence<Weight>>(WeightSeries.Except(weightOccurrencesToRemove)));
            
            UpdateCurrentExtendedDogWeightSeries();
        }

        /// <summary>
        /// The merge walks the existing list from its last index towards 0 while the enumerator
        /// moves forward through the new sequence, so the list holds that sequence reversed, latest
        /// first. New items dated before the current row are inserted after it, a row with an equal
        /// date is kept when IsSameAs holds and replaced otherwise, and a row with no equal date is
        /// removed. Example: list [D3, D1] and new D1, D2, D3: D1 matches, D2 is inserted at index
        /// 1, D3 matches, giving [D3, D2, D1]. Items still left at the end are newer than every row
        /// and go in at index 0.
        /// </summary>
        void UpdateCurrentExtendedDogWeightSeries()
        {
            UpdateWeightScale();

            var weightDaySeries = WeightSeries.LastWeightInEachDay(_dogTimeZoneInfo);
            var weightHistoryCells = CreateHistoryElement(weightDaySeries);

            using (var enumerator = AddYearHeaders(weightHistoryCells).GetEnumerator())
            {
                // With no new items at all, the whole list is cleared and nothing is merged.
                if (!enumerator.MoveNext())
                {
                    CurrentWeightHistoryList.Clear();
                    return;
                }

                for (int i = CurrentWeightHistoryList.Count - 1; i >= 0; i--)
                {
                    var element = CurrentWeightHistoryList[i];

                    // Current becomes null once the list enumerator has passed its last item,
                    // which is what stops this loop and the ones below.
                    while (enumerator.Current != null && (enumerator.Current.EntryDate < element.EntryDate))
                    {
                        CurrentWeightHistoryList.Insert(i + 1, enumerator.Current);
                        enumerator.MoveNext();
                    }

                    if(enumerator.Current != null && (enumerator.Current.EntryDate == element.EntryDate))
                    {
                        if (!enumerator.Current.IsSameAs(element))
                        {
                            CurrentWeightHistoryList[i] = enumerator.Current;
                        }
                        enumerator.MoveNext();

                    }
                    else
                    {
                        CurrentWeightHistoryList.RemoveAt(i);
                    }
                }

                while (enumerator.Current != null)
                {
                    CurrentWeightHistoryList.Insert(0, enumerator.Current);
                    enumerator.MoveNext();
                }
            }
        }

        void UpdateWeightScale()
        {
            var weightSeries = WeightSeries;
            // The mean is taken over the last weight of each day, in kilograms, not over every
            // entry; an empty series gives 0.
            var meanAboveWeightInKilogram = weightSeries.Any()
                                                    ? weightSeries.LastWeightInEachDay(_dogTimeZoneInfo).Average(weightOccurrence => weightOccurrence.Value.In(WeightUnit.Kilogram))
                                                    : 0d;

            MeanWeight = Weight.From(WeightUnit.Kilogram, meanAboveWeightInKilogram);

            // The scale centres on the ideal weight when the dog has one, otherwise on the mean,
            // and the full-scale difference is always 25% of that centre.
            DisplayCentreWeight = _dog.IdealWeight.HasValue
                                    ? _dog.IdealWeight.Value.Weight
                                    : MeanWeight;

            DisplayFullScaleWeightDifference = Weight.From(WeightUnit.Kilogram, DisplayCentreWeight.In(WeightUnit.Kilogram) * WeightHistoryOccurrenceScalingPercentage);
            
            // Change notifications are raised only after all three values are set, so bindings
            // never see a mix of old and new scale values.
            OnPropertyChanged(nameof(MeanWeight));
            OnPropertyChanged(nameof(DisplayCentreWeight));
            OnPropertyChanged(nameof(DisplayFullScaleWeightDifference));
        }

        IEnumerable<IDogWeightHistoryViewModel> CreateHistoryElement(ISeries<Date, Weight> weightDaySeries)
        {
            // Holds the previous day's entry so that each day's feedback can compare it with the
            // day before.
            var lastWeight = null as Common.Interfaces.Support.IEntry<Date, Weight>;
            var resultSeries = new List<IDogWeightHistoryViewModel>();

            foreach (var item in weightDaySeries)
            {
                if (_dog.IdealWeight.HasValue)
                {
                    var weight = item.Value;
                    var date = item.Key;
                    var idealWeight = _dog.IdealWeight.Value;

                    // The first day has no earlier weight, so it gets feedback against the ideal
                    // weight alone; every later day gets serial feedback comparing it with the
                    // previous day.
                    var feedback = _dog.IdealWeight.HasValue && lastWeight != null
                                        ? (IdealWeightFeedback)new SerialIdealWeightFeedback(weight, item.Key, lastWeight.Value, lastWeight.Key, idealWeight)
                                        : new FirstIdealWeightFeedback(weight, idealWeight);
                    var weightWithIdealFeedback = new Common.Decorator.WeightDecoratedWithIdealFeedback(weight, feedback);
                    resultSeries.Add(new DogWeightWithIdealFeedbackOccurrenceViewModel(date,
                                                                                       weightWithIdealFeedback,
                                                                                       _weightUnit,
                                                                                       DisplayCentreWeight,
                                                                                       DisplayFullScaleWeightDifference,
                                                                                       _dogTimeZoneInfo,
                                                                                       _timeNow));
                }
                else
                {
                    // Without an ideal weight, the centre equals MeanWeight, so these cells use
                    // the same centre as the scale.
                    resultSeries.Add(new DogWeightOccurrenceViewModel(item.Key,
                                                                      item.Value,
                                                                      _weightUnit,
                                                                      MeanWeight,
                                                                      DisplayFullScaleWeightDifference,
                                                                      _dogTimeZoneInfo,
                                                                      _timeNow));
                }

                // Updated in both branches, so the previous entry is always the day just before,
                // whichever cell type was built.
                lastWeight = item;
            }

            return resultSeries;
        }

        IEnumerable<IDogWeightHistoryViewModel> AddYearHeaders(IEnumerable<IDogWeightHistoryViewModel> weightHistoryCells)
        {
            // A header goes in only when the year changes, dated at the start of the year just
            // finished. For entries in 2022 then 2023 the sequence is 2022 cells, a 1 Jan 2022
            // header, then 2023 cells. The latest year therefore never gets a header.
            Date lastYear = null;
            var resultSeries = new List<IDogWeightHistoryViewModel>();

            foreach (var weightHistoryCell in weightHistoryCells)
            {
                if(lastYear != null && lastYear.Year != weightHistoryCell.EntryDate.Year)
                {
                    resultSeries.Add(new DogWeightYearViewModel(lastYear.StartOfYear(), _dogTimeZoneInfo));
                }

                resultSeries.Add(weightHistoryCell);
                lastYear = weightHistoryCell.EntryDate;
            }

            return resultSeries;
        }
    }

    /// <summary>
    /// A day cell that also carries ideal-weight feedback. Its occurrence is stamped at UTC start
    /// of that day in the dog's zone, and it sets up the feedback icon when built.
    /// </summary>
    public class DogWeightWithIdealFeedbackOccurrenceViewModel : DogWeightOccurrenceViewModel
    {
        public DogWeightWithIdealFeedbackOccurrenceViewModel(Date date,
                                                             Common.Decorator.WeightDecoratedWithIdealFeedback weight,
                                                             WeightUnit weightUnit,
                                                             Weight displayCentreWeight,
                                                             Weight displayFullScaleWeightDifference,
                                                             TimeZoneInfo dogTimeZoneInfo,
                                                             ITimeNow timeNow)
            :base(date,
                weight,
                weightUnit,
                displayCentreWeight,
                displayFullScaleWeightDifference,
                dogTimeZoneInfo,
                timeNow)
        {
            OccurrenceWithIdealFeedback = new Occurrence<Common.Decorator.WeightDecoratedWithIdealFeedback>(date.UtcTimeStartOfDay(dogTimeZoneInfo), weight);
            
            InitFeedbackButton();
        }

        public Occurrence<Common.Decorator.WeightDecoratedWithIdealFeedback> OccurrenceWithIdealFeedback { get; }

        /// <summary>
        /// The merge uses this to decide whether to keep a row or replace it. Feedback is compared
        /// only when both sides have serial feedback. Otherwise the occurrence, unit, centre,
        /// full-scale value in the current unit and time zone must all match. Any other cell type
        /// is never the same.
        /// </summary>
        public override bool IsSameAs(IDogWeightHistoryViewModel other)
        {
            if(other is DogWeightWithIdealFeedbackOccurrenceViewModel otherTyped)
            {
                var foundFeedbackIsSame = true;

                if (OccurrenceWithIdealFeedback.Value.Feedback is SerialIdealWeightFeedback selfAsSerial &&
                    otherTyped.OccurrenceWithIdealFeedback.Value.Feedback is SerialIdealWeightFeedback otherAsSerial)
                {
                    foundFeedbackIsSame = selfAsSerial.Equals(otherAsSerial);
                }

                return    foundFeedbackIsSame
                       && OccurrenceWithIdealFeedback.Equals(otherTyped.OccurrenceWithIdealFeedback)
                       && WeightUnit == otherTyped.WeightUnit
                       && object.Equals(DisplayCentreWeight, otherTyped.DisplayCentreWeight)
                       && DisplayFullScaleWeightDifferenceInCurrentUnit == otherTyped.DisplayFullScaleWeightDifferenceInCurrentUnit
                       && _dogTimeZoneInfo.Equals(otherTyped._dogTimeZoneInfo);   
            }

            return false;
        }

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

        protected void InitFeedbackButton()
        {
            // The icon starts hidden; first-day feedback leaves it hidden and leaves the image
            // file name unset.
            FeedbackIconVisible = false;

            if (OccurrenceWithIdealFeedback.Value.Feedback is SerialIdealWeightFeedback serialIdealWeightFeedback)
            {
                FeedbackImageFileName = WeightHelper.GetPatchImageForIdealFeedbackCategory(serialIdealWeightFeedback.FeedbackCategory);
                // Shown only when the category maps to a nonblank image file name.
                FeedbackIconVisible = !string.IsNullOrWhiteSpace(FeedbackImageFileName);
            }
        }
    }

    /// <summary>
    /// Header row for a year in the weight history list; it takes part in the same date-ordered
    /// merge as the weight cells.
    /// </summary>
    public class DogWeightYearViewModel : BasePageModel, IDogWeightHistoryViewModel
    {
        readonly ITimeNow _timeNow;
        readonly TimeZoneInfo _dogTimeZoneInfo;

        /// <summary>
        /// Gets the clock from the IoC container, so the container must be set up before a header
        /// is created this way.
        /// </summary>
        public DogWeightYearViewModel(Date entryDate, TimeZoneInfo dogTimeZoneInfo)
            :this(entryDate, dogTimeZoneInfo, IoC.AlviVelIoC.Resolve<ITimeNow>())
        {
        }

        public DogWeightYearViewModel(Date entryDate, TimeZoneInfo dogTimeZoneInfo, ITimeNow timeNow)
        {
            EntryDate = entryDate;
            _timeNow = timeNow;
            _dogTimeZoneInfo = dogTimeZoneInfo;
        }

        public Date EntryDate { get; }

        /// <summary>
        /// Shows the "last year" label only when the header's year is exactly one before the
        /// current year in the dog's zone, e.g. a 2023 header while it is 2024 there.
        /// </summary>
        public string LastYearText =>    _timeNow.DateNow(_dogTimeZoneInfo).Year - 1 == EntryDate.Year
                                      ? "(" + CommonResources.DateLastYear + ")"
                                      : string.Empty;

        public bool IsSameAs(IDogWeightHistoryViewModel other)
        {
            if (other is DogWeightYearViewModel typedOther)
            {
                // Headers match on date and time zone only, because their text is worked out from
                // the clock when it is read.
                return EntryDate == typedOther.EntryDate
                       && _dogTimeZoneInfo.Equals(typedOther._dogTimeZoneInfo);
            }

            return false;
        }
    }
}
