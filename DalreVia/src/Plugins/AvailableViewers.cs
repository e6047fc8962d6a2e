/*
 * Shared registry of discovered viewer plugins, each wrapped as AvailableViewer.
 */
using GenericHelpers;
using DalreVia.Plugins.Viewers;

namespace DalreVia.Plugins
{
    internal class AvailableViewers : Singleton<AvailablePlugins<IViewer, AvailableViewer>>
    {
    }
}
