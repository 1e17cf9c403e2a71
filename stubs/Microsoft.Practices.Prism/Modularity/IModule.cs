// Stand-in for Prism 4's module contracts (Prism 4 is not served).
namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public interface IModuleManager
    {
        void Run();

        void LoadModule(string moduleName);
    }

    public class ModuleNotFoundException : System.Exception
    {
        public ModuleNotFoundException(string message) : base(message)
        {
        }
    }
}
