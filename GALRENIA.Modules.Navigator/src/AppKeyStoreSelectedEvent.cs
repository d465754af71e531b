/*
 * Declares a Prism event that carries a selected navigator page as an object.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;


namespace GALRENIA.Modules.Navigator
{
    public class AppKeyStoreSelectedEvent : CompositePresentationEvent<object>
    {
    }
}
