using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DalreVia.Plugins;
using DalreVia.Projects;
using DalreVia.Properties;

namespace DalreVia.Gui
{
  /// <summary>
  /// Properties of one evaluation: its title, its evaluator and the ordered list of its filters.
  /// Evaluator and filter changes go to the evaluation (and so to the project file) at once; the
  /// title is taken on OK.
  /// </summary>
  class EvaluationPropertiesForm : Form
  {
    readonly Evaluation evaluation;
    internal readonly TextBox titleTextBox = new TextBox();
    internal readonly ComboBox evaluatorComboBox = new ComboBox();
    readonly Button evaluatorConfigureButton = new Button();
    internal readonly ListBox filterListBox = new ListBox();
    internal readonly ComboBox filterComboBox = new ComboBox();
    readonly Button filterAddButton = new Button();
    readonly Button filterRemoveButton = new Button();
    readonly Button filterUpButton = new Button();
    readonly Button filterDownButton = new Button();
    readonly Button filterConfigureButton = new Button();
    internal readonly Button okButton = new Button();
    readonly Button cancelButton = new Button();
    bool loading;

    public EvaluationPropertiesForm(Evaluation evaluation)
    {
      this.evaluation = evaluation;
      InitializeComponent();

      // While loading is set, selecting the stored evaluator below does not reach the change
      // handler, which would otherwise replace the evaluator and clear its results.
      loading = true;
      titleTextBox.Text = evaluation.Title;
      evaluatorComboBox.DisplayMember = "Title";
      var current = evaluation.EvaluatorStorage.EvaluatorParameters;
      foreach (var evaluator in AvailableEvaluators.Instance)
      {
        evaluatorComboBox.Items.Add(evaluator);
        // The match is by TypeId because the stored parameters and the available evaluators are
        // different objects.
        if (current != null && evaluator.TypeId == current.TypeId)
          evaluatorComboBox.SelectedItem = evaluator;
      }
      // A module that is not installed still shows under its stored title.
      if (current != null && !current.IsAvailable)
      {
        // This entry is not an AvailableEvaluator, so choosing it again later leaves the stored
        // evaluator untouched.
        evaluatorComboBox.Items.Add(current);
        evaluatorComboBox.SelectedItem = current;
      }
      filterComboBox.DisplayMember = "Title";
      foreach (var filter in AvailableFilters.Instance)
        filterComboBox.Items.Add(filter);
      if (filterComboBox.Items.Count > 0)
        filterComboBox.SelectedIndex = 0;
      loading = false;
      RefreshFilters(null);
    }

    void InitializeComponent()
    {
      Text = string.Format(Resources.Evaluation_Evaluation_Session__X_, evaluation.Title);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(520, 380);

      AddLabel("Title:", 12, 15);
      titleTextBox.SetBounds(130, 12, 378, 23);

      AddLabel("Evaluation Module:", 12, 49);
      evaluatorComboBox.SetBounds(130, 46, 272, 23);
      evaluatorComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      evaluatorComboBox.SelectedIndexChanged += EvaluatorComboBox_SelectedIndexChanged;
      SetButton(evaluatorConfigureButton, "Configure...", 408, 45, EvaluatorConfigureButton_Click);

      AddLabel("Filter Modules:", 12, 84);
      filterListBox.SetBounds(130, 82, 272, 210);
      filterListBox.DisplayMember = "Title";
      filterListBox.SelectedIndexChanged += (sender, e) => UpdateButtons();
      filterListBox.DoubleClick += FilterConfigureButton_Click;
      SetButton(filterConfigureButton, "Configure...", 408, 81, FilterConfigureButton_Click);
      SetButton(filterUpButton, "Up", 408, 115, (sender, e) => MoveFilter(-1));
      SetButton(filterDownButton, "Down", 408, 149, (sender, e) => MoveFilter(1));
      SetButton(filterRemoveButton, "Remove", 408, 183, FilterRemoveButton_Click);

      filterComboBox.SetBounds(130, 300, 272, 23);
      filterComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      SetButton(filterAddButton, "Add", 408, 299, FilterAddButton_Click);

      SetButton(okButton, "OK", 327, 343, OkButton_Click);
      SetButton(cancelButton, "Cancel", 408, 343, null);
      cancelButton.DialogResult = DialogResult.Cancel;
      AcceptButton = okButton;
      CancelButton = cancelButton;
      Controls.AddRange(new Control[] { titleTextBox, evaluatorComboBox, filterListBox, filterComboBox });
    }

    void AddLabel(string text, int x, int y)
    {
      Controls.Add(new Label { Text = text, Location = new Point(x, y), AutoSize = true });
    }

    void SetButton(Button button, string text, int x, int y, EventHandler click)
    {
      button.Text = text;
      // Only the OK button, at x 327, is 75 wide, so it ends at 402 just left of Cancel at 408.
      // Every other button is 100 wide.
      button.SetBounds(x, y, x == 327 ? 75 : 100, 27);
      if (click != null)
        button.Click += click;
      Controls.Add(button);
    }

    /// <summary>
    /// The filters in their order; the given one stays selected.
    /// </summary>
    void RefreshFilters(FilterParameters selected)
    {
      filterListBox.BeginUpdate();
      filterListBox.Items.Clear();
      foreach (var filter in evaluation.Filters.OrderBy(f => f.FilterPosition))
        filterListBox.Items.Add(filter);
      filterListBox.SelectedItem = selected;
      filterListBox.EndUpdate();
      UpdateButtons();
    }

    void UpdateButtons()
    {
      var index = filterListBox.SelectedIndex;
      filterRemoveButton.Enabled = index >= 0;
      filterConfigureButton.Enabled = index >= 0;
      filterUpButton.Enabled = index > 0;
      filterDownButton.Enabled = index >= 0 && index < filterListBox.Items.Count - 1;
      filterAddButton.Enabled = filterComboBox.Items.Count > 0;
      var parameters = evaluation.EvaluatorStorage.EvaluatorParameters;
      evaluatorConfigureButton.Enabled = parameters != null && parameters.IsAvailable && parameters.Plugin.HasParameters;
    }

    /// <summary>
    /// Choosing another module replaces the evaluator, which clears the results.
    /// </summary>
    void EvaluatorComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (loading || !(evaluatorComboBox.SelectedItem is AvailableEvaluator selected))
        return;
      var current = evaluation.EvaluatorStorage.EvaluatorParameters;
      // Picking the type already in use keeps its configured parameters and results.
      if (current != null && current.TypeId == selected.TypeId)
        return;
      // New parameters start without settings. For a module with parameters, OK is refused until
      // they are set.
      evaluation.EvaluatorStorage.EvaluatorParameters = new EvaluatorParameters(new PluginParameters(selected));
      UpdateButtons();
    }

    void EvaluatorConfigureButton_Click(object sender, EventArgs e)
    {
      evaluation.EvaluatorStorage.EvaluatorParameters?.Configure(evaluation.Project);
    }

    void FilterAddButton_Click(object sender, EventArgs e)
    {
      if (!(filterComboBox.SelectedItem is AvailableFilter selected))
      {
        MessageBox.Show(this, Resources.PluginSelectionDialog_You_must_select_a_module_, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      var filter = new FilterParameters(new PluginParameters(selected))
      {
        FilterPosition = evaluation.Filters.Count == 0 ? 0 : evaluation.Filters.Max(f => f.FilterPosition) + 1
      };
      // A filter whose settings dialog does not succeed is dropped and never added.
      if (filter.Plugin.HasParameters && !filter.Configure(evaluation.Project))
      {
        MessageBox.Show(this, Resources.FilterPropertiesDialog_You_must_adjust_the_settings_of_this_Filter_Module_, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      evaluation.Filters.Add(filter);
      RefreshFilters(filter);
    }

    void FilterRemoveButton_Click(object sender, EventArgs e)
    {
      if (filterListBox.SelectedItem is FilterParameters filter)
      {
        // The gap this leaves in the positions does no harm, since the list is ordered by position
        // rather than indexed by it.
        evaluation.Filters.Remove(filter);
        RefreshFilters(null);
      }
    }

    /// <summary>
    /// Swaps the positions of the selected filter and its neighbour.
    /// </summary>
    void MoveFilter(int direction)
    {
      var index = filterListBox.SelectedIndex;
      if (index < 0 || index + direction < 0 || index + direction >= filterListBox.Items.Count)
        return;
      var filter = (FilterParameters)filterListBox.Items[index];
      var neighbour = (FilterParameters)filterListBox.Items[index + direction];
      // The positions are swapped, not the list entries, and the list order follows from them on
      // refresh. Positions 0 and 2 become 2 and 0.
      var position = filter.FilterPosition;
      filter.FilterPosition = neighbour.FilterPosition;
      neighbour.FilterPosition = position;
      RefreshFilters(filter);
    }

    void FilterConfigureButton_Click(object sender, EventArgs e)
    {
      if (filterListBox.SelectedItem is FilterParameters filter)
      {
        filter.Configure(evaluation.Project);
        RefreshFilters(filter);
      }
    }

    /// <summary>
    /// Refuses an evaluation without evaluator, or with one whose settings were never made.
    /// </summary>
    void OkButton_Click(object sender, EventArgs e)
    {
      var parameters = evaluation.EvaluatorStorage.EvaluatorParameters;
      if (parameters == null)
      {
        MessageBox.Show(this, Resources.EvaluationPropertiesDialog_You_must_select_an_Evaluation_Module_, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      // An evaluator that is not installed cannot be configured, so its settings are not demanded.
      if (parameters.IsAvailable && parameters.Plugin.HasParameters && string.IsNullOrEmpty(parameters.Parameters))
      {
        MessageBox.Show(this, Resources.EvaluationPropertiesDialog_You_must_adjust_the_settings_of_this_Evaluation_Module_, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      // Only the title waits for OK. Cancel keeps every evaluator and filter change already made.
      evaluation.Title = titleTextBox.Text;
      DialogResult = DialogResult.OK;
    }
  }
}
