using System.Windows;
using System.Windows.Controls.Primitives;

namespace DigiBook.Controls
{
    /// <summary>
    /// A tab of the main window's column: a toggle button with an image for each state.
    /// </summary>
    public class TabItemButton : ToggleButton
    {
        public static readonly DependencyProperty NormalImagePathProperty =
            DependencyProperty.Register("NormalImagePath", typeof(string), typeof(TabItemButton), new FrameworkPropertyMetadata(""));
        public static readonly DependencyProperty CheckedImagePathProperty =
            DependencyProperty.Register("CheckedImagePath", typeof(string), typeof(TabItemButton), new FrameworkPropertyMetadata(""));

        public string NormalImagePath
        {
            get { return (string)GetValue(NormalImagePathProperty); }
            set { SetValue(NormalImagePathProperty, value); }
        }

        public string CheckedImagePath
        {
            get { return (string)GetValue(CheckedImagePathProperty); }
            set { SetValue(CheckedImagePathProperty, value); }
        }
    }

    /// <summary>
    /// A tab of the second group of the column (the edu services), drawn the same way.
    /// </summary>
    public class TabItemButtonOne : TabItemButton
    {
    }
}
