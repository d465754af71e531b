using System.Windows;
using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleMfp
{
    public partial class AccessConditions : Window
    {
        /// <summary>
        /// Shared static table, 4096 rows by 2 columns, read by other code.
        /// </summary>
        public static int[,] access_array = new int[4096,2];
    }
}
