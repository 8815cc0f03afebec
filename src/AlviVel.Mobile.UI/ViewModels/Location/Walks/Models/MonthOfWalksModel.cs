/*
 * Holds one month in a dog's walk list. The dog id, label and date are fixed at construction.
 * Walks is Nothing until the month's walks are loaded, and it raises change notification when
 * assigned.
 */
using System;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Collections;

namespace AlviVel.Mobile.UI.ViewModels.Location.Walks.Models
{
    public class MonthOfWalksModel : PropertyChangedNotifier
    {
        public MonthOfWalksModel(Guid dogId, string monthDisplayText, Date date, Maybe<System.Collections.Generic.List<WalkListItemModel>> walks)
        {
            DogId = dogId;
            MonthDisplayText = monthDisplayText;
            Date = date;
            Walks = walks;
        }

        
        public Guid DogId { get; }
        public string MonthDisplayText { get; }
        public Date Date { get; }
        
        /// <summary>
        /// MonthOfWalksViewModel treats Something here as already loaded and only fetches walks
        /// while this is Nothing.
        /// </summary>
        public Maybe<System.Collections.Generic.List<WalkListItemModel>> Walks
        {
            get => GetField<Maybe<System.Collections.Generic.List<WalkListItemModel>>>();
            set => SetField(value);
        }
    }
}
