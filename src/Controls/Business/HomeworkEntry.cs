/*
 * A tab button that opens the homework module. When loaded, it adds a hidden WinForms host and a
 * Homework view to the main window's business grid. When checked, it runs a check-in on a
 * background thread and hands the two results through CheckInFinish to Homework.Load on the UI
 * thread. eduCheckinFlag_Custom and lastCheckTime_Custom act as a 60-second cache of the check-in
 * result, and resetting the time to DateTime.MinValue forces a fresh query. Loaded must run before
 * Checked, since mainWindow and homework are only set there.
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
    public class HomeworkEntry : TabItemButtonOne,IBusinessEntry
    {
        private MainWindowNew mainWindow;
        private DigiBook.modular.Homework homework;
        bool eduCheckinFlag_Custom = false;
        /// <summary>
        /// MinValue makes the first check-in always query the server.
        /// </summary>
        DateTime lastCheckTime_Custom = DateTime.MinValue;
        WindowsFormsHost Menu_webbrowser_Homework = new WindowsFormsHost
        {
            Name = "Menu_webbrowser_Homework",
            Visibility = System.Windows.Visibility.Hidden,
        };
        private Logger logger = LogManager.GetLogger("HomeworkEntry");
        CheckInCallBack checkInCallBack;

        public HomeworkEntry()
        {
            this.Loaded += new System.Windows.RoutedEventHandler(this.HomeworkEntry_Loaded);
            this.Checked += new System.Windows.RoutedEventHandler(this.HomeworkEntry_Checked);
            this.Unchecked += new System.Windows.RoutedEventHandler(this.HomeworkEntry_Unchecked);
            this.checkInCallBack = new CheckInCallBack(this.CheckInFinish);
        }

        private void Homework_Btnrefresh()
        {
            homework.Homework_Btnrefresh();
            // Clearing the time bypasses the 60-second cache. The null sender makes the checked
            // handler leave AppointmentcurCtlTag unchanged.
            lastCheckTime_Custom = DateTime.MinValue;
            HomeworkEntry_Checked(null, null);
        }
        private void HomeworkEntry_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.mainWindow = MainWindowNew.Instance;
            this.mainWindow.GridBusinessContaner.Children.Add(Menu_webbrowser_Homework);
            this.homework = new DigiBook.modular.Homework(mainWindow, Menu_webbrowser_Homework);
            this.mainWindow.GridBusinessContaner.Children.Add(this.homework);
            homework.Btnrefresh += Homework_Btnrefresh;
        }

        private void HomeworkEntry_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            HomeworkEntry entry = sender as HomeworkEntry;
            if (entry != null && entry.Tag != null)
            {
                this.mainWindow.AppointmentcurCtlTag = entry.Tag.ToString();
            }
            this.Menu_webbrowser_Homework.Visibility = System.Windows.Visibility.Hidden;
            this.BeginCheckIn(this.checkInCallBack);
            mainWindow.initTabItems(this);
        }

        private void HomeworkEntry_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        public bool BeginCheckIn(CheckInCallBack CheckInCompletCallback)
        {
            // CurrentUser must be set, or this throws. Without class approval the user gets a
            // message, the main window rolls back, and no thread starts.
            if (!DigiContext.CurrentUser.IsClassAudited)
            {
              
                    mainWindow.createMsg("加入班级审核未通过，作业(自定义模式)暂不可用。如确定已通过审核，请重新登录");
                    mainWindow.RollBack();
                
                return false;
            }


            new System.Threading.Thread(() => {
                string errMsg = "";
                bool bNeedAppoint = false;
                bool bAppointServiceRunning = true ;
                try
                {
                    #region 判断是否是断点模式切换
                    // This one-shot flag is cleared before switching. The page is then
                    // re-navigated to the rebuilt URL whatever RefreshEduEndpoint reports.
                    if (mainWindow.isEduNeedRefreshHom)
                    {
                        mainWindow.isEduNeedRefreshHom = false;
                        homework.showWebLoading(true, "正在切换教学应用服务......");
                        EduRequest.RefreshEduEndpoint(out errMsg);
                       
                            homework.URL_HomeWork_Custom = DGBusinessContext.BusinessUrl.Edu_2_HomeWork.Trim();
                            homework.Webbrowser.NavigateTo(homework.URL_HomeWork_Custom);
                        

                    } 
                    #endregion

                    #region 沉浸式一体机页面模式checkin检查查询及缓存时间设定
                    // Example: with the last query at 10:00:00 and a check at 10:00:45, 45 s is
                    // under 60, so the cached flag is reused. At 10:01:00 the span equals 60 and a
                    // new query runs. The time is stamped before the request, so a failing request
                    // still starts a new window.
                    if (DateTime.Now.Subtract(this.lastCheckTime_Custom) < new TimeSpan(0, 0, 60))
                        {
                            logger.Info(string.Format("教学应用2.0CheckIn返回缓存结果：{0}", this.eduCheckinFlag_Custom));
                        }
                        else
                        {
                            this.lastCheckTime_Custom = DateTime.Now;
                            homework.showWebLoading(true, "正在检查服务状态,请稍候...");
                            if (!EduRequest.EduLogin_2(DigiContext.CurrentUser.Uuid, out errMsg))
                            {
                                logger.Log(LogLevel.Info, "教学应用2.0登录失败:" + errMsg);
                            }
                            // Only the exact message CheckInRestricted clears the flag. A login
                            // failure with any other message still counts as allowed.
                            this.eduCheckinFlag_Custom = errMsg != "CheckInRestricted";
                            logger.Info(string.Format("教学应用2.0CheckIn返回查询结果：{0}", this.eduCheckinFlag_Custom));
                        } 
                    #endregion
                    // For UserType 1 no appointment query runs, so bNeedAppoint stays false and
                    // bAppointServiceRunning stays true.
                    if (DigiContext.CurrentUser.UserType != 1) //如果是老师
                    {
                        homework.showWebLoading(true, "正在查询预约服务......");
                        bNeedAppoint = Util.Http.HttpEngine.UuasApi.GetAppointStatus(ref bAppointServiceRunning, ref errMsg);
                    }
                    logger.Info(string.Format("预约状态查询结果：{0}", bNeedAppoint));
                    if (this.eduCheckinFlag_Custom)
                        this.homework.IsNeedToRefresh = true;
                    else
                        this.homework.IsNeedToRefresh = false;
                    if (CheckInCompletCallback != null)
                    {
                        // The check-in flag passes through only while the appointment service
                        // runs. Example: flag true but service down gives (false, bNeedAppoint).
                        CheckInCompletCallback(bAppointServiceRunning ? this.eduCheckinFlag_Custom : false,
                                              bNeedAppoint);
                    }
               
                }
                catch (Exception ex)
                {
                    // On any exception the page still opens, with the callback reporting allowed
                    // and no appointment.
                    if (CheckInCompletCallback != null)
                        CheckInCompletCallback(true,
                                                false);
                    logger.Error("教学应用CheckIn异常，直接进去页面：\r\n" + ex.ToString());
                }
                finally
                {
                    homework.showWebLoading(false, "");
                }
            }).Start();
            // True only means the thread started, not that check-in succeeded.
            return true;
        }
        public void CheckInFinish(params object[] paramObjs)
        {
            // The callback runs on the check-in thread, so the Load call is queued to the UI
            // dispatcher. paramObjs must hold at least two values convertible to bool.
            mainWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                homework.Load(Convert.ToBoolean(paramObjs[0]),
                            Convert.ToBoolean(paramObjs[1]));
            }));
        }
        public void ExcuteCef(string code)
        {
            // When Webbrowser is null, the whole call, including the Address read, is skipped.
            homework.Webbrowser?.ExecuteJavaScript(code, homework.Webbrowser.Address, 0);
        }
        public void LoadInstantly()
        {
            if (this.homework.FirstClicked)
            {
                this.homework.showWebLoading(true, "正在加载......");
            }
            this.mainWindow.MainWinNavigateTo(homework.Menu_webbrowser);
            
        }

        public void Refresh()
        {
            // Calls the module's refresh directly and does not itself reset the check-in cache.
            this.homework.Homework_Btnrefresh();
        }
    }
}
