/*
 * A Windows Forms dialog for editing a regular expression and its options while testing it live
 * against sample text. Each change to the pattern, the sample or the ignore-case box reruns the
 * match over the sample, resets to the first hit and selects it in the sample box. The previous
 * and next buttons then step through the stored hits. An invalid pattern shows an error icon
 * beside the pattern box and keeps the earlier hits. Callers read and set the state through
 * Options and Pattern.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BasicFilters.Properties;

namespace BasicFilters {
    public class RegularExpressionDialog : Form {
        /// <summary>
        /// Position in matches of the hit currently selected; every rerun resets it to 0.
        /// </summary>
        private int currentMatchIndex;

        /// <summary>
        /// Hits from the last valid pattern, copied into a list so they can be indexed by position.
        /// </summary>
        private ArrayList matches;

        #region Designer defined

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label1;
        private GroupBox groupBox1;
        private TableLayoutPanel tableLayoutPanel2;
        private Label label3;
        private Label label4;
        private TextBox textBox1;
        private TableLayoutPanel tableLayoutPanel3;
        private CheckBox invertCheckBox;
        private CheckBox ignoreCaseCheckBox;
        private GroupBox groupBox2;

        private TableLayoutPanel tableLayoutPanel4;
        private TextBox sampleTextBox;
        private Button previousHitButton;
        private Button nextHitButton;
        private Button button2;
        private Button button1;
        private ErrorProvider errorProvider1;

        #endregion

        public RegularExpressionDialog() {
            InitializeComponent();
        }

        public RegularExpressionOptions Options {
            get {
                // Each checked box adds its flag; with both checked the result is IgnoreCase |
                // Invert.
                RegularExpressionOptions options = 0;
                if (ignoreCaseCheckBox.Checked) {
                    options |= RegularExpressionOptions.IgnoreCase;
                }

                if (invertCheckBox.Checked) {
                    options |= RegularExpressionOptions.Invert;
                }

                return options;
            }

            set {
                // Each flag is tested on its own, so any other bits in value have no effect.
                ignoreCaseCheckBox.Checked = (value & RegularExpressionOptions.IgnoreCase) != 0;
                invertCheckBox.Checked = (value & RegularExpressionOptions.Invert) != 0;
            }
        }

        public string Pattern {
            get { return textBox1.Text; }

            set {
                // An unchanged pattern skips the rerun of matching.
                if (textBox1.Text == value) {
                    return;
                }

                textBox1.Text = value;
                OnPatternChanged();
            }
        }

        protected string Sample {
            get { return sampleTextBox.Text; }
        }

        /// <summary>
        /// Only IgnoreCase reaches RegexOptions; Invert is carried through Options but plays no
        /// part in matching here.
        /// </summary>
        protected void OnPatternChanged() {
            try {
                RegexOptions options = RegexOptions.None;
                if (ignoreCaseCheckBox.Checked) {
                    options |= RegexOptions.IgnoreCase;
                }

                matches = new ArrayList(Regex.Matches(Sample, Pattern, options));
                currentMatchIndex = 0;
                OnMatchesChanged();
                errorProvider1.SetError(textBox1, string.Empty);
            } catch {
                // An invalid pattern throws before matches is replaced, so the old hits and index
                // stay as they were.
                errorProvider1.SetError(
                    textBox1,
                    Resources.RegularExpressionDialog_Invalid_regular_expression);
            }
        }

        protected void OnMatchesChanged() {
            // With zero hits the index stays 0, both buttons go disabled and the selection is
            // cleared.
            if (currentMatchIndex >= matches.Count) {
                currentMatchIndex = 0;
            }

            previousHitButton.Enabled = currentMatchIndex > 0;
            // With 3 hits at index 2, previous is enabled and next is disabled.
            nextHitButton.Enabled = currentMatchIndex < matches.Count - 1;

            if (currentMatchIndex >= matches.Count) {
                sampleTextBox.SelectionStart = 0;
                sampleTextBox.SelectionLength = 0;
                return;
            }

            Match match = (Match)matches[currentMatchIndex];
            // HideSelection is false, so the highlight stays visible while focus is on another
            // control.
            sampleTextBox.Select(match.Index, match.Length);
        }

        private void TextBox1_TextChanged(object sender, EventArgs e) {
            OnPatternChanged();
        }

        private void PreviousHitButton_Click(object sender, EventArgs e) {
            // The index is not bounds-checked here; the button is enabled only when an earlier hit
            // exists.
            currentMatchIndex--;
            OnMatchesChanged();
        }

        private void NextHitButton_Click(object sender, EventArgs e) {
            currentMatchIndex++;
            OnMatchesChanged();
        }

        private void SampleTextBox_TextChanged(object sender, EventArgs e) {
            OnPatternChanged();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Toggling ignore case is wired to the pattern handler so that matching reruns; the invert
        /// box has no handler.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RegularExpressionDialog));
            tableLayoutPanel1 = new TableLayoutPanel();
            label1 = new Label();
            groupBox1 = new GroupBox();
            tableLayoutPanel2 = new TableLayoutPanel();
            label3 = new Label();
            label4 = new Label();
            textBox1 = new TextBox();
            tableLayoutPanel3 = new TableLayoutPanel();
            invertCheckBox = new CheckBox();
            ignoreCaseCheckBox = new CheckBox();
            groupBox2 = new GroupBox();
            tableLayoutPanel4 = new TableLayoutPanel();
            sampleTextBox = new TextBox();
            previousHitButton = new Button();
            nextHitButton = new Button();
            button2 = new Button();
            button1 = new Button();
            errorProvider1 = new ErrorProvider(components);
            tableLayoutPanel1.SuspendLayout();
            groupBox1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            groupBox2.SuspendLayout();
            tableLayoutPanel4.SuspendLayout();
            ((ISupportInitialize)errorProvider1).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(groupBox1, 0, 1);
            tableLayoutPanel1.Controls.Add(groupBox2, 0, 2);
            tableLayoutPanel1.Controls.Add(button2, 1, 3);
            tableLayoutPanel1.Controls.Add(button1, 2, 3);
            errorProvider1.SetError(tableLayoutPanel1, resources.GetString("tableLayoutPanel1.Error"));
            errorProvider1.SetIconAlignment(tableLayoutPanel1, ((ErrorIconAlignment)(resources.GetObject("tableLayoutPanel1.IconAlignment"))));
            errorProvider1.SetIconPadding(tableLayoutPanel1, ((int)(resources.GetObject("tableLayoutPanel1.IconPadding"))));
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            tableLayoutPanel1.SetColumnSpan(label1, 4);
            errorProvider1.SetError(label1, resources.GetString("label1.Error"));
            errorProvider1.SetIconAlignment(label1, ((ErrorIconAlignment)(resources.GetObject("label1.IconAlignment"))));
            errorProvider1.SetIconPadding(label1, ((int)(resources.GetObject("label1.IconPadding"))));
            label1.Name = "label1";
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            tableLayoutPanel1.SetColumnSpan(groupBox1, 4);
            groupBox1.Controls.Add(tableLayoutPanel2);
            errorProvider1.SetError(groupBox1, resources.GetString("groupBox1.Error"));
            errorProvider1.SetIconAlignment(groupBox1, ((ErrorIconAlignment)(resources.GetObject("groupBox1.IconAlignment"))));
            errorProvider1.SetIconPadding(groupBox1, ((int)(resources.GetObject("groupBox1.IconPadding"))));
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(label3, 0, 0);
            tableLayoutPanel2.Controls.Add(label4, 0, 1);
            tableLayoutPanel2.Controls.Add(textBox1, 1, 0);
            tableLayoutPanel2.Controls.Add(tableLayoutPanel3, 1, 1);
            errorProvider1.SetError(tableLayoutPanel2, resources.GetString("tableLayoutPanel2.Error"));
            errorProvider1.SetIconAlignment(tableLayoutPanel2, ((ErrorIconAlignment)(resources.GetObject("tableLayoutPanel2.IconAlignment"))));
            errorProvider1.SetIconPadding(tableLayoutPanel2, ((int)(resources.GetObject("tableLayoutPanel2.IconPadding"))));
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            errorProvider1.SetError(label3, resources.GetString("label3.Error"));
            errorProvider1.SetIconAlignment(label3, ((ErrorIconAlignment)(resources.GetObject("label3.IconAlignment"))));
            errorProvider1.SetIconPadding(label3, ((int)(resources.GetObject("label3.IconPadding"))));
            label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            errorProvider1.SetError(label4, resources.GetString("label4.Error"));
            errorProvider1.SetIconAlignment(label4, ((ErrorIconAlignment)(resources.GetObject("label4.IconAlignment"))));
            errorProvider1.SetIconPadding(label4, ((int)(resources.GetObject("label4.IconPadding"))));
            label4.Name = "label4";
            // 
            // textBox1
            // 
            resources.ApplyResources(textBox1, "textBox1");
            errorProvider1.SetError(textBox1, resources.GetString("textBox1.Error"));
            errorProvider1.SetIconAlignment(textBox1, ((ErrorIconAlignment)(resources.GetObject("textBox1.IconAlignment"))));
            errorProvider1.SetIconPadding(textBox1, ((int)(resources.GetObject("textBox1.IconPadding"))));
            textBox1.Name = "textBox1";
            textBox1.TextChanged += new EventHandler(TextBox1_TextChanged);
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(tableLayoutPanel3, "tableLayoutPanel3");
            tableLayoutPanel3.Controls.Add(invertCheckBox, 0, 0);
            tableLayoutPanel3.Controls.Add(ignoreCaseCheckBox, 1, 0);
            errorProvider1.SetError(tableLayoutPanel3, resources.GetString("tableLayoutPanel3.Error"));
            errorProvider1.SetIconAlignment(tableLayoutPanel3, ((ErrorIconAlignment)(resources.GetObject("tableLayoutPanel3.IconAlignment"))));
            errorProvider1.SetIconPadding(tableLayoutPanel3, ((int)(resources.GetObject("tableLayoutPanel3.IconPadding"))));
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // invertCheckBox
            // 
            resources.ApplyResources(invertCheckBox, "invertCheckBox");
            errorProvider1.SetError(invertCheckBox, resources.GetString("invertCheckBox.Error"));
            errorProvider1.SetIconAlignment(invertCheckBox, ((ErrorIconAlignment)(resources.GetObject("invertCheckBox.IconAlignment"))));
            errorProvider1.SetIconPadding(invertCheckBox, ((int)(resources.GetObject("invertCheckBox.IconPadding"))));
            invertCheckBox.Name = "invertCheckBox";
            invertCheckBox.UseVisualStyleBackColor = true;
            // 
            // ignoreCaseCheckBox
            // 
            resources.ApplyResources(ignoreCaseCheckBox, "ignoreCaseCheckBox");
            errorProvider1.SetError(ignoreCaseCheckBox, resources.GetString("ignoreCaseCheckBox.Error"));
            errorProvider1.SetIconAlignment(ignoreCaseCheckBox, ((ErrorIconAlignment)(resources.GetObject("ignoreCaseCheckBox.IconAlignment"))));
            errorProvider1.SetIconPadding(ignoreCaseCheckBox, ((int)(resources.GetObject("ignoreCaseCheckBox.IconPadding"))));
            ignoreCaseCheckBox.Name = "ignoreCaseCheckBox";
            ignoreCaseCheckBox.UseVisualStyleBackColor = true;
            ignoreCaseCheckBox.CheckedChanged += new EventHandler(TextBox1_TextChanged);
            // 
            // groupBox2
            // 
            resources.ApplyResources(groupBox2, "groupBox2");
            tableLayoutPanel1.SetColumnSpan(groupBox2, 4);
            groupBox2.Controls.Add(tableLayoutPanel4);
            errorProvider1.SetError(groupBox2, resources.GetString("groupBox2.Error"));
            errorProvider1.SetIconAlignment(groupBox2, ((ErrorIconAlignment)(resources.GetObject("groupBox2.IconAlignment"))));
            errorProvider1.SetIconPadding(groupBox2, ((int)(resources.GetObject("groupBox2.IconPadding"))));
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(tableLayoutPanel4, "tableLayoutPanel4");
            tableLayoutPanel4.Controls.Add(sampleTextBox, 0, 0);
            tableLayoutPanel4.Controls.Add(previousHitButton, 1, 0);
            tableLayoutPanel4.Controls.Add(nextHitButton, 1, 1);
            errorProvider1.SetError(tableLayoutPanel4, resources.GetString("tableLayoutPanel4.Error"));
            errorProvider1.SetIconAlignment(tableLayoutPanel4, ((ErrorIconAlignment)(resources.GetObject("tableLayoutPanel4.IconAlignment"))));
            errorProvider1.SetIconPadding(tableLayoutPanel4, ((int)(resources.GetObject("tableLayoutPanel4.IconPadding"))));
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // sampleTextBox
            // 
            resources.ApplyResources(sampleTextBox, "sampleTextBox");
            errorProvider1.SetError(sampleTextBox, resources.GetString("sampleTextBox.Error"));
            sampleTextBox.HideSelection = false;
            errorProvider1.SetIconAlignment(sampleTextBox, ((ErrorIconAlignment)(resources.GetObject("sampleTextBox.IconAlignment"))));
            errorProvider1.SetIconPadding(sampleTextBox, ((int)(resources.GetObject("sampleTextBox.IconPadding"))));
            sampleTextBox.Name = "sampleTextBox";
            tableLayoutPanel4.SetRowSpan(sampleTextBox, 3);
            sampleTextBox.TextChanged += new EventHandler(SampleTextBox_TextChanged);
            // 
            // previousHitButton
            // 
            resources.ApplyResources(previousHitButton, "previousHitButton");
            errorProvider1.SetError(previousHitButton, resources.GetString("previousHitButton.Error"));
            errorProvider1.SetIconAlignment(previousHitButton, ((ErrorIconAlignment)(resources.GetObject("previousHitButton.IconAlignment"))));
            errorProvider1.SetIconPadding(previousHitButton, ((int)(resources.GetObject("previousHitButton.IconPadding"))));
            previousHitButton.Name = "previousHitButton";
            previousHitButton.UseVisualStyleBackColor = true;
            previousHitButton.Click += new EventHandler(PreviousHitButton_Click);
            // 
            // nextHitButton
            // 
            resources.ApplyResources(nextHitButton, "nextHitButton");
            errorProvider1.SetError(nextHitButton, resources.GetString("nextHitButton.Error"));
            errorProvider1.SetIconAlignment(nextHitButton, ((ErrorIconAlignment)(resources.GetObject("nextHitButton.IconAlignment"))));
            errorProvider1.SetIconPadding(nextHitButton, ((int)(resources.GetObject("nextHitButton.IconPadding"))));
            nextHitButton.Name = "nextHitButton";
            nextHitButton.UseVisualStyleBackColor = true;
            nextHitButton.Click += new EventHandler(NextHitButton_Click);
            // 
            // button2
            // 
            resources.ApplyResources(button2, "button2");
            button2.DialogResult = DialogResult.OK;
            errorProvider1.SetError(button2, resources.GetString("button2.Error"));
            errorProvider1.SetIconAlignment(button2, ((ErrorIconAlignment)(resources.GetObject("button2.IconAlignment"))));
            errorProvider1.SetIconPadding(button2, ((int)(resources.GetObject("button2.IconPadding"))));
            button2.Name = "button2";
            button2.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            resources.ApplyResources(button1, "button1");
            button1.DialogResult = DialogResult.Cancel;
            errorProvider1.SetError(button1, resources.GetString("button1.Error"));
            errorProvider1.SetIconAlignment(button1, ((ErrorIconAlignment)(resources.GetObject("button1.IconAlignment"))));
            errorProvider1.SetIconPadding(button1, ((int)(resources.GetObject("button1.IconPadding"))));
            button1.Name = "button1";
            button1.UseVisualStyleBackColor = true;
            // 
            // errorProvider1
            // 
            errorProvider1.BlinkStyle = ErrorBlinkStyle.AlwaysBlink;
            errorProvider1.ContainerControl = this;
            resources.ApplyResources(errorProvider1, "errorProvider1");
            // 
            // RegularExpressionDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "RegularExpressionDialog";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            groupBox2.ResumeLayout(false);
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel4.PerformLayout();
            ((ISupportInitialize)errorProvider1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
