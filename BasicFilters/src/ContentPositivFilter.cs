/*
 * Keeps only the chapters whose titles are in a user-chosen list and removes the rest, and saves
 * and restores that list. Configure offers the distinct chapter titles of every project document
 * in a list dialog and stores the choice in the items field. Parameters turns that field into XML
 * and back, and FormattedParameters describes it. Filter reads the field and drops each chapter
 * for which IsInItemList is false. A null field disables filtering, but an empty array removes
 * every chapter.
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
    public class ContentPositivFilter : FilterBase, IDocumentFilter, IInstanceParametrization
    {
        /// <summary>
        /// Fixed identifier of this filter type, returned by TypeId.
        /// </summary>
        private readonly Guid typeId = new Guid("6A05700C-63E1-40eb-A55F-4A8B0A7789EE");

        /// <summary>
        /// Titles to keep. Null means not configured; an empty array keeps nothing.
        /// </summary>
        string[] items = null;

        #region IElement properties
        public override Guid TypeId { get { return typeId; } }
        public override string Title { get { return Properties.Resources.ContentPositivFilter_Content_Positive_Filter; } }

        public override string Description { get { return Properties.Resources.ContentPositivFilter_Removes_all_chapters_that_have__not__been_selected_in_the_configuration_; } }
        #endregion

        #region IDocumentFilter functions
        public void Filter(IDocument document, IProcessController processController)
        {
            // Leaves the document unchanged when no list is set or when its id's text does not
            // begin with "11".
            if (items == null || !document.DocumentId.ToString().StartsWith("11")) return;
            // Removes each chapter not in the list. With {"Summary"}, a document with chapters
            // "Summary" and "Notes" keeps only "Summary". Untitled chapters are always removed
            // because IsInItemList returns false for null.
            document.Content.Chapters?.RemoveAll(ch => !IsInItemList(ch.Title));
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
                // Empty text stands for null; the setter restores null from it through the catch.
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
                        // Any text that is not a serialized string array, including an empty one,
                        // resets items to null in the catch below.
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
                // Null and an empty array both get the all-removed text. Otherwise the kept titles
                // are listed after the prefix, separated by ", ".
                if (items == null || items.Length == 0)
                {
                    return new string[] { Properties.Resources.ContentPositivFilter_All_chapters_are_removed_ };
                }
                else
                {
                    return new string[] { Properties.Resources.ContentPositivFilter_All_chapters__except__for_the_following_will_be_removed__ + string.Join(", ", items) };
                }
            }
        }

        
        public bool Configure(IProject project)
        {
            using (GenericListFilterConfig config = new GenericListFilterConfig())
            {
                config.Title = Properties.Resources.ContentPositivFilter_Content_Positive_Filter_Configuration;
                // The header reuses the negative content filter's resource text.
                config.Header = Properties.Resources.ContentNegativFilter_Filter_for_the_removal_of_content_areas;
                config.Description = Properties.Resources.ContentPositivFilter_The_Contents_Positive_filter_removes_all_chapters__not__selected_in_this_list_;

                List<string> allItems = new List<string>();
                // Ids already scanned, so a document listed in several groups is read once.
                HashSet<string> alreadyDoneIds = new HashSet<string>();

                foreach (IEnumerable<IReadOnlyDocument> documentChilds in project.DocumentGroups)
                {
                    foreach (IReadOnlyDocument childDocument in documentChilds)
                    {
                        if (!alreadyDoneIds.Contains(childDocument.DocumentId.ToString()))
                        {
                            alreadyDoneIds.Add(childDocument.DocumentId.ToString());

                            if (childDocument.Content.Chapters != null)
                            {
                                foreach (IReadOnlyDocumentChapter chapter in childDocument.Content.Chapters)
                                {
                                    // Each non-null title is added once, in first-seen order,
                                    // until the sort below.
                                    if (chapter.Title != null && !allItems.Contains(chapter.Title))
                                        allItems.Add(chapter.Title);
                                }
                            }
                        }
                    }
                }

                allItems.Sort();
                config.AllItems = allItems.ToArray();
                // Preselects the titles kept so far.
                config.Items = items;

                // Cancel returns false and leaves items as it was. OK replaces the list with the
                // dialog's selection.
                if (config.ShowDialog() != DialogResult.OK)
                    return false;

                items = config.Items;
            }
            return true;
        }

        #endregion

        protected bool IsInItemList(string element)
        {
            if (element == null)
            {
                // A null title is never in the list.
                return false;
            }

            foreach (string item in items)
            {

                // Culture-sensitive and case-sensitive, so "Notes" and "notes" differ.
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
            // Nothing needs preparing, so completion is reported immediately.
            processController.Progress.Report(100);
        }

        public override void Destruct(IProcessController processController)
        {
            processController.Progress.Report(100);
        }
        #endregion
    }
}
