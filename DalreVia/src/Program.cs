using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using GenericHelpers.CommandLine;
using Mono.Options;

using DalreVia.Plugins;
using DalreVia.Properties;

namespace DalreVia
{
	static class Program
	{
		/// <summary>
		/// What the plug-in scan reported; the main window shows it in its log.
		/// </summary>
		internal static readonly List<string> ScanLog = new List<string>();

		/// <summary>
		/// The options are parsed first: only the first call reports help and unknown options.
		/// Without options the program starts interactively (a lone project path is opened), with
		/// options it runs them as a batch in the main window.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			var extra = new List<string>();
			Dictionary<string, string> options;
			try
			{
				options = CommandLineOptionSet.GetCommandLineArgument(ref extra);
			}
			catch (OptionException e)
			{
				Console.WriteLine(Resources.Program_One_or_more_options_for_the_batch_mode_could_not_be_recognized_);
				Console.WriteLine(e.Message);
				return;
			}
			if (options.ContainsKey(Resources.Global_Help))
			{
				CommandLineOptionSet.ShowHelp();
				return;
			}
			if (options.ContainsKey(Resources.Global_Unknown_Option))
			{
				Console.WriteLine(Resources.Program_One_or_more_options_for_the_batch_mode_could_not_be_recognized_);
				Console.WriteLine(options[Resources.Global_Unknown_Option]);
				return;
			}

			// Windows Forms needs a display from here on; help and option errors above do not.
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			ScanPlugins(Path.GetDirectoryName(Application.ExecutablePath));
			Application.Run(new MainForm(options, extra));
		}

		/// <summary>
		/// Fills the five plug-in registries from the assemblies of a folder. This must happen
		/// before a project opens, which looks its modules up there.
		/// </summary>
		internal static void ScanPlugins(string folder)
		{
			ScanLog.Add(Resources.MainForm_Searching_for_Converter_Modules___);
			AvailableFileConverters.Instance.Scan(folder);
			ScanLog.Add(Resources.MainForm_Searching_for_Evaluation_Modules___);
			AvailableEvaluators.Instance.Scan(folder);
			ScanLog.Add(Resources.MainForm_Searching_for_Filter_Modules___);
			AvailableFilters.Instance.Scan(folder);
			ScanLog.Add(Resources.MainForm_Searching_for_Export_Modules___);
			AvailableExports.Instance.Scan(folder);
			ScanLog.Add(Resources.MainForm_Searching_for_Viewer_Modules___);
			AvailableViewers.Instance.Scan(folder);
		}
	}
}
