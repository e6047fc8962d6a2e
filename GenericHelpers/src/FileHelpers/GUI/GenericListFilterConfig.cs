using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GenericHelpers.FileHelpers.GUI
{
    /// <summary>
    /// A check list of all items with the selected ones checked; OK makes the checked ones the
    /// new selection.
    /// </summary>
    public class GenericListFilterConfig : Form
    {
        private string[] items;
        private Label labelHeader;
        private Label labelDescription;
        private CheckedListBox checkedListBoxItems;
        private Button buttonOk;
        private Button buttonCancel;

        public GenericListFilterConfig()
        {
            InitializeComponent();
        }

        public string Title
        {
            set { Text = value; }
        }

        public string Header
        {
            set { labelHeader.Text = value; }
        }

        public string Description
        {
            set { labelDescription.Text = value; }
        }

        public string[] AllItems
        {
            set
            {
                checkedListBoxItems.Items.Clear();
                if (value != null)
                {
                    checkedListBoxItems.Items.AddRange(value);
                }
                CheckItems();
            }
        }

        public string[] Items
        {
            get { return items; }
            set
            {
                items = value;
                CheckItems();
            }
        }

        private void CheckItems()
        {
            var selected = new HashSet<string>(items ?? new string[0]);
            for (var i = 0; i < checkedListBoxItems.Items.Count; i++)
            {
                checkedListBoxItems.SetItemChecked(i, selected.Contains((string)checkedListBoxItems.Items[i]));
            }
        }

        private void InitializeComponent()
        {
            labelHeader = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 24, Font = new Font(Control.DefaultFont, FontStyle.Bold), Padding = new Padding(6, 6, 6, 0) };
            labelDescription = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 44, Padding = new Padding(6, 3, 6, 3) };
            checkedListBoxItems = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
            buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            buttonPanel.Controls.AddRange(new Control[] { buttonCancel, buttonOk });
            buttonOk.Click += (sender, e) =>
            {
                var checkedItems = new List<string>();
                foreach (var item in checkedListBoxItems.CheckedItems)
                {
                    checkedItems.Add((string)item);
                }
                items = checkedItems.ToArray();
            };

            SuspendLayout();
            Controls.Add(checkedListBoxItems);
            Controls.Add(labelDescription);
            Controls.Add(labelHeader);
            Controls.Add(buttonPanel);
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            ClientSize = new Size(460, 420);
            MinimumSize = new Size(300, 250);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(true);
        }
    }
}
