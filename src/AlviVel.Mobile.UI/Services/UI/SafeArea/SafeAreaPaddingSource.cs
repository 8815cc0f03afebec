/*
 * Where safe area padding comes from: device insets or a legacy top padding.
 */
namespace AlviVel.Mobile.UI.Services.UI.SafeArea
{
    public enum SafeAreaPaddingSource
    {
        SafeAreaInsets,
        LegacyTopPadding
    }
}
