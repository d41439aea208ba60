using System.Windows;
using System.Windows.Controls;

namespace DigiBook.Dialog
{
    /// <summary>
    /// A panel of the dialog handler that is shown and hidden in place.
    /// </summary>
    public class DialogPanel : UserControl, DialogControl
    {
        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        public void Close()
        {
            Visibility = Visibility.Hidden;
        }

        protected void Close_btnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
