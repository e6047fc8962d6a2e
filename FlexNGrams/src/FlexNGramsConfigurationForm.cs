/*
 * A dialog for editing the settings of an N-gram similarity evaluation. Its state lives in the
 * form's controls plus one list field, and the Configuration property moves it both ways: the
 * setter fills the controls from a FlexNGramsConfiguration, and the getter builds a new one from
 * them on each read. Event handlers keep the controls consistent while the user edits. They switch
 * the extra-value boxes for the chosen linkage type and similarity coefficient, refresh the
 * threshold group and the results hint, and hold minimum and maximum boxes in order. They also
 * keep the diagonal-only option apart from the threshold and percentile options. The form does not
 * block a bad configuration; the OK click records problems in ConfigurationError, which the caller
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GenericHelpers;
using GenericHelpers.SynonymFilter;
using GenericHelpers.TextFilter;
using FlexNGrams.Properties;

namespace FlexNGrams
{
    public partial class FlexNGramsConfigurationForm : Form
    {
        #region Variables and constructor

        /// <summary>
        /// One ToolTip serves every label and checkbox; the two combo boxes get their text from
        /// this same instance, rewritten by their change handlers.
        /// </summary>
        private readonly ToolTip toolTip = new ToolTip();
        private readonly ToolTip comboBoxLinkageTypeToolTip = new ToolTip();
        /// <summary>
        /// Set by the Configuration setter when the incoming configuration carries any synonym
        /// filter modality other than nA, and read once in the Load handler. Nothing shown here
        /// resets it to false.
        /// </summary>
        private bool oldProjectHasMySynonymFilterModality;
        /// <summary>
        /// Becomes true only as the last step of the constructor. Handlers raised while
        /// InitializeComponent and the DataSource assignments set control values check it so they
        /// can skip their cross-checks during construction.
        /// </summary>
        private readonly bool initDone;
        /// <summary>
        /// The filter list shown in listBoxNGramFilter. It is the same list object that arrived
        /// through Configuration, and the getter hands that same reference back out, so the filter
        /// editor works directly on the caller's list.
        /// </summary>
        private List<TextFilterConfig> textFilterConfigs;

        /// <summary>
        /// The DrawItem handler is hooked up here rather than in the designer code, because
        /// listBoxNGramFilter is owner-drawn and shows nothing without it.
        /// </summary>
        public FlexNGramsConfigurationForm()
        {
            InitializeComponent();
            listBoxNGramFilter.DrawItem += ListBoxNGramFilter_DrawItem;
            // Assigning null to Configuration takes the setter's default branch, so Reset returns
            // every control to the defaults listed there.
            buttonReset.Click += (sender, e) => Configuration = null;
            ConfigurationError = false;
            // The converted enum lists become the combo box data sources. The designer binds them
            // through the HumanReadableName and Value members, so SelectedValue yields the enum
            // value that the casts elsewhere expect.
            var linkageTypeList = EnumToHumanReadableConverter.Convert(typeof(FlexNGramsConfiguration.LinkageTypes));
            var similarityCoefficientList = EnumToHumanReadableConverter.Convert(typeof(FlexNGramsConfiguration.SimilarityCoefficients));

            // Assigning a DataSource can raise SelectedValueChanged. The linkage handler then
            // finds initDone still false and skips its threshold and hint refresh.
            comboBoxLinkageType.DataSource = linkageTypeList;
            comboBoxSimilarityCoefficient.DataSource = similarityCoefficientList;

            PrepareToolTips();
            initDone = true;
        }

        /// <summary>
        /// Sets the tooltip timing and gives each label or checkbox a localized explanation. The
        /// combo boxes are left out here; their change handlers set their tooltips.
        /// </summary>
        private void PrepareToolTips()
        {
            // The order matters. Setting AutomaticDelay also recalculates AutoPopDelay,
            // InitialDelay and ReshowDelay in WinForms, so the two explicit delays that follow
            // must come after it or they would be overwritten.
            toolTip.AutomaticDelay = 300;
            toolTip.AutoPopDelay = 15000;
            toolTip.ReshowDelay = 1000;

            // The tooltips sit on the labels, not on the NumericUpDown boxes next to them.
            toolTip.SetToolTip(labelMinWordLength, Resources.FlexNGramsConfigurationForm_Words_with_fewer_letters_are_not_considered_for_the_N_gram_generation_);
            toolTip.SetToolTip(labelNGramSize, Resources.FlexNGramsConfigurationForm_Sets_the_N_gram_size_);
            toolTip.SetToolTip(labelWindowSize, Resources.FlexNGramsConfigurationForm_Defines_the_window_size_for_the_N_gram_generation_);

            toolTip.SetToolTip(checkBoxNGramFilter, Resources.FlexNGramsConfigurationForm_The_N_grams_already_generated_can_be_filtered_prior_to_the_actual_analysis_);
            toolTip.SetToolTip(buttonChangeNGramFilters, Resources.FlexNGramsConfigurationForm_Open_N_gram_filter_editor_);
            toolTip.SetToolTip(checkBoxDeleteNGramRecurrences, Resources.FlexNGramsConfigurationForm_Delete_N_grams_with_doublings_);
            toolTip.SetToolTip(listBoxNGramFilter, Resources.FlexNGramsConfigurationForm_View_of_the_currently_configured___);

            toolTip.SetToolTip(labelMinNPerDocument, Resources.FlexNGramsConfigurationForm_Minimum_frequency_of_an_N_gram_in_a_document_to_be_taken_into_account_when_calculating_the_similarity_value_);
            toolTip.SetToolTip(labelMaxNPerDocument, Resources.FlexNGramsConfigurationForm_Maximum_frequency_of_an_N_gram_in_a_document_to_be_taken_into_account_when_calculating_the_similarity_value_);
            toolTip.SetToolTip(labelMinInNDocuments, Resources.FlexNGramsConfigurationForm_Minimum_frequency_of_an_N_gram_in_all_documents_to_be_taken_into_account_when_calculating_the_similarity_value_);
            toolTip.SetToolTip(labelMaxInNDocuments, Resources.FlexNGramsConfigurationForm_Maximum_frequency_of_an_N_gram_in_all_documents_to_be_taken_into_account_when_calculating_the_similarity_value_);

            // Both the linkage and the similarity label show the same resource text.
            toolTip.SetToolTip(labelLinkageType, Resources.FlexNGramsConfigurationForm_This_Evaluation_Module_performs___);
            toolTip.SetToolTip(labelSimilarityCoefficient, Resources.FlexNGramsConfigurationForm_This_Evaluation_Module_performs___);
            toolTip.SetToolTip(labelDescriptionThresholdAbsolute, Resources.FlexNGramsConfigurationForm_Threshold_value__as_absolute_value__from_where_on_calculated_similarities_are_stored_);
            toolTip.SetToolTip(checkBoxPrintPercentileBeforeEvaluation, Resources.FlexNGramsConfigurationForm_Output_percentiles__0__99__before_the_actual_calculation_);
            toolTip.SetToolTip(checkBoxOnlyCalculateDiagonalValues, Resources.FlexNGramsConfigurationForm_Only_calculate_values_on_the_diagonal___);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Reset to false at the start of every OK click and set to true by each failed check
        /// there. The OK button still closes the dialog with DialogResult.OK, so callers must read
        /// this flag to know whether to accept the result.
        /// </summary>
        public bool ConfigurationError { get; set; }

        /// <summary>
        /// Reading builds a fresh configuration from the controls. Writing either loads one into
        /// the controls or, with null, restores the defaults.
        /// </summary>
        public FlexNGramsConfiguration Configuration
        {
            get
            {
                // Each read allocates a new object, and the result is never null. The combo values
                // are cast straight from SelectedValue. MySynonymFilterModality is always written
                // as nA, so a configuration that passes through this form loses its old synonym
                // filter setting. Convert.ToInt32 rounds the decimal values, but the integer boxes
                // use no decimal places, so they already hold whole numbers.
                return new FlexNGramsConfiguration
                {
                    UserComments = textBoxUserComments.Text,
                    MinWordLength = Convert.ToInt32(numericUpDownMinWordLength.Value),
                    NgrammSize = Convert.ToInt32(numericUpDownNgrammSize.Value),
                    WindowSize = Convert.ToInt32(numericUpDownWindowSize.Value),
                    MyLinkageType = (FlexNGramsConfiguration.LinkageTypes)comboBoxLinkageType.SelectedValue,
                    MySimilarityCoefficient = (FlexNGramsConfiguration.SimilarityCoefficients)comboBoxSimilarityCoefficient.SelectedValue,
                    AdditionalValueLinkageType = numericUpDownAdditionalValueLinkageType.Value
                        ,AdditionalValueSimilarityCoefficient = numericUpDownAdditionalValueSimilarityCoefficient.Value
                    ,UseNGramFiltering = checkBoxNGramFilter.Checked,
                    TextFilterConfigs = textFilterConfigs,
                    DeleteNGramRecurrences = checkBoxDeleteNGramRecurrences.Checked,
                    MinNPerDocument = Convert.ToInt32(numericUpDownMinNPerDocument.Value), 
                    MaxNPerDocument = Convert.ToInt32(numericUpDownMaxNPerDocument.Value),
                    MinInNDocuments = Convert.ToInt32(numericUpDownMinInNDocuments.Value), 
                    MaxInNDocuments = Convert.ToInt32(numericUpDownMaxInNDocuments.Value),
                    SimilarityCalculationThresholdAbsoluteValue = numericUpDownThresholdAbsoluteValue.Value,
                    PrintPercentileBeforeEvaluation = checkBoxPrintPercentileBeforeEvaluation.Checked,
                    OnlyCalculateDiagonalValues = checkBoxOnlyCalculateDiagonalValues.Checked,
                    MySynonymFilterModality = SynonymFilterModality.nA
                };
            }
            // Assigning combo selections and numeric values here raises the same change handlers
            // that user edits raise, so the hint label, the threshold group and the extra-value
            // boxes refresh along the way.
            set
            {
                // The null branch is the Reset path. Its window size of 3 is the value Reset
                // restores, while the designer starts the box at 5.
                if (value == null)
                {
                    textBoxUserComments.Text = string.Empty;
                    numericUpDownMinWordLength.Value = 4;
                    numericUpDownNgrammSize.Value = 3;
                    numericUpDownWindowSize.Value = 3;
                    numericUpDownMinNPerDocument.Value = 1;
                    // A maximum of 0 is the "no upper limit" value. The min/max handlers only
                    // compare the two boxes when the maximum is greater than 0.
                    numericUpDownMaxNPerDocument.Value = 0;
                    numericUpDownMinInNDocuments.Value = 1;
                    numericUpDownMaxInNDocuments.Value = 0;
                    // These are positions in the converted enum lists, not enum values, so they
                    // pick whichever entries sit at index 1 and 8 in the order the converter
                    // returns.
                    comboBoxLinkageType.SelectedIndex = 1;
                    comboBoxSimilarityCoefficient.SelectedIndex = 8;
                    numericUpDownAdditionalValueLinkageType.Value = 1;
                    numericUpDownAdditionalValueSimilarityCoefficient.Value = 1;
                    checkBoxNGramFilter.Checked = false;
                    textFilterConfigs = new List<TextFilterConfig>();
                    listBoxNGramFilter.Items.Clear();
                    checkBoxDeleteNGramRecurrences.Checked = false;
                    numericUpDownThresholdAbsoluteValue.Value = 0.00m;
                    checkBoxPrintPercentileBeforeEvaluation.Checked = false;
                    checkBoxOnlyCalculateDiagonalValues.Checked = false;
                }
                else
                {
                    textBoxUserComments.Text = value.UserComments;
                    // Any modality other than nA marks the configuration as coming from an older
                    // session. The Load handler then shows a one-time notice, which works only if
                    // Configuration is set before the form is shown.
                    switch (value.MySynonymFilterModality)
                    {
                        case SynonymFilterModality.nA:
                            break;
                        case SynonymFilterModality.off:
                        case SynonymFilterModality.the_longest_per_synset:
                        case SynonymFilterModality.filter_only_synonyms:
                        case SynonymFilterModality.only_the_longest_per_synset:
                            oldProjectHasMySynonymFilterModality = true;
                            break;
                    }
                    numericUpDownMinWordLength.Value = value.MinWordLength;
                    numericUpDownNgrammSize.Value = value.NgrammSize;
                    numericUpDownWindowSize.Value = value.WindowSize;
                    // The minimum boxes have Minimum = 1, and NumericUpDown.Value throws
                    // ArgumentOutOfRangeException for values out of range, so a stored 0 is mapped
                    // to 1. The other numeric assignments pass straight through and rely on the
                    // stored values fitting each box's range.
                    if (value.MinNPerDocument == 0)
                    {
                        numericUpDownMinNPerDocument.Value = 1;
                    }
                    else
                    {
                        numericUpDownMinNPerDocument.Value = value.MinNPerDocument;
                    }
                    // The minimum is written before the maximum, and each write raises the min/max
                    // ValueChanged handler with initDone already true. That handler compares
                    // against whatever the other box holds at that moment. For example, if the
                    // form shows max 3 and the new values are min 5 and max 10, writing 5 first
                    // triggers the message and pulls the minimum back to 3 before 10 is written.
                    numericUpDownMaxNPerDocument.Value = value.MaxNPerDocument;
                    if (value.MinInNDocuments == 0)
                    {
                        numericUpDownMinInNDocuments.Value = 1;
                    }
                    else
                    {
                        numericUpDownMinInNDocuments.Value = value.MinInNDocuments;
                    }
                    numericUpDownMaxInNDocuments.Value = value.MaxInNDocuments;
                    // The linkage box has Minimum = 1. The similarity-coefficient box allows 0 to
                    // 1 with two decimal places.
                    numericUpDownAdditionalValueLinkageType.Value = value.AdditionalValueLinkageType;
                    numericUpDownAdditionalValueSimilarityCoefficient.Value = value.AdditionalValueSimilarityCoefficient;
                    // Setting SelectedValue runs ComboBoxLinkageTypeSelectedValueChanged, which
                    // refreshes the extra-value box, the tooltip, the threshold group and the
                    // hint. The next line does the same through the similarity handler.
                    comboBoxLinkageType.SelectedValue = value.MyLinkageType;
                    comboBoxSimilarityCoefficient.SelectedValue = value.MySimilarityCoefficient;
                    checkBoxNGramFilter.Checked = value.UseNGramFiltering;
                    // The list is stored by reference, not copied, so later edits in the filter
                    // editor change the caller's list directly.
                    textFilterConfigs = value.TextFilterConfigs;
                    // BeginUpdate holds back repainting of the list box until EndUpdate, which
                    // comes only after all the remaining controls are set.
                    listBoxNGramFilter.BeginUpdate();
                    listBoxNGramFilter.Items.Clear();
                    foreach (TextFilterConfig filter in textFilterConfigs)
                    {
                        listBoxNGramFilter.Items.Add(filter);
                    }
                    checkBoxDeleteNGramRecurrences.Checked = value.DeleteNGramRecurrences;
                    numericUpDownThresholdAbsoluteValue.Value = value.SimilarityCalculationThresholdAbsoluteValue;
                    checkBoxPrintPercentileBeforeEvaluation.Checked = value.PrintPercentileBeforeEvaluation;
                    checkBoxOnlyCalculateDiagonalValues.Checked = value.OnlyCalculateDiagonalValues;
                    listBoxNGramFilter.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Reads and writes the comment text box directly, without going through a full
        /// Configuration round trip.
        /// </summary>
        public string UserComments
        {
            get { return textBoxUserComments.Text; }
            set { textBoxUserComments.Text = value; }
        }

        #endregion

        #region internal mechanics
        /// <summary>
        /// Runs on every linkage selection change, including the ones the DataSource assignment and
        /// the Configuration setter cause. It updates the extra-value box, the combo tooltip, and
        /// then the threshold group and the results hint.
        /// </summary>
        private void ComboBoxLinkageTypeSelectedValueChanged(object sender, EventArgs e)
        {
            // Only BoundIntegerLinkage uses the additional value, as its bound. For every other
            // type the box is disabled but keeps its value, which still goes into the
            // configuration.
            if ((FlexNGramsConfiguration.LinkageTypes)comboBoxLinkageType.SelectedValue == FlexNGramsConfiguration.LinkageTypes.BoundIntegerLinkage)
            {
                labelAdditionalValueLinkageType.Text = @"Bound Value:";
                numericUpDownAdditionalValueLinkageType.Enabled = true;
            }
            else
            {
                labelAdditionalValueLinkageType.Text = Resources.FlexNGramsConfigurationForm_Additional_Value_;
                numericUpDownAdditionalValueLinkageType.Enabled = false;
            }

            // The tooltip text is built per linkage type. A type without a case here leaves the
            // tooltip empty.
            var hintString = new StringBuilder();

            switch ((FlexNGramsConfiguration.LinkageTypes)comboBoxLinkageType.SelectedValue)
            {
                case FlexNGramsConfiguration.LinkageTypes.BoundIntegerLinkage:
                    hintString.Append("The measurement is organized like in integer linkage, but the" + Environment.NewLine +
                                   " number of identical concepts is limited to a bound.");
                    break;
                case FlexNGramsConfiguration.LinkageTypes.CompleteLinkageA:
                    hintString.Append("The concepts of the patents are used without any modification" + Environment.NewLine +
                                      "(esp. reduction of double concepts). Between all identical concepts" + Environment.NewLine +
                                      "of the patents i and j a relationship link is established." + Environment.NewLine +
                                      "The count of all relationship links represents the overlap set.");
                    break;
                case FlexNGramsConfiguration.LinkageTypes.CompleteLinkageBC:
                    hintString.Append("The concepts of the patents are used without any modification" + Environment.NewLine +
                                      "(esp. reduction of double concepts). Between all identical concepts" + Environment.NewLine +
                                      "of the patents i and j a relationship link is established." + Environment.NewLine +
                                      "The count of all relationship links seen from Patent #1 in the" + Environment.NewLine +
                                      "first run and then from Patent #2 on an additional loop.");
                    break;
                case FlexNGramsConfiguration.LinkageTypes.IntegerLinkage:
                    hintString.Append("The concept set of both patents i and j is reduced like in" + Environment.NewLine +
                                      "‘reduced linkage’, but instead of just deleting all double concepts," + Environment.NewLine +
                                      "their number is count in integer variables. The relationship links" + Environment.NewLine +
                                      "are then established between the concepts and weighted with their" + Environment.NewLine +
                                      "count. In this simple form integer linkage is leading to the same" + Environment.NewLine +
                                      "results as complete linkage.");
                    break;
                case FlexNGramsConfiguration.LinkageTypes.ReducedLinkage:
                    hintString.Append("Before establishing relationship links, the concept sets of both" + Environment.NewLine +
                                      "patents are reduced, meaning identical concepts have to be" + Environment.NewLine +
                                      "identified and all doubles have to be deleted from the concept" + Environment.NewLine +
                                      "set (Kanagasabai, Pan 2008). The remaining concepts are taken into" + Environment.NewLine +
                                      "account for establishing relationship links.");
                    break;
                case FlexNGramsConfiguration.LinkageTypes.WeddingLinkage:
                    hintString.Append("Like in the case of complete linkage the concepts of the patents" + Environment.NewLine +
                                      "are used without any modification. But the relationship links" + Environment.NewLine +
                                      "are established in form of a ‘wedding’: After a relationship" + Environment.NewLine +
                                      "between two identical concepts has been established, both concepts" + Environment.NewLine +
                                      "are not longer available for another relationship link.");
                    break;
            }
            toolTip.SetToolTip(comboBoxLinkageType, hintString.ToString());
            // The Configuration getter never returns null, so initDone is what actually decides
            // this. It keeps the refresh from running while the constructor is still setting up
            // the data sources.
            if (initDone && Configuration != null)
            {
                CheckThresholdCalculation(Configuration.MyLinkageType, Configuration.MySimilarityCoefficient);
                SetHintTextResults(Configuration.MyLinkageType, Configuration.MySimilarityCoefficient);
            }
        }

        /// <summary>
        /// The similarity-coefficient counterpart of the linkage handler. Only DssGammaInclusion
        /// enables the additional value, which it uses as Gamma in the range 0 to 1.
        /// </summary>
        private void ComboBoxSimilarityCoefficientSelectedValueChanged(object sender, EventArgs e)
        {
            if ((FlexNGramsConfiguration.SimilarityCoefficients)comboBoxSimilarityCoefficient.SelectedValue == FlexNGramsConfiguration.SimilarityCoefficients.DssGammaInclusion)
            {
                labelAdditionalValueSimilarityCoefficient.Text = @"Gamma Value:";
                numericUpDownAdditionalValueSimilarityCoefficient.Enabled = true;
            }
            else
            {
                labelAdditionalValueSimilarityCoefficient.Text = Resources.FlexNGramsConfigurationForm_Additional_Value_;
                numericUpDownAdditionalValueSimilarityCoefficient.Enabled = false;
            }
            var hintString = new StringBuilder();
            switch ((FlexNGramsConfiguration.SimilarityCoefficients)comboBoxSimilarityCoefficient.SelectedValue)
            {
                case FlexNGramsConfiguration.SimilarityCoefficients.Jaccard:
                    hintString.Append("The Jaccard coefficient tries to measure similarity in a" + Environment.NewLine +
                                      "conservative way. The overlap set cij is divided by the" + Environment.NewLine +
                                      "remaining non-overlapping concepts.");
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.Sorensen:
                    hintString.Append("Sorensen: t.b.d.");
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.SokalAndSneath2:
                    hintString.Append("Sokal and Sneath 2: t.b.d.");
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.Kulczynski1:
                    hintString.Append("Kulczynski 1: t.b.d.");
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.Kulczynski2:
                    hintString.Append("Kulczynski 2: t.b.d.");
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.Cosine:
                    hintString.Append("The cosine coefficient is similar to the Jaccard coefficient," + Environment.NewLine +
                                      "but uses a normally smaller divisor (Peters, van Raan 1993b," + Environment.NewLine +
                                      "see Hamers et al. 1989 for the mathematical formulation of the" + Environment.NewLine +
                                      "difference between Jaccard and cosine coefficient). The overlap" + Environment.NewLine +
                                      "set cij is divided by the square root of the product of the concept" + Environment.NewLine +
                                      "counts ci and cj of the two patents i and j.");
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.Inclusion:
                    hintString.Append("The inclusion coefficient is a variation of the Jaccard" + Environment.NewLine +
                                      "coefficient and shows, how much of the smaller patent is" + Environment.NewLine +
                                      "included in the larger patent. Therefore, the overlap set" + Environment.NewLine +
                                      "cij is divided by the smaller count of concepts in one of" + Environment.NewLine +
                                      "the two patents i and j.");
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.AnchorInclusion:
                    hintString.Append("The inclusion coefficient is a variation of the Jaccard" + Environment.NewLine +
                                      "coefficient and shows, how much of the smaller patent is" + Environment.NewLine +
                                      "included in the larger patent. Therefore, the overlap set" + Environment.NewLine +
                                      "cij is divided by the smaller count of concepts in one of" + Environment.NewLine +
                                      "the two patents i and j.");
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.DssJaccard:
                    hintString.Append("Analog to the original Jaccard coefficient, the DSS-Jaccard" + Environment.NewLine +
                                      "coefficient tries to measure similarity in a even more" + Environment.NewLine +
                                      "conservative way. The sum of one-sided over-lap counts ci(j)" + Environment.NewLine +
                                      "and cj(i) is divided by the sum of concept counts, leading" + Environment.NewLine +
                                      "to similarity measures always lower or equal 1.");
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.DssInclusion:
                    hintString.Append("Analog to the inclusion coefficient, the DSS-inclusion coefficient" + Environment.NewLine +
                                      "tries to show, how much of a patent is included in the other patent." + Environment.NewLine +
                                      "Therefore, the one-sided overlap sets ci(j) and cj(i) are divided by" + Environment.NewLine +
                                      "the count of concepts in the relating patent, then the maximum of" + Environment.NewLine +
                                      "these quotients is taken.");
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.DssInclusionEx:
                    hintString.Append("Analog to the inclusion coefficient, the DSS-inclusion coefficient" + Environment.NewLine +
                                      "tries to show, how much of a patent is included in the other patent." + Environment.NewLine +
                                      "Therefore, the one-sided overlap sets ci(j) and cj(i) are divided by" + Environment.NewLine +
                                      "the count of concepts in the relating patent, then the maximum of" + Environment.NewLine +
                                      "these quotients is taken. This is the extreme variant.");
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.DssGammaInclusion:
                    hintString.Append("The DSS-Gamma-inclusion coefficient uses a weighting variable Gamma," + Environment.NewLine +
                                      "balancing between two simple one-sided coefficients. Gamma may be in" + Environment.NewLine +
                                      "between 0 and 1, if Gamma is 0, only the one-sided coefficient of" + Environment.NewLine +
                                      "patent i comes into play, if Gamma is 1, only the one-sided coefficient" + Environment.NewLine +
                                      "of patent j comes into play, and if Gamma is 0.5 (for instance), the" + Environment.NewLine +
                                      "resulting similarity coefficient is well-balanced between the two simple" + Environment.NewLine +
                                      "one-sided coefficients.");
                    break;
                case FlexNGramsConfiguration.SimilarityCoefficients.CijOnly:
                    hintString.Append(Resources.FlexNGramsConfigurationForm_This_coefficient_writes_Cij___);
                    break;
            }
            toolTip.SetToolTip(comboBoxSimilarityCoefficient, hintString.ToString());
            // There is no initDone check here, and the getter never returns null, so the threshold
            // and hint refresh runs on every change, including the ones during construction. The
            // getter then reads both combo boxes, so it assumes both already have a selected
            // value.
            if (Configuration != null)
            {
                CheckThresholdCalculation(Configuration.MyLinkageType, Configuration.MySimilarityCoefficient);
                SetHintTextResults(Configuration.MyLinkageType, Configuration.MySimilarityCoefficient);
            }
        }

        /// <summary>
        /// Enables or disables the whole threshold group from the current pair of linkage type and
        /// coefficient. The pairs that disable it are exactly the ones SetHintTextResults marks
        /// with "results can be negative".
        /// </summary>
        private void CheckThresholdCalculation(FlexNGramsConfiguration.LinkageTypes myLinkageType, FlexNGramsConfiguration.SimilarityCoefficients mySimilarityCoefficient)
        {
            // A linkage type that matches no case leaves groupBoxThreshold in whatever state it
            // was in before.
            switch (myLinkageType)
            {
                case FlexNGramsConfiguration.LinkageTypes.CompleteLinkageA:
                case FlexNGramsConfiguration.LinkageTypes.IntegerLinkage:
                case FlexNGramsConfiguration.LinkageTypes.BoundIntegerLinkage:
                    switch (mySimilarityCoefficient)
                    {
                        case FlexNGramsConfiguration.SimilarityCoefficients.Jaccard:
                        case FlexNGramsConfiguration.SimilarityCoefficients.SokalAndSneath2:
                        case FlexNGramsConfiguration.SimilarityCoefficients.Kulczynski1:
                            groupBoxThreshold.Enabled = false;
                            break;
                        default:
                            groupBoxThreshold.Enabled = true;
                            break;
                    }
                    break;
                // For these three types only DssGammaInclusion turns the threshold off. Every
                // other coefficient turns it on.
                case FlexNGramsConfiguration.LinkageTypes.CompleteLinkageBC:
                case FlexNGramsConfiguration.LinkageTypes.ReducedLinkage:
                case FlexNGramsConfiguration.LinkageTypes.WeddingLinkage:
                    if (mySimilarityCoefficient == FlexNGramsConfiguration.SimilarityCoefficients.DssGammaInclusion)
                    {
                        groupBoxThreshold.Enabled = false;
                    }
                    else
                    {
                        groupBoxThreshold.Enabled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills labelHintTextResults from two flags. hintTextHintRange adds the "results can be
        /// negative" note, and hintTextNoResults replaces the range note with a "no information"
        /// message on the plain control color. For example, IntegerLinkage with Jaccard sets only
        /// the range flag and shows both notes on yellow. ReducedLinkage with Jaccard sets only the
        /// no-results flag and shows just the "no information" text.
        /// </summary>
        private void SetHintTextResults(FlexNGramsConfiguration.LinkageTypes myLinkageType, FlexNGramsConfiguration.SimilarityCoefficients mySimilarityCoefficient)
        {
            bool hintTextHintRange = false;
            bool hintTextNoResults = false;

            // The first switch decides the range flag and uses the same pairs as
            // CheckThresholdCalculation.
            switch (myLinkageType)
            {
                case FlexNGramsConfiguration.LinkageTypes.CompleteLinkageA:
                case FlexNGramsConfiguration.LinkageTypes.IntegerLinkage:
                case FlexNGramsConfiguration.LinkageTypes.BoundIntegerLinkage:
                    switch (mySimilarityCoefficient)
                    {
                        case FlexNGramsConfiguration.SimilarityCoefficients.Jaccard:
                        case FlexNGramsConfiguration.SimilarityCoefficients.SokalAndSneath2:
                        case FlexNGramsConfiguration.SimilarityCoefficients.Kulczynski1:
                            hintTextHintRange = true;
                            break;
                    }
                    break;
                case FlexNGramsConfiguration.LinkageTypes.CompleteLinkageBC:
                case FlexNGramsConfiguration.LinkageTypes.ReducedLinkage:
                case FlexNGramsConfiguration.LinkageTypes.WeddingLinkage:
                    if (mySimilarityCoefficient == FlexNGramsConfiguration.SimilarityCoefficients.DssGammaInclusion)
                    {
                        hintTextHintRange = true;
                    }
                    break;
            }

            // The second block decides the no-results flag. CompleteLinkageBC marks only the three
            // DSS coefficients that are not Gamma; the other two linkage types mark everything
            // outside their short allow list. With the pairs listed, the two flags are never true
            // at the same time.
            if (myLinkageType == FlexNGramsConfiguration.LinkageTypes.CompleteLinkageBC)
            {
                switch (mySimilarityCoefficient)
                {
                    case FlexNGramsConfiguration.SimilarityCoefficients.DssInclusion:
                    case FlexNGramsConfiguration.SimilarityCoefficients.DssInclusionEx:
                    case FlexNGramsConfiguration.SimilarityCoefficients.DssJaccard:
                        hintTextNoResults = true;
                        break;
                }
            }
            else if (myLinkageType == FlexNGramsConfiguration.LinkageTypes.ReducedLinkage)
            {
                // ReducedLinkage has information only for CijOnly and DssGammaInclusion.
                if (mySimilarityCoefficient != FlexNGramsConfiguration.SimilarityCoefficients.CijOnly && mySimilarityCoefficient != FlexNGramsConfiguration.SimilarityCoefficients.DssGammaInclusion)
                {
                    hintTextNoResults = true;
                }
               
            }
            else if (myLinkageType == FlexNGramsConfiguration.LinkageTypes.WeddingLinkage)
            {
                // WeddingLinkage also allows Kulczynski1 on top of the two that ReducedLinkage
                // allows.
                if (mySimilarityCoefficient != FlexNGramsConfiguration.SimilarityCoefficients.CijOnly
                    && mySimilarityCoefficient != FlexNGramsConfiguration.SimilarityCoefficients.DssGammaInclusion
                    && mySimilarityCoefficient != FlexNGramsConfiguration.SimilarityCoefficients.Kulczynski1)
                {
                    hintTextNoResults = true;
                }
            }

            // When the range flag is set and the no-results flag is not, the single space keeps
            // the two appended notes apart.
            var hintString = new StringBuilder();
            if (hintTextHintRange)
            {
               hintString.Append(Resources.FlexNGramsConfigurationForm_The_results_can_be_negative_);
            }
            if (!hintTextNoResults)
            {
                if (hintString.Length > 0)
                {
                    hintString.Append(" ");
                }
                hintString.Append(Resources.FlexNGramsConfigurationForm_The_results_are_not_necessarily_in_the_range__0___1__);
            }
            // Only the no-results-only case gets the plain background. Every other case, including
            // one where neither flag is set and only the range note appears, is shown on yellow.
            if (!hintTextHintRange && hintTextNoResults)
            {
                hintString.Append(Resources.FlexNGramsConfigurationForm_There_is_no_information_available_for_the_selected_combination_);
                labelHintTextResults.BackColor = SystemColors.Control;
            }
            else
            {
                labelHintTextResults.BackColor = Color.Yellow;
            }
            labelHintTextResults.Text = hintString.ToString();
        }

        /// <summary>
        /// Checks the linkage and coefficient pair and shows an error box itself when the pair does
        /// not match. It returns true only after showing that box.
        /// </summary>
        private bool LinkageTypeAndSimilarityCoefficientCombinationIsInvalid()
        {
            bool hasErrors = false;

            // If either combo box has no selection, the pair counts as valid and no message is
            // shown.
            if (comboBoxLinkageType.SelectedValue == null || comboBoxSimilarityCoefficient.SelectedValue == null)
            {
                return false;
            }

            FlexNGramsConfiguration.LinkageTypes configurationLinkageType = (FlexNGramsConfiguration.LinkageTypes)comboBoxLinkageType.SelectedValue;
            // Only two groups of linkage types have rules. ReducedLinkage, WeddingLinkage and any
            // type not listed accept every coefficient.
            switch (configurationLinkageType)
            {
                    case FlexNGramsConfiguration.LinkageTypes.CompleteLinkageA:
                    case FlexNGramsConfiguration.LinkageTypes.IntegerLinkage:
                    case FlexNGramsConfiguration.LinkageTypes.BoundIntegerLinkage:
                        FlexNGramsConfiguration.SimilarityCoefficients comparisonCoefficient = (FlexNGramsConfiguration.SimilarityCoefficients)comboBoxSimilarityCoefficient.SelectedValue;
                        if (comparisonCoefficient == FlexNGramsConfiguration.SimilarityCoefficients.DssGammaInclusion
                            || comparisonCoefficient == FlexNGramsConfiguration.SimilarityCoefficients.DssInclusion
                            || comparisonCoefficient == FlexNGramsConfiguration.SimilarityCoefficients.DssInclusionEx
                            || comparisonCoefficient == FlexNGramsConfiguration.SimilarityCoefficients.DssJaccard)
                        {
                            MessageBox.Show(Resources.FlexNGramsConfigurationForm_Linkage_Type_and_Similarity_Coefficient_do_not_match_
                                , Resources.FlexNGramsConfigurationForm_Please_change_your_selection_, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            hasErrors = true;
                        }
                        break;
                    // CompleteLinkageBC is the reverse of the first group: it rejects the classic
                    // coefficients and so leaves only the DSS variants and CijOnly.
                    case FlexNGramsConfiguration.LinkageTypes.CompleteLinkageBC:
                        FlexNGramsConfiguration.SimilarityCoefficients comparisonCoefficient2 = (FlexNGramsConfiguration.SimilarityCoefficients)comboBoxSimilarityCoefficient.SelectedValue;
                        if (comparisonCoefficient2 == FlexNGramsConfiguration.SimilarityCoefficients.Jaccard
                            || comparisonCoefficient2 == FlexNGramsConfiguration.SimilarityCoefficients.Sorensen
                            || comparisonCoefficient2 == FlexNGramsConfiguration.SimilarityCoefficients.SokalAndSneath2
                            || comparisonCoefficient2 == FlexNGramsConfiguration.SimilarityCoefficients.Kulczynski1
                            || comparisonCoefficient2 == FlexNGramsConfiguration.SimilarityCoefficients.Kulczynski2
                            || comparisonCoefficient2 == FlexNGramsConfiguration.SimilarityCoefficients.Cosine
                            || comparisonCoefficient2 == FlexNGramsConfiguration.SimilarityCoefficients.Inclusion
                            || comparisonCoefficient2 == FlexNGramsConfiguration.SimilarityCoefficients.AnchorInclusion)
                        {
                            MessageBox.Show(Resources.FlexNGramsConfigurationForm_Linkage_Type_and_Similarity_Coefficient_do_not_match_
                                , Resources.FlexNGramsConfigurationForm_Please_change_your_selection_, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            hasErrors = true;
                        }
                        break;
            }
            return hasErrors;
        }
        #endregion

        /// <summary>
        /// Runs before the dialog closes with OK. Both checks always run, so the user can see two
        /// error boxes in a row, and either check sets ConfigurationError.
        /// </summary>
        private void ButtonOkClick(object sender, EventArgs e)
        {
            ConfigurationError = false;
            if (LinkageTypeAndSimilarityCoefficientCombinationIsInvalid())
            {
                ConfigurationError = true;
            }
            // For example, an N-gram size of 4 with a window size of 3 is rejected, while equal
            // values pass.
            if (numericUpDownNgrammSize.Value > numericUpDownWindowSize.Value)
            {
                MessageBox.Show(Resources.FlexNGramsConfigurationForm_The_Flex_N_gram_size_is_larger_than_the_window_size_
                    , Resources.FlexNGramsConfigurationForm_Error_in_the_configuration_of_the_Flex_N_Grams_evaluator, MessageBoxButtons.OK, MessageBoxIcon.Error);
                ConfigurationError = true;
            }
        }

        private void ButtonChangeNGramFilters_Click(object sender, EventArgs e)
        {
            // The list is created on demand, so the editor always gets a list to work on. If the
            // form never received one, the getter then returns this new list.
            if (textFilterConfigs == null) { textFilterConfigs = new List<TextFilterConfig>(); }
            // The backup is taken before the editor is opened on the live list. If the editor is
            // not confirmed with OK, the field is rebuilt from the backup, so nothing done there
            // carries over. The field keeps referring to the same list, the one passed in
            // through Configuration.
            var backupClaimFilterCollection = new List<TextFilterConfig>(textFilterConfigs.Count);
            // Each backup entry is built with the TextFilterConfig constructor that takes an
            // existing entry, rather than just holding the same references. The restore below does
            // the same again, so the backup objects themselves never end up in the live list.
            textFilterConfigs.ForEach(filter => backupClaimFilterCollection.Add(new TextFilterConfig(filter)));
            var claimFilterCollectionDesigner = new TextFilterCollectionForm(textFilterConfigs);
            if (claimFilterCollectionDesigner.ShowDialog() != DialogResult.OK)
            {
                textFilterConfigs.Clear();
                backupClaimFilterCollection.ForEach(filter => textFilterConfigs.Add(new TextFilterConfig(filter)));
                return;
            }
            
            // On OK the list box is rebuilt from the edited list, because it holds its own Items
            // collection and does not follow changes to textFilterConfigs.
            listBoxNGramFilter.BeginUpdate();
            listBoxNGramFilter.Items.Clear();
            foreach (var filter in textFilterConfigs)
            {
                listBoxNGramFilter.Items.Add(filter);
            }
            listBoxNGramFilter.EndUpdate();
        }

        /// <summary>
        /// Clicking the list opens the filter editor, but only while filtering is switched on. The
        /// button handler ignores its sender and event arguments, so null is passed for both.
        /// </summary>
        private void ListBoxNGramFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (buttonChangeNGramFilters.Enabled)
            {
                ButtonChangeNGramFilters_Click(null, null);
            }
        }

        /// <summary>
        /// Both the list and the edit button follow the checkbox. A disabled list is also drawn in
        /// light gray by the DrawItem handler.
        /// </summary>
        private void CheckBoxNGramFilter_CheckedChanged(object sender, EventArgs e)
        {
            listBoxNGramFilter.Enabled = checkBoxNGramFilter.Checked;
            buttonChangeNGramFilters.Enabled = checkBoxNGramFilter.Checked;
        }

        private void TrackBarThresholdValue_Scroll(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The threshold, diagonal-only and percentile options exclude each other. A positive
        /// threshold clears diagonal-only. Setting the threshold back to 0 changes nothing else,
        /// which is also why the reset below does not loop.
        /// </summary>
        private void NumericUpDownThresholdAbsoluteValue_ValueChanged(object sender, EventArgs e)
        {
            if (!(numericUpDownThresholdAbsoluteValue.Value > 0)) return;
            checkBoxOnlyCalculateDiagonalValues.Checked = false;
        }

        /// <summary>
        /// Checking percentile output clears diagonal-only. Unchecking it has no effect on the
        /// other controls.
        /// </summary>
        private void CheckBoxPrintPercentileBeforeEvaluation_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxPrintPercentileBeforeEvaluation.Checked)
            {
                checkBoxOnlyCalculateDiagonalValues.Checked = false;
            }
        }

        /// <summary>
        /// Checking diagonal-only sets the threshold to 0 and clears percentile output. The two
        /// resulting change events find nothing further to do, because 0 is not greater than 0 and
        /// the percentile box is now unchecked.
        /// </summary>
        private void CheckBoxOnlyCalculateDiagonalValues_CheckedChanged(object sender, EventArgs e)
        {
            if (!checkBoxOnlyCalculateDiagonalValues.Checked) return;
            numericUpDownThresholdAbsoluteValue.Value = 0;
            checkBoxPrintPercentileBeforeEvaluation.Checked = false;
        }

        /// <summary>
        /// The owner-draw routine for the filter list. It draws each TextFilterConfig's ToString
        /// text, in black when the filter is active and in light gray when it is inactive or the
        /// list is disabled, on a white background.
        /// </summary>
        private void ListBoxNGramFilter_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawFocusRectangle();

            // An index of -1 arrives when the list has no item to draw, so only the background and
            // focus rectangle are painted.
            if (e.Index == -1) { return; }
            var item = listBoxNGramFilter.Items[e.Index] as TextFilterConfig;
            if (item != null)
            {
                var text = item.ToString();
                bool selected = ((e.State & DrawItemState.Selected) == DrawItemState.Selected);
                bool isActive = item.IsActive;

                // The bounds check is repeated here, so an index past the end of the list draws no
                // text.
                if (e.Index >= 0 && e.Index < listBoxNGramFilter.Items.Count)
                {
                    var g = e.Graphics;
                    Brush brush = new SolidBrush(Color.Black);
                    Brush bgBrush = new SolidBrush(Color.White);

                    // Being selected does not change the color. Only IsActive decides it, and the
                    // disabled state below overrides both.
                    if (selected && isActive) { brush = new SolidBrush(Color.Black); }
                    else if (selected) { brush = new SolidBrush(Color.LightGray); }
                    else if (isActive) { brush = new SolidBrush(Color.Black); }
                    else { brush = new SolidBrush(Color.LightGray); }
                    if (!listBoxNGramFilter.Enabled)
                    {
                        brush = new SolidBrush(Color.LightGray);
                    }

                    // The white fill paints over the default background drawn at the start, and
                    // the text is placed at the item's own rectangle from GetItemRectangle.
                    g.FillRectangle(bgBrush, e.Bounds);
                    g.DrawString(text, e.Font, brush, listBoxNGramFilter.GetItemRectangle(e.Index).Location);

                    bgBrush.Dispose();
                    brush.Dispose();
                }
            }
            else
            {
                // The list is expected to hold only TextFilterConfig entries, as both fill paths
                // add. Any other item raises ArgumentException while the list is being drawn.
                throw new ArgumentException(Resources.FlexNGramsConfigurationForm_An_item_in_the_list_is_not_of_type_TextFilterConfig_);
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Shows the compatibility notice after the controls are loaded, and only if the
        /// Configuration setter saw an old synonym filter modality before the form was shown.
        /// </summary>
        private void FlexNGramsConfigurationForm_Load(object sender, EventArgs e)
        {
            if (oldProjectHasMySynonymFilterModality)
            {
                MessageBox.Show(Resources.FlexNGramsConfigurationForm_This_evaluation_session_has_been_configured_with_the_old_synonym_filter_
                    , Resources.FlexNGramsConfigurationForm_The_configuration_is_not_compatible_with_the_current_version_of_the_evaluation_module, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Shared by both per-document boxes. A minimum above a positive maximum triggers an error
        /// box, and then the box the user just changed is set back to match the other one. For
        /// example, with max 3, raising min to 5 makes min 3 again, while lowering max to 2 under
        /// min 4 makes max 4.
        /// </summary>
        private void NumericUpDownNPerDocument_ValueChanged(object sender, EventArgs e)
        {
            // The designer sets Value while initDone is still false, so those early changes are
            // not checked against each other.
            if (!initDone) return;
            // A maximum of 0 means no upper limit, so any minimum is accepted then.
            if (numericUpDownMinNPerDocument.Value <= numericUpDownMaxNPerDocument.Value ||
                !(numericUpDownMaxNPerDocument.Value > 0)) return;
            MessageBox.Show(Resources.FlexNGramsConfigurationForm_The_minimum_value_can_not_be_greeter_than_the_maximum_value_
                , Resources.FlexNGramsConfigurationForm_Invalid_parameter, MessageBoxButtons.OK, MessageBoxIcon.Error);
            // The sender is identified through its Tag string, which must match the Tag set in the
            // designer. Writing the corrected value raises this handler once more, and it then
            // passes because the two values are now equal.
            if (((NumericUpDown)sender).Tag.ToString().Equals("MinNPerDocument"))
            {
                numericUpDownMinNPerDocument.Value = numericUpDownMaxNPerDocument.Value;
            }
            else if (((NumericUpDown)sender).Tag.ToString().Equals("MaxNPerDocument"))
            {
                numericUpDownMaxNPerDocument.Value = numericUpDownMinNPerDocument.Value;
            }
        }

        /// <summary>
        /// Applies the same min/max rule and correction to the two boxes that count occurrences
        /// across all documents, identified by their own Tag strings.
        /// </summary>
        private void NumericUpDownNInAllDocuments_ValueChanged(object sender, EventArgs e)
        {
            if (!initDone) return;
            if (numericUpDownMinInNDocuments.Value <= numericUpDownMaxInNDocuments.Value ||
                !(numericUpDownMaxInNDocuments.Value > 0)) return;
            MessageBox.Show(Resources.FlexNGramsConfigurationForm_The_minimum_value_can_not_be_greeter_than_the_maximum_value_
                , Resources.FlexNGramsConfigurationForm_Invalid_parameter, MessageBoxButtons.OK, MessageBoxIcon.Error);
            if (((NumericUpDown)sender).Tag.ToString().Equals("MinInNDocuments"))
            {
                numericUpDownMinInNDocuments.Value = numericUpDownMaxInNDocuments.Value;
            }
            else if (((NumericUpDown)sender).Tag.ToString().Equals("MaxInNDocuments"))
            {
                numericUpDownMaxInNDocuments.Value = numericUpDownMinInNDocuments.Value;
            }
        }
    }
}
