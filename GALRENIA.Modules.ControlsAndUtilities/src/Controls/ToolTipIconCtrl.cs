using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace GALRENIA.Modules.ControlsAndUtilities.Controls
{
    /// <summary>
    /// Small info icon that shows its ToolTip when the mouse rests on it.
    /// </summary>
    public class ToolTipIconCtrl : Image
    {
        public ToolTipIconCtrl()
        {
            Width = 16;
            Height = 16;
            Source = new BitmapImage(new Uri("pack://application:,,,/GALRENIA.Resources;component/Images/Info.png"));
        }
    }
}
