/*
 * The main window holds the one open Project, shows it in ProjectControl and shows the program log
 * in a LogWriter control. It also carries out the view's document, evaluation and analysis events
 * and the File, Export, View and Extras menus. OpenProject sets the project and hands it to the
 * view, CloseProject flushes evaluation results and disposes the tables, and UpdateState then
 * brings the title and menu states in line. Converting documents and running evaluations go
 * through ProgressBackgroundWorker.RunWorkerSync behind a progress window, with their log copied
 * into the program log. Any command-line option switches to batch mode, where messages go to the
 * log and the console instead of message boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using GenericHelpers;
using GenericHelpers.Progress;
using GenericHelpers.Progress.Gui;

using DalreVia.Documents;
using DalreVia.Gui;
using DalreVia.Plugins;
using DalreVia.Plugins.Logging;
using DalreVia.Projects;
using DalreVia.Properties;

namespace DalreVia
{
	/// <summary>
	/// The program's main window: the project view, the program log and the menus. It carries out
	/// every job the project view asks for; the view itself never changes the project.
	/// </summary>
	partial class MainForm : Form
	{
		const string ProjectFileFilter = "DalreVia project (*.pat)|*.pat";

		/// <summary>
		/// Command-line options by key; any entry at all turns on batch mode.
		/// </summary>
		readonly Dictionary<string, string> options;
		/// <summary>
		/// Further command-line arguments; only a list of exactly two is used, and its second entry
		/// is opened as a project.
		/// </summary>
		readonly List<string> extra;
		readonly bool batchMode;
		readonly MenuStrip menuStrip = new MenuStrip();
		readonly ToolStripMenuItem exportMenu = new ToolStripMenuItem("&Export");
		readonly ToolStripMenuItem viewMenu = new ToolStripMenuItem("&View");
		readonly ToolStripMenuItem saveAsMenuItem = new ToolStripMenuItem("Save &As...");
		readonly ToolStripMenuItem closeMenuItem = new ToolStripMenuItem("&Close");
		readonly ProjectControl projectControl = new ProjectControl();
		readonly LogWriter logWriterControl = new LogWriter();
		/// <summary>
		/// Null while no project is open; UpdateState disables the menu items that need one.
		/// </summary>
		Project project;

		/// <summary>
		/// No options, so the window runs interactively.
		/// </summary>
		public MainForm() : this(new Dictionary<string, string>(), new List<string>())
		{
		}

		/// <summary>
		/// Options present mean batch mode (see MainForm.Batch.cs); a lone project path in extra is
		/// opened once the window shows.
		/// </summary>
		public MainForm(Dictionary<string, string> options, List<string> extra)
		{
			this.options = options;
			this.extra = extra;
			// Fixed at construction; Report and WriteLog branch on it.
			batchMode = options.Count > 0;

			Text = Application.ProductName;
			ClientSize = new System.Drawing.Size(900, 640);
			StartPosition = FormStartPosition.CenterScreen;

			BuildMenus();
			projectControl.Dock = DockStyle.Fill;
			logWriterControl.Dock = DockStyle.Bottom;
			logWriterControl.Height = 140;
			// In WinForms, docking works from the last added control to the first. The menu
			// therefore takes the top, the log the bottom, and the project view fills what is
			// left.
			Controls.Add(projectControl);
			Controls.Add(logWriterControl);
			Controls.Add(menuStrip);
			MainMenuStrip = menuStrip;

			projectControl.DocumentAdd += ProjectControl_DocumentAdd;
			projectControl.DocumentRemove += ProjectControl_DocumentRemove;
			projectControl.DocumentCopy += ProjectControl_DocumentCopy;
			projectControl.EvaluationAdd += ProjectControl_EvaluationAdd;
			projectControl.EvaluationCopy += ProjectControl_EvaluationCopy;
			projectControl.EvaluationRemove += ProjectControl_EvaluationRemove;
			projectControl.EvaluationProperties += ProjectControl_EvaluationProperties;
			projectControl.AnalyseStart += ProjectControl_AnalyseStart;

			// Quiet hides the window by making it fully transparent and leaving it out of the
			// taskbar. The form is still shown, so Shown still starts the batch run.
			if (batchMode && options.ContainsKey(Resources.Global_Quiet))
			{
				Opacity = 0;
				ShowInTaskbar = false;
			}
			Shown += MainForm_Shown;
			// Closing the window also flushes and closes the open project, including the last
			// project of a batch run.
			FormClosed += (sender, e) => CloseProject();
			// No project is open yet, so this disables the project menus and shows the untitled
			// caption.
			UpdateState();
		}

		internal Project Project
		{
			get { return project; }
		}

		internal ILogWriter Log
		{
			get { return logWriterControl; }
		}

		void MainForm_Shown(object sender, EventArgs e)
		{
			// Lines collected by Program.ScanLog before the window existed are copied into the log
			// first.
			foreach (var line in Program.ScanLog)
				logWriterControl.Write(line);
			if (batchMode)
				RunBatch();
			else if (extra.Count == 2)
				OpenProject(extra[1], false);
		}

		#region Messages

		/// <summary>
		/// Interactively a message box; in batch mode the log and the console, so that no modal box
		/// stops the run.
		/// </summary>
		internal void Report(string text, MessageBoxIcon icon = MessageBoxIcon.Information)
		{
			if (batchMode)
			{
				// Only the Error icon is logged as an error; warnings and information are logged
				// as plain lines.
				WriteLog(text, icon == MessageBoxIcon.Error);
				return;
			}
			logWriterControl.Write(text);
			MessageBox.Show(this, text, Application.ProductName, MessageBoxButtons.OK, icon);
		}

		internal void ReportError(string text, Exception ex)
		{
			Report(text + " " + ex.Message, MessageBoxIcon.Error);
		}

		/// <summary>
		/// The program log; in batch mode every line also goes to the console.
		/// </summary>
		internal void WriteLog(string text, bool error = false)
		{
			if (error)
				logWriterControl.WriteError(text);
			else
				logWriterControl.Write(text);
			if (batchMode)
				Console.WriteLine(text);
		}

		#endregion

		#region Menus

		void BuildMenus()
		{
			var fileMenu = new ToolStripMenuItem("&File");
			fileMenu.DropDownItems.Add(new ToolStripMenuItem("&New...", null, (s, e) => NewProject()));
			fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Open...", null, (s, e) => OpenProject()));
			saveAsMenuItem.Click += (s, e) => SaveProjectAs();
			fileMenu.DropDownItems.Add(saveAsMenuItem);
			closeMenuItem.Click += (s, e) => CloseProject();
			fileMenu.DropDownItems.Add(closeMenuItem);
			fileMenu.DropDownItems.Add(new ToolStripSeparator());
			fileMenu.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, (s, e) => Close()));

			// Each menu item's click handler keeps its own plugin.
			foreach (var export in AvailableExports.Instance)
			{
				var plugin = export;
				exportMenu.DropDownItems.Add(new ToolStripMenuItem(plugin.Title, null, (s, e) => Export(plugin)));
			}

			foreach (var viewer in AvailableViewers.Instance)
			{
				var plugin = viewer;
				viewMenu.DropDownItems.Add(new ToolStripMenuItem(plugin.Title, null, (s, e) => View(plugin)));
			}

			var extrasMenu = new ToolStripMenuItem("E&xtras");
			extrasMenu.DropDownItems.Add(new ToolStripMenuItem("Configure notifications...", null,
				(s, e) => new ConfigureNotifications().ShowDialog(this)));
			// The five plugin lists are cast to AvailablePlugin so they can be joined; every
			// plugin of any kind that has global parameters gets an Extras entry.
			var plugins = AvailableFileConverters.Instance.Cast<AvailablePlugin>()
				.Concat(AvailableEvaluators.Instance).Concat(AvailableFilters.Instance)
				.Concat(AvailableExports.Instance).Concat(AvailableViewers.Instance);
			foreach (var globalPlugin in plugins.Where(p => p.HasGlobalParameters))
			{
				var plugin = globalPlugin;
				extrasMenu.DropDownItems.Add(new ToolStripMenuItem(plugin.Title + "...", null, (s, e) => plugin.GlobalConfiguration()));
			}
			// Starts from the view's current setting and writes every change back to it.
			var toolTipsItem = new ToolStripMenuItem("Show tooltips") { CheckOnClick = true, Checked = projectControl.ShowToolTips };
			toolTipsItem.CheckedChanged += (s, e) => projectControl.ShowToolTips = toolTipsItem.Checked;
			extrasMenu.DropDownItems.Add(toolTipsItem);

			menuStrip.Items.AddRange(new ToolStripItem[] { fileMenu, exportMenu, viewMenu, extrasMenu });
		}

		void UpdateState()
		{
			Text = Application.ProductName + " - " + (project != null ? project.Title : Resources.Global_Untitled_project);
			// Enabled only with an open project and at least one plugin of that kind.
			exportMenu.Enabled = project != null && exportMenu.DropDownItems.Count > 0;
			viewMenu.Enabled = project != null && viewMenu.DropDownItems.Count > 0;
			saveAsMenuItem.Enabled = project != null;
			closeMenuItem.Enabled = project != null;
		}

		#endregion

		#region File menu

		void NewProject()
		{
			using (var dialog = new SaveFileDialog { Filter = ProjectFileFilter, OverwritePrompt = true, Title = Resources.MainForm_Creating_new_project___ })
			{
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				// The old project is closed only after the dialog is confirmed; create true makes
				// a new file.
				CloseProject();
				OpenProject(dialog.FileName, true);
			}
		}

		void OpenProject()
		{
			using (var dialog = new OpenFileDialog { Filter = ProjectFileFilter, Title = Resources.MainForm_Open_project_file__ })
			{
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				CloseProject();
				OpenProject(dialog.FileName, false);
			}
		}

		/// <summary>
		/// Creates or opens a project file and shows it; an older file is converted on the way.
		/// </summary>
		internal bool OpenProject(string fileName, bool create)
		{
			try
			{
				WriteLog(string.Format(Resources.MainForm_Opening__X_____, fileName));
				// A DummyProcessController is passed, so opening shows no progress.
				project = new Project(fileName, new DummyProcessController(), create);
			}
			catch (Exception ex)
			{
				// After a failure no project is open; the interactive callers have already closed
				// the previous one.
				project = null;
				ReportError(Resources.MainForm_An_error_occurred_while_opening_the_project_file__Further_processing_is_terminated, ex);
				UpdateState();
				return false;
			}
			projectControl.Project = project;
			UpdateState();
			return true;
		}

		void SaveProjectAs()
		{
			if (project == null)
				return;
			using (var dialog = new SaveFileDialog { Filter = ProjectFileFilter, OverwritePrompt = true, Title = Resources.MainForm_Saving_project_file })
			{
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				SaveProjectAs(dialog.FileName);
			}
		}

		/// <summary>
		/// Every change is already in the project file, so saving under another name copies the
		/// closed file and opens the copy.
		/// </summary>
		internal bool SaveProjectAs(string fileName)
		{
			// The title is the current file path.
			var oldFileName = project.Title;
			try
			{
				WriteLog(Resources.MainForm_Saving_project_file);
				CloseProject();
				// Full paths are compared so that saving under the current name skips copying the
				// file onto itself.
				if (!string.Equals(Path.GetFullPath(oldFileName), Path.GetFullPath(fileName)))
					File.Copy(oldFileName, fileName, true);
			}
			catch (Exception ex)
			{
				ReportError(Resources.MainForm_An_error_occurred_while_saving_the_project_file__Further_processing_is_terminated_, ex);
				// The old file is reopened whether or not the copy was made; false is returned
				// either way.
				OpenProject(oldFileName, false);
				return false;
			}
			return OpenProject(fileName, false);
		}

		/// <summary>
		/// Writes the results still held in memory and closes the file.
		/// </summary>
		internal void CloseProject()
		{
			if (project == null)
				return;
			WriteLog(Resources.MainForm_Closing_project);
			// The view is detached before the results are written and the tables disposed.
			projectControl.Project = null;
			foreach (var evaluation in project.Evaluations)
				evaluation.Results.Flush();
			// Disposing the tables releases the project's database file; after that, only a new
			// OpenProject gives access again.
			project.Tables.Dispose();
			project = null;
			UpdateState();
		}

		#endregion

		#region Export, View

		internal bool Export(AvailableExport export)
		{
			try
			{
				WriteLog(Resources.MainForm_Exporting_results);
				export.Export(project);
				return true;
			}
			catch (Exception ex)
			{
				ReportError(Resources.MainForm_An_error_occurred_during_the_export__Further_processing_is_terminated_, ex);
				return false;
			}
		}

		void View(AvailableViewer viewer)
		{
			try
			{
				viewer.View(project, new ViewerParameters(project.Tables, viewer.TypeId));
			}
			catch (Exception ex)
			{
				ReportError(Resources.Global_Error + ":", ex);
			}
		}

		#endregion

		#region Documents

		/// <summary>
		/// Files come from a drop, from a folder (Ctrl+click; with Shift also its subfolders) or
		/// from the file dialog, whose chosen filter picks the converter.
		/// </summary>
		internal void ProjectControl_DocumentAdd(object sender, ProjectControl.DocumentAddEventArgs e)
		{
			var converters = AvailableFileConverters.Instance;
			string[] files;
			AvailableFileConverter chosen = null;
			var folderSelection = false;
			// Dropped files come in FileList; otherwise the Ctrl key at the time of the request
			// picks folder selection over the file dialog.
			if (e.FileList != null)
			{
				files = e.FileList;
			}
			else if ((ModifierKeys & Keys.Control) == Keys.Control)
			{
				var recursive = (ModifierKeys & Keys.Shift) == Keys.Shift;
				using (var dialog = new FolderBrowserDialog { Description = Resources.Global_Please_select_a_folder_ })
				{
					if (dialog.ShowDialog(this) != DialogResult.OK || !Directory.Exists(dialog.SelectedPath))
						return;
					// In folder mode a converter is looked up for each file, and files that no
					// converter matches are skipped without a message.
					files = Directory.GetFiles(dialog.SelectedPath, "*",
						recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
				}
				folderSelection = true;
			}
			else
			{
				// Only converters without tool tip info are offered as dialog filters; a final All
				// Files entry is added.
				var fileConverters = converters.Where(c => string.IsNullOrEmpty(c.ToolTipInfo)).ToList();
				var filter = string.Join("|", fileConverters.Select(c => c.SourceDescription + "|" + FilterPatterns(c.Filter)));
				filter += (filter.Length > 0 ? "|" : "") + Resources.MainForm_Convert__All_Files____ + "|*.*";
				using (var dialog = new OpenFileDialog { Multiselect = true, Filter = filter })
				{
					if (dialog.ShowDialog(this) != DialogResult.OK)
						return;
					files = dialog.FileNames;
					// FilterIndex is 1-based. With three converters, filters 1 to 3 pick a
					// converter for all files, while 4 (All Files) leaves chosen null so each file
					// is matched by its pattern.
					if (dialog.FilterIndex >= 1 && dialog.FilterIndex <= fileConverters.Count)
						chosen = fileConverters[dialog.FilterIndex - 1];
				}
			}

			var worker = new ProgressBackgroundWorker(new GenericProgressForm(Resources.MainForm_Converting_and_adding_documents___, true));
			worker.RunWorkerSync(null, (s, args) =>
			{
				var log = new CloneLogWriter(args.ProcessController.Log, logWriterControl);
				var processController = new ProxyProcessController(args.ProcessController, log, DummyProgressIndicator.Instance);
				for (var i = 0; i < files.Length; i++)
				{
					args.ProcessController.CheckForPendingCancellation();
					var file = files[i];
					// Integer percent of the files handled so far, e.g. file 2 of 4 (i = 1) shows
					// 25.
					args.ProcessController.Progress.Report(i * 100 / files.Length, string.Format(Resources.MainForm_Convert_and_add_document___X_, Path.GetFileName(file)));
					var converter = chosen ?? FindConverter(file, folderSelection);
					if (converter == null)
					{
						if (!folderSelection)
							log.WriteError(string.Format(Resources.MainForm_The_specified_file_type_cannot_be_processed_automatically__File___X_, file));
						continue;
					}
					try
					{
						var document = new SimpleDocument();
						if (!converter.Convert(file, document, processController))
						{
							log.WriteError(string.Format(Resources.MainForm_The_document__X__could_not_be_converted_, file));
							continue;
						}
						// Existing documents are always reported here, unlike the batch option DX.
						AddDocument(e.DocumentList, document, log, true);
					}
					catch (CancelException)
					{
						// A cancellation is passed on so the whole worker stops; any other error
						// only skips this file.
						throw;
					}
					catch (Exception ex)
					{
						log.WriteException(string.Format(Resources.MainForm_The_document__X__could_not_be_converted_, file), ex);
					}
				}
			});
		}

		/// <summary>
		/// A document already in the group is reported (unless told not to) and skipped; a document
		/// new to the project takes the project's next integer id, by which its results are kept.
		/// </summary>
		internal bool AddDocument(GroupDocumentList group, SimpleDocument document, ILogWriter log, bool reportExisting)
		{
			// Duplicates are detected by DocumentId within the group, and the document is not
			// added.
			if (group.Find(document.DocumentId) != null)
			{
				if (reportExisting)
					log.Write(string.Format(Resources.MainForm_The_document___X___already_exists_in_the_document_group_, document.Title));
				return false;
			}
			// A document the project already knows (for instance from the other group) gets no new
			// number. Otherwise, with NextDocumentId at 7, the document gets 7 and the counter
			// moves to 8.
			if (project.Documents.Find(document.DocumentId) == null)
			{
				document.DocumentIdInt = project.NextDocumentId;
				project.NextDocumentId++;
			}
			group.Add(document);
			return true;
		}

		/// <summary>
		/// The first converter whose file pattern matches; for a folder the folder converters
		/// (the ones with a tool tip) come first.
		/// </summary>
		internal static AvailableFileConverter FindConverter(string fileName, bool folderSelection)
		{
			// OrderBy is stable and sorts key 0 first. With folderSelection true, converters with
			// tool tip info get 0; with false, those without it get 0. Within each class the
			// registration order is kept.
			var converters = AvailableFileConverters.Instance
				.OrderBy(c => folderSelection == string.IsNullOrEmpty(c.ToolTipInfo) ? 1 : 0);
			return converters.FirstOrDefault(c => FilterMatches(c.Filter, fileName));
		}

		/// <summary>
		/// The pattern parts of a file dialog filter ("Text|*.txt" gives "*.txt").
		/// </summary>
		static string FilterPatterns(string filter)
		{
			var parts = (filter ?? string.Empty).Split('|');
			// Odd-indexed parts are the patterns: "Word|*.doc;*.docx|Text|*.txt" gives
			// "*.doc;*.docx;*.txt". A filter with no '|' is taken whole, and null gives an empty
			// string.
			return string.Join(";", parts.Where((part, index) => index % 2 == 1 || parts.Length == 1));
		}

		static bool FilterMatches(string filter, string fileName)
		{
			// Only the file name is matched, never the folder part.
			var name = Path.GetFileName(fileName);
			foreach (var pattern in FilterPatterns(filter).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// Wildcards become an anchored regex: "*.txt" becomes ^.*\.txt$, matched without
				// case, so "Report.TXT" matches.
				var regex = "^" + Regex.Escape(pattern.Trim()).Replace("\\*", ".*").Replace("\\?", ".") + "$";
				if (Regex.IsMatch(name, regex, RegexOptions.IgnoreCase))
					return true;
			}
			return false;
		}

		internal void ProjectControl_DocumentRemove(object sender, ProjectControl.DocumentRemoveEventArgs e)
		{
			// The selection is live and shrinks while documents are removed.
			foreach (var document in e.Documents.Cast<DalreVia.Plugins.Documents.IReadOnlyDocument>().ToArray())
			{
				try
				{
					e.DocumentList.Remove(document);
				}
				catch (Exception ex)
				{
					// An error is reported for that document only; the remaining ones are still
					// removed.
					ReportError(string.Format(Resources.MainForm_The_document___X___could_not_be_removed_, document.Title), ex);
				}
			}
		}

		/// <summary>
		/// The project's document is put into the other group; it keeps its id.
		/// </summary>
		internal void ProjectControl_DocumentCopy(object sender, ProjectControl.DocumentCopyEventArgs e)
		{
			foreach (var document in e.Documents.Cast<DalreVia.Plugins.Documents.IReadOnlyDocument>().ToArray())
			{
				// Documents already in the target group, by DocumentId, are left out.
				if (e.DocumentList.Find(document.DocumentId) == null)
					e.DocumentList.Add(document);
			}
		}

		#endregion

		#region Evaluations

		/// <summary>
		/// A new evaluation that leaves its properties dialog by Cancel is removed again.
		/// </summary>
		internal void ProjectControl_EvaluationAdd(object sender, ProjectControl.EvaluationAddEventArgs e)
		{
			var evaluation = new Evaluation(Guid.NewGuid(), Resources.Global_Untitled_Evaluation_Session, project);
			// The evaluation is added before the dialog and removed again on any result other than
			// OK.
			e.EvaluationList.Add(evaluation);
			WriteLog(string.Format(Resources.MainForm_New_Evaluation_Session___X_, evaluation.Title));
			if (ShowEvaluationProperties(evaluation) != DialogResult.OK)
				e.EvaluationList.Remove(evaluation);
		}

		internal void ProjectControl_EvaluationCopy(object sender, ProjectControl.EvaluationCopyEventArgs e)
		{
			// Null means no evaluation is selected, and nothing is copied.
			if (e.Evaluation == null)
				return;
			try
			{
				WriteLog(string.Format(Resources.MainForm_Copying_Evaluation_Session___, e.Evaluation.Title));
				// The copy gets a new Guid and the same title, and is built from the source
				// evaluation.
				e.EvaluationList.Add(new Evaluation(Guid.NewGuid(), e.Evaluation.Title, e.Evaluation));
			}
			catch (Exception ex)
			{
				ReportError(string.Format(Resources.MainForm_The_Evaluation_Session___X___could_not_be_copied_, e.Evaluation.Title), ex);
			}
		}

		internal void ProjectControl_EvaluationRemove(object sender, ProjectControl.EvaluationRemoveEventArgs e)
		{
			try
			{
				WriteLog(string.Format(Resources.MainForm_Removing_Evaluation_Session___, e.Evaluation.Title));
				e.EvaluationList.Remove(e.Evaluation);
			}
			catch (Exception ex)
			{
				ReportError(string.Format(Resources.MainForm_The_Evaluation_Session___X___could_not_be_removed_, e.Evaluation.Title), ex);
			}
		}

		internal void ProjectControl_EvaluationProperties(object sender, ProjectControl.EvaluationPropertiesEventArgs e)
		{
			ShowEvaluationProperties(e.Evaluation);
		}

		DialogResult ShowEvaluationProperties(Evaluation evaluation)
		{
			using (var dialog = new EvaluationPropertiesForm(evaluation))
			{
				return dialog.ShowDialog(this);
			}
		}

		#endregion

		#region Analysis

		internal void ProjectControl_AnalyseStart(object sender, ProjectControl.AnalyseStartEventArgs e)
		{
			Analyse();
		}

		/// <summary>
		/// Runs every evaluation on a worker thread behind the progress window; its Cancel stops the
		/// running evaluation and skips the rest. Returns true when all of them completed.
		/// </summary>
		internal bool Analyse()
		{
			// Without documents nothing runs; in batch mode Report turns the warning into a log
			// line.
			if (project.DocumentCount == 0)
			{
				Report(Resources.MainForm_The_Evaluation_Session_cannot_be_started_because_there_are_no_documents_to_process_, MessageBoxIcon.Warning);
				return false;
			}
			// A snapshot of the evaluations, used both for running and for the notification text.
			var evaluations = project.Evaluations.ToArray();
			var completed = false;
			var worker = new ProgressBackgroundWorker(new GenericProgressForm(Resources.MainForm_Starting_Evaluation_Session, true));
			worker.RunWorkerSync(null, (s, args) =>
			{
				var outside = new ProxyProcessController(args.ProcessController, new CloneLogWriter(args.ProcessController.Log, logWriterControl), null);
				try
				{
					foreach (var evaluation in evaluations)
						evaluation.Evaluate(outside, DummyProgressIndicator.Instance);
					completed = true;
				}
				catch (Exception ex) when (batchMode && !(ex is CancelException) && !(ex.InnerException is CancelException))
				{
					// In batch mode no error dialog may block the run.
					WriteLog(Resources.MainForm_An_error_occurred_during_the_Evaluation_Session__The_processing_is_terminated_ + " " + ex.Message, true);
				}
			});
			// An incomplete run sends no mail, and in batch mode it also skips saving the log
			// file.
			if (!completed)
				return false;
			WriteLog(Resources.MainForm_Evaluation_Sessions_Completed);
			// A mail is sent only when notifications are configured for successful evaluations.
			if (ConfigureNotifications.CheckEmailNotification(ConfigureNotifications.NotificationLevel.SuccessfulEvaluations))
			{
				var body = new System.Text.StringBuilder();
				// The singular or plural text is chosen by the number of evaluations; each title
				// is then listed on its own line.
				body.AppendLine(string.Format(evaluations.Length == 1
					? Resources.MainForm_This_is_the_Evaluation_Session_that_has_just_been_successfully_completed_on_computer___X___
					: Resources.MainForm_These_are_the_Evaluation_Sessions_that_have_just_been_successfully_completed_on_computer___X___,
					SystemInformation.ComputerName));
				foreach (var evaluation in evaluations)
					body.AppendLine(" * " + evaluation.Title);
				ConfigureNotifications.SendMail(string.Format(Resources.MainForm_The_DalreVia_reports__Processing_completed_successfully__Message_from_PC___X__, SystemInformation.ComputerName), body.ToString());
			}
			return true;
		}

		#endregion
	}
}
