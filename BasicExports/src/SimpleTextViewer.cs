/*
 * Form that shows lines of text in a rich text box and lets the user save them to a text file
 * chosen in a save dialog.
 */
using System;
using System.Windows.Forms;
using System.IO;
using BasicExports.Properties;

namespace BasicExports
{
	public partial class SimpleTextViewer : Form
	{
		public SimpleTextViewer()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}

        /// <summary>
        /// Passes straight through to the rich text box, one array entry per line.
        /// </summary>
        public string[] Lines
        {
            get
            {
                return richTextBox1.Lines;
            }
            set
            {
                richTextBox1.Lines = value;
            }
        }

        void Button2_Click(object sender, EventArgs e)
		{
			SaveFileDialog save = new SaveFileDialog();
			save.DefaultExt = "txt";
			save.Filter = Resources.SimpleTextViewer_Text_files___txt_All_files____;
			save.Title = Resources.SimpleTextViewer_Save_Project_Information_as;

			if (save.ShowDialog() != DialogResult.OK)
				return;
			
			// File.CreateText creates or overwrites the file; each line gets a line terminator, so
			// the file ends with one.
			using (TextWriter tw = File.CreateText(save.FileName)) {
				foreach (string l in richTextBox1.Lines)
				{
					tw.WriteLine(l);
				}
				tw.Close();
			}
		}
	}
}
