using System.Windows;
using System.Windows.Controls;

namespace DigiBook.Dialog
{
    /// <summary>
    /// The report panel of the dialog handler.
    /// </summary>
    public partial class ReportDialog : UserControl, DialogControl
    {
        public ReportDialog()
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
