/*
 * Wraps the second lesson preparation web app, addressed by Edu_2_TechApp with the user's UUID as
 * account, and registers its browser under "TeachApp_2". Load makes the same three-way choice as
 * Techmode with moduleType=edu2 on the appointment page, but logs that address after navigating
 * rather than before. Its refresh handler does not navigate; it resets main-window state,
 * including isEduNeedRefresh and lastCheckTime_Custom rather than the Classic time the other two
 * modules reset.
 */
using System;
using DigiBook.convertHelper;
using DigiBook.Entity;
using NLog;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using AppConfig = Util.AppConfig;
using DGBusinessContext;

namespace DigiBook.modular
{
    /// <summary>
    /// class Packaging for "Electronic Lesson Preparation2"
    /// </summary>
    public class Techmode2 : Controls.WebBroeserControls
    {
        private MainWindowNew mainWindow;
        private WindowsFormsHost Menu_webbrowser_TechingMode_2;
        /// <summary>
        /// Public, unlike the private address field in Techmode, and computed once at construction
        /// from GlobalData.CurrentUser.
        /// </summary>
        public string URL_TeachApplicationUrl_2 = $"{BusinessUrl.Edu_2_TechApp}?account={GlobalData.CurrentUser.UUID}";
        public Techmode2(MainWindowNew mainWindow, WindowsFormsHost webbrowserCnotainer)
        {
            this.mainWindow = mainWindow;
            Menu_webbrowser_TechingMode_2 = webbrowserCnotainer;
            WebBroeserLoad(Menu_webbrowser_TechingMode_2, URL_TeachApplicationUrl_2);
            Btnrefresh += new Btn_Refreshclick(Techmode2_Btnrefresh);
            mainWindow.dicCefBrowser.Add("TeachApp_2", Webbrowser);

        }

        public void Techmode2_Btnrefresh()
        {
            // FirstClicked makes the next Load show the loading message. lastCheckTime_Custom is
            // set to DateTime.MinValue, the earliest value.
            FirstClicked = true;
            mainWindow.curElement = new System.Windows.FrameworkElement();
            mainWindow.isEduNeedRefresh = false;
            mainWindow.lastCheckTime_Custom = DateTime.MinValue;
        }

        public void Load(bool ret, bool needAppoint)
        {
            string moduleType=string.Empty;
            // UserType 1 or 0 selects "teacher" or "student"; other values give an empty string
            // and skip the appointment branch.
            if (DigiBook.Bussiness.DigiContext.CurrentUser.UserType == 1)
            {
                moduleType = "teacher";
            }
            else if (DigiBook.Bussiness.DigiContext.CurrentUser.UserType == 0)
            {
                moduleType = "student";
            }
            if (ret)
            {
                if (needAppoint && !string.IsNullOrEmpty(moduleType))
                {
                    mainWindow.appointment.Load(mainWindow);
                    mainWindow.appointment.URL = BusinessUrl.TechApp_Appoint + "/index.html#/" + moduleType + "?clientType=PC&moduleType=edu2";
                    mainWindow.appointment.Webbrowser.NavigateTo(mainWindow.appointment.URL);
                    // Logged after navigation, e.g. TechApp_Appoint +
                    // "/index.html#/teacher?clientType=PC&moduleType=edu2".
                    logger.Debug(BusinessUrl.TechApp_Appoint + "/index.html#/" + moduleType + "?clientType=PC&moduleType=edu2");
                    mainWindow.MainWinNavigateTo(mainWindow.Menu_webbrowser_Appointment);
                    return;
                }

                if (FirstClicked)
                {
                    // On the first visit only the loading message is shown, with no navigation
                    // here.
                    showWebLoading(true, "正在加载......");
                }
                else if ((string.IsNullOrEmpty(Webbrowser.Address) || !mainWindow.HostCompare(Webbrowser.Address, URL_TeachApplicationUrl_2)) && !IsNeedRefresh)
                {
                    showWebLoading(true, "正在加载......");
                    // Reached only when the address is empty or on another host, and IsNeedRefresh
                    // is false.
                    Webbrowser.NavigateTo(URL_TeachApplicationUrl_2);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(Webbrowser.Address) || !mainWindow.HostCompare(Webbrowser.Address, AppConfig.AppConfigManager.AppConfig.TechAppRectrictedPage))
                {
                    showWebLoading(true, "正在加载......");
                    // IsNeedToRefresh is cleared after use, so the next Load with ret false
                    // navigates to the restricted page directly.
                    if (IsNeedToRefresh)
                    {
                        NavigateToRefresh();
                    }
                    else
                    {
                        Webbrowser.NavigateTo(AppConfig.AppConfigManager.AppConfig.TechAppRectrictedPage);
                    }
                    IsNeedToRefresh = false;
                }
            }
            mainWindow.MainWinNavigateTo(Menu_webbrowser);
        }

        private static Logger logger = LogManager.GetLogger("DigiBook.MainWindowNew");
    }
}
