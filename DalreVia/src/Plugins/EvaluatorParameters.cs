/*
 * Ties stored evaluator settings to the evaluator plugin registered under a type id, and can
 * create copies that keep or renew the instance id.
 */
using DalreVia.Plugins.Evaluators;
using System;

namespace DalreVia.Plugins
{
    class EvaluatorParameters : PluginParameters
    {
        /// <summary>
        /// Looks up the plugin for pluginTypeId in the shared evaluator registry. The offline title
        /// and description go to the base class with it.
        /// </summary>
        public EvaluatorParameters(Guid instanceId, Guid pluginTypeId, string offlineTitle, string offlineDescription, string parameters)
            : base(instanceId, GenericHelpers.Singleton<AvailablePlugins<IEvaluator, AvailableEvaluator>>.Instance.Find(pluginTypeId),
                    pluginTypeId, offlineTitle, offlineDescription, parameters)
        {
        }

        public EvaluatorParameters(PluginParameters p)
            : this(p.InstanceId, p.TypeId, p.Title, p.Description, p.Parameters)
        {
        }

        public new AvailableEvaluator Plugin
        {
            get
            {
                return (AvailableEvaluator)base.Plugin;
            }
        }

        public bool HasSymmetricResults
        {
            get
            {
                EnsureAvailability();
                // Calls EnsureAvailability first, then reads the flag from an evaluator instance.
                return ((IEvaluator)CreateInstance()).HasSymmetricResults;
            }
        }

        /// <summary>
        /// Clone keeps InstanceId, so the clone denotes the same evaluator instance.
        /// </summary>
        public override PluginParameters Clone() => new EvaluatorParameters(InstanceId, TypeId, Title, Description, Parameters);

        /// <summary>
        /// Copy draws a fresh Guid and creates a separate instance with the same type, title,
        /// description and parameters.
        /// </summary>
        internal EvaluatorParameters Copy() => new EvaluatorParameters(Guid.NewGuid(), TypeId, this.Title, this.Description, this.Parameters);
    }
}
