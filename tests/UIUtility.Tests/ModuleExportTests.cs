using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.Prism.Modularity;
using UIUtility;
using Xunit;

namespace UIUtility.Tests
{
    public interface IAlphaModule
    {
        int Initialized { get; }
    }

    public interface IKernelModule
    {
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IAlphaModule))]
    [ModuleExExport(typeof(IAlphaModule), typeof(AlphaModule))]
    public class AlphaModule : IAlphaModule, IModule
    {
        public int Initialized { get; private set; }

        public void Initialize()
        {
            Initialized++;
        }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(SubModule))]
    [ModuleExExport(typeof(SubModule), typeof(SubModule))]
    public class SubModule : IModule
    {
        public int Initialized { get; private set; }

        public void Initialize()
        {
            Initialized++;
        }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IKernelModule))]
    [ModuleSubExport(typeof(IKernelModule), typeof(KernelModule), typeof(SubModule))]
    public class KernelModule : IKernelModule, IModule
    {
        public void Initialize()
        {
        }
    }

    public class ModuleExportTests
    {
        private static CompositionContainer Compose(params Type[] parts)
        {
            return new CompositionContainer(new TypeCatalog(parts));
        }

        [Fact]
        public void LoadModuleByContractNameInitializesTheSharedModuleOnce()
        {
            using (var container = Compose(typeof(AlphaModule)))
            {
                var manager = new MefModuleManager(container);
                manager.LoadModule(typeof(IAlphaModule).FullName);
                manager.LoadModule(typeof(IAlphaModule).FullName);

                Assert.Equal(1, container.GetExportedValue<IAlphaModule>().Initialized);
            }
        }

        [Fact]
        public void LoadingAModuleWithSubModulesInitializesThem()
        {
            using (var container = Compose(typeof(KernelModule), typeof(SubModule)))
            {
                new MefModuleManager(container).LoadModule(typeof(IKernelModule).FullName);

                Assert.Equal(1, container.GetExportedValue<SubModule>().Initialized);
            }
        }

        [Fact]
        public void LocatorGivesNothingForAnAbsentExport()
        {
            using (var container = Compose(typeof(AlphaModule)))
            {
                var locator = new MefServiceLocatorAdapter(container);
                Assert.Empty(locator.GetAllInstances<IKernelModule>());
                Assert.Single(locator.GetAllInstances<IAlphaModule>());
            }
        }
    }
}
