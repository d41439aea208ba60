/*
 * A tab button for the 1.0 teaching application. Loaded puts a hidden WinForms host and a Techmode
 * view into the business grid, Checked starts a background check-in, and CheckInFinish forwards
 * the results to Techmode.Load on the UI thread. It requires class approval, does no endpoint
 * switch, logs in with EduLogin and queries appointment status for every user type.
 * eduCheckinFlag_Classic and lastCheckTime_Classic cache the check-in result for 60 seconds.
 */
using DigiBook.Bussiness;
using DigiBook.modular;
using DigiBook.Utils;
using NLog;
using System;
using System.Windows.Forms.Integration;
using Util.Http;
using Util.Http.Entity;

namespace DigiBook.Controls.Business
{
    public class TechAppEntry : TabItemButtonOne  ,IBusinessEntry
    {
        private MainWindowNew mainWindow;
        public DigiBook.modular.Techmode techmode;
         bool eduCheckinFlag_Classic = false;//返回教学应用的CheckIn返回结果
        /// <summary>
        /// MinValue makes the first check-in always query the server.
        /// </summary>
        DateTime lastCheckTime_Classic = DateTime.MinValue;
        WindowsFormsHost Menu_webbrowser_TechingMode = new WindowsFormsHost
        {
            Name = "Menu_webbrowser_TechingMode",
            Visibility = System.Windows.Visibility.Hidden,
        };
        private Logger logger = LogManager.GetLogger("TechAppEntry");
        CheckInCallBack checkInCallBack;

        public TechAppEntry()
        {
            this.Loaded += new System.Windows.RoutedEventHandler(this.TechAppEntry_Loaded);
            this.Checked += new System.Windows.RoutedEventHandler(this.TechAppEntry_Checked);
            this.Unchecked += new System.Windows.RoutedEventHandler(this.TechAppEntry_Unchecked);
            this.checkInCallBack = new CheckInCallBack(this.CheckInFinish);
        }

        private void Techmode_Btnrefresh()
        {
            // Only the cache time is reset, and the view's own refresh is not called. The null
            // sender leaves AppointmentcurCtlTag unchanged.
            lastCheckTime_Classic = DateTime.MinValue;
            TechAppEntry_Checked(null, null);
        }
        private void TechAppEntry_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // mainWindow and techmode are only set here, so Checked must come after Loaded.
            this.mainWindow = MainWindowNew.Instance;
            this.mainWindow.GridBusinessContaner.Children.Add(Menu_webbrowser_TechingMode);
            this.techmode = new DigiBook.modular.Techmode(mainWindow, Menu_webbrowser_TechingMode);
            this.mainWindow.GridBusinessContaner.Children.Add(this.techmode);
            techmode.Btnrefresh += Techmode_Btnrefresh;
        }

        private void TechAppEntry_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            TechAppEntry entry = sender as TechAppEntry;
            if (entry != null && entry.Tag != null)
            {
                this.mainWindow.AppointmentcurCtlTag = entry.Tag.ToString();
            }
            this.BeginCheckIn(this.checkInCallBack);
            mainWindow.initTabItems(this);
        }

        private void TechAppEntry_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        public bool BeginCheckIn(CheckInCallBack CheckInCompletCallback)
        {
            // CurrentUser must be set. Without class approval the user is told, the main window
            // rolls back, and no thread starts.
            if (!DigiContext.CurrentUser.IsClassAudited)
            {
               
                    mainWindow.createMsg("加入班级审核未通过，教学应用暂不可用。如确定已通过审核，请重新登录");
                    mainWindow.RollBack();
                
                return false;
            }
            new System.Threading.Thread(() =>
            {
                string errMsg = "";
                bool bNeedAppoint = false;
                bool bAppointServiceRunning = true;
                try
                {
                  

                    #region 页面模式checkin检查查询及缓存时间设定
                    // Example: queried at 08:15:00 and checked at 08:15:59, the cached flag is
                    // reused. At 08:16:00 the span reaches 60 s and EduLogin runs again.
                    if (DateTime.Now.Subtract(this.lastCheckTime_Classic) < new TimeSpan(0, 0, 60))
                    {
                        logger.Info(string.Format("教学应用1.0CheckIn返回缓存结果：{0}", this.eduCheckinFlag_Classic));
                    }
                    else
                    {
                        this.lastCheckTime_Classic = DateTime.Now;
                        techmode.showWebLoading(true, "正在检查服务状态,请稍候...");
                        if (!EduRequest.EduLogin(DigiContext.CurrentUser.Uuid, out errMsg))
                        {
                            logger.Log(LogLevel.Info, "教学应用1.0登录失败:" + errMsg);
                        }
                        // Only the exact message CheckInRestricted marks check-in as refused;
                        // other login failures still open the page.
                        this.eduCheckinFlag_Classic = errMsg != "CheckInRestricted";
                        logger.Info(string.Format("教学应用1.0CheckIn返回查询结果：{0}", this.eduCheckinFlag_Classic));
                    }
                    #endregion

                    techmode.showWebLoading(true, "正在查询预约服务......");
                    // Queried for every user type. The call can set bAppointServiceRunning and
                    // errMsg through ref.
                    bNeedAppoint = Util.Http.HttpEngine.UuasApi.GetAppointStatus(ref bAppointServiceRunning, ref errMsg);
                    if (this.eduCheckinFlag_Classic)
                        this.techmode.IsNeedToRefresh = true;
                    else
                        this.techmode.IsNeedToRefresh = false;
                    if (CheckInCompletCallback != null)
                    {
                        // Example: flag true with the service not running gives (false,
                        // bNeedAppoint).
                        CheckInCompletCallback(bAppointServiceRunning ? this.eduCheckinFlag_Classic : false,
                                              bNeedAppoint);
                    }
                }
                catch (Exception ex)
                {
                    // An exception still lets the page load, reported as allowed with no
                    // appointment.
                    if (CheckInCompletCallback != null)
                        CheckInCompletCallback(true,
                                                false);
                    logger.Error("教学应用CheckIn异常，直接进去页面：\r\n" + ex.ToString());
                }
                finally
                {
                    // Hides the loading overlay on every path, including after an exception.
                    techmode.showWebLoading(false, "");
                }
            }).Start();
            // True only means the thread started.
            return true;
        }
        public void CheckInFinish(params object[] paramObjs)
        {
            // The callback arrives on the check-in thread, so the call is queued to the UI
            // dispatcher. paramObjs needs two bool-convertible values.
            mainWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                techmode.Load(Convert.ToBoolean(paramObjs[0]),
                            Convert.ToBoolean(paramObjs[1]));
            }));
        }
        public void ExcuteCef(string code)
        {
            // A null Webbrowser skips the call and the Address read.
            techmode.Webbrowser?.ExecuteJavaScript(code, techmode.Webbrowser.Address, 0);
        }
        public void LoadInstantly()
        {
            if (this.techmode.FirstClicked)
            {
                this.techmode.showWebLoading(true, "正在加载......");
            }
            this.mainWindow.MainWinNavigateTo(techmode.Menu_webbrowser); //教学应用1.0
            
        }

        public void Refresh()
        {
            // Calls the view's refresh directly, without resetting the check-in cache here.
            this.techmode.Techmode_Btnrefresh();
        }
    }
}
