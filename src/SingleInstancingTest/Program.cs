/*
 * Entry point. Main counts launches in the settings, loads file associations and builds a test
 * font; if any of this fails it offers help and exits. GoGoGo then keys a SingleInstanceTracker on
 * "Bririvel". The first instance launches the FakeWindow enforcer, and later instances forward
 * their arguments to it.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using SingleInstancing;
using Bririvel.Core;

#endregion


namespace SingleInstancingTest
{
	static class Program
	{
		public static Bririvel.FakeWindow fw;
		static SingleInstanceTracker tracker;

		public static void GoGoGo(string[] args)
		{
			tracker = new SingleInstanceTracker(
				"Bririvel",
				new SingleInstanceEnforcerRetriever(GetSingleInstanceEnforcer)
				);

			if (tracker.IsFirstInstance)
			{

				// The enforcer is the FakeWindow created in GetSingleInstanceEnforcer. A return
				// code of 1 closes it at once.
				int retcode = ((Bririvel.FakeWindow)tracker.Enforcer).Launch(args);

				if (retcode == 1)
				{
					((Bririvel.FakeWindow)tracker.Enforcer).Close();
					return;

				}
			}

			else
			{

				// The arguments are joined with a ";" after each one, so {"a","b"} becomes "a;b;".
				string message = "";

				foreach (string s in args)
				{
					message += s;
					message += ";";
				}
			

				// If sending to the first instance fails, this instance quits quietly.
				try
				{
					tracker.SendMessageToFirstInstance(message);
				}
				catch
				{
				}



			}
		}


		[STAThread]
		static void Main(string[] args)
		{


			Bririvel.Properties.Settings.Default.NbrUse = Bririvel.Properties.Settings.Default.NbrUse + 1;
			Bririvel.Properties.Settings.Default.Save();


			
			

			// Any exception in these steps is reported as a DirectX problem, and the program
			// returns whatever the user picks.
			try
			{


				// Create an instance of this class to test directx support
				System.Console.WriteLine("LoadFileAssociation");
				FileAssociation.LoadFileAssociation();

				Global.g_search_string = "coucou";


				Bririvel._2D.OFont2 test_font_tahoma_10 = new Bririvel._2D.OFont2(10, 31, "Tahoma");

			}
			catch (Exception)
			{
				DialogResult result = MessageBox.Show(null, "There were a problem during DirectX initialization. Do you want to go online to find a solution ?", "DirectX error", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

				if (result == DialogResult.Yes)
				{
					System.Diagnostics.Process.Start("http://www.media-player.example/Reqs/"); 
					return;
				}


				return;
			}



			int exitCode = 0;
			try
			{
				Program.GoGoGo(args);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				exitCode = -1;
			}
			finally
			{
				if (tracker != null)
				{
					tracker.Dispose();
				}
				if (fw != null)
				{
					fw.Close();
				}
				// The process ends with -1 if GoGoGo threw and 0 otherwise, after the tracker is
				// disposed and the window closed.
				Environment.Exit(exitCode);
			}


		}

		static ISingleInstanceEnforcer GetSingleInstanceEnforcer()
		{
			fw = new Bririvel.FakeWindow();
			return fw;
		}



	}
}
