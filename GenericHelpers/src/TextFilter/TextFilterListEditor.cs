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
    public class TextFilterListEditor : ListEditor.ListEditor
    {
        /// <summary>
        /// na stands for "no type chosen". SelectedType returns it when no radio button is checked,
        /// and AcceptItems refuses it.
        /// </summary>
        public enum ListType { na, Text, Regex, Synonym }

        /// <summary>
        /// The values are powers of two so they can be combined with |. None is 0, so HasFlag(None)
        /// is true for every value.
        /// </summary>
        [Flags]
        public enum FilterListOptions
        {
            None = 0,
            CaseSensitive = 1,
            WordBoundaries = 2,
            HyphenIsNoWordBoundary = 4
        }

        private ListType listOfType;
        private FilterListOptions myFilterListOptions;

        private RadioButton radioButtonText;
        private RadioButton radioButtonRegex;
        private RadioButton radioButtonSynonym;
        private CheckBox checkBoxCaseSensitive;
        private CheckBox checkBoxWordBoundaries;
        private CheckBox checkBoxHyphenIsNoWordBoundary;

        /// <summary>
        /// A null config falls back to a default TextFilterConfig. The two fields keep these
        /// starting values until AcceptItems passes all checks.
        /// </summary>
        public TextFilterListEditor(List<string> filterList, TextFilterConfig config)
            : base(filterList, null)
        {
            config = config ?? new TextFilterConfig();
            listOfType = config.ListType;
            myFilterListOptions = config.FilterListOptions;

            // This must run before the lines below, because the radio buttons and check boxes are
            // created here.
            InitializeComponent();

            // Checking a radio button raises TypeChanged, because the handlers are already
            // attached.
            radioButtonText.Checked = listOfType == ListType.Text;
            radioButtonRegex.Checked = listOfType == ListType.Regex;
            radioButtonSynonym.Checked = listOfType == ListType.Synonym;
            checkBoxCaseSensitive.Checked = myFilterListOptions.HasFlag(FilterListOptions.CaseSensitive);
            checkBoxWordBoundaries.Checked = myFilterListOptions.HasFlag(FilterListOptions.WordBoundaries);
            checkBoxHyphenIsNoWordBoundary.Checked = myFilterListOptions.HasFlag(FilterListOptions.HyphenIsNoWordBoundary);
            // Still needed when the type is na: then no button gets checked, no event fires, and
            // the caption would stay unset.
            UpdateCaption();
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

            var typePanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6, 6, 6, 0) };
            typePanel.Controls.AddRange(new Control[] { radioButtonText, radioButtonRegex, radioButtonSynonym });
            var optionPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6, 0, 6, 6) };
            optionPanel.Controls.AddRange(new Control[] { checkBoxCaseSensitive, checkBoxWordBoundaries, checkBoxHyphenIsNoWordBoundary });

            radioButtonText.CheckedChanged += TypeChanged;
            radioButtonRegex.CheckedChanged += TypeChanged;
            radioButtonSynonym.CheckedChanged += TypeChanged;

            SuspendLayout();
            // docked after the base's list and buttons, so the panels sit on top
            Controls.Add(optionPanel);
            Controls.Add(typePanel);
            ClientSize = new System.Drawing.Size(560, 420);
            MinimumSize = new System.Drawing.Size(420, 300);
            ResumeLayout(true);
        }

        /// <summary>
        /// Read from the radio buttons rather than listOfType, so it reflects a choice that has not
        /// been accepted yet.
        /// </summary>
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

        /// <summary>
        /// Refuses a list without type or entries, a Regex entry that does not compile and a
        /// Synonym line without separator; otherwise takes type and options with the list.
        /// </summary>
        protected override bool AcceptItems(List<string> items)
        {
            // Read once, so the checks and the stored type cannot differ.
            var type = SelectedType;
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
                            // The pattern is only built to check its syntax. It uses default
                            // options whatever the case-sensitive box says.
                            new Regex(items[i]);
                        }
                        catch (ArgumentException)
                        {
                            error = string.Format(Resources.TextFilterListEditor_Filter_List_line__X___entry___Y______is_not_a_regular_expression_, i + 1, items[i]);
                        }
                    }
                    else if (type == ListType.Synonym && items[i].IndexOf('=') < 0)
                    {
                        // Only a missing '=' is refused, so "=x" and "x=" both pass.
                        error = string.Format(Resources.Global_Filter_List_line__X____Y____Line_structure_invalid__No_separator_______found_, i + 1, items[i]);
                    }
                }
            }

            if (error != null)
            {
                MessageBox.Show(this, error, Resources.TextFilterListEditor_Note_on_the_Filter_List, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            // Reached only when every check passed. A refused list leaves the previous type and
            // options in place.
            listOfType = type;
            // Built up from None, so an unchecked box clears its flag rather than keeping the old
            // one.
            myFilterListOptions = FilterListOptions.None;
            if (checkBoxCaseSensitive.Checked) myFilterListOptions |= FilterListOptions.CaseSensitive;
            if (checkBoxWordBoundaries.Checked) myFilterListOptions |= FilterListOptions.WordBoundaries;
            if (checkBoxHyphenIsNoWordBoundary.Checked) myFilterListOptions |= FilterListOptions.HyphenIsNoWordBoundary;
            return true;
        }
    }
}
