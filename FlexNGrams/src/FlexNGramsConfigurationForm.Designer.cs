namespace FlexNGrams
{
    partial class FlexNGramsConfigurationForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlexNGramsConfigurationForm));
            this.buttonReset = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelHintTextResults = new System.Windows.Forms.Label();
            this.numericUpDownAdditionalValueSimilarityCoefficient = new System.Windows.Forms.NumericUpDown();
            this.labelAdditionalValueSimilarityCoefficient = new System.Windows.Forms.Label();
            this.numericUpDownAdditionalValueLinkageType = new System.Windows.Forms.NumericUpDown();
            this.labelAdditionalValueLinkageType = new System.Windows.Forms.Label();
            this.labelSimilarityCoefficient = new System.Windows.Forms.Label();
            this.comboBoxSimilarityCoefficient = new System.Windows.Forms.ComboBox();
            this.labelLinkageType = new System.Windows.Forms.Label();
            this.comboBoxLinkageType = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxDeleteNGramRecurrences = new System.Windows.Forms.CheckBox();
            this.buttonChangeNGramFilters = new System.Windows.Forms.Button();
            this.listBoxNGramFilter = new System.Windows.Forms.ListBox();
            this.checkBoxNGramFilter = new System.Windows.Forms.CheckBox();
            this.labelMinWordLength = new System.Windows.Forms.Label();
            this.labelWindowSize = new System.Windows.Forms.Label();
            this.numericUpDownMinWordLength = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownWindowSize = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownNgrammSize = new System.Windows.Forms.NumericUpDown();
            this.labelNGramSize = new System.Windows.Forms.Label();
            this.textBoxUserComments = new System.Windows.Forms.TextBox();
            this.openFileDialogFilter = new System.Windows.Forms.OpenFileDialog();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBoxThreshold = new System.Windows.Forms.GroupBox();
            this.checkBoxOnlyCalculateDiagonalValues = new System.Windows.Forms.CheckBox();
            this.checkBoxPrintPercentileBeforeEvaluation = new System.Windows.Forms.CheckBox();
            this.numericUpDownThresholdAbsoluteValue = new System.Windows.Forms.NumericUpDown();
            this.labelDescriptionThresholdAbsolute = new System.Windows.Forms.Label();
            this.numericUpDownMinNPerDocument = new System.Windows.Forms.NumericUpDown();
            this.labelMinNPerDocument = new System.Windows.Forms.Label();
            this.labelMaxInNDocuments = new System.Windows.Forms.Label();
            this.numericUpDownMinInNDocuments = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMaxNPerDocument = new System.Windows.Forms.NumericUpDown();
            this.labelMinInNDocuments = new System.Windows.Forms.Label();
            this.numericUpDownMaxInNDocuments = new System.Windows.Forms.NumericUpDown();
            this.labelMaxNPerDocument = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAdditionalValueSimilarityCoefficient)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAdditionalValueLinkageType)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinWordLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWindowSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNgrammSize)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.groupBoxThreshold.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThresholdAbsoluteValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinNPerDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinInNDocuments)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxNPerDocument)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxInNDocuments)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonReset
            // 
            resources.ApplyResources(this.buttonReset, "buttonReset");
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.labelHintTextResults);
            this.groupBox2.Controls.Add(this.numericUpDownAdditionalValueSimilarityCoefficient);
            this.groupBox2.Controls.Add(this.labelAdditionalValueSimilarityCoefficient);
            this.groupBox2.Controls.Add(this.numericUpDownAdditionalValueLinkageType);
            this.groupBox2.Controls.Add(this.labelAdditionalValueLinkageType);
            this.groupBox2.Controls.Add(this.labelSimilarityCoefficient);
            this.groupBox2.Controls.Add(this.comboBoxSimilarityCoefficient);
            this.groupBox2.Controls.Add(this.labelLinkageType);
            this.groupBox2.Controls.Add(this.comboBoxLinkageType);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // labelHintTextResults
            // 
            resources.ApplyResources(this.labelHintTextResults, "labelHintTextResults");
            this.labelHintTextResults.BackColor = System.Drawing.SystemColors.ControlDark;
            this.labelHintTextResults.Name = "labelHintTextResults";
            // 
            // numericUpDownAdditionalValueSimilarityCoefficient
            // 
            this.numericUpDownAdditionalValueSimilarityCoefficient.DecimalPlaces = 2;
            resources.ApplyResources(this.numericUpDownAdditionalValueSimilarityCoefficient, "numericUpDownAdditionalValueSimilarityCoefficient");
            this.numericUpDownAdditionalValueSimilarityCoefficient.Increment = new decimal(new int[] {
            2,
            0,
            0,
            131072});
            this.numericUpDownAdditionalValueSimilarityCoefficient.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownAdditionalValueSimilarityCoefficient.Name = "numericUpDownAdditionalValueSimilarityCoefficient";
            this.numericUpDownAdditionalValueSimilarityCoefficient.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            // 
            // labelAdditionalValueSimilarityCoefficient
            // 
            resources.ApplyResources(this.labelAdditionalValueSimilarityCoefficient, "labelAdditionalValueSimilarityCoefficient");
            this.labelAdditionalValueSimilarityCoefficient.Name = "labelAdditionalValueSimilarityCoefficient";
            // 
            // numericUpDownAdditionalValueLinkageType
            // 
            resources.ApplyResources(this.numericUpDownAdditionalValueLinkageType, "numericUpDownAdditionalValueLinkageType");
            this.numericUpDownAdditionalValueLinkageType.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownAdditionalValueLinkageType.Name = "numericUpDownAdditionalValueLinkageType";
            this.numericUpDownAdditionalValueLinkageType.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // labelAdditionalValueLinkageType
            // 
            resources.ApplyResources(this.labelAdditionalValueLinkageType, "labelAdditionalValueLinkageType");
            this.labelAdditionalValueLinkageType.Name = "labelAdditionalValueLinkageType";
            // 
            // labelSimilarityCoefficient
            // 
            resources.ApplyResources(this.labelSimilarityCoefficient, "labelSimilarityCoefficient");
            this.labelSimilarityCoefficient.Name = "labelSimilarityCoefficient";
            // 
            // comboBoxSimilarityCoefficient
            // 
            this.comboBoxSimilarityCoefficient.DisplayMember = "HumanReadableName";
            this.comboBoxSimilarityCoefficient.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSimilarityCoefficient.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxSimilarityCoefficient, "comboBoxSimilarityCoefficient");
            this.comboBoxSimilarityCoefficient.Name = "comboBoxSimilarityCoefficient";
            this.comboBoxSimilarityCoefficient.ValueMember = "Value";
            this.comboBoxSimilarityCoefficient.SelectedValueChanged += new System.EventHandler(this.ComboBoxSimilarityCoefficientSelectedValueChanged);
            // 
            // labelLinkageType
            // 
            resources.ApplyResources(this.labelLinkageType, "labelLinkageType");
            this.labelLinkageType.Name = "labelLinkageType";
            // 
            // comboBoxLinkageType
            // 
            this.comboBoxLinkageType.DisplayMember = "HumanReadableName";
            this.comboBoxLinkageType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLinkageType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxLinkageType, "comboBoxLinkageType");
            this.comboBoxLinkageType.Name = "comboBoxLinkageType";
            this.comboBoxLinkageType.ValueMember = "Value";
            this.comboBoxLinkageType.SelectedValueChanged += new System.EventHandler(this.ComboBoxLinkageTypeSelectedValueChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxDeleteNGramRecurrences);
            this.groupBox1.Controls.Add(this.buttonChangeNGramFilters);
            this.groupBox1.Controls.Add(this.listBoxNGramFilter);
            this.groupBox1.Controls.Add(this.checkBoxNGramFilter);
            this.groupBox1.Controls.Add(this.labelMinWordLength);
            this.groupBox1.Controls.Add(this.labelWindowSize);
            this.groupBox1.Controls.Add(this.numericUpDownMinWordLength);
            this.groupBox1.Controls.Add(this.numericUpDownWindowSize);
            this.groupBox1.Controls.Add(this.numericUpDownNgrammSize);
            this.groupBox1.Controls.Add(this.labelNGramSize);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // checkBoxDeleteNGramRecurrences
            // 
            resources.ApplyResources(this.checkBoxDeleteNGramRecurrences, "checkBoxDeleteNGramRecurrences");
            this.checkBoxDeleteNGramRecurrences.Name = "checkBoxDeleteNGramRecurrences";
            this.checkBoxDeleteNGramRecurrences.UseVisualStyleBackColor = true;
            // 
            // buttonChangeNGramFilters
            // 
            resources.ApplyResources(this.buttonChangeNGramFilters, "buttonChangeNGramFilters");
            this.buttonChangeNGramFilters.Name = "buttonChangeNGramFilters";
            this.buttonChangeNGramFilters.UseVisualStyleBackColor = true;
            this.buttonChangeNGramFilters.Click += new System.EventHandler(this.ButtonChangeNGramFilters_Click);
            // 
            // listBoxNGramFilter
            // 
            resources.ApplyResources(this.listBoxNGramFilter, "listBoxNGramFilter");
            this.listBoxNGramFilter.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBoxNGramFilter.FormattingEnabled = true;
            this.listBoxNGramFilter.Name = "listBoxNGramFilter";
            this.listBoxNGramFilter.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.listBoxNGramFilter.SelectedIndexChanged += new System.EventHandler(this.ListBoxNGramFilter_SelectedIndexChanged);
            // 
            // checkBoxNGramFilter
            // 
            resources.ApplyResources(this.checkBoxNGramFilter, "checkBoxNGramFilter");
            this.checkBoxNGramFilter.Name = "checkBoxNGramFilter";
            this.checkBoxNGramFilter.UseVisualStyleBackColor = true;
            this.checkBoxNGramFilter.CheckedChanged += new System.EventHandler(this.CheckBoxNGramFilter_CheckedChanged);
            // 
            // labelMinWordLength
            // 
            resources.ApplyResources(this.labelMinWordLength, "labelMinWordLength");
            this.labelMinWordLength.Name = "labelMinWordLength";
            // 
            // labelWindowSize
            // 
            resources.ApplyResources(this.labelWindowSize, "labelWindowSize");
            this.labelWindowSize.Name = "labelWindowSize";
            // 
            // numericUpDownMinWordLength
            // 
            resources.ApplyResources(this.numericUpDownMinWordLength, "numericUpDownMinWordLength");
            this.numericUpDownMinWordLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMinWordLength.Name = "numericUpDownMinWordLength";
            this.numericUpDownMinWordLength.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            // 
            // numericUpDownWindowSize
            // 
            resources.ApplyResources(this.numericUpDownWindowSize, "numericUpDownWindowSize");
            this.numericUpDownWindowSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownWindowSize.Name = "numericUpDownWindowSize";
            this.numericUpDownWindowSize.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // numericUpDownNgrammSize
            // 
            resources.ApplyResources(this.numericUpDownNgrammSize, "numericUpDownNgrammSize");
            this.numericUpDownNgrammSize.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownNgrammSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownNgrammSize.Name = "numericUpDownNgrammSize";
            this.numericUpDownNgrammSize.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // labelNGramSize
            // 
            resources.ApplyResources(this.labelNGramSize, "labelNGramSize");
            this.labelNGramSize.Name = "labelNGramSize";
            // 
            // textBoxUserComments
            // 
            this.textBoxUserComments.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxUserComments, "textBoxUserComments");
            this.textBoxUserComments.Name = "textBoxUserComments";
            // 
            // openFileDialogFilter
            // 
            resources.ApplyResources(this.openFileDialogFilter, "openFileDialogFilter");
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.textBoxUserComments);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // groupBoxThreshold
            // 
            this.groupBoxThreshold.Controls.Add(this.checkBoxOnlyCalculateDiagonalValues);
            this.groupBoxThreshold.Controls.Add(this.checkBoxPrintPercentileBeforeEvaluation);
            this.groupBoxThreshold.Controls.Add(this.numericUpDownThresholdAbsoluteValue);
            this.groupBoxThreshold.Controls.Add(this.labelDescriptionThresholdAbsolute);
            resources.ApplyResources(this.groupBoxThreshold, "groupBoxThreshold");
            this.groupBoxThreshold.Name = "groupBoxThreshold";
            this.groupBoxThreshold.TabStop = false;
            // 
            // checkBoxOnlyCalculateDiagonalValues
            // 
            resources.ApplyResources(this.checkBoxOnlyCalculateDiagonalValues, "checkBoxOnlyCalculateDiagonalValues");
            this.checkBoxOnlyCalculateDiagonalValues.Name = "checkBoxOnlyCalculateDiagonalValues";
            this.checkBoxOnlyCalculateDiagonalValues.UseVisualStyleBackColor = true;
            this.checkBoxOnlyCalculateDiagonalValues.CheckedChanged += new System.EventHandler(this.CheckBoxOnlyCalculateDiagonalValues_CheckedChanged);
            // 
            // checkBoxPrintPercentileBeforeEvaluation
            // 
            resources.ApplyResources(this.checkBoxPrintPercentileBeforeEvaluation, "checkBoxPrintPercentileBeforeEvaluation");
            this.checkBoxPrintPercentileBeforeEvaluation.Name = "checkBoxPrintPercentileBeforeEvaluation";
            this.checkBoxPrintPercentileBeforeEvaluation.UseVisualStyleBackColor = true;
            this.checkBoxPrintPercentileBeforeEvaluation.CheckedChanged += new System.EventHandler(this.CheckBoxPrintPercentileBeforeEvaluation_CheckedChanged);
            // 
            // numericUpDownThresholdAbsoluteValue
            // 
            this.numericUpDownThresholdAbsoluteValue.DecimalPlaces = 3;
            this.numericUpDownThresholdAbsoluteValue.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
            resources.ApplyResources(this.numericUpDownThresholdAbsoluteValue, "numericUpDownThresholdAbsoluteValue");
            this.numericUpDownThresholdAbsoluteValue.Name = "numericUpDownThresholdAbsoluteValue";
            this.numericUpDownThresholdAbsoluteValue.ValueChanged += new System.EventHandler(this.NumericUpDownThresholdAbsoluteValue_ValueChanged);
            // 
            // labelDescriptionThresholdAbsolute
            // 
            resources.ApplyResources(this.labelDescriptionThresholdAbsolute, "labelDescriptionThresholdAbsolute");
            this.labelDescriptionThresholdAbsolute.Name = "labelDescriptionThresholdAbsolute";
            // 
            // numericUpDownMinNPerDocument
            // 
            resources.ApplyResources(this.numericUpDownMinNPerDocument, "numericUpDownMinNPerDocument");
            this.numericUpDownMinNPerDocument.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.numericUpDownMinNPerDocument.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMinNPerDocument.Name = "numericUpDownMinNPerDocument";
            this.numericUpDownMinNPerDocument.Tag = "MinNPerDocument";
            this.numericUpDownMinNPerDocument.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMinNPerDocument.ValueChanged += new System.EventHandler(this.NumericUpDownNPerDocument_ValueChanged);
            // 
            // labelMinNPerDocument
            // 
            resources.ApplyResources(this.labelMinNPerDocument, "labelMinNPerDocument");
            this.labelMinNPerDocument.Name = "labelMinNPerDocument";
            // 
            // labelMaxInNDocuments
            // 
            resources.ApplyResources(this.labelMaxInNDocuments, "labelMaxInNDocuments");
            this.labelMaxInNDocuments.Name = "labelMaxInNDocuments";
            // 
            // numericUpDownMinInNDocuments
            // 
            resources.ApplyResources(this.numericUpDownMinInNDocuments, "numericUpDownMinInNDocuments");
            this.numericUpDownMinInNDocuments.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.numericUpDownMinInNDocuments.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMinInNDocuments.Name = "numericUpDownMinInNDocuments";
            this.numericUpDownMinInNDocuments.Tag = "MinInNDocuments";
            this.numericUpDownMinInNDocuments.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMinInNDocuments.ValueChanged += new System.EventHandler(this.NumericUpDownNInAllDocuments_ValueChanged);
            // 
            // numericUpDownMaxNPerDocument
            // 
            resources.ApplyResources(this.numericUpDownMaxNPerDocument, "numericUpDownMaxNPerDocument");
            this.numericUpDownMaxNPerDocument.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.numericUpDownMaxNPerDocument.Name = "numericUpDownMaxNPerDocument";
            this.numericUpDownMaxNPerDocument.Tag = "MaxNPerDocument";
            this.numericUpDownMaxNPerDocument.ValueChanged += new System.EventHandler(this.NumericUpDownNPerDocument_ValueChanged);
            // 
            // labelMinInNDocuments
            // 
            resources.ApplyResources(this.labelMinInNDocuments, "labelMinInNDocuments");
            this.labelMinInNDocuments.Name = "labelMinInNDocuments";
            // 
            // numericUpDownMaxInNDocuments
            // 
            resources.ApplyResources(this.numericUpDownMaxInNDocuments, "numericUpDownMaxInNDocuments");
            this.numericUpDownMaxInNDocuments.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.numericUpDownMaxInNDocuments.Name = "numericUpDownMaxInNDocuments";
            this.numericUpDownMaxInNDocuments.Tag = "MaxInNDocuments";
            this.numericUpDownMaxInNDocuments.ValueChanged += new System.EventHandler(this.NumericUpDownNInAllDocuments_ValueChanged);
            // 
            // labelMaxNPerDocument
            // 
            resources.ApplyResources(this.labelMaxNPerDocument, "labelMaxNPerDocument");
            this.labelMaxNPerDocument.Name = "labelMaxNPerDocument";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.labelMinNPerDocument);
            this.groupBox4.Controls.Add(this.numericUpDownMinNPerDocument);
            this.groupBox4.Controls.Add(this.labelMaxNPerDocument);
            this.groupBox4.Controls.Add(this.numericUpDownMaxInNDocuments);
            this.groupBox4.Controls.Add(this.labelMaxInNDocuments);
            this.groupBox4.Controls.Add(this.labelMinInNDocuments);
            this.groupBox4.Controls.Add(this.numericUpDownMinInNDocuments);
            this.groupBox4.Controls.Add(this.numericUpDownMaxNPerDocument);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // FlexNGramsConfigurationForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxThreshold);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FlexNGramsConfigurationForm";
            this.Load += new System.EventHandler(this.FlexNGramsConfigurationForm_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAdditionalValueSimilarityCoefficient)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAdditionalValueLinkageType)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinWordLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWindowSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNgrammSize)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBoxThreshold.ResumeLayout(false);
            this.groupBoxThreshold.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThresholdAbsoluteValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinNPerDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinInNDocuments)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxNPerDocument)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxInNDocuments)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.TextBox textBoxUserComments;
        private System.Windows.Forms.Label labelMinWordLength;
        private System.Windows.Forms.NumericUpDown numericUpDownMinWordLength;
        private System.Windows.Forms.Label labelNGramSize;
        private System.Windows.Forms.NumericUpDown numericUpDownNgrammSize;
        private System.Windows.Forms.Label labelWindowSize;
        private System.Windows.Forms.NumericUpDown numericUpDownWindowSize;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label labelLinkageType;
        private System.Windows.Forms.ComboBox comboBoxLinkageType;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelSimilarityCoefficient;
        private System.Windows.Forms.ComboBox comboBoxSimilarityCoefficient;
        private System.Windows.Forms.NumericUpDown numericUpDownAdditionalValueSimilarityCoefficient;
        private System.Windows.Forms.Label labelAdditionalValueSimilarityCoefficient;
        private System.Windows.Forms.NumericUpDown numericUpDownAdditionalValueLinkageType;
        private System.Windows.Forms.Label labelAdditionalValueLinkageType;
        private System.Windows.Forms.OpenFileDialog openFileDialogFilter;
        private System.Windows.Forms.Button buttonChangeNGramFilters;
        private System.Windows.Forms.ListBox listBoxNGramFilter;
        private System.Windows.Forms.CheckBox checkBoxNGramFilter;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox checkBoxDeleteNGramRecurrences;
        private System.Windows.Forms.GroupBox groupBoxThreshold;
        private System.Windows.Forms.Label labelDescriptionThresholdAbsolute;
        private System.Windows.Forms.NumericUpDown numericUpDownThresholdAbsoluteValue;
        private System.Windows.Forms.CheckBox checkBoxPrintPercentileBeforeEvaluation;
        private System.Windows.Forms.Label labelHintTextResults;
        private System.Windows.Forms.CheckBox checkBoxOnlyCalculateDiagonalValues;
        private System.Windows.Forms.NumericUpDown numericUpDownMinNPerDocument;
        private System.Windows.Forms.Label labelMinNPerDocument;
        private System.Windows.Forms.Label labelMaxInNDocuments;
        private System.Windows.Forms.NumericUpDown numericUpDownMinInNDocuments;
        private System.Windows.Forms.NumericUpDown numericUpDownMaxNPerDocument;
        private System.Windows.Forms.Label labelMinInNDocuments;
        private System.Windows.Forms.NumericUpDown numericUpDownMaxInNDocuments;
        private System.Windows.Forms.Label labelMaxNPerDocument;
        private System.Windows.Forms.GroupBox groupBox4;
    }
}
