/*
 * Gives a XAML-compiled view a bindable Leaderboards list, stored through the Xamarin.Forms
 * bindable-property system rather than a backing field.
 */
using System.Collections.Generic;
using AlviVel.Mobile.Models.Pack;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Pack.Leaderboards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaderboardsCollectionView
    {
        public List<LeaderboardModel> Leaderboards
        {
            get => (List<LeaderboardModel>)GetValue(LeaderboardsProperty);
            set => SetValue(LeaderboardsProperty, value);
        }

        /// <summary>
        /// Built by a helper from an expression selecting Leaderboards; the wrapper above reads and
        /// writes only through this property, so bindings and code see one value.
        /// </summary>
        public static BindableProperty LeaderboardsProperty = BindablePropertyCreator.Create<LeaderboardsCollectionView, List<LeaderboardModel>>(self => self.Leaderboards);

        public LeaderboardsCollectionView()
        {
            // Loads the compiled XAML layout; it must run before any element of the view is used.
            InitializeComponent();
        }
    }
}
