/*
 * Lists the registration and link states with explicit values from 0x00 to 0x04, so casting the
 * byte 0x03 gives RegisteredLinkedToThisDevice.
 */
namespace AlviVel.Mobile.Monitor.Communication
{
    internal enum LinkState
    {
        NotRegisteredNotLinked = 0x00,
        RegisteredReadyToBeLinked = 0x01,
        NotRegisteredLinkedToADevice = 0x02,
        RegisteredLinkedToThisDevice = 0x03,
        RegisteredLinkedToAnotherDevice = 0x04
    }
}
