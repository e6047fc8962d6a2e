/*
 * Holds a document's top-level chapters in one mutable list, exposed directly for editing and,
 * through the explicit interface, as a read-only view. The copy constructors either reuse the
 * given chapter objects or rebuild each one as a new DocumentChapter. Text output walks the list
 * in order and leaves each chapter's formatting, subchapters included, to DocumentChapter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DalreVia.Plugins.Documents;

namespace DalreVia.Documents
{
    /// <summary>
    /// A class that implements <see cref="IDocumentContent"/>.
    /// </summary>
    [Serializable]
    public class DocumentContent : IDocumentContent
    {
        /// <summary>
        /// Empty content for a document.
        /// </summary>
        public static DocumentContent Empty = new DocumentContent();

        private readonly List<IDocumentChapter> chapters = new List<IDocumentChapter>();
        private IList<IReadOnlyDocumentChapter> roChapters;

        public DocumentContent()
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="DocumentContent"/>.
        /// </summary>
        /// <param name="chapters">The chapters of the new content.</param>
        public DocumentContent(IEnumerable<IDocumentChapter> chapters)
        {
            // Stores the caller's chapter instances without copying them, so later edits to a
            // chapter show through both owners; a null sequence throws here.
            foreach (var pChapter in chapters)
            {
                this.chapters.Add(pChapter);
            }
        }

        public DocumentContent(IReadOnlyDocumentContent content)
        {
            foreach (var chapter in content.Chapters)
            {
                // Deep copy: each read-only chapter becomes a new DocumentChapter, which also
                // copies its subchapters.
                this.chapters.Add(new DocumentChapter(chapter));
            }
        }

        public DocumentContent(IDocumentContent content) : this(content.Chapters)
        {
        }

        /// <summary>
        /// The content chapters (readwrite).
        /// </summary>
        public List<IDocumentChapter> Chapters => this.chapters;

        /// <summary>
        /// The content chapters (readonly).
        /// </summary>
        IEnumerable<IReadOnlyDocumentChapter> IReadOnlyDocumentContent.Chapters
        {
            get
            {
                // The wrapper is built on first read and reused afterwards.
                if (this.roChapters == null)
                    this.roChapters = new ReadOnlyBaseList<IReadOnlyDocumentChapter, IDocumentChapter>(
                        this.chapters);
                return this.roChapters;
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            if (this.chapters != null)
            {
                // Each stored chapter must be a DocumentChapter, since the loop casts every item
                // and throws otherwise.
                foreach (DocumentChapter chapter in this.chapters)
                {
                    // Puts a blank line between chapters but not before the first; with two
                    // chapters, only the second gets one.
                    if (sb.Length > 0)
                    {
                        sb.AppendLine();
                    }
                    chapter.ToString(sb);
                }
            }
            return sb.ToString();
        }


        #region IWritableDocumentContent Members

        /// <summary>
        /// Appends at the end and returns the new chapter so the caller can add subchapters to it.
        /// </summary>
        public IDocumentChapter Add(string content)
        {
            var dc = new DocumentChapter(content);
            this.chapters.Add(dc);
            return dc;
        }

        public IDocumentChapter Add(string title, string content)
        {
            var dc = new DocumentChapter(title, content);
            this.chapters.Add(dc);
            return dc;
        }

        #endregion
    }
}
