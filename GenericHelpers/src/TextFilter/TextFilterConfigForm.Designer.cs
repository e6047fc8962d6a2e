namespace GenericHelpers.TextFilter
{
	partial class TextFilterConfigForm
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button buttonEditList;
		private System.Windows.Forms.RadioButton radioButtonSynonymFilter;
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
		private System.Windows.Forms.RadioButton radioButtonTextFilter;
		private System.Windows.Forms.RadioButton radioButtonRegexFilter;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxFilterName;
	    private System.Windows.Forms.GroupBox groupBox4;
	    private System.Windows.Forms.CheckBox checkBoxCaseSensitive;
        private System.Windows.Forms.CheckBox checkBoxWordBoundaries;
		private System.Windows.Forms.RadioButton radioButtonRtf;
        private System.Windows.Forms.RadioButton radioButtonTxt;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox checkBoxHyphenNoWordBoundary;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextFilterConfigForm));
            this.buttonEditList = new System.Windows.Forms.Button();
            this.radioButtonSynonymFilter = new System.Windows.Forms.RadioButton();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSelectDebugDir = new System.Windows.Forms.Button();
            this.checkBoxEnableDebugOutput = new System.Windows.Forms.CheckBox();
            this.radioButtonTitleFirst = new System.Windows.Forms.RadioButton();
            this.radioButtonDateFirst = new System.Windows.Forms.RadioButton();
            this.labelDebugFolder = new System.Windows.Forms.Label();
            this.folderBrowserDialogDebugDir = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.checkBoxHyphenNoWordBoundary = new System.Windows.Forms.CheckBox();
            this.checkBoxWordBoundaries = new System.Windows.Forms.CheckBox();
            this.checkBoxCaseSensitive = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxFilterName = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.radioButtonTextFilter = new System.Windows.Forms.RadioButton();
            this.radioButtonRegexFilter = new System.Windows.Forms.RadioButton();
            this.listBoxFilterList = new System.Windows.Forms.ListBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radioButtonTxt = new System.Windows.Forms.RadioButton();
            this.radioButtonRtf = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonEditList
            // 
            resources.ApplyResources(this.buttonEditList, "buttonEditList");
            this.buttonEditList.Name = "buttonEditList";
            this.buttonEditList.UseVisualStyleBackColor = true;
            this.buttonEditList.Click += new System.EventHandler(this.ButtonEditFilterListClick);
            // 
            // radioButtonSynonymFilter
            // 
            resources.ApplyResources(this.radioButtonSynonymFilter, "radioButtonSynonymFilter");
            this.radioButtonSynonymFilter.Name = "radioButtonSynonymFilter";
            this.radioButtonSynonymFilter.UseVisualStyleBackColor = true;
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
            this.checkBoxEnableDebugOutput.CheckedChanged += new System.EventHandler(this.CheckBoxEnableDebugOutput_CheckedChanged);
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
            resources.ApplyResources(this.labelDebugFolder, "labelDebugFolder");
            this.labelDebugFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelDebugFolder.Name = "labelDebugFolder";
            // 
            // folderBrowserDialogDebugDir
            // 
            resources.ApplyResources(this.folderBrowserDialogDebugDir, "folderBrowserDialogDebugDir");
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.groupBox4);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.textBoxFilterName);
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.listBoxFilterList);
            this.groupBox1.Controls.Add(this.buttonEditList);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // groupBox4
            // 
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Controls.Add(this.checkBoxHyphenNoWordBoundary);
            this.groupBox4.Controls.Add(this.checkBoxWordBoundaries);
            this.groupBox4.Controls.Add(this.checkBoxCaseSensitive);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // checkBoxHyphenNoWordBoundary
            // 
            resources.ApplyResources(this.checkBoxHyphenNoWordBoundary, "checkBoxHyphenNoWordBoundary");
            this.checkBoxHyphenNoWordBoundary.Name = "checkBoxHyphenNoWordBoundary";
            this.checkBoxHyphenNoWordBoundary.UseVisualStyleBackColor = true;
            // 
            // checkBoxWordBoundaries
            // 
            resources.ApplyResources(this.checkBoxWordBoundaries, "checkBoxWordBoundaries");
            this.checkBoxWordBoundaries.Name = "checkBoxWordBoundaries";
            this.checkBoxWordBoundaries.UseVisualStyleBackColor = true;
            // 
            // checkBoxCaseSensitive
            // 
            resources.ApplyResources(this.checkBoxCaseSensitive, "checkBoxCaseSensitive");
            this.checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            this.checkBoxCaseSensitive.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // textBoxFilterName
            // 
            resources.ApplyResources(this.textBoxFilterName, "textBoxFilterName");
            this.textBoxFilterName.Name = "textBoxFilterName";
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.radioButtonSynonymFilter);
            this.groupBox3.Controls.Add(this.radioButtonTextFilter);
            this.groupBox3.Controls.Add(this.radioButtonRegexFilter);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // radioButtonTextFilter
            // 
            resources.ApplyResources(this.radioButtonTextFilter, "radioButtonTextFilter");
            this.radioButtonTextFilter.Name = "radioButtonTextFilter";
            this.radioButtonTextFilter.UseVisualStyleBackColor = true;
            // 
            // radioButtonRegexFilter
            // 
            resources.ApplyResources(this.radioButtonRegexFilter, "radioButtonRegexFilter");
            this.radioButtonRegexFilter.Name = "radioButtonRegexFilter";
            this.radioButtonRegexFilter.UseVisualStyleBackColor = true;
            // 
            // listBoxFilterList
            // 
            resources.ApplyResources(this.listBoxFilterList, "listBoxFilterList");
            this.listBoxFilterList.FormattingEnabled = true;
            this.listBoxFilterList.Name = "listBoxFilterList";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.panel1);
            this.groupBox2.Controls.Add(this.checkBoxEnableDebugOutput);
            this.groupBox2.Controls.Add(this.buttonSelectDebugDir);
            this.groupBox2.Controls.Add(this.labelDebugFolder);
            this.groupBox2.Controls.Add(this.radioButtonDateFirst);
            this.groupBox2.Controls.Add(this.radioButtonTitleFirst);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.radioButtonTxt);
            this.panel1.Controls.Add(this.radioButtonRtf);
            this.panel1.Name = "panel1";
            // 
            // radioButtonTxt
            // 
            resources.ApplyResources(this.radioButtonTxt, "radioButtonTxt");
            this.radioButtonTxt.Checked = true;
            this.radioButtonTxt.Name = "radioButtonTxt";
            this.radioButtonTxt.TabStop = true;
            this.radioButtonTxt.UseVisualStyleBackColor = true;
            // 
            // radioButtonRtf
            // 
            resources.ApplyResources(this.radioButtonRtf, "radioButtonRtf");
            this.radioButtonRtf.Name = "radioButtonRtf";
            this.radioButtonRtf.UseVisualStyleBackColor = true;
            this.radioButtonRtf.CheckedChanged += new System.EventHandler(this.RadioButtonDebugFormat_CheckedChanged);
            // 
            // TextFilterConfigForm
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
            this.Name = "TextFilterConfigForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TextFilterConfigFormClosing);
            this.Load += new System.EventHandler(this.TextFilterConfigFormLoad);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
