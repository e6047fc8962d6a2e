using System;
using System.Windows.Forms;

namespace DalreVia
{
	/// <summary>
	/// The program's main window.
	/// </summary>
	partial class MainForm : Form
	{
		public MainForm()
		{
			Text = Application.ProductName;
		}
	}
}
