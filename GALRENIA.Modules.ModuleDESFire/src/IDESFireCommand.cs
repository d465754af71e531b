namespace GALRENIA.Modules.ModuleDESFire
{
    using System;

    /// <summary>
    /// Interface for command items
    /// </summary>
    public interface IDESFireCommand
    {
        #region Propery

        /// <summary>
        /// Gets CommandName.
        /// </summary>
        string CommandName { get; }

        /// <summary>
        /// Gets or sets LastActivationTime.
        /// </summary>
        DateTime LastActivationTime { get; set; }

        #endregion
    }
}
