// Stand-in for Prism 4's MEF module manager (Prism 4 is not served).
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Microsoft.Practices.Prism.Modularity;

namespace Microsoft.Practices.Prism.MefExtensions
{
    /// <summary>
    /// Loads modules exported as IModule with the metadata "ModuleName" (the contract's full name),
    /// "ModuleType" and, for a module with sub-modules, "SubModules" (their module types). Each
    /// module is initialized once; its sub-modules are loaded after it.
    /// </summary>
    public class MefModuleManager : IModuleManager
    {
        private readonly CompositionContainer container;
        private readonly HashSet<string> loaded = new HashSet<string>();

        public MefModuleManager(CompositionContainer container)
        {
            this.container = container;
        }

        public void Run()
        {
        }

        public void LoadModule(string moduleName)
        {
            Load(m => moduleName.Equals(Meta(m, "ModuleName")));
        }

        private void Load(Func<IDictionary<string, object>, bool> match)
        {
            var export = container.GetExports<IModule, IDictionary<string, object>>().FirstOrDefault(e => match(e.Metadata));
            if (export == null)
                throw new ModuleNotFoundException("Module not found");
            lock (loaded)
            {
                if (!loaded.Add((string)Meta(export.Metadata, "ModuleName")))
                    return;
            }
            export.Value.Initialize();
            var subModules = Meta(export.Metadata, "SubModules") as Type[];
            if (subModules != null)
            {
                foreach (var type in subModules)
                    Load(m => type.Equals(Meta(m, "ModuleType")));
            }
        }

        private static object Meta(IDictionary<string, object> metadata, string key)
        {
            object value;
            return metadata.TryGetValue(key, out value) ? value : null;
        }
    }
}
