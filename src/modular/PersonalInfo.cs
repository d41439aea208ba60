/*
 * Drives the main window's personal center page. The constructor loads a per-user address, with
 * {personId} replaced by the current user's UUID, into the given host and registers the browser
 * under PersonalInfo. The refresh handler clears the main window's current tag and element. Load
 * highlights the personal center, navigates and switches the main window to this browser.
 */
using System.Windows.Controls;
using System.Windows.Forms;

using DGBusinessContext;
using Xilium.CefGlue.WindowsForms;
using System.Windows;
using System;
using System.Windows.Media;
using System.Windows.Forms.Integration;
using DigiBook.Entity;

namespace DigiBook.modular
{
    public class PersonalInfo : Controls.WebBroeserControls
    {
        public PersonalInfo(MainWindowNew mainWindow, WindowsFormsHost webbrowserCnotainer)
        {
            this.mainWindow = mainWindow;
            this.Menu_webbrowser_PersonalInfo = webbrowserCnotainer;
            this.WebBroeserLoad(this.Menu_webbrowser_PersonalInfo, URL_menu_personal_information);
            this.Btnrefresh += this.PersonalInfo_Btnrefresh;
            mainWindow.dicCefBrowser.Add("PersonalInfo", this.Webbrowser);
        }

        public void PersonalInfo_Btnrefresh()
        {
            this.FirstClicked = true;
            this.mainWindow.curCtlTag = string.Empty;
            mainWindow.curElement = new FrameworkElement();
        }

        /// <summary>
        /// The icon and text changes are queued with BeginInvoke to run later on the UI thread,
        /// while navigation happens right away. The mainWindow parameter hides the field. A first
        /// visit shows loading first; otherwise the WinForms control is refreshed, so every Load
        /// reloads the page.
        /// </summary>
        public void Load(MainWindowNew mainWindow)
        {
            mainWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                mainWindow.personalCenter.NormalImagePath = "/DigiBook;component/Resources/center/icon_my_click.png";
                mainWindow.personalCenterText.Foreground = new SolidColorBrush(Color.FromRgb(14, 136, 59));
            }));
                if (FirstClicked)
                {
                    showWebLoading(true, "正在加载......");
                    this.Webbrowser.NavigateTo(URL_menu_personal_information);
                }
                else
                {
                    ((System.Windows.Forms.Control)this.Webbrowser).Refresh();
                    this.Webbrowser.NavigateTo(URL_menu_personal_information);
                }

            mainWindow.MainWinNavigateTo(this.Menu_webbrowser);
        }

        public string URL_menu_personal_information = BusinessUrl.PersonnalCenter.Replace("{personId}", GlobalData.CurrentUser.UUID);
        private MainWindowNew mainWindow;
        private WindowsFormsHost Menu_webbrowser_PersonalInfo;
        private static NLog.Logger logger = NLog.LogManager.GetLogger("DigiBook.MainWindowNew");
    }
}
