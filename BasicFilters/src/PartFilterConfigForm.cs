/*
 * Lets the user edit a part-filter configuration in a dialog: the Config setter copies a
 * PartFilterConfiguration into the controls and two word-list fields, and the getter builds a new
 * one from them on every read. The start and stop word lists are replaced through a modal list
 * editor and de-duplicated by ValidateWordList before they are kept. The OK handler checks the
 * lists and the debug directory, records any failure in ConfigurationError and then asks the form
 * to close. OnFormClosing refuses that close while the flag is set and clears it, so the user can
 * correct the input and press OK again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GenericHelpers.ListEditor;
using GenericHelpers;
using BasicFilters.Properties;

namespace BasicFilters
{
    public partial class PartFilterConfigForm : Form
    {
        /// <summary>
        /// Notes from the latest ValidateWordList call, one line per dropped duplicate; both edit
        /// handlers overwrite it and then show it.
        /// </summary>
        private List<string> log;
        /// <summary>
        /// Each of these flags reads or writes one control's Checked state. Setting a radio button
        /// to true unchecks the others in its panel: the start-word, stop-word, keep, job and
        /// title/date groups each sit in their own TableLayoutPanel. Setting one to false can leave
        /// its group with nothing selected.
        /// </summary>
        public bool StartWordSimple
        {
            get { return rbStartWordSimple.Checked; }
            set { rbStartWordSimple.Checked = value; }
        }
        public bool StartWordRegEx
        {
            get { return rbStartWordRegEx.Checked; }
            set { rbStartWordRegEx.Checked = value; }
        }
        public bool StopWordSimple
        {
            get { return rbStopWordSimple.Checked; }
            set { rbStopWordSimple.Checked = value; }
        }
        public bool StopWordRegEx
        {
            get { return rbStopWordRegEx.Checked; }
            set { rbStopWordRegEx.Checked = value; }
        }
        public bool KeepAll
        {
            get { return rbKeepAll.Checked; }
            set { rbKeepAll.Checked = value; }
        }
        public bool KeepShortest
        {
            get { return rbKeepShortest.Checked; }
            set { rbKeepShortest.Checked = value; }
        }
        public bool KeepLongest
        {
            get { return rbKeepLongest.Checked; }
            set { rbKeepLongest.Checked = value; }
        }
        public bool Chronological
        {
            get { return rbChronological.Checked; }
            set { rbChronological.Checked = value; }
        }
        public bool ChronologicalDups
        {
            get { return rbChronologicalDups.Checked; }
            set { rbChronologicalDups.Checked = value; }
        }
        public bool Alphabetical
        {
            get { return rbAlphabetical.Checked; }
            set { rbAlphabetical.Checked = value; }
        }
        public bool AlphabeticalDups
        {
            get { return rbAlphabeticalDups.Checked; }
            set { rbAlphabeticalDups.Checked = value; }
        }
        public bool Debug
        {
            get { return cbDebug.Checked; }
            set { cbDebug.Checked = value; }
        }

        public bool TitleFirst
        {
            get { return rBTitleFirst.Checked; }
            set { rBTitleFirst.Checked = value; }
        }

        public bool DateFirst
        {
            get { return rBDateFirst.Checked; }
            set { rBDateFirst.Checked = value; }
        }

        public decimal MinPartsDebugTrigger
        {
            get { return nUpDownTriggerDebug.Value; }
            // Values below 1 are raised to 1, so 0 or -5 becomes 1; values above the control's
            // Maximum of 999 are not clamped here, and NumericUpDown rejects them with an
            // ArgumentOutOfRangeException.
            set { nUpDownTriggerDebug.Value = value < 1 ? 1 : value; }
        }

        public bool CleanAndAggregateParts
        {
            get { return cBCleanAndAggregateParts.Checked; }
            set { cBCleanAndAggregateParts.Checked = value; }
        }


        /// <summary>
        /// The form's working word lists: the Config setter and the two edit handlers replace them,
        /// the Config getter hands them out, and ButtonOkClick checks them.
        /// </summary>
        List<string> startWords = new List<string>();
        List<string> stopWords = new List<string>();

        public ToolTip ToolTip = new ToolTip();

        /// <summary>
        /// Each read builds a complete configuration from the current controls through the Config
        /// getter, only to return its RegExList.
        /// </summary>
        public List<string> RegExList => Config.RegExList;

        public PartFilterConfigForm()
        {
            InitializeComponent();
            // Times are in milliseconds: the tip appears after 300, stays up to 15 seconds and
            // reappears after 1 second when moving between controls.
            ToolTip.AutomaticDelay = 300;
            ToolTip.AutoPopDelay = 15000;
            ToolTip.ReshowDelay = 1000;
            ToolTip.SetToolTip(lbDebugDir,
                Properties.Resources.
                    PartFilterConfigForm_Debug_Directory);
            // The checkbox tip is the resource text followed by every expression in RegExList,
            // each ending with a line break; this reads Config, so it must come after
            // InitializeComponent has created the controls.
            StringBuilder sb = new StringBuilder(Properties.Resources.
                    PartFilterConfigForm_Clean_and_summarize_Component_designations_using_regular_expressions___);
            foreach (string s in RegExList)
            {
                sb.AppendLine(s);
            }
            ToolTip.SetToolTip(cBCleanAndAggregateParts, sb.ToString());

            // Shows tips even while the form is not the active window.
            ToolTip.ShowAlways = true;
            
        }
        public PartFilterConfiguration Config
        {
            get
            {
                // A new object on every read, so later changes to the controls do not reach a
                // configuration already handed out; a group with no radio button checked leaves
                // its field as the new object sets it.
                PartFilterConfiguration pfc = new PartFilterConfiguration();
                if (rbStartWordSimple.Checked) pfc.StartWordListMatch = MatchMethod.SimpleMatch;
                else if (rbStartWordRegEx.Checked) pfc.StartWordListMatch = MatchMethod.RegEx;

                if (rbStopWordSimple.Checked) pfc.StopWordListMatch = MatchMethod.SimpleMatch;
                else if (rbStopWordRegEx.Checked) pfc.StopWordListMatch = MatchMethod.RegEx;

                if (rbKeepAll.Checked) pfc.PartToKeep = KeepPartNames.All;
                else if (rbKeepShortest.Checked) pfc.PartToKeep = KeepPartNames.Shortest;
                else if (rbKeepLongest.Checked) pfc.PartToKeep = KeepPartNames.Longest;

                if (rbChronological.Checked) pfc.CurrentJob = FilterJob.Chronological;
                else if (rbChronologicalDups.Checked) pfc.CurrentJob = FilterJob.ChronologicalDups;
                else if (rbAlphabetical.Checked) pfc.CurrentJob = FilterJob.Alphabetical;
                else if (rbAlphabeticalDups.Checked) pfc.CurrentJob = FilterJob.AlphabeticalDups;

                pfc.TitleFirst = rBTitleFirst.Checked;
                pfc.DateFirst = rBDateFirst.Checked;
                pfc.StartWords = startWords;
                pfc.StopWords = stopWords;

                // The Tag holds the full directory path, while the label's Text may be a shortened
                // form; "as string" yields null for a non-string Tag, which counts as no
                // directory.
                if (!string.IsNullOrEmpty(lbDebugDir.Tag as string))
                {
                    pfc.DebugDir = lbDebugDir.Tag.ToString();

                }
                else
                {
                    pfc.DebugDir = string.Empty;
                }

                pfc.Debug = cbDebug.Checked;
                pfc.CleanAndAggregateParts = cBCleanAndAggregateParts.Checked;
                pfc.MinPartsDebugTrigger = nUpDownTriggerDebug.Value;
                return pfc;
            }

            set
            {
                // A null configuration resets the form to defaults: empty word lists, no debug
                // directory, debug off, trigger 1 and the first button of each radio group
                // selected.
                if (value == null)
                {
                    startWords = new List<string>();
                    stopWords = new List<string>();
                    lbDebugDir.Text = string.Empty;
                    lbDebugDir.Tag = string.Empty;
                    Debug = false;
                    CleanAndAggregateParts = false;
                    MinPartsDebugTrigger = 1;
                    StartWordSimple = true;
                    StopWordSimple = true;
                    KeepAll = true;
                    Chronological = true;
                    TitleFirst = true;
                }
                else
                {
                    startWords = value.StartWords;
                    stopWords = value.StopWords;
                    // The full path goes into the Tag and the tooltip, and the label shows a
                    // version shortened to fit its width and font.
                    lbDebugDir.Text = value.DebugDir.ShortenPathname(lbDebugDir.Width, lbDebugDir.Font);
                    lbDebugDir.Tag = value.DebugDir;
                    ToolTip.SetToolTip(lbDebugDir, value.DebugDir);
                    Debug = value.Debug;
                    CleanAndAggregateParts = value.CleanAndAggregateParts;
                    MinPartsDebugTrigger = value.MinPartsDebugTrigger;
                    // Only the true side is set, since checking one radio button clears the other
                    // in its panel.
                    if (value.TitleFirst) TitleFirst = true;
                    else DateFirst = true;
                    // An enum value that matches none of the branches leaves the group's earlier
                    // selection in place.
                    if (value.StartWordListMatch == MatchMethod.SimpleMatch) StartWordSimple = true;
                    else if (value.StartWordListMatch == MatchMethod.RegEx) StartWordRegEx = true;

                    if (value.StopWordListMatch == MatchMethod.SimpleMatch) StopWordSimple = true;
                    else if (value.StopWordListMatch == MatchMethod.RegEx) StopWordRegEx = true;

                    if (value.PartToKeep == KeepPartNames.All) KeepAll = true;
                    else if (value.PartToKeep == KeepPartNames.Shortest) KeepShortest = true;
                    else if (value.PartToKeep == KeepPartNames.Longest) KeepLongest = true;

                    if (value.CurrentJob == FilterJob.Chronological) Chronological = true;
                    else if (value.CurrentJob == FilterJob.ChronologicalDups) ChronologicalDups = true;
                    else if (value.CurrentJob == FilterJob.Alphabetical) Alphabetical = true;
                    else if (value.CurrentJob == FilterJob.AlphabeticalDups) AlphabeticalDups = true;

                }
            }
        }

        private void ButtonSelectDebugDirClick(object sender, EventArgs e)
        {
            folderBrowserDialogDebugDir.Description = Resources.Global_Please_specify_the_directory_where_all_debug_files_can_be_stored_;
            folderBrowserDialogDebugDir.RootFolder = Environment.SpecialFolder.Desktop;
            // The dialog opens on the stored directory only when it still exists on disk.
            if (!string.IsNullOrEmpty(lbDebugDir.Tag as string))
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(lbDebugDir.Tag.ToString());
                if (di.Exists) folderBrowserDialogDebugDir.SelectedPath = lbDebugDir.Tag.ToString();
            }

            if (folderBrowserDialogDebugDir.ShowDialog() == DialogResult.OK)
            {
                // Same split as in the Config setter: full path in Tag and tooltip, shortened path
                // in Text.
                lbDebugDir.Tag = folderBrowserDialogDebugDir.SelectedPath;
                lbDebugDir.Text = folderBrowserDialogDebugDir.SelectedPath.ShortenPathname(lbDebugDir.Width, lbDebugDir.Font);
                ToolTip.SetToolTip(lbDebugDir, folderBrowserDialogDebugDir.SelectedPath);
            }
        }

        /// <summary>
        /// Set by ButtonOkClick when a check fails and read, then cleared, by OnFormClosing.
        /// </summary>
        public bool ConfigurationError { get; set; }
        private void ButtonOkClick(object sender, EventArgs e)
        {
            // The handler sets DialogResult itself once the checks have run, since Mono closes the
            // form as soon as a button's DialogResult is set, before its Click handler runs.
            // OnFormClosing cancels that close while this flag is set. All three checks run, so the
            // user sees every problem at once.
            ConfigurationError = false;
            // A null list passes this check; only an existing list with no entries is reported.
            if (startWords != null &&
                startWords.Count < 1)
            {
                MessageBox.Show(Resources.PartFilterConfigForm_The_start_word_list_is_empty,
                    Resources.Global_Error_in_the_configuration_of_the_filter, 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
                ConfigurationError = true;
            }

            if (stopWords != null &&
                stopWords.Count < 1)
            {
                MessageBox.Show(Resources.PartFilterConfigForm_The_stop_word_list_is_empty,
                    Resources.Global_Error_in_the_configuration_of_the_filter, 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
                ConfigurationError = true;
            }

            // A debug directory is required only while debug output is switched on.
            if (Debug && (string.IsNullOrEmpty(lbDebugDir.Tag as string)))
            {
                MessageBox.Show(Resources.PartFilterConfigForm_No_debug_directory_specified,
                    Resources.Global_Error_in_the_configuration_of_the_filter, 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
                ConfigurationError = true;
            }
            DialogResult = DialogResult.OK;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!ConfigurationError)
            {
                // Reached on every close that is not refused, including the Cancel button and the
                // window's close box, since the flag is false in those cases.
                Dispose(true);
            }
            else
            {
                e.Cancel = true;
                // Cleared so that the next close attempt, such as Cancel after an error, is not
                // blocked as well.
                ConfigurationError = false;
            }

        }

        private void ButtonEditStartWordListClick(object sender, EventArgs e)
        {
            // The editor starts from the current list, and its FilterListItems replace it however
            // the editor was closed.
            ListEditor editor = new ListEditor(startWords, Resources.PartFilterConfigForm_Start_word_List);
            editor.ShowDialog();
            startWords = editor.FilterListItems;
            // Duplicates are dropped here, and the user is told about each one in an information
            // box rather than an error.
            startWords = ValidateWordList(startWords, out log);
            if (log.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string s in log)
                {
                    sb.AppendLine(s);
                }

                MessageBox.Show(sb.ToString(), 
                    Resources.PartFilterConfigForm_Note_on_the_Start_word_List, 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Information);
            }

        }

        private void ButtonEditStopWordListClick(object sender, EventArgs e)
        {
            // Same steps as for the start words, applied to the stop word list and its own message
            // title.
            ListEditor editor = new ListEditor(stopWords, Resources.PartFilterConfigForm_Stop_word_List);
            editor.ShowDialog();
            stopWords = editor.FilterListItems;
            stopWords = ValidateWordList(stopWords, out log);
            if (log.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string s in log)
                {
                    sb.AppendLine(s);
                }

                MessageBox.Show(sb.ToString(), 
                    Resources.PartFilterConfigForm_Note_on_the_Stop_word_List, 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Information);
            }

        }
        /// <summary>
        /// Keeps the first occurrence of each word in input order and logs every later repeat: for
        /// ["a", "b", "a", "a"] the result is ["a", "b"] with two log lines for "a". List.Contains
        /// compares with the default string equality, so "A" and "a" are both kept.
        /// </summary>
        private List<string> ValidateWordList(IEnumerable<string> inputList, out List<string> logLines)
        {
            List<string> output = new List<string>();
            try
            {
                logLines = new List<string>();
                // Each word is checked against the whole output list, so the work grows with the
                // square of the list length.
                foreach (var word in inputList)
                {
                    if (!output.Contains(word))
                    {
                        output.Add(word);
                    }
                    else
                    {
                        logLines.Add(string.Format(Resources.PartFilterConfigForm___X___Element_already_exists, word));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a null input list, is rethrown as a new Exception that
                // carries only the original message.
                throw new Exception(
                    string.Format(
                        Resources.PartFilterConfigForm_Error_processing_the_word_list__Message___X_, 
                        ex.Message));
            }

            return output;
        }
    }
}
