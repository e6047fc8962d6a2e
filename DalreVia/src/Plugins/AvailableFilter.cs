/*
 * Wraps a filter plugin type and applies a filter instance to a document in place. Document
 * filters receive the whole document and the process controller. String filters are applied value
 * by value to meta values and meta list values. They also run over the title and content of each
 * chapter, recursing through subchapters. The document title is passed to every string filter
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Filters;
using DalreVia.Plugins.Progress;
using DalreVia.Properties;

namespace DalreVia.Plugins
{
    internal class AvailableFilter : AvailablePlugin
    {
        internal override Type Type
        {
            set {
                // IFilter must be present, and then at least one of the two concrete filter
                // interfaces.
                if (value.GetInterface(typeof(IFilter).ToString()) == null) {
                    throw new ArgumentException("Type");
                }
                if (value.GetInterface(typeof(IStringFilter).ToString()) == null &&
                    value.GetInterface(typeof(IDocumentFilter).ToString()) == null) {
                    throw new ArgumentException(
                        Resources.AvailableFilter_The_Evaluation_Module_implements_neither_IStringFilter_nor_IDocumentFilter_);
                }
                base.Type = value;
            }
        }

        protected static void Filter(IStringFilter instance, string[] value, string documentTitle)
        {
            if (value == null) {
                return;
            }
            // Replaces each element in place, so the caller's array holds the filtered strings
            // afterwards.
            for (var i = 0; i < value.Length; i++) {
                value[i] = instance.Filter(value[i], documentTitle);
            }
        }

        protected static string Filter(IStringFilter instance, string value, string documentTitle)
        {
            return instance.Filter(value, documentTitle);
        }

        /// <summary>
        /// Recursion depth follows subchapter nesting; a null title or content stays null and is
        /// never passed to the filter.
        /// </summary>
        protected static void Filter(IStringFilter instance, List<IDocumentChapter> chapters, string documentTitle)
        {
            if (chapters == null) {
                return;
            }
            foreach (var chapter in chapters) {
                if (chapter.Title != null) {
                    chapter.Title = Filter(instance, chapter.Title, documentTitle);
                }
                if (chapter.Content != null) {
                    chapter.Content = Filter(instance, chapter.Content, documentTitle);
                }
                if (chapter.SubChapters != null && chapter.SubChapters.Count > 0) {
                    Filter(instance, chapter.SubChapters, documentTitle);
                }
            }
        }

        public static void Filter(IFilter instance, IDocument document, IProcessController processController)
        {
            // A plugin implementing both interfaces is used only as a document filter, because
            // this branch returns early.
            if (instance is IDocumentFilter) {
                ((IDocumentFilter)instance).Filter(document, processController);
                return;
            }
            if (instance is IStringFilter) {
                var filter = (IStringFilter)instance;
                if (document.Meta != null && document.Meta.Values != null) {
                    // Keys are copied with ToList because the loop removes or replaces entries,
                    // which would otherwise break enumeration of the dictionary.
                    foreach (var key in document.Meta.Values.Keys.ToList()) {
                        var filtered = Filter(filter, document.Meta.Values[key], document.Title);
                        // A string filter that returns null deletes the meta key instead of
                        // storing null.
                        if (filtered == null) {
                            document.Meta.Values.Remove(key);
                        }
                        else {
                            document.Meta.Values[key] = filtered;
                        }
                    }
                }
                if (document.Meta != null && document.Meta.ListValues != null) {
                    foreach (var key in document.Meta.ListValues.Keys.ToList()) {
                        // List values are filtered in place by the array overload, so a null
                        // result stays as a null element.
                        Filter(filter, document.Meta.ListValues[key], document.Title);
                    }
                }
                if (document.Content != null && document.Content.Chapters != null &&
                    document.Content.Chapters.Count > 0) {
                    Filter(filter, document.Content.Chapters, document.Title);
                }
            }
        }
    }
}
