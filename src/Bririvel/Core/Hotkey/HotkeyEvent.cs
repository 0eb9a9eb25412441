/*
 * Holds one keyboard shortcut: its description, id, key, modifier flags, global flag and the
 * action to run. The constructor fills the key and flags from the Hotkeys setting. checkMatch
 * takes a key event and the live modifier state, and runs the action only when every check passes.
 * A hotkey with no setting entry keeps keyCode 0 and never fires.
 */
using System;
using System.Windows.Forms;

namespace Bririvel.Core.Hotkey
{
    class HotkeyEvent
    {
        public String desc;
        public int uId;
        /// <summary>
        /// When true the hotkey fires on key release only; when false it fires on key press only.
        /// </summary>
        public bool onUpOnly = false;
        /// <summary>
        /// A global hotkey fires even when checkMatch is called with isActive false.
        /// </summary>
        public bool isGlobal = false;
        public bool isControl = false;
        public bool isAlt = false;
        public bool isShift = false;
        public bool isWindows = false;
        public Keys keyCode;

        public delegate void OnHotkey();
        public event OnHotkey hotKeyAction;

        public HotkeyEvent(int uId, OnHotkey target, string desc )
            : this(uId, target, desc, false)
        {
        }

        public HotkeyEvent(int uId, OnHotkey target, String desc, bool onUpOnly)
        {
            this.onUpOnly = onUpOnly;
            this.desc = desc;
            this.uId = uId;
            this.hotKeyAction += target;
            // Entries are separated by ';' and each has the form
            // 'id:key:global:shift:control:windows:alt', where '1' turns a flag on; for example
            // '3:F5:0:1:0:0:0' makes id 3 fire on Shift+F5, and only when active.
            String hotkeys = Properties.Settings.Default.Hotkeys;
            try
            {
                String[] entries = hotkeys.Split(';');
                String[] values;
                foreach (String s in entries)
                {
                    values = s.Split(':');
                    // Every entry with this id is applied in turn, so a later duplicate overwrites
                    // each field it manages to parse.
                    if (uId.ToString().Equals(values[0]))
                    {
                        // A short or unparsable entry is skipped silently, but fields assigned
                        // before the failing one keep their new values.
                        try
                        {
                            keyCode = (Keys)Enum.Parse(typeof(Keys), values[1]);
                            isGlobal = values[2].Equals("1");
                            isShift = values[3].Equals("1");
                            isControl = values[4].Equals("1");
                            isWindows = values[5].Equals("1");
                            isAlt = values[6].Equals("1");
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public override string ToString()
        {
            return desc;
        }

        /// <summary>
        /// Runs the action only when the phase, the key and all four modifiers match. A non-global
        /// hotkey also needs isActive.
        /// </summary>
        public bool checkMatch(KeyEventArgs e, bool isAlt, bool isShift,
            bool isWindows, bool isControl, bool isActive, bool isUp)
        {
            // Phase check: an onUpOnly hotkey matches only on key-up, and any other hotkey only on
            // key-down.
            if (!isUp && onUpOnly)
            {
                return false;
            }
            else if (isUp && !onUpOnly)
            {
                return false;
            }
            // keyCode 0 (Keys.None) means no setting entry set a key.
            if (keyCode == 0)
            {
                return false;
            }
            if (e.KeyCode != keyCode)
            {
                return false;
            }
            // Each modifier must match exactly, so an extra held modifier rejects the event just
            // as a missing one does.
            if (this.isAlt && !isAlt || !this.isAlt && isAlt)
            {
                return false;
            }
            if (this.isShift && !isShift || !this.isShift && isShift)
            {
                return false;
            }
            if (this.isWindows && !isWindows || !this.isWindows && isWindows)
            {
                return false;
            }
            if (this.isControl && !isControl || !this.isControl && isControl)
            {
                return false;
            }
            if (!isGlobal && !isActive)
            {
                return false;
            }
            hotKeyAction();
            return true;
        }
    }
}
