/*
 * Starts the program by running Form1 as its main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace mbrowser
{
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			Application.Run(new Form1());
		}
	}
}
