/*
 * A tab button for the 2.0 teaching application. Loaded puts a hidden WinForms host and a
 * Techmode2 view into the business grid, Checked starts a background check-in, and CheckInFinish
 * passes the results to Techmode2.Load on the UI thread. It requires class approval and may switch
 * the teaching endpoint once when the main window sets isEduNeedRefresh. It logs in with
 * EduLogin_2 and queries appointment status for every user type. eduCheckinFlag_Custom and
 * lastCheckTime_Custom cache the check-in result for 60 seconds.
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
    public class TechApp2Entry : TabItemButton, IBusinessEntry
    {
        private MainWindowNew mainWindow;
        /// <summary>
        /// Public, so code outside this class can reach the view.
        /// </summary>
        public DigiBook.modular.Techmode2 techmode2;

        bool eduCheckinFlag_Custom = false;
        /// <summary>
        /// MinValue makes the first check-in always query the server.
        /// </summary>
        DateTime lastCheckTime_Custom = DateTime.MinValue;
        WindowsFormsHost Menu_webbrowser_TechingMode_2 = new WindowsFormsHost
        {
            Name = "Menu_webbrowser_TechingMode_2",
            Visibility = System.Windows.Visibility.Hidden,
        };
        private Logger logger = LogManager.GetLogger("TechApp2Entry");
        CheckInCallBack checkInCallBack;

        public TechApp2Entry()
        {
            this.Loaded += new System.Windows.RoutedEventHandler(this.TechApp2Entry_Loaded);
            this.Checked += new System.Windows.RoutedEventHandler(this.TechApp2Entry_Checked);
            this.Unchecked += new System.Windows.RoutedEventHandler(this.TechApp2Entry_Unchecked);
            
            this.checkInCallBack = new CheckInCallBack(this.CheckInFinish);
        }

        private void Techmode2_Btnrefresh()
        {
            // Only the cache time is reset, and the view's own refresh is not called. The null
            // sender leaves AppointmentcurCtlTag unchanged.
            this.lastCheckTime_Custom = DateTime.MinValue;
            TechApp2Entry_Checked(null, null);
        }
        private void TechApp2Entry_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // mainWindow and techmode2 are only set here, so Checked must come after Loaded.
            this.mainWindow = MainWindowNew.Instance;
            this.mainWindow.GridBusinessContaner.Children.Add(Menu_webbrowser_TechingMode_2);
            this.techmode2 = new DigiBook.modular.Techmode2(mainWindow, Menu_webbrowser_TechingMode_2);
            this.mainWindow.GridBusinessContaner.Children.Add(this.techmode2);
            techmode2.Btnrefresh += Techmode2_Btnrefresh;
        }

        private void TechApp2Entry_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            TechApp2Entry entry = sender as TechApp2Entry;
            if (entry != null && entry.Tag != null)
            {
                this.mainWindow.AppointmentcurCtlTag = entry.Tag.ToString();
            }
            this.BeginCheckIn(this.checkInCallBack);
            mainWindow.initTabItems(this);
        }

        private void TechApp2Entry_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        public bool BeginCheckIn(CheckInCallBack CheckInCompletCallback)
        {
            // CurrentUser must be set. Without class approval the user is told, the main window
            // rolls back, and false is returned with no thread started.
            if (!DigiContext.CurrentUser.IsClassAudited)
            {
               
                    mainWindow.createMsg("加入班级审核未通过，教学应用暂不可用。如确定已通过审核，请重新登录");
                    mainWindow.RollBack();
                
                return false;
            }
            new System.Threading.Thread(() =>//有些客服端操作系统不支持异步；、
            {
                string errMsg = "";
                bool bNeedAppoint = false;
                bool bAppointServiceRunning = true;
                try
                {
                    #region 判断是否是断点模式切换
                    if (mainWindow.isEduNeedRefresh)
                    {
                        // Cleared before switching, so the switch runs once per request from the
                        // main window.
                        mainWindow.isEduNeedRefresh = false;
                        techmode2.showWebLoading(true, "正在切换教学应用服务......");
                        EduRequest.RefreshEduEndpoint(out errMsg);
                            // The URL is rebuilt and navigated whatever RefreshEduEndpoint
                            // returns. The account value comes from GlobalData.CurrentUser, not
                            // DigiContext.CurrentUser.
                            techmode2.URL_TeachApplicationUrl_2 = DGBusinessContext.BusinessUrl.Edu_2_TechApp + "?account=" + DigiBook.Entity.GlobalData.CurrentUser.UUID;
                            techmode2.Webbrowser.NavigateTo(techmode2.URL_TeachApplicationUrl_2);

                    }
                    #endregion

                    #region 沉浸式一体机页面模式checkin检查查询及缓存时间设定
                    // Example: queried at 14:00:00 and checked again at 14:00:30, 30 s is under
                    // 60, so the cached flag is reused. At 14:01:00 a new EduLogin_2 runs.
                    if (DateTime.Now.Subtract(this.lastCheckTime_Custom) < new TimeSpan(0, 0, 60))
                    {
                        logger.Info(string.Format("教学应用2.0CheckIn返回缓存结果：{0}", this.eduCheckinFlag_Custom));
                    }
                    else
                    {
                        this.lastCheckTime_Custom = DateTime.Now;
                        techmode2.showWebLoading(true, "正在检查服务状态,请稍候...");
                        if (!EduRequest.EduLogin_2(DigiContext.CurrentUser.Uuid, out errMsg))
                        {
                            logger.Log(LogLevel.Info, "教学应用2.0登录失败:" + errMsg);
                        }
                        // Only the exact message CheckInRestricted clears the flag; any other
                        // failure still counts as allowed.
                        this.eduCheckinFlag_Custom = errMsg != "CheckInRestricted";
                        logger.Info(string.Format("教学应用2.0CheckIn返回查询结果：{0}", this.eduCheckinFlag_Custom));
                    }
                    #endregion
                    techmode2.showWebLoading(true, "正在查询预约服务......");
                    // Runs for every user type. The call can set bAppointServiceRunning and errMsg
                    // through ref.
                    bNeedAppoint = Util.Http.HttpEngine.UuasApi.GetAppointStatus(ref bAppointServiceRunning, ref errMsg);
                    logger.Info(string.Format("预约状态查询结果：{0}", bNeedAppoint));
                    if (this.eduCheckinFlag_Custom)
                        this.techmode2.IsNeedToRefresh = true;
                    else
                        this.techmode2.IsNeedToRefresh = false;
                    if (CheckInCompletCallback != null)
                    {
                        // Example: flag true but service not running gives (false, bNeedAppoint).
                        CheckInCompletCallback(bAppointServiceRunning ? this.eduCheckinFlag_Custom : false,
                                              bNeedAppoint);
                    }
                }
                catch (Exception ex)
                {
                    // On any exception the page still loads, reported as allowed with no
                    // appointment.
                    if (CheckInCompletCallback != null)
                        CheckInCompletCallback(true,
                                                false);
                    logger.Error("教学应用CheckIn异常，直接进去页面：\r\n" + ex.ToString());
                }
                finally
                {
                    techmode2.showWebLoading(false, "");
                }
            }).Start();
            // True means only that the thread started.
            return true;
        }
        public void CheckInFinish(params object[] paramObjs)
        {
            // The callback runs on the check-in thread, so the call is queued to the UI
            // dispatcher. paramObjs needs two bool-convertible values.
            mainWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                techmode2.Load(Convert.ToBoolean(paramObjs[0]),
                               Convert.ToBoolean(paramObjs[1]));
            }));
        }
        public void ExcuteCef(string code)
        {
            // A null Webbrowser skips the call along with its Address read.
            techmode2.Webbrowser?.ExecuteJavaScript(code, techmode2.Webbrowser.Address, 0);
        }
        public void LoadInstantly()
        {
            if (this.techmode2.FirstClicked)
            {
                this.techmode2.showWebLoading(true, "正在加载......");
            }
            this.mainWindow.MainWinNavigateTo(techmode2.Menu_webbrowser);

        }

        public void Refresh()
        {
            // Calls the view's refresh without resetting the check-in cache here.
            this.techmode2.Techmode2_Btnrefresh();
        }
    }
}
