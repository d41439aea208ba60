/*
 * Drives the main window's course management browser page. The full constructor loads the page
 * into the given host and registers the browser with the main window under CourseMgm.
 * Course_Btnrefresh resets main window state for the next Load. Load chooses between the course
 * page and the restricted page, then switches the main window to this browser.
 */
using DGBusinessContext;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Util.AppConfig;

namespace DigiBook.modular
{
    public class Course : Controls.WebBroeserControls
    {
        private MainWindowNew mainWindow;
        private WindowsFormsHost Menu_webbrowser_Course;

        /// <summary>
        /// Only subscribes the refresh handler; mainWindow stays null, so Load and the handler rely
        /// on the other constructor.
        /// </summary>
        public Course()
        {
            this.Btnrefresh += this.Course_Btnrefresh;
        }

        public Course(MainWindowNew mainWindow, WindowsFormsHost webbrowserCnotainer)
        {
            this.mainWindow = mainWindow;
            this.Menu_webbrowser_Course = webbrowserCnotainer;
            WebBroeserLoad(this.Menu_webbrowser_Course, BusinessUrl.CourseManagement);
            this.Btnrefresh += this.Course_Btnrefresh;
            mainWindow.dicCefBrowser.Add("CourseMgm", this.Webbrowser);
        }

        public void Course_Btnrefresh()
        {
            this.FirstClicked = true;
            this.mainWindow.curElement = new FrameworkElement();
            this.mainWindow.isEduNeedRefresh = false;
            this.mainWindow.lastCheckTime_Custom = DateTime.MinValue;
        }

        /// <summary>
        /// ret selects the course page, otherwise the restricted page. A non-first course visit
        /// navigates only when the address is empty or on another host and no refresh is pending.
        /// The restricted page is loaded, or refreshed when IsNeedToRefresh is set, unless it is
        /// already shown, and the flag is then cleared.
        /// </summary>
        public void Load(bool ret, bool needAppoint)
        {
            if (ret)
            {
                if (this.FirstClicked)
                {
                    showWebLoading(true, "正在加载......");
                }
                else if ((string.IsNullOrEmpty(this.Webbrowser.Address) || !mainWindow.HostCompare(this.Webbrowser.Address, BusinessUrl.CourseManagement)) && !this.IsNeedRefresh)
                {
                    showWebLoading(true, "正在加载......");
                    this.Webbrowser.NavigateTo(BusinessUrl.CourseManagement);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(Webbrowser.Address) || !mainWindow.HostCompare(this.Webbrowser.Address, AppConfigManager.AppConfig.TechAppRectrictedPage))
                {
                    showWebLoading(true, "正在加载......");
                    if (IsNeedToRefresh)
                        NavigateToRefresh();
                    else
                        this.Webbrowser.NavigateTo(AppConfigManager.AppConfig.TechAppRectrictedPage);
                    IsNeedToRefresh = false;
                }
            }
            this.mainWindow.MainWinNavigateTo(this.Menu_webbrowser);
        }

        private static NLog.Logger logger = NLog.LogManager.GetLogger("DigiBook.MainWindowNew");
    }
}
