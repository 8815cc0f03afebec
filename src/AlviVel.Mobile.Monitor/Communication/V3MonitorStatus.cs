/*
 * Flag set for a status byte whose bits combine: 0b00000101 means NewEntryInLog plus
 * SelfTestLedFailure, and 0 means Empty.
 */
using System;

namespace AlviVel.Mobile.Monitor.Communication
{
    [Flags]
    internal enum V3MonitorStatus
    {
        Empty = 0b00000000,
        NewEntryInLog = 0b00000001,
        SelfTestCrystalFailure = 0b00000010,
        SelfTestLedFailure = 0b00000100,
        SelfTestAccelerometerFailure = 0b00001000
    }
}
