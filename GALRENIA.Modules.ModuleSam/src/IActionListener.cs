using System;

namespace GALRENIA.Modules.ModuleSam
{
    //
    // This Handler is used for case when two or more data models interact in dual/multiple way
    //
    public interface IActionListener
    {
        // This method is used for Updating Model
        void Update(object sender, EventArgs e);
    }
}
