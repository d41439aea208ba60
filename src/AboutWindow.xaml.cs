/*
 * Shows the about dialog as a single static instance. Open either builds the dialog and shows it
 * modally, blocking the caller until it closes, or re-centers, restores and activates the dialog
 * that already exists. Shut closes the dialog, clears the reference and activates the main window.
 * The check-update button runs CheckUpdate.Check on a background task guarded by a static flag,
 * then reports back through the dispatcher.
 */
using DigiBook.Controls;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;


namespace DigiBook.Dialog
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWindow : Window
    {
        /// <summary>
        /// This flag is shared by every instance. It is set while a check runs so that a repeated
        /// click returns early, and it is cleared when Check returns or the close button is
        /// pressed.
        /// </summary>
        private static bool IsCheckUpdate;
        /// <summary>
        /// Holds the open dialog, or null when none is shown; only Open and Shut assign it.
        /// </summary>
        private static AboutWindow _instance = null;

        public static void Open(Window owner)
        {
            if (_instance == null)
            {
                _instance = new AboutWindow();
                _instance.Owner=owner;
                // ShowDialog does not return until the window closes, by any means; the closed
                // window is then dropped so the next Open builds a new one.
                _instance.ShowDialog();
                _instance = null;
            }
            else
            {
                // On the reuse path, the existing dialog is brought back instead of a second one
                // being created.
                _instance.setCenter();
                _instance.Visibility = Visibility.Visible;
                _instance.WindowState = WindowState.Normal;
                _instance.Activate();
            }
        }
        public static void Shut()
        {
            // Does nothing when no dialog is open.
            if (_instance == null)
            {
                return;
            }
            _instance.Visibility = Visibility.Hidden;
            _instance.Close();
            _instance = null;
            MainWindowNew.Instance.Activate();

        }

        public AboutWindow()
        {
            InitializeComponent();
        }

        private void close_btnClick(object sender, RoutedEventArgs e)
        {
            IsCheckUpdate = false;
            Shut();
        }
        private void Confirm_btnClick(object sender, RoutedEventArgs e)
        {
            submit.Content = "正在检查更新...";
            submit.Width = 115;
            submit.IsEnabled = false;
            this.Cursor = Cursors.Wait;
            if (AboutWindow.IsCheckUpdate) return;
            AboutWindow.IsCheckUpdate = true;
            // Check runs off the UI thread, so each UI change inside the task is posted with
            // Dispatcher.BeginInvoke. A result of 0 reports that the version is current, -1
            // reports a failure, and any other value shows no message.
            Task.Factory.StartNew(() =>
            {
                int result = CheckUpdate.Check(this);
                
                AboutWindow.IsCheckUpdate = false;
                if (result == 0)
                {
                    Dispatcher.BeginInvoke(new Action(() =>{
                        MessageBox.Show("当前版本已是最新版");
                    }));
                }else if (result == -1)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("获取更新信息失败，请到软件官网下载最新版本");
                    })); 
                   
                }
                // This is queued for every result, so the button text, width and cursor return to
                // their idle state.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    submit.Content = "检查更新";
                    submit.Width = 95;
                    submit.IsEnabled = true;
                    this.Cursor = Cursors.Arrow;
                }));
            });
           
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        /// <summary>
        /// 设置窗体居中显示
        /// </summary>
        public void setCenter()
        {
            this.Left = (SystemParameters.PrimaryScreenWidth - this.Width) / 2;
            // Vertical placement subtracts twice the height, which lifts the window: a screen
            // height of 1080 and a window height of 300 give Top = (1080 − 600) / 2 = 240, not the
            // centered 390.
            this.Top = (SystemParameters.PrimaryScreenHeight - this.Height*2) / 2;
        }

        private void _Loaded(object sender, RoutedEventArgs e)
        {
            VersionTx.Text = "版本号：" + VersionNo;
        }
        /// <summary>
        /// 版本号
        /// </summary>
        public static string VersionNo
        {
            get
            {
                // Reads ProductVersion from the version resource of the running executable.
                System.Diagnostics.FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Windows.Forms.Application.ExecutablePath);
                return versionInfo.ProductVersion;
            }
        }

        /// <summary>
        /// 描述属性
        /// </summary>
        public static string AssemblyDescription
        {
            get
            {
                // Returns the description of the first AssemblyDescriptionAttribute on
                // DigiBook.exe in the base directory, or an empty string when none is declared.
                System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "DigiBook.exe"));
                object[] attributes = assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((System.Reflection.AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }
    }
}
