// Stand-in for AvalonDock 1.x (namespace and assembly AvalonDock): the document and dockable
// contents the views derive from, with their Title, and plain hosts for them: a tabbed document
// pane and a docking manager.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AvalonDock
{
    /// <summary>
    /// Content that a pane shows under its Title.
    /// </summary>
    public abstract class ManagedContent : ContentControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(ManagedContent));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
    }

    /// <summary>
    /// A document: a page opened in the document area.
    /// </summary>
    public class DocumentContent : ManagedContent
    {
    }

    /// <summary>
    /// A tool pane content, such as the log or history list.
    /// </summary>
    public class DockableContent : ManagedContent
    {
    }

    /// <summary>
    /// Shows its contents as tabs, each headed by the content's Title; SelectedItem is the
    /// content on display.
    /// </summary>
    public class DocumentPane : TabControl
    {
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            TabItem tab = element as TabItem;
            ManagedContent content = item as ManagedContent;
            if (tab != null && content != null)
            {
                tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Title") { Source = content });
            }
        }
    }

    /// <summary>
    /// The root of a docking layout; its Content holds the panes.
    /// </summary>
    public class DockingManager : ContentControl
    {
    }
}
