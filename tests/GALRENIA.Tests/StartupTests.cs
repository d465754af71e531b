/*
 * Runs the start-up plumbing without WPF, using a Unity container joined as the bootstrapper does,
 * an event aggregator, and doubles for the pages, the navigator view and the shell's region
 * manager. A pick on the view double raises its three requests, and the page, menu and toolbar
 * managers must then agree on one current object and activate its view in each named region. The
 * navigator test checks how added pages are split into its lists. The log tests share the
 * process-wide SingletonLogger, so they run in a non-parallel collection and put its severity back
 * in finally blocks. The history test checks the file observer's text layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using GALRENIA.History;
using GALRENIA.Log;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.PageManager;
using GALRENIA.Modules.PageManager.Core;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// Start-up jobs below the views: the navigator's page, menu and toolbar requests through the
    /// managers, and the log and history files.
    /// </summary>
    public class StartupTests
    {
        /// <summary>
        /// One object serves as page, menu and toolbar, so the tests can expect the very same
        /// instance as current in all three managers and compare its View by identity with each
        /// region's active view.
        /// </summary>
        private class Page : IPage, IMenu, IToolBar
        {
            public Page(string id, string product)
            {
                ID = id;
                Product = product;
                View = new object();
            }

            public string ID { get; private set; }
            public float Position { get { return 0; } }
            public object View { get; private set; }
            public string Product { get; private set; }
        }

        /// <summary>
        /// Stands in for the WPF navigator view: raises the requests its list boxes raise.
        /// </summary>
        private class NavigatorViewDouble : INavigatorView
        {
            public event EventHandler<PageEventArgs> ItemChangeRequest;
            public event EventHandler<MenuEventArgs> MenuChangeRequest;
            public event EventHandler<ToolBarEventArgs> ToolBarChangedRequest;
            public IPage SelectedItem { get; set; }
            /// <summary>
            /// These setters drop the value, so after a pick only SelectedItem can be checked on
            /// the view.
            /// </summary>
            public IMenu SelectedMenu { set { } }
            public IToolBar SelectedToolBar { set { } }
            // Kept, as the navigator view keeps its model alive.
            public INavigatorPresentationModel Model { get; set; }

            public void Pick(Page page)
            {
                // Raising an event nobody has subscribed to throws NullReferenceException, so Pick
                // works only after the navigator model has attached its handlers.
                ItemChangeRequest(this, new PageEventArgs(page));
                MenuChangeRequest(this, new MenuEventArgs(page));
                ToolBarChangedRequest(this, new ToolBarEventArgs(page));
            }
        }

        /// <summary>
        /// The shell's regions, without the WPF controls that host them.
        /// </summary>
        private class ShellRegions : IRegionManager
        {
            private readonly RegionCollection m_regions;

            public ShellRegions(params string[] names)
            {
                // Each name becomes a plain Region that the managers look up by that name;
                // ActiveView below reads the same regions back.
                m_regions = new RegionCollection(this);
                foreach (string name in names)
                    m_regions.Add(new Region(name));
            }

            public IRegionCollection Regions
            {
                get { return m_regions; }
            }

            public object ActiveView(string name)
            {
                // The view the manager last activated in the named region, which the asserts
                // compare with the page's View.
                return ((Region)m_regions[name]).ActiveView;
            }
        }

        [Fact]
        public void PickingAPageShowsItsViewMenuAndToolBar()
        {
            // Joined as the bootstrapper does: the manager modules first, then the navigator.
            var container = new UnityContainer();
            var events = new EventAggregator();
            var regions = new ShellRegions("PageRegion", "MenuRegion", "ToolBarRegion");
            var view = new NavigatorViewDouble();
            // Registered in itself so that anything resolved later that asks for IUnityContainer
            // gets this same container and its registrations.
            container.RegisterInstance<IUnityContainer>(container);
            container.RegisterInstance<IEventAggregator>(events);
            container.RegisterInstance<IRegionManager>(regions);
            container.RegisterInstance<INavigatorView>(view);
            container.Resolve<PageManagerModule>().Initialize();
            container.Resolve<MenuManagerModule>().Initialize();
            container.Resolve<ToolBarManagerModule>().Initialize();
            // The model is not kept here; its work happens through the handlers it attaches to the
            // view double's events.
            container.Resolve<NavigatorPresentationModel>();
            var pageManager = container.Resolve<IPageManager>();
            var page = new Page("DESFire", "MIFARE");
            var other = new Page("Plus", "MIFARE");
            pageManager.Pages.Add(page);
            pageManager.Pages.Add(other);
            IPage selected = null;
            // PublisherThread makes delivery happen inside Pick, and true keeps the lambda
            // strongly referenced, so selected is set by the time the picks return.
            events.GetEvent<PageSelectedEvent>().Subscribe(p => selected = p, ThreadOption.PublisherThread, true);

            // Picking other first and page last shows that every current value follows the latest
            // pick, not the first page added.
            view.Pick(other);
            view.Pick(page);

            // The MIFARE Plus views read CurrentPage through the concrete type.
            Assert.Same(pageManager, container.Resolve<PageManager>());
            Assert.Same(page, pageManager.CurrentPage);
            Assert.Same(page, selected);
            Assert.Same(page, view.SelectedItem);
            Assert.Same(page, container.Resolve<IMenuManager>().CurrentMenu);
            Assert.Same(page, container.Resolve<IToolBarManager>().CurrentToolBar);
            Assert.Same(page.View, regions.ActiveView("PageRegion"));
            Assert.Same(page.View, regions.ActiveView("MenuRegion"));
            Assert.Same(page.View, regions.ActiveView("ToolBarRegion"));
        }

        [Fact]
        public void NavigatorGroupsPagesAndRereadsThemWhenModulesAddPages()
        {
            var events = new EventAggregator();
            var pageManager = new PageManager(events);
            var navigator = new NavigatorPresentationModel(new NavigatorViewDouble(), pageManager, new MenuManager(events), new ToolBarManager(events), events);
            var changed = new List<string>();
            navigator.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            var plus = new Page("Plus", "MIFARE");
            var sam = new Page("SAM", "MIFARE");
            var ntag = new Page("NTAG", "NTAG");
            var keyStore = new Page("Key Store", "MIFARE");

            pageManager.Pages.Add(plus);
            pageManager.Pages.Add(sam);
            pageManager.Pages.Add(ntag);
            pageManager.Pages.Add(keyStore);

            // One property change per page added, so four adds give exactly four notifications.
            Assert.Equal(4, changed.Count);
            // The four pages share two products yet land in four lists: Plus in Pages, the NTAG
            // product's page in PagesSet2, SAM in PageSam and Key Store in SpecialPages, each in
            // one list only.
            Assert.Equal(new IPage[] { plus }, navigator.Pages);
            Assert.Equal(new IPage[] { ntag }, navigator.PagesSet2);
            Assert.Equal(new IPage[] { sam }, navigator.PageSam);
            Assert.Equal(new IPage[] { keyStore }, navigator.SpecialPages);
        }
    }

    /// <summary>
    /// The logger is one per process: these tests change its severity, so they run alone.
    /// </summary>
    [CollectionDefinition("SingletonLogger", DisableParallelization = true)]
    public class SingletonLoggerCollection
    {
    }

    [Collection("SingletonLogger")]
    public class StartupLogTests
    {
        private class Observer : ILog
        {
            /// <summary>
            /// Only the most recent event is kept; earlier ones are overwritten.
            /// </summary>
            public LogEventArgs Last;

            public void Log(object sender, LogEventArgs e)
            {
                Last = e;
            }
        }

        [Fact]
        public void LogLinesAtOrAboveTheSeverityGoToTheLogFile()
        {
            // A missing folder is created; an older file is emptied.
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "test.log");
            var logger = SingletonLogger.Instance;
            // Saved so the finally block can put the process-wide severity back for the other
            // tests.
            var severity = logger.Severity;
            var observer = new ObserverLogToFile(fileName);
            logger.Attach(observer);
            try
            {
                logger.Severity = LogSeverity.Warning;
                // With the severity at Warning, this Info line must not reach the file.
                logger.Info("below the severity");
                logger.Warning("phalOpen [ENTRY] = 0");
                // The file must hold exactly the two non-empty messages, so this empty Error
                // leaves no line in it.
                logger.Error("");
                logger.Error("phalOpen [LEAVE] = Error");
            }
            finally
            {
                logger.Detach(observer);
                logger.Severity = severity;
                // Disposed after Detach and before the file is read back below.
                observer.Dispose();
            }

            Assert.Equal(new[] { "phalOpen [ENTRY] = 0", "phalOpen [LEAVE] = Error" }, File.ReadAllLines(fileName));
            // Removes the folder made for this test together with the log file.
            Directory.Delete(Path.GetDirectoryName(fileName), true);
        }

        [Fact]
        public void TheLogPaneEntryShowsTheSeverityAndTimeOfItsMessage()
        {
            var logger = SingletonLogger.Instance;
            var severity = logger.Severity;
            var observer = new Observer();
            // Taken before logging, so the entry's Date has to fall between this and the moment of
            // the assert.
            DateTime before = DateTime.Now;
            logger.Attach(observer);
            try
            {
                logger.Severity = LogSeverity.Warning;
                logger.Warning("phalOpen [ENTRY] = 0");
            }
            finally
            {
                logger.Detach(observer);
                logger.Severity = severity;
            }

            // The last history entry is the Warning just logged, which holds only because the
            // collection keeps other logger tests from running at the same time.
            SingletonLogger.LogingData entry = logger.LogingHistory[logger.LogingHistory.Count - 1];
            Assert.Equal(LogSeverity.Warning, entry.Severity);
            Assert.InRange(entry.Date, before, DateTime.Now);
        }

        [Fact]
        public void AnExceptionGivenWithAMessageReachesTheObserversAndTheLogPane()
        {
            var logger = SingletonLogger.Instance;
            var observer = new Observer();
            var exception = new InvalidOperationException("phalOpen");
            logger.Attach(observer);
            try
            {
                logger.Error("phalOpen [LEAVE] = Error", exception);
            }
            finally
            {
                logger.Detach(observer);
            }

            // Same, not Equal: the exception instance itself must reach both the observer's event
            // and the pane's history entry.
            Assert.Same(exception, observer.Last.Exception);
            Assert.Same(exception, logger.LogingHistory[logger.LogingHistory.Count - 1].Exception);
        }
    }

    public class StartupHistoryTests
    {
        [Fact]
        public void HistoryEntriesGoToTheHistoryFile()
        {
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".history");
            // Old content that must be gone afterwards, showing the observer starts the file
            // afresh rather than appending.
            File.WriteAllText(fileName, "from the last run");
            var observer = new ObserverHistoryToFile(fileName);

            observer.ShowMessage(this, new HistoryEventArgs(HistoryStatus.Ok, "SUCCESS", "MIFARE Plus", "GetVersion", "12 ms", "ProcessingTime(FDT)", "in", "out"));
            // A provider with no result in preview mode names its status Success; without one, Error.
            observer.ShowMessage(this, new HistoryEventArgs(HistoryStatus.Success, "", "MIFARE Plus", "Read", "", "", "", ""));
            observer.ShowMessage(this, new HistoryEventArgs(HistoryStatus.Error, "", "MIFARE Plus", "Write", "", "", "", ""));
            observer.Dispose();

            string text = File.ReadAllText(fileName);
            File.Delete(fileName);
            Assert.DoesNotContain("from the last run", text);
            // The first entry in full: a status tag, then module, command and timing on one line,
            // followed by indented Status, SndData and RcvData lines.
            Assert.StartsWith("[Ok]: Module, Command, ProcessingTime(FDT):     MIFARE Plus,GetVersion, 12 ms" + Environment.NewLine +
                              "      Status:      SUCCESS" + Environment.NewLine +
                              "      SndData:     in" + Environment.NewLine +
                              "      RcvData:     out" + Environment.NewLine, text);
            // Success is written under the same [Ok] tag as Ok, and Error under [Fail]; the empty
            // timing fields leave ", :" before the module.
            Assert.Contains("[Ok]: Module, Command, :     MIFARE Plus,Read", text);
            Assert.Contains("[Fail]: Module, Command, :     MIFARE Plus,Write", text);
        }
    }
}
