namespace BasicFilters
{
    partial class SearchAndReplaceFilterConfigForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchAndReplaceFilterConfigForm));
            this.buttonEditFilterList = new System.Windows.Forms.Button();
            this.radioButtonFilterWithStringReplace = new System.Windows.Forms.RadioButton();
            this.radioButtonFilterWithRegex = new System.Windows.Forms.RadioButton();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSelectDebugDir = new System.Windows.Forms.Button();
            this.checkBoxEnableDebugOutput = new System.Windows.Forms.CheckBox();
            this.radioButtonTitleFirst = new System.Windows.Forms.RadioButton();
            this.radioButtonDateFirst = new System.Windows.Forms.RadioButton();
            this.labelDebugFolder = new System.Windows.Forms.Label();
            this.folderBrowserDialogDebugDir = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxCaseSensitive = new System.Windows.Forms.CheckBox();
            this.checkBoxWordKillerFeature = new System.Windows.Forms.CheckBox();
            this.radioButtonFilterWithStringReplaceWordBoundaries = new System.Windows.Forms.RadioButton();
            this.listBoxFilterList = new System.Windows.Forms.ListBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonEditFilterList
            // 
            resources.ApplyResources(this.buttonEditFilterList, "buttonEditFilterList");
            this.buttonEditFilterList.Name = "buttonEditFilterList";
            this.buttonEditFilterList.UseVisualStyleBackColor = true;
            this.buttonEditFilterList.Click += new System.EventHandler(this.ButtonEditFilterListClick);
            // 
            // radioButtonFilterWithStringReplace
            // 
            resources.ApplyResources(this.radioButtonFilterWithStringReplace, "radioButtonFilterWithStringReplace");
            this.radioButtonFilterWithStringReplace.Name = "radioButtonFilterWithStringReplace";
            this.radioButtonFilterWithStringReplace.UseVisualStyleBackColor = true;
            this.radioButtonFilterWithStringReplace.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
            // 
            // radioButtonFilterWithRegex
            // 
            resources.ApplyResources(this.radioButtonFilterWithRegex, "radioButtonFilterWithRegex");
            this.radioButtonFilterWithRegex.Name = "radioButtonFilterWithRegex";
            this.radioButtonFilterWithRegex.UseVisualStyleBackColor = true;
            this.radioButtonFilterWithRegex.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ButtonOKClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.ButtonCancelClick);
            // 
            // buttonSelectDebugDir
            // 
            resources.ApplyResources(this.buttonSelectDebugDir, "buttonSelectDebugDir");
            this.buttonSelectDebugDir.Name = "buttonSelectDebugDir";
            this.buttonSelectDebugDir.UseVisualStyleBackColor = true;
            this.buttonSelectDebugDir.Click += new System.EventHandler(this.ButtonSelectDebugDirClick);
            // 
            // checkBoxEnableDebugOutput
            // 
            resources.ApplyResources(this.checkBoxEnableDebugOutput, "checkBoxEnableDebugOutput");
            this.checkBoxEnableDebugOutput.Name = "checkBoxEnableDebugOutput";
            this.checkBoxEnableDebugOutput.UseVisualStyleBackColor = true;
            // 
            // radioButtonTitleFirst
            // 
            resources.ApplyResources(this.radioButtonTitleFirst, "radioButtonTitleFirst");
            this.radioButtonTitleFirst.Checked = true;
            this.radioButtonTitleFirst.Name = "radioButtonTitleFirst";
            this.radioButtonTitleFirst.TabStop = true;
            this.radioButtonTitleFirst.UseVisualStyleBackColor = true;
            // 
            // radioButtonDateFirst
            // 
            resources.ApplyResources(this.radioButtonDateFirst, "radioButtonDateFirst");
            this.radioButtonDateFirst.Name = "radioButtonDateFirst";
            this.radioButtonDateFirst.UseVisualStyleBackColor = true;
            // 
            // labelDebugFolder
            // 
            this.labelDebugFolder.AutoEllipsis = true;
            this.labelDebugFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelDebugFolder, "labelDebugFolder");
            this.labelDebugFolder.Name = "labelDebugFolder";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxCaseSensitive);
            this.groupBox1.Controls.Add(this.checkBoxWordKillerFeature);
            this.groupBox1.Controls.Add(this.radioButtonFilterWithStringReplaceWordBoundaries);
            this.groupBox1.Controls.Add(this.listBoxFilterList);
            this.groupBox1.Controls.Add(this.buttonEditFilterList);
            this.groupBox1.Controls.Add(this.radioButtonFilterWithRegex);
            this.groupBox1.Controls.Add(this.radioButtonFilterWithStringReplace);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // checkBoxCaseSensitive
            // 
            resources.ApplyResources(this.checkBoxCaseSensitive, "checkBoxCaseSensitive");
            this.checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            this.checkBoxCaseSensitive.UseVisualStyleBackColor = true;
            // 
            // checkBoxWordKillerFeature
            // 
            resources.ApplyResources(this.checkBoxWordKillerFeature, "checkBoxWordKillerFeature");
            this.checkBoxWordKillerFeature.Name = "checkBoxWordKillerFeature";
            this.checkBoxWordKillerFeature.UseVisualStyleBackColor = true;
            // 
            // radioButtonFilterWithStringReplaceWordBoundaries
            // 
            resources.ApplyResources(this.radioButtonFilterWithStringReplaceWordBoundaries, "radioButtonFilterWithStringReplaceWordBoundaries");
            this.radioButtonFilterWithStringReplaceWordBoundaries.Name = "radioButtonFilterWithStringReplaceWordBoundaries";
            this.radioButtonFilterWithStringReplaceWordBoundaries.UseVisualStyleBackColor = true;
            this.radioButtonFilterWithStringReplaceWordBoundaries.CheckedChanged += new System.EventHandler(this.RadioButtonCheckedChanged);
            // 
            // listBoxFilterList
            // 
            resources.ApplyResources(this.listBoxFilterList, "listBoxFilterList");
            this.listBoxFilterList.FormattingEnabled = true;
            this.listBoxFilterList.Name = "listBoxFilterList";
            this.listBoxFilterList.SelectedIndexChanged += new System.EventHandler(this.ListBoxFilterListSelectedIndexChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.checkBoxEnableDebugOutput);
            this.groupBox2.Controls.Add(this.buttonSelectDebugDir);
            this.groupBox2.Controls.Add(this.labelDebugFolder);
            this.groupBox2.Controls.Add(this.radioButtonDateFirst);
            this.groupBox2.Controls.Add(this.radioButtonTitleFirst);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // SearchAndReplaceFilterConfigForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SearchAndReplaceFilterConfigForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SearchAndReplaceFilterConfigFormFormClosing);
            this.Load += new System.EventHandler(this.SearchAndReplaceFilterConfigFormLoad);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button buttonEditFilterList;
        private System.Windows.Forms.RadioButton radioButtonFilterWithStringReplace;
        private System.Windows.Forms.RadioButton radioButtonFilterWithRegex;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonSelectDebugDir;
        private System.Windows.Forms.CheckBox checkBoxEnableDebugOutput;
        private System.Windows.Forms.RadioButton radioButtonTitleFirst;
        private System.Windows.Forms.RadioButton radioButtonDateFirst;
        private System.Windows.Forms.Label labelDebugFolder;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogDebugDir;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ListBox listBoxFilterList;
        private System.Windows.Forms.RadioButton radioButtonFilterWithStringReplaceWordBoundaries;
        private System.Windows.Forms.CheckBox checkBoxWordKillerFeature;
        private System.Windows.Forms.CheckBox checkBoxCaseSensitive;
    }
}
