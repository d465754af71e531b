using System;

namespace GALRENIA.Resources
{
    /// <summary>
    /// Type of mask app for Hex TextBox
    /// </summary>
    public enum MaskType
    {
        /// <summary>
        /// Hex mask with alphabetical char,
        /// example mask 0xFFFFFFFF
        /// </summary>
        Hex, 

        /// <summary>
        /// Decimal mask
        /// example mask 00000000
        /// </summary>
        Decimal, 

        /// <summary>
        /// no defined mask
        /// </summary>
        NoDefined
    }
}
