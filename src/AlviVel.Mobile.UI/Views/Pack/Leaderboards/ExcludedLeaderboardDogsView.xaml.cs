/*
 * A Xamarin.Forms view whose visibility follows its bound Exclusions collection: each time that
 * property changes, the view shows itself only if the new collection is non-null and holds at
 * least one item.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Mobile.Models.Pack;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Pack.Leaderboards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExcludedLeaderboardDogsView : ContentView
    {        
        public IEnumerable<DogExclusionInfo> Exclusions
        {
            get => (IEnumerable<DogExclusionInfo>) GetValue(ExclusionsProperty);
            set => SetValue(ExclusionsProperty, value);
        }

        public static BindableProperty ExclusionsProperty = BindablePropertyCreator.Create(
            (ExcludedLeaderboardDogsView self) => self.Exclusions, null, BindingMode.OneWay,
            propertyChanged: OnExclusionsPropertyChanged);

        private static void OnExclusionsPropertyChanged(BindableObject bindable, IEnumerable<DogExclusionInfo> oldExcludedDogs, IEnumerable<DogExclusionInfo> newExcludedDogs)
        {
            var segmentedLabel = (ExcludedLeaderboardDogsView) bindable;

            // Any() stops at the first element, so a lazily built sequence is enumerated at most
            // one item here. A null or empty collection hides the view.
            segmentedLabel.IsVisible = newExcludedDogs != null && newExcludedDogs.Any();
        }
        
        public ExcludedLeaderboardDogsView()
        {
            InitializeComponent();
        }
    }
}
