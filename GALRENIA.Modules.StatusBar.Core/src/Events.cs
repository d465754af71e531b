using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.StatusBar.Core
{
    /// <summary>
    /// Text for the status bar, e.g. "Processing data..." then "Ready".
    /// </summary>
    public class AppStatusMessageEvent : CompositePresentationEvent<string>
    {
    }

    /// <summary>
    /// Progress in percent for the status bar.
    /// </summary>
    public class AppProgressMessageEvent : CompositePresentationEvent<int>
    {
    }

    /// <summary>
    /// Published by the status bar module once the status bar is in the shell; the payload is
    /// the status bar view.
    /// </summary>
    public class StatusBarCreatedEvent : CompositePresentationEvent<object>
    {
    }
}
