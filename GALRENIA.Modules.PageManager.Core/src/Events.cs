using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.PageManager.Core
{
    /// <summary>
    /// The navigator publishes the request events; the managers answer each with the matching
    /// selected event.
    /// </summary>
    public class PageRequestEvent : CompositePresentationEvent<IPage>
    {
    }

    public class PageSelectedEvent : CompositePresentationEvent<IPage>
    {
    }

    public class MenuRequestEvent : CompositePresentationEvent<IMenu>
    {
    }

    public class MenuSelectedEvent : CompositePresentationEvent<IMenu>
    {
    }

    /// <summary>
    /// The name is spelt this way by every publisher and subscriber.
    /// </summary>
    public class ToolBarRequestEven : CompositePresentationEvent<IToolBar>
    {
    }

    public class ToolBarSelectedEvent : CompositePresentationEvent<IToolBar>
    {
    }
}
