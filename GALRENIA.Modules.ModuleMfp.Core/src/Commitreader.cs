using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ModuleMfp.Core
{
    /// <summary>
    /// Published by the SL3 EV1 page after Commit Reader ID; the Decrypt ReaderID page takes the
    /// card's UID again when it arrives.
    /// </summary>
    public class Commitreader : CompositePresentationEvent<object>
    {
    }
}
