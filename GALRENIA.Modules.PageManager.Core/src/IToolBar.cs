using System.Collections.ObjectModel;

namespace GALRENIA.Modules.PageManager.Core
{
    /// <summary>
    /// A page's toolbar: the navigator requests the toolbar whose ID equals the selected page's ID.
    /// </summary>
    public interface IToolBar
    {
        string ID { get; }
        object View { get; }
        string Product { get; }
    }

    public interface IToolBarManager
    {
        ObservableCollection<IToolBar> ToolBars { get; }
        IToolBar CurrentToolBar { get; }
        IToolBar GetToolBar(string pageId);
    }
}
