using System.Windows.Forms;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    public static class Utility
    {
        /// <summary>
        /// Warns that the program runs on the reference rasterizer, which is very slow.
        /// </summary>
        public static void DisplaySwitchingToRefWarning(Framework framework, string sampleName)
        {
            MessageBox.Show(framework.Window,
                "Switching to the Direct3D reference rasterizer, a software device that is very slow.",
                sampleName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
