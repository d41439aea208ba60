/*
 * Hosts the "my class" page as a tab. On Loaded a hidden WinForms host and a modular.Myclass
 * control join the main window's business grid, and checking the tab loads the control directly
 * with no service check. The check-in callback path is not used here, and scripts are sent against
 * a URL fixed when the entry is built.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DGBusinessContext;
using DigiBook.Bussiness;
using DigiBook.modular;
using BookReader;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using Image = System.Windows.Controls.Image;
using DigiBook.Entity;
using NLog;
using Util.Http;

namespace DigiBook.Controls.Business
{
    public class MyclassEntry : TabItemButtonOne, IBusinessEntry
    {
        private MainWindowNew mainWindow;
        private modular.Myclass myclass;
        private WindowsFormsHost Menu_webbrowser_MyClass = new WindowsFormsHost
        {
            Name = "Menu_webbrowser_MyClass",

            Visibility = Visibility.Hidden,
        };
        /// <summary>
        /// Built once at construction by replacing {personId} with the current user's UUID, so it
        /// keeps the user who was current at that moment.
        /// </summary>
        public string URL_menu_myclass = BusinessUrl.MyClass.Replace("{personId}", GlobalData.CurrentUser.UUID);
        private Logger logger = LogManager.GetLogger("MyclassEntry");
        private CheckInCallBack checkInCallBack;
        public MyclassEntry()
        {
            this.Loaded += MyclassEntryLoaded;
            this.Checked += MyclassEntry_Checked;
            this.Unchecked += MyclassEntry_Unchecked;
            checkInCallBack = new CheckInCallBack(CheckInFinish);
        }
        /// <summary>
        /// Refreshes the control, then re-runs the Checked path with a null sender, so curCtlTag is
        /// left unchanged.
        /// </summary>
        private void Myclass_Btnrefresh()
        {
            myclass.Myclass_Btnrefresh();
            MyclassEntry_Checked(null, null);
        }
        private void MyclassEntryLoaded(object sender, RoutedEventArgs e)
        {

            mainWindow = MainWindowNew.Instance;
            mainWindow.GridBusinessContaner.Children.Add(Menu_webbrowser_MyClass);
            myclass = new modular.Myclass(mainWindow, Menu_webbrowser_MyClass);
            mainWindow.GridBusinessContaner.Children.Add(myclass);
            myclass.Btnrefresh += Myclass_Btnrefresh;
        }

        private void MyclassEntry_Checked(object sender, RoutedEventArgs e)
        {
            MyclassEntry entry = sender as MyclassEntry;
            if (entry != null && entry.Tag != null)
            {
                // This tab records curCtlTag, not AppointmentcurCtlTag.
                mainWindow.curCtlTag = entry.Tag.ToString();
            }
            this.BeginCheckIn(checkInCallBack);
            mainWindow.initTabItems(this);
        }

        private void MyclassEntry_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        public bool BeginCheckIn(CheckInCallBack CheckInCompletCallback)
        {
            // Loads synchronously on the calling thread and ignores the callback, so CheckInFinish
            // is never reached from here.
            myclass.Load(mainWindow);
            return true;
        }

        public void CheckInFinish(params object[] paramObjs)
        {
        }

        /// <summary>
        /// 调用页面的js方法
        /// </summary>
        /// <param name="code"></param>
        public void ExcuteCef(string code)
        {
            // Sends nothing when the browser has not been created yet, but the log line below is
            // written either way.
            this.myclass.Webbrowser?.ExecuteJavaScript(code, URL_menu_myclass, 0);
            logger.Info("执行js方法：" + URL_menu_myclass + "-方法：" + code);
        }

        /// <summary>
        /// 立即加载当前网页
        /// </summary>
        public void LoadInstantly()
        {
            if (this.myclass.FirstClicked)
            {
                this.myclass.showWebLoading(true, "正在加载......");
            }
            // Navigates to this entry's own host field; the overlay is shown only while
            // FirstClicked is set.
            mainWindow.MainWinNavigateTo(Menu_webbrowser_MyClass);
        }
        public void Refresh()
        {
            myclass.Myclass_Btnrefresh();
        }
    }
}
