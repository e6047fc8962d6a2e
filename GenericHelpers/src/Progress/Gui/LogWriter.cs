/*
 * A user control that gathers timestamped log lines in a read-only rich text box and can save them
 * as a text file. Each write method first checks InvokeRequired and, when called from another
 * thread, calls itself again synchronously on the control's thread through the private generic
 * delegates, so the text box is only touched there. Plain lines use the box's own fore color;
 * error and exception lines are colored red by setting SelectionColor before appending. SaveToFile
 * picks its target from the command-line options, either a timestamped file under a desktop log
 * folder or a path chosen in the save dialog.
 */
using System;
using System.Windows.Forms;
using System.IO;
using GenericHelpers.Dialogs;
using GenericHelpers.CommandLine;
using DalreVia.Plugins.Logging;
using GenericHelpers.Properties;
using System.Drawing;

namespace GenericHelpers.Progress.Gui
{
    public partial class LogWriter : UserControl, ILogWriter
    {
        /// <summary>
        /// The framework's MethodInvoker takes no arguments; these one- and two-argument delegates
        /// let Invoke re-enter the write methods, with the arguments handed over as the object
        /// array.
        /// </summary>
        private delegate void MethodInvoker<T>(T arg1);
        private delegate void MethodInvoker<T, V>(T arg1, V arg2);

        public LogWriter()
        {
            InitializeComponent();
        }

        #region ILogWriter Members

        public string Content
        {
            get
            {
                return richTextBox1.Text;
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Logs als Array von Zeilen zurück.
        /// </summary>
        public string[] Lines
        {
            get { return richTextBox1.Lines; }
        }

        /// <summary>
        /// Fügt eine neue Zeile dem LogWriter hinzu.
        /// </summary>
        /// <param name="line"></param>
        public void Write(string line)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker<string>(Write), new object[] { line });
                return;
            }

            // Reset to the normal color first, so the appended text is not drawn in the red left
            // behind by an earlier error line.
            richTextBox1.SelectionColor = richTextBox1.ForeColor;
            // Each entry reads as the date (yyyy-MM-dd), two spaces, the long time string, " - "
            // and the line, ending with a line break.
            richTextBox1.AppendText(string.Format("{0} - {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd") + "  " + DateTime.Now.ToLongTimeString(), line));
            // Only this method scrolls to the newest text; the error and exception writers leave
            // the view where it is.
            richTextBox1.ScrollToCaret();
        }

        public void WriteDebug(string line)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker<string>(WriteDebug), new object[] { line });
                return;
            }
        }

        /// <summary>
        /// Schreibt einer Fehlermeldung in den LogWriter.
        /// </summary>
        /// <param name="line"></param>
        public void WriteError(string line)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker<string>(WriteError), new object[] { line });
                return;
            }

            richTextBox1.SelectionColor = Color.Red;
            richTextBox1.AppendText(string.Format("{0} - FEHLER: {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd") + "  " + DateTime.Now.ToLongTimeString(), line));
        }

        public void WriteException(Exception e)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker<Exception>(WriteException), new object[] { e });
                return;
            }

            // Every line returned for the exception becomes its own red entry with its own
            // timestamp.
            foreach (var line in ExceptionUtils.ExceptionMessage(e))
            {
                richTextBox1.SelectionColor = Color.Red;
                richTextBox1.AppendText(string.Format("{0} - {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd") + "  " + DateTime.Now.ToLongTimeString(), line));
            }
        }
        public void WriteException(string message, Exception e)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker<string, Exception>(WriteException), new object[] { message, e });
                return;
            }

            richTextBox1.SelectionColor = Color.Red;
            richTextBox1.AppendText(string.Format("{0} - FEHLER: {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd") + "  " + DateTime.Now.ToLongTimeString(), message));
            // After the timestamped FEHLER line for the message, the exception details follow
            // indented by two spaces and without timestamps.
            foreach (var line in ExceptionUtils.ExceptionMessage(e))
            {
                richTextBox1.SelectionColor = Color.Red;
                richTextBox1.AppendText(string.Format("  {0}" + Environment.NewLine, line));
            }
        }


        /// <summary>
        /// Unlike the write methods, this one does not marshal to the control's thread; it reads
        /// Lines and shows dialogs on the calling thread.
        /// </summary>
        public void SaveToFile()
        {
            string uri = string.Empty;

            var options = CommandLineOptionSet.GetCommandLineArgument();

            // With the evaluate option no dialog is shown. The log goes to
            // Desktop\Logs\DalreVia-CMD, or to a subfolder there named by the folder option.
            if (options.ContainsKey(Resources.Global_Evaluate))
            {
                uri = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "Logs", "DalreVia-CMD");

                if (options.ContainsKey(Resources.Global_Folder))
                {
                    uri = Path.Combine(uri, options[Resources.Global_Folder]);
                }

                // If the folder cannot be created, an error dialog is shown and nothing is saved.
                if (!Directory.Exists(uri))
                {
                    try
                    {
                        Directory.CreateDirectory(uri);
                    }
                    catch (Exception eEx)
                    {
                        ExceptionDialog.Show(Resources.LogWriter_An_error_occurred_while_creating_the_folder_for_batch_processing_, eEx, ExceptionDialogButtons.ButtonOk);
                        return;
                    }
                }

                // The name has one-second resolution, so two saves within the same second target
                // the same file, and File.CreateText overwrites it.
                uri = Path.Combine(uri, string.Format("{0:yyyy-MM-dd__HH-mm-ss}", DateTime.Now) + "-log.txt");
            }
            else
            {
                // Cancelling the dialog leaves without writing anything.
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                uri = saveFileDialog1.FileName;
            }

            try
            {
                StreamWriter output = File.CreateText(uri);

                // The text box's lines are written one per file line, so the colors are lost in
                // the file.
                foreach (string line in Lines)
                {
                    output.WriteLine(line);
                }

                output.Close();
            }
            catch (Exception e)
            {
                ExceptionDialog.Show(Resources.LogWriter_An_error_occurred_while_writing_the_log_file_, e, ExceptionDialogButtons.ButtonOk);
            }
        }

        public void ScrollDown()
        {
            richTextBox1.ScrollToCaret();
        }

        #endregion
    }
}
