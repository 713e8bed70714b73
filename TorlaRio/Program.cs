/*
 * Runs the TorlaRio main window as the application's message loop, on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace TorlaRio
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new TorlaRio());
		}
	}
}
