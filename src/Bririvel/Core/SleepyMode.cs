/*
 * Fades the whole scene out and hides the cursor once the mouse has been idle longer than the
 * configured time, and fades it back on any mouse move or wheel. timer counts idle seconds frame
 * by frame, and WakeUp resets it. The shared Global.g_alpha eases toward dest_alpha every frame.
 */
using System.Windows.Forms;

namespace Bririvel.Core
{
    class SleepyMode:Objet
    {
        protected float dest_alpha = 1;
        protected bool asleep = false;
        protected float timer = 0.0f;

        public override void OnFrameMove(float elapsedTime)
        {
            timer += elapsedTime;
            // Once timer passes the threshold while awake, GoToSleep is tried on every frame until
            // it actually puts the scene to sleep.
            if ((decimal)timer > Bririvel.Properties.Settings.Default.SleepyModeTime && !asleep)
                GoToSleep();
            // Each frame closes 5 × elapsed of the gap. For example, at alpha 1 heading to 0 with
            // a 0.02 s frame, diff is -5 and alpha becomes 0.9. The clamps stop a long frame from
            // overshooting past 0 or 1.
            float diff = (dest_alpha - Core.Global.g_alpha) * 5;

            Core.Global.g_alpha += diff * elapsedTime;
            if (Core.Global.g_alpha < 0f) Core.Global.g_alpha = 0f;
            if (Core.Global.g_alpha > 1f)
                Core.Global.g_alpha = 1f;
        }
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            WakeUp();
            // Returns false so other objects still receive the same event.
            return false;
        }
        public override bool OnMouseMove(object sender, MouseEventArgs e)
        {
            WakeUp();
            return false;
        }
        private void GoToSleep()
        {
            // Either early return leaves asleep false, which is why the next frame tries again.
            if (Global.g_sleepymodeoverride)
                return;
            if (!Bririvel.Properties.Settings.Default.EnableSleepyMode)
                return;
            dest_alpha = 0;
            asleep = true;
            Cursor.Hide();
        }
        public void WakeUp()
        {
            timer = 0.0f;
            if (asleep)
            {
                asleep = false;
                dest_alpha = 1.0f;
                Cursor.Show();
            }
        }
    }
}
