/*
 * Declares IsValid, a yes-or-no check on a serial number string.
 */
namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    public interface IValvoLioerialNumberChecksumValidator
    {
        bool IsValid(string serialNumber);
    }
}
