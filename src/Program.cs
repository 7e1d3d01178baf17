/*
 * Starts the application by running the vmrunGUI form with visual styles.
 */
using System;
using System.Windows.Forms;

namespace Welsavio
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new vmrunGUI());
		}
	}
}
