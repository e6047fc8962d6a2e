/*
 * Discovers plugins of one interface type by scanning a directory's .dll and .exe files, keeping a
 * wrapper per matching public, non-abstract type. Each wrapper receives its assembly and type. Its
 * Title is then read once, so a plugin whose instantiation or metadata fails throws before it is
 * added. Files that fail with ArgumentException are skipped silently. Find looks a wrapper up by
 * the plugin's type id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DalreVia.Plugins.Documents;
using DalreVia.Properties;

namespace DalreVia.Plugins
{
    internal class AvailablePlugins<TPlugin, TWrapper> : List<TWrapper>
        where TPlugin : IPlugin
        where TWrapper : AvailablePlugin, new()
    {
        /// <summary>
        /// Starts empty; Scan can fill it later.
        /// </summary>
        public AvailablePlugins()
        {
        }

        public AvailablePlugins(string path)
        {
            Scan(path);
        }

        public TWrapper Find(Guid typeId)
        {
            // Uses List<T>.Find, which returns null when nothing matches; reading TypeId may
            // instantiate each plugin it checks.
            return Find(plugin => plugin.TypeId.Equals(typeId));
        }

        public void Scan(string path)
        {
            string[] fileNames;
            try {
                // A missing or unreadable directory leaves the list unchanged.
                fileNames = Directory.GetFiles(path);
            }
            catch (Exception) {
                return;
            }
            foreach (var fileName in fileNames) {
                var finfo = new FileInfo(fileName);
                if(finfo.Name.EndsWith("System.Data.SQLite.EF6.dll")) {continue;}
                // The extension comparison is case-sensitive, so a file ending in ".DLL" is not
                // scanned.
                if (finfo.Extension.Equals(".dll") || finfo.Extension.Equals(".exe")) {
                    try {
                        // An ArgumentException abandons the rest of this file, but wrappers
                        // already added from it stay in the list; other exception types propagate.
                        ScanAssembly(fileName);
                    }
                    catch (ArgumentException) {
                    }
                }
            }
        }

        private void ScanAssembly(string path)
        {
            // Files with these name suffixes are skipped before any load is attempted.
            if (path.EndsWith("PIA.dll") || path.EndsWith("DalreVia.dll") || path.EndsWith("SQLite.dll") ||
                path.EndsWith("SQLite.Interop.dll")) {
                return;
            }
            Assembly assembly = null;
            try {
                assembly = Assembly.LoadFrom(path);
            }
            catch (BadImageFormatException) {
            }
            if (assembly == null) {
                throw new ArgumentException(Resources.AvailablePlugins_The_file_is_not_a_valid__NET_assembly_);
            }
            try {
                foreach (var type in assembly.GetTypes()) {
                    if (!type.IsPublic || type.IsAbstract) {
                        continue;
                    }
                    // A type qualifies by deriving from TPlugin, by implementing it (interface
                    // name matched ignoring case), or, in viewer registries only, by being
                    // assignable to IViewerParametrization.
                    if (!type.IsSubclassOf(typeof(TPlugin)) &&
                        type.GetInterface(typeof(TPlugin).ToString(), true) == null &&
                        !(typeof(TPlugin) == typeof(DalreVia.Plugins.Viewers.IViewer) && typeof(DalreVia.Plugins.Viewers.IViewerParametrization).IsAssignableFrom(type))) {
                        continue;
                    }
                    var newPlugin = new TWrapper {
                        Assembly = assembly,
                        Type = type
                    };
                    // Access property to check it
                    _ = newPlugin.Title;
                    // Reached only after the Title read above succeeded.
                    Add(newPlugin);
                }
            }
            catch (ReflectionTypeLoadException ex) {
                throw new ArgumentException(Resources.AvailablePlugins_Invalid_DalreVia_plugin_, ex);
            }
        }
    }
}
