/*
 * A document filter plugin that rewrites text through a SynonymFilter built from a configured term
 * list. One configuration object drives everything: it is set either through a dialog or by
 * round-tripping XML through Parameters. Initialize must run before Filter, because it builds the
 * synonym filter that every string replacement uses. Filter walks the metadata values, the list
 * values and the chapter tree, replacing each string in place. When debug output is enabled, it
 * collects a per-document log of replacements and writes it to a new, sequentially numbered text
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using GenericHelpers.SynonymFilter;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Filters;
using DalreVia.Plugins.Progress;
using BasicFilters.Properties;

namespace BasicFilters {

	public class SearchAndReplaceFilter : FilterBase, IDocumentFilter, DalreVia.Plugins.IInstanceParametrization {

		/// <summary>
		/// Fixed identifier returned by TypeId so the host can recognise this filter type.
		/// </summary>
		readonly Guid typeId = new Guid("{15F73B48-DFD2-4AD2-94B0-EBE36B277B4B}");

		/// <summary>
		/// Stays null until the Parameters setter deserializes successfully or Configure ends with
		/// OK; the two properties below dereference it and throw while it is null.
		/// </summary>
		SearchAndReplaceFilterConfiguration searchAndReplaceFilterConfiguration;
		private SynonymFilterModality MySynonymFilterModality => searchAndReplaceFilterConfiguration.MySynonymFilterModality;
		private IEnumerable<string> FilterList => searchAndReplaceFilterConfiguration.FilterList;
		
		/// <summary>
		/// Created in Initialize from FilterList; Filter dereferences it, so filtering before
		/// Initialize fails.
		/// </summary>
		private SynonymFilter synonymFilter;

		public override Guid TypeId => typeId;
		public override string Title => Resources.SearchAndReplaceFilter_Search___Replace_Filter;
		public override string Description => Resources.SearchAndReplaceFilter_Simple_filter_to_search_for_and_replace_terms_;
		/// <summary>
		/// Human-readable summary: the debug lines come first, when enabled, then one line naming
		/// the modality; a modality outside the switch adds no line.
		/// </summary>
		public string[] FormattedParameters {

			get {

				if ( searchAndReplaceFilterConfiguration == null ) {
					return new[] {
						Resources.Global_No_configuration_available_
					};
				}
				
				List<string> listOfFormattedParameters = new List<string>();
				
				if ( searchAndReplaceFilterConfiguration.EnableDebugOutput ) {
					
					listOfFormattedParameters.Add( Resources.SearchAndReplaceFilter_Debug_output_enabled_ );
					listOfFormattedParameters.Add( string.Format(
						Resources.SearchAndReplaceFilter_Debug_output_in_directory__X_,
						searchAndReplaceFilterConfiguration.DebugDirectory
					) );
					listOfFormattedParameters.Add(
						searchAndReplaceFilterConfiguration.TitleFirst
							? Resources.SearchAndReplaceFilter_Debug_output__The_document_title_is_prefixed_to_the_file_
							: Resources.SearchAndReplaceFilter_Debug_output__The_creation_date_precedes_the_file
					);

				}
				
				switch ( MySynonymFilterModality ) {
					
					case SynonymFilterModality.SimpleFilter:
						listOfFormattedParameters.Add( Resources.SearchAndReplaceFilter_Filter_method__Simple_filter );
						break;
					case SynonymFilterModality.FilterWithinSentencesCaseInsensitive:
						listOfFormattedParameters.Add( Resources.SearchAndReplaceFilter_Filter_method__Filter_within_words );
						break;
					case SynonymFilterModality.FilterWholeSentences:
						listOfFormattedParameters.Add( Resources.SearchAndReplaceFilter_Filter_method__Filter_words );
						break;
					case SynonymFilterModality.FilterWithinSentencesCaseSensitive:
						listOfFormattedParameters.Add( Resources.SearchAndReplaceFilter_Filter_method__Filter_within_words__case_sensitive );
						break;
					case SynonymFilterModality.FilterRegularExpressions:
						listOfFormattedParameters.Add( Resources.SearchAndReplaceFilter_Filter_method__Filter_within_words__with_regular_expressions_ );
						break;

				}

				return listOfFormattedParameters.ToArray();
			}

		}
		/// <summary>
		/// Serializes the configuration to XML, or returns an empty string when there is none.
		/// </summary>
		public string Parameters {
			
			get {

				if ( searchAndReplaceFilterConfiguration == null ) {
					return string.Empty;
				}

				XmlSerializer ser = new XmlSerializer( typeof ( SearchAndReplaceFilterConfiguration ) );

				using ( StringWriter sw = new StringWriter() ) {
					ser.Serialize( sw, searchAndReplaceFilterConfiguration );
					sw.Flush();
					return ( sw.ToString() );
				}

			}
			set {
				
				// Any deserialization failure, such as malformed XML, leaves the configuration
				// null instead of throwing.
				XmlSerializer ser = new XmlSerializer( typeof ( SearchAndReplaceFilterConfiguration ) );

				try {

					using ( StringReader sr = new StringReader( value ) ) {
						searchAndReplaceFilterConfiguration = (SearchAndReplaceFilterConfiguration) ser.Deserialize( sr );
						sr.Close();
						// A missing DebugDirectory element is normalised to an empty string before
						// the value is used in path building.
						if ( searchAndReplaceFilterConfiguration.DebugDirectory == null ) {
							searchAndReplaceFilterConfiguration.DebugDirectory = string.Empty;
						}

					}

				} catch {
					searchAndReplaceFilterConfiguration = null;
				}
				
			}
		}

		public override void Initialize( IProcessController processController ) {
			
			processController.Log.Write( Resources.SearchAndReplaceFilter_Initialization_started );

			processController.Progress.Report( 5, Resources.SearchAndReplaceFilter_Initialization_started );

			// Problems found while building the filter are only logged; the filter is still
			// created and used.
			synonymFilter = new SynonymFilter( FilterList, out List<string> errors, true );

			foreach ( string error in errors ) {
				processController.Log.Write( error );
			}

			processController.Progress.Report( 100 );

		}

		public override void Destruct( IProcessController processController ) {

			processController.Progress.Report( 100 );

		}

		public bool Configure( DalreVia.Plugins.IProject project ) {

			using ( SearchAndReplaceFilterConfigForm sarFilterConfigForm = new SearchAndReplaceFilterConfigForm() ) {
				sarFilterConfigForm.Config = searchAndReplaceFilterConfiguration;
				// Any result other than OK keeps the previous configuration and reports false.
				if ( sarFilterConfigForm.ShowDialog() != DialogResult.OK ) {
					return false;
				}
				searchAndReplaceFilterConfiguration = sarFilterConfigForm.Config;
			}

			return true;

		}

		

		/// <summary>
		/// Processes in a fixed order: metadata values, list values, chapters, then the debug file.
		/// The configuration must be non-null, because the debug check reads it.
		/// </summary>
		public void Filter( IDocument document, IProcessController processController ) {

			List<string> debugOutput = new List<string>();

			if ( document.Meta != null && document.Meta.Values != null ) {

				// Keys are copied with ToList so entries can be reassigned or removed without
				// invalidating the loop's enumerator.
				foreach ( string key in document.Meta.Values.Keys.ToList() ) {

					string newValue = Filter( document.Meta.Values[key], ref debugOutput );
					// A null result only comes from a null stored value, and that key is then
					// dropped.
					if ( newValue == null ) {
						document.Meta.Values.Remove( key );
					} else {
						document.Meta.Values[key] = newValue;
					}

				}

			}

			if ( document.Meta != null && document.Meta.ListValues != null ) {

				foreach ( string key in document.Meta.ListValues.Keys.ToList() ) {

					string[] value = document.Meta.ListValues[key];
					// The array elements are replaced in place, so nothing is written back to the
					// dictionary.
					Filter( value, ref debugOutput );

				}

			}

			if ( document.Content != null && document.Content.Chapters != null && document.Content.Chapters.Count > 0 ) {
				Filter( document.Content.Chapters, ref debugOutput );
			}

			if ( searchAndReplaceFilterConfiguration.EnableDebugOutput ) {
				// The file is written even when nothing matched; WriteDebugInfo then records a
				// no-changes message.
				WriteDebugInfo( document.Title, debugOutput );
			}

		}

		/// <summary>
		/// Depth-first walk: title, then content, then subchapters recursively; null titles and
		/// content stay null.
		/// </summary>
		private void Filter( List<IDocumentChapter> chapters, ref List<string> debugOutput ) {

			if ( chapters == null ) {
				return;
			}

			foreach ( IDocumentChapter chapter in chapters ) {

				if ( chapter.Title != null ) {
					chapter.Title = Filter( chapter.Title, ref debugOutput );
				}

				if ( chapter.Content != null ) {
					chapter.Content = Filter( chapter.Content, ref debugOutput );
				}

				if ( chapter.SubChapters != null && chapter.SubChapters.Count > 0 ) {
					Filter( chapter.SubChapters, ref debugOutput );
				}

			}

		}

		private void Filter( string[] value, ref List<string> debugOutput ) {

			if ( value == null ) {
				return;
			}

			for ( int i = 0 ; i < value.Length ; i++ ) {
				value[i] = Filter( value[i], ref debugOutput );
			}

		}

		/// <summary>
		/// Overload for callers that do not need the debug log; the collected entries are
		/// discarded.
		/// </summary>
		private string Filter( string value ) {
			List<string> debugOutput = new List<string>();
			return Filter( value, ref debugOutput );
		}

		/// <summary>
		/// Core replacement. Null returns null and empty returns empty without calling the synonym
		/// filter. Both branches call Replace the same way and differ only in whether a log is
		/// recorded.
		/// </summary>
		private string Filter( string value, ref List<string> debugOutput ) {

			if ( value == null ) {
				return null;
			}

			if ( value.Length == 0 ) {
				return string.Empty;
			}

			string filteredValue;

			if ( searchAndReplaceFilterConfiguration.EnableDebugOutput ) {
				
				SortedList<string, string> replacementList = new SortedList<string, string>();
				filteredValue = synonymFilter.Replace( value, MySynonymFilterModality, true,
					ref replacementList );

				// Runs of spaces collapse only when something was replaced: if Replace returns
				// "red  car", the result is "red car", while an unmatched "a  b" is returned
				// untouched. Only space characters are affected, not tabs.
				if ( replacementList.Count > 0 ) {

					// normalize spacing in the result
					filteredValue = Regex.Replace( filteredValue, "[ ]+", " " );

					// Each changed block adds the list of pairs, a divider, the old text, a
					// divider, the new text, then a separator framed by blank lines.
					debugOutput.Add( Resources.SearchAndReplaceFilter_The_following_terms_have_been_replaced_in_this_text_block_ );

					// add replacement list
					foreach ( KeyValuePair<string, string> entry in replacementList ) {
						debugOutput.Add(
							string.Format(
								Resources.SearchAndReplaceFilter___X___becomes___Y__,
								entry.Key, entry.Value
							)
						);
					}

					// add splitting line
					debugOutput.Add( "- - - - - - - - - -" );

					// add first text block
					debugOutput.Add( Resources.SearchAndReplaceFilter_Old_text_block_ );
					// The original input, captured before any replacement.
					debugOutput.Add( value );

					// add splitting line
					debugOutput.Add( "- - - - - - - - - -" );

					// add second text block
					debugOutput.Add( Resources.SearchAndReplaceFilter_New_text_block_ );
					// This is the text after space collapsing, which is what the caller receives.
					debugOutput.Add( filteredValue );

					// add separator
					debugOutput.Add( string.Empty );
					debugOutput.Add(
						"===================" );
					debugOutput.Add( string.Empty );

				}

				// return filtered value
				return filteredValue;

			} else {

				SortedList<string, string> replacementList = new SortedList<string, string>();
				
				filteredValue = synonymFilter.Replace( value, 
					MySynonymFilterModality, 
					true, 
					ref replacementList 
				);

				if ( replacementList.Count > 0 ) {
					
					// normalize spacing in new block
					filteredValue = Regex.Replace( filteredValue, "[ ]+", " " );
					
				}

				// return filtered block
				return filteredValue;

			}
			
		}

		/// <summary>
		/// Appends nothing to an existing file: it always writes to a fresh name chosen by
		/// GetNextSequentialFileName.
		/// </summary>
		private void WriteDebugInfo( string documentTitle, IEnumerable<string> info ) {

			string fileName = GetNextSequentialFileName(
				searchAndReplaceFilterConfiguration.DebugDirectory,
				documentTitle,
				searchAndReplaceFilterConfiguration.TitleFirst
			);

			// write info to file
			try {

				using ( StreamWriter logFile = new StreamWriter( fileName ) ) {

					// Materialises the sequence once so that Any and the loop do not enumerate it
					// twice.
					string[] info2 = info as string[] ?? info.ToArray();

					if ( info2.Any() ) {

						foreach ( string item in info2 ) {
							logFile.WriteLine( item );
						}

					} else {
						logFile.WriteLine( Resources.SearchAndReplaceFilter_No_changes_were_made_by_the_Search___Replace_Filter_ );
					}

				}

			} catch ( Exception ex ) {
				// Any I/O error surfaces as an ArgumentException carrying only the original
				// message.
				throw new ArgumentException( ex.Message );
			}

		}

		/// <summary>
		/// Builds a path of the form directory\title_timestamp-NNNNNN.txt, or
		/// directory\timestamp_title-NNNNNN.txt when titleFirst is false. The counter starts at
		/// 000001 and rises until no file with that name exists, so a second write in the same
		/// second becomes -000002.
		/// </summary>
		private static string GetNextSequentialFileName( string baseDirectory, string documentTitle, bool titleFirst ) {

			documentTitle = ToFileNamePart( documentTitle );

			// The timestamp resolves only to the second; the counter separates files created
			// within the same second.
			string dateString = $"{DateTime.Now:yyyy-MM-dd__HH-mm-ss}";

			int counter = 1;

			string fileName;

			// generate complete file name
			if ( titleFirst ) {
				fileName = baseDirectory + "\\" + documentTitle + "_" + dateString + "-" +
				              $"{counter:D6}" + ".txt";
			} else {
				fileName = baseDirectory + "\\" + dateString + "_" + documentTitle + "-" +
				              $"{counter:D6}" + ".txt";
			}

			// test existence until we have a new file name
			while ( File.Exists( fileName ) ) {

				counter++;
				string stringCounter = $"{counter:D6}";

				// generate complete file name
				if ( titleFirst ) {
					fileName = baseDirectory + "\\" + documentTitle + "_" + dateString + "-" +
					              stringCounter + ".txt";
				} else {
					fileName = baseDirectory + "\\" + dateString + "_" + documentTitle + "-" +
					              stringCounter + ".txt";
				}

			}

			return fileName;

		}

		/// <summary>
		/// Replaces every character that Path.GetInvalidFileNameChars reports as invalid with an
		/// underscore, for example "A/B" becomes "A_B". Null or empty input is returned unchanged
		/// and adds nothing to the concatenated name.
		/// </summary>
		private static string ToFileNamePart( string text ) {

			if ( string.IsNullOrEmpty( text ) ) {
				return text;
			}

			char[] invalidChars = Path.GetInvalidFileNameChars();
			char[] chars = text.ToCharArray();
			for ( int i = 0 ; i < chars.Length ; i++ ) {
				if ( Array.IndexOf( invalidChars, chars[i] ) >= 0 ) {
					chars[i] = '_';
				}
			}

			return new string( chars );

		}

	}

}
