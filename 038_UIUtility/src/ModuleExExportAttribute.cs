/*
 * Exports a class as a Prism module (contract IModule) with the MEF metadata a module manager reads:
 * ModuleName, the full name of the contract interface that LoadModule is called with, and
 * ModuleType, the module class. ModuleSubExportAttribute also names the sub-modules to load after it.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Modularity;

namespace UIUtility
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModuleExExportAttribute : ExportAttribute
    {
        public ModuleExExportAttribute(Type contract, Type module)
            : base(typeof(IModule))
        {
            ModuleName = contract.FullName;
            ModuleType = module;
        }

        public string ModuleName { get; private set; }

        public Type ModuleType { get; private set; }
    }

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModuleSubExportAttribute : ModuleExExportAttribute
    {
        public ModuleSubExportAttribute(Type contract, Type module, params Type[] subModules)
            : base(contract, module)
        {
            SubModules = subModules;
        }

        public Type[] SubModules { get; private set; }
    }
}
