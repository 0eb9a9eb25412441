/*
 * Plain data holder for a hotkey binding: modifier flags, a key code, a global flag and an event
 * id. toString always returns an empty string.
 */
using System.Windows.Forms;

namespace Bririvel.Core.Hotkey
{
    class Hotkey
    {
        public bool isGlobal;
        public bool isControl;
        public bool isAlt;
        public bool isShift;
        public bool isWindows;
        public Keys keyCode;
        public int eventId;

        public string toString()
        {
            return "";
        }
    }
}
