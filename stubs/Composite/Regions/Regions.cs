// Stand-in for Prism 2 (Composite Application Library), namespace
// Microsoft.Practices.Composite.Regions: the region interfaces and the named region collection.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Regions
{
    /// <summary>
    /// Holds the regions of the application by name.
    /// </summary>
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    /// <summary>
    /// The named regions of one region manager.
    /// </summary>
    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }

        void Add(IRegion region);
    }

    /// <summary>
    /// A place in the UI that shows views; the active view is the one on display.
    /// </summary>
    public interface IRegion
    {
        string Name { get; }

        IRegionManager RegionManager { get; set; }

        IRegionManager Add(object view);

        void Activate(object view);
    }

    /// <summary>
    /// The regions of one region manager, by name.
    /// </summary>
    public class RegionCollection : IRegionCollection
    {
        private readonly Dictionary<string, IRegion> m_regions = new Dictionary<string, IRegion>();
        private readonly IRegionManager m_regionManager;

        public RegionCollection(IRegionManager regionManager)
        {
            m_regionManager = regionManager;
        }

        public IRegion this[string regionName]
        {
            get
            {
                IRegion region;
                if (!m_regions.TryGetValue(regionName, out region))
                {
                    throw new KeyNotFoundException("The region manager has no region named \"" + regionName + "\".");
                }
                return region;
            }
        }

        public void Add(IRegion region)
        {
            if (m_regions.ContainsKey(region.Name))
            {
                throw new ArgumentException("A region named \"" + region.Name + "\" is already registered.");
            }
            m_regions.Add(region.Name, region);
            region.RegionManager = m_regionManager;
        }
    }
}
