using System.Collections.ObjectModel;

namespace GALRENIA.Modules.PageManager.Core
{
    /// <summary>
    /// A navigator page: a module's presenter that adds itself to IPageManager.Pages. The
    /// navigator groups pages by ID and Product, and the page manager shows View when the page is
    /// selected.
    /// </summary>
    public interface IPage
    {
        string ID { get; }
        float Position { get; }
        object View { get; }
        string Product { get; }
    }

    public interface IPageManager
    {
        ObservableCollection<IPage> Pages { get; }
        IPage CurrentPage { get; }
    }
}
