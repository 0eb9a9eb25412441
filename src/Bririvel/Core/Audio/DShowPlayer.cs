/*
 * Plays an audio file through a DirectX AudioVideoPlayback Audio object held in one field behind
 * IPlayer; Play replaces that object, while Stop and Pause act only when one exists.
 */
using System;
using Microsoft.DirectX.AudioVideoPlayback;

namespace Bririvel.Core.Audio
{
	internal class DShowPlayer : IPlayer
	{
		Microsoft.DirectX.AudioVideoPlayback.Audio dsaudio;
		#region IPlayer Members

		public bool Play(string _fileName)
		{
			try 
			{
				Stop();
				if (dsaudio != null)
					dsaudio.Dispose();
				// Passing true opens the file with autorun, so playback starts without a separate
				// Play call.
				dsaudio =  new Microsoft.DirectX.AudioVideoPlayback.Audio(_fileName, true);
				return true;
			} 
			catch
			{
				return false;
			}
		}

		public void Stop()
		{
		 if (dsaudio != null)
		 {
			dsaudio.Stop();
		 }
 
		}

		public void Deinit()
		{
		}

		public void Init(int handle)
		{
		}

		public float getCurrentPercent()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public bool Pause()
		{
			if (dsaudio != null)
			{
				dsaudio.Pause();
			}
			// True only when an object exists and is not marked paused after the Pause call.
			return dsaudio != null && !dsaudio.Paused;


		}

		public void setCurrentPercent(float percent)
		{
		}

		public void SetVolume(float volume)
		{
		}

		public float getTotalTime()
		{
			return 10 ;
		}

		public float getCurrentTime()
		{
			return 0 ;
		}

		#endregion
	}
}
