namespace BasicFilters
{
    partial class PartFilterConfigForm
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PartFilterConfigForm));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.rbKeepAll = new System.Windows.Forms.RadioButton();
            this.rbKeepShortest = new System.Windows.Forms.RadioButton();
            this.rbKeepLongest = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.rbChronological = new System.Windows.Forms.RadioButton();
            this.rbChronologicalDups = new System.Windows.Forms.RadioButton();
            this.rbAlphabetical = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.rbAlphabeticalDups = new System.Windows.Forms.RadioButton();
            this.cBCleanAndAggregateParts = new System.Windows.Forms.CheckBox();
            this.btnEditStartWordList = new System.Windows.Forms.Button();
            this.btnEditStopWordList = new System.Windows.Forms.Button();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.rbStartWordSimple = new System.Windows.Forms.RadioButton();
            this.rbStartWordRegEx = new System.Windows.Forms.RadioButton();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.rbStopWordSimple = new System.Windows.Forms.RadioButton();
            this.rbStopWordRegEx = new System.Windows.Forms.RadioButton();
            this.btnSelectDebugDir = new System.Windows.Forms.Button();
            this.lbDebugDir = new System.Windows.Forms.Label();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.nUpDownTriggerDebug = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.cbDebug = new System.Windows.Forms.CheckBox();
            this.rBTitleFirst = new System.Windows.Forms.RadioButton();
            this.rBDateFirst = new System.Windows.Forms.RadioButton();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.folderBrowserDialogDebugDir = new System.Windows.Forms.FolderBrowserDialog();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nUpDownTriggerDebug)).BeginInit();
            this.tableLayoutPanel7.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel6, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.btnEditStartWordList, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnEditStopWordList, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.btnSelectDebugDir, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.lbDebugDir, 3, 3);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel5, 3, 4);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel7, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.buttonOK, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.buttonCancel, 2, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.rbKeepAll, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.rbKeepShortest, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.rbKeepLongest, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // rbKeepAll
            // 
            resources.ApplyResources(this.rbKeepAll, "rbKeepAll");
            this.rbKeepAll.Checked = true;
            this.rbKeepAll.Name = "rbKeepAll";
            this.rbKeepAll.TabStop = true;
            this.rbKeepAll.UseVisualStyleBackColor = true;
            // 
            // rbKeepShortest
            // 
            resources.ApplyResources(this.rbKeepShortest, "rbKeepShortest");
            this.rbKeepShortest.Name = "rbKeepShortest";
            this.rbKeepShortest.UseVisualStyleBackColor = true;
            // 
            // rbKeepLongest
            // 
            resources.ApplyResources(this.rbKeepLongest, "rbKeepLongest");
            this.rbKeepLongest.Name = "rbKeepLongest";
            this.rbKeepLongest.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.rbChronological, 0, 1);
            this.tableLayoutPanel6.Controls.Add(this.rbChronologicalDups, 0, 2);
            this.tableLayoutPanel6.Controls.Add(this.rbAlphabetical, 0, 3);
            this.tableLayoutPanel6.Controls.Add(this.label3, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.rbAlphabeticalDups, 0, 4);
            this.tableLayoutPanel6.Controls.Add(this.cBCleanAndAggregateParts, 0, 5);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // rbChronological
            // 
            resources.ApplyResources(this.rbChronological, "rbChronological");
            this.rbChronological.Name = "rbChronological";
            this.rbChronological.TabStop = true;
            this.rbChronological.UseVisualStyleBackColor = true;
            // 
            // rbChronologicalDups
            // 
            resources.ApplyResources(this.rbChronologicalDups, "rbChronologicalDups");
            this.rbChronologicalDups.Name = "rbChronologicalDups";
            this.rbChronologicalDups.TabStop = true;
            this.rbChronologicalDups.UseVisualStyleBackColor = true;
            // 
            // rbAlphabetical
            // 
            resources.ApplyResources(this.rbAlphabetical, "rbAlphabetical");
            this.rbAlphabetical.Name = "rbAlphabetical";
            this.rbAlphabetical.TabStop = true;
            this.rbAlphabetical.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // rbAlphabeticalDups
            // 
            resources.ApplyResources(this.rbAlphabeticalDups, "rbAlphabeticalDups");
            this.rbAlphabeticalDups.Name = "rbAlphabeticalDups";
            this.rbAlphabeticalDups.TabStop = true;
            this.rbAlphabeticalDups.UseVisualStyleBackColor = true;
            // 
            // cBCleanAndAggregateParts
            // 
            resources.ApplyResources(this.cBCleanAndAggregateParts, "cBCleanAndAggregateParts");
            this.cBCleanAndAggregateParts.Name = "cBCleanAndAggregateParts";
            this.cBCleanAndAggregateParts.UseVisualStyleBackColor = true;
            // 
            // btnEditStartWordList
            // 
            resources.ApplyResources(this.btnEditStartWordList, "btnEditStartWordList");
            this.btnEditStartWordList.Name = "btnEditStartWordList";
            this.btnEditStartWordList.UseVisualStyleBackColor = true;
            this.btnEditStartWordList.Click += new System.EventHandler(this.ButtonEditStartWordListClick);
            // 
            // btnEditStopWordList
            // 
            resources.ApplyResources(this.btnEditStopWordList, "btnEditStopWordList");
            this.btnEditStopWordList.Name = "btnEditStopWordList";
            this.btnEditStopWordList.UseVisualStyleBackColor = true;
            this.btnEditStopWordList.Click += new System.EventHandler(this.ButtonEditStopWordListClick);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.rbStartWordSimple, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.rbStartWordRegEx, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // rbStartWordSimple
            // 
            resources.ApplyResources(this.rbStartWordSimple, "rbStartWordSimple");
            this.rbStartWordSimple.Checked = true;
            this.rbStartWordSimple.Name = "rbStartWordSimple";
            this.rbStartWordSimple.TabStop = true;
            this.rbStartWordSimple.UseVisualStyleBackColor = true;
            // 
            // rbStartWordRegEx
            // 
            resources.ApplyResources(this.rbStartWordRegEx, "rbStartWordRegEx");
            this.rbStartWordRegEx.Name = "rbStartWordRegEx";
            this.rbStartWordRegEx.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.rbStopWordSimple, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.rbStopWordRegEx, 0, 1);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // rbStopWordSimple
            // 
            resources.ApplyResources(this.rbStopWordSimple, "rbStopWordSimple");
            this.rbStopWordSimple.Checked = true;
            this.rbStopWordSimple.Name = "rbStopWordSimple";
            this.rbStopWordSimple.TabStop = true;
            this.rbStopWordSimple.UseVisualStyleBackColor = true;
            // 
            // rbStopWordRegEx
            // 
            resources.ApplyResources(this.rbStopWordRegEx, "rbStopWordRegEx");
            this.rbStopWordRegEx.Name = "rbStopWordRegEx";
            this.rbStopWordRegEx.UseVisualStyleBackColor = true;
            // 
            // btnSelectDebugDir
            // 
            resources.ApplyResources(this.btnSelectDebugDir, "btnSelectDebugDir");
            this.btnSelectDebugDir.Name = "btnSelectDebugDir";
            this.btnSelectDebugDir.UseVisualStyleBackColor = true;
            this.btnSelectDebugDir.Click += new System.EventHandler(this.ButtonSelectDebugDirClick);
            // 
            // lbDebugDir
            // 
            resources.ApplyResources(this.lbDebugDir, "lbDebugDir");
            this.lbDebugDir.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbDebugDir.Name = "lbDebugDir";
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.nUpDownTriggerDebug, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // nUpDownTriggerDebug
            // 
            resources.ApplyResources(this.nUpDownTriggerDebug, "nUpDownTriggerDebug");
            this.nUpDownTriggerDebug.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.nUpDownTriggerDebug.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nUpDownTriggerDebug.Name = "nUpDownTriggerDebug";
            this.nUpDownTriggerDebug.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.cbDebug, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.rBTitleFirst, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.rBDateFirst, 1, 1);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // cbDebug
            // 
            resources.ApplyResources(this.cbDebug, "cbDebug");
            this.cbDebug.Name = "cbDebug";
            this.tableLayoutPanel7.SetRowSpan(this.cbDebug, 2);
            this.cbDebug.UseVisualStyleBackColor = true;
            // 
            // rBTitleFirst
            // 
            resources.ApplyResources(this.rBTitleFirst, "rBTitleFirst");
            this.rBTitleFirst.Checked = true;
            this.rBTitleFirst.Name = "rBTitleFirst";
            this.rBTitleFirst.TabStop = true;
            this.rBTitleFirst.UseVisualStyleBackColor = true;
            // 
            // rBDateFirst
            // 
            resources.ApplyResources(this.rBDateFirst, "rBDateFirst");
            this.rBDateFirst.Name = "rBDateFirst";
            this.rBDateFirst.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.tableLayoutPanel1.SetColumnSpan(this.buttonOK, 2);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.tableLayoutPanel1.SetColumnSpan(this.buttonCancel, 2);
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // folderBrowserDialogDebugDir
            // 
            resources.ApplyResources(this.folderBrowserDialogDebugDir, "folderBrowserDialogDebugDir");
            // 
            // PartFilterConfigForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "PartFilterConfigForm";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nUpDownTriggerDebug)).EndInit();
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button btnSelectDebugDir;
        private System.Windows.Forms.Label lbDebugDir;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogDebugDir;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.RadioButton rbKeepAll;
        private System.Windows.Forms.RadioButton rbKeepShortest;
        private System.Windows.Forms.RadioButton rbKeepLongest;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.RadioButton rbStartWordSimple;
        private System.Windows.Forms.RadioButton rbStartWordRegEx;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.RadioButton rbStopWordSimple;
        private System.Windows.Forms.RadioButton rbStopWordRegEx;
        private System.Windows.Forms.CheckBox cbDebug;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.RadioButton rbChronological;
        private System.Windows.Forms.RadioButton rbChronologicalDups;
        private System.Windows.Forms.RadioButton rbAlphabetical;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton rbAlphabeticalDups;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button btnEditStartWordList;
        private System.Windows.Forms.Button btnEditStopWordList;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.NumericUpDown nUpDownTriggerDebug;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.RadioButton rBTitleFirst;
        private System.Windows.Forms.RadioButton rBDateFirst;
        private System.Windows.Forms.CheckBox cBCleanAndAggregateParts;
    }
}
