namespace GALRENIA.Modules.ModuleDESFire
{
    using System;

    /// <summary>
    /// Interface for Read and write action
    /// </summary>
    public interface IActionListener
    {
        /// <summary>
        /// Update value based on write action.
        /// </summary>
        /// <param name="sender">Writes the Data</param>
        /// <param name="e">EventArgs</param>
        void Update(object sender, EventArgs e);
    }
}
