/*
 * Draws one album's panel into an off-screen 512x512 render-target texture that callers fetch with
 * GetTexture: faded and small cover art, artist and album name, a row of album buttons and 16 song
 * rows that can scroll. changeAlbum must run first: it rebuilds the buttons, resets the slider and
 * stores the album. After that, slider moves and GoUp/GoDown change index, and the rows are
 * refilled from it. OnResetDevice creates the texture and OnLostDevice disposes it; OnFrameRender2
 * draws nothing while it is null. For playlist albums, StartDrag, SetDestSong and StopDrag move a
 * song to a new place.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;
using Bririvel.Core;
using Bririvel.Core.SongType;
using Bririvel._2D;
using Button = Bririvel._2D.Button;

namespace Bririvel._3D
{


	public class Cover : Objet
	{

		private Texture cover;
		private CDTexture CDTexture;

		/// <summary>
		/// Time of the last GoUp or GoDown that was accepted; calls within 200 ms of it are
		/// ignored.
		/// </summary>
		DateTime lastMove = DateTime.Now;

		private Slider slider;
		/// <summary>
		/// Number of album buttons that changeAlbum last added; PlaceCoverButtons uses it to centre
		/// the row.
		/// </summary>
		private int nbr_but;
		private Album album;
		private OFont font;
		/// <summary>
		/// Album position of the song shown in row 1; only OnSliderMove and changeAlbum change it.
		/// </summary>
		private int index;
		private bool has_slider;
		private Sprite sprite;
		/// <summary>
		/// Row 0 holds the all-songs entry, so rows 1 to 15 are left for real songs.
		/// </summary>
		private SongDisplayer[] songDisplayers = new SongDisplayer[16];

		private Song dragSong;

		private Song destSong;

		private bool isDragging;

		public Cover()
		{
			// Font
			this.font = new OFont(26, FontWeight.Normal, "tahoma");
			objets.Add(this.font);



			// Slider
			this.slider = new Slider("contrast_high", 496, Global.g_delta_y, this.songDisplayers.Length * Global.g_space_y);
			this.slider.SliderMove += new Slider.OnSliderMove(OnSliderMove);
			objets.Add(this.slider);
						 


			// Displayers
			for (int i = 0; i < this.songDisplayers.Length; i++)
			{
				this.songDisplayers[i] = new SongDisplayer(i);
				objets.Add(this.songDisplayers[i]);
			}
		}

		public override void OnResetDevice()
		{
			base.OnResetDevice();
			// Default-pool resources do not survive a lost device, so the render target is created
			// again on every reset.
			this.cover = new Texture(Global.g_device, 512, 512, 1, Usage.RenderTarget, Format.X8R8G8B8, Pool.Default);
			System.Console.WriteLine("new textyre");
			this.sprite = new Sprite(Global.g_device);

		}

		public override void OnLostDevice()
		{
			base.OnLostDevice();


			if (this.cover != null)
			{
				this.cover.Dispose();
				this.cover = null;
			}

			if (this.sprite != null)
			{
				this.sprite.Dispose();
				this.sprite = null;
			}
		}


		public Texture GetTexture()
		{
			return this.cover;
		}

		public void SetTexture(CDTexture texture)
		{
			this.CDTexture = texture;
		}

		private void OnSliderMove(int pos)
		{
			this.index = pos;
			this.SetAlbumFromIndex(album);
		}

		

		/// <summary>
		/// Row 0 always gets an AllSongsSong. Rows 1 to 15 take songs from index onward and get
		/// null past the end or when the album has no song list. Example: with 18 songs and index
		/// 4, rows 1 to 14 show songs 4 to 17 and row 15 is null.
		/// </summary>
		private void SetAlbumFromIndex(Album album)
		{
		

			int _pos = this.index;

			for (int i = 0; i < this.songDisplayers.Length; i++)
			{
				if (i == 0)
				{
					this.songDisplayers[i].setSong(album, new AllSongsSong(album), i, has_slider);
					
				}
				else
					if (album != null && album.songs != null)
					{
						if (_pos < album.songs.Count && _pos >= 0)
						{
							this.songDisplayers[i].setSong(album, (Song)album.songs[_pos], i, has_slider);
							_pos++;
						}
						else
						{
							this.songDisplayers[i].setSong(album, null, i, has_slider);
						}
					}
					else
					{
						this.songDisplayers[i].setSong(album, null, i, has_slider);
					}
			}

		} 




		internal void changeAlbum(Album album)
		{
			if (album == null)
				return;

			

			this.ClearCoverButtons();
			this.nbr_but = album.AddAlbumButtons(this);


			this.PlaceCoverButtons();

			this.index = 0;
			this.slider.ResetPosition();

			this.has_slider = false;

			this.slider.Actif = false;

			// A slider appears only when the album has 16 or more songs. Its element count is the
			// song count minus 16 plus 2, so 20 songs give 6 positions, 0 to 5. At position 5, row
			// 1 starts at song 5 and row 15 shows song 19.
			if (album.songs.Count >= this.songDisplayers.Length)
			{
				this.has_slider = true;
				this.slider.Actif = true;
				this.slider.setNbrElement(album.songs.Count - this.songDisplayers.Length + 1 + 1);
			}

			

		

			// The album is stored before the fill, so later slider moves and drags act on the new
			// album.
			this.album = album;
			this.SetAlbumFromIndex(album);
		}
		

		private void PlaceCoverButtons()
		{

			int w_but = 50;

			// Integer division centres the row on x 338. Example: 5 buttons give 5/2 = 2 and X =
			// 238, so the buttons sit at 238, 288, 338, 388 and 438.
			int X = 338 - this.nbr_but / 2 * w_but;

			int x = 0;


			foreach (Objet o in this.objets)
			{
				if (o is Button)
						if (!(o is Slider))
						{
					

							Button b = (Button)o;
							b.SetPosition(X + x * w_but, 135);
							x++;
						}
			}
		}

		private void ClearCoverButtons()
		{
			// The loop runs over a clone because removing items from an ArrayList while iterating
			// it would end the enumeration with an exception.
			System.Collections.ArrayList copy = (ArrayList)this.objets.Clone();

			foreach (Objet o in copy)
			{
				if (o is Button)
						if (!(o is Slider))
						{
							this.objets.Remove(o);
							o.OnLostDevice();
							o.OnDestroyDevice();
						}
			}
		}



		public override bool OnMouseWheel(object sender, MouseEventArgs e)
		{
			// Wheel events at or above g_delta_y are not passed on, so only the song list area
			// scrolls.
			if (e.Y <= Global.g_delta_y)
				return false;


			return base.OnMouseWheel(sender, e);
		}

		/// <summary>
		/// Empty on purpose: the children are drawn inside OnFrameRender2, onto the cover texture,
		/// through base.OnFrameRender.
		/// </summary>
		public override void OnFrameRender()
		{
		}

		public void OnFrameRender2()
		{

			if (Global.GetCurrentAlbum() == null)
				return;

			if (this.CDTexture == null)
				return;

			if (album == null)
				return;

			
			// Stays null between OnLostDevice and the next OnResetDevice.
			if (this.cover == null)
				return;


			album.CheckInfoButton();				


			// Sauvegarde de l'ancienne texture
			Surface oldTarget = Global.g_device.GetRenderTarget(0);
			// Récupération de la texture en cours de rendu
			Surface coverSurface = this.cover.GetSurfaceLevel(0);

			// Passage en texture de rendu
			Global.g_device.SetRenderTarget(0, coverSurface);
			Global.g_device.Clear(ClearFlags.Target, Color.FromArgb(64, 64, 64), 1, 0);



			Global.g_sprite.Begin(SpriteFlags.AlphaBlend);

			Texture t = CDTexture.texture;
			// When the theme's current CD texture has notexture set, the shared unknown texture is
			// drawn in its place.
			if (Global.g_themeManager.GetCurrentCDTexture() != null && Global.g_themeManager.GetCurrentCDTexture().notexture)
			{
				t = Global.g_unknowntexture.texture;
			}



			if (t != null)
			{
				// The same image is drawn twice: once stretched over the whole 512 texture at
				// alpha 20 as a faint background, and once as a 164x164 thumbnail at (10,10).
				Global.g_sprite.Draw2D(t, Rectangle.Empty, new SizeF(512, 512), new PointF(0, 0), Color.FromArgb(20, Color.White));
				Global.g_sprite.Draw2D(t, Rectangle.Empty, new SizeF(164, 164), new PointF(10, 10), Color.White);
			}

			Global.g_sprite.End();




			Global.g_sprite.Begin(SpriteFlags.AlphaBlend);
			if (Global.GetCurrentAlbum().artist != null)
			{
				int max = 30;
				string s = Global.GetCurrentAlbum().artist;
				// Text longer than 30 characters is cut to 27 characters plus "...", so it never
				// goes past 30.
				if (s.Length > max)
				{
					s = s.Substring(0, max - 3) + "...";
				}

				this.font.DrawText(null, s, new Rectangle(174, 10, 328, 100), DrawTextFormat.Center, Color.White);
			}
			if (Global.GetCurrentAlbum().name != null)
			{
				int max = 30;
				string s = Global.GetCurrentAlbum().name;
				if (s.Length > max)
				{
					s = s.Substring(0, max - 3) + "...";
				}
				this.font.DrawText(null, s, new Rectangle(174, 40, 328, 100), DrawTextFormat.Center, Color.White);
			}
			Global.g_sprite.End();

			// Grey strip at x 494, 18 wide and as tall as the slider's zy, drawn behind the slider
			// only when it is active.
			Global.g_sprite.Begin(SpriteFlags.AlphaBlend);
			//ruban
			if (this.has_slider)
				Global.g_sprite.Draw2D(Global.g_blacktexture, Rectangle.Empty, new SizeF(18, this.slider.zy),
					new PointF(494, Global.g_delta_y), Color.FromArgb(255, Color.FromArgb(128, 128, 128)));


			Global.g_sprite.End();
			Global.g_sprite.Begin(SpriteFlags.AlphaBlend);
			base.OnFrameRender();

			// While a drag is in progress, each row draws its drag line on top of the list.
			if (this.isDragging)
			{
				foreach (SongDisplayer sd in this.songDisplayers)
				{
					sd.RenderDragLine();
				}
			}

			Global.g_sprite.End();



			// Rétablissement de la texture

			Global.g_device.SetRenderTarget(0, oldTarget);
			// GetRenderTarget and GetSurfaceLevel each hand back surface objects, so both are
			// released once the old target is restored.
			oldTarget.Dispose();
			coverSurface.Dispose(); 
		}






		internal void GoDown()
		{
			if ((DateTime.Now - lastMove).TotalMilliseconds< 200)
				return;

			// Example: with 20 songs, index can reach 5 at most, because the check accepts only 0
			// to 4 before moving one step.
			if (this.has_slider)
				if (this.index <= this.album.songs.Count - this.songDisplayers.Length)
				{
					// Through the slider, as GoUp, so its position follows the list.
					this.slider.SetPosition(this.index + 1);
				}

			lastMove = DateTime.Now;
		}

		internal void GoUp()
		{
			if ((DateTime.Now - lastMove).TotalMilliseconds <200)
				return;

			if (this.has_slider)
				this.slider.GoUp();

			lastMove = DateTime.Now;
		
		}

		public void StartDrag(Song source_song)
		{
			// Drags only begin in playlists, and never from the all-songs row.
			if(this.album as AlbumPlaylist != null)
				if(source_song as AllSongsSong == null)
				{
					dragSong = source_song;
					isDragging = true;
				}
		}
		

		public void SetDestSong(Song destSong)
		{
			this.destSong = destSong;
		}

		public void StopDrag()
		{
			if (this.album as AlbumPlaylist != null)
				if (this.isDragging)
				{
					this.isDragging = false;
					// The order changes in the album first, then the rows are refilled at the same
					// index. dragSong is kept and still returned by GetDragSong.
					this.album.ChangeOrder(this.dragSong, this.destSong);

					SetAlbumFromIndex(this.album);
				}
		}

		public bool IsDragging()
		{
			return this.isDragging;
		}

		internal Song GetDragSong()
		{
			return this.dragSong;
		}
	}
}
