/*
 * Removes chapters whose titles are in a user-chosen list, and saves and restores that list.
 * Configure collects the distinct chapter titles of every document in the project, shows them in a
 * list dialog and stores the chosen titles in the items field. Parameters turns that array into
 * XML and back, and FormattedParameters describes it in text. Filter reads the same field and
 * calls IsInItemList once per chapter. While items is null, documents pass through untouched.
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
    public class ContentNegativFilter : FilterBase, IDocumentFilter, IInstanceParametrization
    {
        /// <summary>
        /// Fixed identifier of this filter type, returned by TypeId for every instance.
        /// </summary>
        private readonly Guid typeId = new Guid("AA56B928-604E-41e8-ADA7-B94D195657D4");

        /// <summary>
        /// Titles chosen for removal. Null means not configured. Configure and the Parameters
        /// setter write it; Filter and IsInItemList read it.
        /// </summary>
        string[] items = null;

        #region IElement properties
        public override Guid TypeId { get { return typeId; } }
        public override string Title { get { return Properties.Resources.ContentNegativFilter_Content_Negative_Filter; } }

        public override string Description { get { return Properties.Resources.ContentNegativFilter_Removes_all_chapters_that_have_been_selected_in_the_configuration_; } }
        #endregion

        #region IDocumentFilter functions
        public void Filter(IDocument document, IProcessController processController)
        {
            // Returns without change when no list is set or when the document id's text does not
            // begin with "11", so only those documents are filtered.
            if (items == null || !document.DocumentId.ToString().StartsWith("11")) return;
            // A null chapter collection is skipped. Otherwise every chapter whose title matches an
            // entry is removed: the list {"Intro"} removes "Intro" but keeps "intro".
            document.Content.Chapters?.RemoveAll(ch => IsInItemList(ch.Title));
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
                // An unconfigured filter gives an empty string, and the setter turns that back
                // into null because deserializing empty text throws.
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
                        // Empty or malformed text lands in the catch below, so any value that does
                        // not parse as a string array leaves the filter unconfigured instead of
                        // throwing.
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
                // Null and an empty array both give the no-removal text. Otherwise the titles are
                // joined with ", ", so {"A","B"} ends in "A, B".
                if(items == null || items.Length == 0)
                {
                    return new string[] { Properties.Resources.ContentNegativFilter_No_chapters_are_removed_ };
                }
                else
                {
                    return new string[] { Properties.Resources.ContentNegativFilter_The_following_chapters_will_be_removed__ + string.Join(", ", items) };
                }
            }
        }   

        public bool Configure(IProject project)
        {
            using (GenericListFilterConfig config = new GenericListFilterConfig())
            {
                config.Title = Properties.Resources.ContentNegativFilter_Content_Negative_Filter_Configuration;
                config.Header = Properties.Resources.ContentNegativFilter_Filter_for_the_removal_of_content_areas;
                config.Description = Properties.Resources.ContentNegativFilter_The_Content_Negative_Filter_removes_all_chapters_that_are_selected_in_this_list_;

                List<string> allItems = new List<string>();
                // Ids already scanned, so a document found in more than one group is read only
                // once.
                HashSet<string> alreadyDoneIds = new HashSet<string>();

                foreach (IEnumerable<IReadOnlyDocument> documentChilds in project.DocumentGroups)
                {
                    foreach (IReadOnlyDocument childDocument in documentChilds)
                    {
                        if (!alreadyDoneIds.Contains(childDocument.DocumentId.ToString()))
                        {
                            alreadyDoneIds.Add(childDocument.DocumentId.ToString());

                            if(childDocument.Content.Chapters != null)
                            { 
                                foreach (IReadOnlyDocumentChapter chapter in childDocument.Content.Chapters)
                                {
                                    // Null titles are skipped and each title is added only once.
                                    // Contains is a linear search over the list.
                                    if (chapter.Title != null && !allItems.Contains(chapter.Title))
                                        allItems.Add(chapter.Title);
                                }
                            }
                        }
                    }
                }

                // Sorted with the default string comparer, so the dialog lists titles in culture
                // order.
                allItems.Sort();
                config.AllItems = allItems.ToArray();
                // Preselects the current choice, or passes null when none is set.
                config.Items = items;

                // On cancel the method returns false and items keeps its old value.
                if (config.ShowDialog() != DialogResult.OK)
                    return false;

                items = config.Items;
            }
            return true;
        }
        #endregion

        protected bool IsInItemList(string element)
        {
            // Untitled chapters never match, so Filter keeps them.
            if(element == null)
            {
                return false;
            }

            foreach (string item in items)
            {

                // A culture-sensitive, case-sensitive comparison. The first match ends the search.
                if (item.Equals(element, StringComparison.CurrentCulture))
                {
                    return true;
                }
            }

            return false;
        }

        #region Initialization functions
        /// <summary>
        /// Initializing the filter.
        /// </summary>
        public override void Initialize(IProcessController processController)
        {
            // There is no setup work, so completion is reported at once.
            processController.Progress.Report(100);
        }

        public override void Destruct(IProcessController processController)
        {
            processController.Progress.Report(100);
        }
        #endregion
    }
}
