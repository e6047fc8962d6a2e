/*
 * Shared registry of discovered export plugins, each wrapped as AvailableExport.
 */
using GenericHelpers;
using DalreVia.Plugins.Exports;

namespace DalreVia.Plugins
{
    internal class AvailableExports : Singleton<AvailablePlugins<IExport, AvailableExport>>
    {
    }
}
