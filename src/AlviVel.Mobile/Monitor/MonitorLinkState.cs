/*
 * Byte-backed link and registration states, where zero means neither linked nor registered.
 */
namespace AlviVel.Mobile.Monitor
{
    public enum MonitorLinkState : byte 
    { 
        NotLinkedNotRegistered = 0, 
        NotLinkedRegistered, 
        LinkedDeviceNotRegistered, 
        LinkedToThisDevice, 
        LinkedToAnotherDevice 
    }
}
