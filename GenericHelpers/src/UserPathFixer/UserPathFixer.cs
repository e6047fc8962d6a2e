/*
 * A modal dialog that proposes a replacement for a stored path. FixPath shows the old path,
 * rewrites a "Users\<two-word name>" segment to the current profile's folder when that folder
 * exists, then lets the user accept, pick another folder via ButtonSetPath_Click, or cancel. Each
 * path label's Tag holds the full path, while its Text holds a shortened copy for display. On OK
 * the ref argument receives labelNewPath.Tag and that directory (or its parent, for file paths) is
 * created.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GenericHelpers.Properties;

namespace GenericHelpers.UserPathFixer
{
    public class UserPathFixer : Form
    {
        /// <summary>
        /// One ToolTip instance serves every control, so label tooltips are replaced in place as
        /// paths change.
        /// </summary>
        private readonly ToolTip toolTip = new ToolTip();

        /// <summary>
        /// Set by FixPath before ShowDialog and read by ButtonSetPath_Click to decide whether the
        /// old file name is carried over.
        /// </summary>
        private bool pathHasFilename;

        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public UserPathFixer()
        {
            InitializeComponent();
            PrepareToolTips();
        }

        private void PrepareToolTips()
        {
            toolTip.AutomaticDelay = 300; //default: 500
            toolTip.AutoPopDelay = 15000; //default: 5000
            toolTip.ReshowDelay = 1000;   //default: 100

            toolTip.SetToolTip(buttonSetPath, Resources.UserPathFixer_Set_new_path);
            toolTip.SetToolTip(buttonAccept, Resources.UserPathFixer_Accept_suggested_path);
            toolTip.SetToolTip(buttonCancel, Resources.UserPathFixer_Do_not_make_any_changes__the_path_still_has_to_be_changed);
        }

        private void ButtonSetPath_Click(object sender, EventArgs e)
        {
            // The browser starts at the old path only when that directory still exists.
            if (!string.IsNullOrEmpty(labelCurrentPath.Tag?.ToString()) &&
                new DirectoryInfo(labelCurrentPath.Tag.ToString()).Exists)
                folderBrowserDialog.SelectedPath = labelCurrentPath.Tag.ToString();

            if (folderBrowserDialog.ShowDialog() != DialogResult.OK) return;
            // With a filename, C:\Users\A B\f.txt plus a chosen D:\x gives a Tag of D:\x\f.txt,
            // while the Text and tooltip show only D:\x.
            labelNewPath.Tag = pathHasFilename
                ? System.IO.Path.Combine(folderBrowserDialog.SelectedPath,
                    System.IO.Path.GetFileName((string) labelCurrentPath.Tag))
                : folderBrowserDialog.SelectedPath;
            labelNewPath.Text = StringUtils.ShortenPathname(folderBrowserDialog.SelectedPath,
                labelNewPath.Width, labelNewPath.Font);

            toolTip.SetToolTip(labelNewPath, folderBrowserDialog.SelectedPath);
        }

        private void ButtonAccept_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal dialog and makes ShowDialog in FixPath return
            // OK.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Returns false on Cancel and leaves labelTag unchanged; otherwise it overwrites labelTag,
        /// even with null when labelNewPath.Tag holds no string.
        /// </summary>
        public bool FixPath(ref string labelTag, bool withFilename = false)
        {
            var pathMustBeSet = false;
            pathHasFilename = withFilename;

            labelCurrentPath.Tag = labelTag;
            labelCurrentPath.Text = StringUtils.ShortenPathname(labelTag,
                labelNewPath.Width, labelNewPath.Font);

            toolTip.SetToolTip(labelCurrentPath, labelTag);

            var oldPath = ((string) labelCurrentPath.Tag);
            // For example, C:\Users\Ann Lee\Docs splits into C:, Users, Ann Lee and Docs, and "Ann
            // Lee" splits on the space into two parts, so it matches.
            var tempPath = oldPath.Split(System.IO.Path.DirectorySeparatorChar);

            if (tempPath.Length >= 3 &&
                tempPath[1].ToUpper().Equals("USERS") &&
                tempPath[2].Split(' ').Length == 2)
            {
                // The user segment is swapped only if the current profile path has the same shape;
                // otherwise the old name stays.
                var currentUser = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)
                    .Split(System.IO.Path.DirectorySeparatorChar);
                if (currentUser.Length >= 3 &&
                    currentUser[1].ToUpper().Equals("USERS") &&
                    currentUser[2].Split(' ').Length == 2)
                    tempPath[2] = currentUser[2];

                if (!Directory.Exists(System.IO.Path.Combine(tempPath[0] + System.IO.Path.DirectorySeparatorChar, tempPath[1], tempPath[2])))
                    pathMustBeSet = true;
                else
                {
                    char sep = System.IO.Path.DirectorySeparatorChar;
                    var newPath = string.Join(sep.ToString(), tempPath);

                    labelNewPath.Tag = newPath;
                    labelNewPath.Text = StringUtils.ShortenPathname(newPath,
                        labelNewPath.Width, labelNewPath.Font);
                    
                    toolTip.SetToolTip(labelNewPath, newPath);
                }
            }

            // Only the Text changes here, and the Tag keeps whatever it held before.
            if (pathMustBeSet)
                labelNewPath.Text = Resources.UserPathFixer_Couldn_t_determine_the_new_path_automatically_;

            if (ShowDialog() == DialogResult.Cancel)
                return false;

            var newLabelTag = labelNewPath.Tag as string;
            labelTag = newLabelTag;

            // The last segment (the file name) is dropped, so the directory created below is the
            // file's folder.
            if (withFilename && newLabelTag != null)
            {
                var temp = newLabelTag.Split(System.IO.Path.DirectorySeparatorChar);
                Array.Resize(ref temp, temp.Length - 1);
                char sep = System.IO.Path.DirectorySeparatorChar;
                newLabelTag = String.Join(sep.ToString(), temp);
            }

            // Creates the accepted directory if it does not exist.
            if (newLabelTag != null && !Directory.Exists(newLabelTag))
                Directory.CreateDirectory(newLabelTag);

            return true;
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserPathFixer));
            label1 = new Label();
            label2 = new Label();
            buttonSetPath = new Button();
            buttonAccept = new Button();
            buttonCancel = new Button();
            labelCurrentPath = new Label();
            labelNewPath = new Label();
            folderBrowserDialog = new FolderBrowserDialog();
            SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // buttonSetPath
            // 
            resources.ApplyResources(buttonSetPath, "buttonSetPath");
            buttonSetPath.Name = "buttonSetPath";
            buttonSetPath.UseVisualStyleBackColor = true;
            buttonSetPath.Click += ButtonSetPath_Click;
            // 
            // buttonAccept
            // 
            resources.ApplyResources(buttonAccept, "buttonAccept");
            buttonAccept.Name = "buttonAccept";
            buttonAccept.UseVisualStyleBackColor = true;
            buttonAccept.Click += ButtonAccept_Click;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Name = "buttonCancel";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // labelCurrentPath
            // 
            resources.ApplyResources(labelCurrentPath, "labelCurrentPath");
            labelCurrentPath.BorderStyle = BorderStyle.FixedSingle;
            labelCurrentPath.Name = "labelCurrentPath";
            // 
            // labelNewPath
            // 
            resources.ApplyResources(labelNewPath, "labelNewPath");
            labelNewPath.BorderStyle = BorderStyle.FixedSingle;
            labelNewPath.Name = "labelNewPath";
            // 
            // folderBrowserDialog
            // 
            resources.ApplyResources(folderBrowserDialog, "folderBrowserDialog");
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            Controls.Add(labelNewPath);
            Controls.Add(labelCurrentPath);
            Controls.Add(buttonAccept);
            Controls.Add(buttonCancel);
            Controls.Add(buttonSetPath);
            Controls.Add(label2);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "UserPathFixer";
            ResumeLayout(false);
            PerformLayout();

        }

        /// <summary>
        /// Designer-created controls; the two path labels carry full paths in Tag.
        /// </summary>
        private Label label1;
        private Label label2;
        private Button buttonSetPath;
        private Button buttonAccept;
        private Button buttonCancel;
        private Label labelCurrentPath;
        private Label labelNewPath;
        private FolderBrowserDialog folderBrowserDialog;

        #endregion
    }
}
