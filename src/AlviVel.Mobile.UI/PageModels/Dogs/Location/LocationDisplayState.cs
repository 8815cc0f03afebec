/*
 * Five location display states; default(LocationDisplayState) is NoGPSDevice, the zero value.
 */
namespace AlviVel.Mobile.UI.PageModels.Dogs.Location
{
    public enum LocationDisplayState
    {
        NoGPSDevice,
        RecentContact,
        LiveTracking,
        LostContact,
        NeverContacted
    }
}
