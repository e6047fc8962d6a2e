/*
 * Shared registry of discovered evaluator plugins, each wrapped as AvailableEvaluator.
 */
using GenericHelpers;
using DalreVia.Plugins.Evaluators;

namespace DalreVia.Plugins
{
    internal class AvailableEvaluators : Singleton<AvailablePlugins<IEvaluator, AvailableEvaluator>>
    {
    }
}
