/*
 * Contract for enlarging padding or height so content clears device safe areas. Sides are picked
 * by combinable bit flags. A padding source chooses between safe-area insets and a legacy top
 * padding, and the thickness call returns that legacy padding alongside the new one.
 */
using System;


using Xamarin.Forms;


namespace AlviVel.Mobile.Services.SafeArea
{
  [Flags]
  public enum SafeAreaSideTypeFlags
  {
    None   = 0x0000,
    Left   = 0x0002,
    Top    = 0x0004,
    Right  = 0x0008,
    Bottom = 0x0010
  }


  public enum SafeAreaPaddingSource
  {
    SafeAreaInsets = 0,
    LegacyTopPadding = 1
  }


  public interface ISafeAreaService
  {
    (Thickness newPadding, Thickness legacyTopPadding) GetThicknessIncludingSafeArea(
        Thickness originalPadding,
        SafeAreaSideTypeFlags sideTypeFlags,
        SafeAreaPaddingSource paddingSource);

		double GetHeightIncludingSafeArea(
        double currentHeight,
        SafeAreaSideTypeFlags sideTypeFlags,
        bool useLegacyTopPadding = true);
  }
}
