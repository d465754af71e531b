/*
 * Configures the Unity-based startup: it lists the feature modules to load, maps the shell view
 * interface to the Shell window, and creates and shows the shell through its presenter. The base
 * bootstrapper calls these overrides during Run, so the container registration is in place before
 * CreateShell resolves the presenter.
 */
using System.Windows;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.UnityExtensions;
using Microsoft.Practices.Unity;

using GALRENIA.Modules.PageManager;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.ModuleSam;
using GALRENIA.Modules.ModuleMfp;
using GALRENIA.Modules.ModuleMfc;
using GALRENIA.Modules.ModuleUlc;
using GALRENIA.Modules.ModuleDESFire;
using GALRENIA.Modules.ModuleICode;
using GALRENIA.Modules.ModuleNtagi2c;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.StatusBar;
using GALRENIA.Modules.ModuleISOlayers;



namespace GALRENIA
{
    public class Bootstrapper : UnityBootstrapper
    {
        protected override IModuleCatalog GetModuleCatalog()
        {
            // Modules are added as types from referenced assemblies rather than found in a folder
            // or configuration file.
            var catalog = new ModuleCatalog();
            catalog.AddModule(typeof (PageManagerModule));
            catalog.AddModule(typeof (MenuManagerModule));
            catalog.AddModule(typeof (ToolBarManagerModule));
            catalog.AddModule(typeof(NavigatorModule));
            catalog.AddModule(typeof(ModuleKeyStoreModule));
            catalog.AddModule(typeof(ModuleRwdModule));
            catalog.AddModule(typeof(ModuleSamModule));
            catalog.AddModule(typeof(ModuleMfpModule));
            catalog.AddModule(typeof(ModuleMfcModule));
            catalog.AddModule(typeof(ModuleUlcModule));
            catalog.AddModule(typeof(ModuleDESFireModule));
            catalog.AddModule(typeof(ModuleICodeModule));
            catalog.AddModule(typeof(ModuleNtagi2cModule));
            catalog.AddModule(typeof(ModuleProfileManagerModule));
            catalog.AddModule(typeof(StatusBarModule));
            catalog.AddModule(typeof(ModuleISOlayersModule));

            return catalog;
        }

        protected override void ConfigureContainer()
        {
            // Registered before the base call so that resolving ShellPresenter, whose constructor
            // needs an IShellView, builds a Shell.
            Container.RegisterType<IShellView, Shell>();

            base.ConfigureContainer();
        }

        protected override DependencyObject CreateShell()
        {
            ShellPresenter shellPresenter = Container.Resolve<ShellPresenter>();
            IShellView shell = shellPresenter.View;
            shell.ShowView();
            // The view goes back to the base bootstrapper as a DependencyObject; the cast yields
            // null if the view is not one.
            return shell as DependencyObject;
        }
    }
}
