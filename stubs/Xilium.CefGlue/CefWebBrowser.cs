// Stand-in for Xilium.CefGlue.WindowsForms' browser control: a WinForms control that keeps the
// address it was sent to, raises LoadEnd after each navigation and records the scripts it is
// asked to run. Nothing is fetched or rendered.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Xilium.CefGlue.WindowsForms
{
    public class LoadEndEventArgs : EventArgs
    {
        public LoadEndEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }
    }

    public class CefWebBrowser : Control
    {
        public CefWebBrowser()
        {
            Browser = new CefBrowser(this);
        }

        public event EventHandler<LoadEndEventArgs> LoadEnd;

        public string Address { get; private set; }

        public CefBrowser Browser { get; private set; }

        public List<string> ExecutedScripts { get; } = new List<string>();

        public void NavigateTo(string url)
        {
            Address = url;
            LoadEnd?.Invoke(this, new LoadEndEventArgs(url));
        }

        public void ExecuteJavaScript(string code, string url, int line)
        {
            ExecutedScripts.Add(code);
        }
    }
}
