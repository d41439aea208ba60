/*
 * COM-visible holder of the main window and a logger. Apart from its constructor, it exposes no
 * public members.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;


namespace DigiBook
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class WebBroswerScriptObject
    {

        MainWindowNew mw;

        NLog.Logger logger = NLog.LogManager.GetLogger("WebBroswerScriptObject");

        public WebBroswerScriptObject(MainWindowNew mw)
        {
            this.mw = mw;
        }


    }

}
