using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using GALRENIA.Modules.StatusBar.Core;

namespace GALRENIA.Modules.StatusBar
{
    /// <summary>
    /// Puts the status bar in the shell's "StatusBarRegion", shows the providers' status and
    /// progress messages there, then announces it with StatusBarCreatedEvent.
    /// </summary>
    [Module(ModuleName = "StatusBarModule")]
    public class StatusBarModule : IModule
    {
        private readonly IRegionManager m_regionManager;
        private readonly IEventAggregator m_eventAggregator;

        public StatusBarModule(IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            m_regionManager = regionManager;
            m_eventAggregator = eventAggregator;
        }

        public void Initialize()
        {
            var view = new StatusBarView();
            var statusBarRegion = m_regionManager.Regions["StatusBarRegion"];
            statusBarRegion.Add(view);
            statusBarRegion.Activate(view);

            m_eventAggregator.GetEvent<AppStatusMessageEvent>().Subscribe(view.ShowStatus, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<AppProgressMessageEvent>().Subscribe(view.ShowProgress, ThreadOption.UIThread, true);

            // Subscribers such as the profile manager open their dialogs once the status bar exists.
            m_eventAggregator.GetEvent<StatusBarCreatedEvent>().Publish(view);
        }
    }
}
