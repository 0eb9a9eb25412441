/*
 * A plain pair of int extents, cx and cy.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace CaptureScreen
{
    public struct SIZE
    {
        public int cx;
        public int cy;
    }
}
