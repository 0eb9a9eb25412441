/*
 * Models an album backed by one folder of audio files. getSongs builds a Song for each file whose
 * extension is in the global type list, then names the album from the album and artist tags most
 * songs share, falling back to the folder name. AddAlbumButtons attaches four buttons to a Cover
 * and keeps the info button so CheckInfoButton can enable it once itemList has entries. Every
 * method but the constructors is virtual.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Bririvel._2D;
using Bririvel._3D;
using Bririvel.Core;
using Bririvel.Core.SongType;
using System.Collections.Generic;
using Amazon.ECS.Model;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Runtime.InteropServices; 

namespace Bririvel.Core
{
	public class Album
	{
		/// <summary>
		/// Holds the Song objects built by getSongs, in file-name order; 5 is only the starting
		/// capacity.
		/// </summary>
		public ArrayList songs = new ArrayList(5);
		public bool textureReady = true;
		public bool downloadCoverHasBeenTried = false;
		public string path;
		public string artist;
		public string name;
		public bool downloadHasBeenTried = false;
		public static int Classic = 0;
		public static int Playlist = 1;
		public string fullname;

		public string fullname2;

		public System.Guid guid;
		public string path_overide;

		public System.Collections.Generic.List<Item> itemList; // amazon info;

		protected Bririvel._2D.Button infoButton;

		public Album()
		{
		}
		
		public Album(string path)
		{
			this.path = path;
			name = path;
		}

		/// <summary>
		/// Get Song from disc files
		/// </summary>
		public virtual void getSongs()
		{
			string[] type_ok = Global.g_FileTypes;

			DirectoryInfo di = new DirectoryInfo(path);
			FileInfo[] rgFi = di.GetFiles("*.*");
			// Mono lists a folder in no set order; tracks go by file name, as Windows lists them.
			Array.Sort(rgFi, (f1, f2) => string.CompareOrdinal(f1.Name, f2.Name));
			bool isMusicFile;
			foreach (FileInfo fi in rgFi)
			{
				isMusicFile = false;
				for (int j = 0; j < type_ok.Length; j++)
				{
					// Both sides are lowered, so a listed ".mp3" also accepts "SONG.MP3"; ".m3u"
					// is refused even when listed, so playlist files never become songs.
					if (fi.Extension.ToLower().Equals(type_ok[j].ToLower())  && !type_ok[j].ToLower().Equals(".m3u") )
					{
						isMusicFile = true;
						break;
					}
				}
				if (isMusicFile)
				{
					Song song = SongManager.GetSongFromFileInfo(fi);
					song.GetInfo();
					songs.Add(song);
				}
			}

			// look for best tag: the album and artist tags that most songs carry
			Hashtable tagCounts = new Hashtable();
			foreach (Song song in songs)
			{
				// The newline keeps pairs apart: album "AB" with artist "C" and album "A" with
				// artist "BC" give different keys.
				string tag = song.getAlbumName() + "\n" + song.getArtistName();
				Counter count = (Counter)tagCounts[tag];
				
				if (count == null)
				{
					Counter newCount = new Counter();
					newCount.value=1;
					tagCounts[tag] = newCount;
				}
				else
				{
					count.value++;
				}
			}
			int  bestCount = 0 ;
			Song best_song = null ;
			foreach (Song song in songs)
			{
				Counter count = (Counter)tagCounts[song.getAlbumName() + "\n" + song.getArtistName()];
				// Only a strictly higher count replaces best_song, so ties go to the earliest
				// file; tags A/X, B/Y, A/X count 2, 1, 2 and pick the first file.
				if (count != null && count.value>bestCount)
				{
					bestCount = count.value;
					best_song = song;
				}
			}
			// ok turns true when either tag is non-empty, so one known tag is enough.
			bool ok = false;
			if ( best_song != null)
			{
				name = best_song.getAlbumName();
				artist = best_song.getArtistName();
			    if (name != null && !name.Equals(string.Empty))
				{
					ok = true;
				}
				if (artist != null && !artist.Equals(string.Empty))
				{
					ok = true;
				}
			}
			if (!ok)
			{
				// Takes the text after the last slash of either kind: "C:\Music\Foo" gives "Foo";
				// with no slash, -1 + 1 keeps the whole path. An empty folder also ends here.
				artist = path.Substring(Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/')) + 1);
				name="";
			}
			// Joins artist and name with no separator; computeFullName builds the " - " form
			// instead.
			fullname = artist + name ;
		}

		internal virtual void computeFullName()
		{
			if (name.Equals(string.Empty))
			{
				fullname = artist ;
			}
			else
			{
				fullname = artist + " - " + name ;
			}
		}

		public virtual bool OnMouseDoubleclick(object sender, MouseEventArgs e)
		{
			Global.g_themeManager.Reverse();
			return true;
		}

		public virtual bool OnMouseUp(object sender, MouseEventArgs e)
		{
			return false;
		}

		public virtual int AddAlbumButtons(Cover cover)
		{
			Bririvel._2D.Button[] buttons=new Bririvel._2D.Button[4];
			int number=0;

			#region Buttons for this album
			// Each button is stored at number, and number is bumped only after its Click handler
			// is wired, so the four buttons fill indexes 0 to 3.
			buttons[number] = new GlowingButton("bt_play",338,135,192,192, "Play all");
			buttons[number++].Click += new Bririvel._2D.Button.OnClick(Global.PlayNow);

			buttons[number] = new GlowingButton("bt_mode3",1,135,192,192, "More info on this album");
			// Starts disabled and is kept in infoButton so CheckInfoButton can switch it on later.
			buttons[number].Enabled = false;
			infoButton = buttons[number];
			buttons[number++].Click += new Bririvel._2D.Button.OnClick(Global.BuyCDFromAmazon);

			buttons[number] = new GlowingButton("bt_explorer",338,135,192,192, "Open in Windows explorer");
			buttons[number++].Click += new Bririvel._2D.Button.OnClick(Global.OpenInWindowsExplorer);

			buttons[number] = new GlowingButton("bt_delete",338,135,192,192, "Close disc");
			buttons[number++].Click += new Bririvel._2D.Button.OnClick(Global.CloseDisc);

			foreach (Bririvel._2D.Button b in buttons)
			{
				cover.objets.Add(b);
				b.OnCreateDevice(Global.g_device);
				b.OnResetDevice();
			}
			#endregion
			return number;
		}

		internal virtual void CheckInfoButton()
		{
			if (infoButton == null)
				return;
			// A null or empty itemList switches the button off again.
			if (this.itemList != null && this.itemList.Count>0)
			{
				infoButton.Enabled = true;
			}
			else
			{
				infoButton.Enabled = false;
			}
		}

		/// <summary>
		/// change song order into playlist, occurs when User use drag'n'drop
		/// </summary>
		internal virtual void ChangeOrder(Bririvel.Core.SongType.Song dragSong, Song dest_song)
		{
		}

	}
}
