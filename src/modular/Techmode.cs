/*
 * Wraps the first lesson preparation web app, addressed by Edu_1_TechApp with the user's UUID as
 * the account query value, and registers its browser under "TeachApp_1". Its refresh handler
 * navigates to URL at once besides resetting state. Load makes the same three-way choice as the
 * question bank module, with moduleType=edu1 for the appointment page, which it also logs. It
 * leaves the personal-center icon alone.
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
    /// class Packaging for "Electronic Lesson Preparation 1"
    /// </summary>
    public class Techmode : Controls.WebBroeserControls
    {
        private MainWindowNew mainWindow;
        private WindowsFormsHost Menu_webbrowser_TechingMode;
        /// <summary>
        /// Interpolated when the object is created, giving Edu_1_TechApp + "?account=" + the UUID,
        /// so GlobalData.CurrentUser must be set by then.
        /// </summary>
        private string URL_TeachApplicationUrl = $"{BusinessUrl.Edu_1_TechApp}?account={GlobalData.CurrentUser.UUID}";
        public Techmode(MainWindowNew mainWindow, WindowsFormsHost webbrowserCnotainer)
        {
            this.mainWindow = mainWindow;
            Menu_webbrowser_TechingMode = webbrowserCnotainer;
            WebBroeserLoad(Menu_webbrowser_TechingMode, URL_TeachApplicationUrl);
            Btnrefresh += new Btn_Refreshclick(Techmode_Btnrefresh);
            mainWindow.dicCefBrowser.Add("TeachApp_1", Webbrowser);
        }

        public void Techmode_Btnrefresh()
        {
            FirstClicked = true;
            // URL is a member of the base class. Among these modules, only this refresh handler
            // navigates.
            Webbrowser.NavigateTo(URL);
            mainWindow.curElement = new System.Windows.FrameworkElement();
            mainWindow.lastCheckTime_Classic = DateTime.MinValue;
        }


        public void Load(bool ret, bool needAppoint)
        {
            string moduleType=string.Empty;
            // UserType 1 gives "teacher", 0 gives "student", and anything else gives an empty
            // string that skips the appointment page.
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
                if (needAppoint&&!string.IsNullOrEmpty(moduleType))
                {
                    // Logs the same address assigned on the next lines, e.g. TechApp_Appoint +
                    // "/index.html#/student?clientType=PC&moduleType=edu1" for a student.
                    logger.Debug(BusinessUrl.TechApp_Appoint + "/index.html#/" + moduleType + "?clientType=PC&moduleType=edu1");
                    mainWindow.appointment.Load(mainWindow);
                    mainWindow.appointment.URL = BusinessUrl.TechApp_Appoint + "/index.html#/" + moduleType + "?clientType=PC&moduleType=edu1";
                    mainWindow.appointment.Webbrowser.NavigateTo(mainWindow.appointment.URL);
                    mainWindow.MainWinNavigateTo(mainWindow.Menu_webbrowser_Appointment);
                    // Returning here skips the final MainWinNavigateTo, since the appointment host
                    // has just been shown.
                    return;
                }

               if (FirstClicked)
               {
                   showWebLoading(true, "正在加载......");
               }
               else if ((string.IsNullOrEmpty(Webbrowser.Address) || !mainWindow.HostCompare(Webbrowser.Address, URL_TeachApplicationUrl))&&!IsNeedRefresh)
               {
                   var teachAppUri = new Uri(URL_TeachApplicationUrl);
                   showWebLoading(true, "正在加载......");
                   // Runs only when the browser is off the app's host and IsNeedRefresh is false.
                   Webbrowser.NavigateTo(URL_TeachApplicationUrl);
               }
            }
            else
            {
                // With ret false, the configured restricted page is shown unless HostCompare
                // already matches it. IsNeedToRefresh picks NavigateToRefresh and is cleared so it
                // acts once.
                if (string.IsNullOrEmpty(Webbrowser.Address) || !mainWindow.HostCompare(Webbrowser.Address, AppConfig.AppConfigManager.AppConfig.TechAppRectrictedPage))
                {
                    showWebLoading(true, "正在加载......");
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
