using System;
using System.Collections.Generic;
using System.Text;
using DalreVia.Plugins.Documents;

namespace DalreVia.Documents
{
    /// <summary>
    /// A class that implements <see cref="IDocumentChapter"/>.
    /// </summary>
    [Serializable]
    public class DocumentChapter : IDocumentChapter
    {
        /// <summary>
        /// An empty <see cref="DocumentChapter"/>.
        /// </summary>
        public static DocumentChapter Empty = new DocumentChapter(string.Empty);
        private string mContent;
        private string mTitle;
        /// <summary>
        /// The sub chapters of this chapter as <see cref="IReadOnlyDocumentChapter"/>'s.
        /// </summary>
        private IList<IReadOnlyDocumentChapter> roSubChapters;
        private readonly List<IDocumentChapter> subChapters = new List<IDocumentChapter>();

        /// <summary>
        /// Creates a new instance of <see cref="DocumentChapter"/>.
        /// </summary>
        /// <param name="title">The title for this chapter.</param>
        /// <param name="content">The content for this chapter.</param>
        /// <param name="subChapters">The sub chapters for this chapter.</param>
        public DocumentChapter(string title, string content, IEnumerable<IDocumentChapter> subChapters)
        {
            this.mTitle = title;
            this.mContent = content;

            // A null sequence gives a chapter with no sub chapters.
            if (subChapters != null)
            {
                foreach (var pSubChapter in subChapters)
                {
                    // Sub chapter objects are shared, not copied. Edits to them affect both
                    // chapters.
                    this.subChapters.Add(pSubChapter);
                }
            }
        }

        /// <summary>
        /// Each element is copied into a new DocumentChapter. That copy goes through the
        /// IDocumentChapter constructor, so grandchildren are shared rather than copied. A null
        /// sequence throws, and elements that are not IDocumentChapter throw an
        /// InvalidCastException.
        /// </summary>
        public DocumentChapter(string title, string content, IEnumerable<IReadOnlyDocumentChapter> subChapters)
        {
            this.mTitle = title;
            this.mContent = content;
            foreach (IDocumentChapter pSubChapter in subChapters)
            {
                this.subChapters.Add(new DocumentChapter(pSubChapter));
            }
        }

        /// <summary>
        /// Creates a new instance of <see cref="DocumentChapter"/>.
        /// </summary>
        /// <param name="title">The title of this chapter.</param>
        /// <param name="content">The content provided by the chapter.</param>
        public DocumentChapter(string title, string content)
        {
            this.mTitle = title;
            this.mContent = content;
        }

        /// <summary>
        /// Creates a new instance of <see cref="DocumentChapter"/>.
        /// </summary>
        /// <param name="chapter">The chapter to copy this chapter from.</param>
        public DocumentChapter(IReadOnlyDocumentChapter chapter) : this(chapter.Title, chapter.Content,
            chapter.SubChapters)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="DocumentChapter"/>.
        /// </summary>
        /// <param name="content">The content that should be in that chapter.</param>
        public DocumentChapter(string content)
        {
            this.mTitle = string.Empty;
            this.mContent = content;
        }

        /// <summary>
        /// Creates a new instance of <see cref="DocumentChapter"/>.
        /// </summary>
        /// <param name="chapter">The old chapter from which this chapter is copied.</param>
        public DocumentChapter(IDocumentChapter chapter) : this(chapter.Title, chapter.Content, chapter.SubChapters)
        {
        }

        #region IReadOnlyDocumentChapter Members

        /// <summary>
        /// Title of the chapter (readonly).
        /// </summary>
        string IReadOnlyDocumentChapter.Title => this.mTitle;

        /// <summary>
        /// Title of the chapter (readwrite).
        /// </summary>
        public string Title
        {
            get { return this.mTitle; }
            set
            {
                if (this.mTitle == value) return;

                this.mTitle = value;
            }
        }

        /// <summary>
        /// Content of the chapter (readonly).
        /// </summary>
        string IReadOnlyDocumentChapter.Content => this.mContent;

        /// <summary>
        /// Content of the chapter (readwrite).
        /// </summary>
        public string Content
        {
            get { return this.mContent; }
            set
            {
                if (value == this.mContent) return;

                this.mContent = value;
            }
        }

        /// <summary>
        /// Sub chapters of this chapter (readonly).
        /// </summary>
        IEnumerable<IReadOnlyDocumentChapter> IReadOnlyDocumentChapter.SubChapters
        {
            get
            {
                // The wrapper is built once and then reused.
                if (this.roSubChapters == null)
                    this.roSubChapters = new ReadOnlyBaseList<IReadOnlyDocumentChapter, IDocumentChapter>(
                        this.subChapters);
                return this.roSubChapters;
            }
        }

        /// <summary>
        /// Sub chapters of this chapter (readwrite).
        /// </summary>
        public List<IDocumentChapter> SubChapters => this.subChapters;

        #endregion

        public override string ToString()
        {
            var sb = new StringBuilder();
            this.ToString(sb);
            return sb.ToString();
        }

        #region IWritableDocumentChapter Members

        /// <summary>
        /// Add a new subchapter to this chapter.
        /// </summary>
        /// <param name="content">The contents of the new document.</param>
        /// <returns>The new subchapter.</returns>
        public IDocumentChapter Add(string content)
        {
            var dc = new DocumentChapter(content);
            this.subChapters.Add(dc);
            return dc;
        }

        /// <summary>
        /// Add a new subchapter to this chapter.
        /// </summary>
        /// <param name="title">The title of the new chapter.</param>
        /// <param name="content">The contents of the new document.</param>
        /// <returns>The new subchapter.</returns>
        public IDocumentChapter Add(string title, string content)
        {
            var dc = new DocumentChapter(title, content);
            this.subChapters.Add(dc);
            return dc;
        }

        #endregion

        /// <summary>
        /// Appends title, content, then a blank line and each sub chapter recursively. The list is
        /// never null, so the blank line is always appended, even with no sub chapters. Sub
        /// chapters that are not DocumentChapter throw an InvalidCastException.
        /// </summary>
        internal void ToString(StringBuilder sb)
        {
            if (this.mTitle != null) sb.AppendLine(this.mTitle);

            if (this.mContent != null) sb.AppendLine(this.mContent);

            if (this.subChapters != null)
            {
                sb.AppendLine();
                foreach (var c in this.subChapters)
                {
                    ((DocumentChapter) c).ToString(sb);
                }
            }
        }
    }
}
