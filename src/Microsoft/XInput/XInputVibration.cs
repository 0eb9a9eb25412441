using System;
using System.Runtime.InteropServices;

namespace Microsoft.XInput
{
    /// <summary>
    /// Motor speeds in the native XINPUT_VIBRATION layout, 0 to 65535 each.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential)]
    public struct XInputVibration
    {
        public ushort LeftMotorSpeed;
        public ushort RightMotorSpeed;
    }
}
