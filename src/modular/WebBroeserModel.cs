using DigiBook.convertHelper;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Xilium.CefGlue.WindowsForms;

namespace DigiBook.modular
{
    /// <summary>
    /// A browser in a WinForms host with a refresh view that can take its place.
    /// </summary>
    public class WebBroeserModel
    {
        public event Btn_Refreshclick Btnrefresh;

        public WebBroeserModel()
        {
            Webbrowser = new CefWebBrowser { Dock = System.Windows.Forms.DockStyle.Fill };
            Element = new ElementHost { Dock = System.Windows.Forms.DockStyle.Fill };
            var button = new Button { Content = "刷新", Width = 100, Margin = new Thickness(0, 20, 0, 0) };
            button.Click += (s, e) =>
            {
                WindowsFormsHost.Child = Webbrowser;
                Btnrefresh?.Invoke();
            };
            var panel = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            panel.Children.Add(new TextBlock { Text = "网络异常，请检查网络后刷新", FontSize = 16 });
            panel.Children.Add(button);
            Refresh = new Grid { Background = System.Windows.Media.Brushes.White, Children = { panel } };
        }

        public CefWebBrowser Webbrowser { get; private set; }

        /// <summary>
        /// Holds the refresh view when it stands in the host instead of the page.
        /// </summary>
        public ElementHost Element { get; private set; }

        public UIElement Refresh { get; private set; }

        public WindowsFormsHost WindowsFormsHost { get; set; }

        public string URL { get; set; }
    }
}
