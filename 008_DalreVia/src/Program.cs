using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DalreVia
{
	static class Program
	{
		/// <summary>
		/// The program's start.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
