using System.Windows.Forms;

namespace BasicExports
{
    partial class CsvExportSettings
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CsvExportSettings));
            this.buttonSetExportPath = new System.Windows.Forms.Button();
            this.labelExportPath = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxSortExportBy = new System.Windows.Forms.ComboBox();
            this.buttonExport = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.checkBoxReverseSorting = new System.Windows.Forms.CheckBox();
            this.radioButtonSimilarityMatrix = new System.Windows.Forms.RadioButton();
            this.radioButtonDissimilarityMatrix = new System.Windows.Forms.RadioButton();
            this.comboBoxDelimiter = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.checkBoxDotAsDecimalMark = new System.Windows.Forms.CheckBox();
            this.checkBoxEmptyFieldForAllNaNValues = new System.Windows.Forms.CheckBox();
            this.checkBoxExportTriangularMatrix = new System.Windows.Forms.CheckBox();
            this.checkBoxDoNotExportValuesOnTheDiagonal = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttonSetExportPath
            // 
            resources.ApplyResources(this.buttonSetExportPath, "buttonSetExportPath");
            this.buttonSetExportPath.Name = "buttonSetExportPath";
            this.buttonSetExportPath.UseVisualStyleBackColor = true;
            this.buttonSetExportPath.Click += new System.EventHandler(this.ButtonSetExportPathClick);
            // 
            // labelExportPath
            // 
            this.labelExportPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelExportPath, "labelExportPath");
            this.labelExportPath.Name = "labelExportPath";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // comboBoxSortExportBy
            // 
            this.comboBoxSortExportBy.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxSortExportBy, "comboBoxSortExportBy");
            this.comboBoxSortExportBy.Name = "comboBoxSortExportBy";
            this.comboBoxSortExportBy.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSortExportBySelectedIndexChanged);
            // 
            // buttonExport
            // 
            resources.ApplyResources(this.buttonExport, "buttonExport");
            this.buttonExport.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // checkBoxReverseSorting
            // 
            resources.ApplyResources(this.checkBoxReverseSorting, "checkBoxReverseSorting");
            this.checkBoxReverseSorting.Name = "checkBoxReverseSorting";
            this.checkBoxReverseSorting.UseVisualStyleBackColor = true;
            this.checkBoxReverseSorting.CheckedChanged += new System.EventHandler(this.CheckBoxReverseSortingCheckedChanged);
            // 
            // radioButtonSimilarityMatrix
            // 
            resources.ApplyResources(this.radioButtonSimilarityMatrix, "radioButtonSimilarityMatrix");
            this.radioButtonSimilarityMatrix.Checked = true;
            this.radioButtonSimilarityMatrix.Name = "radioButtonSimilarityMatrix";
            this.radioButtonSimilarityMatrix.TabStop = true;
            this.radioButtonSimilarityMatrix.UseVisualStyleBackColor = true;
            this.radioButtonSimilarityMatrix.CheckedChanged += new System.EventHandler(this.RadioButtonSimilarityMatrixCheckedChanged);
            // 
            // radioButtonDissimilarityMatrix
            // 
            resources.ApplyResources(this.radioButtonDissimilarityMatrix, "radioButtonDissimilarityMatrix");
            this.radioButtonDissimilarityMatrix.Name = "radioButtonDissimilarityMatrix";
            this.radioButtonDissimilarityMatrix.UseVisualStyleBackColor = true;
            // 
            // comboBoxDelimiter
            // 
            this.comboBoxDelimiter.FormattingEnabled = true;
            this.comboBoxDelimiter.Items.AddRange(new object[] {
            resources.GetString("comboBoxDelimiter.Items"),
            resources.GetString("comboBoxDelimiter.Items1"),
            resources.GetString("comboBoxDelimiter.Items2"),
            resources.GetString("comboBoxDelimiter.Items3")});
            resources.ApplyResources(this.comboBoxDelimiter, "comboBoxDelimiter");
            this.comboBoxDelimiter.Name = "comboBoxDelimiter";
            this.comboBoxDelimiter.SelectedIndexChanged += new System.EventHandler(this.ComboBoxDelimiterSelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // checkBoxDotAsDecimalMark
            // 
            resources.ApplyResources(this.checkBoxDotAsDecimalMark, "checkBoxDotAsDecimalMark");
            this.checkBoxDotAsDecimalMark.Name = "checkBoxDotAsDecimalMark";
            this.checkBoxDotAsDecimalMark.UseVisualStyleBackColor = true;
            this.checkBoxDotAsDecimalMark.CheckedChanged += new System.EventHandler(this.CheckBoxDotAsDecimalMarkCheckedChanged);
            // 
            // checkBoxEmptyFieldForAllNaNValues
            // 
            resources.ApplyResources(this.checkBoxEmptyFieldForAllNaNValues, "checkBoxEmptyFieldForAllNaNValues");
            this.checkBoxEmptyFieldForAllNaNValues.Name = "checkBoxEmptyFieldForAllNaNValues";
            this.checkBoxEmptyFieldForAllNaNValues.UseVisualStyleBackColor = true;
            this.checkBoxEmptyFieldForAllNaNValues.CheckedChanged += new System.EventHandler(this.CheckBoxEmptyFieldForAllNaNValuesCheckedChanged);
            // 
            // checkBoxExportTriangularMatrix
            // 
            resources.ApplyResources(this.checkBoxExportTriangularMatrix, "checkBoxExportTriangularMatrix");
            this.checkBoxExportTriangularMatrix.Name = "checkBoxExportTriangularMatrix";
            this.checkBoxExportTriangularMatrix.UseVisualStyleBackColor = true;
            this.checkBoxExportTriangularMatrix.CheckedChanged += new System.EventHandler(this.CheckBoxExportTriangularMatrixCheckedChanged);
            // 
            // checkBoxDoNotExportValuesOnTheDiagonal
            // 
            resources.ApplyResources(this.checkBoxDoNotExportValuesOnTheDiagonal, "checkBoxDoNotExportValuesOnTheDiagonal");
            this.checkBoxDoNotExportValuesOnTheDiagonal.Name = "checkBoxDoNotExportValuesOnTheDiagonal";
            this.checkBoxDoNotExportValuesOnTheDiagonal.UseVisualStyleBackColor = true;
            this.checkBoxDoNotExportValuesOnTheDiagonal.CheckedChanged += new System.EventHandler(this.CheckBoxDoNotExportValuesOnTheDiagonalCheckedChanged);
            // 
            // CsvExportSettings
            // 
            this.AcceptButton = this.buttonExport;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.checkBoxEmptyFieldForAllNaNValues);
            this.Controls.Add(this.checkBoxDoNotExportValuesOnTheDiagonal);
            this.Controls.Add(this.checkBoxExportTriangularMatrix);
            this.Controls.Add(this.checkBoxDotAsDecimalMark);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.comboBoxDelimiter);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.radioButtonDissimilarityMatrix);
            this.Controls.Add(this.radioButtonSimilarityMatrix);
            this.Controls.Add(this.checkBoxReverseSorting);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonExport);
            this.Controls.Add(this.comboBoxSortExportBy);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelExportPath);
            this.Controls.Add(this.buttonSetExportPath);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "CsvExportSettings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CsvExportSettingsFormClosing);
            this.Load += new System.EventHandler(this.CsvExportSettingsLoad);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Button buttonSetExportPath;
        private System.Windows.Forms.Label labelExportPath;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBoxSortExportBy;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.CheckBox checkBoxReverseSorting;
        private System.Windows.Forms.RadioButton radioButtonSimilarityMatrix;
		private System.Windows.Forms.RadioButton radioButtonDissimilarityMatrix;
		private System.Windows.Forms.ComboBox comboBoxDelimiter;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox checkBoxDotAsDecimalMark;
        private System.Windows.Forms.CheckBox checkBoxEmptyFieldForAllNaNValues;
        private CheckBox checkBoxExportTriangularMatrix;
        private CheckBox checkBoxDoNotExportValuesOnTheDiagonal;
    }
}
