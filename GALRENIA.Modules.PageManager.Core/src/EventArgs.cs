/*
 * Each type wraps one page, menu or toolbar in an EventArgs so that standard handlers can pass it.
 * The value is set only in the constructor, and the private setter keeps it from being replaced
 * afterwards.
 */
using System;

namespace GALRENIA.Modules.PageManager.Core
{
    /// <summary>
    /// Carry the navigator view's requests to its presentation model.
    /// </summary>
    public class PageEventArgs : EventArgs
    {
        public PageEventArgs(IPage page)
        {
            Page = page;
        }

        public IPage Page { get; private set; }
    }

    public class MenuEventArgs : EventArgs
    {
        public MenuEventArgs(IMenu menu)
        {
            Menu = menu;
        }

        public IMenu Menu { get; private set; }
    }

    public class ToolBarEventArgs : EventArgs
    {
        public ToolBarEventArgs(IToolBar toolBar)
        {
            ToolBar = toolBar;
        }

        public IToolBar ToolBar { get; private set; }
    }
}
