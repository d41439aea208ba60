/*
 * A tab button for the personal question bank module. Loaded adds a hidden WinForms host and a
 * Personalquestionbank view to the business grid, Checked starts a background check-in, and
 * CheckInFinish passes the results to the view's Load on the UI thread. Unlike the homework and
 * teaching-app entries, it checks no class approval, does no endpoint switch and uses the 1.0
 * login, EduLogin. eduCheckinFlag_Classic with lastCheckTime_Classic is reused for 60 seconds. Its
 * logger is named TechAppEntry, so its entries share that name.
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
    public class PersonalquestionbankEntry : TabItemButtonOne  ,IBusinessEntry
    {
        private MainWindowNew mainWindow;
        private DigiBook.modular.Personalquestionbank personalquestionbank;
        bool eduCheckinFlag_Classic = false;//返回教学应用的CheckIn返回结果
        /// <summary>
        /// MinValue makes the first check-in always query the server.
        /// </summary>
        DateTime lastCheckTime_Classic = DateTime.MinValue;
        WindowsFormsHost Menu_webbrowser_PersonalQuestionBank = new WindowsFormsHost
        {
            Name = "Menu_webbrowser_PersonalQuestionBank",
            Visibility = System.Windows.Visibility.Hidden,
        };
        private Logger logger = LogManager.GetLogger("TechAppEntry");
        CheckInCallBack checkInCallBack;

        public PersonalquestionbankEntry()
        {
            this.Loaded += new System.Windows.RoutedEventHandler(this.PersonalquestionbankEntry_Loaded);
            this.Checked += new System.Windows.RoutedEventHandler(this.PersonalquestionbankEntry_Checked);
            this.Unchecked += new System.Windows.RoutedEventHandler(this.PersonalquestionbankEntry_Unchecked);
            this.checkInCallBack = new CheckInCallBack(this.CheckInFinish);
        }

        private void PersonalquestionbankEntry_Btnrefresh()
        {
            personalquestionbank.Personalquestionbank_Btnrefresh();
            // Clearing the time makes the next check-in skip the cache. The null sender leaves
            // AppointmentcurCtlTag as it is.
            lastCheckTime_Classic = DateTime.MinValue;
            PersonalquestionbankEntry_Checked(null, null);
        }
        private void PersonalquestionbankEntry_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // mainWindow and personalquestionbank are only set here, so Checked must follow
            // Loaded.
            this.mainWindow = MainWindowNew.Instance;
            this.mainWindow.GridBusinessContaner.Children.Add(Menu_webbrowser_PersonalQuestionBank);
            this.personalquestionbank = new DigiBook.modular.Personalquestionbank(mainWindow, Menu_webbrowser_PersonalQuestionBank);
            this.mainWindow.GridBusinessContaner.Children.Add(this.personalquestionbank);
            personalquestionbank.Btnrefresh += PersonalquestionbankEntry_Btnrefresh;
        }

        private void PersonalquestionbankEntry_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
           PersonalquestionbankEntry entry = sender as PersonalquestionbankEntry;
            if (entry != null && entry.Tag != null)
            {
                this.mainWindow.AppointmentcurCtlTag = entry.Tag.ToString();
            }
            this.BeginCheckIn(this.checkInCallBack);
            mainWindow.initTabItems(this);
        }

        private void PersonalquestionbankEntry_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        public bool BeginCheckIn(CheckInCallBack CheckInCompletCallback)
        {
           

            // With no approval check in front, every call starts a thread. CurrentUser must still
            // be set, because the thread reads its Uuid and UserType.
            new System.Threading.Thread(() =>
            {
                string errMsg = "";
                bool bNeedAppoint = false;
                bool bAppointServiceRunning = true;
                try
                {
                   

                    #region 页面模式checkin检查查询及缓存时间设定
                    // Example: a query at 09:30:00 is reused up to 09:30:59. From 09:31:00 the
                    // span is no longer under 60 s, and a new EduLogin runs.
                    if (DateTime.Now.Subtract(this.lastCheckTime_Classic) < new TimeSpan(0, 0, 60))
                    {
                        logger.Info(string.Format("教学应用1.0CheckIn返回缓存结果：{0}", this.eduCheckinFlag_Classic));
                    }
                    else
                    {
                        this.lastCheckTime_Classic = DateTime.Now;
                        personalquestionbank.showWebLoading(true, "正在检查服务状态,请稍候...");
                        if (!EduRequest.EduLogin(DigiContext.CurrentUser.Uuid, out errMsg))
                        {
                            logger.Log(LogLevel.Info, "教学应用1.0登录失败:" + errMsg);
                        }
                        // Only the exact message CheckInRestricted marks check-in as refused;
                        // other login failures still let the page open.
                        this.eduCheckinFlag_Classic = errMsg != "CheckInRestricted";
                        logger.Info(string.Format("教学应用1.0CheckIn返回查询结果：{0}", this.eduCheckinFlag_Classic));
                    }
                    #endregion

                    // For UserType 1 the appointment query is skipped, leaving bNeedAppoint false
                    // and the service treated as running.
                    if (DigiContext.CurrentUser.UserType != 1) //如果是老师
                    {
                        personalquestionbank.showWebLoading(true, "正在查询预约服务......");
                        bNeedAppoint = Util.Http.HttpEngine.UuasApi.GetAppointStatus(ref bAppointServiceRunning, ref errMsg);
                    }
                    if (this.eduCheckinFlag_Classic)
                        this.personalquestionbank.IsNeedToRefresh = true;
                    else
                        this.personalquestionbank.IsNeedToRefresh = false;
                    if (CheckInCompletCallback != null)
                    {
                        // Example: flag true and service not running gives (false, bNeedAppoint).
                        // With the service running, the flag passes unchanged.
                        CheckInCompletCallback(bAppointServiceRunning ? this.eduCheckinFlag_Classic : false,
                                              bNeedAppoint);
                    }
                }
                catch (Exception ex)
                {
                    // An exception reports (true, false), so the page still opens.
                    if (CheckInCompletCallback != null)
                        CheckInCompletCallback(true,
                                                false);
                    logger.Error("教学应用CheckIn异常，直接进去页面：\r\n" + ex.ToString());
                }
                finally
                {
                    // Hides the loading overlay on success and on failure.
                    personalquestionbank.showWebLoading(false, "");
                }
            }).Start();
            return true;
        }
        public void CheckInFinish(params object[] paramObjs)
        {
            // The callback arrives on the check-in thread, so the call is queued to the UI
            // dispatcher. It needs two bool-convertible values.
            mainWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                personalquestionbank.Load(Convert.ToBoolean(paramObjs[0]),
                            Convert.ToBoolean(paramObjs[1]));
            }));
        }
        public void ExcuteCef(string code)
        {
            // A null Webbrowser skips the call and its Address read.
            personalquestionbank.Webbrowser?.ExecuteJavaScript(code, personalquestionbank.Webbrowser.Address, 0);
        }
        public void LoadInstantly()
        {
            if (this.personalquestionbank.FirstClicked)
            {
                this.personalquestionbank.showWebLoading(true, "正在加载......");
            }
            this.mainWindow.MainWinNavigateTo(personalquestionbank.Menu_webbrowser);
            
        }

        public void Refresh()
        {
            // Goes to the module directly, without resetting the check-in cache here.
            this.personalquestionbank.Personalquestionbank_Btnrefresh();
        }
    }
}
