using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using DocumentWriterFilter.Properties;
using GenericHelpers;

namespace DocumentWriterFilter
{
    /// <summary>
    /// Configuration dialog for the document WriterXml filter
    /// </summary>
    public partial class DocumentWriterFilterConfigurationForm : Form
    {
        /// <summary>
        /// One ToolTip serves both the fixed hints and the path labels. Each new path replaces the
        /// label's previous tip.
        /// </summary>
        private readonly ToolTip toolTip = new ToolTip();

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentWriterFilterConfigurationForm" /> class.
        /// </summary>
        public DocumentWriterFilterConfigurationForm()
        {
            InitializeComponent();

            // Setting AutomaticDelay also resets AutoPopDelay, InitialDelay and ReshowDelay from
            // it, so it has to come first. With 300 the derived values would be AutoPopDelay 3000
            // and ReshowDelay 60. The next two lines replace those with 15 s and 1 s, while
            // InitialDelay stays at 300 ms.
            toolTip.AutomaticDelay = 300;
            toolTip.AutoPopDelay = 15000;
            toolTip.ReshowDelay = 1000;

            toolTip.SetToolTip(radioButtonOutputFormatText, Resources
                .DocumentWriterFilterConfigurationForm_Write_unformatted_text___);

            toolTip.SetToolTip(radioButtonOutputFormatHtml, Resources
                .DocumentWriterFilterConfigurationForm_Still_to_be_programmed_____);

            toolTip.SetToolTip(radioButtonOutputFormatXml, Resources
                .DocumentWriterFilterConfigurationForm_Output_as_DalreVia_XML_File_);

            toolTip.SetToolTip(radioButtonOutputFormatCsv, Resources
                .DocumentWriterFilterConfigurationForm_Write_as_CSV_File___);

            toolTip.SetToolTip(checkBoxWriteEachChapterToSeparatFile, Resources
                .DocumentWriterFilterConfigurationForm_Only_content_chapters_are_written_to_individual_files_);

            toolTip.SetToolTip(checkBoxOverwriteFiles, Resources
                .DocumentWriterFilterConfigurationForm_Overwrites_the_otherwise_sequentially_numbered_output_files___);

            toolTip.SetToolTip(checkBoxWriteToSingleFile, Resources
                .DocumentWriterFilterConfigurationForm_The_output_of_this_filter_is_always_written___);

            toolTip.SetToolTip(checkBoxUpdateGuid, Resources
                .DocumentWriterFilterConfigurationForm_The_GUID_of_the_DalreVia_Document_is_recalculated_on___);

            toolTip.SetToolTip(checkBoxExtendTitle, Resources
                .DocumentWriterFilterConfigurationForm_Extend_Metadata__Title__by_this_entry___);
        }

        /// <summary>
        /// Gets or sets the configuration. May only be done while this form is not shown.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        public DocumentWriterFilterConfiguration Config
        {
            // Builds a new configuration from the current control state on every read. If no
            // format radio button is checked, the format keeps the default of the new object.
            get
            {
                var c = new DocumentWriterFilterConfiguration();

                if (radioButtonOutputFormatText.Checked)
                {
                    c.DocumentWriterOutputFormat = DocumentWriterOutputFormat.Text;
                }
                else if (radioButtonOutputFormatHtml.Checked)
                {
                    c.DocumentWriterOutputFormat = DocumentWriterOutputFormat.Html;
                }
                else if (radioButtonOutputFormatXml.Checked)
                {
                    c.DocumentWriterOutputFormat = DocumentWriterOutputFormat.Xml;
                }
                else if (radioButtonOutputFormatCsv.Checked)
                {
                    c.DocumentWriterOutputFormat = DocumentWriterOutputFormat.Csv;
                }

                c.WriteEachChapterToSeparatFile = checkBoxWriteEachChapterToSeparatFile.Checked;
                c.OverwriteFiles = checkBoxOverwriteFiles.Checked;
                c.WriteToSingleFile = checkBoxWriteToSingleFile.Checked;
                c.UpdateGuid = checkBoxUpdateGuid.Checked;
                c.ExtendTitle = checkBoxExtendTitle.Checked;
                c.AddToTitle = textBoxExtendTitle.Text;
                c.CsvTitleAbstractClaimsOnly = checkBoxCsvTitleAbstractClaimsOnly.Checked;
                c.CsvAddDescription = checkBoxCsvAddDescription.Checked;

                // Tag holds the full path, while Text is only the shortened form for display, so
                // the configuration is always read from Tag. A missing Tag yields an empty string.
                c.OutputFolder = labelDocumentOutputFolder.Tag != null ? labelDocumentOutputFolder.Tag.ToString() : string.Empty;
                c.SingleFileName = labelSingleOutputFile.Tag != null ? labelSingleOutputFile.Tag.ToString() : string.Empty;

                return c;
            }

            set
            {
                // A null configuration resets the controls to the Text format, with no folder, no
                // file and the options off.
                if (value == null)
                {
                    radioButtonOutputFormatText.Checked = true;

                    labelDocumentOutputFolder.Text = string.Empty;
                    labelDocumentOutputFolder.Tag = string.Empty;

                    labelSingleOutputFile.Text = string.Empty;
                    labelSingleOutputFile.Tag = string.Empty;

                    checkBoxWriteEachChapterToSeparatFile.Checked = false;

                    checkBoxOverwriteFiles.Checked = false;
                    checkBoxWriteToSingleFile.Checked = false;

                    labelSingleOutputFile.Enabled = false;
                    labelSingleOutputFile.BorderStyle = BorderStyle.Fixed3D;

                    checkBoxUpdateGuid.Enabled = false;
                    checkBoxExtendTitle.Enabled = false;
                    textBoxExtendTitle.Text = string.Empty;

                    checkBoxCsvTitleAbstractClaimsOnly.Checked = false;
                    checkBoxCsvAddDescription.Checked = false;

                    return;
                }

                // Order matters here. Checking a format radio button raises
                // RadioButton_CheckedChanged, which for Text clears the single-file box. Checking
                // the single-file box then forces overwrite on and clears per-chapter output.
                // Setting the format first, and OverwriteFiles after WriteToSingleFile, lets the
                // stored overwrite value win.
                switch (value.DocumentWriterOutputFormat)
                {
                    case DocumentWriterOutputFormat.Text:
                        radioButtonOutputFormatText.Checked = true;
                        break;

                    case DocumentWriterOutputFormat.Html:
                        radioButtonOutputFormatHtml.Checked = true;
                        break;

                    case DocumentWriterOutputFormat.Xml:
                        radioButtonOutputFormatXml.Checked = true;
                        break;

                    case DocumentWriterOutputFormat.Csv:
                        radioButtonOutputFormatCsv.Checked = true;
                        break;
                    default: break;
                }

                labelDocumentOutputFolder.Text = value.OutputFolder.ShortenPathname(labelDocumentOutputFolder.Width, labelDocumentOutputFolder.Font);
                // Tag keeps the full path used by Config and by the checks on OK. Text shows a
                // version shortened to the label width.
                labelDocumentOutputFolder.Tag = value.OutputFolder;
                toolTip.SetToolTip(labelDocumentOutputFolder, value.OutputFolder);

                labelSingleOutputFile.Text = value.SingleFileName.ShortenPathname(labelSingleOutputFile.Width, labelSingleOutputFile.Font);
                labelSingleOutputFile.Tag = value.SingleFileName;
                toolTip.SetToolTip(labelSingleOutputFile, value.SingleFileName);

                checkBoxWriteEachChapterToSeparatFile.Checked = value.WriteEachChapterToSeparatFile;
                checkBoxWriteToSingleFile.Checked = value.WriteToSingleFile;
                checkBoxOverwriteFiles.Checked = value.OverwriteFiles;
                checkBoxUpdateGuid.Checked = value.UpdateGuid;
                checkBoxExtendTitle.Checked = value.ExtendTitle;
                textBoxExtendTitle.Text = value.AddToTitle;

                checkBoxCsvTitleAbstractClaimsOnly.Checked = value.CsvTitleAbstractClaimsOnly;
                checkBoxCsvAddDescription.Checked = value.CsvAddDescription;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [configuration error].
        /// </summary>
        /// <value>
        /// <c>true</c> if [configuration error]; otherwise, <c>false</c>.
        /// </value>
        private bool ConfigurationError { get; set; }

        /// <summary>
        /// Handles the Click event of the buttonSetOutputFolder control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ButtonSetOutputFolderClick(object sender, EventArgs e)
        {
            // Set the help text description to explain the current directory selection.
            folderBrowserDialogOutputFolder.Description = Resources
                .DocumentWriterFilterConfigurationForm_Please_specify_the_directory_where_all_output_files_should_be_stored_;

            // Set the initial selected folder for the selection if possible, navigate if not
            folderBrowserDialogOutputFolder.RootFolder = Environment.SpecialFolder.Desktop;
            if (!string.IsNullOrEmpty(labelDocumentOutputFolder.Tag as string))
            {
                // Only an existing folder is preselected; otherwise the browser opens at the
                // Desktop root.
                if (new DirectoryInfo(labelDocumentOutputFolder.Tag.ToString()).Exists)
                {
                    folderBrowserDialogOutputFolder.SelectedPath = labelDocumentOutputFolder.Tag.ToString();
                }
            }

            if (folderBrowserDialogOutputFolder.ShowDialog() == DialogResult.OK)
            {
                labelDocumentOutputFolder.Tag = folderBrowserDialogOutputFolder.SelectedPath;
                labelDocumentOutputFolder.Text = folderBrowserDialogOutputFolder.SelectedPath.ShortenPathname(labelDocumentOutputFolder.Width, labelDocumentOutputFolder.Font);

                toolTip.SetToolTip(labelDocumentOutputFolder, folderBrowserDialogOutputFolder.SelectedPath);
            }
        }

        /// <summary>
        /// Handles the Click event of the buttonSetOutputFile control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ButtonSetOutputFileClick(object sender, EventArgs e)
        {
            // Set the help text description to explain the file selection.
            saveFileDialog.Title = Resources.DocumentWriterFilterConfigurationForm_Please_set_the_file_name_for_the_output_file;
            // No overwrite prompt here, since overwriting is forced on in single-file mode anyway.
            saveFileDialog.OverwritePrompt = false;
            // The extension appended is the DefaultExt chosen by the switch below for the current
            // format.
            saveFileDialog.AddExtension = true;

            // Set the initial selected folder for the selection
            if (!string.IsNullOrEmpty(labelSingleOutputFile.Tag as string))
            {
                // For a bare file name, GetDirectoryName returns an empty string, so
                // Directory.Exists is false and nothing is preselected.
                if (Directory.Exists(Path.GetDirectoryName(labelSingleOutputFile.Tag.ToString())))
                {
                    // Both path and file name exist -> choose them
                    saveFileDialog.InitialDirectory = Path.GetDirectoryName(labelSingleOutputFile.Tag.ToString());
                    saveFileDialog.FileName = Path.GetFileName(labelSingleOutputFile.Tag.ToString());
                }
            }
            else if (!string.IsNullOrEmpty(labelDocumentOutputFolder.Tag as string))
            {
                if (new DirectoryInfo(labelDocumentOutputFolder.Tag.ToString()).Exists)
                {
                    // No file name, but path that exists
                    saveFileDialog.InitialDirectory = labelDocumentOutputFolder.Tag.ToString();
                    // Suggests the last folder name as the file name: "D:\Export\Reports" gives
                    // "Reports". A trailing separator gives an empty last segment, which the next
                    // line skips.
                    var suggestedFileName = labelDocumentOutputFolder.Tag.ToString().Split(Path.DirectorySeparatorChar).Last();
                    if (!string.IsNullOrEmpty(suggestedFileName)) saveFileDialog.FileName = suggestedFileName;
                }
            }
            else
            {
                // No valid path or filename exists yet.
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveFileDialog.FileName = Resources.DocumentWriterFilterConfigurationForm_Please_set_the_file_name_;
            }
            // Config reads the format that is checked right now. If none is checked, the filter
            // and extension from the previous call stay in place.
            switch (Config.DocumentWriterOutputFormat)
            {
                case DocumentWriterOutputFormat.Text:
                    saveFileDialog.Filter = Resources.DocumentWriterFilterConfigurationForm_Text_File___txt;
                    saveFileDialog.DefaultExt = "txt";
                    break;

                case DocumentWriterOutputFormat.Xml:
                    saveFileDialog.Filter = Resources.DocumentWriterFilterConfigurationForm_XML_File___xml;
                    saveFileDialog.DefaultExt = "xml";
                    break;

                case DocumentWriterOutputFormat.Html:
                    saveFileDialog.Filter = Resources.DocumentWriterFilterConfigurationForm_HTML_File___html;
                    saveFileDialog.DefaultExt = "html";
                    break;

                case DocumentWriterOutputFormat.Csv:
                    saveFileDialog.Filter = Resources.DocumentWriterFilterConfigurationForm_CSV_File___csv;
                    saveFileDialog.DefaultExt = "csv";
                    break;

                default:
                    // no action needed
                    break;
            }

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                labelSingleOutputFile.Tag = saveFileDialog.FileName;
                labelSingleOutputFile.Text = saveFileDialog.FileName.ShortenPathname(labelSingleOutputFile.Width, labelSingleOutputFile.Font);

                toolTip.SetToolTip(labelSingleOutputFile, saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Handles the Click event of the buttonOK control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ButtonOkClick(object sender, EventArgs e)
        {
            // input is ok, so no error at start
            ConfigurationError = false;

            // check for common paths with .\user\some one  -> see if alternatives exist or the path might not be buildable

            if (labelDocumentOutputFolder.Tag != null && !Directory.Exists((string)labelDocumentOutputFolder.Tag))
            {
                var bFixFailed = false;

                // fix path in case it was already defined
                var segments = ((string)labelDocumentOutputFolder.Tag).Split(Path.DirectorySeparatorChar);
                // Matches paths whose second segment is "Users" in any case and whose third
                // segment has exactly one space. Example: "C:\Users\Some One\Out" splits into
                // "C:", "Users", "Some One" and "Out", so the check holds. "C:\Users\someone\Out"
                // has no space and is left alone.
                if (segments.Length >= 3 && segments[1].ToUpper().Equals("USERS") && segments[2].Split(' ').Length == 2)
                {
                    // this path is not valid
                    segments[2] = Environment.UserName + "." + Environment.UserDomainName;
                    // Probes only the profile folder, first as "user.domain", then as the plain
                    // user name. The segments after it are kept unchanged.
                    if (!Directory.Exists(Path.Combine(segments[0] + Path.DirectorySeparatorChar, segments[1], segments[2])))
                    {
                        segments[2] = Environment.UserName;
                    }
                    if (!Directory.Exists(Path.Combine(segments[0] + Path.DirectorySeparatorChar, segments[1], segments[2])))
                    {
                        // there is no valid alternative!
                        bFixFailed = true;
                    }
                    else
                    {
                        // ask whether we should use modified path, and we wont have to ask again
                        var fixPath = string.Join(Path.DirectorySeparatorChar.ToString(), segments);
                        // The rebuilt path keeps every segment except the profile name, so the
                        // deeper folders may still be missing. That is why they are created below
                        // once the user agrees.
                        if (MessageBox.Show(
                                string.Format(
                                    Resources
                                        .DocumentWriterFilterConfigurationForm_The_directory__X___,
                                    (string)labelDocumentOutputFolder.Tag, fixPath),
                                Resources.DocumentWriterFilterConfigurationForm_File_path_does_not_exist,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            labelDocumentOutputFolder.Tag = fixPath;
                            labelDocumentOutputFolder.Text = fixPath.ShortenPathname(labelDocumentOutputFolder.Width, labelDocumentOutputFolder.Font);

                            if (!Directory.Exists(fixPath))
                            {
                                // CreateDirectory builds all missing levels at once, so the
                                // existence check further down passes for the accepted path.
                                Directory.CreateDirectory(fixPath);
                            }
                        }
                        else
                        {
                            // Declining keeps the stale path. The flag holds the dialog open, and
                            // the existence check below reports the same folder again.
                            ConfigurationError = true;
                        }
                    }
                }

                // Set only when the path looked like a profile path and neither profile name
                // exists. Any other missing folder is reported by the checks below instead.
                if (bFixFailed)
                {
                    MessageBox.Show(
                        string.Format(
                            Resources
                                .DocumentWriterFilterConfigurationForm_The_directory___,
                            (string)labelDocumentOutputFolder.Tag), Resources.DocumentWriterFilterConfigurationForm_File_path_does_not_exist,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ConfigurationError = true;
                }
            }

            // Only the target in use is checked: the folder when writing separate files, or the
            // file's directory when writing to one file. Errors accumulate, so one click can show
            // several messages.
            if (!Config.WriteToSingleFile && string.IsNullOrEmpty(labelDocumentOutputFolder.Tag as string))
            {
                MessageBox.Show(
                        Resources
                            .DocumentWriterFilterConfigurationForm_No_folder_specified_for_the_output, Resources.DocumentWriterFilterConfigurationForm_Error_in_the_configuration_of_the_filter,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                ConfigurationError = true;
            }
            else if (!Config.WriteToSingleFile && !Directory.Exists(labelDocumentOutputFolder.Tag as string))
            {
                MessageBox.Show(
                        Resources
                            .DocumentWriterFilterConfigurationForm_The_output_folder_does_not_exist, Resources.DocumentWriterFilterConfigurationForm_Error_in_the_configuration_of_the_filter,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                ConfigurationError = true;
            }

            if (Config.WriteToSingleFile && string.IsNullOrEmpty(labelSingleOutputFile.Tag as string))
            {
                MessageBox.Show(
                        Resources
                            .DocumentWriterFilterConfigurationForm_No_output_file_specified, Resources.DocumentWriterFilterConfigurationForm_Error_in_the_configuration_of_the_filter,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                ConfigurationError = true;
            }
            else if (Config.WriteToSingleFile && !Directory.Exists(Path.GetDirectoryName(labelSingleOutputFile.Tag as string)))
            {
                MessageBox.Show(
                        Resources
                            .DocumentWriterFilterConfigurationForm_The_path_to_the_output_file_is_invalid, Resources.DocumentWriterFilterConfigurationForm_Error_in_the_configuration_of_the_filter,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                ConfigurationError = true;
            }

            // Set after the checks, since Mono closes the form as soon as a button's DialogResult
            // is set; FormClosing cancels the close while ConfigurationError is set.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Handles the FormClosing event of the DocumentWriterFilterConfigurationForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FormClosingEventArgs"/> instance containing the event data.</param>
        private void DocumentWriterFilterConfigurationFormFormClosing(object sender, FormClosingEventArgs e)
        {
            // ButtonOkClick sets DialogResult.OK after its checks, so the form starts closing then.
            // Cancelling here is what keeps the dialog open when that handler set
            // ConfigurationError. Mono raises this before ButtonCancelClick, so only a close by OK
            // is held and Cancel always gets through.
            if (ConfigurationError && DialogResult == DialogResult.OK)
            {
                e.Cancel = true;
            }

            // Only an accepted OK starts the single output file afresh; Cancel keeps the file of
            // the last run.
            if (DialogResult == DialogResult.OK && !e.Cancel && File.Exists(Config.SingleFileName))
            {
                try
                {
                    File.Delete(Config.SingleFileName);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the buttonCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
        private void ButtonCancelClick(object sender, EventArgs e)
        {
            // no input error here, since cancel anyway
            ConfigurationError = false;
        }

        /// <summary>
        /// Handles the Load event of the DocumentWriterFilterConfigurationForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void DocumentWriterFilterConfigurationForm_Load(object sender, EventArgs e)
        {
            // try to repair stored paths that no longer exist

            if (!String.IsNullOrEmpty(labelDocumentOutputFolder.Tag as string))
            {
                if (!Directory.Exists(labelDocumentOutputFolder.Tag as string))
                {
                    var fixPath = (string)labelDocumentOutputFolder.Tag;
                    // Load runs before the form is first shown, so this repairs the paths handed
                    // in through Config. FixPath may replace the path through ref, and the label
                    // changes only when it reports success.
                    if (new GenericHelpers.UserPathFixer.UserPathFixer().FixPath(ref fixPath, false))
                    {
                        labelDocumentOutputFolder.Tag = fixPath;
                        labelDocumentOutputFolder.Text = fixPath.ShortenPathname(labelDocumentOutputFolder.Width, labelDocumentOutputFolder.Font);
                    }
                }
            }

            if (!String.IsNullOrEmpty(labelSingleOutputFile.Tag as string))
            {
                // Dropping the last segment yields the file's folder: "C:\Users\Some One\out.txt"
                // gives "C:\Users\Some One". A Tag without separators leaves nothing, the joined
                // string is empty, Directory.Exists is false, and a repair is attempted.
                var strings = (labelSingleOutputFile.Tag as string).Split(Path.DirectorySeparatorChar);
                Array.Resize(ref strings, strings.Length - 1);
                if (!Directory.Exists(string.Join(Path.DirectorySeparatorChar.ToString(), strings)))
                {
                    var fixFile = (string)labelSingleOutputFile.Tag;
                    if (new GenericHelpers.UserPathFixer.UserPathFixer().FixPath(ref fixFile, true))
                    {
                        labelSingleOutputFile.Tag = (fixFile);
                        labelSingleOutputFile.Text = fixFile.ShortenPathname(labelSingleOutputFile.Width, labelSingleOutputFile.Font);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the change of all output format radio buttons.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Only text and csv are able to write everything to one file
            if (radioButtonOutputFormatText.Checked || radioButtonOutputFormatCsv.Checked)
            {
                // This handler runs for the button being unchecked as well as for the one being
                // checked, so it reads the state of all buttons rather than the sender. The blocks
                // further down override this one.
                if (checkBoxWriteToSingleFile.Checked)
                {
                    labelSingleOutputFile.Enabled = true;
                    labelSingleOutputFile.BorderStyle = BorderStyle.FixedSingle;
                    buttonSetOutputFile.Enabled = true;
                    labelDocumentOutputFolder.Enabled = false;
                    labelDocumentOutputFolder.BorderStyle = BorderStyle.Fixed3D;
                    buttonSetOutputFolder.Enabled = false;
                }
                else
                {
                    labelSingleOutputFile.Enabled = false;
                    labelSingleOutputFile.BorderStyle = BorderStyle.Fixed3D;
                    buttonSetOutputFile.Enabled = false;
                    labelDocumentOutputFolder.Enabled = true;
                    labelDocumentOutputFolder.BorderStyle = BorderStyle.FixedSingle;
                    buttonSetOutputFolder.Enabled = true;
                }
                checkBoxUpdateGuid.Enabled = false;
                checkBoxExtendTitle.Enabled = false;
                textBoxExtendTitle.Enabled = false;
                checkBoxWriteToSingleFile.Enabled = true;
            }
            // Selecting Text always clears single-file output, and that box's handler then
            // re-enables the folder controls.
            if (radioButtonOutputFormatText.Checked)
            {
                checkBoxWriteEachChapterToSeparatFile.Enabled = true;
                checkBoxWriteToSingleFile.Checked = false;
                checkBoxCsvTitleAbstractClaimsOnly.Enabled = false;
                checkBoxCsvAddDescription.Enabled = false;
            }
            if (radioButtonOutputFormatCsv.Checked)
            {
                checkBoxCsvTitleAbstractClaimsOnly.Enabled = true;
                checkBoxCsvAddDescription.Enabled = true;
                checkBoxCsvAddDescription.Enabled = true;
                checkBoxWriteEachChapterToSeparatFile.Enabled = false;
                // Overrides the line above: the description option is only available together with
                // the title/abstract/claims option.
                checkBoxCsvAddDescription.Enabled = checkBoxCsvTitleAbstractClaimsOnly.Checked;
            }
            if (radioButtonOutputFormatXml.Checked)
            {
                // Inside this branch the condition is always true, so these three controls are
                // enabled.
                checkBoxUpdateGuid.Enabled = radioButtonOutputFormatXml.Checked;
                checkBoxExtendTitle.Enabled = radioButtonOutputFormatXml.Checked;
                textBoxExtendTitle.Enabled = radioButtonOutputFormatXml.Checked;
                labelDocumentOutputFolder.Enabled = true;
                labelDocumentOutputFolder.BorderStyle = BorderStyle.FixedSingle;
                buttonSetOutputFolder.Enabled = true;
                labelSingleOutputFile.Enabled = false;
                labelSingleOutputFile.BorderStyle = BorderStyle.Fixed3D;
                buttonSetOutputFile.Enabled = false;
                checkBoxWriteEachChapterToSeparatFile.Enabled = false;
                checkBoxCsvTitleAbstractClaimsOnly.Enabled = false;
                checkBoxCsvAddDescription.Enabled = false;
                // XML output goes to the folder only, so the file controls and the single-file box
                // are disabled.
                checkBoxWriteToSingleFile.Enabled = false;
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBoxWriteToSingleFile control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void CheckBoxWriteToSingleFileCheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxWriteToSingleFile.Checked)
            {
                //always overwrite here
                checkBoxWriteEachChapterToSeparatFile.Checked = false;
                // Overwrite is forced on and locked while one file is the target. Unchecking
                // single-file unlocks the box but leaves it checked.
                checkBoxOverwriteFiles.Checked = true;
                checkBoxOverwriteFiles.Enabled = false;
                labelDocumentOutputFolder.Enabled = false;
                labelDocumentOutputFolder.BorderStyle = BorderStyle.Fixed3D;
                buttonSetOutputFolder.Enabled = false;
                labelSingleOutputFile.Enabled = true;
                labelSingleOutputFile.BorderStyle = BorderStyle.FixedSingle;
                buttonSetOutputFile.Enabled = true;
            }
            else
            {
                checkBoxOverwriteFiles.Enabled = true;
                labelDocumentOutputFolder.Enabled = true;
                labelDocumentOutputFolder.BorderStyle = BorderStyle.FixedSingle;
                buttonSetOutputFolder.Enabled = true;
                labelSingleOutputFile.Enabled = false;
                labelSingleOutputFile.BorderStyle = BorderStyle.Fixed3D;
                buttonSetOutputFile.Enabled = false;
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBoxWriteEachChapterToSeparatFile control.
        /// Disable combining all chapters into one file if the user chose output format text and writing all chapters separately.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void CheckBoxWriteEachChapterToSeparatFile_CheckedChanged(object sender, EventArgs e)
        {
            // For Text, per-chapter files and a single file exclude each other, so the single-file
            // box is cleared and locked.
            if (checkBoxWriteEachChapterToSeparatFile.Checked && radioButtonOutputFormatText.Checked)
            {
                checkBoxWriteToSingleFile.Enabled = false;
                checkBoxWriteToSingleFile.Checked = false;
                buttonSetOutputFile.Enabled = false;
            }
            if (!checkBoxWriteEachChapterToSeparatFile.Checked && radioButtonOutputFormatText.Checked)
            {
                checkBoxWriteToSingleFile.Enabled = true;
                buttonSetOutputFile.Enabled = true;
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBoxCsvTitleAbstractClaimsOnly control.
        /// Only enabled if checkbox "CaTiAbCl" is selected
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void CheckBoxCsvTitleAbstractClaimsOnly_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling does not clear Checked, and the Config getter reads Checked regardless of
            // Enabled.
            checkBoxCsvAddDescription.Enabled = checkBoxCsvTitleAbstractClaimsOnly.Checked;
        }
    }
}
