/*
 * Binds a project's first two document groups and its evaluation list to three list boxes, keeps
 * the title, button states and tooltips in step with them, and turns user actions into public
 * events. The control does not change the lists itself: add, remove, copy, info and analyse
 * actions raise events that carry the target list and the current selection, and a host subscribed
 * to those events does the work. Changes coming back from the data arrive through PropertyChanged
 * handlers, which marshal to the control's thread with Invoke and refresh the bound list box's
 * CurrencyManager. Each successful refresh starts a one-second timer whose tick runs UpdateStatus
 * once and then stops. Setting Project moves every subscription from the old project to the new
 * one.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DalreVia.Documents;
using DalreVia.Projects;

namespace DalreVia.Gui {
  partial class ProjectControl : UserControl {
    /// <summary>
    /// Backing field for Project. The PropertyChanged subscriptions on its document groups, its
    /// evaluation list and the project itself are tied to whichever instance is stored here.
    /// </summary>
    private Project project;
    /// <summary>
    /// Hash of the last pg1 document whose tooltip was set. SetToolTip then runs only when the
    /// pointer moves to a document with a different hash.
    /// </summary>
    private string lastToolTipDocumentGroup1;
    private string lastToolTipDocumentGroup2;
    /// <summary>
    /// Same role for the evaluation list, but it is keyed by evaluation title rather than by hash.
    /// </summary>
    private string lastToolTipEvaluationGroup;
    private bool showToolTips;
    /// <summary>
    /// Created on the first successful RefreshListBox and reused afterwards. Each tick stops it, so
    /// it fires once per Start.
    /// </summary>
    private Timer updateTimer;

    /// <summary>
    /// UpdateStatus first runs with no project and with tooltips still off, so it shows the
    /// no-project title. The ShowToolTips setter then runs UpdateStatus a second time.
    /// </summary>
    public ProjectControl() {
      InitializeComponent();
      UpdateStatus();
      ShowToolTips = true;
    }

    /// <summary>
    /// Setting this re-runs UpdateStatus so the tooltips are set or cleared right away. With no
    /// project loaded, that branch is skipped and the existing tooltips stay as they are.
    /// </summary>
    public bool ShowToolTips {
      set {
        showToolTips = value;
        UpdateStatus();
      }

      get => showToolTips;
    }

    /// <summary>
    /// Assigning the same instance returns early, so no handler is ever subscribed twice. Otherwise
    /// the old project's handlers are removed before the field changes.
    /// </summary>
    public Project Project {
      get => project;
      set {
        if (project == value) {
          return;
        }
        if (project != null) {
          foreach (var documentList in project.DocumentGroups) {
            documentList.PropertyChanged -= Documents_Changed;
          }
          project.Evaluations.PropertyChanged -= Evaluations_Changed;
          project.PropertyChanged -= Project_PropertyChanged;
        }
        project = value;
        // A null project unbinds all three list boxes and shows the title and buttons without a
        // project.
        if (project == null) {
          pg1ListBox.DataSource = null;
          pg2ListBox.DataSource = null;
          evaluatorsListBox.DataSource = null;
          UpdateStatus();
          return;
        }
        pg1ListBox.DisplayMember = "Title";
        // Indexes 0 and 1 are read, so a project must have at least two document groups. Group 0
        // is the left list and group 1 is the right list.
        pg1ListBox.DataSource = project.DocumentGroups[0];
        pg2ListBox.DisplayMember = "Title";
        pg2ListBox.DataSource = project.DocumentGroups[1];

        // Every group is subscribed, but Documents_Changed reacts only to the two lists bound to
        // the boxes.
        foreach (var documentList in project.DocumentGroups) {
          documentList.PropertyChanged += Documents_Changed;
        }
        evaluatorsListBox.DataSource = project.Evaluations;
        evaluatorsListBox.DisplayMember = "Title";
        // No direct UpdateStatus call in this branch. The button states for the new project come
        // from the timer tick started by this refresh, unless a project or evaluation change fires
        // first.
        RefreshListBox(evaluatorsListBox);
        project.Evaluations.PropertyChanged += Evaluations_Changed;
        project.PropertyChanged += Project_PropertyChanged;
      }
    }

    /// <summary>
    /// Any project property change, such as its title, re-runs the whole status update.
    /// UpdateStatus moves itself onto the control's thread when needed.
    /// </summary>
    private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e) {
      UpdateStatus();
    }

    /// <summary>
    /// Invoke runs the refresh on the control's thread whichever thread raised the event. The
    /// status is then updated at once, while document changes only reach the status through the
    /// timer.
    /// </summary>
    private void Evaluations_Changed(object sender, PropertyChangedEventArgs e) {
      Invoke(new MethodInvoker<ListBox>(RefreshListBox), evaluatorsListBox);
      UpdateStatus();
    }

    /// <summary>
    /// Looks up the CurrencyManager for the box's data source in its BindingContext and refreshes
    /// it, so the box rereads the list's items. If the refresh throws, the method returns before
    /// the timer is started, and no status update follows from this call.
    /// </summary>
    private void RefreshListBox(ListBox listBox) {
      var currencyManager = (CurrencyManager)listBox.BindingContext[listBox.DataSource];
      try {
        currencyManager.Refresh();
      }
      catch (Exception) {
        // Simply ignore this
        return;
      }
      // The first call creates a 1000 ms timer. Later calls enable it again after a tick has
      // stopped it.
      if (updateTimer == null) {
        updateTimer = new Timer {
          Interval = 1000
        };
        updateTimer.Tick += UpdateTimerTick;
        updateTimer.Start();
        return;
      }
      updateTimer.Start();
    }

    /// <summary>
    /// Runs one status update about a second after a refresh and then stops the timer until the
    /// next refresh starts it.
    /// </summary>
    private void UpdateTimerTick(object sender, EventArgs e) {
      lock (e) {
        UpdateStatus();
        updateTimer.Stop();
      }
    }

    /// <summary>
    /// The sender is compared by reference with the two bound lists. Changes in groups beyond the
    /// first two are ignored here.
    /// </summary>
    private void Documents_Changed(object sender, PropertyChangedEventArgs e) {
      if (sender == pg1ListBox.DataSource) {
        Invoke(new MethodInvoker<ListBox>(RefreshListBox), pg1ListBox);
      }
      else if (sender == pg2ListBox.DataSource) {
        Invoke(new MethodInvoker<ListBox>(RefreshListBox), pg2ListBox);
      }
    }

    /// <summary>
    /// Calls from another thread re-enter through Invoke and return, so every control below is
    /// touched only on the control's thread.
    /// </summary>
    private void UpdateStatus() {
      if (InvokeRequired) {
        Invoke(new MethodInvoker(UpdateStatus));
        return;
      }
      // The add buttons stay enabled even without a project. Their click handlers return early
      // when no project or data source is present.
      pg1AddButton.Enabled = true;
      pg2AddButton.Enabled = true;
      evaluatorsAddButton.Enabled = true;
      pg1DeleteButton.Enabled = pg1ListBox.DataSource != null && pg1ListBox.SelectedItems.Count > 0;
      pg2DeleteButton.Enabled = pg2ListBox.DataSource != null && pg2ListBox.SelectedItems.Count > 0;
      // Info, copy and delete need a selected evaluation. Analyse needs at least one evaluation in
      // the list, so an empty evaluation list keeps it disabled.
      evaluatorsInfoButton.Enabled = evaluatorsListBox.DataSource != null && evaluatorsListBox.SelectedIndex >= 0;
      evaluatorsCopyButton.Enabled = evaluatorsListBox.DataSource != null && evaluatorsListBox.SelectedIndex >= 0;
      evaluatorsDeleteButton.Enabled = evaluatorsListBox.DataSource != null && evaluatorsListBox.SelectedIndex >= 0;
      // Casts the data source to IList to count its items, so any evaluation source bound here
      // must implement IList.
      analyseButton.Enabled = evaluatorsListBox.DataSource != null &&
                              ((IList)evaluatorsListBox.DataSource).Count > 0;
      if (Project != null) {
        titleLabel.Text = Project.Title;
        // The group labels show the item counts. For example, with 3 documents on the left and 0
        // on the right, label1 gets the count format filled with 3 and label2 gets it filled with
        // 0.
        if (ShowToolTips) {
          toolTipProjectControl.SetToolTip(label1, string.Format(
            Properties.Resources.ProjectControl_Number_of_documents___0_, pg1ListBox.Items.Count));
          toolTipProjectControl.SetToolTip(label2, string.Format(
            Properties.Resources.ProjectControl_Number_of_documents___0_, pg2ListBox.Items.Count));
          toolTipProjectControl.SetToolTip(pg1AddButton,
            Properties.Resources.ProjectControl_CTRL___click____Add_an_entire_folder___);
          toolTipProjectControl.SetToolTip(pg2AddButton,
            Properties.Resources.ProjectControl_CTRL___click____Add_an_entire_folder___);
          toolTipProjectControl.SetToolTip(pgCopyLeftToRightButton,
            Properties.Resources.ProjectControl_Copy_selected_documents_from_left_to_right);
          toolTipProjectControl.SetToolTip(pgCopyRightToLeftButton,
            Properties.Resources.ProjectControl_Copy_selected_documents_from_right_to_left);
        }
        else {
          toolTipProjectControl.RemoveAll();
        }
      }
      else {
        titleLabel.Text = Properties.Resources.ProjectControl_No_project_loaded;
      }
    }

    /// <summary>
    /// IndexFromPoint gives -1 when the pointer is over no item, and the range check skips that
    /// case. Two documents with the same hash share the tooltip of whichever one was set first.
    /// </summary>
    private void Pg1ListBoxMouseMove(object sender, MouseEventArgs e) {
      if (ShowToolTips) {
        var index = pg1ListBox.IndexFromPoint(e.Location);
        if (index >= 0 && index < pg1ListBox.Items.Count) {
          var offlineDocument = (OfflineDocument)pg1ListBox.Items[index];
          if (offlineDocument.Hash != lastToolTipDocumentGroup1) {
            lastToolTipDocumentGroup1 = offlineDocument.Hash;
            toolTipProjectControl.SetToolTip(pg1ListBox, GetToolTip(offlineDocument));
          }
        }
      }
      else {
        // RemoveAll clears every tooltip on this ToolTip component, including those on the labels
        // and buttons, not only this list box.
        toolTipProjectControl.RemoveAll();
      }
    }

    private void Pg2ListBoxMouseMove(object sender, MouseEventArgs e) {
      if (ShowToolTips) {
        var index = pg2ListBox.IndexFromPoint(e.Location);
        if ((index >= 0) && (index < pg2ListBox.Items.Count)) {
          var offlineDocument = (OfflineDocument)pg2ListBox.Items[index];
          if (offlineDocument.Hash != lastToolTipDocumentGroup2) {
            lastToolTipDocumentGroup2 = offlineDocument.Hash;
            toolTipProjectControl.SetToolTip(pg2ListBox, GetToolTip(offlineDocument));
          }
        }
      }
      else {
        toolTipProjectControl.RemoveAll();
      }
    }

    /// <summary>
    /// Keyed by title, so moving between evaluations with equal titles leaves the first one's
    /// tooltip in place.
    /// </summary>
    private void evaluatorsListBoxMouseMove(object sender, MouseEventArgs e) {
      if (ShowToolTips) {
        var index = evaluatorsListBox.IndexFromPoint(e.Location);
        if ((index >= 0) && (index < evaluatorsListBox.Items.Count)) {
          var evaluatorGroup = (Evaluation)evaluatorsListBox.Items[index];
          if (evaluatorGroup.Title != lastToolTipEvaluationGroup) {
            lastToolTipEvaluationGroup = evaluatorGroup.Title;
            toolTipProjectControl.SetToolTip(evaluatorsListBox, GetToolTip(evaluatorGroup));
          }
        }
      }
      else {
        toolTipProjectControl.RemoveAll();
      }
    }

    /// <summary>
    /// The first line is the document title. Extra metadata lines are added only when the title
    /// starts, by ordinal comparison at position 0, with one of two fixed prefixes, and each key
    /// appears only if present. List values contribute their first element. The last line is the
    /// document ID with no trailing newline. For example, a title without either prefix gives
    /// "Title", a newline, then "DocID: id".
    /// </summary>
    private static string GetToolTip(OfflineDocument offlineDocument) {
      var sb = new StringBuilder();
      sb.Append(offlineDocument.Title + Environment.NewLine);
      if (offlineDocument.Title.IndexOf("USPTO-Dokument #", 0, StringComparison.Ordinal) == 0) {
        if (offlineDocument.Meta.Values.ContainsKey("Title")) {
          sb.Append("Titel: " + offlineDocument.Meta.Values["Title"] + Environment.NewLine);
        }
        if (offlineDocument.Meta.Values.ContainsKey("InventorShort")) {
          sb.Append("Inventor: " + offlineDocument.Meta.Values["InventorShort"] + Environment.NewLine);
        }
        if (offlineDocument.Meta.Values.ContainsKey("IssueDate")) {
          sb.Append("Issue Date: " + offlineDocument.Meta.Values["IssueDate"] + Environment.NewLine);
        }
        if (offlineDocument.Meta.Values.ContainsKey("PublicationDate")) {
          sb.Append("Publication Date: " + offlineDocument.Meta.Values["PublicationDate"] + Environment.NewLine);
        }
        if (offlineDocument.Meta.Values.ContainsKey("ApplDate")) {
          sb.Append("Application Date: " + offlineDocument.Meta.Values["ApplDate"] + Environment.NewLine);
        }
        if (offlineDocument.Meta.ListValues.ContainsKey("Assignee")) {
          sb.Append("Assignee: " + offlineDocument.Meta.ListValues["Assignee"].First() + Environment.NewLine);
        }
      }
      else if (offlineDocument.Title.IndexOf("LexisNexis [TP]", 0, StringComparison.Ordinal) == 0) {
        if (offlineDocument.Meta.Values.ContainsKey("Title")) {
          sb.Append("Titel: " + offlineDocument.Meta.Values["Title"] + Environment.NewLine);
        }
        if (offlineDocument.Meta.ListValues.ContainsKey("Inventors")) {
          sb.Append("Inventor: " + offlineDocument.Meta.ListValues["Inventors"].First() + Environment.NewLine);
        }
        if (offlineDocument.Meta.Values.ContainsKey("PublicationDate")) {
          sb.Append("Publication Date: " + offlineDocument.Meta.Values["PublicationDate"] + Environment.NewLine);
        }
        if (offlineDocument.Meta.Values.ContainsKey("ApplDate")) {
          sb.Append("Application Date: " + offlineDocument.Meta.Values["ApplDate"] + Environment.NewLine);
        }
        if (offlineDocument.Meta.ListValues.ContainsKey("Assignee")) {
          sb.Append("Assignee: " + offlineDocument.Meta.ListValues["Assignee"].First() + Environment.NewLine);
        }
      }
      sb.Append("DocID: " + offlineDocument.DocumentId);
      return sb.ToString();
    }

    /// <summary>
    /// The title comes first, followed by the evaluator parameters' title when parameters exist.
    /// Both lines end with a newline.
    /// </summary>
    private static string GetToolTip(Evaluation evaluation) {
      var sb = new StringBuilder();
      sb.Append(evaluation.Title + Environment.NewLine);
      if (evaluation.EvaluatorStorage.EvaluatorParameters != null) {
        sb.Append(evaluation.EvaluatorStorage.EvaluatorParameters.Title + Environment.NewLine);
      }
      return sb.ToString();
    }

    /// <summary>
    /// The sender selects the group, and any other sender is ignored. The event carries only the
    /// target list with FileList left null, so the subscriber decides which files to add.
    /// </summary>
    private void AddDocumentButton_Click(object sender, EventArgs e) {
      ListBox listBox;
      if (sender == pg1AddButton) {
        listBox = pg1ListBox;
      }
      else if (sender == pg2AddButton) {
        listBox = pg2ListBox;
      }
      else {
        return;
      }
      if ((Project == null) || (listBox.DataSource == null)) {
        return;
      }
      DocumentAdd?.Invoke(this, new DocumentAddEventArgs((GroupDocumentList)listBox.DataSource));
    }

    /// <summary>
    /// Passes the list box's SelectedItems collection itself, not a copy. Nothing here checks the
    /// selection; the button is disabled when nothing is selected.
    /// </summary>
    private void DeleteDocumentButton_Click(object sender, EventArgs e) {
      ListBox listBox;
      if (sender == pg1DeleteButton) {
        listBox = pg1ListBox;
      }
      else if (sender == pg2DeleteButton) {
        listBox = pg2ListBox;
      }
      else {
        return;
      }
      if ((Project == null) || (listBox.DataSource == null)) {
        return;
      }
      DocumentRemove?.Invoke(this,
        new DocumentRemoveEventArgs((GroupDocumentList)listBox.DataSource, listBox.SelectedItems));
    }

    /// <summary>
    /// Keyboard counterpart of DeleteDocumentButton_Click, keyed by the list box rather than the
    /// button. It raises the same event, even when the selection is empty.
    /// </summary>
    private void DeleteDocuments(object sender, EventArgs e) {
      ListBox listBox;
      if (sender == pg1ListBox) {
        listBox = pg1ListBox;
      }
      else if (sender == pg2ListBox) {
        listBox = pg2ListBox;
      }
      else {
        return;
      }
      if ((Project == null) || (listBox.DataSource == null)) {
        return;
      }
      DocumentRemove?.Invoke(this,
        new DocumentRemoveEventArgs((GroupDocumentList)listBox.DataSource, listBox.SelectedItems));
    }

    /// <summary>
    /// Keeps only this delete button in step, without running the full UpdateStatus.
    /// </summary>
    private void Pg1ListBox_SelectedIndexChanged(object sender, EventArgs e) {
      pg1DeleteButton.Enabled = pg1ListBox.DataSource != null && pg1ListBox.SelectedItems.Count > 0;
    }

    private void Pg2ListBox_SelectedIndexChanged(object sender, EventArgs e) {
      pg2DeleteButton.Enabled = pg2ListBox.DataSource != null && pg2ListBox.SelectedItems.Count > 0;
    }

    private void AddEvaluationButton_Click(object sender, EventArgs e) {
      var listBox = evaluatorsListBox;
      if ((Project == null) || (listBox.DataSource == null)) {
        return;
      }
      EvaluationAdd?.Invoke(this, new EvaluationAddEventArgs((EvaluationList)listBox.DataSource));
    }

    /// <summary>
    /// Does not check the selection, so reaching this through Ctrl+K with nothing selected raises
    /// the event with a null evaluation.
    /// </summary>
    private void CopyEvaluationButtonClick(object sender, EventArgs e) {
      var listBox = evaluatorsListBox;
      if ((Project == null) || (listBox.DataSource == null)) {
        return;
      }
      EvaluationCopy?.Invoke(this,
        new EvaluationCopyEventArgs((EvaluationList)listBox.DataSource, (Evaluation)listBox.SelectedItem));
    }

    /// <summary>
    /// Unlike copy, remove and info both require a selected evaluation before raising their events.
    /// </summary>
    private void DeleteEvaluationButton_Click(object sender, EventArgs e) {
      var listBox = evaluatorsListBox;
      if ((Project == null) || (listBox.DataSource == null) || (listBox.SelectedIndex < 0)) {
        return;
      }
      EvaluationRemove?.Invoke(this,
        new EvaluationRemoveEventArgs((EvaluationList)listBox.DataSource, (Evaluation)listBox.SelectedItem));
    }

    private void EvaluatorsListBox_SelectedIndexChanged(object sender, EventArgs e) {
      evaluatorsInfoButton.Enabled = evaluatorsListBox.DataSource != null && evaluatorsListBox.SelectedIndex >= 0;
      evaluatorsDeleteButton.Enabled = evaluatorsListBox.DataSource != null && evaluatorsListBox.SelectedIndex >= 0;
      evaluatorsCopyButton.Enabled = evaluatorsListBox.DataSource != null && evaluatorsListBox.SelectedIndex >= 0;
    }

    /// <summary>
    /// Also wired to double-click on the evaluation list and called on Enter from
    /// EvaluatorsListBoxKeyDown.
    /// </summary>
    private void EvaluatorsInfoButton_Click(object sender, EventArgs e) {
      var listBox = evaluatorsListBox;
      if ((Project == null) || (listBox.DataSource == null) || (listBox.SelectedIndex < 0)) {
        return;
      }
      EvaluationProperties?.Invoke(this,
        new EvaluationPropertiesEventArgs((EvaluationList)listBox.DataSource, (Evaluation)listBox.SelectedItem));
    }

    /// <summary>
    /// Raised without checking the project or the evaluations. The button's enabled state from
    /// UpdateStatus is the only gate.
    /// </summary>
    private void AnalyseButton_Click(object sender, EventArgs e) {
      AnalyseStart?.Invoke(this, new AnalyseStartEventArgs());
    }

    /// <summary>
    /// Ctrl+A selects every item one index at a time. Delete without Ctrl removes the selection,
    /// and Ctrl+M copies it to the other group. Each action hides the box while it runs and
    /// refocuses it afterwards.
    /// </summary>
    private void Pg1ListBoxKeyUp(object sender, KeyEventArgs e) {
      if ((e.KeyCode == Keys.A) && e.Control) {
        pg1ListBox.Visible = false;
        for (var i = 0; i < pg1ListBox.Items.Count; i++) {
          pg1ListBox.SetSelected(i, true);
        }
        pg1ListBox.Visible = true;
        pg1ListBox.Focus();
      }
      else if ((e.KeyCode == Keys.Delete) && !e.Control) {
        pg1ListBox.Visible = false;
        // The list box itself is passed as sender, which is the form DeleteDocuments and
        // CopyDocuments match on.
        DeleteDocuments(sender, e);
        pg1ListBox.Visible = true;
        pg1ListBox.Focus();
      }
      else if ((e.KeyCode == Keys.M) && e.Control) {
        pg1ListBox.Visible = false;
        CopyDocuments(sender, e);
        pg1ListBox.Visible = true;
        pg1ListBox.Focus();
      }
    }

    private void Pg2ListBoxKeyUp(object sender, KeyEventArgs e) {
      if ((e.KeyCode == Keys.A) && e.Control) {
        pg2ListBox.Visible = false;
        for (var i = 0; i < pg2ListBox.Items.Count; i++) {
          pg2ListBox.SetSelected(i, true);
        }
        pg2ListBox.Visible = true;
        pg2ListBox.Focus();
      }
      else if ((e.KeyCode == Keys.Delete) && !e.Control) {
        pg2ListBox.Visible = false;
        DeleteDocuments(sender, e);
        pg2ListBox.Visible = true;
        pg2ListBox.Focus();
      }
      else if ((e.KeyCode == Keys.M) && e.Control) {
        pg2ListBox.Visible = false;
        CopyDocuments(sender, e);
        pg2ListBox.Visible = true;
        pg2ListBox.Focus();
      }
    }

    /// <summary>
    /// The target is the other box's list. For the left-to-right button, the event carries group
    /// 1's list as DocumentList and pg1's selected items as Documents. Only the source data source
    /// is checked for null.
    /// </summary>
    private void PgCopyDocumentsButtonClick(object sender, EventArgs e) {
      ListBox listBoxFrom;
      ListBox listBoxTo;
      if (sender == pgCopyLeftToRightButton) {
        listBoxFrom = pg1ListBox;
        listBoxTo = pg2ListBox;
      }
      else if (sender == pgCopyRightToLeftButton) {
        listBoxFrom = pg2ListBox;
        listBoxTo = pg1ListBox;
      }
      else {
        return;
      }
      if ((Project == null) || (listBoxFrom.DataSource == null)) {
        return;
      }
      DocumentCopy?.Invoke(this,
        new DocumentCopyEventArgs((GroupDocumentList)listBoxTo.DataSource, listBoxFrom.SelectedItems));
    }

    /// <summary>
    /// Same mapping as PgCopyDocumentsButtonClick, keyed by list box for the Ctrl+M path.
    /// </summary>
    private void CopyDocuments(object sender, EventArgs e) {
      ListBox listBoxFrom;
      ListBox listBoxTo;
      if (sender == pg1ListBox) {
        listBoxFrom = pg1ListBox;
        listBoxTo = pg2ListBox;
      }
      else if (sender == pg2ListBox) {
        listBoxFrom = pg2ListBox;
        listBoxTo = pg1ListBox;
      }
      else {
        return;
      }
      if ((Project == null) || (listBoxFrom.DataSource == null)) {
        return;
      }
      DocumentCopy?.Invoke(this,
        new DocumentCopyEventArgs((GroupDocumentList)listBoxTo.DataSource, listBoxFrom.SelectedItems));
    }

    /// <summary>
    /// Enter opens the info action, keypad or main-row plus adds, Delete or either minus key
    /// removes, and Ctrl+K copies. The called handlers ignore their sender and always use the
    /// evaluation list.
    /// </summary>
    private void EvaluatorsListBoxKeyDown(object sender, KeyEventArgs e) {
      if (e.KeyCode == Keys.Return) {
        EvaluatorsInfoButton_Click(sender, e);
      }
      else if ((e.KeyCode == Keys.Add) || (e.KeyCode == Keys.Oemplus)) {
        AddEvaluationButton_Click(sender, e);
      }
      else if ((e.KeyCode == Keys.Delete) || (e.KeyCode == Keys.Subtract) || (e.KeyCode == Keys.OemMinus)) {
        DeleteEvaluationButton_Click(sender, e);
      }
      else if (e.Control && (e.KeyCode == Keys.K)) {
        CopyEvaluationButtonClick(sender, e);
      }
    }

    #region Events

    /// <summary>
    /// Each event is raised only when a subscriber is attached. DocumentAdd comes either from a
    /// button, without files, or from a file drop, with paths.
    /// </summary>
    public event EventHandler<DocumentAddEventArgs> DocumentAdd;
    public event EventHandler<DocumentRemoveEventArgs> DocumentRemove;
    public event EventHandler<DocumentCopyEventArgs> DocumentCopy;
    public event EventHandler<EvaluationAddEventArgs> EvaluationAdd;
    public event EventHandler<EvaluationCopyEventArgs> EvaluationCopy;
    public event EventHandler<EvaluationRemoveEventArgs> EvaluationRemove;
    public event EventHandler<EvaluationPropertiesEventArgs> EvaluationProperties;
    public event EventHandler<AnalyseStartEventArgs> AnalyseStart;

    #endregion

    /// <summary>
    /// Only file drops are accepted. Any other data gets DragDropEffects.None, and that blocks the
    /// drop.
    /// </summary>
    private void DocumentGroupListBoxDragEnter(object sender, DragEventArgs e) {
      e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.All : DragDropEffects.None;
    }

    private void DocumentGroup1ListBoxDragDrop(object sender, DragEventArgs e) {
      if (Project == null || pg1ListBox.DataSource == null) {
        return;
      }
      // Reads the dropped paths from the FileDrop format without conversion and passes them to the
      // subscriber along with group 0's list.
      var fileList = (string[])e.Data.GetData(DataFormats.FileDrop, false);
      DocumentAdd?.Invoke(this,
        new DocumentAddEventArgs((GroupDocumentList)pg1ListBox.DataSource, fileList));
    }

    private void DocumentGroup2ListBoxDragDrop(object sender, DragEventArgs e) {
      if (Project == null || pg2ListBox.DataSource == null) {
        return;
      }
      var fileList = (string[])e.Data.GetData(DataFormats.FileDrop, false);
      DocumentAdd?.Invoke(this,
        new DocumentAddEventArgs((GroupDocumentList)pg2ListBox.DataSource, fileList));
    }


    #region EventArgs

    /// <summary>
    /// FileList stays null when raised from an add button and holds the dropped paths when raised
    /// from a drop.
    /// </summary>
    public class DocumentAddEventArgs : EventArgs {
      public GroupDocumentList DocumentList;
      public string[] FileList;

      public DocumentAddEventArgs(GroupDocumentList documentList) {
        DocumentList = documentList;
      }

      public DocumentAddEventArgs(GroupDocumentList documentList, string[] fileList) {
        DocumentList = documentList;
        FileList = fileList;
      }
    }

    /// <summary>
    /// Documents is the list box's SelectedItems collection at the time of the event.
    /// </summary>
    public class DocumentRemoveEventArgs : EventArgs {
      public GroupDocumentList DocumentList;
      public IList Documents;

      public DocumentRemoveEventArgs(GroupDocumentList documentList, IList documents) {
        DocumentList = documentList;
        Documents = documents;
      }
    }

    /// <summary>
    /// DocumentList is the destination group, and Documents is the selection in the other box.
    /// </summary>
    public class DocumentCopyEventArgs : EventArgs {
      public GroupDocumentList DocumentList;
      public IList Documents;

      public DocumentCopyEventArgs(GroupDocumentList documentList, IList documents) {
        DocumentList = documentList;
        Documents = documents;
      }
    }

    public class EvaluationAddEventArgs : EventArgs {
      public EvaluationList EvaluationList;

      public EvaluationAddEventArgs(EvaluationList evaluationList) {
        EvaluationList = evaluationList;
      }
    }

    /// <summary>
    /// Evaluation can be null when copy is triggered by key with no selection.
    /// </summary>
    public class EvaluationCopyEventArgs : EventArgs {
      public EvaluationList EvaluationList;
      public Evaluation Evaluation;

      public EvaluationCopyEventArgs(EvaluationList evaluationList, Evaluation evaluation) {
        EvaluationList = evaluationList;
        Evaluation = evaluation;
      }
    }

    public class EvaluationPropertiesEventArgs : EventArgs {
      public Evaluation Evaluation;
      public EvaluationList EvaluationList;

      public EvaluationPropertiesEventArgs(EvaluationList evaluationList, Evaluation evaluation) {
        EvaluationList = evaluationList;
        Evaluation = evaluation;
      }
    }

    public class EvaluationRemoveEventArgs : EventArgs {
      public Evaluation Evaluation;
      public EvaluationList EvaluationList;

      public EvaluationRemoveEventArgs(EvaluationList evaluationList, Evaluation evaluation) {
        EvaluationList = evaluationList;
        Evaluation = evaluation;
      }
    }

    /// <summary>
    /// Carries no data. A subscriber reads whatever it needs from its own state.
    /// </summary>
    public class AnalyseStartEventArgs : EventArgs {
    }

    #endregion
  }
}
