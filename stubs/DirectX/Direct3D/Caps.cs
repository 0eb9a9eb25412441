// Stand-in for Managed DirectX (Microsoft.DirectX.Direct3D): one pretend hardware adapter whose
// capabilities accept everything Bririvel asks for.
using System;

namespace Microsoft.DirectX.Direct3D
{
    public struct DeviceCaps
    {
        public bool SupportsHardwareTransformAndLight { get; internal set; }

        public bool SupportsPureDevice { get; internal set; }
    }

    public struct Caps
    {
        public int AdapterOrdinal { get; internal set; }

        public DeviceType DeviceType { get; internal set; }

        public DeviceCaps DeviceCaps { get; internal set; }

        public Version VertexShaderVersion { get; internal set; }

        public int MaxVertexBlendMatrixIndex { get; internal set; }
    }

    public static class Manager
    {
        /// <summary>
        /// Same full capabilities for any adapter, where Direct3D queries the hardware.
        /// </summary>
        public static Caps GetDeviceCaps(int adapter, DeviceType deviceType)
        {
            DeviceCaps dc = new DeviceCaps();
            dc.SupportsHardwareTransformAndLight = true;
            dc.SupportsPureDevice = true;
            Caps caps = new Caps();
            caps.AdapterOrdinal = adapter;
            caps.DeviceType = deviceType;
            caps.DeviceCaps = dc;
            caps.VertexShaderVersion = new Version(2, 0);
            caps.MaxVertexBlendMatrixIndex = 255;
            return caps;
        }

        public static bool CheckDeviceFormat(int adapter, DeviceType deviceType, Format adapterFormat, Usage usage, ResourceType resourceType, Format checkFormat)
        {
            // Accepts every format, where Direct3D can refuse one.
            return true;
        }
    }
}
