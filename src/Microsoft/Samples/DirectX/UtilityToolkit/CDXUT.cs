using System;

using System.Threading;

using System.Security;

using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using Microsoft.XInput;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    public enum MatchType : int
    {
        IgnoreInput,        // Use the closest valid value to a default
        PreserveInput,      // Use input without change, but may cause no valid device to be found
        ClosestToInput,     // Use the closest valid value to the input
    }
    /// <summary>
    /// One MatchType per device setting, choosing how the requested value is treated during the
    /// device search.
    /// </summary>
    public struct MatchOptions
    {
        public MatchType AdapterOrdinal;      // Which adapter to use?
        public MatchType DeviceType;          // Which device type to use (HAL/REF)
        public MatchType Windowed;            // Windowed or full screen
        public MatchType AdapterFormat;       // Which adapter format to use
        public MatchType VertexProcessing;    // Use hardware vertex processing or software
        public MatchType Resolution;          // Which resolution to use
        public MatchType BackBufferFormat;    // Which back buffer format to use
        public MatchType BackBufferCount;     // Which back buffer count to use
        public MatchType MultiSample;         // Which multisample type to use
        public MatchType SwapEffect;          // Which swap effect to use
        public MatchType DepthFormat;         // Which depth format to use
        public MatchType StencilFormat;       // Which stencil format to use
        public MatchType PresentFlags;        // Which present flags to use
        public MatchType RefreshRate;         // Which refresh rate to use
        public MatchType PresentInterval;     // Which present interval to use
    }

    /// <summary>
    /// Pairs a depth-stencil format with a multisample type that conflict with each other.
    /// </summary>
    public struct EnumDepthStencilMultisampleConflict
    {
        public DepthFormat DepthStencilFormat;
        public MultiSampleType MultisampleType;
    }

    /// <summary>
    /// Bit flags combine with |, for example Left | Right = 5. None is the empty set, and each bit
    /// is tested with &amp;.
    /// </summary>
    [Flags]
    public enum MouseButtonMask : byte
    {
        None = 0,
        Left = 1 << 0,
        Middle = 1 << 1,
        Right = 1 << 2,
        Wheel = 1 << 3,
    }

    /// <summary>
    /// MaxKeys equals the count of real keys (8) and must stay after them. Unknown is 0xFF, outside
    /// that range.
    /// </summary>
    public enum CameraKeys : byte
    {
        StrafeLeft,
        StrafeRight,
        MoveForward,
        MoveBackward,
        MoveUp,
        MoveDown,
        Reset,
        ControlDown,
        MaxKeys,
        Unknown = 0xFF
    }

    public struct TimerData
    {
        public TimerCallback callback;
        public float TimeoutInSecs;
        public float Countdown;
        public bool IsEnabled;
    };

    /// <summary>
    /// A handler reports through the ref flag whether further handling of the message should be
    /// skipped.
    /// </summary>
    public delegate IntPtr WndProcCallback(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam, ref bool NoFurtherProcessing);
    public delegate void TimerCallback(uint eventId);

    public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);

    /// <summary>
    /// this should be implemented by applications which uses the DXUT Framework.
    /// These methods should check to make sure that the device implied by the device caps is suitable
    /// and return true or false.
    /// </summary>
    public interface IDeviceCreation
    {
        bool IsDeviceAcceptable(Caps caps, Format adapterFormat, Format backBufferFormat, bool isWindowed);

        void ModifyDeviceSettings(DeviceSettings settings, Caps caps);
    }

    public interface IFrameworkCallback
    {
        void OnFrameMove(Device device, double totalTime, float elapsedTime);

        void OnFrameRender(Device device, double totalTime, float elapsedTime);
    }
}
