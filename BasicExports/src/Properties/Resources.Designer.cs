namespace BasicExports.Properties {
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.ComponentModel;
    using System.Resources;
    using System.Globalization;
    using System.CodeDom.Compiler;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode()]
    internal class Resources {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources() {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    ResourceManager temp = new ResourceManager("BasicExports.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string CsvExport_An_error_occurred_while_creating_the_folder_for_batch_processing_ {
            get {
                return ResourceManager.GetString("CsvExport_An_error_occurred_while_creating_the_folder_for_batch_pro" +
                        "cessing_", resourceCulture);
            }
        }

        internal static string CsvExport_Creating_the_CSV_File {
            get {
                return ResourceManager.GetString("CsvExport_Creating_the_CSV_File", resourceCulture);
            }
        }

        internal static string CsvExport_CSV_File {
            get {
                return ResourceManager.GetString("CsvExport_CSV_File", resourceCulture);
            }
        }

        internal static string CsvExport_Export_Group__0__has_an_invalid_first_element_ {
            get {
                return ResourceManager.GetString("CsvExport_Export_Group__0__has_an_invalid_first_element_", resourceCulture);
            }
        }

        internal static string CsvExport_Export_Group__0__has_an_invalid_last_element_ {
            get {
                return ResourceManager.GetString("CsvExport_Export_Group__0__has_an_invalid_last_element_", resourceCulture);
            }
        }

        internal static string CsvExport_Export_of___X__is_in_progress___ {
            get {
                return ResourceManager.GetString("CsvExport_Export_of___X__is_in_progress___", resourceCulture);
            }
        }

        internal static string CsvExport_Export_of_file___X__is_running___ {
            get {
                return ResourceManager.GetString("CsvExport_Export_of_file___X__is_running___", resourceCulture);
            }
        }

        internal static string CsvExport_Export_results_in_CSV_format_ {
            get {
                return ResourceManager.GetString("CsvExport_Export_results_in_CSV_format_", resourceCulture);
            }
        }

        internal static string CsvExport_File_already_exists {
            get {
                return ResourceManager.GetString("CsvExport_File_already_exists", resourceCulture);
            }
        }

        internal static string CsvExport_Preparation_ExportGroup_0___Reversing_the_sort_order {
            get {
                return ResourceManager.GetString("CsvExport_Preparation_ExportGroup_0___Reversing_the_sort_order", resourceCulture);
            }
        }

        internal static string CsvExport_Preparation_of_Document_Group__1_of_2_ {
            get {
                return ResourceManager.GetString("CsvExport_Preparation_of_Document_Group__1_of_2_", resourceCulture);
            }
        }

        internal static string CsvExport_Preparation_of_Document_Group__2_of_2_ {
            get {
                return ResourceManager.GetString("CsvExport_Preparation_of_Document_Group__2_of_2_", resourceCulture);
            }
        }

        internal static string CsvExport_Preparation_of_Export_Group__0_ {
            get {
                return ResourceManager.GetString("CsvExport_Preparation_of_Export_Group__0_", resourceCulture);
            }
        }

        internal static string CsvExport_Should_the_file__X__be_overwritten_ {
            get {
                return ResourceManager.GetString("CsvExport_Should_the_file__X__be_overwritten_", resourceCulture);
            }
        }

        internal static string CsvExport_The_Element___0___could_not_be_added_to_the_ConcurrentDictionary_ {
            get {
                return ResourceManager.GetString("CsvExport_The_Element___0___could_not_be_added_to_the_ConcurrentDict" +
                        "ionary_", resourceCulture);
            }
        }

        internal static string CsvExportSettings_Creating_a_list_of_all_different_documents {
            get {
                return ResourceManager.GetString("CsvExportSettings_Creating_a_list_of_all_different_documents", resourceCulture);
            }
        }

        internal static string CsvExportSettings_Dialog_for_Export_Settings_is_being_prepared___ {
            get {
                return ResourceManager.GetString("CsvExportSettings_Dialog_for_Export_Settings_is_being_prepared___", resourceCulture);
            }
        }

        internal static string CsvExportSettings_Select_a_directory_for_the_export___ {
            get {
                return ResourceManager.GetString("CsvExportSettings_Select_a_directory_for_the_export___", resourceCulture);
            }
        }

        internal static string CsvExportSettings_The_Export_was_canceled_by_the_user_ {
            get {
                return ResourceManager.GetString("CsvExportSettings_The_Export_was_canceled_by_the_user_", resourceCulture);
            }
        }

        internal static string Global_Export {
            get {
                return ResourceManager.GetString("Global_Export", resourceCulture);
            }
        }

        internal static string Global_Folder {
            get {
                return ResourceManager.GetString("Global_Folder", resourceCulture);
            }
        }

        internal static string Global_No_Title {
            get {
                return ResourceManager.GetString("Global_No_Title", resourceCulture);
            }
        }

        internal static string Global_Token {
            get {
                return ResourceManager.GetString("Global_Token", resourceCulture);
            }
        }

        internal static string Global_Token_ {
            get {
                return ResourceManager.GetString("Global_Token_", resourceCulture);
            }
        }

        internal static string ProjectInfoExport____Project_Configuration___ {
            get {
                return ResourceManager.GetString("ProjectInfoExport____Project_Configuration___", resourceCulture);
            }
        }

        internal static string ProjectInfoExport___No_filters_defined__ {
            get {
                return ResourceManager.GetString("ProjectInfoExport___No_filters_defined__", resourceCulture);
            }
        }

        internal static string ProjectInfoExport__Settings__No_settings_necessary_ {
            get {
                return ResourceManager.GetString("ProjectInfoExport__Settings__No_settings_necessary_", resourceCulture);
            }
        }

        internal static string ProjectInfoExport__The_plugin_is__not__available_on_this_system_ {
            get {
                return ResourceManager.GetString("ProjectInfoExport__The_plugin_is__not__available_on_this_system_", resourceCulture);
            }
        }

        internal static string ProjectInfoExport_Description__ {
            get {
                return ResourceManager.GetString("ProjectInfoExport_Description__", resourceCulture);
            }
        }

        internal static string ProjectInfoExport_Document_Group__0__ {
            get {
                return ResourceManager.GetString("ProjectInfoExport_Document_Group__0__", resourceCulture);
            }
        }

        internal static string ProjectInfoExport_Evaluation_Module___0_ {
            get {
                return ResourceManager.GetString("ProjectInfoExport_Evaluation_Module___0_", resourceCulture);
            }
        }

        internal static string ProjectInfoExport_Evaluation_Module___Settings_ {
            get {
                return ResourceManager.GetString("ProjectInfoExport_Evaluation_Module___Settings_", resourceCulture);
            }
        }

        internal static string ProjectInfoExport_Evaluation_Session_ {
            get {
                return ResourceManager.GetString("ProjectInfoExport_Evaluation_Session_", resourceCulture);
            }
        }

        internal static string ProjectInfoExport_Evaluation_Session___0____1_ {
            get {
                return ResourceManager.GetString("ProjectInfoExport_Evaluation_Session___0____1_", resourceCulture);
            }
        }

        internal static string ProjectInfoExport_Exports_the_Project_Information_ {
            get {
                return ResourceManager.GetString("ProjectInfoExport_Exports_the_Project_Information_", resourceCulture);
            }
        }

        internal static string ProjectInfoExport_Filter___Filter_Settings_ {
            get {
                return ResourceManager.GetString("ProjectInfoExport_Filter___Filter_Settings_", resourceCulture);
            }
        }

        internal static string ProjectInfoExport_Project___0_ {
            get {
                return ResourceManager.GetString("ProjectInfoExport_Project___0_", resourceCulture);
            }
        }

        internal static string ProjectInfoExport_Project_Information {
            get {
                return ResourceManager.GetString("ProjectInfoExport_Project_Information", resourceCulture);
            }
        }

        internal static string ProjectInfoExport_Setting__ {
            get {
                return ResourceManager.GetString("ProjectInfoExport_Setting__", resourceCulture);
            }
        }

        internal static string ProjectInfoExport_There_were__X__valid_results_calculated {
            get {
                return ResourceManager.GetString("ProjectInfoExport_There_were__X__valid_results_calculated", resourceCulture);
            }
        }

        internal static string SimpleTextViewer_Save_Project_Information_as {
            get {
                return ResourceManager.GetString("SimpleTextViewer_Save_Project_Information_as", resourceCulture);
            }
        }

        internal static string SimpleTextViewer_Text_files___txt_All_files____ {
            get {
                return ResourceManager.GetString("SimpleTextViewer_Text_files___txt_All_files____", resourceCulture);
            }
        }
    }
}
