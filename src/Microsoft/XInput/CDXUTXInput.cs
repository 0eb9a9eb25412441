/*
 * Bit flags and type codes for an XInput controller: one bit per button, one capability bit for
 * voice support, and gamepad as device type and subtype 1.
 */
using System;


using System.Security;

using Microsoft.DirectX;

namespace Microsoft.XInput
{
    [Flags]
    public enum XInputButtons : ushort
    {
        DPadUp = 0x0001,
        DPadDown = 0x0002,
        DPadLeft = 0x0004,
        DPadRight = 0x0008,
        Start = 0x0010,
        Back = 0x0020,
        LeftThumb = 0x0040,
        RightThumb = 0x0080,
        LeftShoulder = 0x0100,
        RightShoulder = 0x0200,
        /// <summary>
        /// The face buttons A, B, X and Y take the top four bits, 0x1000 to 0x8000; no button here
        /// uses 0x0400 or 0x0800.
        /// </summary>
        A = 0x1000,
        B = 0x2000,
        X = 0x4000,
        Y = 0x8000,
    }
    [Flags]
    public enum XInputCapabilityFlags: ushort
    {
        VoiceSupported = 0x0004
    }
    public enum XInputDeviceSubtype : byte
    {
        GamePad = 1,
    }
    public enum XInputDeviceType : byte
    {
        GamePad = 1,
    }
}
