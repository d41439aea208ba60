/*
 * Wires the course tab button to a course page hosted in the main window. On Loaded it adds a
 * hidden WinForms host and a modular.Course control to the main window's business grid. Each time
 * the button is checked, a background check-in may switch the teaching-app endpoint, logs in to
 * teaching app 2.0 (the result is cached for 60 seconds), and queries the appointment service for
 * users whose UserType is not 1. The outcome goes to CheckInFinish, which passes it to the course
 * control on the UI thread. Loaded must run before Checked or any refresh, because it sets
 * mainWindow and course.
 */
using DGBusinessContext;
using DigiBook.modular;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Util.Http;
using NLog;
using DigiBook.Bussiness;
using DigiBook.Utils;

namespace DigiBook.Controls.Business
{
    public class CourseEntry : TabItemButton, IBusinessEntry
    {
        private MainWindowNew mainWindow;
        private modular.Course course;
        /// <summary>
        /// Host for the course page's browser. It starts hidden, is placed in the business grid on
        /// Loaded, and is then handed to the Course control.
        /// </summary>
        private WindowsFormsHost Menu_webbrowser_Course = new WindowsFormsHost
        {
            Name = "Menu_webbrowser_Course",

            Visibility = Visibility.Hidden,
        };

        private Logger logger = LogManager.GetLogger("CourseEntry");
        /// <summary>
        /// Last teaching-app 2.0 check-in result, reused while lastCheckTime_Custom is less than 60
        /// seconds old; both fields are written on the check-in worker thread.
        /// </summary>
        private bool eduCheckinFlag_Custom = false;
        /// <summary>
        /// Starting at MinValue makes the first check-in always query, since now minus MinValue is
        /// far above 60 seconds.
        /// </summary>
        private DateTime lastCheckTime_Custom = DateTime.MinValue;
        private CheckInCallBack checkInCallBack;
        public CourseEntry()
        {
            this.Loaded += CourseEntry_Loaded;
            this.Checked += CourseEntry_Checked;
            this.Unchecked += CourseEntry_Unchecked;

            checkInCallBack = new CheckInCallBack(CheckInFinish);
        }
        /// <summary>
        /// Handler for the course control's refresh button. Resetting the timestamp forces a fresh
        /// login check, and calling the Checked handler with a null sender re-runs the check-in
        /// without changing AppointmentcurCtlTag.
        /// </summary>
        private void Course_Btnrefresh()
        {
            course.Course_Btnrefresh();
            lastCheckTime_Custom = DateTime.MinValue;
            CourseEntry_Checked(null, null);
        }
        private void CourseEntry_Loaded(object sender, RoutedEventArgs e)
        {
            mainWindow = MainWindowNew.Instance;
            //课程标准
            mainWindow.GridBusinessContaner.Children.Add(Menu_webbrowser_Course);
            course = new modular.Course(mainWindow, Menu_webbrowser_Course);
            mainWindow.GridBusinessContaner.Children.Add(course);
            course.Btnrefresh += Course_Btnrefresh;
        }

        private void CourseEntry_Checked(object sender, RoutedEventArgs e)
        {
            // The tag is copied only when the event comes from a CourseEntry that has a Tag;
            // refresh calls pass null and skip it.
            CourseEntry entry = sender as CourseEntry;
            if (entry != null && entry.Tag != null)
            {
                mainWindow.AppointmentcurCtlTag = entry.Tag.ToString();
            }
            // BeginCheckIn returns at once; the page is loaded later through CheckInFinish.
            this.BeginCheckIn(checkInCallBack);
            mainWindow.initTabItems(this);
        }

        private void CourseEntry_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        public bool BeginCheckIn(CheckInCallBack CheckInCompletCallback)
        {
            string errMsg = "";
            bool bNeedAppoint = false;
            bool bAppointServiceRunning = true;

            // All checks run on a new thread so the UI stays responsive; the method returns true
            // before any result is known.
            new Thread(() =>
            {
                try
                {
                    #region 教学应用服务切换

                    if (mainWindow.isEduNeedRefresh)
                    {
                        // The flag is cleared before the switch, so a single request triggers only
                        // one endpoint switch.
                        mainWindow.isEduNeedRefresh = false;
                        course.showWebLoading(true, "正在切换教学应用服务......");
                        EduRequest.RefreshEduEndpoint(out errMsg);
                    }

                    #endregion


                    #region 教学应用2.0校验逻辑
                    // Example: last check at 10:00:00 and now 10:00:45 gives 45 seconds, so the
                    // cached flag is logged and reused with no login call.
                    if (DateTime.Now.Subtract(lastCheckTime_Custom) < new TimeSpan(0, 0, 60))
                    {
                        logger.Info(string.Format("教学应用2.0CheckIn返回缓存结果：{0}", this.eduCheckinFlag_Custom));
                    }
                    else
                    {
                        lastCheckTime_Custom = DateTime.Now;
                        course.showWebLoading(true, "正在检查服务状态,请稍候...");

                        //校验教学应用账号密码
                        if (!DigiBook.Utils.EduRequest.EduLogin_2(DigiContext.CurrentUser.Uuid, out errMsg))
                        {
                            logger.Log(LogLevel.Info, "教学应用2.0登录失败:" + errMsg);
                        }
                        // Only the error text CheckInRestricted yields false; a login that fails
                        // with any other message still leaves the flag true.
                        eduCheckinFlag_Custom = ((errMsg == "CheckInRestricted") ? false : true);
                        logger.Info(string.Format("教学应用2.0CheckIn返回查询结果：{0}", this.eduCheckinFlag_Custom));
                    }

                    #endregion

                    #region 学生老师预约服务校验逻辑
                    if (DigiContext.CurrentUser.UserType != 1)
                    {
                       course.showWebLoading(true, "正在查询预约服务......");
                       // bAppointServiceRunning starts true, so for UserType 1 it stays true and
                       // bNeedAppoint stays false.
                       bNeedAppoint = HttpEngine.UuasApi.GetAppointStatus(ref bAppointServiceRunning, ref errMsg);
                    }
                    #endregion
                    logger.Info(string.Format("预约状态查询结果：{0}",bNeedAppoint));
                    course.IsNeedToRefresh = eduCheckinFlag_Custom ? true : false;
                    // The first argument is the check-in flag only while the appointment service
                    // is running; if the query reports it stopped, the page gets false even after
                    // a successful login.
                    if (CheckInCompletCallback != null) CheckInCompletCallback(bAppointServiceRunning ? (bool)eduCheckinFlag_Custom : false, bNeedAppoint);
                }
                catch (Exception ex)
                {
                    // On any exception the page is still loaded as if check-in passed, with no
                    // appointment needed.
                    CheckInCompletCallback(true, false);
                    this.logger.Error("教学应用CheckIn异常，直接进去页面：\r\n" + ex.ToString());
                }
                finally
                {
                    
                   // Hides whatever loading text the earlier steps showed, whether the check-in
                   // succeeded or failed.
                   course.showWebLoading(false, "");
                }
            }).Start();
            return true;
        }

        public void CheckInFinish(params object[] paramObjs)
        {
            // The callback runs on the worker thread, so the control update is queued onto the
            // main window's dispatcher. The first argument is the check-in result and the second
            // is the appointment-need flag, both boxed bools.
            mainWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                course.Load((bool)paramObjs[0], (bool)paramObjs[1]);
            }));


        }


        /// <summary>
        /// 调用页面的js方法
        /// </summary>
        /// <param name="code"></param>
        public void ExcuteCef(string code)
        {
            if (course.Webbrowser != null)
            {
                // Runs the script against the browser's current address.
                course.Webbrowser.ExecuteJavaScript(code, course.Webbrowser.Address, 0);
            }
        }

        /// <summary>
        /// 立即加载当前网页
        /// </summary>
        public void LoadInstantly()
        {
            // The loading overlay appears only while the control's FirstClicked is set; navigation
            // happens either way.
            if (this.course.FirstClicked)
            {
                this.course.showWebLoading(true, "正在加载......");
            }
            mainWindow.MainWinNavigateTo(this.course.Menu_webbrowser);
        }

        public void Refresh()
        {
            // Calls the control's refresh directly; this method does not itself clear the cached
            // check-in time or re-run the check-in.
            course.Course_Btnrefresh();
        }
    }
}
