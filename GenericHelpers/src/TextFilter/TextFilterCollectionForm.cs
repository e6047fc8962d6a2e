/*
 * Lets a user manage an ordered list of TextFilterConfig objects. The list passed to the
 * constructor is kept by reference, and the add, remove, edit, reorder and toggle actions change
 * it at once, while the owner-drawn list box mirrors it item for item. The handlers assume the
 * list box index equals the list index, so each change updates both, or rebuilds the box from the
 * list through RefreshListBoxFilter and then restores the selection. Add and edit open a
 * TextFilterConfigForm dialog and change the list only when it returns OK. The OK and Cancel
 * buttons only set the form's DialogResult, and earlier changes to the list stay in place either
 * way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GenericHelpers.Properties;

namespace GenericHelpers.TextFilter
{
    public class TextFilterCollectionForm : Form
    {
        /// <summary>
        /// Shared with the caller by reference; every handler indexes it with
        /// listBoxFilter.SelectedIndex, so its order must match the list box items.
        /// </summary>
        private readonly List<TextFilterConfig> textFilterCollection;
        
        /// <summary>
        /// DrawItem is subscribed here, and the designer sets DrawMode to OwnerDrawFixed, so
        /// ListBoxFilter_DrawItem paints every row.
        /// </summary>
        public TextFilterCollectionForm(List<TextFilterConfig> textFilterCollection)
        {
            this.InitializeComponent();
            this.listBoxFilter.DrawItem += this.ListBoxFilter_DrawItem;

            this.textFilterCollection = textFilterCollection;
            // Clearing removes the three resource strings InitializeComponent adds; left in place
            // they would make DrawItem throw, since it accepts only TextFilterConfig items.
            this.listBoxFilter.Items.Clear();

            if (this.textFilterCollection.Count > 0)
            {
                foreach (TextFilterConfig item in this.textFilterCollection)
                {
                    this.listBoxFilter.Items.Add(item);
                }
            }


            // Nothing is selected yet, so every selection-dependent button starts disabled until
            // ListBoxFilter_SelectedIndexChanged enables them.
            this.buttonRemoveFilter.Enabled = false;
            this.buttonEditSelectedFilter.Enabled = false;
            this.buttonToggleIsActive.Enabled = false;
            this.buttonMoveFilterUp.Enabled = false;
            this.buttonMoveFilterDown.Enabled = false;

            this.PrepareToolTip();
        }

        /// <summary>
        /// Rebuilds the items from the collection in order; clearing drops the selection, so
        /// callers set SelectedIndex again afterwards.
        /// </summary>
        private void RefreshListBoxFilter()
        {
            this.listBoxFilter.BeginUpdate();
            this.listBoxFilter.Items.Clear();
            foreach (TextFilterConfig item in this.textFilterCollection)
            {
                this.listBoxFilter.Items.Add(item);
            }

            this.listBoxFilter.EndUpdate();
        }

        #region ToolTip

        /// <summary>
        /// toolTip holds fixed hints for the buttons; listBoxToolTip is rewritten on mouse move to
        /// describe the item under the cursor.
        /// </summary>
        private readonly ToolTip toolTip = new ToolTip();
        private readonly ToolTip listBoxToolTip = new ToolTip();

        private void PrepareToolTip()
        {
            // Setup Tooltip
            this.toolTip.AutomaticDelay = 300;
            // These lines must follow AutomaticDelay, because setting AutomaticDelay also
            // recomputes AutoPopDelay and ReshowDelay and would overwrite them.
            this.toolTip.AutoPopDelay = 15000;
            this.toolTip.ReshowDelay = 1000;

            // Set up the ToolTip text for the buttons.
            StringBuilder strB = new StringBuilder();
            // Each button hint is its resource text plus a newline; the builder is cleared after
            // each button so the texts do not pile up.
            strB.Append(Resources.TextFilterCollectionForm_Add_new_filter);
            strB.Append(Environment.NewLine);
            this.toolTip.SetToolTip(this.buttonAddFilter, strB.ToString());
            strB.Clear();
            strB.Append(Resources.TextFilterCollectionForm_Remove_selected_filter);
            strB.Append(Environment.NewLine);
            this.toolTip.SetToolTip(this.buttonRemoveFilter, strB.ToString());
            strB.Clear();
            strB.Append(Resources.TextFilterCollectionForm_Edit_selected_filter);
            strB.Append(Environment.NewLine);
            this.toolTip.SetToolTip(this.buttonEditSelectedFilter, strB.ToString());
            strB.Clear();
            strB.Append(Resources.TextFilterCollectionForm_Move_the_selected_filter_one_position_up);
            strB.Append(Environment.NewLine);
            this.toolTip.SetToolTip(this.buttonMoveFilterUp, strB.ToString());
            strB.Clear();
            strB.Append(Resources.TextFilterCollectionForm_Move_the_selected_filter_one_position_down);
            strB.Append(Environment.NewLine);
            this.toolTip.SetToolTip(this.buttonMoveFilterDown, strB.ToString());
            strB.Clear();
        }

        #endregion ToolTip

        #region Event Handling

        /// <summary>
        /// Enables the move buttons by position; with three items, index 0 enables only down, index
        /// 2 only up, and index 1 both. With a single item no branch runs, so the move buttons keep
        /// their earlier state.
        /// </summary>
        private void ListBoxFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listBoxFilter.SelectedIndex == -1)
            {
                this.buttonMoveFilterUp.Enabled = false;
                this.buttonMoveFilterDown.Enabled = false;
                this.buttonRemoveFilter.Enabled = false;
                this.buttonEditSelectedFilter.Enabled = false;
                return;
            }

            if (this.listBoxFilter.SelectedIndex == 0
                && this.listBoxFilter.Items.Count > 1)
            {
                this.buttonMoveFilterUp.Enabled = false;
                this.buttonMoveFilterDown.Enabled = true;
            }
            else if (this.listBoxFilter.SelectedIndex == this.listBoxFilter.Items.Count - 1
                     && this.listBoxFilter.Items.Count > 1)
            {
                this.buttonMoveFilterDown.Enabled = false;
                this.buttonMoveFilterUp.Enabled = true;
            }
            else if (this.listBoxFilter.Items.Count > 1)
            {
                this.buttonMoveFilterUp.Enabled = true;
                this.buttonMoveFilterDown.Enabled = true;
            }

            this.buttonRemoveFilter.Enabled = true;
            this.buttonEditSelectedFilter.Enabled = true;
            this.buttonToggleIsActive.Enabled = true;

            // The selection index is used directly on the collection, which holds because the box
            // and the list share the same order.
            if (this.textFilterCollection[this.listBoxFilter.SelectedIndex].IsActive)
            {
                this.buttonToggleIsActive.Text = Resources.Global_Disable;
            }
            else
            {
                this.buttonToggleIsActive.Text = Resources.Global_Enable;
            }
        }

        #endregion

        #region buttons

        /// <summary>
        /// Reorders the collection with Move and rebuilds the box from it; reselecting indx - 1
        /// raises SelectedIndexChanged, which sets the button states for the new position. Example:
        /// with four items, index 2 becomes 1.
        /// </summary>
        private void ButtonMoveFilterUp_Click(object sender, EventArgs e)
        {
            this.listBoxFilter.BeginUpdate();
            int indx = this.listBoxFilter.SelectedIndex;

            if (indx == -1)
            {
                return;
            }

            if (indx == 0)
            {
                return;
            }

            this.textFilterCollection.Move(indx, indx - 1);

            this.RefreshListBoxFilter();

            this.listBoxFilter.SelectedIndex = indx - 1;
            this.listBoxFilter.EndUpdate();
        }

        /// <summary>
        /// Mirror of the move up: the last index returns early, and otherwise the item is moved to
        /// indx + 1 and selected there.
        /// </summary>
        private void ButtonMoveFilterDown_Click(object sender, EventArgs e)
        {
            this.listBoxFilter.BeginUpdate();
            int indx = this.listBoxFilter.SelectedIndex;

            if (indx == -1)
            {
                return;
            }

            if (indx == this.listBoxFilter.Items.Count - 1)
            {
                return;
            }

            this.textFilterCollection.Move(indx, indx + 1);

            this.RefreshListBoxFilter();

            this.listBoxFilter.SelectedIndex = indx + 1;
            this.listBoxFilter.EndUpdate();
        }

        /// <summary>
        /// Double-click reuses the edit handler, which returns at once when nothing is selected.
        /// </summary>
        private void ListBoxFilter_DoubleClick(object sender, EventArgs e)
        {
            this.ButtonEditSelectedFilter_Click(sender, e);
        }

        /// <summary>
        /// The dialog gets the new object itself, so its edits land in newFilter. The filter starts
        /// active, with the placeholder name, an empty FilterList and ListType.na, and is appended
        /// and selected as the last item only on OK.
        /// </summary>
        private void ButtonAddFilter_Click(object sender, EventArgs e)
        {
            TextFilterConfig newFilter = new TextFilterConfig();
            newFilter.IsActive = true;
            newFilter.FilterName = Resources.Global__Filtername___please_change_;
            newFilter.FilterList = new List<string>();
            newFilter.ListType = TextFilterListEditor.ListType.na;
            TextFilterConfigForm frm = new TextFilterConfigForm { TextFilterConfig = newFilter };
            DialogResult result = frm.ShowDialog();

            if (result != DialogResult.OK)
            {
                return;
            }

            this.textFilterCollection.Add(newFilter);
            this.listBoxFilter.Items.Add(newFilter);
            this.listBoxFilter.SelectedIndex = this.listBoxFilter.Items.Count - 1;
        }

        /// <summary>
        /// Removes the same index from the collection and the box so the two stay aligned.
        /// </summary>
        private void ButtonRemoveFilter_Click(object sender, EventArgs e)
        {
            this.textFilterCollection.RemoveAt(this.listBoxFilter.SelectedIndex);
            this.listBoxFilter.Items.RemoveAt(this.listBoxFilter.SelectedIndex);
        }

        /// <summary>
        /// The dialog edits a copy made by the copy constructor, so the stored entry is untouched
        /// until OK.
        /// </summary>
        private void ButtonEditSelectedFilter_Click(object sender, EventArgs e)
        {
            int indx = this.listBoxFilter.SelectedIndex;

            if (indx == -1)
            {
                return;
            }

            TextFilterConfigForm frm = new TextFilterConfigForm();

            frm.TextFilterConfig = new TextFilterConfig(this.textFilterCollection[indx]);

            TextFilterConfig backupTFC = new TextFilterConfig(this.textFilterCollection[indx]);
            // The position comes from IndexOf on a fresh copy, so its value rests on how
            // TextFilterConfig defines equality.
            int indxToReplace = this.textFilterCollection.IndexOf(backupTFC);

            DialogResult result = frm.ShowDialog();

            if (result != DialogResult.OK)
            {
                // On cancel the dialog's object is reset to the backup copy; the collection itself
                // was never changed.
                frm.TextFilterConfig = new TextFilterConfig(backupTFC);
                return;
            }

            // The collection receives a further copy of the dialog's result, while the list box
            // below receives the dialog's own object; both go in at the same index.
            this.textFilterCollection.RemoveAt(indxToReplace);
            this.textFilterCollection.Insert(indxToReplace, new TextFilterConfig(frm.TextFilterConfig));

            this.listBoxFilter.Items.RemoveAt(this.listBoxFilter.SelectedIndex);
            this.listBoxFilter.Items.Insert(indx, frm.TextFilterConfig);
            this.listBoxFilter.SelectedIndex = indx;
        }

        /// <summary>
        /// Builds text such as "[ListType] name, 3 Element" with a resource suffix appended only
        /// when the count exceeds 1; with one element no suffix is added, and inactive filters get
        /// a leading resource marker.
        /// </summary>
        private void ListBoxFilter_MouseMove(object sender, MouseEventArgs e)
        {
            int indxUnderMouse = this.listBoxFilter.IndexFromPoint(e.Location);

            if (indxUnderMouse != -1 && indxUnderMouse < this.listBoxFilter.Items.Count)
            {
                StringBuilder strB = new StringBuilder();

                if (!this.textFilterCollection[indxUnderMouse].IsActive)
                {
                    strB.Append(Resources.TextFilterCollectionForm__INACTIVE_);
                }

                strB.Append("[");
                strB.Append(this.textFilterCollection[indxUnderMouse].ListType);
                strB.Append("] ");
                strB.Append(this.textFilterCollection[indxUnderMouse].FilterName);
                strB.Append(", ");
                int eleCount = this.textFilterCollection[indxUnderMouse].FilterList.Count;
                strB.Append(eleCount);
                strB.Append(" Element");

                strB.Append(eleCount > 1 ? Resources.TextFilterCollectionForm_s : string.Empty);

                // The tooltip is set only when its text changes, not on every mouse move over the
                // same item.
                if (this.listBoxToolTip.GetToolTip(this.listBoxFilter) != strB.ToString())
                {
                    this.listBoxToolTip.SetToolTip(this.listBoxFilter, strB.ToString());
                }
            }
            else
            {
                // Over empty space below the items, IndexFromPoint gives -1 and the tooltip is
                // cleared.
                this.listBoxToolTip.SetToolTip(this.listBoxFilter, string.Empty);
            }
        }

        /// <summary>
        /// Flips IsActive on the collection's object, then rebuilds the box from the collection so
        /// that every row is that object and repaints in its new colour, and reselects the same
        /// index.
        /// </summary>
        private void ButtonToggleIsActive_Click(object sender, EventArgs e)
        {
            this.listBoxFilter.BeginUpdate();
            int indx = this.listBoxFilter.SelectedIndex;

            if (indx == -1)
            {
                this.listBoxFilter.EndUpdate();
                return;
            }

            this.textFilterCollection[indx].IsActive = !this.textFilterCollection[indx].IsActive;

            // This label uses the TextFilterCollectionForm resources, whereas SelectedIndexChanged
            // uses the Global ones for the same button.
            this.buttonToggleIsActive.Text = this.textFilterCollection[indx].IsActive
                                                 ? Resources.TextFilterCollectionForm_Disable_Filter
                                                 : Resources.TextFilterCollectionForm_Enable_Filter;

            this.RefreshListBoxFilter();

            this.listBoxFilter.SelectedIndex = indx;
            this.listBoxFilter.EndUpdate();
        }

        #endregion

        #region Draw Listbox items

        //https://docs.microsoft.com/en-us/dotnet/api/system.windows.forms.listbox.drawmode?view=net-5.0

        // Draw items of oListBox:
        private void ListBoxFilter_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Background and focus are drawn first; Index is -1 when the box has no items, and
            // then nothing else is painted.
            e.DrawBackground();
            e.DrawFocusRectangle();
            if (e.Index == -1)
            {
                return;
            }

            // Get the items from the listbox:
            TextFilterConfig tfc = this.listBoxFilter.Items[e.Index] as TextFilterConfig;

            if (tfc != null)
            {
                string currentItem = tfc.ToString();
                // State table: active and unselected gives black on white, inactive and unselected
                // gives light gray text, active and selected gives a light green background, and
                // inactive and selected gives light coral.
                bool isSelected = ((e.State & DrawItemState.Selected) == DrawItemState.Selected);
                bool isActive = tfc.IsActive;

                // Define the background color for the items in Selected and Not Selected state:
                if (e.Index >= 0 && e.Index < this.listBoxFilter.Items.Count)
                {
                    Graphics g = e.Graphics;
                    SolidBrush foregroundBrush = new SolidBrush(Color.Black);
                    SolidBrush backgroundBrush = new SolidBrush(Color.White);

                    if (!isActive && !isSelected)
                    {
                        foregroundBrush = new SolidBrush(Color.LightGray);
                    }

                    if (isActive && isSelected)
                    {
                        backgroundBrush = new SolidBrush(Color.LightGreen);
                    }

                    if (!isActive && isSelected)
                    {
                        backgroundBrush = new SolidBrush(Color.LightCoral);
                    }


                    g.FillRectangle(backgroundBrush, e.Bounds);
                    // The text is tfc.ToString(), drawn at the top-left of the item rectangle with
                    // the event's font.
                    g.DrawString(currentItem, e.Font, foregroundBrush, this.listBoxFilter.GetItemRectangle(e.Index).Location);
                    backgroundBrush.Dispose();
                    foregroundBrush.Dispose();
                }
            }
            else
            {
                // Any item that is not a TextFilterConfig stops drawing with an exception.
                throw new ArgumentException(Resources.TextFilterCollectionForm_Element_in_list_is_not_of_type_TextFilterConfig_);
            }

            // Drawn again after the custom fill so the focus rectangle stays visible over the
            // painted background.
            e.DrawFocusRectangle();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Disposes the components container only on explicit disposal and only when it is not
        /// null, then hands off to Form.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TextFilterCollectionForm));
            this.label1 = new Label();
            this.listBoxFilter = new ListBox();
            this.buttonAddFilter = new Button();
            this.buttonRemoveFilter = new Button();
            this.buttonEditSelectedFilter = new Button();
            this.buttonMoveFilterUp = new Button();
            this.buttonMoveFilterDown = new Button();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.buttonToggleIsActive = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // listBoxFilter
            // 
            resources.ApplyResources(this.listBoxFilter, "listBoxFilter");
            this.listBoxFilter.DrawMode = DrawMode.OwnerDrawFixed;
            this.listBoxFilter.FormattingEnabled = true;
            this.listBoxFilter.Items.AddRange(new object[] {
            resources.GetString("listBoxFilter.Items"),
            resources.GetString("listBoxFilter.Items1"),
            resources.GetString("listBoxFilter.Items2")});
            this.listBoxFilter.Name = "listBoxFilter";
            this.listBoxFilter.SelectedIndexChanged += new System.EventHandler(this.ListBoxFilter_SelectedIndexChanged);
            this.listBoxFilter.DoubleClick += new System.EventHandler(this.ListBoxFilter_DoubleClick);
            this.listBoxFilter.MouseMove += new MouseEventHandler(this.ListBoxFilter_MouseMove);
            // 
            // buttonAddFilter
            // 
            resources.ApplyResources(this.buttonAddFilter, "buttonAddFilter");
            this.buttonAddFilter.Name = "buttonAddFilter";
            this.buttonAddFilter.UseVisualStyleBackColor = true;
            this.buttonAddFilter.Click += new System.EventHandler(this.ButtonAddFilter_Click);
            // 
            // buttonRemoveFilter
            // 
            resources.ApplyResources(this.buttonRemoveFilter, "buttonRemoveFilter");
            this.buttonRemoveFilter.Name = "buttonRemoveFilter";
            this.buttonRemoveFilter.UseVisualStyleBackColor = true;
            this.buttonRemoveFilter.Click += new System.EventHandler(this.ButtonRemoveFilter_Click);
            // 
            // buttonEditSelectedFilter
            // 
            resources.ApplyResources(this.buttonEditSelectedFilter, "buttonEditSelectedFilter");
            this.buttonEditSelectedFilter.Name = "buttonEditSelectedFilter";
            this.buttonEditSelectedFilter.UseVisualStyleBackColor = true;
            this.buttonEditSelectedFilter.Click += new System.EventHandler(this.ButtonEditSelectedFilter_Click);
            // 
            // buttonMoveFilterUp
            // 
            resources.ApplyResources(this.buttonMoveFilterUp, "buttonMoveFilterUp");
            this.buttonMoveFilterUp.Name = "buttonMoveFilterUp";
            this.buttonMoveFilterUp.UseVisualStyleBackColor = true;
            this.buttonMoveFilterUp.Click += new System.EventHandler(this.ButtonMoveFilterUp_Click);
            // 
            // buttonMoveFilterDown
            // 
            resources.ApplyResources(this.buttonMoveFilterDown, "buttonMoveFilterDown");
            this.buttonMoveFilterDown.Name = "buttonMoveFilterDown";
            this.buttonMoveFilterDown.UseVisualStyleBackColor = true;
            this.buttonMoveFilterDown.Click += new System.EventHandler(this.ButtonMoveFilterDown_Click);
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonToggleIsActive
            // 
            resources.ApplyResources(this.buttonToggleIsActive, "buttonToggleIsActive");
            this.buttonToggleIsActive.Name = "buttonToggleIsActive";
            this.buttonToggleIsActive.UseVisualStyleBackColor = true;
            this.buttonToggleIsActive.Click += new System.EventHandler(this.ButtonToggleIsActive_Click);
            // 
            // TextFilterCollectionForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.buttonToggleIsActive);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonMoveFilterDown);
            this.Controls.Add(this.buttonMoveFilterUp);
            this.Controls.Add(this.buttonEditSelectedFilter);
            this.Controls.Add(this.buttonRemoveFilter);
            this.Controls.Add(this.buttonAddFilter);
            this.Controls.Add(this.listBoxFilter);
            this.Controls.Add(this.label1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "TextFilterCollectionForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region New InitializeComponent

        private IContainer components;

        private Label label1;
        private ListBox listBoxFilter;
        private Button buttonAddFilter;
        private Button buttonRemoveFilter;
        private Button buttonEditSelectedFilter;
        private Button buttonMoveFilterUp;
        private Button buttonMoveFilterDown;
        /// <summary>
        /// Neither button has a click handler; their DialogResult values close the form when it is
        /// shown as a modal dialog.
        /// </summary>
        private Button buttonOk;
        private Button buttonCancel;
        private Button buttonToggleIsActive;

        #endregion
    }
}
