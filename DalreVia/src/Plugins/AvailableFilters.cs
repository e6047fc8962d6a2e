/*
 * Shared registry of discovered filter plugins, each wrapped as AvailableFilter.
 */
using GenericHelpers;
using DalreVia.Plugins.Filters;

namespace DalreVia.Plugins
{
    internal class AvailableFilters : Singleton<AvailablePlugins<IFilter, AvailableFilter>>
    {
    }
}
