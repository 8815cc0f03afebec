/*
 * A Xamarin.Forms stack layout that holds a bindable list of tier view models and hands back only
 * tiers with a positive target.
 */
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.ViewModels;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.DogPoints
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TierListView : StackLayout
    {
        public static readonly BindableProperty TiersProperty = BindablePropertyCreator.Create<TierListView, List<TierViewModel>>(self => self.Tiers, null, BindingMode.OneWay);

        public List<TierViewModel> Tiers
        {
            // Builds a new filtered list on each read, so a tier with TargetValue 0 is dropped,
            // and null stays null; the stored value is unfiltered.
            get => ( (List<TierViewModel>) GetValue( TiersProperty ) )?.Where( model => model.TargetValue > 0 ).ToList();
            set => SetValue( TiersProperty, value );
        }

        public TierListView()
        {
            this.InitializeComponent();
        }
    }
}
