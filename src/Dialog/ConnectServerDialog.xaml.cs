using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Util;
using System.Windows.Threading;
using System.Timers;
using DigiBook.Entity;
using NLog;
using DigiBook.Bussiness;
using Util.DB.Entity;
using Util.DB;
using System.Windows.Forms;
using DigiBook.Controls;

namespace DigiBook.Dialog
{
    /// <summary>
    /// ConnectServerDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectServerDialog : Window
    {
        static bool IsCheckUpdate = false;
        static ConnectServerDialog _instance = null;

        public ConnectServerDialog()
        {
            InitializeComponent();
        }
        public static void Open(Window owner)
        {
            // Only one instance exists at a time. ShowDialog blocks here until the dialog closes,
            // so a call that arrives while it is open takes the else branch and brings the
            // existing window forward instead of opening a second one. However it closed, the
            // closed window is then dropped.
            if (_instance == null)
            {
                _instance = new ConnectServerDialog();
                _instance.Owner = owner;
                _instance.ShowDialog();
                _instance = null;
            }
            else
            {
                _instance.Visibility = Visibility.Visible;
                _instance.WindowState = WindowState.Normal;
                _instance.Activate();
                return;
            }
        }
        public static void Shut()
        {
            if (_instance == null)
                return;
            
            // Hidden first so the window vanishes before Close runs.
            _instance.Visibility = Visibility.Hidden;
            _instance.Close();
            // Cleared so the next Open builds a new window, since a closed WPF window cannot be
            // shown again. Later calls then return early.
            _instance = null;
            // Focus goes back to the main window, which the modal dialog had taken.
            MainWindowNew.Instance?.Activate();
        }
        /// <summary>
        /// 对话框拖动，客户端用户体验提升
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        /// <summary>
        /// 关闭对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void close_btnClick(object sender, RoutedEventArgs e)
        {
           Shut();
        }
        /// <summary>
        /// 确定，关闭对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Confirm_btnClick(object sender, RoutedEventArgs e)
        {
           Shut();
        }
    }
}
