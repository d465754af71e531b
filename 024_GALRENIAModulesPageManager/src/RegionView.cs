using System.Collections.Generic;
using Microsoft.Practices.Composite.Regions;

namespace GALRENIA.Modules.PageManager
{
    /// <summary>
    /// Shows one view at a time in a shell region: each view is added once, then activated.
    /// </summary>
    internal class RegionView
    {
        private readonly IRegion m_region;
        private readonly List<object> m_addedViews = new List<object>();

        public RegionView(IRegionManager regionManager, string regionName)
        {
            m_region = regionManager.Regions[regionName];
        }

        public void Show(object view)
        {
            if (!m_addedViews.Contains(view))
            {
                m_region.Add(view);
                m_addedViews.Add(view);
            }
            m_region.Activate(view);
        }
    }
}
