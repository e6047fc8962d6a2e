using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GenericHelpers.Collections;
using DalreVia.Plugins.Documents;

namespace DalreVia.Documents
{
    /// <summary>
    /// A class that implements <see cref="IDocumentMeta"/>.
    /// </summary>
    [Serializable]
    public class DocumentMeta : IDocumentMeta
    {
        /// <summary>
        /// An empty <see cref="DocumentMeta"/>.
        /// </summary>
        public static DocumentMeta Empty = new DocumentMeta();
        private readonly Dictionary<string, string[]> listValues;
        private readonly Dictionary<string, string> values;

        /// <summary>
        /// list-valued meta values.
        /// </summary>
        private ReadOnlyDictionary<string, string[]> roListValues;

        /// <summary>
        /// meta values.
        /// </summary>
        private ReadOnlyDictionary<string, string> roValues;

        /// <summary>
        /// Creates a new instance of <see cref="DocumentMeta"/>.
        /// </summary>
        public DocumentMeta()
        {
            this.values = new Dictionary<string, string>();
            this.listValues = new Dictionary<string, string[]>();
        }

        /// <summary>
        /// Creates a new instance of <see cref="DocumentMeta"/>.
        /// </summary>
        /// <param name="meta">The meta to copy from.</param>
        public DocumentMeta(IDocumentMeta meta)
        {
            // The dictionaries are new, but the string[] arrays in ListValues are the same
            // instances as in the source. A null meta throws.
            this.values = new Dictionary<string, string>(meta.Values);
            this.listValues = new Dictionary<string, string[]>(meta.ListValues);
        }

        /// <summary>
        /// Creates a new instance of <see cref="DocumentMeta"/>.
        /// </summary>
        /// <param name="meta">The meta to copy from.</param>
        public DocumentMeta(IReadOnlyDocumentMeta meta)
        {
            this.values = new Dictionary<string, string>(meta.Values);
            this.listValues = new Dictionary<string, string[]>(meta.ListValues);
        }

        /// <summary>
        /// Creates a new instance of <see cref="DocumentMeta"/>.
        /// </summary>
        /// <param name="values">The meta values to copy from.</param>
        /// <param name="listValues">The list-valued meta values to copy from.</param>
        public DocumentMeta(IDictionary<string, string> values, IDictionary<string, string[]> listValues)
        {
            this.values = new Dictionary<string, string>(values);
            this.listValues = new Dictionary<string, string[]>(listValues);
        }

        /// <summary>
        /// A dictionary of string to string values for this meta (readwrite).
        /// </summary>
        public Dictionary<string, string> Values => this.values;

        /// <summary>
        /// A dictionary of string to string[] values for this meta (readwrite).
        /// </summary>
        public Dictionary<string, string[]> ListValues => this.listValues;

        /// <summary>
        /// A dictionary of string to string values for this meta (readonly).
        /// </summary>
        IDictionary<string, string> IReadOnlyDocumentMeta.Values
        {
            get
            {
                // The wrapper is created once over the live dictionary, so edits through Values
                // stay visible.
                if (this.roValues == null)
                    this.roValues = new ReadOnlyDictionary<string, string>(this.values);
                return this.roValues;
            }
        }

        /// <summary>
        /// A dictionary of string to string[] values for this meta (readonly).
        /// </summary>
        IDictionary<string, string[]> IReadOnlyDocumentMeta.ListValues
        {
            get
            {
                if (this.roListValues == null)
                    this.roListValues = new ReadOnlyDictionary<string, string[]>(this.listValues);
                return this.roListValues;
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Only values are written, not keys, in dictionary enumeration order.
            foreach (var key in this.values.Keys)
                sb.AppendLine(this.values[key]);

            foreach (var key in this.listValues.Keys)
                sb.AppendLine(string.Join("\\t", this.listValues[key]));

            return sb.ToString();
        }

        #region IWritableDocumentMeta Members

        /// <summary>
        /// Clear all values.
        /// </summary>
        public void Clear()
        {
            this.values.Clear();
            this.listValues.Clear();
        }

        /// <summary>
        /// Add a single value to the dictionary of this meta.
        /// </summary>
        /// <param name="key">The name of the value.</param>
        /// <param name="value">The values content.</param>
        public void Add(string key, string value)
        {
            // The indexer overwrites an existing key instead of throwing on a duplicate.
            this.values[key] = value;
        }

        /// <summary>
        /// Add a single list-valued value to the dictionary of this meta.
        /// </summary>
        /// <param name="key">The name of the value.</param>
        /// <param name="value">The values' content.</param>
        public void Add(string key, string[] value)
        {
            // The array is stored as given, so later changes to it by the caller show up in this
            // meta.
            this.listValues[key] = value;
        }

        #endregion
    }
}
