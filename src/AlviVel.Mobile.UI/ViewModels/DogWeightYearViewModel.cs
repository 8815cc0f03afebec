using System;
using AlviVel.Common.Time;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels
{
    /// <summary>
    /// The year heading between two years' rows in the weight history list.
    /// </summary>
    public class DogWeightYearViewModel : BasePageModel, IDogWeightHistoryViewModel
    {
        private readonly ITimeNow _timeNow;
        private readonly TimeZoneInfo _dogTimeZoneInfo;

        public DogWeightYearViewModel(Date entryDate, TimeZoneInfo dogTimeZoneInfo, ITimeNow timeNow)
        {
            EntryDate = entryDate;
            _dogTimeZoneInfo = dogTimeZoneInfo;
            _timeNow = timeNow;
        }

        public Date EntryDate { get; }

        /// <summary>
        /// Shown only for the year before the current one in the dog's time zone.
        /// </summary>
        public string LastYearText => _timeNow.DateNow(_dogTimeZoneInfo).Year - 1 == EntryDate.Year
            ? "(" + DogsResources.IdealWeightOccurrenceLastYear + ")"
            : string.Empty;

        public bool IsSameAs(IDogWeightHistoryViewModel other) =>
            other is DogWeightYearViewModel typedOther
            && EntryDate == typedOther.EntryDate
            && _dogTimeZoneInfo.Equals(typedOther._dogTimeZoneInfo);
    }
}
