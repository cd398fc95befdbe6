using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;

namespace Raylib.IO
{
	/// <summary>
	/// Wraps the winmm sndPlaySoundA call; every public method here funnels into it, either on the
	/// calling thread or on a new SoundThread.
	/// </summary>
	public class WaveFile
	{
		// Import the Windows multimedia sound command
		[DllImport("winmm.dll",EntryPoint="sndPlaySoundA")]
		private static extern int sndPlaySoundA(string lpszSoundName,int uFlags);
		// Flags for performing the sound
		private const int SND_ASYNC=0x1;
		private const int SND_NODEFAULT=0x2;
		private const int SND_LOOP=0x8;
		private const int SND_NOSTOP=0x10;
		/// <summary>
		/// Builds the options that will be passed to the underlying Win32 function.
		/// </summary>
		private static int BuildOptions(bool Synchronous,bool NoDefault,bool Loop,bool NoStop)
		{
			int Options=0;
			// Assignment rather than addition is fine only because Options is still zero here; the
			// other flags are added, so each must stay a distinct bit.
			if (!Synchronous) Options=SND_ASYNC;
			if (NoDefault) Options+=SND_NODEFAULT;
			if (Loop) Options+=SND_LOOP;
			if (NoStop) Options+=SND_NOSTOP;
			return(Options);
		}

		/// <summary>
		/// Play a wave file in the foreground.
		/// </summary>
		/// <param name="WaveFileName">The full path and filename of the wave file to play.</param>
		public static int Play(string WaveFileName,bool Synchronous,bool NoDefault,bool Loop,bool NoStop)
		{
			// Returns the raw Win32 result, which is nonzero on success and zero on failure; no
			// exception is raised for a missing file.
			return(sndPlaySoundA(WaveFileName,BuildOptions(Synchronous,NoDefault,Loop,NoStop)));
		}

		/// <summary>
		/// Player Wave in foreground
		/// </summary>
		/// <param name="WaveFileName">The Wave File Name</param>
		/// <param name="Synchronous">synchronous</param>
		public static int Play(string WaveFileName,bool Synchronous)
		{
			// Pass the arguments off to the above routine
			return(Play(WaveFileName,Synchronous,false,false,false));
		}
		/// <summary>
		/// Player Wave in foreground
		/// </summary>
		/// <param name="WaveFileName">The Wave File Name</param>
		public static int Play(string WaveFileName)
		{
			// Same as Play(WaveFileName,true); Synchronous true means SND_ASYNC is not set, so the
			// call blocks until the sound ends.
			return(Play(WaveFileName,true,false,false,false));
		}
		/// <summary>
		/// Player a wave file in the background
		/// </summary>
		/// <param name="WaveFileName">The Wave filename</param>
		/// <param name="Synchronous">syncronous</param>
		public static void PlayBackground(string WaveFileName,bool Synchronous,bool NoDefault,bool Loop,bool NoStop)
		{
			// Dummy class
			new SoundThread(WaveFileName,BuildOptions(Synchronous,NoDefault,Loop,NoStop));
		}
		/// <summary>
		/// Player a wave file in the background
		/// </summary>
		/// <param name="WaveFileName">The Wave filename</param>
		/// <param name="Synchronous">syncronous</param>
		public static void PlayBackground(string WaveFileName,bool Synchronous)
		{
			// Pass control off to the above routine
			PlayBackground(WaveFileName,Synchronous,false,false,false);
		}
		/// <summary>
		/// Player a wave file in the background
		/// </summary>
		/// <param name="WaveFileName">The Wave filename</param>
		public static void PlayBackground(string WaveFileName)
		{
			// Pass control off to the above routine
			PlayBackground(WaveFileName,true,false,false,false);
		}
		/// <summary>
		/// Dummy class a handle the booring stuff
		/// </summary>
		private class SoundThread
		{
			private string FileName;
			private int Options;
			private Thread thread;

			/// <summary>
			/// The constructor starts the thread itself, so creating the object is all that callers
			/// need to do; nothing keeps a reference to it.
			/// </summary>
			public SoundThread(string FileName,int Options)
			{
				this.FileName=FileName;
				this.Options=Options;

				// Start the musical part
				thread=new Thread(new ThreadStart(this.Play));
				thread.Start();
			}
			/// <summary>
			/// With SND_ASYNC the API call returns at once and the thread ends soon after, while
			/// the sound keeps playing.
			/// </summary>
			private void Play()
			{
				// Play that funky music be it Synchronous or Asynchronous
				sndPlaySoundA(FileName,Options);

				// When all else falls just kill the thread
				thread.Abort();
			}
		}
	}
}
