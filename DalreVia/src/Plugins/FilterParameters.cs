/*
 * Holds the stored settings of one filter instance, adding an ordering position and a summary text
 * to the base plugin parameters. The plugin wrapper is looked up in the filter registry by type id
 * at construction. Both added properties raise change notifications only when the value actually
 * changes. Instances sort by FilterPosition.
 */
using System;
using DalreVia.Properties;

namespace DalreVia.Plugins
{
    internal class FilterParameters : PluginParameters, IComparable<FilterParameters>
    {
        private int filterPosition;
        private string summary;

        public int FilterPosition {
            get { return filterPosition; }
            set {
                if (value == filterPosition) {
                    return;
                }
                filterPosition = value;
                OnPropertyChanged("FilterPosition");
            }
        }

        public string Summary {
            get { return summary; }
            set {
                if (value == summary) {
                    return;
                }
                summary = value;
                OnPropertyChanged("Summary");
            }
        }

        public FilterParameters(Guid instanceId, string instanceTitle, Guid pluginTypeId, string offlineTitle,
            string offlineDescription, string parameters, int filterPosition) : base(instanceId,
            AvailableFilters.Instance.Find(pluginTypeId), pluginTypeId, offlineTitle, offlineDescription, parameters)
        {
            summary = instanceTitle;
            this.filterPosition = filterPosition;
        }

        /// <summary>
        /// The converted instance gets the generic untitled summary and position -1.
        /// </summary>
        public FilterParameters(PluginParameters p) : this(p.InstanceId, Resources.Global_Untitled_Filter, p.TypeId,
            p.Title, p.Description, p.Parameters, -1)
        {
        }

        public new AvailableFilter Plugin {
            // The cast requires the base plugin to be an AvailableFilter.
            get { return (AvailableFilter)base.Plugin; }
        }

        public int CompareTo(FilterParameters other)
        {
            return FilterPosition.CompareTo(other.FilterPosition);
        }

        public override PluginParameters Clone()
        {
            // Clone keeps the instance id while Copy issues a new Guid; both pass Summary as the
            // offline title as well as the summary.
            return new FilterParameters(InstanceId, Summary, TypeId, Summary, Description, Parameters, FilterPosition);
        }

        public FilterParameters Copy()
        {
            return new FilterParameters(Guid.NewGuid(), Summary, TypeId, Summary, Description, Parameters,
                FilterPosition);
        }
    }
}
