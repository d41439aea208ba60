using System.Windows;
using System.Windows.Controls;

namespace DigiBook.Dialog
{
    /// <summary>
    /// The share panel of the dialog handler.
    /// </summary>
    public partial class ShareArea : UserControl, DialogControl
    {
        public ShareArea()
        {
            InitializeComponent();
        }

        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        public void Close()
        {
            Visibility = Visibility.Hidden;
        }

        private void Close_btnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
