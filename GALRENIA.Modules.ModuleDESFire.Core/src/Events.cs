using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ModuleDESFire.Core
{
    // Aggregator events of the DESFire page. The command models publish them when a command
    // succeeds; the DESFire toolbar model subscribes and updates "Authenticated To" and
    // "Application Selected". Prism keeps one shared instance per type.

    #region Authentication
    public class AuthNativeEvent : CompositePresentationEvent<object> { }
    public class AuthISOEvent : CompositePresentationEvent<object> { }
    public class AuthAESEvent : CompositePresentationEvent<object> { }
    public class AuthNativeEventEV2 : CompositePresentationEvent<object> { }
    public class AuthISOEventEV2 : CompositePresentationEvent<object> { }
    public class AuthAESEventEV2 : CompositePresentationEvent<object> { }
    public class AuthEV2FirstEvent : CompositePresentationEvent<object> { }
    public class AuthEV2NonFirstEvent : CompositePresentationEvent<object> { }
    #endregion

    #region Applications
    public class GetAppIDs : CompositePresentationEvent<object> { }
    public class GetAppSelectedEvent : CompositePresentationEvent<object> { }
    public class GetAppSelectedEventEV2 : CompositePresentationEvent<object> { }
    public class GetISOAppSelectedEventEv1 : CompositePresentationEvent<object> { }
    public class GetISOAppSelectedEventEv2 : CompositePresentationEvent<object> { }
    public class DeleteAppEventEV1 : CompositePresentationEvent<object> { }
    public class DeleteAppEventEV2 : CompositePresentationEvent<object> { }
    #endregion
}
