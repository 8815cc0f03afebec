/*
 * Xamarin.Forms content view whose constructor only builds its declared layout via
 * InitializeComponent.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Food.MainTab
{
    public partial class RecommendedRecipePanelView : ContentView
    {
        public RecommendedRecipePanelView()
        {
            InitializeComponent();
        }
	}
}
