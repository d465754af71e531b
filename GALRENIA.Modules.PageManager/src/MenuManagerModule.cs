/*
 * Plugs menus into the generic manager module: MenuManager becomes the container's single
 * IMenuManager, and every MenuSelectedEvent shows that menu's View.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.PageManager
{
    /// <summary>
    /// Registers the menu manager and shows the selected menu in the shell's "MenuRegion".
    /// </summary>
    [Module(ModuleName = "MenuManagerModule")]
    public class MenuManagerModule : ManagerModule<IMenuManager, MenuManager, MenuSelectedEvent, IMenu>
    {
        /// <summary>
        /// The base class looks up the region by this name during Initialize, so the shell must
        /// define a "MenuRegion".
        /// </summary>
        public MenuManagerModule(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator)
            : base(container, regionManager, eventAggregator, "MenuRegion")
        {
        }

        /// <summary>
        /// The returned View is what the base class uses to add each view only once, so a menu
        /// should return the same View object every time.
        /// </summary>
        protected override object ViewOf(IMenu menu)
        {
            return menu.View;
        }
    }
}
