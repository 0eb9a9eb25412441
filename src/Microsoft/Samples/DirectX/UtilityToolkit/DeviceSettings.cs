using Microsoft.DirectX.Direct3D;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    /// <summary>
    /// How the device is about to be created. IDeviceCreation.ModifyDeviceSettings may change it
    /// before the framework creates the device from it.
    /// </summary>
    public class DeviceSettings
    {
        public int AdapterOrdinal;
        public DeviceType DeviceType;
        public CreateFlags BehaviorFlags;
    }
}
