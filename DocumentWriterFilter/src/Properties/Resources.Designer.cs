namespace DocumentWriterFilter.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DocumentWriterFilter.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string DocumentWriterFilter_Combine_all_documents_in_a_single_output_file {
            get {
                return ResourceManager.GetString("DocumentWriterFilter_Combine_all_documents_in_a_single_output_file", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilter_Document__X___ {
            get {
                return ResourceManager.GetString("DocumentWriterFilter_Document__X___", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilter_Document__X__has_no_Metadata_ {
            get {
                return ResourceManager.GetString("DocumentWriterFilter_Document__X__has_no_Metadata_", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilter_Document_Writer {
            get {
                return ResourceManager.GetString("DocumentWriterFilter_Document_Writer", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilter_File___X_ {
            get {
                return ResourceManager.GetString("DocumentWriterFilter_File___X_", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilter_Filter_Descrption_is_missing {
            get {
                return ResourceManager.GetString("DocumentWriterFilter_Filter_Descrption_is_missing", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilter_Folder___X_ {
            get {
                return ResourceManager.GetString("DocumentWriterFilter_Folder___X_", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilter_Output_format___X_ {
            get {
                return ResourceManager.GetString("DocumentWriterFilter_Output_format___X_", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilter_Overwrite_files {
            get {
                return ResourceManager.GetString("DocumentWriterFilter_Overwrite_files", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilter_Save_each_document_individually {
            get {
                return ResourceManager.GetString("DocumentWriterFilter_Save_each_document_individually", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilter_The_document_0_does_not_contain_a_single_chapter_content__ {
            get {
                return ResourceManager.GetString("DocumentWriterFilter_The_document_0_does_not_contain_a_single_chapter_content__", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilter_The_file__X__could_not_be_deleted_ {
            get {
                return ResourceManager.GetString("DocumentWriterFilter_The_file__X__could_not_be_deleted_", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilter_Title__Abstract_or_Claims_are_missing_ {
            get {
                return ResourceManager.GetString("DocumentWriterFilter_Title__Abstract_or_Claims_are_missing_", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilter_Writes_a_document_with_the_current__i_e__filtered_changed__content_into_a_file_ {
            get {
                return ResourceManager.GetString("DocumentWriterFilter_Writes_a_document_with_the_current__i_e__filtered_changed__content_into_a" +
                        "_file_", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_CSV_File___csv {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_CSV_File___csv", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_Error_in_the_configuration_of_the_filter {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_Error_in_the_configuration_of_the_filter", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_Extend_Metadata__Title__by_this_entry___ {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_Extend_Metadata__Title__by_this_entry___", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_File_path_does_not_exist {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_File_path_does_not_exist", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_HTML_File___html {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_HTML_File___html", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_No_folder_specified_for_the_output {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_No_folder_specified_for_the_output", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_No_output_file_specified {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_No_output_file_specified", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_Only_content_chapters_are_written_to_individual_files_ {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_Only_content_chapters_are_written_to_individual_files_", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_Output_as_DalreVia_XML_File_ {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_Output_as_DalreVia_XML_File_", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_Overwrites_the_otherwise_sequentially_numbered_output_files___ {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_Overwrites_the_otherwise_sequentially_numbered_output_fil" +
                        "es___", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_Please_set_the_file_name_ {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_Please_set_the_file_name_", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_Please_set_the_file_name_for_the_output_file {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_Please_set_the_file_name_for_the_output_file", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_Please_specify_the_directory_where_all_output_files_should_be_stored_ {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_Please_specify_the_directory_where_all_output_files_shou" +
                        "ld_be_stored_", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_Still_to_be_programmed_____ {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_Still_to_be_programmed_____", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_Text_File___txt {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_Text_File___txt", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_The_directory___ {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_The_directory___", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_The_directory__X___ {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_The_directory__X___", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_The_GUID_of_the_DalreVia_Document_is_recalculated_on___ {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_The_GUID_of_the_DalreVia_Document_is_recalculated_on___", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_The_output_folder_does_not_exist {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_The_output_folder_does_not_exist", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_The_output_of_this_filter_is_always_written___ {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_The_output_of_this_filter_is_always_written___", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_The_path_to_the_output_file_is_invalid {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_The_path_to_the_output_file_is_invalid", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_Write_as_CSV_File___ {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_Write_as_CSV_File___", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_Write_unformatted_text___ {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_Write_unformatted_text___", resourceCulture);
            }
        }
        
        internal static string DocumentWriterFilterConfigurationForm_XML_File___xml {
            get {
                return ResourceManager.GetString("DocumentWriterFilterConfigurationForm_XML_File___xml", resourceCulture);
            }
        }
    }
}
