/*
 * Dialog of check boxes for editing a FlexNGramsGlobalConfiguration. A caller assigns
 * FlexNGramGlobalConfig to load the boxes, shows the form, and reads the property back to get an
 * object built from the current box states; the OK and Cancel buttons set the DialogResult. Cache
 * compression is forced to false in both directions. The title-column box follows the dump box's
 * state through a CheckedChanged handler.
 */
using System;
using System.Windows.Forms;
using FlexNGrams.Properties;

namespace FlexNGrams;

public class FlexNGramsGlobalConfigurationForm : Form
{
  private System.ComponentModel.IContainer components;
  private Button buttonCancel;
  private Button buttonOK;
  private CheckBox checkBoxDisableCache;
  private CheckBox checkBoxDumpNGrams;
  private CheckBox checkBoxDumpNGramsWithDokumentTitle;
  private CheckBox checkBoxDisableFlexNGramCache;
  private CheckBox checkBoxCompressCache;
  private CheckBox checkBoxDumpNGramCorpus;
  private readonly string nl = Environment.NewLine;
  private readonly ToolTip myToolTip = new();

  public FlexNGramsGlobalConfigurationForm()
  {
    InitializeComponent();
    GlobalConfigurationError = false;
    // AutomaticDelay also resets the other tooltip delays, so it must come first; the next two
    // lines then override the pop and reshow times (15 s and 1 s).
    myToolTip.AutomaticDelay = 300;
    myToolTip.AutoPopDelay = 15000;
    myToolTip.ReshowDelay = 1000;
    myToolTip.SetToolTip(checkBoxDumpNGrams, Resources.Write_out_ALL_N_grams_for_a_document_as_a_csv_file__Each_line_contains_two_entries__1__N_gram_and_2__number_of_N_grams_);
    myToolTip.SetToolTip(checkBoxDumpNGramsWithDokumentTitle, Resources.FlexNGramsGlobalConfigurationForm_An_additional_column_with_the_document_title_is_written_);
    myToolTip.SetToolTip(checkBoxDisableCache, Resources.FlexNGramsGlobalConfigurationForm_A_cross_evaluation_cache_of_Flex_N_Grams_is_currently_not_supported_);
    myToolTip.SetToolTip(checkBoxDisableFlexNGramCache, Resources.FlexNGramsGlobalConfigurationForm_Cache_for_Flex_N_Grams__If_the_used_computer_has_enough_memory__the_cache_should_definitely_be_used__So__do_not__switch_off_the_cache_);
    myToolTip.SetToolTip(checkBoxDumpNGramCorpus, Resources.FlexNGramsGlobalConfigurationForm_Write_out_Ngram_Corpus);
  }

  /// <summary>
  /// Starts false in the constructor and nothing in this form sets it, so only outside code changes
  /// it.
  /// </summary>
  public bool GlobalConfigurationError { get; set; }

  public FlexNGramsGlobalConfiguration FlexNGramGlobalConfig
  {
    // Builds a new object on every read, so two reads give two separate instances.
    get => new()
    {
      DumpNGrams = checkBoxDumpNGrams.Checked,
      DumpNGramsAddDocumentTitleColumn = checkBoxDumpNGramsWithDokumentTitle.Checked,
      DumpNGramCorpus = checkBoxDumpNGramCorpus.Checked,
      DisableCache = checkBoxDisableCache.Checked,
      DisableFlexNGramObjectCache = checkBoxDisableFlexNGramCache.Checked,
      CompressCache = false
    };
    set
    {
      // A null value loads defaults: every box off except DisableCache, which matches the
      // designer's initial checked state.
      if (value != null)
      {
        // Changing this box raises CheckedChanged, which updates whether the title-column box is
        // enabled.
        checkBoxDumpNGrams.Checked = value.DumpNGrams;
        checkBoxDumpNGramsWithDokumentTitle.Checked = value.DumpNGramsAddDocumentTitleColumn;
        checkBoxDumpNGramCorpus.Checked = value.DumpNGramCorpus;
        checkBoxDisableCache.Checked = value.DisableCache;
        checkBoxDisableFlexNGramCache.Checked = value.DisableFlexNGramObjectCache;
        checkBoxCompressCache.Checked = false;
      }
      else
      {
        checkBoxDumpNGrams.Checked = false;
        checkBoxDumpNGramsWithDokumentTitle.Checked = false;
        checkBoxDumpNGramCorpus.Checked = false;
        checkBoxDisableCache.Checked = true;
        checkBoxDisableFlexNGramCache.Checked = false;
        checkBoxCompressCache.Checked = false;
      }
    }
  }

  /// <summary>
  /// Disabling the title box leaves its Checked value as it is, so the getter still returns that
  /// value.
  /// </summary>
  private void CheckBoxDumpNGramsCheckedChanged(object sender, EventArgs e)
  {
    checkBoxDumpNGramsWithDokumentTitle.Enabled = checkBoxDumpNGrams.Checked;
  }

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
  protected override void Dispose(bool disposing)
  {
    // InitializeComponent never creates the components container, so it can be null here.
    if (disposing && components != null)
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
    var resources = new System.ComponentModel.ComponentResourceManager(typeof(FlexNGramsGlobalConfigurationForm));
    this.buttonCancel = new System.Windows.Forms.Button();
    this.buttonOK = new System.Windows.Forms.Button();
    this.checkBoxDisableCache = new System.Windows.Forms.CheckBox();
    this.checkBoxDumpNGrams = new System.Windows.Forms.CheckBox();
    this.checkBoxDumpNGramsWithDokumentTitle = new System.Windows.Forms.CheckBox();
    this.checkBoxDisableFlexNGramCache = new System.Windows.Forms.CheckBox();
    this.checkBoxCompressCache = new System.Windows.Forms.CheckBox();
    this.checkBoxDumpNGramCorpus = new System.Windows.Forms.CheckBox();
    this.SuspendLayout();
    resources.ApplyResources(this.buttonCancel, "buttonCancel");
    this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    this.buttonCancel.Name = "buttonCancel";
    this.buttonCancel.UseVisualStyleBackColor = true;
    resources.ApplyResources(this.buttonOK, "buttonOK");
    this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
    this.buttonOK.Name = "buttonOK";
    this.buttonOK.UseVisualStyleBackColor = true;
    resources.ApplyResources(this.checkBoxDisableCache, "checkBoxDisableCache");
    this.checkBoxDisableCache.Checked = true;
    this.checkBoxDisableCache.CheckState = System.Windows.Forms.CheckState.Checked;
    this.checkBoxDisableCache.Name = "checkBoxDisableCache";
    this.checkBoxDisableCache.UseVisualStyleBackColor = true;
    resources.ApplyResources(this.checkBoxDumpNGrams, "checkBoxDumpNGrams");
    this.checkBoxDumpNGrams.Name = "checkBoxDumpNGrams";
    this.checkBoxDumpNGrams.UseVisualStyleBackColor = true;
    this.checkBoxDumpNGrams.CheckedChanged += new System.EventHandler(this.CheckBoxDumpNGramsCheckedChanged);
    resources.ApplyResources(this.checkBoxDumpNGramsWithDokumentTitle, "checkBoxDumpNGramsWithDokumentTitle");
    this.checkBoxDumpNGramsWithDokumentTitle.Name = "checkBoxDumpNGramsWithDokumentTitle";
    this.checkBoxDumpNGramsWithDokumentTitle.UseVisualStyleBackColor = true;
    resources.ApplyResources(this.checkBoxDisableFlexNGramCache, "checkBoxDisableFlexNGramCache");
    this.checkBoxDisableFlexNGramCache.Name = "checkBoxDisableFlexNGramCache";
    this.checkBoxDisableFlexNGramCache.UseVisualStyleBackColor = true;
    resources.ApplyResources(this.checkBoxCompressCache, "checkBoxCompressCache");
    this.checkBoxCompressCache.Name = "checkBoxCompressCache";
    this.checkBoxCompressCache.UseVisualStyleBackColor = true;
    resources.ApplyResources(this.checkBoxDumpNGramCorpus, "checkBoxDumpNGramCorpus");
    this.checkBoxDumpNGramCorpus.Name = "checkBoxDumpNGramCorpus";
    this.checkBoxDumpNGramCorpus.UseVisualStyleBackColor = true;
    this.AcceptButton = this.buttonOK;
    resources.ApplyResources(this, "$this");
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.CancelButton = this.buttonCancel;
    this.Controls.Add(this.checkBoxDumpNGramCorpus);
    this.Controls.Add(this.checkBoxCompressCache);
    this.Controls.Add(this.checkBoxDisableFlexNGramCache);
    this.Controls.Add(this.checkBoxDumpNGramsWithDokumentTitle);
    this.Controls.Add(this.checkBoxDumpNGrams);
    this.Controls.Add(this.checkBoxDisableCache);
    this.Controls.Add(this.buttonCancel);
    this.Controls.Add(this.buttonOK);
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
    this.Name = "FlexNGramsGlobalConfigurationForm";
    this.ResumeLayout(false);
    this.PerformLayout();
  }
  #endregion
}
