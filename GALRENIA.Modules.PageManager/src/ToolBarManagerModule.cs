/*
 * Plugs toolbars into the generic manager module: ToolBarManager becomes the container's single
 * IToolBarManager, and every ToolBarSelectedEvent shows that toolbar's View.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.PageManager
{
    /// <summary>
    /// Registers the toolbar manager and shows the selected toolbar in the shell's "ToolBarRegion".
    /// </summary>
    [Module(ModuleName = "ToolBarManagerModule")]
    public class ToolBarManagerModule : ManagerModule<IToolBarManager, ToolBarManager, ToolBarSelectedEvent, IToolBar>
    {
        /// <summary>
        /// The base class looks up the region by this name during Initialize, so the shell must
        /// define a "ToolBarRegion".
        /// </summary>
        public ToolBarManagerModule(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator)
            : base(container, regionManager, eventAggregator, "ToolBarRegion")
        {
        }

        /// <summary>
        /// The returned View is what the base class uses to add each view only once, so a toolbar
        /// should return the same View object every time.
        /// </summary>
        protected override object ViewOf(IToolBar toolBar)
        {
            return toolBar.View;
        }
    }
}
