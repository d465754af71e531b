// Stand-in for Prism 2 (Composite Application Library), namespace
// Microsoft.Practices.Composite.Presentation.Regions: the region manager, with the attached
// RegionName property by which a view declares a ContentControl as a region, and the region.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Regions;

namespace Microsoft.Practices.Composite.Presentation.Regions
{
    /// <summary>
    /// Holds the regions. A ContentControl becomes a region when RegionName is set on it (in XAML,
    /// cal:RegionManager.RegionName="..."); UpdateRegions creates the region in the region manager
    /// set on the control or one of its logical parents (the bootstrapper sets it on the shell).
    /// The region's active view is shown as the control's Content.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        #region Attached properties

        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager));

        /// <summary>
        /// Controls that declare a region that is not created yet.
        /// </summary>
        private static readonly List<ContentControl> s_pendingHosts = new List<ContentControl>();

        public static string GetRegionName(DependencyObject element)
        {
            return (string)element.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject element, string regionName)
        {
            element.SetValue(RegionNameProperty, regionName);
        }

        public static IRegionManager GetRegionManager(DependencyObject element)
        {
            return (IRegionManager)element.GetValue(RegionManagerProperty);
        }

        public static void SetRegionManager(DependencyObject element, IRegionManager regionManager)
        {
            element.SetValue(RegionManagerProperty, regionManager);
        }

        private static void OnRegionNameChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            ContentControl host = element as ContentControl;
            if (host == null)
            {
                throw new NotSupportedException("A region can only be declared on a ContentControl.");
            }
            s_pendingHosts.Add(host);
        }

        /// <summary>
        /// Creates the declared regions whose region manager can now be found.
        /// </summary>
        public static void UpdateRegions()
        {
            foreach (ContentControl host in s_pendingHosts.ToArray())
            {
                IRegionManager regionManager = FindRegionManager(host);
                if (regionManager == null)
                {
                    continue;
                }
                Region region = new Region(GetRegionName(host));
                ContentControl control = host;
                region.ActiveViewChanged += delegate { control.Content = region.ActiveView; };
                regionManager.Regions.Add(region);
                s_pendingHosts.Remove(host);
            }
        }

        private static IRegionManager FindRegionManager(DependencyObject element)
        {
            for (; element != null; element = LogicalTreeHelper.GetParent(element))
            {
                IRegionManager regionManager = GetRegionManager(element);
                if (regionManager != null)
                {
                    return regionManager;
                }
            }
            return null;
        }

        #endregion

        private readonly RegionCollection m_regions;

        public RegionManager()
        {
            m_regions = new RegionCollection(this);
        }

        public IRegionCollection Regions
        {
            get { return m_regions; }
        }
    }

    /// <summary>
    /// A region: the views added to it, one of which is active (on display).
    /// </summary>
    public class Region : IRegion
    {
        private readonly List<object> m_views = new List<object>();

        public Region(string name)
        {
            Name = name;
        }

        public event EventHandler ActiveViewChanged;

        public string Name { get; private set; }

        public IRegionManager RegionManager { get; set; }

        public object ActiveView { get; private set; }

        public IRegionManager Add(object view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            m_views.Add(view);
            return RegionManager;
        }

        public void Activate(object view)
        {
            if (!m_views.Contains(view))
            {
                throw new ArgumentException("The view is not in region \"" + Name + "\".", "view");
            }
            ActiveView = view;
            EventHandler handler = ActiveViewChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
