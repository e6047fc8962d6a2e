/*
 * Modal dialog that collects CSV export options for a project's document matrix and stores every
 * choice in the application settings. On load it first resolves the export folder. It then runs
 * Worker_DoWork synchronously behind a progress form to find the metadata keys that all documents
 * share, and these decide which sort options are offered. Saved settings are then pushed into the
 * controls. Each change handler saves its setting at once and copies it into a public property,
 * which the caller reads after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DalreVia.Plugins;
using System.IO;
using GenericHelpers;
using DalreVia.Plugins.Documents;
using BasicExports.Properties;

namespace BasicExports
{
	public partial class CsvExportSettings : Form
	{
		/// <summary>
		/// Project whose document groups Worker_DoWork scans; it is set once in the constructor.
		/// </summary>
		readonly IProject project;

        /// <summary>
        /// Upper-cased metadata keys present in every scanned document, replaced by Worker_DoWork;
        /// it is empty until the load runs.
        /// </summary>
        public HashSet<string> IntersectElementsList { get; set; } = new HashSet<string>();

        private string exportPath;
        public bool ExportSimilarityValues { get; set; }
        /// <summary>
        /// Read-only; only ButtonSetExportPathClick assigns it, and it stays null if the folder
        /// dialog is cancelled while no usable saved path exists.
        /// </summary>
        public string ExportPath
		{
			get {
				return exportPath;
			}
		}
		public string SortBy { get; set; }
		public bool ReverseSorting { get; set; }

		/// <summary>
		/// Set only by ComboBoxDelimiterSelectedIndexChanged, which fires when Load selects an item
		/// in the delimiter list.
		/// </summary>
		public string Delimiter { get; set; }
		public bool DotAsDecimalMark { get; set; }
        public bool EmptyFieldsForAllNaNValues { get; set; }
        public bool ExportTriangularMatrix { get; set; }
        public bool DoNotExportValuesOnTheDiagonal { get; set; }

        public CsvExportSettings(IProject project)
		{
			this.project = project;

			// The InitializeComponent() call is required for Windows Forms designer support.
			InitializeComponent();
		}
		void CsvExportSettingsLoad(object sender, EventArgs e)
		{
			// Null event args mark this as the automatic call, so the folder dialog opens only
			// when no usable saved path exists.
			ButtonSetExportPathClick(null, null);

            ProgressBackgroundWorker worker = new ProgressBackgroundWorker(new GenericHelpers.Progress.Gui.GenericProgressForm(Resources.CsvExportSettings_Dialog_for_Export_Settings_is_being_prepared___,true));
            // The scan runs synchronously, so IntersectElementsList is filled before the sort
            // options below are built from it.
            worker.RunWorkerSync(new object[] { project }, Worker_DoWork);

            if (worker.CancellationPending) this.Close();

            List<string> comboBoxSortExportByItems = new List<string>();

			// Each metadata key shared by all documents adds one display name; for example, the
			// keys NUMBER and TITLE yield two entries.
			if (IntersectElementsList.Contains("NUMBER")) comboBoxSortExportByItems.Add("Dokumentennummer");
			if (IntersectElementsList.Contains("TITLE")) comboBoxSortExportByItems.Add("Title");
			if (IntersectElementsList.Contains("APPLDATE")) comboBoxSortExportByItems.Add("Application Date");
			if (IntersectElementsList.Contains("PUBLICATIONDATE")) comboBoxSortExportByItems.Add("Publication Date");
			if (IntersectElementsList.Contains("ISSUEDATE")) comboBoxSortExportByItems.Add("Issue Date");
            // With no usable key, a placeholder keeps SelectedIndex 0 valid and the sorting
            // controls are disabled.
            if (comboBoxSortExportByItems.Count == 0)
            {
                comboBoxSortExportByItems.Add("n.a.");
                comboBoxSortExportBy.Enabled = false;
                checkBoxReverseSorting.Enabled = false;
            }
            else
            {
                comboBoxSortExportBy.Enabled = true;
                checkBoxReverseSorting.Enabled = true;
            }

            comboBoxSortExportBy.Items.AddRange(comboBoxSortExportByItems.ToArray());

            // The saved choice is restored only while it is still offered; assigning a selection
            // fires the change handler, which saves it again.
            if (!string.IsNullOrEmpty(Settings.Default.ComboBoxSortExport) && comboBoxSortExportBy.Items.Contains(Settings.Default.ComboBoxSortExport))
				comboBoxSortExportBy.SelectedItem = Settings.Default.ComboBoxSortExport;
			else
				comboBoxSortExportBy.SelectedIndex = 0;

			SortBy = comboBoxSortExportBy.SelectedItem.ToString();

			if (Settings.Default.ReverseSorting)
			{
				checkBoxReverseSorting.Checked = true;
				ReverseSorting = true;
			}

			// Delimiter gets its value only from the handler that this selection fires.
			if (!string.IsNullOrEmpty(Settings.Default.ComboBoxDelimiter) && comboBoxDelimiter.Items.Contains(Settings.Default.ComboBoxDelimiter))
				comboBoxDelimiter.SelectedItem = Settings.Default.ComboBoxDelimiter;
			else
				comboBoxDelimiter.SelectedIndex = 0;

			if (Settings.Default.DotAsDecimalMark)
			{
				checkBoxDotAsDecimalMark.Checked = true;
				DotAsDecimalMark = true;
			}

			// The designer starts with similarity checked, so no CheckedChanged fires in that case
			// and the property is set here. Checking dissimilarity unchecks similarity, and its
			// handler then stores false.
			if (Settings.Default.ExportSimilarityValues)
			{
				radioButtonSimilarityMatrix.Checked = true;
				ExportSimilarityValues = true;
			}
			else
			{
				 radioButtonDissimilarityMatrix.Checked = true;
				ExportSimilarityValues = false;
			}

            // The diagonal option is enabled only for a triangular export.
            if (Settings.Default.ExportTriangularMatrix)
            {
                checkBoxExportTriangularMatrix.Checked = true;
                checkBoxDoNotExportValuesOnTheDiagonal.Enabled = true;
            }
            else
                checkBoxDoNotExportValuesOnTheDiagonal.Enabled = false;

            if (Settings.Default.DoNotExportValuesOnTheDiagonal)
                checkBoxDoNotExportValuesOnTheDiagonal.Checked = true;

			// The handler fires only if this assignment changes the value, that is, when the saved
			// setting is true.
			checkBoxEmptyFieldForAllNaNValues.Checked = Settings.Default.EmptyFieldsForAllNaNValues;
		}

        /// <summary>
        /// Collects distinct documents across all groups, then intersects their upper-cased
        /// metadata keys and reports progress for each document.
        /// </summary>
        private void Worker_DoWork(object sender, ProgressBackgroundWorkerEventArgs e)
		{
			HashSet<string> elements = new HashSet<string>();
			List<IReadOnlyDocument> docs = new List<IReadOnlyDocument>();

            // if we have a group let's find the intersection of all different elements
            e.ProcessController.Progress.Report(Resources.CsvExportSettings_Creating_a_list_of_all_different_documents);
            foreach (var g in project.DocumentGroups)
			{
				foreach (var p in g)
				{
					// A document that belongs to several groups is counted once.
					if (!docs.Contains(p))
						docs.Add(p);
				}
			}
            e.ProcessController.Progress.Report(Resources.CsvExportSettings_Dialog_for_Export_Settings_is_being_prepared___);
            int j = 0;
            e.ProcessController.Progress.Report(0);
            foreach (var doc in docs)
			{
                // Throwing stops the scan before IntersectElementsList is assigned, so this run
                // leaves it unchanged.
                if (e.ProcessController.CancellationPending) throw new CancelException(Resources.CsvExportSettings_The_Export_was_canceled_by_the_user_);
                j++;
                // Percentage of documents processed; for example, the 3rd of 4 reports 75.
                e.ProcessController.Progress.Report((int)((float)j / docs.Count * 100));
                HashSet<string> docElements = new HashSet<string>();

				// meta
				if (doc.Meta.Values != null)
				{
					foreach (var key in doc.Meta.Values.Keys)
					{
						if (!docElements.Contains(key))
							docElements.Add(key.ToUpper());
					}
				}

				// The first document seeds the set and each later one narrows it, so a document
				// without metadata empties the result.
				if (j > 1)
					elements = new HashSet<string>(elements.Intersect(docElements));
				else
					elements = new HashSet<string>(docElements);
			}

			IntersectElementsList = elements;
		}

		void CsvExportSettingsFormClosing(object sender, FormClosingEventArgs e)
		{

		}


		/// <summary>
		/// Like the handlers below, this saves the setting immediately and mirrors it into the
		/// public property the caller reads.
		/// </summary>
		void ComboBoxSortExportBySelectedIndexChanged(object sender, EventArgs e)
		{
			Settings.Default.ComboBoxSortExport = comboBoxSortExportBy.SelectedItem.ToString();
			Settings.Default.Save();
			
			SortBy = comboBoxSortExportBy.SelectedItem.ToString();
		}
		
		void CheckBoxReverseSortingCheckedChanged(object sender, EventArgs e)
		{
			Settings.Default.ReverseSorting = checkBoxReverseSorting.Checked;
			Settings.Default.Save();
			
			ReverseSorting = checkBoxReverseSorting.Checked;
		}
		
		void RadioButtonSimilarityMatrixCheckedChanged(object sender, EventArgs e)
		{
			Settings.Default.ExportSimilarityValues = radioButtonSimilarityMatrix.Checked;
			Settings.Default.Save();
			
			ExportSimilarityValues = radioButtonSimilarityMatrix.Checked;
		}
		void ComboBoxDelimiterSelectedIndexChanged(object sender, EventArgs e)
		{
			Settings.Default.ComboBoxDelimiter = comboBoxDelimiter.SelectedItem.ToString();
			Settings.Default.Save();
			
			Delimiter = comboBoxDelimiter.SelectedItem.ToString();
		}
		void CheckBoxDotAsDecimalMarkCheckedChanged(object sender, EventArgs e)
		{
			Settings.Default.DotAsDecimalMark = checkBoxDotAsDecimalMark.Checked;
			Settings.Default.Save();
			
			DotAsDecimalMark = checkBoxDotAsDecimalMark.Checked;
		}
		
		void CheckBoxEmptyFieldForAllNaNValuesCheckedChanged(object sender, EventArgs e)
		{
			Settings.Default.EmptyFieldsForAllNaNValues = checkBoxEmptyFieldForAllNaNValues.Checked;
			Settings.Default.Save();
			
			EmptyFieldsForAllNaNValues = checkBoxEmptyFieldForAllNaNValues.Checked;
		}

        void CheckBoxExportTriangularMatrixCheckedChanged(object sender, EventArgs e)
        {
            Settings.Default.ExportTriangularMatrix = checkBoxExportTriangularMatrix.Checked;
            Settings.Default.Save();

            ExportTriangularMatrix = checkBoxExportTriangularMatrix.Checked;

            // Unchecking triangular export disables the diagonal option and clears it, which fires
            // that option's handler and stores false.
            checkBoxDoNotExportValuesOnTheDiagonal.Enabled = checkBoxExportTriangularMatrix.Checked;
            if (!Settings.Default.ExportTriangularMatrix)
                checkBoxDoNotExportValuesOnTheDiagonal.Checked = false;
        }

        void CheckBoxDoNotExportValuesOnTheDiagonalCheckedChanged(object sender, EventArgs e)
        {
            Settings.Default.DoNotExportValuesOnTheDiagonal = checkBoxDoNotExportValuesOnTheDiagonal.Checked;
            Settings.Default.Save();

            DoNotExportValuesOnTheDiagonal = checkBoxDoNotExportValuesOnTheDiagonal.Checked;
        }
        void ButtonSetExportPathClick(object sender, EventArgs e)
		{
			// Only a real click supplies event args; Load passes null.
			bool manual = e != null;
			
			// A manual click always shows the dialog; otherwise a saved path that still exists is
			// reused without asking.
			if (string.IsNullOrEmpty(Settings.Default.ExportPath) || !Directory.Exists(Settings.Default.ExportPath) || manual)
			{
				FolderBrowserDialog dialog = new FolderBrowserDialog()
				{
					Description = Resources.CsvExportSettings_Select_a_directory_for_the_export___,
					RootFolder = Environment.SpecialFolder.Desktop,
					ShowNewFolderButton = true
				};

				// Cancelling keeps the previous path and settings untouched.
				if (dialog.ShowDialog() != DialogResult.OK)
					return;

				exportPath = dialog.SelectedPath;
				Settings.Default.ExportPath = exportPath;
				Settings.Default.Save();
				
				labelExportPath.Text = exportPath;
				
			}
			else
			{
				exportPath = Settings.Default.ExportPath;
				labelExportPath.Text = exportPath;
			}
		}
	}
}
