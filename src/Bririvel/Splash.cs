/*
 * Windows Forms splash form with an internal fini flag and empty load handler.
 */
using System;
using System.Resources;
using System.Windows.Forms;


namespace Bririvel
{
	public class Splash : System.Windows.Forms.Form
	{
		internal bool fini = false;


		private void Splash_Load (object sender, System.EventArgs e)
		{
		}


	}
}
