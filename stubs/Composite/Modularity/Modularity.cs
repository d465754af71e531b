// Stand-in for Prism 2 (Composite Application Library), namespace
// Microsoft.Practices.Composite.Modularity: modules, their attributes and the module catalog.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Modularity
{
    /// <summary>
    /// A module of the application; the bootstrapper builds it through the container and calls
    /// Initialize once.
    /// </summary>
    public interface IModule
    {
        void Initialize();
    }

    /// <summary>
    /// Names a module class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
    }

    /// <summary>
    /// Names a module that this module depends on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ModuleDependencyAttribute : Attribute
    {
        public ModuleDependencyAttribute(string moduleName)
        {
        }
    }

    /// <summary>
    /// One module entry of a catalog.
    /// </summary>
    public class ModuleInfo
    {
        public ModuleInfo(Type moduleType)
        {
            ModuleType = moduleType;
        }

        public Type ModuleType { get; private set; }
    }

    /// <summary>
    /// The modules the application loads, in the order they are initialised.
    /// </summary>
    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }
    }

    /// <summary>
    /// A catalog filled in code; modules are initialised in the order they are added.
    /// </summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> m_modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules
        {
            get { return m_modules; }
        }

        public ModuleCatalog AddModule(Type moduleType)
        {
            if (moduleType == null)
            {
                throw new ArgumentNullException("moduleType");
            }
            m_modules.Add(new ModuleInfo(moduleType));
            return this;
        }
    }
}
