/*
 * A user control that overlays the main window. Show matches the main window's size when one
 * exists, tints the backing layer, and fills the notes text from a synchronous version-check REST
 * call before making the control visible. The close button only hides the control, so the same
 * instance can be shown again.
 */
using DigiBook.Models.Commodity.Book;
using DigiBook.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace DigiBook
{
    /// <summary>
    /// 版本更新说明框
    /// </summary>
    public partial class About : UserControl
    {
       
        public About()
        {
            InitializeComponent();            
        }

        private void ImageButton_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
        }

        private void SubLayer_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        public void Show() 
        { 
            if (MainWindowNew.Instance != null)
            {
                Width = MainWindowNew.Instance.ActualWidth;
                Height = MainWindowNew.Instance.ActualHeight;
            }

            // An alpha of 60 out of 255 gives a light black tint, so the window behind stays
            // visible.
            SubLayer.Background = new SolidColorBrush(Color.FromArgb(60, 0, 0, 0));
            // This terminal's newest version and its notes; with no reply they stay empty.
            var request = new VersionCheck.Request();
            var info = RestManager.CallRest(request, request.RespType)?.Body?.Info;
            if (info != null)
            {
                notes.Text = info.VersionNumber + "\n" + info.UpdateDescribe;
            }
            Visibility = Visibility.Visible;
        
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press as handled stops it from bubbling up to parent elements.
            e.Handled = true;
        }
    }
}
