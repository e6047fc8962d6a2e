/*
 * Describes a file-converter plugin type and also acts as its registry entry. The Type setter
 * accepts only types implementing IFileConverter. The descriptive properties call AssignValues()
 * and then return fields that the AssignValues(IPlugin) override copies from a converter instance.
 * The two Convert overloads forward the work to an instance from CreateInstance. The last class
 * here exposes one shared AvailablePlugins registry for these converters.
 */
using DalreVia.Plugins.Converters;
using System;
using System.Collections.Generic;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Progress;

namespace DalreVia.Plugins
{
    class AvailableFileConverter : AvailablePlugin
    {
        /// <summary>
        /// Throws ArgumentException unless the type implements IFileConverter, matched by full
        /// name. This keeps the casts in AssignValues and Convert valid.
        /// </summary>
        internal override Type Type
        {
            set
            {
                if (value.GetInterface(typeof(IFileConverter).ToString()) == null)
                {
                    throw new ArgumentException("Type");
                }

                base.Type = value;
            }
        }

        /// <summary>
        /// Indicates whether a document can be converted into multiple files.
        /// </summary>
        public bool OneToManyConverter
        {
            get
            {
                AssignValues();
                return oneToManyConverter;
            }
        }

        public string SourceDescription
        {
            get
            {
                AssignValues();
                return sourceDescription;
            }
        }

        public string Filter
        {
            get
            {
                AssignValues();
                return filter;
            }
        }

        public string ToolTipInfo
        {
            get
            {
                AssignValues();
                return toolTipInfo;
            }
        }

        bool oneToManyConverter;
        string filter;
        string sourceDescription;
        string toolTipInfo;

        /// <summary>
        /// Copies the four descriptive values from the converter instance into the fields that the
        /// public getters return.
        /// </summary>
        protected override void AssignValues(IPlugin instance)
        {
            base.AssignValues(instance);

            var t = (IFileConverter)instance;
            oneToManyConverter = t.OneToManyConverter;
            sourceDescription = t.SourceDescription;
            filter = t.Filter;
            toolTipInfo = t.ToolTipInfo;
        }

        /// <summary>
        /// Converts into a single document that the caller supplies. The result is whatever the
        /// converter's own Convert returns.
        /// </summary>
        public bool Convert(string fileName, IDocument builder, IProcessController processController) => ((IFileConverter)CreateInstance()).Convert(fileName, builder, processController);

        /// <summary>
        /// Overload for converters that return several documents, which are handed back through the
        /// out list.
        /// </summary>
        public bool Convert(string fileName, out List<IDocument> builder, IProcessController processController) => ((IFileConverter)CreateInstance()).Convert(fileName, out builder, processController);
    }

    /// <summary>
    /// Singleton access to the registry that pairs IFileConverter with AvailableFileConverter
    /// entries.
    /// </summary>
    class AvailableFileConverters : GenericHelpers.Singleton<
        AvailablePlugins<IFileConverter, AvailableFileConverter>>
    {
    }
}
