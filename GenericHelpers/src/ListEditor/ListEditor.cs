using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GenericHelpers.ListEditor
{
    /// <summary>
    /// Edits a list of strings, one entry per line. OK takes the edited lines; after Cancel the
    /// list stays as it was. The editor keeps its text between two ShowDialog calls.
    /// </summary>
    public class ListEditor : Form
    {
        private List<string> filterListItems;
        private TextBox textBoxList;
        private Button buttonOk;
        private Button buttonCancel;

        public ListEditor(List<string> items, string title)
        {
            filterListItems = items != null ? new List<string>(items) : new List<string>();
            InitializeComponent();
            Text = title;
            textBoxList.Lines = filterListItems.ToArray();
        }

        public List<string> FilterListItems
        {
            get { return filterListItems; }
        }

        private void InitializeComponent()
        {
            textBoxList = new TextBox
            {
                Multiline = true,
                ScrollBars = ScrollBars.Both,
                WordWrap = false,
                AcceptsReturn = true,
                Dock = DockStyle.Fill
            };
            buttonOk = new Button { Text = "OK" };
            buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            buttonPanel.Controls.AddRange(new Control[] { buttonCancel, buttonOk });
            buttonOk.Click += ButtonOkClick;

            SuspendLayout();
            Controls.Add(textBoxList);
            Controls.Add(buttonPanel);
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(520, 420);
            MinimumSize = new System.Drawing.Size(300, 200);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(true);
        }

        /// <summary>
        /// Decides whether OK takes the edited entries; a refused list keeps the dialog open.
        /// </summary>
        protected virtual bool AcceptItems(List<string> items)
        {
            return true;
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            var items = new List<string>();
            foreach (var line in textBoxList.Lines)
            {
                if (line.Trim().Length > 0)
                {
                    items.Add(line);
                }
            }
            if (!AcceptItems(items))
            {
                return;
            }
            filterListItems = items;
            // set only here, since Mono closes the form as soon as DialogResult is set
            DialogResult = DialogResult.OK;
        }
    }
}
