/*
 * Display data for one walk in a month's list. It is fixed at construction, except for a Loading
 * flag whose changes go through SetField on its backing field.
 */
using Nito.AsyncEx;
using AlviVel.Common.Time;
using AlviVel.Xamvvm.Core;
using AlviVel.Mobile.UI.Views.Library;
using Xamarin.CommunityToolkit.ObjectModel;

namespace AlviVel.Mobile.UI.ViewModels.Location.Walks.Models
{
    public class WalkListItemModel : BaseNotifyPropertyChanged
    {
        private bool _loading;
        
        public WalkListItemModel(UtcTime startedAt, string placeName, string walkText)
        {
            StartedAt = startedAt;
            PlaceName = placeName;
            WalkText = walkText;
        }

        public UtcTime StartedAt { get; }

        public string WalkText { get; }

        public string PlaceName { get; }

        /// <summary>
        /// This is the only property that can change after construction. It is stored in _loading.
        /// </summary>
        public bool Loading
        {
            get => _loading;
            set => SetField(ref _loading, value);
        }
    }
}
