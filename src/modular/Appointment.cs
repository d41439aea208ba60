/*
 * Hosts a web page in the main window whose address is built from the user type and the main
 * window's current tag. Load must first receive the main window, because both the page-loaded
 * handler and the refresh handler use it. The refresh handler rebuilds the address, navigates to
 * it and switches the main window to the appointment host.
 */
using Util.AppConfig;
using System.Windows.Controls;
using System.Windows.Forms;

using DGBusinessContext;
using DigiBook.Bussiness;
using Xilium.CefGlue.WindowsForms;
using System.Windows;
using System.Windows.Forms.Integration;
using NLog;

namespace DigiBook.modular
{
    public class Appointment : WebBroeserModel
    {
        public Appointment()
        {
            this.Btnrefresh += Appointment_Btnrefresh;
            this.Webbrowser.LoadEnd += Webbrowser_LoadEnd;
        }
        //加载教师成长 预约课
        private MainWindowNew MainWindow;
        public void Load(MainWindowNew windowNew)
        {
            MainWindow = windowNew;
        }
        private static Logger logger = LogManager.GetLogger("DigiBook.MainWindowNew");
        /// <summary>
        /// Without a network connection, the host shows the Refresh element instead, and the URL is
        /// not loaded.
        /// </summary>
        public void ApNavigateTo(string url)
        {
            if (!Utils.Internet.IsNetworkAlive())
            {
                this.Element.Child = this.Refresh;
                this.WindowsFormsHost.Child = Element;
                this.WindowsFormsHost.UpdateLayout(); return;
            }
            Webbrowser.NavigateTo(url);
        }

        /// <summary>
        /// Hides the main window's loading indicator when a page finishes. MainWindow stays null
        /// until Load runs.
        /// </summary>
        private void Webbrowser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            MainWindow.Menu_webbrowserLoading.Visibility = Visibility.Collapsed;
        }

        private void Appointment_Btnrefresh()
        {
            // UserType 1 gives teacher, 0 gives student, and anything else leaves that path
            // segment empty. Example: UserType 0 with tag 02_04 yields TechApp_Appoint +
            // /index.html#/student?clientType=PC&moduleType=homework2. A tag with no case keeps
            // the previous URL, which is still navigated to.
            string userType = string.Empty;
            if (DigiContext.CurrentUser.UserType == 1)
                userType = "teacher";
            else if (DigiContext.CurrentUser.UserType == 0)
                userType = "student";
            switch (MainWindow.AppointmentcurCtlTag)
            {
                case "3_02": //中文预约课教室
                    URL = BusinessUrl.TechApp_Appoint + "/index.html#/" + userType + "?clientType=PC&moduleType=edu1";
                    break;
                case "3_01": //英语预约课教室
                    URL = BusinessUrl.TechApp_Appoint + "/index.html#/" + userType + "?clientType=PC&moduleType=edu2";
                    break;
                case "02_07"://中文预约作答
                    URL = BusinessUrl.TechApp_Appoint + "/index.html#/" + userType + "?clientType=PC&moduleType=homework1";
                    break;
                case "02_04": //英语预约作答
                    URL = BusinessUrl.TechApp_Appoint + "/index.html#/" + userType + "?clientType=PC&moduleType=homework2";
                    break;
                case "02_05"://排版课组
                    URL = BusinessUrl.TechApp_Appoint + "/index.html#/" + userType + "?clientType=PC&moduleType=group";
                    break;
            }
            Webbrowser.NavigateTo(URL);
            MainWindow.MainWinNavigateTo(MainWindow.Menu_webbrowser_Appointment);
        }


    }
}
