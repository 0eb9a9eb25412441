using System;
using System.Runtime.InteropServices;

namespace Microsoft.XInput
{
    /// <summary>
    /// Gamepad state in the native XINPUT_GAMEPAD layout: a 16-bit button word, two trigger bytes
    /// and four signed 16-bit thumbstick axes.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential)]
    public struct XInputGamepad
    {
        public XInputButtons Buttons;
        public byte LeftTrigger;
        public byte RightTrigger;
        public short ThumbLX;
        public short ThumbLY;
        public short ThumbRX;
        public short ThumbRY;
    }
}
