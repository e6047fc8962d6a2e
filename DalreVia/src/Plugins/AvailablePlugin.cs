using System;
using System.Reflection;
using DalreVia.Plugins.Evaluation;
using DalreVia.Plugins.Progress;

namespace DalreVia.Plugins
{
    internal class AvailablePlugin : IPluginInformation
    {
        private Assembly assembly;
        /// <summary>
        /// Set only after metadata was copied, so if creating or reading the instance throws,
        /// nothing is cached and the next read tries again.
        /// </summary>
        private bool assigned;
        private string company;
        private string copyright;
        private string description;
        private string title;
        private Type type;
        private Guid typeId;
        private Version version;

        public bool IsAvailable {
            get { return true; }
        }

        public Guid TypeId {
            get {
                AssignValues();
                return typeId;
            }
        }

        public string Title {
            get {
                AssignValues();
                return title;
            }
        }

        public string Description {
            get {
                AssignValues();
                return description;
            }
        }

        public Version Version {
            get {
                AssignValues();
                return version;
            }
        }

        public string Company {
            get {
                AssignValues();
                return company;
            }
        }

        public string Copyright {
            get {
                AssignValues();
                return copyright;
            }
        }


        internal Assembly Assembly {
            set { assembly = value; }
        }

        internal virtual Type Type {
            set { type = value; }
        }

        /// <summary>
        /// Checks the type's interfaces directly, without creating an instance.
        /// </summary>
        public bool HasParameters {
            get { return type.GetInterface(typeof(IInstanceParametrization).ToString()) != null; }
        }

        public bool HasGlobalParameters {
            get { return type.GetInterface(typeof(IGlobalParametrization).ToString()) != null; }
        }

        public void GlobalConfiguration()
        {
            // Creates a fresh unparameterized instance on every call.
            var plugin = CreateInstance(null);
            if (plugin is IGlobalParametrization) {
                ((IGlobalParametrization)plugin).GlobalConfiguration();
            }
        }

        protected void AssignValues()
        {
            if (!assigned) {
                AssignValues(CreateInstance(null));
                assigned = true;
            }
        }

        /// <summary>
        /// Virtual so derived wrappers can capture further metadata from the same instance.
        /// </summary>
        protected virtual void AssignValues(IPlugin instance)
        {
            title = instance.Title;
            typeId = instance.TypeId;
            description = instance.Description;
            version = instance.Version;
            company = instance.Company;
            copyright = instance.Copyright;
        }

        internal IPlugin CreateInstance(string parameters = null)
        {
            // Resolves the type again by its full name inside the stored assembly, rather than
            // instantiating the stored Type object.
            var pluginType = assembly.GetType(type.ToString());
            var instance = (IPlugin)Activator.CreateInstance(pluginType);
            // Parameters are applied only when the plugin accepts them and a non-null string is
            // given.
            if (instance is IInstanceParametrization && parameters != null) {
                ((IInstanceParametrization)instance).Parameters = parameters;
            }
            return instance;
        }

        public override string ToString()
        {
            // Triggers the lazy metadata load, so displaying a list of wrappers instantiates each
            // plugin once.
            return Title;
        }
    }
}
