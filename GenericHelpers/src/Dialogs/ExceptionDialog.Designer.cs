namespace GenericHelpers.Dialogs
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    partial class ExceptionDialog
    {
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private PictureBox pictureBox1;
        private Label label1;
        private Label infoLabel;
        private GroupBox groupBox1;
        private Panel panel1;
        private TableLayoutPanel tableLayoutPanel2;
        private CheckBox ignoreNextCheckBox;
        private Button buttonAbort;
        private Button buttonIgnore;
        private Button buttonOk;
        private Panel panel2;
        private ListBox detailsListBox;
        private ContextMenuStrip contextMenuStripDetailsListBox;
        private ToolStripMenuItem toolStripMenuItemCopy;
        private ToolStripMenuItem toolStripMenuItemSelectAll;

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
            this.components = new Container();
            ComponentResourceManager manager = new ComponentResourceManager(typeof(ExceptionDialog));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.pictureBox1 = new PictureBox();
            this.label1 = new Label();
            this.infoLabel = new Label();
            this.groupBox1 = new GroupBox();
            this.detailsListBox = new ListBox();
            this.contextMenuStripDetailsListBox = new ContextMenuStrip(this.components);
            this.toolStripMenuItemSelectAll = new ToolStripMenuItem();
            this.toolStripMenuItemCopy = new ToolStripMenuItem();
            this.panel1 = new Panel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.ignoreNextCheckBox = new CheckBox();
            this.buttonAbort = new Button();
            this.buttonIgnore = new Button();
            this.buttonOk = new Button();
            this.panel2 = new Panel();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            this.groupBox1.SuspendLayout();
            this.contextMenuStripDetailsListBox.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            base.SuspendLayout();
            manager.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            // Mono cannot apply the LayoutSettings resource, so the styles are set here.
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 56F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 44F));
            this.tableLayoutPanel1.Controls.Add(this.pictureBox1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.infoLabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            manager.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = Properties.Resources.WarningImage;
            this.pictureBox1.Name = "pictureBox1";
            this.tableLayoutPanel1.SetRowSpan(this.pictureBox1, 3);
            this.pictureBox1.TabStop = false;
            manager.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = SystemColors.ActiveCaption;
            this.label1.Name = "label1";
            manager.ApplyResources(this.infoLabel, "infoLabel");
            this.infoLabel.Name = "infoLabel";
            manager.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.detailsListBox);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            manager.ApplyResources(this.detailsListBox, "detailsListBox");
            this.detailsListBox.ContextMenuStrip = this.contextMenuStripDetailsListBox;
            this.detailsListBox.Name = "detailsListBox";
            this.detailsListBox.SelectionMode = SelectionMode.MultiExtended;
            manager.ApplyResources(this.contextMenuStripDetailsListBox, "contextMenuStripDetailsListBox");
            this.contextMenuStripDetailsListBox.Items.AddRange(new ToolStripItem[] { this.toolStripMenuItemSelectAll, this.toolStripMenuItemCopy });
            this.contextMenuStripDetailsListBox.Name = "contextMenuStripDetailsListBox";
            this.contextMenuStripDetailsListBox.ShowImageMargin = false;
            manager.ApplyResources(this.toolStripMenuItemSelectAll, "toolStripMenuItemSelectAll");
            this.toolStripMenuItemSelectAll.Name = "toolStripMenuItemSelectAll";
            this.toolStripMenuItemSelectAll.Click += new System.EventHandler(this.ToolStripMenuItemSelectAll_Click);
            manager.ApplyResources(this.toolStripMenuItemCopy, "toolStripMenuItemCopy");
            this.toolStripMenuItemCopy.Name = "toolStripMenuItemCopy";
            this.toolStripMenuItemCopy.Click += new System.EventHandler(this.ToolStripMenuItemCopy_Click);
            manager.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = SystemColors.Control;
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.tableLayoutPanel2);
            this.panel1.Name = "panel1";
            manager.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            for (int i = 1; i < 6; i++) this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.BackColor = SystemColors.Control;
            this.tableLayoutPanel2.Controls.Add(this.ignoreNextCheckBox, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.buttonAbort, 4, 1);
            this.tableLayoutPanel2.Controls.Add(this.buttonIgnore, 3, 1);
            this.tableLayoutPanel2.Controls.Add(this.buttonOk, 5, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            manager.ApplyResources(this.ignoreNextCheckBox, "ignoreNextCheckBox");
            this.ignoreNextCheckBox.Name = "ignoreNextCheckBox";
            this.ignoreNextCheckBox.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.buttonAbort, "buttonAbort");
            this.buttonAbort.DialogResult = DialogResult.Abort;
            this.buttonAbort.Name = "buttonAbort";
            this.buttonAbort.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.buttonIgnore, "buttonIgnore");
            this.buttonIgnore.DialogResult = DialogResult.Ignore;
            this.buttonIgnore.Name = "buttonIgnore";
            this.buttonIgnore.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            manager.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = SystemColors.ControlDarkDark;
            this.tableLayoutPanel1.SetColumnSpan(this.panel2, 2);
            this.panel2.Name = "panel2";
            manager.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            base.Controls.Add(this.tableLayoutPanel1);
            base.Name = "ExceptionDialog";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)this.pictureBox1).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.contextMenuStripDetailsListBox.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
