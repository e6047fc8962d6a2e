namespace DocumentWriterFilter
{
    partial class DocumentWriterFilterConfigurationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.RadioButton radioButtonOutputFormatText;
        private System.Windows.Forms.RadioButton radioButtonOutputFormatXml;
        private System.Windows.Forms.RadioButton radioButtonOutputFormatHtml;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonSetOutputFolder;
        private System.Windows.Forms.Label labelFolder;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogOutputFolder;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBoxOverwriteFiles;
        private System.Windows.Forms.CheckBox checkBoxWriteToSingleFile;
        private System.Windows.Forms.Button buttonSetOutputFile;
        private System.Windows.Forms.Label labelSingleOutputFile;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.CheckBox checkBoxUpdateGuid;
        private System.Windows.Forms.CheckBox checkBoxExtendTitle;
        private System.Windows.Forms.TextBox textBoxExtendTitle;
        private System.Windows.Forms.RadioButton radioButtonOutputFormatCsv;
        private System.Windows.Forms.CheckBox checkBoxCsvTitleAbstractClaimsOnly;
        private System.Windows.Forms.Label labelDocumentOutputFolder;
        private System.Windows.Forms.CheckBox checkBoxWriteEachChapterToSeparatFile;
        private System.Windows.Forms.CheckBox checkBoxCsvAddDescription;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentWriterFilterConfigurationForm));
            this.radioButtonOutputFormatText = new System.Windows.Forms.RadioButton();
            this.radioButtonOutputFormatXml = new System.Windows.Forms.RadioButton();
            this.radioButtonOutputFormatHtml = new System.Windows.Forms.RadioButton();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSetOutputFolder = new System.Windows.Forms.Button();
            this.labelFolder = new System.Windows.Forms.Label();
            this.folderBrowserDialogOutputFolder = new System.Windows.Forms.FolderBrowserDialog();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxOverwriteFiles = new System.Windows.Forms.CheckBox();
            this.checkBoxWriteToSingleFile = new System.Windows.Forms.CheckBox();
            this.buttonSetOutputFile = new System.Windows.Forms.Button();
            this.labelSingleOutputFile = new System.Windows.Forms.Label();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.checkBoxUpdateGuid = new System.Windows.Forms.CheckBox();
            this.checkBoxExtendTitle = new System.Windows.Forms.CheckBox();
            this.textBoxExtendTitle = new System.Windows.Forms.TextBox();
            this.radioButtonOutputFormatCsv = new System.Windows.Forms.RadioButton();
            this.checkBoxCsvTitleAbstractClaimsOnly = new System.Windows.Forms.CheckBox();
            this.labelDocumentOutputFolder = new System.Windows.Forms.Label();
            this.checkBoxWriteEachChapterToSeparatFile = new System.Windows.Forms.CheckBox();
            this.checkBoxCsvAddDescription = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // radioButtonOutputFormatText
            // 
            resources.ApplyResources(this.radioButtonOutputFormatText, "radioButtonOutputFormatText");
            this.radioButtonOutputFormatText.Name = "radioButtonOutputFormatText";
            this.radioButtonOutputFormatText.TabStop = true;
            this.radioButtonOutputFormatText.UseVisualStyleBackColor = true;
            this.radioButtonOutputFormatText.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // radioButtonOutputFormatXml
            // 
            resources.ApplyResources(this.radioButtonOutputFormatXml, "radioButtonOutputFormatXml");
            this.radioButtonOutputFormatXml.Name = "radioButtonOutputFormatXml";
            this.radioButtonOutputFormatXml.TabStop = true;
            this.radioButtonOutputFormatXml.UseVisualStyleBackColor = true;
            this.radioButtonOutputFormatXml.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // radioButtonOutputFormatHtml
            // 
            resources.ApplyResources(this.radioButtonOutputFormatHtml, "radioButtonOutputFormatHtml");
            this.radioButtonOutputFormatHtml.Name = "radioButtonOutputFormatHtml";
            this.radioButtonOutputFormatHtml.TabStop = true;
            this.radioButtonOutputFormatHtml.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.ButtonCancelClick);
            // 
            // buttonSetOutputFolder
            // 
            resources.ApplyResources(this.buttonSetOutputFolder, "buttonSetOutputFolder");
            this.buttonSetOutputFolder.Name = "buttonSetOutputFolder";
            this.buttonSetOutputFolder.UseVisualStyleBackColor = true;
            this.buttonSetOutputFolder.Click += new System.EventHandler(this.ButtonSetOutputFolderClick);
            // 
            // labelFolder
            // 
            resources.ApplyResources(this.labelFolder, "labelFolder");
            this.labelFolder.Name = "labelFolder";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // checkBoxOverwriteFiles
            // 
            resources.ApplyResources(this.checkBoxOverwriteFiles, "checkBoxOverwriteFiles");
            this.checkBoxOverwriteFiles.Name = "checkBoxOverwriteFiles";
            this.checkBoxOverwriteFiles.UseVisualStyleBackColor = true;
            // 
            // checkBoxWriteToSingleFile
            // 
            resources.ApplyResources(this.checkBoxWriteToSingleFile, "checkBoxWriteToSingleFile");
            this.checkBoxWriteToSingleFile.Name = "checkBoxWriteToSingleFile";
            this.checkBoxWriteToSingleFile.UseVisualStyleBackColor = true;
            this.checkBoxWriteToSingleFile.CheckedChanged += new System.EventHandler(this.CheckBoxWriteToSingleFileCheckedChanged);
            // 
            // buttonSetOutputFile
            // 
            resources.ApplyResources(this.buttonSetOutputFile, "buttonSetOutputFile");
            this.buttonSetOutputFile.Name = "buttonSetOutputFile";
            this.buttonSetOutputFile.UseVisualStyleBackColor = true;
            this.buttonSetOutputFile.Click += new System.EventHandler(this.ButtonSetOutputFileClick);
            // 
            // labelSingleOutputFile
            // 
            resources.ApplyResources(this.labelSingleOutputFile, "labelSingleOutputFile");
            this.labelSingleOutputFile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelSingleOutputFile.Name = "labelSingleOutputFile";
            // 
            // checkBoxUpdateGuid
            // 
            resources.ApplyResources(this.checkBoxUpdateGuid, "checkBoxUpdateGuid");
            this.checkBoxUpdateGuid.Name = "checkBoxUpdateGuid";
            this.checkBoxUpdateGuid.UseVisualStyleBackColor = true;
            // 
            // checkBoxExtendTitle
            // 
            resources.ApplyResources(this.checkBoxExtendTitle, "checkBoxExtendTitle");
            this.checkBoxExtendTitle.Name = "checkBoxExtendTitle";
            this.checkBoxExtendTitle.UseVisualStyleBackColor = true;
            // 
            // textBoxExtendTitle
            // 
            resources.ApplyResources(this.textBoxExtendTitle, "textBoxExtendTitle");
            this.textBoxExtendTitle.Name = "textBoxExtendTitle";
            // 
            // radioButtonOutputFormatCsv
            // 
            resources.ApplyResources(this.radioButtonOutputFormatCsv, "radioButtonOutputFormatCsv");
            this.radioButtonOutputFormatCsv.Name = "radioButtonOutputFormatCsv";
            this.radioButtonOutputFormatCsv.TabStop = true;
            this.radioButtonOutputFormatCsv.UseVisualStyleBackColor = true;
            this.radioButtonOutputFormatCsv.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // checkBoxCsvTitleAbstractClaimsOnly
            // 
            resources.ApplyResources(this.checkBoxCsvTitleAbstractClaimsOnly, "checkBoxCsvTitleAbstractClaimsOnly");
            this.checkBoxCsvTitleAbstractClaimsOnly.Name = "checkBoxCsvTitleAbstractClaimsOnly";
            this.checkBoxCsvTitleAbstractClaimsOnly.UseVisualStyleBackColor = true;
            this.checkBoxCsvTitleAbstractClaimsOnly.CheckedChanged += new System.EventHandler(this.CheckBoxCsvTitleAbstractClaimsOnly_CheckedChanged);
            // 
            // labelDocumentOutputFolder
            // 
            resources.ApplyResources(this.labelDocumentOutputFolder, "labelDocumentOutputFolder");
            this.labelDocumentOutputFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelDocumentOutputFolder.Name = "labelDocumentOutputFolder";
            // 
            // checkBoxWriteEachChapterToSeparatFile
            // 
            resources.ApplyResources(this.checkBoxWriteEachChapterToSeparatFile, "checkBoxWriteEachChapterToSeparatFile");
            this.checkBoxWriteEachChapterToSeparatFile.Name = "checkBoxWriteEachChapterToSeparatFile";
            this.checkBoxWriteEachChapterToSeparatFile.UseVisualStyleBackColor = true;
            this.checkBoxWriteEachChapterToSeparatFile.CheckedChanged += new System.EventHandler(this.CheckBoxWriteEachChapterToSeparatFile_CheckedChanged);
            // 
            // checkBoxCsvAddDescription
            // 
            resources.ApplyResources(this.checkBoxCsvAddDescription, "checkBoxCsvAddDescription");
            this.checkBoxCsvAddDescription.Name = "checkBoxCsvAddDescription";
            this.checkBoxCsvAddDescription.UseVisualStyleBackColor = true;
            // 
            // DocumentWriterFilterConfigurationForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.checkBoxCsvAddDescription);
            this.Controls.Add(this.checkBoxCsvTitleAbstractClaimsOnly);
            this.Controls.Add(this.radioButtonOutputFormatCsv);
            this.Controls.Add(this.textBoxExtendTitle);
            this.Controls.Add(this.checkBoxExtendTitle);
            this.Controls.Add(this.checkBoxWriteEachChapterToSeparatFile);
            this.Controls.Add(this.checkBoxUpdateGuid);
            this.Controls.Add(this.checkBoxWriteToSingleFile);
            this.Controls.Add(this.checkBoxOverwriteFiles);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelFolder);
            this.Controls.Add(this.labelSingleOutputFile);
            this.Controls.Add(this.buttonSetOutputFile);
            this.Controls.Add(this.labelDocumentOutputFolder);
            this.Controls.Add(this.buttonSetOutputFolder);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.radioButtonOutputFormatHtml);
            this.Controls.Add(this.radioButtonOutputFormatXml);
            this.Controls.Add(this.radioButtonOutputFormatText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "DocumentWriterFilterConfigurationForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DocumentWriterFilterConfigurationFormFormClosing);
            this.Load += new System.EventHandler(this.DocumentWriterFilterConfigurationForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
