using System;
using System.Reflection;


namespace DalreVia.Plugins
{
    public abstract class PluginBase : IPlugin
    {
        private string company;
        private string copyright;


        public abstract Guid TypeId { get; }
        public abstract string Title { get; }
        public abstract string Description { get; }


        private TAttribute GetAttribute<TAttribute>() where TAttribute : Attribute
        {
            // Looks up the assembly of the runtime type, not of PluginBase, so each plugin
            // assembly reports its own attributes.
            var attributes = Assembly.GetAssembly(GetType()).GetCustomAttributes(typeof(TAttribute), true) as TAttribute[];

            if (attributes.Length == 0)
                return null;

            return attributes[0];
        }


        public virtual Version Version
        {
            get
            {
                return Assembly.GetAssembly(this.GetType()).GetName().Version;
            }
        }

        public virtual string Company
        {
            get
            {
                // A missing attribute is stored as an empty string rather than null, so the lookup
                // still runs only once.
                if (company == null)
                {
                    var attr = GetAttribute<AssemblyCompanyAttribute>();
                    company = attr == null ? string.Empty : attr.Company;
                }

                return company;
            }
        }

        public virtual string Copyright
        {
            get
            {
                if (copyright == null)
                {
                    var attr = GetAttribute<AssemblyCopyrightAttribute>();
                    copyright = attr == null ? string.Empty : attr.Copyright;
                }

                return copyright;
            }
        }
    }
}
