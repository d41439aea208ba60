/*
 * Wraps the "my class" web page in a browser control hosted in the main window. The constructor
 * builds the address from the current user's UUID, loads it into the given host, hooks the refresh
 * button and registers the browser under "Myclass" in the main window's dictionary. Load
 * highlights the personal-center icon and text, then shows the page: it navigates directly when
 * FirstClicked is set and refreshes first otherwise.
 */
using System;
using DigiBook.convertHelper;
using DigiBook.Entity;
using NLog;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using DGBusinessContext;

namespace DigiBook.modular
{
    /// <summary>
    /// class packaging for "my class" module
    /// </summary>
    public class Myclass : Controls.WebBroeserControls
    {
        private MainWindowNew mainWindow;
        private WindowsFormsHost Menu_webbrowser_MyClass;
        /// <summary>
        /// Field initializers run before the constructor body, so GlobalData.CurrentUser must
        /// already be set when the module is created. The address is fixed from then on.
        /// </summary>
        public string URL_menu_myclass = BusinessUrl.MyClass.Replace("{personId}",GlobalData.CurrentUser.UUID);
        public Myclass(MainWindowNew mainWindow, WindowsFormsHost webbrowserCnotainer)
        {
            this.mainWindow = mainWindow;
            Menu_webbrowser_MyClass = webbrowserCnotainer;
            WebBroeserLoad(Menu_webbrowser_MyClass, URL_menu_myclass);
            Btnrefresh += new Btn_Refreshclick(Myclass_Btnrefresh);
            mainWindow.dicCefBrowser.Add("Myclass", this.Webbrowser);
        }
        public void Myclass_Btnrefresh()
        {
            // Setting FirstClicked makes the next Load show the loading message before navigating.
            FirstClicked = true;
            mainWindow.curCtlTag = string.Empty;
            mainWindow.curElement = new System.Windows.FrameworkElement();
        }
        public void Load(MainWindowNew mainWindow)
        {
            // BeginInvoke queues the icon and text change on the window's dispatcher without
            // waiting for it.
            mainWindow.Dispatcher.BeginInvoke(
               new Action(
                 delegate
                 {
                     mainWindow.personalCenter.NormalImagePath = "/DigiBook;component/Resources/center/icon_my_click.png";
                     mainWindow.personalCenterText.Foreground = new SolidColorBrush(Color.FromRgb(14, 136, 59));
                 }
            ));
            if (FirstClicked)
            {
                showWebLoading(true, "正在加载......");
                Webbrowser.NavigateTo(URL_menu_myclass);
            }
            else
            {
                this.Webbrowser.Refresh();
                this.Webbrowser.NavigateTo(URL_menu_myclass);
            }
            mainWindow.MainWinNavigateTo(Menu_webbrowser);
        }

        private static Logger logger = LogManager.GetLogger("DigiBook.MainWindowNew");

    }
}
