/*
 * Adjusts heights and paddings for device safe areas on the sides chosen by flags. The thickness
 * call returns the original and the updated padding as a pair.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.UI.SafeArea
{
    public interface ISafeAreaService
    {
        double GetHeightIncludingSafeArea(
            double currentHeight,
            SafeAreaSideTypeFlags sideTypeFlags,
            bool useLegacyTopPadding = true);

        (Thickness original, Thickness updated) GetThicknessIncludingSafeArea(
            Thickness originalPadding,
            SafeAreaSideTypeFlags sideTypeFlags,
            SafeAreaPaddingSource paddingSource);
    }
}
