/*
 * Declares a Detect method whose signature matches BackgroundWorker.DoWork, so it can serve as
 * that handler.
 */
using System.ComponentModel;

namespace GALRENIA.Modules.ModuleRwd
{
    public interface ICardDetectorMediator
    {
        void Detect(object sender, DoWorkEventArgs e);
    }
}
