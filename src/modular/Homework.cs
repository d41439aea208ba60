/*
 * Drives the main window's homework page and can hand off to the appointment browser instead. The
 * constructor loads the trimmed homework address into the given host and registers the browser
 * under Homework_2. Load marks the personal center as selected, then redirects, shows loading,
 * navigates back to the homework page, or handles the restricted page. Finally it switches the
 * main window to this browser.
 */
using Util.AppConfig;
using System.Windows.Controls;
using System.Windows.Forms;
using DGBusinessContext;
using DigiBook.Bussiness;
using Xilium.CefGlue.WindowsForms;
using System.Windows;
using System.Windows.Forms.Integration;
using System;
using System.Windows.Media;

namespace DigiBook.modular
{
    public class Homework : Controls.WebBroeserControls
    {
        public Homework(MainWindowNew mainWindow, WindowsFormsHost webbrowserCnotainer)
        {
            this.mainWindow = mainWindow;
            this.Menu_webbrowser_Homework = webbrowserCnotainer;
            this.WebBroeserLoad(this.Menu_webbrowser_Homework, URL_HomeWork_Custom);
            this.Btnrefresh += this.Homework_Btnrefresh;
            mainWindow.dicCefBrowser.Add("Homework_2", this.Webbrowser);
        }

        /// <summary>
        /// Resets the main window's homework refresh flag and sets lastCheckTime_Custom to
        /// DateTime.MinValue. Course resets the same custom check time.
        /// </summary>
        public void Homework_Btnrefresh()
        {
            this.FirstClicked = true;
            mainWindow.curElement = new FrameworkElement();
            mainWindow.isEduNeedRefreshHom = false;
            mainWindow.lastCheckTime_Custom = System.DateTime.MinValue;
        }

        /// <summary>
        /// UserType 1 or 0 maps to teacher or student. With needAppoint and a known type, the
        /// appointment browser opens moduleType=homework2 and the method returns early. A non-first
        /// visit navigates back to URL_HomeWork_Custom when the address is empty or on another host
        /// and no refresh is pending. ret false loads or refreshes the restricted page unless it is
        /// already shown.
        /// </summary>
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
                if (needAppoint && !string.IsNullOrEmpty(userType))
                {
                    this.mainWindow.appointment.Load(this.mainWindow);
                    this.mainWindow.appointment.URL = BusinessUrl.TechApp_Appoint + "/index.html#/" + userType + "?clientType=PC&moduleType=homework2";
                    this.mainWindow.appointment.Webbrowser.NavigateTo(this.mainWindow.appointment.URL);
                    this.mainWindow.MainWinNavigateTo(this.mainWindow.Menu_webbrowser_Appointment);
                    return;
                }
                else if (this.FirstClicked)
                {
                    showWebLoading(true, "正在加载......");
                }
                else if ((string.IsNullOrEmpty(this.Webbrowser.Address) || !mainWindow.HostCompare(this.Webbrowser.Address, URL_HomeWork_Custom)) && !this.IsNeedRefresh)
                {
                    showWebLoading(true, "正在加载......");
                    this.Webbrowser.NavigateTo(URL_HomeWork_Custom);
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
        private MainWindowNew mainWindow;
        private WindowsFormsHost Menu_webbrowser_Homework;
        /// <summary>
        /// Initialized before the constructor body runs, so the constructor already loads the
        /// trimmed address.
        /// </summary>
        public string URL_HomeWork_Custom = BusinessUrl.Edu_2_HomeWork.Trim();
        private static NLog.Logger logger = NLog.LogManager.GetLogger("DigiBook.MainWindowNew");
    }
}
