/*
 * Status bar style modes, dark or light, as passed to ForceStyleMode.
 */
namespace AlviVel.Mobile.UI.Services.UI.Statusbar
{
    public enum StyleMode
    {
        Dark,
        Light
    }
}
