/*
 * Hosts the personal-information page as a tab. On Loaded a hidden WinForms host and a
 * modular.PersonalInfo control are added to the main window's business grid. Checking the tab
 * loads the control synchronously with no service check, and the refresh button refreshes the
 * control and re-runs that path. Scripts are sent against a personal-center URL built once, when
 * the entry is constructed.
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
    public class PersonalInfoEntry : TabItemButtonOne, IBusinessEntry
    {
        private MainWindowNew mainWindow;
        private modular.PersonalInfo personalInfo;
        private WindowsFormsHost Menu_webbrowser_PersonalInfo = new WindowsFormsHost
        {
            Name = "Menu_webbrowser_PersonalInfo",

            Visibility = Visibility.Hidden,
        };
        /// <summary>
        /// Computed once by replacing {personId} with the current user's UUID at construction; a
        /// later change of user is not reflected.
        /// </summary>
        public string URL_menu_personal_information = BusinessUrl.PersonnalCenter.Replace("{personId}", GlobalData.CurrentUser.UUID);
        private Logger logger = LogManager.GetLogger("PersonalInfoEntry");
        /// <summary>
        /// Never assigned in the constructor, so Checked passes null; BeginCheckIn ignores its
        /// argument, so nothing reads it.
        /// </summary>
        private CheckInCallBack checkInCallBack;
        public PersonalInfoEntry()
        {
            this.Loaded += PersonalInfoEntry_Loaded;
            this.Checked += PersonalInfoEntry_Checked;
            this.Unchecked += PersonalInfoEntry_Unchecked;
        }

        /// <summary>
        /// Refreshes the control, then re-runs Checked with a null sender, leaving curCtlTag as it
        /// was.
        /// </summary>
        private void PersonalInfo_Btnrefresh()
        {
            personalInfo.PersonalInfo_Btnrefresh();
            PersonalInfoEntry_Checked(null, null);
        }
        private void PersonalInfoEntry_Loaded(object sender, RoutedEventArgs e)
        {

            mainWindow = MainWindowNew.Instance;
            mainWindow.GridBusinessContaner.Children.Add(Menu_webbrowser_PersonalInfo);
            personalInfo = new modular.PersonalInfo(mainWindow, Menu_webbrowser_PersonalInfo);
            mainWindow.GridBusinessContaner.Children.Add(personalInfo);
            personalInfo.Btnrefresh += PersonalInfo_Btnrefresh;
        }

        private void PersonalInfoEntry_Checked(object sender, RoutedEventArgs e)
        {
            PersonalInfoEntry entry = sender as PersonalInfoEntry;
            if (entry != null && entry.Tag != null)
            {
                // This tab records curCtlTag, not AppointmentcurCtlTag.
                mainWindow.curCtlTag = entry.Tag.ToString();
            }
            this.BeginCheckIn(checkInCallBack);
            mainWindow.initTabItems(this);
        }

        private void PersonalInfoEntry_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        public bool BeginCheckIn(CheckInCallBack CheckInCompletCallback)
        {
            // Loads on the calling thread and returns true without invoking any callback.
            personalInfo.Load(mainWindow);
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
            // Sends nothing when the browser is null, but the log entry is still written.
            this.personalInfo.Webbrowser?.ExecuteJavaScript(code, URL_menu_personal_information, 0);
            logger.Info("执行js方法：" + URL_menu_personal_information + "-方法：" + code);
        }

        /// <summary>
        /// 立即加载当前网页
        /// </summary>
        public void LoadInstantly()
        {
            // The overlay is shown only while FirstClicked is set; navigation to this entry's host
            // always happens.
            if (this.personalInfo.FirstClicked)
            {
                this.personalInfo.showWebLoading(true, "正在加载......");
            }
            mainWindow.MainWinNavigateTo(Menu_webbrowser_PersonalInfo);
        }
        public void Refresh()
        {
            personalInfo.PersonalInfo_Btnrefresh();
        }
    }
}
