using System;

namespace DalreVia.Gui {
  partial class ProjectControl {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Label titleLabel;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ListBox pg1ListBox;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Button pg2AddButton;
    private System.Windows.Forms.ListBox pg2ListBox;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Button evaluatorsAddButton;
    private System.Windows.Forms.Button evaluatorsDeleteButton;
    private System.Windows.Forms.ToolTip toolTipProjectControl;
    private System.Windows.Forms.Button evaluatorsCopyButton;
    private System.Windows.Forms.Button pg2DeleteButton;
    private System.Windows.Forms.Button pg1AddButton;
    private System.Windows.Forms.Button pg1DeleteButton;
    private System.Windows.Forms.Button pgCopyRightToLeftButton;
    private System.Windows.Forms.Button pgCopyLeftToRightButton;
    private System.Windows.Forms.Button evaluatorsInfoButton;
    private System.Windows.Forms.Button analyseButton;
    private System.Windows.Forms.ListBox evaluatorsListBox;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectControl));
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
      this.label2 = new System.Windows.Forms.Label();
      this.pg2AddButton = new System.Windows.Forms.Button();
      this.pg2DeleteButton = new System.Windows.Forms.Button();
      this.pg2ListBox = new System.Windows.Forms.ListBox();
      this.titleLabel = new System.Windows.Forms.Label();
      this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
      this.label1 = new System.Windows.Forms.Label();
      this.pg1AddButton = new System.Windows.Forms.Button();
      this.pg1DeleteButton = new System.Windows.Forms.Button();
      this.pg1ListBox = new System.Windows.Forms.ListBox();
      this.pgCopyLeftToRightButton = new System.Windows.Forms.Button();
      this.pgCopyRightToLeftButton = new System.Windows.Forms.Button();
      this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
      this.label3 = new System.Windows.Forms.Label();
      this.evaluatorsAddButton = new System.Windows.Forms.Button();
      this.evaluatorsListBox = new System.Windows.Forms.ListBox();
      this.evaluatorsDeleteButton = new System.Windows.Forms.Button();
      this.evaluatorsCopyButton = new System.Windows.Forms.Button();
      this.analyseButton = new System.Windows.Forms.Button();
      this.evaluatorsInfoButton = new System.Windows.Forms.Button();
      this.toolTipProjectControl = new System.Windows.Forms.ToolTip(this.components);
      this.tableLayoutPanel1.SuspendLayout();
      this.tableLayoutPanel3.SuspendLayout();
      this.tableLayoutPanel2.SuspendLayout();
      this.tableLayoutPanel4.SuspendLayout();
      this.tableLayoutPanel5.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 1, 1);
      this.tableLayoutPanel1.Controls.Add(this.titleLabel, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 2, 1);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // tableLayoutPanel3
      // 
      resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
      this.tableLayoutPanel3.Controls.Add(this.label2, 0, 0);
      this.tableLayoutPanel3.Controls.Add(this.pg2AddButton, 1, 1);
      this.tableLayoutPanel3.Controls.Add(this.pg2DeleteButton, 1, 2);
      this.tableLayoutPanel3.Controls.Add(this.pg2ListBox, 0, 1);
      this.tableLayoutPanel3.Name = "tableLayoutPanel3";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.tableLayoutPanel3.SetColumnSpan(this.label2, 2);
      this.label2.Name = "label2";
      // 
      // pg2AddButton
      // 
      resources.ApplyResources(this.pg2AddButton, "pg2AddButton");
      this.pg2AddButton.Name = "pg2AddButton";
      this.pg2AddButton.UseVisualStyleBackColor = true;
      this.pg2AddButton.Click += new System.EventHandler(this.AddDocumentButton_Click);
      // 
      // pg2DeleteButton
      // 
      resources.ApplyResources(this.pg2DeleteButton, "pg2DeleteButton");
      this.pg2DeleteButton.Name = "pg2DeleteButton";
      this.pg2DeleteButton.UseVisualStyleBackColor = true;
      this.pg2DeleteButton.Click += new System.EventHandler(this.DeleteDocumentButton_Click);
      // 
      // pg2ListBox
      // 
      this.pg2ListBox.AllowDrop = true;
      resources.ApplyResources(this.pg2ListBox, "pg2ListBox");
      this.pg2ListBox.FormattingEnabled = true;
      this.pg2ListBox.Name = "pg2ListBox";
      this.tableLayoutPanel3.SetRowSpan(this.pg2ListBox, 2);
      this.pg2ListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
      this.pg2ListBox.SelectedIndexChanged += new System.EventHandler(this.Pg2ListBox_SelectedIndexChanged);
      this.pg2ListBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.DocumentGroup2ListBoxDragDrop);
      this.pg2ListBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.DocumentGroupListBoxDragEnter);
      this.pg2ListBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Pg2ListBoxKeyUp);
      this.pg2ListBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Pg2ListBoxMouseMove);
      // 
      // titleLabel
      // 
      resources.ApplyResources(this.titleLabel, "titleLabel");
      this.tableLayoutPanel1.SetColumnSpan(this.titleLabel, 3);
      this.titleLabel.Name = "titleLabel";
      // 
      // tableLayoutPanel2
      // 
      resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
      this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
      this.tableLayoutPanel2.Controls.Add(this.pg1AddButton, 1, 1);
      this.tableLayoutPanel2.Controls.Add(this.pg1DeleteButton, 1, 2);
      this.tableLayoutPanel2.Controls.Add(this.pg1ListBox, 0, 1);
      this.tableLayoutPanel2.Controls.Add(this.pgCopyLeftToRightButton, 1, 4);
      this.tableLayoutPanel2.Controls.Add(this.pgCopyRightToLeftButton, 1, 5);
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.tableLayoutPanel2.SetColumnSpan(this.label1, 2);
      this.label1.Name = "label1";
      // 
      // pg1AddButton
      // 
      resources.ApplyResources(this.pg1AddButton, "pg1AddButton");
      this.pg1AddButton.Name = "pg1AddButton";
      this.pg1AddButton.UseVisualStyleBackColor = true;
      this.pg1AddButton.Click += new System.EventHandler(this.AddDocumentButton_Click);
      // 
      // pg1DeleteButton
      // 
      resources.ApplyResources(this.pg1DeleteButton, "pg1DeleteButton");
      this.pg1DeleteButton.Name = "pg1DeleteButton";
      this.pg1DeleteButton.UseVisualStyleBackColor = true;
      this.pg1DeleteButton.Click += new System.EventHandler(this.DeleteDocumentButton_Click);
      // 
      // pg1ListBox
      // 
      this.pg1ListBox.AllowDrop = true;
      resources.ApplyResources(this.pg1ListBox, "pg1ListBox");
      this.pg1ListBox.FormattingEnabled = true;
      this.pg1ListBox.Name = "pg1ListBox";
      this.tableLayoutPanel2.SetRowSpan(this.pg1ListBox, 5);
      this.pg1ListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
      this.pg1ListBox.SelectedIndexChanged += new System.EventHandler(this.Pg1ListBox_SelectedIndexChanged);
      this.pg1ListBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.DocumentGroup1ListBoxDragDrop);
      this.pg1ListBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.DocumentGroupListBoxDragEnter);
      this.pg1ListBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Pg1ListBoxKeyUp);
      this.pg1ListBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Pg1ListBoxMouseMove);
      // 
      // pgCopyLeftToRightButton
      // 
      resources.ApplyResources(this.pgCopyLeftToRightButton, "pgCopyLeftToRightButton");
      this.pgCopyLeftToRightButton.Name = "pgCopyLeftToRightButton";
      this.pgCopyLeftToRightButton.UseVisualStyleBackColor = true;
      this.pgCopyLeftToRightButton.Click += new System.EventHandler(this.PgCopyDocumentsButtonClick);
      // 
      // pgCopyRightToLeftButton
      // 
      resources.ApplyResources(this.pgCopyRightToLeftButton, "pgCopyRightToLeftButton");
      this.pgCopyRightToLeftButton.Name = "pgCopyRightToLeftButton";
      this.pgCopyRightToLeftButton.UseVisualStyleBackColor = true;
      this.pgCopyRightToLeftButton.Click += new System.EventHandler(this.PgCopyDocumentsButtonClick);
      // 
      // tableLayoutPanel4
      // 
      resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
      this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel5, 2, 1);
      this.tableLayoutPanel4.Name = "tableLayoutPanel4";
      // 
      // tableLayoutPanel5
      // 
      resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
      this.tableLayoutPanel5.Controls.Add(this.label3, 0, 0);
      this.tableLayoutPanel5.Controls.Add(this.evaluatorsAddButton, 1, 1);
      this.tableLayoutPanel5.Controls.Add(this.evaluatorsListBox, 0, 1);
      this.tableLayoutPanel5.Controls.Add(this.evaluatorsDeleteButton, 1, 3);
      this.tableLayoutPanel5.Controls.Add(this.evaluatorsCopyButton, 1, 2);
      this.tableLayoutPanel5.Controls.Add(this.analyseButton, 0, 7);
      this.tableLayoutPanel5.Controls.Add(this.evaluatorsInfoButton, 1, 4);
      this.tableLayoutPanel5.Name = "tableLayoutPanel5";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.tableLayoutPanel5.SetColumnSpan(this.label3, 2);
      this.label3.Name = "label3";
      // 
      // evaluatorsAddButton
      // 
      resources.ApplyResources(this.evaluatorsAddButton, "evaluatorsAddButton");
      this.evaluatorsAddButton.Name = "evaluatorsAddButton";
      this.evaluatorsAddButton.UseVisualStyleBackColor = true;
      this.evaluatorsAddButton.Click += new System.EventHandler(this.AddEvaluationButton_Click);
      // 
      // evaluatorsListBox
      // 
      resources.ApplyResources(this.evaluatorsListBox, "evaluatorsListBox");
      this.evaluatorsListBox.FormattingEnabled = true;
      this.evaluatorsListBox.Name = "evaluatorsListBox";
      this.tableLayoutPanel5.SetRowSpan(this.evaluatorsListBox, 5);
      this.evaluatorsListBox.SelectedIndexChanged += new System.EventHandler(this.EvaluatorsListBox_SelectedIndexChanged);
      this.evaluatorsListBox.DoubleClick += new System.EventHandler(this.EvaluatorsInfoButton_Click);
      this.evaluatorsListBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EvaluatorsListBoxKeyDown);
      this.evaluatorsListBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.evaluatorsListBoxMouseMove);
      // 
      // evaluatorsDeleteButton
      // 
      resources.ApplyResources(this.evaluatorsDeleteButton, "evaluatorsDeleteButton");
      this.evaluatorsDeleteButton.Name = "evaluatorsDeleteButton";
      this.evaluatorsDeleteButton.UseVisualStyleBackColor = true;
      this.evaluatorsDeleteButton.Click += new System.EventHandler(this.DeleteEvaluationButton_Click);
      // 
      // evaluatorsCopyButton
      // 
      resources.ApplyResources(this.evaluatorsCopyButton, "evaluatorsCopyButton");
      this.evaluatorsCopyButton.Name = "evaluatorsCopyButton";
      this.evaluatorsCopyButton.UseVisualStyleBackColor = true;
      this.evaluatorsCopyButton.Click += new System.EventHandler(this.CopyEvaluationButtonClick);
      // 
      // analyseButton
      // 
      resources.ApplyResources(this.analyseButton, "analyseButton");
      this.analyseButton.Name = "analyseButton";
      this.analyseButton.UseVisualStyleBackColor = true;
      this.analyseButton.Click += new System.EventHandler(this.AnalyseButton_Click);
      // 
      // evaluatorsInfoButton
      // 
      resources.ApplyResources(this.evaluatorsInfoButton, "evaluatorsInfoButton");
      this.evaluatorsInfoButton.Name = "evaluatorsInfoButton";
      this.evaluatorsInfoButton.UseVisualStyleBackColor = true;
      this.evaluatorsInfoButton.Click += new System.EventHandler(this.EvaluatorsInfoButton_Click);
      // 
      // toolTipProjectControl
      // 
      this.toolTipProjectControl.AutomaticDelay = 250;
      this.toolTipProjectControl.AutoPopDelay = 5000;
      this.toolTipProjectControl.InitialDelay = 250;
      this.toolTipProjectControl.ReshowDelay = 50;
      this.toolTipProjectControl.ShowAlways = true;
      // 
      // ProjectControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this.tableLayoutPanel1);
      this.DoubleBuffered = true;
      this.Name = "ProjectControl";
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.tableLayoutPanel3.ResumeLayout(false);
      this.tableLayoutPanel3.PerformLayout();
      this.tableLayoutPanel2.ResumeLayout(false);
      this.tableLayoutPanel2.PerformLayout();
      this.tableLayoutPanel4.ResumeLayout(false);
      this.tableLayoutPanel5.ResumeLayout(false);
      this.tableLayoutPanel5.PerformLayout();
      this.ResumeLayout(false);
    }

    private delegate void MethodInvoker<T>(T argument);
  }
}
