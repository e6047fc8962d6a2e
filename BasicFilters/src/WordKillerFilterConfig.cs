/*
 * Implements a Windows Forms dialog for editing a word-killer filter setup: a list of entries,
 * four option check boxes and a scope chosen by three radio buttons. Callers push values in and
 * read them back through Config, Items and the option properties, all of which read or write the
 * controls directly. Load and Save move the list to and from text files. OK checks the entries as
 * regular expressions when word boundaries or regex mode is on, sets a flag for any error, and
 * FormClosing uses that flag to keep the dialog open. CheckBoxChanged, guarded by
 * lockCheckedChangeEvent, keeps regex mode and word boundaries from both being checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BasicFilters
{
    public class WordKillerFilterConfig : Form
    {
        /// <summary>
        /// Value set by the three scope radio buttons; FilterScope maps each member to exactly one
        /// button.
        /// </summary>
        public enum Scope
        {
            MetaAndContent,
            Meta,
            Content
        }

        /// <summary>
        /// Unicode category escapes; with word boundaries on, OkButtonClick adds one note for each
        /// of these found as an ordinal substring of an entry, so an entry holding both \p{L} and
        /// \p{N} gets two notes.
        /// </summary>
        internal static readonly string[] UnicodeCategories = { @"\p{L}", @"\p{Lu}", @"\p{Ll}", @"\p{Lt}", @"\p{Lm}", @"\p{Lo}", @"\p{Mn}", @"\p{Mc}", @"\p{Me}", @"\p{M}", @"\p{Nd}", @"\p{Nl}", @"\p{No}",
                                                                @"\p{N}", @"\p{Pc}", @"\p{Pd}", @"\p{Ps}", @"\p{Pe}", @"\p{Pi}", @"\p{Pf}", @"\p{Po}", @"\p{P}", @"\p{Sm}", @"\p{Sc}", @"\p{Sk}",
                                                                @"\p{So}", @"\p{S}", @"\p{Zs}", @"\p{Zl}", @"\p{Zp}", @"\p{Z}", @"\p{Cc}", @"\p{Cf}", @"\p{Cs}", @"\p{Co}", @"\p{Cn}", @"\p{C}" };

        /// <summary>
        /// Punctuation tokens, most listed both with and without a backslash escape.
        /// </summary>
        internal static readonly string[] NoWordBoundaries = { @"\(", @"\)", @"\{", @"\}", @"\[", @"\]", @"\.", @"\,", @",", @"\'", @"\:", @":", @"\;", @";", @"\?", @"\!", @"!", @"\-", @"-", @"""", @"\§", @"§",
                                                                @"\$", @"$", @"\%", @"%", @"\&", @"&", @"/", @"\/", @"\=", @"=", @"\*", @"\_", @"_" };

        /// <summary>
        /// Same tokens as NoWordBoundaries plus the unescaped forms of the braces and the
        /// apostrophe.
        /// </summary>
        internal static readonly string[] NoWordBoundariesIfRight = { @"\(", @"\)", @"\{", @"{", @"\}", @"}", @"\[", @"\]", @"\.", @"\,", @",", @"\'", @"'", @"\:", @":", @"\;", @";", @"\?", @"\!", @"!", @"\-", @"-", @"""", @"\§", @"§",
                                                                @"\$", @"$", @"\%", @"%", @"\&", @"&", @"/", @"\/", @"\=", @"=", @"\*", @"\_", @"_" };

        /// <summary>
        /// Re-entrancy guard: CheckBoxChanged sets check boxes whose CheckedChanged handlers call
        /// it again, and while this is true those nested calls return at once.
        /// </summary>
        private bool lockCheckedChangeEvent;
        /// <summary>
        /// Set by OkButtonClick when any entry fails regex validation; FormClosing reads it to
        /// cancel the close.
        /// </summary>
        private bool configurationError;
        /// <summary>
        /// Lets FormClosing veto only closes started by OK: after a veto it is reset, so pressing
        /// Cancel afterwards closes the dialog even though configurationError is still true.
        /// </summary>
        private bool okButtonPressed;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label1;
        private ListBox listBox1;
        private Button loadButton;
        private Button removeButton;
        private Button clearButton;
        private TableLayoutPanel tableLayoutPanel2;
        private Button okButton;
        private Button cancelButton;
        private OpenFileDialog openFileDialog;
        private Button saveButton;
        private SaveFileDialog saveFileDialog;
        private CheckBox cBWordBoundaries;
        private CheckBox cBIgnoreCase;
        private CheckBox cBRexEx;
        private CheckBox cBIgnorePatternWhitespace;
        private TableLayoutPanel tableLayoutPanel3;
        private RadioButton radioButtonScopeMetaAndContent;
        private RadioButton radioButtonScopeMeta;
        private RadioButton radioButtonScopeContent;
        private Label labelScope;

        public bool WordBoundaries
        {
            get => cBWordBoundaries.Checked;

            set => cBWordBoundaries.Checked = value;
        }

        public bool IgnoreCase
        {
            get => cBIgnoreCase.Checked;

            set => cBIgnoreCase.Checked = value;
        }

        public bool RegEx
        {
            get => cBRexEx.Checked;

            set => cBRexEx.Checked = value;
        }

        public bool IgnorePatternWhitespace
        {
            get => cBIgnorePatternWhitespace.Checked;

            set => cBIgnorePatternWhitespace.Checked = value;
        }

        public Scope FilterScope
        {
            // Buttons are tested in enum order; if none is checked an ArgumentException is thrown
            // rather than a default returned.
            get
            {
                if (radioButtonScopeMetaAndContent.Checked)
                    return Scope.MetaAndContent;
                if (radioButtonScopeMeta.Checked)
                    return Scope.Meta;
                if (radioButtonScopeContent.Checked)
                    return Scope.Content;

                throw new ArgumentException(Properties.Resources.WordKillerFilterConfig_Scope_not_defined_);
            }

            set
            {
                // Checking one button unchecks its siblings because all three share
                // tableLayoutPanel3; a value outside the enum leaves the buttons as they are.
                switch (value)
                {
                    case Scope.MetaAndContent:
                        radioButtonScopeMetaAndContent.Checked = true;
                        break;

                    case Scope.Meta:
                        radioButtonScopeMeta.Checked = true;
                        break;

                    case Scope.Content:
                        radioButtonScopeContent.Checked = true;
                        break;
                }
            }
        }

        public ToolTip ToolTip = new ToolTip();

        /// <summary>
        /// The delays are in milliseconds; only the ignore-pattern-whitespace check box gets a
        /// tooltip.
        /// </summary>
        public WordKillerFilterConfig()
        {
            InitializeComponent();

            ToolTip.AutomaticDelay = 300;
            ToolTip.AutoPopDelay = 15000;
            ToolTip.ReshowDelay = 1000;
            ToolTip.SetToolTip(cBIgnorePatternWhitespace, Properties.Resources.WordKillerFilterConfig_Ignore_Pattern_Whitespace__If_this_option_is_selected___);
            ToolTip.ShowAlways = true;
        }

        public WordKillerFilterConfiguration Config
        {
            // Builds a new snapshot on every read, with FilterList copied from Items and
            // UseFasterMethod always false.
            get => new WordKillerFilterConfiguration
            {
                WordBoundaries = cBWordBoundaries.Checked,
                IgnoreCase = cBIgnoreCase.Checked,
                RegEx = cBRexEx.Checked,
                IgnorePatternWhitespace = IgnorePatternWhitespace,
                FilterList = Items,
                UseFasterMethod = false,
                FilterScope = FilterScope
            };

            set
            {
                // A null configuration resets every option to off, empties the list and selects
                // the combined scope.
                if (value == null)
                {
                    WordBoundaries = false;
                    IgnoreCase = false;
                    RegEx = false;
                    IgnorePatternWhitespace = false;
                    Items = null;
                    FilterScope = Scope.MetaAndContent;
                    return;
                }

                // IgnorePatternWhitespace is assigned after RegEx because a change of RegEx to off
                // runs CheckBoxChanged, which would clear it again.
                Items = value.FilterList;
                WordBoundaries = value.WordBoundaries;
                RegEx = value.RegEx;
                IgnorePatternWhitespace = value.IgnorePatternWhitespace;
                IgnoreCase = value.IgnoreCase;
                FilterScope = value.FilterScope;
            }
        }

        public string[] Items
        {
            get
            {
                // Returns a fresh array, so changes to it do not reach the list box.
                var val = new string[listBox1.Items.Count];
                listBox1.Items.CopyTo(val, 0);
                return val;
            }

            set
            {
                listBox1.Items.Clear();
                if (value != null)
                    listBox1.Items.AddRange(value);
            }
        }

        private void LoadButtonClick(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;

            // The list is cleared before the file is opened, so a read error leaves it empty or
            // holding only the lines read so far.
            listBox1.Items.Clear();
            try
            {
                using (var sr = File.OpenText(openFileDialog.FileName))
                {
                    while (!sr.EndOfStream)
                    {
                        var line = sr.ReadLine();
                        // Comment markers are tested before trimming: "  # x" is kept as "# x",
                        // and a blank line is added as an empty entry, which OK later reports as
                        // an error when regex checks run.
                        if (line != null && !line.StartsWith("#") && !line.StartsWith(";"))
                            listBox1.Items.Add(line.Trim());
                    }

                    sr.Close();
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(string.Format(Properties.Resources.WordKillerFilterConfig_The_file__X__could_not_be_read_successfully__Y_, openFileDialog.FileName, exception.Message), Properties.Resources.WordKillerFilterConfig_Error_processing_the_file, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ListBox1SelectedIndexChanged(object sender, EventArgs e)
        {
            var lb = (ListBox)sender;
            // Remove is usable only while an entry is selected; -1 means no selection.
            removeButton.Enabled = (lb.SelectedIndex >= 0);
        }

        private void ClearButtonClick(object sender, EventArgs e)
        {
            listBox1.Items.Clear();
        }

        private void RemoveButtonClick(object sender, EventArgs e)
        {
            if (listBox1.SelectedIndex < 0)
                return;

            listBox1.Items.RemoveAt(listBox1.SelectedIndex);
        }

        private void SaveButtonClick(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;

            try
            {
                using (var sw = File.CreateText(saveFileDialog.FileName))
                {
                    // Writes one trimmed entry per line with no comment lines, so a file saved
                    // here loads back with the same entries.
                    foreach (string item in listBox1.Items)
                        sw.WriteLine(item.Trim());

                    sw.Close();
                }

                // The success message appears only after the writer is disposed, so any write or
                // close failure goes to the error message instead.
                MessageBox.Show(Properties.Resources.WordKillerFilterConfig_Word_list_successfully_saved_, Properties.Resources.WordKillerFilterConfig_Operation_completed, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception exception)
            {
                MessageBox.Show(string.Format(Properties.Resources.WordKillerFilterConfig_The_file__X__could_not_be_saved_successfully__Y_, saveFileDialog.FileName, exception.Message), Properties.Resources.WordKillerFilterConfig_Error_processing_the_file, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sets DialogResult after the checks, which starts closing the form (Mono closes it as
        /// soon as a button's DialogResult is set). The errors found here make FormClosing cancel
        /// that close.
        /// </summary>
        private void OkButtonClick(object sender, EventArgs e)
        {
            okButtonPressed = true;
            // Cleared on each press so a previous failed attempt does not block this one.
            configurationError = false;
            // here are some tests for the filter options

            var listOfErrors = new List<string>();
            var listOfNotes = new List<string>();
            // One-based position in the list, counting every entry, so messages match the order
            // shown in the list box.
            var lineNumber = 0;

            // Plain entries are not checked at all; with word boundaries on alone, entries are
            // still compiled as regular expressions, so "a(b" is reported as an error.
            if (WordBoundaries || RegEx)
            {
                foreach (var item in Items)
                {
                    lineNumber++;
                    if (!IsValidRegex(item))
                        listOfErrors.Add(string.Format(Properties.Resources.WordKillerFilterConfig_Line__X___entry___Y______Is_not_a_regular_expression_, lineNumber, item));
                    else if (WordBoundaries)
                    {
                        foreach (var category in UnicodeCategories)
                        {
                            if (item.IndexOf(category, StringComparison.Ordinal) >= 0)
                                listOfNotes.Add(string.Format( Properties.Resources.WordKillerFilterConfig_Line__X_____Y______Is_the_usage_with_the_option__Consider_word_boundaries__wanted_,
                                    lineNumber, item));
                        }
                    }
                }

                if (listOfNotes.Count > 0)
                {
                    var sb = new StringBuilder();
                    foreach (string m in listOfNotes)
                        sb.AppendLine(m);

                    // Notes are shown first and never block closing; only the error list sets
                    // configurationError.
                    MessageBox.Show(sb.ToString(), Properties.Resources.WordKillerFilterConfig_Note_s__on_the_word_list, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                if (listOfErrors.Count > 0)
                {
                    var sb = new StringBuilder();
                    foreach (string m in listOfErrors)
                        sb.AppendLine(m);

                    MessageBox.Show(sb.ToString(), Properties.Resources.WordKillerFilterConfig_Error_s__in_the_word_list, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    configurationError = true;
                }
            }
            // Set even when errors were found; FormClosing then cancels the close so the user can
            // correct the list.
            DialogResult = DialogResult.OK;
        }

        private static bool IsValidRegex(string pattern)
        {
            // Null and empty patterns count as invalid.
            if (string.IsNullOrEmpty(pattern))
                return false;

            try
            {
                // Matching against an empty string forces the pattern to be parsed; a parse error
                // raises ArgumentException, while any other exception is not caught here.
                Regex.Match("", pattern);
            }
            catch (ArgumentException)
            {
                return false;
            }

            return true;
        }

        private void CBWordBoundaries_CheckedChanged(object sender, EventArgs e)
        {
            CheckBoxChanged();
        }

        private void CBRexEx_CheckedChanged(object sender, EventArgs e)
        {
            CheckBoxChanged();
        }

        private void CheckBoxChanged()
        {
            // Assigning Checked below raises CheckedChanged again; the lock turns those nested
            // calls into no-ops so this pass sees a stable state.
            if (!lockCheckedChangeEvent)
            {
                lockCheckedChangeEvent = true;
                // Pattern whitespace only applies in regex mode, so the box is enabled only then.
                if (cBRexEx.Checked)
                    cBIgnorePatternWhitespace.Enabled = true;
                else
                    cBIgnorePatternWhitespace.Enabled = false;

                if (cBRexEx.Checked)
                {
                    // This assignment runs the word-boundaries handler, which returns at once
                    // because of the lock, so the check further down already sees it unchecked.
                    cBWordBoundaries.Checked = false;
                    // if the user checks regex mode, we disable word boundaries because we do not know
                    // if the regex pattern already handles word boundaries
                    cBWordBoundaries.Enabled = false;
                }
                else
                {
                    cBWordBoundaries.Enabled = true;
                    cBIgnorePatternWhitespace.Checked = false;
                }

                // With word boundaries on, regex mode is locked off and pattern whitespace is
                // cleared and disabled; turning both options off re-enables regex mode.
                if (cBWordBoundaries.Checked)
                {
                    cBIgnorePatternWhitespace.Checked = false;
                    cBRexEx.Enabled = false;
                    cBIgnorePatternWhitespace.Enabled = false;
                }
                else
                {
                    cBRexEx.Enabled = true;
                }

                lockCheckedChangeEvent = false;
            }
        }

        private void WordKillerFilterConfigFormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancels only a close started by a failed OK; the flag is reset so the next Cancel or
            // close box click is not blocked.
            if (okButtonPressed)
                if (configurationError)
                {
                    okButtonPressed = false;
                    e.Cancel = true;
                }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer container when disposing; the base class then disposes the
            // form and its controls.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and takes their text, size and layout from the form's resources;
        /// AcceptButton makes Enter run OkButtonClick, while the Cancel button closes the dialog
        /// through its DialogResult alone, with no click handler.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(WordKillerFilterConfig));
            tableLayoutPanel1 = new TableLayoutPanel();
            label1 = new Label();
            listBox1 = new ListBox();
            loadButton = new Button();
            removeButton = new Button();
            clearButton = new Button();
            tableLayoutPanel2 = new TableLayoutPanel();
            cancelButton = new Button();
            okButton = new Button();
            saveButton = new Button();
            cBRexEx = new CheckBox();
            cBWordBoundaries = new CheckBox();
            cBIgnoreCase = new CheckBox();
            cBIgnorePatternWhitespace = new CheckBox();
            tableLayoutPanel3 = new TableLayoutPanel();
            radioButtonScopeMetaAndContent = new RadioButton();
            radioButtonScopeMeta = new RadioButton();
            radioButtonScopeContent = new RadioButton();
            labelScope = new Label();
            openFileDialog = new OpenFileDialog();
            saveFileDialog = new SaveFileDialog();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(listBox1, 0, 1);
            tableLayoutPanel1.Controls.Add(loadButton, 1, 1);
            tableLayoutPanel1.Controls.Add(removeButton, 1, 2);
            tableLayoutPanel1.Controls.Add(clearButton, 1, 3);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 10);
            tableLayoutPanel1.Controls.Add(saveButton, 1, 4);
            tableLayoutPanel1.Controls.Add(cBRexEx, 1, 6);
            tableLayoutPanel1.Controls.Add(cBWordBoundaries, 1, 8);
            tableLayoutPanel1.Controls.Add(cBIgnoreCase, 1, 9);
            tableLayoutPanel1.Controls.Add(cBIgnorePatternWhitespace, 1, 7);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel3, 1, 5);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            tableLayoutPanel1.SetColumnSpan(label1, 2);
            label1.Name = "label1";
            // 
            // listBox1
            // 
            resources.ApplyResources(listBox1, "listBox1");
            listBox1.FormattingEnabled = true;
            listBox1.Name = "listBox1";
            tableLayoutPanel1.SetRowSpan(listBox1, 9);
            listBox1.SelectedIndexChanged += ListBox1SelectedIndexChanged;
            // 
            // loadButton
            // 
            resources.ApplyResources(loadButton, "loadButton");
            loadButton.Name = "loadButton";
            loadButton.UseVisualStyleBackColor = true;
            loadButton.Click += LoadButtonClick;
            // 
            // removeButton
            // 
            resources.ApplyResources(removeButton, "removeButton");
            removeButton.Name = "removeButton";
            removeButton.UseVisualStyleBackColor = true;
            removeButton.Click += RemoveButtonClick;
            // 
            // clearButton
            // 
            resources.ApplyResources(clearButton, "clearButton");
            clearButton.Name = "clearButton";
            clearButton.UseVisualStyleBackColor = true;
            clearButton.Click += ClearButtonClick;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel1.SetColumnSpan(tableLayoutPanel2, 2);
            tableLayoutPanel2.Controls.Add(cancelButton, 2, 0);
            tableLayoutPanel2.Controls.Add(okButton, 1, 0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // cancelButton
            // 
            resources.ApplyResources(cancelButton, "cancelButton");
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Name = "cancelButton";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            resources.ApplyResources(okButton, "okButton");
            okButton.Name = "okButton";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += OkButtonClick;
            // 
            // saveButton
            // 
            resources.ApplyResources(saveButton, "saveButton");
            saveButton.Name = "saveButton";
            saveButton.UseVisualStyleBackColor = true;
            saveButton.Click += SaveButtonClick;
            // 
            // cBRexEx
            // 
            resources.ApplyResources(cBRexEx, "cBRexEx");
            cBRexEx.Name = "cBRexEx";
            cBRexEx.UseVisualStyleBackColor = true;
            cBRexEx.CheckedChanged += CBRexEx_CheckedChanged;
            // 
            // cBWordBoundaries
            // 
            resources.ApplyResources(cBWordBoundaries, "cBWordBoundaries");
            cBWordBoundaries.Name = "cBWordBoundaries";
            cBWordBoundaries.UseVisualStyleBackColor = true;
            cBWordBoundaries.CheckedChanged += CBWordBoundaries_CheckedChanged;
            // 
            // cBIgnoreCase
            // 
            resources.ApplyResources(cBIgnoreCase, "cBIgnoreCase");
            cBIgnoreCase.Name = "cBIgnoreCase";
            cBIgnoreCase.UseVisualStyleBackColor = true;
            // 
            // cBIgnorePatternWhitespace
            // 
            resources.ApplyResources(cBIgnorePatternWhitespace, "cBIgnorePatternWhitespace");
            cBIgnorePatternWhitespace.Name = "cBIgnorePatternWhitespace";
            cBIgnorePatternWhitespace.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(tableLayoutPanel3, "tableLayoutPanel3");
            tableLayoutPanel3.Controls.Add(radioButtonScopeMetaAndContent, 0, 1);
            tableLayoutPanel3.Controls.Add(radioButtonScopeMeta, 0, 2);
            tableLayoutPanel3.Controls.Add(radioButtonScopeContent, 0, 3);
            tableLayoutPanel3.Controls.Add(labelScope, 0, 0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // radioButtonScopeMetaAndContent
            // 
            resources.ApplyResources(radioButtonScopeMetaAndContent, "radioButtonScopeMetaAndContent");
            radioButtonScopeMetaAndContent.Name = "radioButtonScopeMetaAndContent";
            radioButtonScopeMetaAndContent.TabStop = true;
            radioButtonScopeMetaAndContent.UseVisualStyleBackColor = true;
            // 
            // radioButtonScopeMeta
            // 
            resources.ApplyResources(radioButtonScopeMeta, "radioButtonScopeMeta");
            radioButtonScopeMeta.Name = "radioButtonScopeMeta";
            radioButtonScopeMeta.TabStop = true;
            radioButtonScopeMeta.UseVisualStyleBackColor = true;
            // 
            // radioButtonScopeContent
            // 
            resources.ApplyResources(radioButtonScopeContent, "radioButtonScopeContent");
            radioButtonScopeContent.Name = "radioButtonScopeContent";
            radioButtonScopeContent.TabStop = true;
            radioButtonScopeContent.UseVisualStyleBackColor = true;
            // 
            // labelScope
            // 
            resources.ApplyResources(labelScope, "labelScope");
            labelScope.Name = "labelScope";
            // 
            // openFileDialog
            // 
            openFileDialog.DefaultExt = "txt";
            resources.ApplyResources(openFileDialog, "openFileDialog");
            // 
            // saveFileDialog
            // 
            saveFileDialog.DefaultExt = "txt";
            saveFileDialog.FileName = "Unbenannte Wortliste.txt";
            resources.ApplyResources(saveFileDialog, "saveFileDialog");
            // 
            // WordKillerFilterConfig
            // 
            AcceptButton = okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            Controls.Add(tableLayoutPanel1);
            Name = "WordKillerFilterConfig";
            FormClosing += WordKillerFilterConfigFormClosing;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            ResumeLayout(false);
        }
    }
}
