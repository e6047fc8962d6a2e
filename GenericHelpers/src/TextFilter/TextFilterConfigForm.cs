/*
 * Dialog that edits one text filter: its list of entries, the list type (text, regex or synonym),
 * matching options and debug output settings (folder, title or date first, TXT or RTF). The caller
 * sets TextFilterConfig before showing the form, because Load copies that object's values into the
 * controls. The list editor dialog replaces the list, its type and its options. OK checks the
 * settings and sets DialogResult only when every check passes. FormClosing then writes the control
 * state back into the same TextFilterConfig object, unless a failed OK is holding the form open
 * through the ConfigurationError flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using GenericHelpers.Properties;

namespace GenericHelpers.TextFilter
{
    /// <summary>
    /// Description of TextFilterConfigForm.
    /// </summary>
    public partial class TextFilterConfigForm : Form
    {
        /// <summary>
        /// Options from the list editor or the loaded config. Closing saves this field, not the
        /// three checkboxes, which only display it.
        /// </summary>
        private TextFilterListEditor.FilterListOptions filterListOptions;
        /// <summary>
        /// Set by ButtonOkClick, which sets DialogResult itself only once its checks have passed,
        /// since Mono closes the form as soon as DialogResult is set. FormClosing cancels a close
        /// by OK while this is true.
        /// </summary>
        private bool ConfigurationError { get; set; }

        /// <summary>
        /// One tooltip shared by the edit button and the debug folder label.
        /// </summary>
        private readonly ToolTip toolTip = new ToolTip();

        /// <summary>
        /// Read by Load and written by FormClosing. Replacing it after Load has run is not
        /// reflected in the controls.
        /// </summary>
        public TextFilterConfig TextFilterConfig { get; set; } = new TextFilterConfig();

        /// <summary>
        /// Current filter entries. Load may point it at the config's own list object, and the
        /// editor replaces it; FormClosing saves it and OK requires at least one entry.
        /// </summary>
        private List<string> filterList = new List<string>();
        private List<string> backupFilterList = new List<string>();

        public TextFilterConfigForm()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            this.InitializeComponent();
            // Setting AutomaticDelay in WinForms also derives the other delays from it: 300 would
            // give an AutoPopDelay of 3000 and a ReshowDelay of 60. It must therefore come first,
            // so the next two lines can override those values while InitialDelay stays at 300 ms.
            toolTip.AutomaticDelay = 300;
            // Keeps a tooltip visible for 15 s, long enough to read a full debug path.
            toolTip.AutoPopDelay = 15000;
            toolTip.ReshowDelay = 1000;
            toolTip.SetToolTip(buttonEditList,
                               Resources
                                   .TextFilterConfigForm_Edit_Create_Filter_List);
            // Shows tooltips even while the form is not the active window.
            toolTip.ShowAlways = true;
        }

        #region Eventhandling

        /// <summary>
        /// Edit the filter list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonEditFilterListClick(object sender, EventArgs e)
        {
            // The editor starts from the current list and config, so a second edit begins with the
            // result of the first.
            TextFilterListEditor editDialog = new TextFilterListEditor(filterList, this.TextFilterConfig);
            DialogResult result = editDialog.ShowDialog();
            // Only Cancel discards the edit; any other result is accepted, and a cancelled edit
            // leaves the list, type and options unchanged.
            if (result == DialogResult.Cancel)
            {
                return;
            }

            // The list box and the filterList field both take the editor's list, so what is shown
            // matches what OK checks and closing saves.
            ListBoxItems = editDialog.FilterListItems;
            filterList = editDialog.FilterListItems;

            // get list type ...
            this.TextFilterConfig.ListType = editDialog.ListOfType;

            // ... and check correct radiobutton
            switch (editDialog.ListOfType)
            {
                // Radio buttons in groupBox3 are exclusive, so checking one clears the others.
                // This only mirrors the type already stored in TextFilterConfig.ListType above.
                case TextFilterListEditor.ListType.Text:
                    radioButtonTextFilter.Checked = true;
                    break;
                case TextFilterListEditor.ListType.Regex:
                    radioButtonRegexFilter.Checked = true;
                    break;
                case TextFilterListEditor.ListType.Synonym:
                    radioButtonSynonymFilter.Checked = true;
                    break;
                // An unknown list type leaves the type radio buttons as they were.
                default:
                    break;
            }
            // The field, not the checkboxes, is what closing saves. The checkboxes are set only to
            // mirror the flags.
            filterListOptions = editDialog.MyFilterListOptions;
            checkBoxCaseSensitive.Checked =
                editDialog.MyFilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.CaseSensitive);
            checkBoxWordBoundaries.Checked =
                editDialog.MyFilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.WordBoundaries);
            checkBoxHyphenNoWordBoundary.Checked =
                editDialog.MyFilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.HyphenIsNoWordBoundary);
            // A list now exists, so the button switches from its create caption to its edit
            // caption.
            buttonEditList.Text = Resources.TextFilterConfigForm_Edit_List;
        }

        /// <summary>
        /// Write-only: it rebuilds the list box from a list of strings and is not read back
        /// anywhere in the form.
        /// </summary>
        public List<string> ListBoxItems
        {
            set
            {
                // Clearing first makes the assignment a full replacement. A null value leaves the
                // list box empty.
                listBoxFilterList.Items.Clear();
                if (value != null)
                    listBoxFilterList.Items.AddRange(value.ToArray());
            }
        }

        /// <summary>
        /// OK pressend, config will be accepted if all is consistent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonOkClick(object sender, EventArgs e)
        {
            // Cleared first, so an earlier failed OK does not keep blocking the close once the
            // settings are right.
            ConfigurationError = false;

            // check if the filter list is already defined
            if (filterList.Count < 1)
            {
                // Each failed check sets the flag, shows its message and returns without setting
                // DialogResult, so the form stays open for correction. Checks run in order, and
                // only the first failure is reported.
                ConfigurationError = true;
                MessageBox.Show(
                                Resources
                                    .TextFilterConfigForm_Please_create_the_filter_list_first_,
                                Resources
                                    .TextFilterConfigForm_Error_configuring_the_filter,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }

            // check if filter name was changed
            if (textBoxFilterName.Text.Equals(Resources.Global__Filtername___please_change_))
            {
                ConfigurationError = true;
                MessageBox.Show(
                                Resources
                                    .TextFilterConfigForm_The_filter_name_must_be_changed_,
                                Resources
                                    .TextFilterConfigForm_Error_configuring_the_filter,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }

            // check if debug dir is set
            if (checkBoxEnableDebugOutput.Checked)
            {
                {
                    // Tag holds the full folder path. It is null until a folder is chosen or
                    // loaded, and "as string" turns a non-string Tag into null, so both count as
                    // no folder.
                    if (string.IsNullOrEmpty(labelDebugFolder.Tag as string))
                    {
                        ConfigurationError = true;
                        MessageBox.Show(
                                        Resources
                                            .TextFilterConfigForm_No_debug_folder_selected_,
                                        Resources
                                            .TextFilterConfigForm_Error_configuring_the_filter,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        return;
                    }
                    // check if debug dir exists 
                    if (!Directory.Exists(labelDebugFolder.Tag as string))
                    {
                        // A folder chosen earlier may have been deleted since, so its existence is
                        // checked again at OK time.
                        ConfigurationError = true;
                        MessageBox.Show(Resources.TextFilterConfigForm_Folder_for_debug_files_does_not_exist_ +
                                        Environment.NewLine +
                                        Resources
                                            .TextFilterConfigForm_Path + ": " +
                                        labelDebugFolder.Tag,
                                        Resources
                                            .TextFilterConfigForm_Error_configuring_the_filter,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        return;
                    }

                    // The change handlers catch RTF only when it is picked or when debug output is
                    // switched on. A list type changed afterwards in the list editor is caught
                    // here.
                    if ((TextFilterConfig.ListType == TextFilterListEditor.ListType.Regex ||
                         TextFilterConfig.ListType == TextFilterListEditor.ListType.Synonym) &&
                        (radioButtonRtf.Checked))
                    {
                        ConfigurationError = true;
                        MessageBox.Show(Resources
                                            .TextFilterConfigForm_Output_in_the_format_RTF_is__currently__only_possible_for__filter_type_Text_,
                                        Resources
                                            .TextFilterConfigForm_Error_configuring_the_filter,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        // Forces TXT back on. This unchecks the RTF button, whose CheckedChanged
                        // handler then sees RTF unchecked and shows no second message.
                        radioButtonTxt.Checked = true;
                        return;
                    }
                }
            }
            // On a modal form this closes the dialog, which raises FormClosing with the flag
            // false, so the settings are saved.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Select directory for debug files in case debug is used
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSelectDebugDirClick(object sender, EventArgs e)
        {
            folderBrowserDialogDebugDir.Description =
                Resources
                    .TextFilterConfigForm_Please_choose_the_directory_where_all_debug_files_can_be_saved_;
            // Starting at the desktop keeps the whole tree reachable. A previous folder is
            // preselected only if it still exists; otherwise the dialog opens without a
            // preselection.
            folderBrowserDialogDebugDir.RootFolder = Environment.SpecialFolder.Desktop;
            if ((labelDebugFolder.Tag != null) && !string.IsNullOrEmpty(labelDebugFolder.Tag.ToString()) &&
                (new DirectoryInfo(labelDebugFolder.Tag.ToString()).Exists))
                folderBrowserDialogDebugDir.SelectedPath = labelDebugFolder.Tag.ToString();

            if (folderBrowserDialogDebugDir.ShowDialog() == DialogResult.OK)
            {
                // Tag keeps the full path for the OK checks and for saving, while the label shows
                // a shortened form computed from its width and font.
                labelDebugFolder.Tag = folderBrowserDialogDebugDir.SelectedPath;
                labelDebugFolder.Text = StringUtils
                                        .ShortenPathname(folderBrowserDialogDebugDir.SelectedPath,
                                                         labelDebugFolder.Width,
                                                         labelDebugFolder.Font);
                // The tooltip gives the full path that the shortened label text may hide.
                toolTip.SetToolTip(labelDebugFolder,
                                   folderBrowserDialogDebugDir.SelectedPath);
            }
        }

        /// <summary>
        /// Initialize filter list form with saved or standard values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextFilterConfigFormLoad(object sender, EventArgs e)
        {
            // An empty stored list leaves filterList as the form's own empty list, and the button
            // offers to create a list instead of editing one.
            if (TextFilterConfig.FilterList.Count > 0)
            {
                filterList = TextFilterConfig.FilterList;
                buttonEditList.Text = Resources.TextFilterConfigForm_Edit_List;
            }
            else
            {
                buttonEditList.Text =
                    Resources.TextFilterConfigForm_Create_List;
            }

            // Only a non-empty list is pushed into the list box; otherwise it keeps its designer
            // state, which is empty.
            if ((filterList != null) && (filterList.Count > 0))
                this.ListBoxItems = filterList;

            textBoxFilterName.Text = TextFilterConfig.FilterName;

            // only checked radio button would then result in true,
            // others stay false
            // ... and check correct radiobutton
            switch (TextFilterConfig.ListType)
            {
                case TextFilterListEditor.ListType.Text:
                    radioButtonTextFilter.Checked = true;
                    break;
                case TextFilterListEditor.ListType.Synonym:
                    radioButtonSynonymFilter.Checked = true;
                    break;
                case TextFilterListEditor.ListType.Regex:
                    radioButtonRegexFilter.Checked = true;
                    break;
                default:
                    break;
            }
            // Loaded into the field so that closing without an edit saves the same options back.
            filterListOptions = TextFilterConfig.FilterListOptions;
            checkBoxCaseSensitive.Checked =
                    TextFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.CaseSensitive);
            checkBoxWordBoundaries.Checked =
                    TextFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.WordBoundaries);
            checkBoxHyphenNoWordBoundary.Checked =
                    TextFilterConfig.FilterListOptions.HasFlag(TextFilterListEditor.FilterListOptions.HyphenIsNoWordBoundary);

            // Setting this to true raises CheckedChanged, which enables the four debug radio
            // buttons. When it stays false no event fires, so they are disabled explicitly below.
            checkBoxEnableDebugOutput.Checked = TextFilterConfig.EnableDebugOutput;
            if (!TextFilterConfig.EnableDebugOutput)
            {
                radioButtonTitleFirst.Enabled = false;
                radioButtonDateFirst.Enabled = false;
                radioButtonTxt.Enabled = false;
                radioButtonRtf.Enabled = false;
            }

            // Title/date first (groupBox2) and TXT/RTF (panel1) sit in separate containers, so
            // they form two independent exclusive groups.
            radioButtonTitleFirst.Checked = TextFilterConfig.DebugOutputTitleFirst;
            radioButtonDateFirst.Checked = TextFilterConfig.DebugOutputDateFirst;
            // If debug output is already on for a regex or synonym list, this raises the RTF
            // handler, which can show its message and switch back to TXT during Load.
            radioButtonRtf.Checked = TextFilterConfig.DebugOutputRtf;
            radioButtonTxt.Checked = TextFilterConfig.DebugOutputTxt;
            // Resolves stored flags that are inconsistent. If both are false, title first is used;
            // if both are true, date first wins, because it is tested first. For example,
            // DateFirst=true and TitleFirst=true ends with the date-first button checked.
            if (!TextFilterConfig.DebugOutputDateFirst && !TextFilterConfig.DebugOutputTitleFirst)
            {
                radioButtonTitleFirst.Checked = true;
            }
            else if (TextFilterConfig.DebugOutputDateFirst)
            {
                radioButtonDateFirst.Checked = true;
            }
            else if (TextFilterConfig.DebugOutputTitleFirst)
            {
                radioButtonTitleFirst.Checked = true;
            }

            // Same resolution for the format: if both flags are false, or both are true, TXT is
            // checked.
            if (!TextFilterConfig.DebugOutputTxt && !TextFilterConfig.DebugOutputRtf)
            {
                radioButtonTxt.Checked = true;
            }
            else if (TextFilterConfig.DebugOutputTxt)
            {
                radioButtonTxt.Checked = true;
            }
            else if (TextFilterConfig.DebugOutputRtf)
            {
                radioButtonRtf.Checked = true;
            }

            if (!string.IsNullOrEmpty(TextFilterConfig.DebugDirectory))
            {
                // A stored folder that no longer exists is not shown, and Tag stays unset. OK with
                // debug output on then asks for a folder, and closing saves a null directory.
                if (Directory.Exists(TextFilterConfig.DebugDirectory))
                {
                    // Show only the last n chars that fit to the label
                    labelDebugFolder.Tag = TextFilterConfig.DebugDirectory;
                    labelDebugFolder.Text = StringUtils
                                            .ShortenPathname(TextFilterConfig.DebugDirectory,
                                                             labelDebugFolder.Width,
                                                             labelDebugFolder.Font);
                    toolTip.SetToolTip(labelDebugFolder,
                                       TextFilterConfig.DebugDirectory);
                }
            }
            else
            {
                // An empty string marks "no folder" the same way null does in the OK check.
                labelDebugFolder.Tag = string.Empty;
            }
        }


        /// <summary>
        /// In case of error cancel closing of form in order to continue
        /// otherwise store config
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextFilterConfigFormClosing(object sender, FormClosingEventArgs e)
        {
            // This runs for every close, including Cancel and the window's close box. Only
            // ButtonOkClick sets the flag. Mono raises this before ButtonCancelClick, so a close by
            // Cancel is not held by the flag.
            if (ConfigurationError && DialogResult == DialogResult.OK)
            {
                // Keeps the form open after a failed OK so the user can fix the reported setting.
                e.Cancel = true;
                return;
            }

            // From here on, every close that is not held writes the controls back into
            // TextFilterConfig, including a close by Cancel, so only the dialog result tells the
            // caller whether to use them.
            TextFilterConfig.FilterList = filterList;
            TextFilterConfig.FilterName = textBoxFilterName.Text;
            // With no type radio button checked, ListType keeps its earlier value.
            if (radioButtonTextFilter.Checked)
                TextFilterConfig.ListType = TextFilterListEditor.ListType.Text;
            else if (radioButtonSynonymFilter.Checked)
                TextFilterConfig.ListType = TextFilterListEditor.ListType.Synonym;
            else if (radioButtonRegexFilter.Checked)
                TextFilterConfig.ListType = TextFilterListEditor.ListType.Regex;

            TextFilterConfig.EnableDebugOutput = checkBoxEnableDebugOutput.Checked;
            // Always stores exactly one of the two order flags: date first whenever title first is
            // not checked.
            if (radioButtonTitleFirst.Checked)
            {
                TextFilterConfig.DebugOutputTitleFirst = true;
                TextFilterConfig.DebugOutputDateFirst = false;
            }
            else
            {
                TextFilterConfig.DebugOutputDateFirst = true;
                TextFilterConfig.DebugOutputTitleFirst = false;
            }

            // Likewise, exactly one format flag is stored: RTF whenever TXT is not checked.
            if (radioButtonTxt.Checked)
            {
                TextFilterConfig.DebugOutputTxt = true;
                TextFilterConfig.DebugOutputRtf = false;
            }
            else
            {
                TextFilterConfig.DebugOutputTxt = false;
                TextFilterConfig.DebugOutputRtf = true;
            }

            TextFilterConfig.FilterListOptions = filterListOptions;
            // "as string" saves null when Tag was never set.
            TextFilterConfig.DebugDirectory = labelDebugFolder.Tag as string;
        }

        private void ButtonCancelClick(object sender, EventArgs e)
        {
            // Clears any flag left by a failed OK.
            ConfigurationError = false;
        }

        private void CheckBoxEnableDebugOutput_CheckedChanged(object sender,
            EventArgs e)
        {
            // The four debug radio buttons are usable only while debug output is on; turning it
            // off keeps their checked state but disables them.
            if (checkBoxEnableDebugOutput.Checked)
            {
                radioButtonDateFirst.Enabled = true;
                radioButtonTitleFirst.Enabled = true;
                radioButtonTxt.Enabled = true;
                radioButtonRtf.Enabled = true;

                // RTF may have been checked while the buttons were disabled, for example from a
                // loaded config, so the type rule is checked again when output is switched on.
                if ((TextFilterConfig.ListType == TextFilterListEditor.ListType.Regex ||
                     TextFilterConfig.ListType == TextFilterListEditor.ListType.Synonym) &&
                    (radioButtonRtf.Checked))
                {
                    MessageBox.Show(
                                    Resources
                                        .TextFilterConfigForm_Output_in_the_format_RTF_is__currently__only_possible_for__filter_type_Text_,
                                    Resources
                                        .TextFilterConfigForm_Error_configuring_the_filter,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    radioButtonTxt.Checked = true;
                    return;
                }
            }
            else
            {
                radioButtonDateFirst.Enabled = false;
                radioButtonTitleFirst.Enabled = false;
                radioButtonTxt.Enabled = false;
                radioButtonRtf.Enabled = false;
            }
        }

        private void RadioButtonDebugFormat_CheckedChanged(object sender,
            EventArgs e)
        {
            // only check if AFTER data is loaded (= debug output is enabled) 
            if (checkBoxEnableDebugOutput.Checked)
            {
                // Runs on every change of the RTF button, both when it becomes checked and when it
                // is cleared. The rule only applies when it ends up checked for a regex or synonym
                // list.
                if ((TextFilterConfig.ListType == TextFilterListEditor.ListType.Regex ||
                     TextFilterConfig.ListType == TextFilterListEditor.ListType.Synonym) &&
                    (radioButtonRtf.Checked))
                {
                    MessageBox.Show(
                                    Resources
                                        .TextFilterConfigForm_Output_in_the_format_RTF_is__currently__only_possible_for__filter_type_Text_,
                                    Resources
                                        .TextFilterConfigForm_Error_configuring_the_filter,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    // Checking TXT clears RTF and re-enters this handler, which then finds RTF
                    // unchecked and does nothing.
                    radioButtonTxt.Checked = true;
                    return;
                }
            }
        }

        #endregion
    }
}
