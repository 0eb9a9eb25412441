using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bririvel.Core;
using Bririvel.Core.Hotkey;

namespace Bririvel.Fenetre
{
    /// <summary>
    /// Edits the user settings. Nothing is written until OK, which saves the settings and applies
    /// them to the running program.
    /// </summary>
    public class Options : System.Windows.Forms.Form
    {
        private static readonly string[] themes = { "CoverFlow", "Circle", "Cube", "Dock", "WindowsSwitcher" };
        private static readonly string[] textureSizes = { "128", "256", "512" };

        /// <summary>
        /// Working copy of one hotkey; changed marks the ones to write back on OK.
        /// </summary>
        private class HotkeyEntry
        {
            public HotkeyEvent hotkeyEvent;
            public Keys key;
            public bool shift;
            public bool control;
            public bool windows;
            public bool alt;
            public bool changed;
        }

        private bool windowsDown = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox directoriesGroup;
        private System.Windows.Forms.ListBox directoriesList;
        private System.Windows.Forms.Button addDirectoryButton;
        private System.Windows.Forms.Button removeDirectoryButton;
        private System.Windows.Forms.GroupBox generalGroup;
        private System.Windows.Forms.CheckBox sleepyModeCheck;
        private System.Windows.Forms.NumericUpDown sleepyModeTime;
        private System.Windows.Forms.CheckBox showInTaskbarCheck;
        private System.Windows.Forms.CheckBox pinToDesktopCheck;
        private System.Windows.Forms.CheckBox sizableCheck;
        private System.Windows.Forms.CheckBox spectrumCheck;
        private System.Windows.Forms.CheckBox autoCheckCheck;
        private System.Windows.Forms.CheckBox carrouselCheck;
        private System.Windows.Forms.Label themeLabel;
        private System.Windows.Forms.ComboBox themeCombo;
        private System.Windows.Forms.Label textureSizeLabel;
        private System.Windows.Forms.ComboBox textureSizeCombo;
        private System.Windows.Forms.GroupBox hotkeysGroup;
        private System.Windows.Forms.ListView hotkeysList;
        private System.Windows.Forms.ColumnHeader actionColumn;
        private System.Windows.Forms.ColumnHeader keyColumn;
        private System.Windows.Forms.Label keyLabel;
        private System.Windows.Forms.TextBox keyBox;
        private System.Windows.Forms.Button clearKeyButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;

        public Options()
        {
            InitializeComponent();
            LoadSettings();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void LoadSettings()
        {
            Properties.Settings s = Properties.Settings.Default;

            foreach (string dir in s.Directories.Split(';'))
            {
                if (dir.Length > 0)
                    directoriesList.Items.Add(dir);
            }

            sleepyModeCheck.Checked = s.EnableSleepyMode;
            sleepyModeTime.Value = Math.Max(sleepyModeTime.Minimum, Math.Min(sleepyModeTime.Maximum, s.SleepyModeTime));
            showInTaskbarCheck.Checked = s.ShowInTaskbar;
            pinToDesktopCheck.Checked = s.window_pintodesktop;
            sizableCheck.Checked = s.window_sizable;
            spectrumCheck.Checked = s.DisplaySpectrum;
            autoCheckCheck.Checked = s.AutoCheckForNewerVersion;
            carrouselCheck.Checked = s.JukeboxCarrousel;

            themeCombo.Items.AddRange(themes);
            themeCombo.SelectedItem = s.Theme;
            if (themeCombo.SelectedIndex < 0)
                themeCombo.SelectedIndex = 0;

            textureSizeCombo.Items.AddRange(textureSizes);
            string size = s.TextureSize.ToString();
            if (!textureSizeCombo.Items.Contains(size))
                textureSizeCombo.Items.Add(size);
            textureSizeCombo.SelectedItem = size;

            foreach (HotkeyEvent h in Global.g_HotkeyManager.listHotkeyEvents)
            {
                HotkeyEntry entry = new HotkeyEntry();
                entry.hotkeyEvent = h;
                entry.key = h.keyCode;
                entry.shift = h.isShift;
                entry.control = h.isControl;
                entry.windows = h.isWindows;
                entry.alt = h.isAlt;

                ListViewItem item = new ListViewItem(h.ToString());
                item.SubItems.Add(KeyText(entry));
                item.Tag = entry;
                hotkeysList.Items.Add(item);
            }
        }

        private static string KeyText(HotkeyEntry entry)
        {
            if (entry.key == Keys.None)
                return "";
            string text = "";
            if (entry.control)
                text += "Ctrl+";
            if (entry.shift)
                text += "Shift+";
            if (entry.alt)
                text += "Alt+";
            if (entry.windows)
                text += "Win+";
            return text + entry.key.ToString();
        }

        private HotkeyEntry SelectedEntry()
        {
            if (hotkeysList.SelectedItems.Count == 0)
                return null;
            return (HotkeyEntry)hotkeysList.SelectedItems[0].Tag;
        }

        private void SetSelectedKey(Keys key, bool shift, bool control, bool windows, bool alt)
        {
            HotkeyEntry entry = SelectedEntry();
            if (entry == null)
                return;
            entry.key = key;
            entry.shift = shift;
            entry.control = control;
            entry.windows = windows;
            entry.alt = alt;
            entry.changed = true;
            hotkeysList.SelectedItems[0].SubItems[1].Text = KeyText(entry);
            keyBox.Text = KeyText(entry);
        }

        private void addDirectoryButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK && dialog.SelectedPath.Length > 0
                    && !directoriesList.Items.Contains(dialog.SelectedPath))
                {
                    directoriesList.Items.Add(dialog.SelectedPath);
                }
            }
        }

        private void removeDirectoryButton_Click(object sender, EventArgs e)
        {
            if (directoriesList.SelectedIndex >= 0)
                directoriesList.Items.RemoveAt(directoriesList.SelectedIndex);
        }

        private void hotkeysList_SelectedIndexChanged(object sender, EventArgs e)
        {
            HotkeyEntry entry = SelectedEntry();
            keyBox.Text = entry == null ? "" : KeyText(entry);
        }

        private void keyBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Lets Enter, Escape, Tab and the arrows reach KeyDown instead of the dialog.
            e.IsInputKey = true;
        }

        private void keyBox_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
            e.SuppressKeyPress = true;

            switch (e.KeyCode)
            {
                case Keys.LWin:
                case Keys.RWin:
                    windowsDown = true;
                    return;
                case Keys.ShiftKey:
                case Keys.LShiftKey:
                case Keys.RShiftKey:
                case Keys.ControlKey:
                case Keys.LControlKey:
                case Keys.RControlKey:
                case Keys.Menu:
                case Keys.LMenu:
                case Keys.RMenu:
                    return;
            }

            SetSelectedKey(e.KeyCode, e.Shift, e.Control, windowsDown, e.Alt);
        }

        private void keyBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.LWin || e.KeyCode == Keys.RWin)
                windowsDown = false;
        }

        private void keyBox_Leave(object sender, EventArgs e)
        {
            windowsDown = false;
        }

        private void clearKeyButton_Click(object sender, EventArgs e)
        {
            SetSelectedKey(Keys.None, false, false, false, false);
        }

        /// <summary>
        /// Keeps the entries of the current setting for the unchanged ids and appends the changed
        /// ones; a cleared hotkey gets no entry.
        /// </summary>
        private string BuildHotkeys()
        {
            List<string> changedIds = new List<string>();
            foreach (ListViewItem item in hotkeysList.Items)
            {
                HotkeyEntry entry = (HotkeyEntry)item.Tag;
                if (entry.changed)
                    changedIds.Add(entry.hotkeyEvent.uId.ToString());
            }

            List<string> entries = new List<string>();
            foreach (string s in Properties.Settings.Default.Hotkeys.Split(';'))
            {
                if (s.Length > 0 && !changedIds.Contains(s.Split(':')[0]))
                    entries.Add(s);
            }

            foreach (ListViewItem item in hotkeysList.Items)
            {
                HotkeyEntry entry = (HotkeyEntry)item.Tag;
                if (entry.changed && entry.key != Keys.None)
                {
                    entries.Add(entry.hotkeyEvent.uId + ":" + entry.key.ToString()
                        + ":" + Flag(entry.hotkeyEvent.isGlobal)
                        + ":" + Flag(entry.shift)
                        + ":" + Flag(entry.control)
                        + ":" + Flag(entry.windows)
                        + ":" + Flag(entry.alt));
                }
            }

            return String.Join(";", entries.ToArray());
        }

        private static string Flag(bool value)
        {
            return value ? "1" : "0";
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Properties.Settings s = Properties.Settings.Default;

            string[] dirs = new string[directoriesList.Items.Count];
            directoriesList.Items.CopyTo(dirs, 0);
            string directories = String.Join(";", dirs);
            int textureSize = int.Parse((string)textureSizeCombo.SelectedItem);
            string theme = (string)themeCombo.SelectedItem;
            string hotkeys = BuildHotkeys();

            bool refresh = directories != s.Directories || textureSize != s.TextureSize;
            bool reloadTheme = theme != s.Theme || spectrumCheck.Checked != s.DisplaySpectrum;
            bool hotkeysChanged = hotkeys != s.Hotkeys;

            s.Directories = directories;
            s.EnableSleepyMode = sleepyModeCheck.Checked;
            s.SleepyModeTime = sleepyModeTime.Value;
            s.ShowInTaskbar = showInTaskbarCheck.Checked;
            s.window_pintodesktop = pinToDesktopCheck.Checked;
            s.window_sizable = sizableCheck.Checked;
            s.DisplaySpectrum = spectrumCheck.Checked;
            s.AutoCheckForNewerVersion = autoCheckCheck.Checked;
            s.JukeboxCarrousel = carrouselCheck.Checked;
            s.TextureSize = textureSize;
            s.Theme = theme;
            s.Hotkeys = hotkeys;
            s.Save();

            Global.g_mainWindow.InitStuff();
            Global.LoadWindowOptions();

            // A refresh rebuilds the theme manager too, so the theme needs no separate reload.
            if (refresh)
                Global.Refresh();
            else if (reloadTheme)
                Global.ReloadTheme();

            if (hotkeysChanged)
                Global.g_HotkeyManager = new HotkeyManager();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.directoriesGroup = new System.Windows.Forms.GroupBox();
            this.directoriesList = new System.Windows.Forms.ListBox();
            this.addDirectoryButton = new System.Windows.Forms.Button();
            this.removeDirectoryButton = new System.Windows.Forms.Button();
            this.generalGroup = new System.Windows.Forms.GroupBox();
            this.sleepyModeCheck = new System.Windows.Forms.CheckBox();
            this.sleepyModeTime = new System.Windows.Forms.NumericUpDown();
            this.showInTaskbarCheck = new System.Windows.Forms.CheckBox();
            this.pinToDesktopCheck = new System.Windows.Forms.CheckBox();
            this.sizableCheck = new System.Windows.Forms.CheckBox();
            this.spectrumCheck = new System.Windows.Forms.CheckBox();
            this.autoCheckCheck = new System.Windows.Forms.CheckBox();
            this.carrouselCheck = new System.Windows.Forms.CheckBox();
            this.themeLabel = new System.Windows.Forms.Label();
            this.themeCombo = new System.Windows.Forms.ComboBox();
            this.textureSizeLabel = new System.Windows.Forms.Label();
            this.textureSizeCombo = new System.Windows.Forms.ComboBox();
            this.hotkeysGroup = new System.Windows.Forms.GroupBox();
            this.hotkeysList = new System.Windows.Forms.ListView();
            this.actionColumn = new System.Windows.Forms.ColumnHeader();
            this.keyColumn = new System.Windows.Forms.ColumnHeader();
            this.keyLabel = new System.Windows.Forms.Label();
            this.keyBox = new System.Windows.Forms.TextBox();
            this.clearKeyButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.directoriesGroup.SuspendLayout();
            this.generalGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sleepyModeTime)).BeginInit();
            this.hotkeysGroup.SuspendLayout();
            this.SuspendLayout();
            //
            // directoriesGroup
            //
            this.directoriesGroup.Controls.Add(this.directoriesList);
            this.directoriesGroup.Controls.Add(this.addDirectoryButton);
            this.directoriesGroup.Controls.Add(this.removeDirectoryButton);
            this.directoriesGroup.Location = new System.Drawing.Point(12, 12);
            this.directoriesGroup.Name = "directoriesGroup";
            this.directoriesGroup.Size = new System.Drawing.Size(520, 130);
            this.directoriesGroup.TabIndex = 0;
            this.directoriesGroup.TabStop = false;
            this.directoriesGroup.Text = "Music folders";
            //
            // directoriesList
            //
            this.directoriesList.HorizontalScrollbar = true;
            this.directoriesList.Location = new System.Drawing.Point(10, 20);
            this.directoriesList.Name = "directoriesList";
            this.directoriesList.Size = new System.Drawing.Size(410, 95);
            this.directoriesList.TabIndex = 0;
            //
            // addDirectoryButton
            //
            this.addDirectoryButton.Location = new System.Drawing.Point(430, 20);
            this.addDirectoryButton.Name = "addDirectoryButton";
            this.addDirectoryButton.Size = new System.Drawing.Size(80, 23);
            this.addDirectoryButton.TabIndex = 1;
            this.addDirectoryButton.Text = "Add...";
            this.addDirectoryButton.UseVisualStyleBackColor = true;
            this.addDirectoryButton.Click += new System.EventHandler(this.addDirectoryButton_Click);
            //
            // removeDirectoryButton
            //
            this.removeDirectoryButton.Location = new System.Drawing.Point(430, 50);
            this.removeDirectoryButton.Name = "removeDirectoryButton";
            this.removeDirectoryButton.Size = new System.Drawing.Size(80, 23);
            this.removeDirectoryButton.TabIndex = 2;
            this.removeDirectoryButton.Text = "Remove";
            this.removeDirectoryButton.UseVisualStyleBackColor = true;
            this.removeDirectoryButton.Click += new System.EventHandler(this.removeDirectoryButton_Click);
            //
            // generalGroup
            //
            this.generalGroup.Controls.Add(this.sleepyModeCheck);
            this.generalGroup.Controls.Add(this.sleepyModeTime);
            this.generalGroup.Controls.Add(this.showInTaskbarCheck);
            this.generalGroup.Controls.Add(this.pinToDesktopCheck);
            this.generalGroup.Controls.Add(this.sizableCheck);
            this.generalGroup.Controls.Add(this.spectrumCheck);
            this.generalGroup.Controls.Add(this.autoCheckCheck);
            this.generalGroup.Controls.Add(this.carrouselCheck);
            this.generalGroup.Controls.Add(this.themeLabel);
            this.generalGroup.Controls.Add(this.themeCombo);
            this.generalGroup.Controls.Add(this.textureSizeLabel);
            this.generalGroup.Controls.Add(this.textureSizeCombo);
            this.generalGroup.Location = new System.Drawing.Point(12, 150);
            this.generalGroup.Name = "generalGroup";
            this.generalGroup.Size = new System.Drawing.Size(520, 155);
            this.generalGroup.TabIndex = 1;
            this.generalGroup.TabStop = false;
            this.generalGroup.Text = "General";
            //
            // sleepyModeCheck
            //
            this.sleepyModeCheck.Location = new System.Drawing.Point(10, 20);
            this.sleepyModeCheck.Name = "sleepyModeCheck";
            this.sleepyModeCheck.Size = new System.Drawing.Size(240, 20);
            this.sleepyModeCheck.TabIndex = 0;
            this.sleepyModeCheck.Text = "Enable sleepy mode after (seconds):";
            this.sleepyModeCheck.UseVisualStyleBackColor = true;
            //
            // sleepyModeTime
            //
            this.sleepyModeTime.Location = new System.Drawing.Point(260, 20);
            this.sleepyModeTime.Maximum = new decimal(new int[] { 86400, 0, 0, 0 });
            this.sleepyModeTime.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.sleepyModeTime.Name = "sleepyModeTime";
            this.sleepyModeTime.Size = new System.Drawing.Size(80, 20);
            this.sleepyModeTime.TabIndex = 1;
            this.sleepyModeTime.Value = new decimal(new int[] { 30, 0, 0, 0 });
            //
            // showInTaskbarCheck
            //
            this.showInTaskbarCheck.Location = new System.Drawing.Point(10, 46);
            this.showInTaskbarCheck.Name = "showInTaskbarCheck";
            this.showInTaskbarCheck.Size = new System.Drawing.Size(240, 20);
            this.showInTaskbarCheck.TabIndex = 2;
            this.showInTaskbarCheck.Text = "Show in taskbar";
            this.showInTaskbarCheck.UseVisualStyleBackColor = true;
            //
            // pinToDesktopCheck
            //
            this.pinToDesktopCheck.Location = new System.Drawing.Point(10, 70);
            this.pinToDesktopCheck.Name = "pinToDesktopCheck";
            this.pinToDesktopCheck.Size = new System.Drawing.Size(240, 20);
            this.pinToDesktopCheck.TabIndex = 3;
            this.pinToDesktopCheck.Text = "Pin to desktop";
            this.pinToDesktopCheck.UseVisualStyleBackColor = true;
            //
            // sizableCheck
            //
            this.sizableCheck.Location = new System.Drawing.Point(10, 94);
            this.sizableCheck.Name = "sizableCheck";
            this.sizableCheck.Size = new System.Drawing.Size(240, 20);
            this.sizableCheck.TabIndex = 4;
            this.sizableCheck.Text = "Resizable window";
            this.sizableCheck.UseVisualStyleBackColor = true;
            //
            // spectrumCheck
            //
            this.spectrumCheck.Location = new System.Drawing.Point(260, 46);
            this.spectrumCheck.Name = "spectrumCheck";
            this.spectrumCheck.Size = new System.Drawing.Size(250, 20);
            this.spectrumCheck.TabIndex = 5;
            this.spectrumCheck.Text = "Display spectrum";
            this.spectrumCheck.UseVisualStyleBackColor = true;
            //
            // autoCheckCheck
            //
            this.autoCheckCheck.Location = new System.Drawing.Point(260, 70);
            this.autoCheckCheck.Name = "autoCheckCheck";
            this.autoCheckCheck.Size = new System.Drawing.Size(250, 20);
            this.autoCheckCheck.TabIndex = 6;
            this.autoCheckCheck.Text = "Check for a newer version";
            this.autoCheckCheck.UseVisualStyleBackColor = true;
            //
            // carrouselCheck
            //
            this.carrouselCheck.Location = new System.Drawing.Point(260, 94);
            this.carrouselCheck.Name = "carrouselCheck";
            this.carrouselCheck.Size = new System.Drawing.Size(250, 20);
            this.carrouselCheck.TabIndex = 7;
            this.carrouselCheck.Text = "Jukebox carrousel";
            this.carrouselCheck.UseVisualStyleBackColor = true;
            //
            // themeLabel
            //
            this.themeLabel.Location = new System.Drawing.Point(10, 124);
            this.themeLabel.Name = "themeLabel";
            this.themeLabel.Size = new System.Drawing.Size(60, 20);
            this.themeLabel.TabIndex = 8;
            this.themeLabel.Text = "Theme:";
            this.themeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // themeCombo
            //
            this.themeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.themeCombo.Location = new System.Drawing.Point(75, 124);
            this.themeCombo.Name = "themeCombo";
            this.themeCombo.Size = new System.Drawing.Size(150, 21);
            this.themeCombo.TabIndex = 9;
            //
            // textureSizeLabel
            //
            this.textureSizeLabel.Location = new System.Drawing.Point(260, 124);
            this.textureSizeLabel.Name = "textureSizeLabel";
            this.textureSizeLabel.Size = new System.Drawing.Size(80, 20);
            this.textureSizeLabel.TabIndex = 10;
            this.textureSizeLabel.Text = "Texture size:";
            this.textureSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // textureSizeCombo
            //
            this.textureSizeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.textureSizeCombo.Location = new System.Drawing.Point(345, 124);
            this.textureSizeCombo.Name = "textureSizeCombo";
            this.textureSizeCombo.Size = new System.Drawing.Size(80, 21);
            this.textureSizeCombo.TabIndex = 11;
            //
            // hotkeysGroup
            //
            this.hotkeysGroup.Controls.Add(this.hotkeysList);
            this.hotkeysGroup.Controls.Add(this.keyLabel);
            this.hotkeysGroup.Controls.Add(this.keyBox);
            this.hotkeysGroup.Controls.Add(this.clearKeyButton);
            this.hotkeysGroup.Location = new System.Drawing.Point(12, 313);
            this.hotkeysGroup.Name = "hotkeysGroup";
            this.hotkeysGroup.Size = new System.Drawing.Size(520, 230);
            this.hotkeysGroup.TabIndex = 2;
            this.hotkeysGroup.TabStop = false;
            this.hotkeysGroup.Text = "Hotkeys";
            //
            // hotkeysList
            //
            this.hotkeysList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.actionColumn,
            this.keyColumn});
            this.hotkeysList.FullRowSelect = true;
            this.hotkeysList.HideSelection = false;
            this.hotkeysList.Location = new System.Drawing.Point(10, 20);
            this.hotkeysList.MultiSelect = false;
            this.hotkeysList.Name = "hotkeysList";
            this.hotkeysList.Size = new System.Drawing.Size(500, 170);
            this.hotkeysList.TabIndex = 0;
            this.hotkeysList.View = System.Windows.Forms.View.Details;
            this.hotkeysList.SelectedIndexChanged += new System.EventHandler(this.hotkeysList_SelectedIndexChanged);
            //
            // actionColumn
            //
            this.actionColumn.Text = "Action";
            this.actionColumn.Width = 260;
            //
            // keyColumn
            //
            this.keyColumn.Text = "Key";
            this.keyColumn.Width = 210;
            //
            // keyLabel
            //
            this.keyLabel.Location = new System.Drawing.Point(10, 198);
            this.keyLabel.Name = "keyLabel";
            this.keyLabel.Size = new System.Drawing.Size(110, 20);
            this.keyLabel.TabIndex = 1;
            this.keyLabel.Text = "Press the new key:";
            this.keyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // keyBox
            //
            this.keyBox.Location = new System.Drawing.Point(125, 198);
            this.keyBox.Name = "keyBox";
            this.keyBox.ReadOnly = true;
            this.keyBox.Size = new System.Drawing.Size(295, 20);
            this.keyBox.TabIndex = 2;
            this.keyBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.keyBox_PreviewKeyDown);
            this.keyBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.keyBox_KeyDown);
            this.keyBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.keyBox_KeyUp);
            this.keyBox.Leave += new System.EventHandler(this.keyBox_Leave);
            //
            // clearKeyButton
            //
            this.clearKeyButton.Location = new System.Drawing.Point(430, 196);
            this.clearKeyButton.Name = "clearKeyButton";
            this.clearKeyButton.Size = new System.Drawing.Size(80, 23);
            this.clearKeyButton.TabIndex = 3;
            this.clearKeyButton.Text = "Clear";
            this.clearKeyButton.UseVisualStyleBackColor = true;
            this.clearKeyButton.Click += new System.EventHandler(this.clearKeyButton_Click);
            //
            // okButton
            //
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(376, 553);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            //
            // cancelButton
            //
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(457, 553);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            //
            // Options
            //
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(544, 588);
            this.Controls.Add(this.directoriesGroup);
            this.Controls.Add(this.generalGroup);
            this.Controls.Add(this.hotkeysGroup);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Options";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Preferences";
            this.directoriesGroup.ResumeLayout(false);
            this.generalGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sleepyModeTime)).EndInit();
            this.hotkeysGroup.ResumeLayout(false);
            this.hotkeysGroup.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
