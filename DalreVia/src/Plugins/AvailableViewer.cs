/*
 * Wraps a viewer plugin type that may implement either IViewer or IViewerParametrization, and
 * dispatches View to whichever one it has.
 */
using DalreVia.Plugins.Viewers;
using System;

namespace DalreVia.Plugins
{
    class AvailableViewer : AvailablePlugin
    {
        internal override Type Type
        {
            set
            {
                // Matches the interfaces by short name. A type is accepted when it implements at
                // least one of the two.
                if (value.GetInterface("IViewer") == null &&
                    value.GetInterface("IViewerParametrization") == null)
                {
                    throw new ArgumentException("Type");
                }

                base.Type = value;
            }
        }

        public void View(IProject project, IViewerParameters parameters)
        {
            IPlugin o = CreateInstance();
            // Only parametrized viewers receive the parameters. A plain IViewer is called with the
            // project alone.
            if (o is IViewerParametrization)
            {
                ((IViewerParametrization)o).View(project, parameters);
                return;
            }

            ((IViewer)o).View(project);
        }
    }
}
