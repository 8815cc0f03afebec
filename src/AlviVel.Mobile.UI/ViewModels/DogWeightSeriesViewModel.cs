using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Collections;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Interfaces.Support;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using Dog = AlviVel.Common.Domain.Dog;

namespace AlviVel.Mobile.UI.ViewModels
{
    /// <summary>
    /// A dog's weight history as one list of day rows and year headings, newest first. Every
    /// change to the dog, unit or series rebuilds the rows and patches them into the same list on
    /// the main thread, so unchanged rows keep their instances.
    /// </summary>
    public class DogWeightSeriesViewModel : BasePageModel
    {
        /// <summary>
        /// The full-scale difference is a quarter of the centre weight: a 20 kg centre spans 5 kg
        /// either side.
        /// </summary>
        private const double WeightHistoryOccurrenceScalingPercentage = 0.25;

        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly ITimeNow _timeNow;
        private readonly IMainThreadInvoker _mainThreadInvoker;
        private Dog _dog;
        private TimeZoneInfo _dogTimeZoneInfo;
        private WeightUnit _weightUnit;

        public DogWeightSeriesViewModel(Dog dog, WeightSeries weightSeries, WeightUnit currentWeightUnit, ITimeZoneProvider timeZoneProvider, ITimeNow timeNow, IMainThreadInvoker mainThreadInvoker)
        {
            _dog = dog;
            _timeZoneProvider = timeZoneProvider;
            _dogTimeZoneInfo = _timeZoneProvider.CreateTimeZoneInfo(_dog.Settings.TimeZoneName.Value);
            _weightUnit = currentWeightUnit;
            _timeNow = timeNow;
            _mainThreadInvoker = mainThreadInvoker;
            WeightSeries = weightSeries;

            // Nothing is bound to the list yet, so the first rows are filled in here directly.
            CurrentWeightHistoryList = new FastObservableCollection<IDogWeightHistoryViewModel>();
            MergeIntoCurrentList(BuildRows());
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
            _dogTimeZoneInfo = _timeZoneProvider.CreateTimeZoneInfo(_dog.Settings.TimeZoneName.Value);

            var rows = BuildRows();
            _mainThreadInvoker.BeginInvokeOnMainThread(() => MergeIntoCurrentList(rows));
        }

        public void UpdateWeightUnit(WeightUnit weightUnit)
        {
            _weightUnit = weightUnit;

            var rows = BuildRows();
            _mainThreadInvoker.BeginInvokeOnMainThread(() => MergeIntoCurrentList(rows));
        }

        /// <summary>
        /// Swaps in an empty series: the mean drops to zero and the list empties.
        /// </summary>
        public Task Clear() => UpdateWeightSeries(new WeightSeries());

        public Task UpdateWeightSeries(WeightSeries weightSeries)
        {
            WeightSeries = weightSeries;

            return UpdateCurrentList();
        }

        /// <summary>
        /// The series is replaced, not changed in place, so WeightSeries always holds a fresh one.
        /// </summary>
        public Task AddWeightOccurrence(Occurrence<Weight> weightOccurrence)
        {
            WeightSeries = new WeightSeries(WeightSeries.AddEntry(weightOccurrence));

            return UpdateCurrentList();
        }

        public Task DeleteWeightOccurrence(List<Occurrence<Weight>> weightOccurrencesToRemove)
        {
            WeightSeries = new WeightSeries(WeightSeries.Except(weightOccurrencesToRemove));

            return UpdateCurrentList();
        }

        private Task UpdateCurrentList()
        {
            var rows = BuildRows();
            return _mainThreadInvoker.InvokeOnMainThreadAsync(() => MergeIntoCurrentList(rows));
        }

        /// <summary>
        /// The scale comes first, because every row copies the centre and full-scale weights.
        /// Rows are oldest first.
        /// </summary>
        private List<IDogWeightHistoryViewModel> BuildRows()
        {
            UpdateWeightScale();

            return AddYearHeaders(CreateHistoryElements(WeightSeries.LastWeightInEachDay(_dogTimeZoneInfo)));
        }

        /// <summary>
        /// Walks the new rows oldest first and the list from its end (its oldest row): new older
        /// rows go in after the current one, a row with the same date is replaced only when its
        /// content differs, and a date no longer present is removed. Rows newer than all are put
        /// at the top.
        /// </summary>
        private void MergeIntoCurrentList(List<IDogWeightHistoryViewModel> rows)
        {
            if (!rows.Any())
            {
                CurrentWeightHistoryList.Clear();
                return;
            }

            var next = 0;
            for (var i = CurrentWeightHistoryList.Count - 1; i >= 0; i--)
            {
                var element = CurrentWeightHistoryList[i];

                while (next < rows.Count && rows[next].EntryDate < element.EntryDate)
                {
                    CurrentWeightHistoryList.Insert(i + 1, rows[next]);
                    next++;
                }

                if (next < rows.Count && rows[next].EntryDate == element.EntryDate)
                {
                    if (!rows[next].IsSameAs(element))
                    {
                        CurrentWeightHistoryList[i] = rows[next];
                    }

                    next++;
                }
                else
                {
                    CurrentWeightHistoryList.RemoveAt(i);
                }
            }

            for (; next < rows.Count; next++)
            {
                CurrentWeightHistoryList.Insert(0, rows[next]);
            }
        }

        /// <summary>
        /// The mean is over the last weight of each day in kilograms (0 kg for an empty series);
        /// an ideal weight, when set, is the display centre instead of the mean.
        /// </summary>
        private void UpdateWeightScale()
        {
            var meanInKilogram = WeightSeries.Any()
                ? WeightSeries.LastWeightInEachDay(_dogTimeZoneInfo).Average(entry => entry.Value.In(WeightUnit.Kilogram))
                : 0d;

            MeanWeight = Weight.From(WeightUnit.Kilogram, meanInKilogram);

            DisplayCentreWeight = _dog.IdealWeight.HasValue
                ? _dog.IdealWeight.Value.Weight
                : MeanWeight;

            DisplayFullScaleWeightDifference = Weight.From(WeightUnit.Kilogram, DisplayCentreWeight.In(WeightUnit.Kilogram) * WeightHistoryOccurrenceScalingPercentage);

            OnPropertyChanged(nameof(MeanWeight));
            OnPropertyChanged(nameof(DisplayCentreWeight));
            OnPropertyChanged(nameof(DisplayFullScaleWeightDifference));
        }

        /// <summary>
        /// With an ideal weight each day carries feedback: the first day against the ideal only,
        /// later days also against the day before. Without one, rows centre on the mean.
        /// </summary>
        private IEnumerable<IDogWeightHistoryViewModel> CreateHistoryElements(DaySeries<Weight> weightDaySeries)
        {
            IEntry<Date, Weight> lastWeight = null;
            var rows = new List<IDogWeightHistoryViewModel>();

            foreach (var item in weightDaySeries)
            {
                if (_dog.IdealWeight.HasValue)
                {
                    var idealWeight = _dog.IdealWeight.Value;
                    var feedback = lastWeight != null
                        ? (IdealWeightFeedback)new SerialIdealWeightFeedback(item.Value, item.Key, lastWeight.Value, lastWeight.Key, idealWeight)
                        : new FirstIdealWeightFeedback(item.Value, idealWeight);

                    rows.Add(new DogWeightWithIdealFeedbackOccurrenceViewModel(item.Key,
                        new Common.Decorator.WeightDecoratedWithIdealFeedback(item.Value, feedback),
                        _weightUnit,
                        DisplayCentreWeight,
                        DisplayFullScaleWeightDifference,
                        _dogTimeZoneInfo));
                }
                else
                {
                    rows.Add(new DogWeightOccurrenceViewModel(item.Key,
                        item.Value,
                        _weightUnit,
                        MeanWeight,
                        DisplayFullScaleWeightDifference,
                        _dogTimeZoneInfo));
                }

                lastWeight = item;
            }

            return rows;
        }

        /// <summary>
        /// When the year changes, a heading for the earlier year is added after that year's last
        /// row, so it sits above that year's rows once the list runs newest first. The newest
        /// year has no heading.
        /// </summary>
        private List<IDogWeightHistoryViewModel> AddYearHeaders(IEnumerable<IDogWeightHistoryViewModel> rows)
        {
            Date lastDate = null;
            var result = new List<IDogWeightHistoryViewModel>();

            foreach (var row in rows)
            {
                if (lastDate != null && lastDate.Year != row.EntryDate.Year)
                {
                    result.Add(new DogWeightYearViewModel(lastDate.StartOfYear(), _dogTimeZoneInfo, _timeNow));
                }

                result.Add(row);
                lastDate = row.EntryDate;
            }

            return result;
        }
    }
}
