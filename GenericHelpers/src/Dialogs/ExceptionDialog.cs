/*
 * Shows a modal dialog about an exception: a message label, a multi-select list of detail lines
 * and a row of OK, Ignore and Abort buttons with an optional "ignore next" checkbox. The static
 * Show sets Message and Exception, sets each button's visibility from the ExceptionDialogButtons
 * flags, runs ShowDialog and returns its result. Setting Details refills the list and widens its
 * horizontal scroll range to fit the longest line. The list's context menu can select every line
 * or copy the selected lines to the clipboard.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace GenericHelpers.Dialogs
{
    public partial class ExceptionDialog : Form
    {
        public ExceptionDialog()
        {
            InitializeComponent();

            // Takes the icon and title of the first open form so the dialog matches the
            // application; with no open forms, the values set in InitializeComponent stay.
            if (Application.OpenForms.Count > 0)
            {
                Icon = Application.OpenForms[0].Icon;
                Text = Application.OpenForms[0].Text;
            }
        }

        public bool ShowIgnoreNext
        {
            get { return ignoreNextCheckBox.Visible; }
            set { ignoreNextCheckBox.Visible = value; }
        }

        public bool IgnoreNext
        {
            get { return ignoreNextCheckBox.Checked; }
            set { ignoreNextCheckBox.Checked = value; }
        }

        public string Message
        {
            get { return infoLabel.Text; }
            set { infoLabel.Text = value; }
        }

        public Exception Exception
        {
            // Write-only: the exception is turned into detail lines by
            // ExceptionUtils.ExceptionMessage and is not kept.
            set { Details = ExceptionUtils.ExceptionMessage(value); }
        }

        public string[] Details
        {
            set
            {
                // Clearing first makes each assignment replace the earlier lines instead of
                // appending to them.
                detailsListBox.Items.Clear();

                detailsListBox.Items.AddRange(value);

                // With no items, HorizontalExtent keeps whatever value it had before.
                if (detailsListBox.Items.Count > 0)
                {
                    // The extent is measured from the widest detail line, so the horizontal
                    // scroll range fits every line's width.
                    int width = 0;
                    using (System.Drawing.Graphics graphics = detailsListBox.CreateGraphics())
                    {
                        foreach (object item in detailsListBox.Items)
                        {
                            // MeasureString returns a float and the cast truncates it, so a line
                            // measured at 180.7 counts as 180.
                            width = Math.Max(width,
                                (int)
                                graphics.MeasureString(item.ToString(), detailsListBox.Font).
                                    Width);
                        }
                    }
                    detailsListBox.HorizontalExtent = width;
                }
            }
        }

        public static DialogResult Show(string message, Exception exception, ExceptionDialogButtons buttons, out bool ignoreNext)
        {
            DialogResult dialogResult;
            using (ExceptionDialog dialog = new ExceptionDialog())
            {
                // An out parameter must be assigned on every path; it stays false unless the
                // IgnoreNext flag was passed.
                ignoreNext = false;
                bool anyIgnore = false;
                dialog.Message = message;
                dialog.Exception = exception;
                // Each flag is tested on its own, so any combination of buttons can show; if no
                // button flag is set, no button is visible.
                if ((buttons & ExceptionDialogButtons.ButtonOk) == ExceptionDialogButtons.ButtonOk)
                {
                    dialog.buttonOk.Visible = true;
                }
                else
                {
                    dialog.buttonOk.Visible = false;
                }

                if ((buttons & ExceptionDialogButtons.ButtonIgnore) == ExceptionDialogButtons.ButtonIgnore)
                {
                    dialog.buttonIgnore.Visible = true;
                }
                else
                {
                    dialog.buttonIgnore.Visible = false;
                }

                if ((buttons & ExceptionDialogButtons.ButtonAbort) == ExceptionDialogButtons.ButtonAbort)
                {
                    dialog.buttonAbort.Visible = true;
                }
                else
                {
                    dialog.buttonAbort.Visible = false;
                }

                if ((buttons & ExceptionDialogButtons.ButtonIgnoreNext) == ExceptionDialogButtons.ButtonIgnoreNext)
                {
                    dialog.ShowIgnoreNext = true;
                    anyIgnore = true;
                }
                else
                {
                    dialog.ShowIgnoreNext = false;
                }

                dialogResult = dialog.ShowDialog();

                // The checkbox is read only when it was shown, so a hidden checkbox's state is
                // never reported.
                if (anyIgnore)
                {
                    ignoreNext = dialog.IgnoreNext;
                }
            }

            return dialogResult;
        }

        public static DialogResult Show(string message, Exception exception, ExceptionDialogButtons buttons)
        {
            bool ignoreNext;

            // The ignoreNext output is dropped for callers that don't need it.
            return Show(message, exception, buttons, out ignoreNext);
        }

        private void ToolStripMenuItemCopy_Click(object sender, EventArgs e)
        {
            if (detailsListBox.SelectedItems.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                // The items are the strings passed to Details; each one is followed by a line
                // break, so two selected lines copy as two text lines.
                foreach (string item in detailsListBox.SelectedItems)
                {
                    sb.AppendLine(item);
                }
                Clipboard.Clear();
                Clipboard.SetText(sb.ToString());
            }
        }

        private void ToolStripMenuItemSelectAll_Click(object sender, EventArgs e)
        {
            // Selecting every index works because the list allows multiple selection
            // (MultiExtended); each call adds one line to the selection.
            for (int i = 0; i < detailsListBox.Items.Count; i++)
            {
                detailsListBox.SetSelected(i, true);
            }
        }
    }
}
