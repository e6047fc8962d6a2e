using System;
using System.Collections.Generic;
using DalreVia.Plugins;
using DalreVia.Plugins.Exports;
using DalreVia.Plugins.Evaluation;
using DalreVia.Plugins.Documents;

namespace BasicExports
{
	public static class ExtensionMethods
	{
		public static string RemoveComma(this string str)
		{
			return str.Replace(",", string.Empty);
		}
	}

	public class ProjectInfoExport : PluginBase, IExport
	{
		/// <summary>
		/// The value returned as TypeId; changing it gives the plugin a different identity.
		/// </summary>
		private readonly Guid typeId = new Guid("89AF4D76-CB4A-4ac9-B2BF-EB42D0A52A57");

		public override Guid TypeId
		{
			get { return typeId; }
		}

		public override string Title
		{
			get { return Properties.Resources.ProjectInfoExport_Project_Information; }
		}

		public override string Description
		{
			get { return Properties.Resources.ProjectInfoExport_Exports_the_Project_Information_; }
		}

		/// <summary>
		/// Displays a list of information about evaluation programs used in specific projects
		/// along with a list of valid results for the current evaluation context.
		/// </summary>
		/// <param name="project">The current <see cref="IProject"/></param>
		public void Export(IProject project)
		{
			//create a text table to be applied to a simple viewer
			var lines = new List<string>();

			//Append project information
			lines.Add(string.Format(Properties.Resources.ProjectInfoExport_Project___0_, project.Title));
			lines.Add(string.Empty);

			//Append a list of document groups (types) that define project context
			lines.Add(Properties.Resources.ProjectInfoExport____Project_Configuration___);

			for (var i = 0; i < project.DocumentGroups.Length; i++)
			{
				// Group numbers shown are 1-based, so the first group prints as 1.
				lines.Add(string.Format(Properties.Resources.ProjectInfoExport_Document_Group__0__, i + 1));

				foreach (IReadOnlyDocument doc in project.DocumentGroups[i])
				{
					// Falls back to a "no title" text when the document's metadata has no "Title"
					// key.
					var title = doc.Meta.Values.ContainsKey("Title") ? doc.Meta.Values["Title"] : Properties.Resources.Global_No_Title;
					lines.Add(" " + doc.Title + " (" + title + ")");
				}

				lines.Add(string.Empty);
			}

			lines.Add(string.Empty);

			//Iterate through project evaluations
			int numFilters = 0;
			int sessionCount = 0;

			foreach(IEvaluation evaluation in project.Evaluations)
			{
				lines.Add(string.Format(Properties.Resources.ProjectInfoExport_Evaluation_Session___0____1_, sessionCount, evaluation.Title));

				//Filters
				lines.Add(Properties.Resources.ProjectInfoExport_Filter___Filter_Settings_);

				// Reset for each session so filter numbering restarts at 1. The count also decides
				// whether the "no filters" line is shown.
				numFilters = 0;

				foreach(IParametrizedPluginInformation filter in evaluation.Filters)
				{
					numFilters++;
					lines.Add($"Filter #{numFilters}: {filter.Title}");
					AddPluginInformation(lines, filter);
				}

				if (numFilters == 0)
				{
					lines.Add(Properties.Resources.ProjectInfoExport___No_filters_defined__);
				}

				lines.Add(string.Empty);

				//Evaluator
				lines.Add(Properties.Resources.ProjectInfoExport_Evaluation_Module___Settings_);
				lines.Add(string.Format(Properties.Resources.ProjectInfoExport_Evaluation_Module___0_, evaluation.Evaluator.Title));
				AddPluginInformation(lines, evaluation.Evaluator);

				//Results
				lines.Add(string.Empty);
				lines.Add(Properties.Resources.ProjectInfoExport_Evaluation_Session_);
				lines.Add(string.Format(Properties.Resources.ProjectInfoExport_There_were__X__valid_results_calculated, evaluation.Results.Count));

				lines.Add(string.Empty);
				sessionCount++;
			}

			//Evaluation Log display
			foreach(IEvaluation evaluation in project.Evaluations)
			{
				// Log entries from every session are appended after all session summaries, in
				// evaluation order, not interleaved with them.
				foreach(DalreVia.Plugins.Logging.LogEntry entry in evaluation.Log.Entries)
				{
					// Date and time are formatted separately, and the time uses hyphens (e.g.
					// 14-05-09), not colons.
					lines.Add(entry.Timestamp.ToString("yyyy-MM-dd") + "  " + entry.Timestamp.ToString("HH-mm-ss") + " - " + entry.Message);
				}
			}

			var viewer = new SimpleTextViewer
			{
				Lines = lines.ToArray(),
				Text = Properties.Resources.ProjectInfoExport_Project_Information,
			};

			// ShowDialog is modal, so Export returns only after the viewer is closed.
			viewer.ShowDialog();
		}

		/// <summary>
		/// Adds plugin information for a given parameterized plugin to a text string used for text display.
		/// </summary>
		/// <param name="lines">The list of text lines to add to.</param>
		/// <param name="info">The reference to information for a parameterized plugin found in project context.</param>
		private static void AddPluginInformation(List<string> lines, IParametrizedPluginInformation info)
		{
			lines.Add(" Version: " + (info.IsAvailable ? info.Version : null));
			lines.Add(" TypeId: " + info.TypeId);
			lines.Add(Properties.Resources.ProjectInfoExport_Description__ + info.Description);

			// Unavailable plugins are still listed with their type id and settings, plus this
			// note; their version is unknown.
			if (!info.IsAvailable)
			{
				lines.Add(Properties.Resources.ProjectInfoExport__The_plugin_is__not__available_on_this_system_);
			}

			// Non-parameterized plugins get one fixed line instead of an empty settings list.
			if (info.IsParameterized)
			{
				foreach (string param in info.FormattedParameters)
				{
					lines.Add(Properties.Resources.ProjectInfoExport_Setting__ + param);
				}
			}
			else
			{
				lines.Add(Properties.Resources.ProjectInfoExport__Settings__No_settings_necessary_);
			}

			lines.Add(string.Empty);
		}
	}
}
