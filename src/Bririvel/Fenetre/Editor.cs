using System;
using System.Windows.Forms;
using Bririvel.Core;
using Bririvel.Core.SongType;

namespace Bririvel.Fenetre
{
    /// <summary>
    /// Edits the title, artist and album tags of the files of the current album. OK writes the
    /// changed rows into the files.
    /// </summary>
    public class Editor : System.Windows.Forms.Form
    {
        /// <summary>
        /// The file of a row and the tags read from it, to find the changed ones on OK.
        /// </summary>
        private class SongTags
        {
            public string path;
            public string title;
            public string artist;
            public string album;
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView grid;
        private System.Windows.Forms.DataGridViewTextBoxColumn fileColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn titleColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn artistColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn albumColumn;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;

        public Editor()
        {
            InitializeComponent();
            LoadSongs();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void LoadSongs()
        {
            Album album = Global.GetCurrentAlbum();
            if (album == null)
                return;

            foreach (object o in album.songs)
            {
                FileSong song = o as FileSong;
                if (song == null)
                    continue;

                SongTags tags = new SongTags();
                tags.path = song.Path;
                try
                {
                    using (TagLib.File file = TagLib.File.Create(song.Path))
                    {
                        tags.title = file.Tag.Title ?? "";
                        tags.artist = file.Tag.FirstPerformer ?? "";
                        tags.album = file.Tag.Album ?? "";
                    }
                }
                catch (Exception)
                {
                    // Files TagLib cannot read are left out.
                    continue;
                }

                string name = song.Path.Substring(song.Path.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
                int index = grid.Rows.Add(name, tags.title, tags.artist, tags.album);
                grid.Rows[index].Tag = tags;
            }
        }

        private static string CellText(DataGridViewRow row, int column)
        {
            return Convert.ToString(row.Cells[column].Value);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            grid.EndEdit();

            foreach (DataGridViewRow row in grid.Rows)
            {
                SongTags tags = (SongTags)row.Tag;
                string title = CellText(row, 1);
                string artist = CellText(row, 2);
                string album = CellText(row, 3);

                if (title == tags.title && artist == tags.artist && album == tags.album)
                    continue;

                try
                {
                    using (TagLib.File file = TagLib.File.Create(tags.path))
                    {
                        if (title != tags.title)
                            file.Tag.Title = title;
                        if (artist != tags.artist)
                            file.Tag.Performers = new string[] { artist };
                        if (album != tags.album)
                            file.Tag.Album = album;
                        file.Save();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Could not save the tags of " + tags.path + ":\n" + ex.Message, "Bririvel",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.grid = new System.Windows.Forms.DataGridView();
            this.fileColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.titleColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.artistColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.albumColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            //
            // grid
            //
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.fileColumn,
            this.titleColumn,
            this.artistColumn,
            this.albumColumn});
            this.grid.Location = new System.Drawing.Point(12, 12);
            this.grid.Name = "grid";
            this.grid.RowHeadersVisible = false;
            this.grid.Size = new System.Drawing.Size(660, 360);
            this.grid.TabIndex = 0;
            //
            // fileColumn
            //
            this.fileColumn.HeaderText = "File";
            this.fileColumn.Name = "fileColumn";
            this.fileColumn.ReadOnly = true;
            this.fileColumn.Width = 180;
            //
            // titleColumn
            //
            this.titleColumn.HeaderText = "Title";
            this.titleColumn.Name = "titleColumn";
            this.titleColumn.Width = 170;
            //
            // artistColumn
            //
            this.artistColumn.HeaderText = "Artist";
            this.artistColumn.Name = "artistColumn";
            this.artistColumn.Width = 140;
            //
            // albumColumn
            //
            this.albumColumn.HeaderText = "Album";
            this.albumColumn.Name = "albumColumn";
            this.albumColumn.Width = 140;
            //
            // okButton
            //
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(516, 382);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            //
            // cancelButton
            //
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(597, 382);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            //
            // Editor
            //
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(684, 417);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.MinimizeBox = false;
            this.Name = "Editor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Tag editor";
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
