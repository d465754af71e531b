using System.Collections.ObjectModel;

namespace GALRENIA.Modules.PageManager.Core
{
    /// <summary>
    /// A page's menu: the navigator requests the menu whose ID equals the selected page's ID.
    /// </summary>
    public interface IMenu
    {
        string ID { get; }
        object View { get; }
        string Product { get; }
    }

    public interface IMenuManager
    {
        ObservableCollection<IMenu> Menus { get; }
        IMenu CurrentMenu { get; }
        IMenu GetMenu(string menuId);
    }
}
