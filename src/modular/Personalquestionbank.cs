/*
 * Wraps the personal question bank web page, whose address is built from the current user's UUID,
 * and registers its browser under "Homework_1". Load picks one of three pages: the appointment
 * page when ret and needAppoint are true and the user type is known, this module's page when ret
 * is true, and the configured restricted page when ret is false. Only the appointment case returns
 * early; the other two end by switching the main window to this browser.
 */
using System;
using DigiBook.convertHelper;
using DigiBook.Entity;
using NLog;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using AppConfig = Util.AppConfig;
using DGBusinessContext;

namespace DigiBook.modular
{
    public class Personalquestionbank : Controls.WebBroeserControls
    {
        private MainWindowNew mainWindow;
        private WindowsFormsHost Menu_webbrowser_PersonalQuestionBank;
        /// <summary>
        /// Built once when the object is created, so GlobalData.CurrentUser must be set first.
        /// </summary>
        private string URL_PersonalQuestionBank = BusinessUrl.Edu_1_HomeWork.Replace("{personId}",GlobalData.CurrentUser.UUID);
        public Personalquestionbank(MainWindowNew mainWindow, WindowsFormsHost webbrowserCnotainer)
        {
            this.mainWindow = mainWindow;
            Menu_webbrowser_PersonalQuestionBank = webbrowserCnotainer;
            WebBroeserLoad(Menu_webbrowser_PersonalQuestionBank, URL_PersonalQuestionBank);
            Btnrefresh += new Btn_Refreshclick(Personalquestionbank_Btnrefresh);
            mainWindow.dicCefBrowser.Add("Homework_1", Webbrowser);
        }
        public void Personalquestionbank_Btnrefresh()
        {
            FirstClicked = true;
            mainWindow.curElement = new System.Windows.FrameworkElement();
            // This handler only resets state and does not navigate itself, so the page changes on
            // the next Load.
            mainWindow.lastCheckTime_Classic = DateTime.MinValue;
        }

        public void Load(bool ret,bool needAppoint)
        {
            string moduleType=string.Empty;
            // UserType 1 maps to "teacher" and 0 to "student"; any other value leaves moduleType
            // empty, which disables the appointment branch. The type is read from
            // DigiContext.CurrentUser, not from the GlobalData.CurrentUser used for the address.
            if (DigiBook.Bussiness.DigiContext.CurrentUser.UserType == 1)
            {
                moduleType = "teacher";
            }
            else if(DigiBook.Bussiness.DigiContext.CurrentUser.UserType == 0) {
                moduleType = "student";
            }
           mainWindow.personalCenter.NormalImagePath = "/DigiBook;component/Resources/center/icon_my_click.png";
           mainWindow.personalCenterText.Foreground = new SolidColorBrush(Color.FromRgb(14, 136, 59));
           if (ret)
           {
                if (needAppoint && !string.IsNullOrEmpty(moduleType))
                {
                    mainWindow.appointment.Load(mainWindow);
                    // For a teacher this yields TechApp_Appoint followed by
                    // "/index.html#/teacher?clientType=PC&moduleType=homework1".
                    mainWindow.appointment.URL = BusinessUrl.TechApp_Appoint + "/index.html#/" + moduleType + "?clientType=PC&moduleType=homework1";
                    mainWindow.appointment.Webbrowser.NavigateTo(mainWindow.appointment.URL);
                    mainWindow.MainWinNavigateTo(mainWindow.Menu_webbrowser_Appointment);
                    return; 
                }
               // On the first visit only the loading message is shown, and no navigation is issued
               // here.
               if (FirstClicked)
               {
                   showWebLoading(true, "正在加载......");
               }
               else if ((string.IsNullOrEmpty(Webbrowser.Address) || !mainWindow.HostCompare(Webbrowser.Address, URL_PersonalQuestionBank))&&!IsNeedRefresh)
               {
                   // Reached when the browser has no address or HostCompare says it is on another
                   // page, and IsNeedRefresh is false.
                   showWebLoading(true, "正在加载......");
                   Webbrowser.NavigateTo(URL_PersonalQuestionBank);
               }
            }
            else
            {
                // With ret false, the restricted page from AppConfig is loaded unless it is
                // already shown. IsNeedToRefresh, a different flag from IsNeedRefresh, chooses
                // NavigateToRefresh instead and is cleared afterwards so that refresh happens
                // once.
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
