/*
 * Hosts the pack statistics page, with its layout built from XAML, and forwards the gesture
 * layout's up, down and panning events to an IGestureParentProxy taken from the static service
 * provider.
 */
using AlviVel.Mobile.UI.PageModels.Pack.Statistics;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Layout;
using AlviVel.Mobile.UI.Views.Pack.Statistics.NewestDogs;
using AlviVel.Mobile.UI.Views.Pack.Statistics.PopularBreeds;
using AlviVel.Mobile.UI.Views.Pack.Statistics.PopularNames;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Pack.Statistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatisticsPage : AlviVelBasePage<StatisticsPageModel>
    {
        private readonly IGestureParentProxy _gestureParentProxy;

        public StatisticsPage()
        {
            InitializeComponent();
            
            _gestureParentProxy = DependencyInjection.StaticServiceProvider.GetRequiredService<IGestureParentProxy>();

            // GestureLayout is created by InitializeComponent, so these subscriptions must follow
            // that call or GestureLayout would still be null.
            GestureLayout.Up += _gestureParentProxy.Up;
            GestureLayout.Down += _gestureParentProxy.Down;
            GestureLayout.Panning += _gestureParentProxy.Panning;
        }
    }
}
