/*
 * Drives a training page in the main window's browser host. Either constructor loads an address
 * into the given host and registers the browser with the main window under a tag. The refresh
 * handler clears the main window's current tag and element. Load decides whether to show loading,
 * navigate or refresh, then switches the main window to this browser.
 */
using DGBusinessContext;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace DigiBook.modular
{
    public class Teachertraining : Controls.WebBroeserControls
    {
        public Teachertraining(MainWindowNew mainWindow, WindowsFormsHost webbrowserCnotainer)
        {
            this.mainWindow = mainWindow;
            this.Menu_webbrowser_Teachertraining = webbrowserCnotainer;
            this.WebBroeserLoad(this.Menu_webbrowser_Teachertraining, URL_menu_Teachertraining);
            this.Btnrefresh += this.Teachertraining_Btnrefresh;
            mainWindow.dicCefBrowser.Add("Teachertraining", this.Webbrowser);
        }
        /// <summary>
        /// Lets one class serve other pages: ceftag is the registration key. url replaces the
        /// field's initial address after loading, so later Load calls navigate to url.
        /// </summary>
        public Teachertraining(MainWindowNew mainWindow, WindowsFormsHost webbrowserCnotainer, string ceftag, string url)
        {
            this.mainWindow = mainWindow;
            this.Menu_webbrowser_Teachertraining = webbrowserCnotainer;
            this.WebBroeserLoad(this.Menu_webbrowser_Teachertraining, url);
            this.Btnrefresh += this.Teachertraining_Btnrefresh;
            mainWindow.dicCefBrowser.Add(ceftag, this.Webbrowser);
            this.URL_menu_Teachertraining = url;
        }

        public void Teachertraining_Btnrefresh()
        {
            this.FirstClicked = true;
            this.mainWindow.curCtlTag = string.Empty;
            this.mainWindow.curElement = new FrameworkElement();
        }

        /// <summary>
        /// Unlike the sibling pages, ret false always shows loading and refreshes without checking
        /// the current address. A non-first visit navigates only when the address is empty.
        /// </summary>
        public void Load(bool ret, bool needAppoint)
        {
            if (ret)
            {
                if (this.FirstClicked)
                {
                    showWebLoading(true, "正在加载......");
                }
                else if (string.IsNullOrEmpty(this.Webbrowser.Address) && !this.IsNeedRefresh)
                {
                    showWebLoading(true, "正在加载......");
                    this.Webbrowser.NavigateTo(URL_menu_Teachertraining);
                }
            }
            else
            {
                showWebLoading(true, "正在加载......");
                NavigateToRefresh();
            }
            this.mainWindow.MainWinNavigateTo(this.Menu_webbrowser);
        }
        private MainWindowNew mainWindow;
        private WindowsFormsHost Menu_webbrowser_Teachertraining;
        public string URL_menu_Teachertraining = "http://training-test.example";
        private static NLog.Logger logger = NLog.LogManager.GetLogger("DigiBook.MainWindowNew");
    }
}
