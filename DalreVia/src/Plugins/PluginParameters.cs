using System;
using System.Windows.Forms;
using DalreVia.Projects;
using DalreVia.Plugins.Evaluation;
using DalreVia.Properties;

namespace DalreVia.Plugins
{
    class PluginParameters
        : System.ComponentModel.INotifyPropertyChanged, IParametrizedPluginInformation
    {
        #region INotifyPropertyChanged Members
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached; with none, the call
        /// does nothing.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this,
                    new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private readonly System.Guid instanceId;
        private string offlineDescription;
        private string offlineTitle;
        private string parameters;

        protected AvailablePlugin plugin;
        private System.Guid pluginTypeId;

        public PluginParameters(Guid instanceId, AvailablePlugin plugin, Guid pluginTypeId,
            string offlineTitle, string offlineDescription, string parameters)
        {
            this.instanceId = instanceId;
            this.pluginTypeId = pluginTypeId;
            this.parameters = parameters;
            this.plugin = plugin;

            // When a plugin is given, its Title and Description replace the passed offline values,
            // so the stored text matches the loaded module.
            if (this.plugin == null)
            {
                this.offlineTitle = offlineTitle;
                this. offlineDescription = offlineDescription;
            }
            else
            {
                this.offlineTitle = this.plugin.Title;
                this.offlineDescription = this.plugin.Description;
            }
        }

        /// <summary>
        /// Builds a new entry with a fresh instance id and no parameters; plugin must not be null,
        /// since its TypeId, Title and Description are read before the main constructor runs.
        /// </summary>
        public PluginParameters(AvailablePlugin plugin)
            : this(Guid.NewGuid(), plugin, plugin.TypeId,
                plugin.Title, plugin.Description, null)
        {
        }

        #region Properties
        public AvailablePlugin Plugin
        {
            get { return plugin; }
            set
            {
                // Assigning the same plugin again returns before anything changes and raises no
                // event.
                if (plugin == value)
                    return;

                plugin = value;
                // A new value must be non-null, since its TypeId, Title and Description are copied
                // here so the offline fields keep the last loaded plugin's details.
                pluginTypeId = plugin.TypeId;
                offlineTitle = plugin.Title;
                offlineDescription = plugin.Description;

                OnPropertyChanged("Plugin");
            }
        }

        public string Parameters
        {
            get { return parameters; }
            set
            {
                // Equal strings return early, so listeners only hear about real changes.
                if (parameters == value)
                    return;

                parameters = value;
                OnPropertyChanged("Parameters");
            }
        }

        public Guid InstanceId
        {
            get { return instanceId; }
        }
        #endregion

        #region Functions
        /// <summary>
        /// The copy keeps the same InstanceId, so it refers to the same configured entry; it is
        /// virtual so derived types can copy extra state.
        /// </summary>
        public virtual PluginParameters Clone()
        {
            return new PluginParameters(InstanceId, Plugin, TypeId, Title, Description, Parameters);
        }

        public IPlugin CreateInstance()
        {
            // Requires Plugin to be set; the stored parameter string is handed to the plugin to
            // build the instance.
            return Plugin.CreateInstance(Parameters);
        }

        public bool Configure(Project project)
        {
            // A missing module is reported to the user with an error box, and the call returns
            // false.
            if (Plugin == null)
            {
                MessageBox.Show(
                    String.Format(Resources.PluginParameters_The_plugin_module__X__was_not_found_on_this_machine_, Title),
                    Resources.PluginParameters_Plugin_not_found,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Plugins without parameters return false without creating an instance.
            if (!Plugin.HasParameters)
                return false;

            // The cast assumes that instances of parameterized plugins implement
            // IInstanceParametrization.
            IInstanceParametrization target = (IInstanceParametrization)CreateInstance();

            if (target.Configure(project))
            {
                // Set through the property so PropertyChanged fires when the string actually
                // changed.
                Parameters = target.Parameters;
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region IPluginInformation Members

        public bool IsAvailable
        {
            get { return plugin != null; }
        }

        public Guid TypeId
        {
            get { return pluginTypeId; }
        }

        public string Title
        {
            get { return plugin != null ? plugin.Title : offlineTitle; }
        }

        public string Description
        {
            get { return plugin != null ? plugin.Description : offlineDescription; }
        }

        public Version Version
        {
            get { EnsureAvailability(); return plugin.Version; }
        }

        public string Company
        {
            get { EnsureAvailability(); return plugin.Company; }
        }

        public string Copyright
        {
            get { EnsureAvailability(); return plugin.Copyright; }
        }

        /// <summary>
        /// Used by getters that have no offline copy; throws a plain Exception with a localized
        /// message when no plugin is loaded.
        /// </summary>
        protected void EnsureAvailability()
        {
            if (!IsAvailable)
                throw new Exception(DalreVia.Properties.Resources.PluginParameters_The_plugin_module_was_not_found_on_this_computer_);
        }
        #endregion

        #region IParametrizedPluginInformation Members

        public string[] FormattedParameters
        {
            get
            {
                // Without the module, the raw parameter string, possibly null, is the only entry;
                // otherwise a new instance is created on every read to format the parameters.
                if (!IsAvailable)
                    return new string[] { Parameters };
                else                    
                    return ((IBaseParametrization)CreateInstance()).FormattedParameters;
            }
        }

        public bool IsParameterized
        {
            get
            {
                // Offline, the entry counts as parameterized only if a non-empty parameter string
                // was stored, for example "a=1" yields true and null yields false.
                if (IsAvailable)
                    return plugin.HasParameters || plugin.HasGlobalParameters;
                else
                    return !string.IsNullOrEmpty(parameters);
            }
        }

        #endregion
    }
}
