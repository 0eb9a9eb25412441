using System;
using Microsoft.DirectX.Direct3D;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    /// <summary>
    /// Sent with DeviceCreated and DeviceReset: the device and the size of its back buffer, which
    /// is the window's client size.
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
        public readonly Device Device;
        public readonly SurfaceDescription BackBufferDescription;

        public DeviceEventArgs(Device device, SurfaceDescription backBufferDescription)
        {
            Device = device;
            BackBufferDescription = backBufferDescription;
        }
    }
}
