/*
 * Wraps a plugin type that must implement IExport and forwards an export request for a project to
 * an instance of that type.
 */
using DalreVia.Plugins.Exports;
using System;

namespace DalreVia.Plugins
{
    class AvailableExport : AvailablePlugin
    {
        /// <summary>
        /// Rejects any type that does not implement IExport, matched by the interface's full name,
        /// so the cast in Export cannot fail for an accepted type.
        /// </summary>
        internal override Type Type
        {
            set
            {
                if (value.GetInterface(typeof(IExport).ToString()) == null)
                {
                    throw new ArgumentException("Type");
                }

                base.Type = value;
            }
        }

        public void Export(IProject project) => ((IExport)CreateInstance()).Export(project);
    }
}
