using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GenericHelpers.Properties;

namespace GenericHelpers.TextFilter
{
    /// <summary>
    /// Edits a filter list, one entry per line, with its type and options. OK is refused while
    /// the list does not fit its type; Cancel leaves list, type and options as they were.
    /// </summary>
    public class TextFilterListEditor : Form
    {
        public enum ListType { na, Text, Regex, Synonym }

        [Flags]
        public enum FilterListOptions
        {
            None = 0,
            CaseSensitive = 1,
            WordBoundaries = 2,
            HyphenIsNoWordBoundary = 4
        }

        private readonly List<string> originalList;
        private readonly TextFilterConfig config;
        private List<string> filterListItems;
        private ListType listOfType;
        private FilterListOptions myFilterListOptions;

        private RadioButton radioButtonText;
        private RadioButton radioButtonRegex;
        private RadioButton radioButtonSynonym;
        private CheckBox checkBoxCaseSensitive;
        private CheckBox checkBoxWordBoundaries;
        private CheckBox checkBoxHyphenIsNoWordBoundary;
        private TextBox textBoxList;
        private Button buttonOk;
        private Button buttonCancel;

        public TextFilterListEditor(List<string> filterList, TextFilterConfig config)
        {
            originalList = filterList ?? new List<string>();
            this.config = config ?? new TextFilterConfig();
            filterListItems = new List<string>(originalList);
            listOfType = this.config.ListType;
            myFilterListOptions = this.config.FilterListOptions;

            InitializeComponent();

            radioButtonText.Checked = listOfType == ListType.Text;
            radioButtonRegex.Checked = listOfType == ListType.Regex;
            radioButtonSynonym.Checked = listOfType == ListType.Synonym;
            checkBoxCaseSensitive.Checked = myFilterListOptions.HasFlag(FilterListOptions.CaseSensitive);
            checkBoxWordBoundaries.Checked = myFilterListOptions.HasFlag(FilterListOptions.WordBoundaries);
            checkBoxHyphenIsNoWordBoundary.Checked = myFilterListOptions.HasFlag(FilterListOptions.HyphenIsNoWordBoundary);
            textBoxList.Lines = originalList.ToArray();
            UpdateCaption();
        }

        public List<string> FilterListItems
        {
            get { return filterListItems; }
        }

        public ListType ListOfType
        {
            get { return listOfType; }
        }

        public FilterListOptions MyFilterListOptions
        {
            get { return myFilterListOptions; }
        }

        private void InitializeComponent()
        {
            radioButtonText = new RadioButton { Text = "Text", AutoSize = true };
            radioButtonRegex = new RadioButton { Text = "Regex", AutoSize = true };
            radioButtonSynonym = new RadioButton { Text = "Synonym", AutoSize = true };
            checkBoxCaseSensitive = new CheckBox { Text = "Case sensitive", AutoSize = true };
            checkBoxWordBoundaries = new CheckBox { Text = "Word boundaries", AutoSize = true };
            checkBoxHyphenIsNoWordBoundary = new CheckBox { Text = "Hyphen is no word boundary", AutoSize = true };
            textBoxList = new TextBox
            {
                Multiline = true,
                ScrollBars = ScrollBars.Both,
                WordWrap = false,
                AcceptsReturn = true,
                Dock = DockStyle.Fill
            };
            buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

            var typePanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6, 6, 6, 0) };
            typePanel.Controls.AddRange(new Control[] { radioButtonText, radioButtonRegex, radioButtonSynonym });
            var optionPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6, 0, 6, 6) };
            optionPanel.Controls.AddRange(new Control[] { checkBoxCaseSensitive, checkBoxWordBoundaries, checkBoxHyphenIsNoWordBoundary });
            var buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            buttonPanel.Controls.AddRange(new Control[] { buttonCancel, buttonOk });

            radioButtonText.CheckedChanged += TypeChanged;
            radioButtonRegex.CheckedChanged += TypeChanged;
            radioButtonSynonym.CheckedChanged += TypeChanged;
            buttonOk.Click += ButtonOkClick;

            SuspendLayout();
            Controls.Add(textBoxList);
            Controls.Add(optionPanel);
            Controls.Add(typePanel);
            Controls.Add(buttonPanel);
            AcceptButton = null;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(560, 420);
            MinimumSize = new System.Drawing.Size(420, 300);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(true);
        }

        private ListType SelectedType
        {
            get
            {
                if (radioButtonText.Checked) return ListType.Text;
                if (radioButtonRegex.Checked) return ListType.Regex;
                if (radioButtonSynonym.Checked) return ListType.Synonym;
                return ListType.na;
            }
        }

        private void TypeChanged(object sender, EventArgs e)
        {
            UpdateCaption();
        }

        private void UpdateCaption()
        {
            Text = SelectedType == ListType.na
                ? Resources.TextFilterListEditor_Edit_Filter_List__please_choose_type
                : string.Format(Resources.TextFilterListEditor_Edit_Filter_List___Type__, SelectedType);
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            var type = SelectedType;
            var items = new List<string>();
            foreach (var line in textBoxList.Lines)
            {
                if (line.Trim().Length > 0)
                {
                    items.Add(line);
                }
            }

            string error = null;
            if (type == ListType.na)
            {
                error = Resources.TextFilterListEditor_The_type_of_the_Filter_List_must_be_defined___Text_Regex_Synonym_;
            }
            else if (items.Count == 0)
            {
                error = Resources.TextFilterListEditor_The_Filter_List_does_not_have_an_entry_;
            }
            else
            {
                for (var i = 0; i < items.Count && error == null; i++)
                {
                    if (type == ListType.Regex)
                    {
                        try
                        {
                            new Regex(items[i]);
                        }
                        catch (ArgumentException)
                        {
                            error = string.Format(Resources.TextFilterListEditor_Filter_List_line__X___entry___Y______is_not_a_regular_expression_, i + 1, items[i]);
                        }
                    }
                    else if (type == ListType.Synonym && items[i].IndexOf('=') < 0)
                    {
                        error = string.Format(Resources.Global_Filter_List_line__X____Y____Line_structure_invalid__No_separator_______found_, i + 1, items[i]);
                    }
                }
            }

            if (error != null)
            {
                MessageBox.Show(this, error, Resources.TextFilterListEditor_Note_on_the_Filter_List, MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult = DialogResult.None;
                return;
            }

            filterListItems = items;
            listOfType = type;
            myFilterListOptions = FilterListOptions.None;
            if (checkBoxCaseSensitive.Checked) myFilterListOptions |= FilterListOptions.CaseSensitive;
            if (checkBoxWordBoundaries.Checked) myFilterListOptions |= FilterListOptions.WordBoundaries;
            if (checkBoxHyphenIsNoWordBoundary.Checked) myFilterListOptions |= FilterListOptions.HyphenIsNoWordBoundary;
        }
    }
}
