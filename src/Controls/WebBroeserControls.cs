using DigiBook.convertHelper;
using DigiBook.modular;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Xilium.CefGlue.WindowsForms;

namespace DigiBook.Controls
{
    /// <summary>
    /// Base of the web modules: the module's browser in its host, the loading overlay and the
    /// refresh view.
    /// </summary>
    public class WebBroeserControls : UserControl
    {
        private readonly WebBroeserModel model = new WebBroeserModel();

        public WebBroeserControls()
        {
            Visibility = Visibility.Collapsed;
            model.Btnrefresh += () => IsNeedRefresh = false;
        }

        public event Btn_Refreshclick Btnrefresh
        {
            add { model.Btnrefresh += value; }
            remove { model.Btnrefresh -= value; }
        }

        public CefWebBrowser Webbrowser
        {
            get { return model.Webbrowser; }
        }

        public WindowsFormsHost Menu_webbrowser
        {
            get { return model.WindowsFormsHost; }
        }

        public string URL
        {
            get { return model.URL; }
        }

        /// <summary>
        /// True until the page has loaded once.
        /// </summary>
        public bool FirstClicked { get; set; } = true;

        public bool IsNeedToRefresh { get; set; }

        /// <summary>
        /// True while the refresh view stands in place of the page.
        /// </summary>
        public bool IsNeedRefresh { get; private set; }

        public void WebBroeserLoad(WindowsFormsHost host, string url)
        {
            model.WindowsFormsHost = host;
            model.URL = url;
            host.Child = Webbrowser;
            Webbrowser.LoadEnd += (s, e) =>
            {
                FirstClicked = false;
                showWebLoading(false, "");
            };
            Webbrowser.NavigateTo(url);
        }

        /// <summary>
        /// Shows or hides the main window's loading overlay; callable from any thread.
        /// </summary>
        public void showWebLoading(bool show, string text)
        {
            var mainWindow = MainWindowNew.Instance;
            mainWindow?.Dispatcher.BeginInvoke(new Action(() =>
            {
                mainWindow.Menu_webbrowserLoading.loading_text.Text = text;
                mainWindow.Menu_webbrowserLoading.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            }));
        }

        public void NavigateToRefresh()
        {
            IsNeedRefresh = true;
            model.Element.Child = model.Refresh;
            Menu_webbrowser.Child = model.Element;
            showWebLoading(false, "");
        }
    }
}
