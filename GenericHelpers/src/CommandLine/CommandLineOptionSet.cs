/*
 * Parses the process's command-line arguments with a Mono.Options OptionSet into a static
 * dictionary keyed by resource strings or fixed names, and returns that stored result on later
 * calls. GetCommandLineArgument builds the option table, runs the parse, and then checks the
 * leftover arguments. If help was given, or there are unrecognised leftovers, the first call
 * returns a one-entry dictionary instead. ShowHelp prints the descriptions of the table built by
 * the most recent parse, so it is meant to follow a GetCommandLineArgument call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GenericHelpers.Properties;
using Mono.Options;

namespace GenericHelpers.CommandLine
{
    /// <summary>
    /// Utility metods for processing command line parameters.
    /// </summary>
    public static class CommandLineOptionSet
    {
        /// <summary>
        /// Collects the parsed options; nothing in this class clears it, so a non-empty dictionary
        /// also marks that a parse has run.
        /// </summary>
        private static readonly Dictionary<string, string> CommandLineParameters = new Dictionary<string, string>();
        /// <summary>
        /// Holds the arguments the last parse did not match; being non-empty also marks that a
        /// parse has run.
        /// </summary>
        private static List<string> extraArguments = new List<string>();
        /// <summary>
        /// Kept so ShowHelp can print the table; each uncached parse replaces it.
        /// </summary>
        private static OptionSet myOptionSet = new OptionSet();

        /// <summary>
        /// Get a dictionary with all the passed command line parameters
        /// </summary>
        /// <returns>A dictionary with 'Title' - 'Value' pairs</returns>
        public static Dictionary<string, string> GetCommandLineArgument()
        {
            // The static leftover field itself is passed by ref, so the extra output just assigns
            // that field to itself.
            return GetCommandLineArgument(ref extraArguments);
        }

        /// <summary>
        /// Output the command line help.
        /// </summary>
        public static void ShowHelp()
        {
            Console.WriteLine();
            Console.WriteLine(Resources.CommandLineOptionSet_Usage_dalrevia__OPTIONS_);
            Console.WriteLine();
            Console.WriteLine(Resources.CommandLineOptionSet_Command_line_options);
            // Before any parse this table is empty, so only the headings print.
            myOptionSet.WriteOptionDescriptions(Console.Out);
        }

        /// <summary>
        /// Get a dictionary with all the passed command line parameters
        /// </summary>
        /// <returns>A dictionary with 'Title' - 'Value' pairs</returns>
        public static Dictionary<string, string> GetCommandLineArgument(ref List<string> extra)
        {
            // A stored option or a stored leftover means an earlier parse ran, so its result is
            // returned without reading the command line again. On this path the help and
            // unknown-option dictionaries built below are not rebuilt, and the caller gets the
            // full stored dictionary.
            if (CommandLineParameters.Count != 0 || extraArguments.Count != 0)
            {
                // Ausgabe; die Dictionary 'CommandLineParameters' ist nicht leer
                extra = extraArguments;
                return CommandLineParameters;
            }

            // Each entry is a prototype, a description and a handler. In the prototype, '|'
            // separates alias names and a trailing '=' makes a value required; entries without '='
            // are flags.
            myOptionSet = new OptionSet
            {
                {
                    "o|Ordner=|Folder=", Resources.CommandLineOptionSet_Output_folder_for_the_current_batch_run,
                    v =>
                    {
                        // Every handler follows this pattern: the first occurrence of an option
                        // stores its value, and a repeat keeps the first value and prints the
                        // duplicate notice with the new value.
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Folder))
                        {
                            CommandLineParameters.Add(Resources.Global_Folder, v);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "p|Projekt=|Project=", Resources.CommandLineOptionSet_DalreVia_Project,
                    v =>
                    {
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Project))
                        {
                            CommandLineParameters.Add(Resources.Global_Project, v);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "1|DG1=", Resources.CommandLineOptionSet_Folder_with_XML_files_for_document_group_1,
                    v =>
                    {
                        // DG1 and DG2 are stored under these literal keys rather than resource
                        // strings, so callers must look them up by the same text.
                        if (!CommandLineParameters.ContainsKey("DG1"))
                        {
                            CommandLineParameters.Add("DG1", v);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "2|DG2=", Resources.CommandLineOptionSet_Folder_with_XML_files_for_document_group_2,
                    v =>
                    {
                        if (!CommandLineParameters.ContainsKey("DG2"))
                        {
                            CommandLineParameters.Add("DG2", v);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "dx", Resources.CommandLineOptionSet_Do_not_print_existing_documents_in_one_of_the_lists,
                    (string v) =>
                    {
                        // This handler is explicitly typed and stores the fixed text DX, so only
                        // the presence of the key carries meaning.
                        if (!CommandLineParameters.ContainsKey("DX"))
                        {
                            CommandLineParameters.Add("DX", "DX");
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "y|symmetrisch|symmetrical", Resources.CommandLineOptionSet_Symmetrical_Matrix____DG1___DG2,
                    v =>
                    {
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Symmetrical))
                        {
                            // Flag options store fixed descriptive text such as this; callers test
                            // for the key, not the value.
                            CommandLineParameters.Add(Resources.Global_Symmetrical, "DG1 = DG2");
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "a|auswerten|evaluate", Resources.CommandLineOptionSet_Start_Evaluation_Session,
                    v =>
                    {
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Evaluate))
                        {
                            CommandLineParameters.Add(Resources.Global_Evaluate, Resources.CommandLineOptionSet_Evaluate_project_automatically);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "l|Logfile", Resources.CommandLineOptionSet_After_the_Evaluation_Session_save_the_evaluation_log_file,
                    v =>
                    {
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Logfile))
                        {
                            CommandLineParameters.Add(Resources.Global_Logfile, Resources.CommandLineOptionSet_After_the_Evaluation_Session_save_the_evaluation_log_file);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "e|exportieren|export", Resources.CommandLineOptionSet_Export_results,
                    v =>
                    {
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Export))
                        {
                            CommandLineParameters.Add(Resources.Global_Export, Resources.CommandLineOptionSet_Export_results);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "TDM-Limit=", Resources.CommandLineOptionSet_TDM_maximum_number_of_lines,
                    v =>
                    {
                        // The limit is stored as the raw string and is not checked as a number
                        // here.
                        if (!CommandLineParameters.ContainsKey(Resources.Global_TDM_Limit))
                        {
                            CommandLineParameters.Add(Resources.Global_TDM_Limit, v);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "Token!=", Resources.CommandLineOptionSet_Name_of_the_export_file___export_token,
                    v =>
                    {
                        // Token!= and Token= store under two different resource keys,
                        // Global_Token_ and Global_Token.
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Token_))
                        {
                            CommandLineParameters.Add(Resources.Global_Token_, v);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "Token=", Resources.CommandLineOptionSet_Name_of_export_file___Name_of_evaluation_run___export_token__csv_,
                    v =>
                    {
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Token))
                        {
                            CommandLineParameters.Add(Resources.Global_Token, v);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "c|compact", Resources.CommandLineOptionSet_Compact_project_database,
                    v =>
                    {
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Compact))
                        {
                            CommandLineParameters.Add(Resources.Global_Compact, Resources.CommandLineOptionSet_Compact_project_database);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "c+|compact+", Resources.CommandLineOptionSet_Delete_results_and_compact_project_database,
                    v =>
                    {
                        // The '+' form stores under the compact key with '+' appended, so it and
                        // plain compact can both be present.
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Compact + "+"))
                        {
                            CommandLineParameters.Add(Resources.Global_Compact + "+", Resources.CommandLineOptionSet_Delete_results_and_compact_project_database);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "pl|Projektliste=|projects=", Resources.CommandLineOptionSet_List_of_DalreVia_projects__with_the_entire_path_,
                    v =>
                    {
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Projects))
                        {
                            CommandLineParameters.Add(Resources.Global_Projects, v);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "s|speichern|save", Resources.CommandLineOptionSet_Save_project_before_program_terminates,
                    v =>
                    {
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Save))
                        {
                            CommandLineParameters.Add(Resources.Global_Save, Resources.CommandLineOptionSet_Save_project_before_program_terminates);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "s!|speichern!|save!", Resources.CommandLineOptionSet_Overwrite_the_project_file_when_the_program_terminates_,
                    v =>
                    {
                        // In the same way, the '!' form stores under the save key with '!'
                        // appended, separate from plain save.
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Save + "!"))
                        {
                            CommandLineParameters.Add(Resources.Global_Save + "!", Resources.CommandLineOptionSet_Overwrite_the_project_file_when_the_program_terminates_);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "n|Name=", Resources.CommandLineOptionSet_Save_the_project_under_this_name,
                    v =>
                    {
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Name))
                        {
                            CommandLineParameters.Add(Resources.Global_Name, v);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "x|beenden|terminate", Resources.CommandLineOptionSet_Terminate_the_DalreVia_automatically,
                    v =>
                        {
                            if (!CommandLineParameters.ContainsKey(Resources.Global_Terminate))
                            {
                                CommandLineParameters.Add(Resources.Global_Terminate, Resources.CommandLineOptionSet_Terminate_the_DalreVia_automatically);
                            }
                            else
                            {
                                Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                            }
                        }
                },
                {
                    "q|quiet", Resources.CommandLineOptionSet_The_DalreVia_does_not_show_any_program_windows,
                    v =>
                    {
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Quiet))
                        {
                            CommandLineParameters.Add(Resources.Global_Quiet, Resources.CommandLineOptionSet_The_DalreVia_does_not_show_any_program_windows);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
                {
                    "h|Hilfe|help", Resources.CommandLineOptionSet_For_help_on_the_parameters,
                    v =>
                    {
                        if (!CommandLineParameters.ContainsKey(Resources.Global_Help))

                        {
                            // Only the presence of this key matters; after the parse it replaces
                            // the whole result.
                            CommandLineParameters.Add(Resources.Global_Help, Resources.CommandLineOptionSet_For_help_on_the_parameters);
                        }
                        else
                        {
                            Console.WriteLine(Resources.CommandLineOptionSet_Option___X__already_present_, v);
                        }
                    }
                },
            };
            try
            {
                // The full argument array is parsed, including the program path at index 0, which
                // matches no option and so becomes the first leftover; the checks below therefore
                // count real leftovers from index 1.
                extraArguments = myOptionSet.Parse(Environment.GetCommandLineArgs());
                extra = extraArguments;

                // Help takes priority: the caller gets a single help-only entry, while the parsed
                // options stay in the static dictionary.
                if (CommandLineParameters.ContainsKey(Resources.Global_Help))
                {
                    return new Dictionary<string, string>
                               {
                                   {Resources.Global_Help, Resources.CommandLineOptionSet_Only_show_help}
                               };
                }
                else if (extraArguments.Count == 2)
                {
                    // Bibliotheca_Medicorum1.pat
                    try
                    {
                        // A single real leftover is accepted only as a rooted path whose file name
                        // ends in .PAT in any letter case. For example, C:\data\x.pat falls
                        // through, and the caller reads it from the extra list, while x.pat or
                        // C:\data\x.txt is reported as an unknown option.
                        if (!(Path.IsPathRooted(extraArguments[1]) &&
                              Path.GetFileName(extraArguments[1]).ToUpper().EndsWith(".PAT")))
                        {
                            return new Dictionary<string, string>
                                   {
                                       {Resources.CommandLineOptionSet_Unknown_Option, extraArguments[1]}
                                   };
                        }
                    }
                    catch (Exception)
                    {
                        // If the path checks throw, for example on characters a path cannot
                        // contain, the argument is reported the same way as an unrecognised one.
                        return new Dictionary<string, string>
                                   {
                                       {Resources.CommandLineOptionSet_Unknown_Option, extraArguments[1]}
                                   };
                    }

                }
                else if (extraArguments.Count > 2)
                {
                    // Two or more real leftovers are joined into one unknown-option value, each
                    // followed by a newline; for leftovers [program, a, b] the value is a,
                    // newline, b, newline.
                    string pars = string.Empty;
                    for (int i = 1; i < extraArguments.Count; i++)
                    {
                        pars += extraArguments[i] + Environment.NewLine;
                    }
                    return new Dictionary<string, string>
                               {
                                   {Resources.CommandLineOptionSet_Unknown_Option, pars}
                               };

                }

            }
            catch (OptionException)
            {
                // Mono.Options raises OptionException when, for example, a required value is
                // missing; it goes to the caller unchanged, with its stack trace.
                throw;
            }
            // Reached when there is no real leftover or when the one real leftover is an accepted
            // .pat path.
            return CommandLineParameters;
        }
    }
}
