/*
 * Bit flags selecting safe area sides, which can be combined; for example, Left | Top is 0x06.
 */
using System;

namespace AlviVel.Mobile.UI.Services.UI.SafeArea
{
    [Flags]
    public enum SafeAreaSideTypeFlags
    {
        None = 0x0,
        Left = 0x02,
        Top = 0x04,
        Right = 0x08,
        Bottom = 0x10
    }
}
