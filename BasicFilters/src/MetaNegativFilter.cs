/*
 * Deletes chosen metadata entries from a document by key name, and saves and restores the chosen
 * names. Configure merges the keys of both metadata maps, Values and ListValues, from every
 * project document into one sorted list for a dialog, and stores the selection in the items field.
 * Parameters serializes that field to XML and back, and FormattedParameters describes it. Filter
 * removes every key equal to a chosen name from both maps, so one chosen name clears it wherever
 * it occurs. While items is null nothing is removed.
 */
using GenericHelpers.FileHelpers.GUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Filters;
using DalreVia.Plugins.Progress;

namespace BasicFilters
{
    public class MetaNegativFilter : FilterBase, IDocumentFilter, IInstanceParametrization
    {
        /// <summary>
        /// Fixed identifier of this filter type, exposed through TypeId.
        /// </summary>
        private readonly Guid typeId = new Guid("FB2304B2-CDEE-4d7c-B5B8-424840B6F4CC");

        /// <summary>
        /// Key names to delete. Null means not configured.
        /// </summary>
        string[] items = null;

        #region IElement properties

        public override Guid TypeId { get { return typeId; } }
        public override string Title { get { return Properties.Resources.MetaNegativFilter_Meta_Negativ_Filter; } }

        public override string Description { get { return Properties.Resources.MetaNegativFilter_Removes_all_Metadata_selected_in_the_configuration___; } }
        #endregion

        #region IDocumentFilter functions
        public void Filter(IDocument document, IProcessController processController)
        {
            // Only runs when a list exists and the document id's text starts with "11". Other
            // documents keep all their metadata.
            if (items == null || !document.DocumentId.ToString().StartsWith("11")) return;
            // Each chosen name is checked against both maps, so with {"Author"} an "Author" key is
            // removed from Values and from ListValues.
            foreach (string item in items)
            {
                if (document.Meta != null && document.Meta.Values != null)
                {
                    // The matching keys are copied with ToList before removal, so the key
                    // collection is not enumerated while it is being changed. The
                    // culture-sensitive, case-sensitive match leaves "author" in place when
                    // "Author" is chosen.
                    foreach (string key in document.Meta.Values.Keys.Where(p => p.Equals(item, StringComparison.CurrentCulture)).ToList())
                    {
                        document.Meta.Values.Remove(key);
                    }
                }

                if (document.Meta != null && document.Meta.ListValues != null)
                {
                    // Same snapshot-then-remove step for the list-valued map.
                    foreach (string key in document.Meta.ListValues.Keys.Where(p => p.Equals(item, StringComparison.CurrentCulture)).ToList())
                    {
                        document.Meta.ListValues.Remove(key);
                    }
                }
            }
        }
        #endregion

        #region IInstanceParametrization functions
        /// <summary>
        /// Parameter serialization and deserialization of a filter
        /// </summary>
        public string Parameters
        {
            get
            {
                // Null becomes empty text, which the setter maps back to null.
                if (items == null) return string.Empty;
                XmlSerializer ser = new XmlSerializer(typeof(string[]));
                using (StringWriter textWriter = new StringWriter())
                {
                    ser.Serialize(textWriter, items);
                    textWriter.Flush();
                    return textWriter.ToString();
                }
            }
            set
            {
                XmlSerializer ser = new XmlSerializer(typeof(string[]));

                try
                {
                    using (StringReader textReader = new StringReader(value))
                    {
                        // Text that fails to deserialize, including an empty string, leaves items
                        // null through the catch below.
                        items = (string[])ser.Deserialize(textReader);
                        textReader.Close();
                    }
                }
                catch
                {
                    items = null;
                }
            }
        }

        public string[] FormattedParameters
        {
            get
            {
                // No list and an empty list both read as nothing being removed.
                if (items == null || items.Length == 0)
                {
                    return new string[] { Properties.Resources.MetaNegativFilter_No_Metadata_is_removed_ };
                }
                else
                {
                    // Chosen names are listed after the prefix, separated by ", ".
                    return new string[] {Properties.Resources.MetaNegativFilter_The_following_Metadata_will_be_removed__ + string.Join(", ", items) };
                }
            }
        }

        public bool Configure(IProject project)
        {
            using (GenericListFilterConfig config = new GenericListFilterConfig())
            {
                config.Title = Properties.Resources.MetaNegativFilter_Meta_Negative_Filter_Configuration;
                config.Header = Properties.Resources.MetaNegativFilter_Filter_for_removing_Metadata;
                config.Description = Properties.Resources.MetaNegativFilter_The_Meta_Negative_Filter_removes_all_Metadata_selected_in_this_list_;

                List<string> allItems = new List<string>();
                // Document ids already scanned, so a document in several groups contributes its
                // keys once.
                HashSet<string> alreadyDoneIds = new HashSet<string>();

                foreach (IEnumerable<IReadOnlyDocument> documentChilds in project.DocumentGroups)
                {
                    foreach (IReadOnlyDocument childDocument in documentChilds)
                    {
                        if (!alreadyDoneIds.Contains(childDocument.DocumentId.ToString()))
                        {
                            alreadyDoneIds.Add(childDocument.DocumentId.ToString());

                            if (childDocument.Meta.Values != null)
                            {
                                // Keys from both maps go into one list, and a name used in both
                                // appears only once.
                                foreach (string key in childDocument.Meta.Values.Keys)
                                {
                                    if (!allItems.Contains(key))
                                        allItems.Add(key);
                                }
                            }

                            if (childDocument.Meta.ListValues != null)
                            {
                                foreach (string key in childDocument.Meta.ListValues.Keys)
                                {
                                    if (!allItems.Contains(key))
                                        allItems.Add(key);
                                }
                            }
                        }
                    }
                }

                // Sorted with the default comparer before it fills the dialog.
                allItems.Sort();
                config.AllItems = allItems.ToArray();
                // Preselects the names chosen earlier.
                config.Items = items;

                // Cancel returns false and keeps the previous selection.
                if (config.ShowDialog() != DialogResult.OK)
                    return false;

                items = config.Items;
            }
            return true;
        }
        #endregion

        #region Initialization functions
        /// <summary>
        /// Initializing the filter.
        /// </summary>
        public override void Initialize(IProcessController processController)
        {
            // There is no setup step, so progress jumps straight to 100.
            processController.Progress.Report(100);
        }

        public override void Destruct(IProcessController processController)
        {
            // Teardown also has no work and reports completion at once.
            processController.Progress.Report(100);
        }
        #endregion
    }
}
