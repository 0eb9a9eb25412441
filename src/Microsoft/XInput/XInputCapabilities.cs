/*
 * Mirrors the native XInput capabilities record field by field in sequential layout, so interop
 * can fill it; ToString prints the five fields in parentheses.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.XInput
{
	[Serializable, StructLayout(LayoutKind.Sequential)]
	public struct XInputCapabilities
	{
		public XInputDeviceType Type;
		public XInputDeviceSubtype SubType;
		public XInputCapabilityFlags Flags;
		public XInputGamepad Gamepad;
		public XInputVibration Vibration;
		// Methods
		public override string ToString()
		{
			return string.Format("({0} {1} {2} {3} {4})", this.Type, this.SubType, this.Flags, this.Gamepad, this.Vibration);
		}

	}
}
