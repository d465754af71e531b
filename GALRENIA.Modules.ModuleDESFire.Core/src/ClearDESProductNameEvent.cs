using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ModuleDESFire.Core
{
    /// <summary>
    /// Published with an empty object when the card in the field changed (RF reset, a new
    /// activation), so the product name shown for the previous card is cleared.
    /// </summary>
    public class ClearDESProductNameEvent : CompositePresentationEvent<object>
    {
    }
}
