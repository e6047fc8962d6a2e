/*
 * Runs DalreVia unattended from command-line options once the main window has been shown.
 * RunBatch() logs the options and asks CheckOptions for the project paths, which come from a
 * single project option or from the lines of a list file. Each path then goes through
 * RunBatch(string) in a fixed order: open, compact, load document groups DG1 and DG2, create the
 * output folder, evaluate, save the log, export, save. A step that returns false stops the current
 * project and every project after it. Every message goes through WriteLog, so in batch mode it
 * reaches both the program log and the console.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Xml;

using GenericHelpers;
using GenericHelpers.Progress;
using GenericHelpers.Progress.Gui;

using DalreVia.Documents;
using DalreVia.Plugins;
using DalreVia.Projects;
using DalreVia.Properties;

namespace DalreVia
{
	/// <summary>
	/// Batch mode: the command-line options (GenericHelpers.CommandLine.CommandLineOptionSet) run
	/// one project or a list of projects once the main window shows.
	/// </summary>
	partial class MainForm
	{
		// The program has no resource for this key of the option dictionary.
		const string ExportOption = "Export";
		/// <summary>
		/// Type id looked up in AvailableExports for the Export option; if no plugin carries it,
		/// RunBatch(string) fails for that project.
		/// </summary>
		static readonly Guid CsvExportTypeId = new Guid("26332522-7735-4766-82DD-8A8DA5B43E43");

		/// <summary>
		/// Only the presence of a key counts, not its value, so variants such as Compact and
		/// Compact+ are separate keys.
		/// </summary>
		bool HasOption(string key)
		{
			return options.ContainsKey(key);
		}

		void RunBatch()
		{
			WriteLog(Resources.MainForm_Starting_DalreVia_in_batch_mode);
			WriteLog(Resources.MainForm_Checking_command_line_options);
			WriteLog(Resources.MainForm_The_DalreVia_was_started_with_the_following_parameters_);
			foreach (var option in options)
				WriteLog("  " + option.Key + " = " + option.Value);

			// Null means CheckOptions has already logged why nothing can run; the terminate check
			// below still runs.
			var projectFiles = CheckOptions();
			if (projectFiles != null)
			{
				for (var i = 0; i < projectFiles.Count; i++)
				{
					// The first failing project ends the whole list, so the projects after it are
					// not run.
					if (!RunBatch(projectFiles[i]))
						break;
					// The last project stays open; it is closed by the FormClosed handler when the
					// window closes.
					if (i < projectFiles.Count - 1)
						CloseProject();
				}
			}

			// A project list always closes the window, even after a failure; a single project
			// without Terminate leaves the window open for interactive use.
			if (HasOption(Resources.Global_Terminate) || HasOption(Resources.Global_Projects))
			{
				WriteLog(Resources.MainForm_Terminating_the_DalreVia);
				Close();
			}
		}

		/// <summary>
		/// The project files to run, or null when the options do not go together.
		/// </summary>
		List<string> CheckOptions()
		{
			// A list already implies termination, so giving Terminate as well is rejected.
			if (HasOption(Resources.Global_Projects) && HasOption(Resources.Global_Terminate))
			{
				WriteLog(Resources.MainForm_When_specifying_a_project_list___terminate_parameter_must_not_be_specified_, true);
				return null;
			}
			if (HasOption(Resources.Global_Name) && (HasOption(Resources.Global_Compact) || HasOption(Resources.Global_Compact + "+")))
			{
				WriteLog(Resources.MainForm_The__Name__option_is_not_allowed_in_conjunction_with_the__Compact__or__Compact___options_, true);
				return null;
			}
			// Only logged, not rejected: the run goes on, and the export step later does nothing
			// because it also needs Folder.
			if (HasOption(ExportOption) && !HasOption(Resources.Global_Folder))
				WriteLog(Resources.MainForm_Option__Export__specified_but_option__Folder__missing_, true);
			// A warning only; the folder is still created in RunBatch(string).
			if (HasOption(Resources.Global_Folder) && !(HasOption(Resources.Global_Evaluate) || HasOption(ExportOption) ||
				HasOption(Resources.Global_Save) || HasOption(Resources.Global_Save + "!")))
				WriteLog(Resources.MainForm__ATTENTION__The_option__folder__is_useless_without__Evaluate____Export__or__Save__);

			if (HasOption(Resources.Global_Projects))
			{
				var listFile = options[Resources.Global_Projects];
				if (!File.Exists(listFile))
				{
					WriteLog(string.Format(Resources.MainForm_DalreVia_batch_operation_not_possible__The_file_containing_the_project_list_does_not_exist_, listFile), true);
					return null;
				}
				// Surrounding blanks are trimmed and empty lines dropped, so "  a.pat \n\n b.pat"
				// gives two paths. An empty file gives an empty list: no project runs, but the
				// window still closes because Projects is set.
				return File.ReadAllLines(listFile).Select(line => line.Trim()).Where(line => line.Length > 0).ToList();
			}
			// Projects is checked first, so it wins when both options are given.
			if (HasOption(Resources.Global_Project))
				return new List<string> { options[Resources.Global_Project] };

			WriteLog(Resources.MainForm_The_compilation_of_the_options_was_not_recognized__Please_check_the_options_, true);
			return null;
		}

		/// <summary>
		/// One project: open, compact, load the document folders, evaluate, write the log, export,
		/// save. An error ends the run.
		/// </summary>
		bool RunBatch(string projectFile)
		{
			// A missing file returns false, which also stops the rest of a project list.
			if (!File.Exists(projectFile))
			{
				WriteLog(string.Format(Resources.MainForm_Option_project_file__The_project_file_does_not_exist_or_cannot_be_opened__Option___X_, projectFile), true);
				return false;
			}
			if (!OpenProject(projectFile, false))
				return false;

			// When both forms are given, the plus form wins, because plus is true.
			if (HasOption(Resources.Global_Compact + "+") || HasOption(Resources.Global_Compact))
			{
				if (!Compact(HasOption(Resources.Global_Compact + "+")))
					return false;
			}

			// With DX, documents that are already in a group are skipped without a message.
			var reportExisting = !HasOption("DX");
			if (HasOption("DG1"))
			{
				if (!LoadDocumentGroup(0, options["DG1"], reportExisting))
					return false;
				// The documents of group 1 are added to group 2 by reference, so they keep their
				// ids; ones already in group 2 (same DocumentId) are skipped. ToArray takes a
				// snapshot before the second group is changed. This happens before DG2, so DG2 can
				// add more documents on top.
				if (HasOption(Resources.Global_Symmetrical))
				{
					WriteLog(Resources.MainForm___One_document_folder_will_be_read_into_both_document_groups);
					WriteLog(string.Format(Resources.MainForm_Loading_document_group_1_also_into_document_group_2__X_, 1, 2));
					foreach (var document in project.DocumentGroups[0].ToArray())
					{
						if (project.DocumentGroups[1].Find(document.DocumentId) == null)
							project.DocumentGroups[1].Add(document);
					}
				}
			}
			if (HasOption("DG2"))
			{
				if (!LoadDocumentGroup(1, options["DG2"], reportExisting))
					return false;
			}

			// With a token the evaluators write their own files into the -o folder during the
			// analysis, so it is created before the evaluations run.
			if (HasOption(Resources.Global_Folder))
			{
				try
				{
					// CreateDirectory also succeeds when the folder already exists.
					Directory.CreateDirectory(options[Resources.Global_Folder]);
				}
				catch (Exception ex)
				{
					WriteLog(Resources.MainForm_An_error_occurred_while_creating_the_folder_for_batch_processing_ + " " + ex.Message, true);
					return false;
				}
			}

			if (HasOption(Resources.Global_Evaluate))
			{
				if (!Analyse())
					return false;
				// The log file is saved only after a successful evaluation.
				if (HasOption(Resources.Global_Logfile))
					logWriterControl.SaveToFile();
			}

			if (HasOption(ExportOption) && HasOption(Resources.Global_Folder))
			{
				// Results can come from this run or from results already stored in the project.
				// Having none only logs an error and does not stop the run.
				if (!project.Evaluations.Any(evaluation => evaluation.Results.Count > 0))
				{
					WriteLog(Resources.MainForm_The_results_could_not_be_exported_because_no_Evaluation_Session_was_performed_, true);
				}
				else
				{
					// A missing export plugin or a failed export ends the run.
					var csvExport = AvailableExports.Instance.Find(CsvExportTypeId);
					if (csvExport == null || !Export(csvExport))
						return false;
				}
			}

			if (HasOption(Resources.Global_Save) || HasOption(Resources.Global_Save + "!"))
			{
				WriteLog(Resources.MainForm_Saving_project);
				// Results still held in memory are written before any copy is made. With Save!
				// this flush is all that happens.
				foreach (var evaluation in project.Evaluations)
					evaluation.Results.Flush();
				if (HasOption(Resources.Global_Save) && HasOption(Resources.Global_Name))
				{
					var name = options[Resources.Global_Name];
					// A relative name is placed in Folder or else next to the project file. For
					// example, Name "out.pat" with project "C:\p\a.pat" and no Folder gives
					// "C:\p\out.pat".
					if (!Path.IsPathRooted(name))
						name = Path.Combine(HasOption(Resources.Global_Folder) ? options[Resources.Global_Folder] : Path.GetDirectoryName(project.Title), name);
					// SaveProjectAs closes the project and reopens the copy, so the copy is the
					// open project afterwards.
					if (!SaveProjectAs(name))
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Rebuilds the project file to its smallest size (VACUUM); with plus the results of every
		/// evaluation are deleted first.
		/// </summary>
		bool Compact(bool plus)
		{
			// The project title is its file path; it is used for measuring the size and for
			// reopening.
			var fileName = project.Title;
			WriteLog(string.Format(plus ? Resources.MainForm_Deleting_results_and_compact_the_project_database__X_____ : Resources.MainForm_Compacting_project_database___X______, fileName));
			var sizeBefore = new FileInfo(fileName).Length;
			WriteLog(string.Format(plus ? Resources.MainForm_Size_of_the_project_file_before_Compact_plus___X___Bytes_ : Resources.MainForm_Size_of_the_project_file_before_Compact___X___Bytes_, sizeBefore));
			try
			{
				if (plus)
				{
					// Cleared while the project is still open, so the CloseProject below flushes
					// the emptied results.
					foreach (var evaluation in project.Evaluations)
						evaluation.Results.Clear();
				}
				// The project's own connection is released before the VACUUM; it is reopened at
				// the end.
				CloseProject();
				using (var connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = fileName }.ToString()))
				{
					connection.Open();
					// VACUUM rebuilds the database file, and wal_checkpoint(TRUNCATE) moves the
					// write-ahead log into it and empties the log, so the size measured after this
					// reflects the compacted data.
					using (var command = new SQLiteCommand("VACUUM; PRAGMA wal_checkpoint(TRUNCATE);", connection))
						command.ExecuteNonQuery();
				}
				// Pooled connections would otherwise keep the file open after the using block.
				SQLiteConnection.ClearAllPools();
			}
			catch (Exception ex)
			{
				// On failure the project is still closed and false ends the run.
				WriteLog(Resources.MainForm_An_error_occurred_while_compacting_the_project_database__Processing_is_terminated_ + " " + ex.Message, true);
				return false;
			}
			var sizeAfter = new FileInfo(fileName).Length;
			WriteLog(string.Format(plus ? Resources.MainForm_Project_file_size_after_compact_plus___X___bytes_ : Resources.MainForm_Project_file_size_after_compact___X___bytes_, sizeAfter));
			// Rounded to one decimal place; for example, 2,000,000 bytes down to 1,500,000 gives
			// 25. A zero-length file reports 0 to avoid dividing by zero.
			WriteLog(string.Format(Resources.MainForm_Total_reduction___X___, sizeBefore == 0 ? 0 : Math.Round((sizeBefore - sizeAfter) * 100.0 / sizeBefore, 1)));
			// The result of reopening decides whether the batch run goes on.
			return OpenProject(fileName, false);
		}

		/// <summary>
		/// Fills a document group from a folder and its subfolders: XML document files, or the
		/// files of one type that a converter handles.
		/// </summary>
		bool LoadDocumentGroup(int groupIndex, string folder, bool reportExisting)
		{
			var group = project.DocumentGroups[groupIndex];
			// The group index is 0-based; number is the 1-based form used in messages.
			var number = groupIndex + 1;
			// Documents already in the group stay; new ones are added to them.
			if (group.Count > 0)
				WriteLog(string.Format(Resources.MainForm_The_project_already_contains__X__documents_in_document_group_Y_, group.Count, number));

			string[] files;
			try
			{
				// Every file in the folder and all its subfolders is collected, whatever its name.
				files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
			}
			catch (Exception ex)
			{
				WriteLog(Resources.MainForm_An_error_occurred_while_loading_documents__Further_processing_will_be_terminated_ + " " + ex.Message, true);
				return false;
			}
			if (files.Length == 0)
			{
				WriteLog(string.Format(Resources.MainForm_Neither_in_the_folder__X__nor_in_its_subfolders_was_a_suitable_document_found__file_extension___Y___, folder, "*.*"), true);
				WriteLog(string.Format(Resources.MainForm_Option_document_group__X___Y__No_documents_found_, "-", number), true);
				return false;
			}
			// Every file must have the same extension, compared without case: "a.XML" with "b.xml"
			// passes, while "a.xml" with "b.txt" fails.
			if (files.Select(file => Path.GetExtension(file).ToLowerInvariant()).Distinct().Count() > 1)
			{
				WriteLog(string.Format(Resources.MainForm_The_folder__0__contains_different_file_types_, folder), true);
				return false;
			}
			// XML files are read as documents directly; any other type needs a converter, found by
			// its pattern with the folder converters first.
			var xml = Path.GetExtension(files[0]).Equals(".xml", StringComparison.OrdinalIgnoreCase);
			AvailableFileConverter converter = null;
			if (!xml)
			{
				converter = FindConverter(files[0], true);
				if (converter == null)
				{
					WriteLog(string.Format(Resources.MainForm_The_specified_file_type_cannot_be_processed_automatically__File___X_, files[0]), true);
					return false;
				}
			}
			var converterTitle = xml ? "XML" : converter.Title;
			var caption = string.Format(Resources.MainForm_Loading_document_group__X____Y_, number, converterTitle);
			WriteLog(caption);

			Exception error = null;
			// RunWorkerSync shows the progress window and returns only when the delegate has
			// finished.
			var worker = new ProgressBackgroundWorker(new GenericProgressForm(caption, true));
			worker.RunWorkerSync(null, (sender, e) =>
			{
				// Messages written during loading also go to the program log. Converters get a
				// dummy progress indicator, so only the per-file progress below is shown.
				var log = new CloneLogWriter(e.ProcessController.Log, logWriterControl);
				var processController = new ProxyProcessController(e.ProcessController, log, DummyProgressIndicator.Instance);
				try
				{
					for (var i = 0; i < files.Length; i++)
					{
						e.ProcessController.CheckForPendingCancellation();
						// Integer percent: the third of eight files (i = 2) shows 25.
						e.ProcessController.Progress.Report(i * 100 / files.Length, Path.GetFileName(files[i]));
						SimpleDocument document;
						if (xml)
						{
							using (var reader = XmlReader.Create(files[i]))
								DocumentXmlReader.ReadFromXml(reader, out document);
						}
						else
						{
							document = new SimpleDocument();
							if (!converter.Convert(files[i], document, processController))
							{
								log.WriteError(string.Format(Resources.MainForm_The_document__X__could_not_be_converted_, files[i]));
								// A file that fails to convert is logged and skipped, and loading
								// goes on.
								continue;
							}
						}
						AddDocument(group, document, log, reportExisting);
					}
				}
				catch (Exception ex)
				{
					// Any exception in the loop stops loading; it is kept here and reported after
					// the worker returns.
					error = ex;
				}
			});
			if (error != null)
			{
				WriteLog(Resources.MainForm_An_error_occurred_while_loading_documents__Further_processing_will_be_terminated_ + " " + error.Message, true);
				return false;
			}
			// The count is the group's total, including documents that were there before.
			WriteLog(string.Format(Resources.MainForm_Number_of_documents_in_document_group__X____Y_, number, converterTitle) + group.Count);
			return true;
		}
	}
}
