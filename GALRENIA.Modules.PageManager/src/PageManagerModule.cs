using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.PageManager
{
    /// <summary>
    /// Registers the page manager and shows the selected page's view in the shell's "PageRegion".
    /// </summary>
    [Module(ModuleName = "PageManagerModule")]
    public class PageManagerModule : ManagerModule<IPageManager, PageManager, PageSelectedEvent, IPage>
    {
        public PageManagerModule(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator)
            : base(container, regionManager, eventAggregator, "PageRegion")
        {
        }

        protected override object ViewOf(IPage page)
        {
            return page.View;
        }
    }
}
