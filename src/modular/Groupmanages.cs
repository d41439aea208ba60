/*
 * Drives the main window's group management page and can hand off to the appointment browser
 * instead. The constructor loads a per-user address into the given host and registers the browser
 * under GroupMgm. Load marks the personal center as selected, then either redirects to the
 * appointment page, shows loading, or handles the restricted page. Finally it switches the main
 * window to this browser.
 */
using Util.AppConfig;
using System.Windows.Controls;
using System.Windows.Forms;

using DGBusinessContext;
using DigiBook.Bussiness;
using DigiBook.Entity;
using Xilium.CefGlue.WindowsForms;
using System.Windows;
using System;
using System.Windows.Media;
using System.Windows.Forms.Integration;

namespace DigiBook.modular
{
    public class Groupmanages : Controls.WebBroeserControls
    {
        private MainWindowNew mainWindow;
        private WindowsFormsHost Menu_webbrowser_GroupManage;
        /// <summary>
        /// Field initializers run before the constructor body, so {personId} is already replaced
        /// with the current user's UUID when WebBroeserLoad receives it.
        /// </summary>
        private string URL_GroupManagement = BusinessUrl.Edu_1_GroupMgm.Replace("{personId}", GlobalData.CurrentUser.UUID);

        public Groupmanages(MainWindowNew mainWindow, WindowsFormsHost webbrowserCnotainer)
        {
            this.mainWindow = mainWindow;
            this.Menu_webbrowser_GroupManage = webbrowserCnotainer;
            this.WebBroeserLoad(this.Menu_webbrowser_GroupManage, URL_GroupManagement);
            this.Btnrefresh += this.Groupmanages_Btnrefresh;
            mainWindow.dicCefBrowser.Add("GroupMgm", this.Webbrowser);
        }

        /// <summary>
        /// Clears the main window's current element and sets lastCheckTime_Classic to
        /// DateTime.MinValue, below any real time.
        /// </summary>
        public void Groupmanages_Btnrefresh()
        {
            this.FirstClicked = true;
            mainWindow.curElement = new FrameworkElement();
            mainWindow.lastCheckTime_Classic = System.DateTime.MinValue;
        }

        //加载教师成长->排版课组
        public void Load(bool ret, bool needAppoint)
        {
            string userType = string.Empty;
            if (DigiContext.CurrentUser.UserType == 1)
                userType = "teacher";
            else if (DigiContext.CurrentUser.UserType == 0)
                userType = "student";
            this.mainWindow.personalCenter.NormalImagePath = "/DigiBook;component/Resources/center/icon_my_click.png";
            this.mainWindow.personalCenterText.Foreground = new SolidColorBrush(Color.FromRgb(14, 136, 59));

            if (ret)
            {
                // With needAppoint and a known user type, the appointment browser takes over. For
                // example, a teacher goes to TechApp_Appoint +
                // /index.html#/teacher?clientType=PC&moduleType=group. The method returns before
                // switching to this browser. An unknown user type falls through to the normal
                // path.
                if (needAppoint && !string.IsNullOrEmpty(userType))
                {
                    this.mainWindow.appointment.Load(this.mainWindow);
                    this.mainWindow.appointment.URL = BusinessUrl.TechApp_Appoint + "/index.html#/" + userType + "?clientType=PC&moduleType=group";
                    this.mainWindow.appointment.Webbrowser.NavigateTo(this.mainWindow.appointment.URL);
                    this.mainWindow.MainWinNavigateTo(this.mainWindow.Menu_webbrowser_Appointment);
                    return;
                }
                else if (this.FirstClicked)
                {
                    showWebLoading(true, "正在加载......");
                }
            }
            else
            {
                // When the restricted page is already shown, nothing is loaded and only the
                // loading indicator is hidden.
                if (string.IsNullOrEmpty(Webbrowser.Address) || !this.mainWindow.HostCompare(this.Webbrowser.Address, AppConfigManager.AppConfig.TechAppRectrictedPage))
                {
                    showWebLoading(true, "正在加载......");
                    if (IsNeedToRefresh)
                        NavigateToRefresh();
                    else
                        this.Webbrowser.NavigateTo(AppConfigManager.AppConfig.TechAppRectrictedPage);
                    IsNeedToRefresh = false;
                }
                else
                    this.mainWindow.Menu_webbrowserLoading.Visibility = System.Windows.Visibility.Collapsed;
            }
            this.mainWindow.MainWinNavigateTo(this.Menu_webbrowser);
        }
        private static NLog.Logger logger = NLog.LogManager.GetLogger("DigiBook.MainWindowNew");
    }
}
