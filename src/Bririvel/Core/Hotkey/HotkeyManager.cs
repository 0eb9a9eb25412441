/*
 * Turns keyboard events into player commands. OnKeyDown and OnKeyUp first track the Shift,
 * Control, Alt and Windows keys in four public flags that persist between calls. Any other key is
 * offered, in list order, to the HotkeyEvent entries built in the constructor, together with the
 * current modifier flags and whether the framework window is active. The first entry whose
 * checkMatch returns true marks the key as handled, and the search stops there. OnKeyPress is
 * empty.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Bririvel.Core.Hotkey
{
    class HotkeyManager
    {

        /// <summary>
        /// Modifier flags shared by OnKeyDown and OnKeyUp. A flag is set by a key-down and cleared
        /// by the matching key-up, so it stays true while the key is held.
        /// </summary>
        public bool isControl = false;
        public bool isShift = false;
        public bool isWindows = false;
        public bool isAlt = false;

        /// <summary>
        /// Declared but not assigned or read in this class.
        /// </summary>
        private List<Hotkey> listHotkeys;
        public List<HotkeyEvent> listHotkeyEvents;
        /// <summary>
        /// Reads the framework state on every call, so each checkMatch call sees whether the window
        /// is active at that moment.
        /// </summary>
        bool isActive()
        {
            return (Global.g_sampleFrameWork.getState().IsActive);
        }
        /// <summary>
        /// Builds the binding table. Each command appears two or three times, a main entry plus
        /// "Alt" variants, and each entry carries its own numeric first argument. Order matters
        /// because the key handlers stop at the first match, so an earlier entry wins when two
        /// entries accept the same key. The numeric arguments do not run in sequence (34 and 35 sit
        /// after 5, and 36 and 37 follow the volume entries), so list position and argument are
        /// independent.
        /// </summary>
        public HotkeyManager()
        {
            listHotkeyEvents = new List<HotkeyEvent>();
            listHotkeyEvents.Add(new HotkeyEvent(0, new HotkeyEvent.OnHotkey(Global.Left), "Previous album"));
            listHotkeyEvents.Add(new HotkeyEvent(1, new HotkeyEvent.OnHotkey(Global.Left), "Previous album (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(2, new HotkeyEvent.OnHotkey(Global.Right), "Next album"));
            listHotkeyEvents.Add(new HotkeyEvent(3, new HotkeyEvent.OnHotkey(Global.Right), "Next album (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(4, new HotkeyEvent.OnHotkey(Global.Play), "Play"));
            listHotkeyEvents.Add(new HotkeyEvent(5, new HotkeyEvent.OnHotkey(Global.Play), "Play (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(34, new HotkeyEvent.OnHotkey(Global.PlayPause), "Play/Pause"));
            listHotkeyEvents.Add(new HotkeyEvent(35, new HotkeyEvent.OnHotkey(Global.PlayPause), "Play/Pause (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(6, new HotkeyEvent.OnHotkey(Global.Pause), "Pause"));
            listHotkeyEvents.Add(new HotkeyEvent(7, new HotkeyEvent.OnHotkey(Global.Pause), "Pause (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(8, new HotkeyEvent.OnHotkey(Global.Stop), "Stop"));
            listHotkeyEvents.Add(new HotkeyEvent(9, new HotkeyEvent.OnHotkey(Global.Stop), "Stop (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(10, new HotkeyEvent.OnHotkey(Global.Previous), "Previous track"));
            listHotkeyEvents.Add(new HotkeyEvent(11, new HotkeyEvent.OnHotkey(Global.Previous), "Previous track (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(12, new HotkeyEvent.OnHotkey(Global.Next), "Next track"));
            listHotkeyEvents.Add(new HotkeyEvent(13, new HotkeyEvent.OnHotkey(Global.Next), "Next track (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(14, new HotkeyEvent.OnHotkey(Global.Mute), "Mute"));
            listHotkeyEvents.Add(new HotkeyEvent(15, new HotkeyEvent.OnHotkey(Global.Mute), "Mute (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(16, new HotkeyEvent.OnHotkey(Global.SetVolumeUp), "Volume Up"));
            listHotkeyEvents.Add(new HotkeyEvent(17, new HotkeyEvent.OnHotkey(Global.SetVolumeUp), "Volume Up (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(36, new HotkeyEvent.OnHotkey(Global.SetVolumeUp), "Volume Up (Alt2)"));
            listHotkeyEvents.Add(new HotkeyEvent(18, new HotkeyEvent.OnHotkey(Global.SetVolumeDown), "Volume Down"));
            listHotkeyEvents.Add(new HotkeyEvent(19, new HotkeyEvent.OnHotkey(Global.SetVolumeDown), "Volume Down (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(37, new HotkeyEvent.OnHotkey(Global.SetVolumeDown), "Volume Down (Alt2)"));
            listHotkeyEvents.Add(new HotkeyEvent(20, new HotkeyEvent.OnHotkey(Global.SearchParKeyboard), "Search for a song"));
            listHotkeyEvents.Add(new HotkeyEvent(21, new HotkeyEvent.OnHotkey(Global.SearchParKeyboard), "Search for a song (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(22, new HotkeyEvent.OnHotkey(Global.ChangePlayingMode), "Change playing mode"));
            listHotkeyEvents.Add(new HotkeyEvent(23, new HotkeyEvent.OnHotkey(Global.ChangePlayingMode), "Change playing mode (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(24, new HotkeyEvent.OnHotkey(Global.AffichePlaylist), "Display playlist"));
            listHotkeyEvents.Add(new HotkeyEvent(25, new HotkeyEvent.OnHotkey(Global.AffichePlaylist), "Display playlist (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(26, new HotkeyEvent.OnHotkey(Global.AfficheCurrentPlaying), "Display playing disc"));
            listHotkeyEvents.Add(new HotkeyEvent(27, new HotkeyEvent.OnHotkey(Global.AfficheCurrentPlaying), "Display playing disc (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(28, new HotkeyEvent.OnHotkey(Global.AfficheOptions), "Preferences"));
            listHotkeyEvents.Add(new HotkeyEvent(29, new HotkeyEvent.OnHotkey(Global.AfficheOptions), "Preferences (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(30, new HotkeyEvent.OnHotkey(Global.Refresh), "Refresh library"));
            listHotkeyEvents.Add(new HotkeyEvent(31, new HotkeyEvent.OnHotkey(Global.Refresh), "Refresh library (Alt)"));
            listHotkeyEvents.Add(new HotkeyEvent(32, new HotkeyEvent.OnHotkey(Global.Quit), "Exit"));
            listHotkeyEvents.Add(new HotkeyEvent(33, new HotkeyEvent.OnHotkey(Global.Quit), "Exit (Alt)"));
            
        }

        /// <summary>
        /// Clears modifier flags on release, then tries the hotkeys on the key-up pass.
        /// </summary>
        internal void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Catches the left- and right-specific modifier codes in the key value. The second
            // switch below still runs afterwards on the key code.
            switch (e.KeyValue)
            {
                case (int)Keys.LShiftKey:
                case (int)Keys.RShiftKey:
                    isShift = false;
                    break;
                case (int)Keys.LControlKey:
                case (int)Keys.RControlKey:
                    isControl = false;
                    break;
                case (int)Keys.Menu:
                case (int)Keys.LMenu:
                case (int)Keys.RMenu:
                    isAlt = false;
                    break;
            }
            // Catches the generic modifier codes and the two Windows keys. Every other code,
            // including a side-specific modifier code that reaches this switch, falls to default
            // and is matched against the bindings.
            switch (e.KeyCode)
            {
                case Keys.ControlKey:
                    isControl = false;
                    break;
                case Keys.ShiftKey:
                    isShift = false;
                    break;
                case Keys.Menu:
                    isAlt = false;
                    break;
                case Keys.LWin:
                case Keys.RWin:
                    isWindows = false;
                    break;
                default:
                    foreach (HotkeyEvent h in listHotkeyEvents)
                    {
                        // The last argument is true here and false in OnKeyDown, so checkMatch can
                        // tell which pass called it. The flags passed are the ones in effect after
                        // this event's own updates.
                        if (h.checkMatch(e, isAlt, isShift, isWindows, isControl, isActive(),true))
                        {
                            e.Handled = true;
                            break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirror of OnKeyUp that sets the flags instead of clearing them. Its first switch lacks
        /// Keys.Menu, but the second switch still sets isAlt for that code.
        /// </summary>
        internal void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyValue)
            {
                case (int)Keys.LShiftKey:
                case (int)Keys.RShiftKey:
                    isShift = true;
                    break;
                case (int)Keys.LControlKey:
                case (int)Keys.RControlKey:
                    isControl = true;
                    break;
                case (int)Keys.LMenu:
                case (int)Keys.RMenu:
                    isAlt = true;
                    break;
            }
            switch (e.KeyCode)
            {
                case Keys.ControlKey:
                    isControl = true;
                    break;
                case Keys.ShiftKey:
                    isShift = true;
                    break;
                case Keys.Menu:
                    isAlt = true;
                    break;
                case Keys.LWin:
                case Keys.RWin:
                    isWindows = true;
                    break;
                default:
                    foreach (HotkeyEvent h in listHotkeyEvents)
                    {
                        // Same first-match search as on key-up, with false as the pass indicator.
                        if (h.checkMatch(e, isAlt, isShift, isWindows, isControl, isActive(), false))
                        {
                            e.Handled = true;
                            break;
                        }
                    }
                    break;
            }
        }

        internal void OnKeyPress(object sender, KeyPressEventArgs e)
        {

        }
    }

}
