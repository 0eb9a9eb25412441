/*
 * Form that passes each window message to its Framework before standard Form handling, and keeps
 * the Framework's minimum window size.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    public class GraphicsWindow : System.Windows.Forms.Form
    {
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.ComponentModel.IContainer components;
        private Framework frame;

        public GraphicsWindow(Framework f)
        {
            frame = f;
            MinimumSize = Framework.MinWindowSize;
        }

        protected override void WndProc(ref Message m)
        {
            // The Framework sees the message first, so any change it makes to m reaches the base
            // handler.
            frame.WindowsProcedure(ref m);
            base.WndProc(ref m);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphicsWindow));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "notifyIcon1";
            this.notifyIcon1.Visible = true;
            // 
            // GraphicsWindow
            // 
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "GraphicsWindow";
            this.ResumeLayout(false);

        }
    }
}
