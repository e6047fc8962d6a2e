/*
 * Dialog that edits a search-and-replace filter configuration: the filter lines, the replacement
 * mode, the word-killer flag, debug output and folder, and title/date order. The Config setter
 * pushes a configuration into the controls and into filterList, and the Config getter builds a new
 * configuration from them. The edit button loops between the list editor and ValidateFilterList
 * until a pass yields no messages or the user cancels, then replaces filterList and refreshes the
 * list box. The Load handler fills the list box from filterList, so Config must be set before the
 * dialog is shown. ConfigurationError links the OK handler to FormClosing, keeping the dialog open
 * while the list is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GenericHelpers;
using SynonymFilter = GenericHelpers.SynonymFilter;

namespace BasicFilters
{
    /// <summary>
    /// Dialog to configure the search and replace filter.
    /// </summary>
    public partial class SearchAndReplaceFilterConfigForm : Form
    {
        #region private members

        /// <summary>
        /// Accepted filter lines, each in "search=replace" form. It is replaced by a new list after
        /// a successful edit rather than changed in place, and the Config getter hands out this
        /// same list instance.
        /// </summary>
        private List<string> filterList = new List<string>();
        /// <summary>
        /// Result of the last validation pass. When it is not empty it seeds the next editor
        /// session instead of filterList, so lines flagged in a pass the user abandoned reappear
        /// for correction.
        /// </summary>
        private List<string> validatedFilterList = new List<string>();
        private List<string> log = new List<string>();

        private List<string> backupFilterList = new List<string>();

        /// <summary>
        /// Set by ButtonOKClick when the filter list is empty and read by the FormClosing handler
        /// to cancel the close; cleared at the start of each OK click and by Cancel.
        /// </summary>
        private bool ConfigurationError { get; set; }

        /// <summary>
        /// Shared tooltip. Beyond the fixed hints, it also shows the full debug path on
        /// labelDebugFolder, whose text may be shortened.
        /// </summary>
        private readonly ToolTip toolTip = new ToolTip();
        #endregion

        #region con- and destructors
        /// <summary>
        /// Standard Constructor.
        /// </summary>
        public SearchAndReplaceFilterConfigForm()
        {
            // Must run before the tooltip setup, because SetToolTip needs the controls this call
            // creates.
            InitializeComponent();

            // setze Tooltips
            toolTip.AutomaticDelay = 300;
            toolTip.AutoPopDelay = 15000;
            toolTip.ReshowDelay = 1000;
            toolTip.SetToolTip(buttonEditFilterList, Properties.Resources.SearchAndReplaceFilterConfigForm_Edit_filter_list);
            toolTip.SetToolTip(radioButtonFilterWithStringReplaceWordBoundaries, Properties.Resources.SearchAndReplaceFilterConfigForm_Replaces_whole_words_and_word_groups__Note_that_words_must_be_separated_by_spaces_);
            toolTip.SetToolTip(radioButtonFilterWithStringReplace, Properties.Resources.SearchAndReplaceFilterConfigForm_Replaces_within_words);
            toolTip.SetToolTip(radioButtonFilterWithRegex, Properties.Resources.SearchAndReplaceFilterConfigForm_Replaces_using_regular_Expressions___);
            toolTip.SetToolTip(checkBoxWordKillerFeature, Properties.Resources.SearchAndReplaceFilterConfigForm_If_the_first_term__before_the_first___);
            toolTip.ShowAlways = true;
        }
        #endregion

        #region public functions
        /// <summary>
        /// Sets the filter list which is assigned to the list box.
        /// </summary>
        public List<string> ListBoxItems
        {
            // Write-only: clears the list box and copies the current items in, so later changes to
            // the passed list do not show until it is assigned again. A null value just leaves the
            // box empty.
            set
            {
                listBoxFilterList.Items.Clear();
                if (value != null)
                {
                    listBoxFilterList.Items.AddRange(value.ToArray());
                }
            }
        }

        /// <summary>
        /// Gets/sets checkbox DebugDevelopment.
        /// </summary>
        public bool EnableDebugOutput
        {
            get { return checkBoxEnableDebugOutput.Checked; }
            set { checkBoxEnableDebugOutput.Checked = value; }
        }

        /// <summary>
        /// Gets/sets setting titleFirst.
        /// </summary>
        public bool TitleFirst
        {
            get { return radioButtonTitleFirst.Checked; }
            set { radioButtonTitleFirst.Checked = value; }
        }

        /// <summary>
        /// Gets/sets setting dateFirst.
        /// </summary>
        public bool DateFirst
        {
            get { return radioButtonDateFirst.Checked; }
            set { radioButtonDateFirst.Checked = value; }
        }

        /// <summary>
        /// Gets/sets setting enableWordKillerFeature..
        /// </summary>
        public bool EnableWordKillerFeature
        {
            get { return checkBoxWordKillerFeature.Checked; }
            set { checkBoxWordKillerFeature.Checked = value; }
        }

        /// <summary>
        /// Gets/sets config.
        /// </summary>
        public SearchAndReplaceFilterConfiguration Config
        {
            //build a new configuration out of the configuration form
            get
            {
                // FilterList receives the filterList instance itself, not a copy, so changes to
                // one show in the other.
                SearchAndReplaceFilterConfiguration temp = new SearchAndReplaceFilterConfiguration
                {
                    FilterList = filterList
                };

                // The case-sensitive box only matters in plain string-replace mode. If no mode
                // radio is checked, MySynonymFilterModality keeps whatever the configuration
                // constructor gave it.
                if (radioButtonFilterWithStringReplace.Checked)
                {
                    temp.MySynonymFilterModality = checkBoxCaseSensitive.Checked
                        ? SynonymFilter.SynonymFilterModality.StringReplaceCaseSensitive
                        : SynonymFilter.SynonymFilterModality.StringReplace;
                }
                else if (radioButtonFilterWithStringReplaceWordBoundaries.Checked)
                {
                    temp.MySynonymFilterModality = SynonymFilter.SynonymFilterModality.StringReplaceWordBoundaries;
                }
                else if (radioButtonFilterWithRegex.Checked)
                {
                    temp.MySynonymFilterModality = SynonymFilter.SynonymFilterModality.Regex;
                }

                temp.TitleFirst = radioButtonTitleFirst.Checked;
                temp.DateFirst = radioButtonDateFirst.Checked;
                // The full path is read from Tag, not Text, because Text may hold a shortened
                // form; a null Tag gives an empty string.
                temp.DebugDirectory = labelDebugFolder.Tag != null ? labelDebugFolder.Tag.ToString() : string.Empty;
                temp.EnableWordKillerFeature = checkBoxWordKillerFeature.Checked;
                temp.EnableDebugOutput = checkBoxEnableDebugOutput.Checked;

                return temp;
            }
            //Apply the configuration to the form.
            set
            {
                // A null configuration resets to defaults: word-boundary mode, no debug output,
                // empty debug folder, and title first. It does not touch the word-killer or
                // case-sensitive boxes.
                if (value == null)
                {
                    // default config
                    filterList = new List<string>();
                    radioButtonFilterWithStringReplaceWordBoundaries.Checked = true;
                    checkBoxEnableDebugOutput.Checked = false;
                    labelDebugFolder.Text = string.Empty;
                    // Tag gets an empty string rather than staying null, because
                    // ButtonSelectDebugDirClick calls Tag.ToString().
                    labelDebugFolder.Tag = string.Empty;
                    checkBoxEnableDebugOutput.Checked = false;
                    radioButtonTitleFirst.Checked = true;
                    return;
                }

                // Stores the caller's list instance; a later edit replaces it with a new list
                // instead of changing the caller's.
                filterList = value.FilterList;
                // Only the case-sensitive mode sets checkBoxCaseSensitive; the other modes leave
                // that box as it was.
                switch (value.MySynonymFilterModality)
                {
                    case SynonymFilter.SynonymFilterModality.StringReplace:
                        radioButtonFilterWithStringReplace.Checked = true;
                        break;
                    case SynonymFilter.SynonymFilterModality.StringReplaceCaseSensitive:
                        radioButtonFilterWithStringReplace.Checked = true;
                        checkBoxCaseSensitive.Checked = true;
                        break;
                    case SynonymFilter.SynonymFilterModality.StringReplaceWordBoundaries:
                        radioButtonFilterWithStringReplaceWordBoundaries.Checked = true;
                        break;
                    case SynonymFilter.SynonymFilterModality.Regex:
                        radioButtonFilterWithRegex.Checked = true;
                        break;
                }
                EnableWordKillerFeature = value.EnableWordKillerFeature;
                // The label shows a path shortened to fit its width, while Tag and the tooltip
                // keep the full path that the Config getter reads back.
                labelDebugFolder.Text = StringUtils.ShortenPathname(value.DebugDirectory, labelDebugFolder.Width, labelDebugFolder.Font);
                labelDebugFolder.Tag = value.DebugDirectory;
                toolTip.SetToolTip(labelDebugFolder, value.DebugDirectory);
                EnableDebugOutput = value.EnableDebugOutput;
                // TitleFirst and DateFirst share a group box, so checking one clears the other and
                // only one of them needs to be set.
                if (value.TitleFirst)
                {
                    TitleFirst = true;
                }
                else
                {
                    DateFirst = true;
                }
            }
        }

        /// <summary>
        /// Opens the list editor, validates its result, and applies it only after a pass with no
        /// log messages. Cancelling the editor or the message box leaves filterList unchanged.
        /// </summary>
        private void ButtonEditFilterListClick(object sender, EventArgs e)
        {
            GenericHelpers.ListEditor.ListEditor editor;
            // A non-empty validatedFilterList means an earlier session was left with flagged
            // lines, so editing resumes from them rather than from the accepted list.
            if (validatedFilterList.Count > 0)
            {
                editor = new GenericHelpers.ListEditor.ListEditor(validatedFilterList, Properties.Resources.SearchAndReplaceFilterConfigForm_Search___Replace_Filter_List);
            }
            else
            {
                editor = new GenericHelpers.ListEditor.ListEditor(filterList, Properties.Resources.SearchAndReplaceFilterConfigForm_Search___Replace_Filter_List);
            }

            // reset validated filter list
            validatedFilterList.Clear();
            // One log list is reused for every pass; ValidateFilterList clears it at the start of
            // each call.
            List<string> logList = new List<string>();
            do
            {
                // open form
                if (editor.ShowDialog() == DialogResult.Cancel)
                {
                    validatedFilterList.Clear();
                    return;
                }

                // The word-killer setting is read from the checkbox at validation time, so
                // toggling it changes which lines starting with '=' are accepted.
                validatedFilterList = ValidateFilterList(editor.FilterListItems, ref logList, EnableWordKillerFeature);

                if (logList.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string s in logList)
                    {
                        sb.AppendLine(s);
                    }

                    // OK on this message reopens the editor for another pass. Cancel returns and
                    // keeps validatedFilterList, flagged lines included, for the next edit
                    // session.
                    if (MessageBox.Show(sb.ToString(), Properties.Resources.SearchAndReplaceFilterConfigForm_Note_on_the_filter_list, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
                    {
                        return;
                    }
                }
            } while (logList.Count > 0);

            // everything is fine ... move validated list to the filter list

            // and do a deep copy, so changes do not influence each other
            filterList = new List<string>(validatedFilterList);
            // Assigning the property refreshes the list box with the newly accepted lines.
            ListBoxItems = filterList;
        }

        /// <summary>
        /// Validates the given filter list.
        /// </summary>
        /// <param name="inputList">List to validate</param>
        /// <param name="logList">A log of errors found</param>
        /// <param name="wordKillerFeature">"TRUE" for a word killer = option</param>
        /// <returns>validated list</returns>
        private static List<string> ValidateFilterList(IEnumerable<string> inputList, ref List<string> logList, bool wordKillerFeature)
        {
            // Every input line yields exactly one output line. A faulty line is copied unchanged
            // and logged with its 1-based number, and a valid line has each part trimmed and is
            // rejoined with '='. For example, " foo = bar " becomes "foo=bar".
            List<string> validatedList = new List<string>();
            logList.Clear();
            try
            {
                int lineCount = 0;
                foreach (string line in inputList)
                {
                    lineCount++;

                    // split the filter pair
                    if (line.IndexOf('=', 0) == -1)
                    {
                        logList.Add(string.Format(Properties.Resources.SearchAndReplaceFilterConfigForm_Line__X____Y____Line_structure_invalid___, lineCount, line));
                        validatedList.Add(line);
                        continue;
                    }
                    // Splitting on every '=' means "a=b=c" gives three parts, and each part is
                    // checked and trimmed.
                    string[] splittedElement = line.Split('=');

                    // The raw line is compared with the output collected so far. An exact repeat,
                    // such as "a=b" twice, is flagged, but " a=b" after "a=b" is not, since the
                    // earlier entry was stored trimmed.
                    if (validatedList.Contains(line))
                    {
                        logList.Add(string.Format(Properties.Resources.SearchAndReplaceFilterConfigForm_Line__X____Y____Element_already_exists_, lineCount, line));
                        validatedList.Add(line);
                        continue;
                    }

                    List<string> emptyCheck = new List<string>();
                    // Emptiness is tested before trimming, so "a= " passes as non-empty and is
                    // stored as "a=".
                    emptyCheck.AddRange(splittedElement.Where(string.IsNullOrEmpty));

                    // a bit more complicated validation
                    // old veron (word deletion without order) OR new version (word deletion with a certain order)
                    if (splittedElement[0] == string.Empty  && emptyCheck.Count == 1 && !wordKillerFeature)
                    {
                        logList.Add(string.Format(Properties.Resources.SearchAndReplaceFilterConfigForm_Line__X____Y____Line_structure_invalid__Word_delete_feature_wanted_, lineCount, line));
                        validatedList.Add(line);
                        continue;
                    }
                    // check for word killer syntax
                    if (splittedElement[0] == string.Empty && emptyCheck.Count() > 1 ||
                        splittedElement[0] != string.Empty && emptyCheck.Any())
                    {
                        logList.Add(string.Format(Properties.Resources.SearchAndReplaceFilterConfigForm_Line__X____Y____Line_structure_invalid_, lineCount, line));
                        validatedList.Add(line);
                        continue;
                    }

                    string s = splittedElement[0].Trim();
                    for (int i = 1; i < splittedElement.Length; i++)
                    {
                        s = s + '=' + splittedElement[i].Trim();
                    }
                    validatedList.Add(s);
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose localized text includes only
                // the original message.
                throw new Exception(string.Format(Properties.Resources.SearchAndReplaceFilterConfigForm_Error_processing_the_word_list___, ex.Message));
            }

            return validatedList;
        }

        private void ButtonOKClick(object sender, EventArgs e)
        {
            // DialogResult is set here, after the check, since Mono closes the form as soon as a
            // button's DialogResult is set. A true flag makes FormClosing cancel the close, so the
            // dialog stays open while the filter list is empty.
            ConfigurationError = false;
            // Only emptiness is checked here; a list supplied through Config is not run through
            // ValidateFilterList.
            if (filterList.Count < 1)
            {
                MessageBox.Show(Properties.Resources.SearchAndReplaceFilterConfigForm_The_filter_list_is_empty, Properties.Resources.Global_Error_in_the_configuration_of_the_filter, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                ConfigurationError = true;
            }
            // Set even after the error message, so the FormClosing handler sees OK together with
            // the flag and cancels the close.
            DialogResult = DialogResult.OK;
        }

        private void ButtonSelectDebugDirClick(object sender, EventArgs e)
        {
            folderBrowserDialogDebugDir.Description = Properties.Resources.Global_Please_specify_the_directory_where_all_debug_files_can_be_stored_;
            folderBrowserDialogDebugDir.RootFolder = Environment.SpecialFolder.Desktop;

            // A stored folder is preselected only if it still exists; otherwise the browser opens
            // at its Desktop root.
            if (!string.IsNullOrEmpty(labelDebugFolder.Tag.ToString()))
            {
                if (new DirectoryInfo(labelDebugFolder.Tag.ToString()).Exists)
                {
                    folderBrowserDialogDebugDir.SelectedPath = labelDebugFolder.Tag.ToString();
                }
            }

            if (folderBrowserDialogDebugDir.ShowDialog() == DialogResult.OK)
            {
                // Tag keeps the full selection for the Config getter, while the label text is
                // shortened to fit the label.
                labelDebugFolder.Tag = folderBrowserDialogDebugDir.SelectedPath;
                labelDebugFolder.Text = StringUtils.ShortenPathname(folderBrowserDialogDebugDir.SelectedPath, labelDebugFolder.Width, labelDebugFolder.Font);
                toolTip.SetToolTip(labelDebugFolder, folderBrowserDialogDebugDir.SelectedPath);
            }
        }

        private void SearchAndReplaceFilterConfigFormLoad(object sender, EventArgs e)
        {
            // The Config setter does not fill the list box, so this is where a supplied filter
            // list first becomes visible.
            if (filterList != null && filterList.Count > 0)
            {
                ListBoxItems = filterList;
            }
        }

        private void SearchAndReplaceFilterConfigFormFormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling here keeps the dialog open after OK with an empty filter list. Mono raises
            // this before ButtonCancelClick, so a close by Cancel is not held by the flag.
            if (ConfigurationError && DialogResult == DialogResult.OK)
            {
                e.Cancel = true;
            }
        }

        private void ButtonCancelClick(object sender, EventArgs e)
        {
            // Clears any flag left by an earlier OK click with an empty list.
            ConfigurationError = false;
        }

        private void ListBoxFilterListSelectedIndexChanged(object sender, EventArgs e)
        {
        }

        // radio buttons "stringReplace" selected needs enabled caseSensitive
        private void RadioButtonCheckedChanged(object sender, EventArgs e)
        {
            // Wired to all three mode radios: the case-sensitive box is enabled only in plain
            // string-replace mode, the only mode in which the Config getter reads it.
            checkBoxCaseSensitive.Enabled = radioButtonFilterWithStringReplace.Checked;
        }
        #endregion
    }
}
