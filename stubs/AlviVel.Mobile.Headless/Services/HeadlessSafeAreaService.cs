// Stands in for the Android head's SafeAreaService (AlviVel.Mobile.Droid): no insets, so heights and paddings are returned as given.
using AlviVel.Mobile.UI.Services.UI.SafeArea;
using Xamarin.Forms;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessSafeAreaService : ISafeAreaService
    {
        public double GetHeightIncludingSafeArea(double currentHeight, SafeAreaSideTypeFlags sideTypeFlags, bool useLegacyTopPadding = true)
            => currentHeight;

        public (Thickness original, Thickness updated) GetThicknessIncludingSafeArea(Thickness originalPadding, SafeAreaSideTypeFlags sideTypeFlags, SafeAreaPaddingSource paddingSource)
            => (originalPadding, originalPadding);
    }
}
