using Xamarin.Forms;
using AlviVel.Mobile.UI.Services.UI.SafeArea;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// On Android the app's windows sit between the status and navigation bars, so no side has an
    /// inset to add: heights and paddings are returned as given.
    /// </summary>
    public class SafeAreaService : ISafeAreaService
    {
        public double GetHeightIncludingSafeArea(double currentHeight, SafeAreaSideTypeFlags sideTypeFlags, bool useLegacyTopPadding = true)
        {
            return currentHeight;
        }

        public (Thickness original, Thickness updated) GetThicknessIncludingSafeArea(Thickness originalPadding, SafeAreaSideTypeFlags sideTypeFlags, SafeAreaPaddingSource paddingSource)
        {
            return (originalPadding, originalPadding);
        }
    }
}
