/*
 * Forces the native status bar into a given dark or light style.
 */
namespace AlviVel.Mobile.UI.Services.UI.Statusbar
{
    public interface INativeStatusBarHandler
    {
        void ForceStyleMode(StyleMode styleMode);
    }
}
