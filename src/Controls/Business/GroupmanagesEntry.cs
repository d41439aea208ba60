/*
 * Drives the group-management tab. On Loaded it places a hidden WinForms host and a
 * modular.Groupmanages control in the main window's business grid. Each check of the button starts
 * a background check-in, and its outcome reaches CheckInFinish, which passes it to the control's
 * Load on the UI thread. The refresh button clears the cached check-in time and re-runs the same
 * path. Loaded must have run before Checked or any refresh, because it sets mainWindow and
 * groupmanages.
 */
using System;
using System.Windows;
using System.Windows.Forms.Integration;
using DigiBook.modular;
using BookReader;
using System.Windows.Forms;
using DigiBook.Entity;
using DGBusinessContext;
using Util.Http;
using NLog;
using DigiBook.Bussiness;
using System.Threading;
using DigiBook.Utils;

namespace DigiBook.Controls.Business
{
    /// <summary>
    /// Group-management tab. It runs the teaching-app 1.0 login check (cached for 60 seconds) and,
    /// for users whose UserType is not 1, the appointment query.
    /// </summary>
    public class GroupmanagesEntry : TabItemButtonOne, IBusinessEntry
    {
        private MainWindowNew mainWindow;
        private modular.Groupmanages groupmanages;
        /// <summary>
        /// Host for the group-management browser. It starts hidden and is handed to the
        /// Groupmanages control on Loaded.
        /// </summary>
        private WindowsFormsHost Menu_webbrowser_GroupManage = new WindowsFormsHost
        {
            Name = "Menu_webbrowser_GroupManage",

            Visibility = Visibility.Hidden,
        };
        /// <summary>
        /// Cached teaching-app 1.0 result; it is written on the check-in worker thread together
        /// with lastCheckTime_Classic.
        /// </summary>
        private bool eduCheckinFlag_Classic = false;
        /// <summary>
        /// MinValue guarantees the first check-in queries, because the elapsed time is far above 60
        /// seconds.
        /// </summary>
        private DateTime lastCheckTime_Classic = DateTime.MinValue;
        private Logger logger = LogManager.GetLogger("GroupmanagesEntry");
        private CheckInCallBack checkInCallBack;

        public GroupmanagesEntry()
        {
            this.Loaded += GroupmanagesEntry_Loaded;
            this.Checked += GroupmanagesEntry_Checked;
            this.Unchecked += GroupmanagesEntry_Unchecked;
            checkInCallBack = new CheckInCallBack(CheckInFinish);
        }
        /// <summary>
        /// Resetting the timestamp before re-running the Checked path forces a new login check; the
        /// null sender leaves AppointmentcurCtlTag unchanged.
        /// </summary>
        private void GroupmanagesEntry_Btnrefresh()
        {
            groupmanages.Groupmanages_Btnrefresh();
            lastCheckTime_Classic = DateTime.MinValue;
            GroupmanagesEntry_Checked(null, null);
        }
        private void GroupmanagesEntry_Loaded(object sender, RoutedEventArgs e)
        {
            mainWindow = MainWindowNew.Instance;

            //群组管理
            mainWindow.GridBusinessContaner.Children.Add(Menu_webbrowser_GroupManage);
            groupmanages = new modular.Groupmanages(mainWindow, Menu_webbrowser_GroupManage);
            mainWindow.GridBusinessContaner.Children.Add(groupmanages);
            groupmanages.Btnrefresh += GroupmanagesEntry_Btnrefresh;
        }

        private void GroupmanagesEntry_Checked(object sender, RoutedEventArgs e)
        {
            // The tag is copied only for a real event from this type with a Tag set.
            GroupmanagesEntry entry = sender as GroupmanagesEntry;
            if (entry != null && entry.Tag != null)
            {
                mainWindow.AppointmentcurCtlTag = entry.Tag.ToString();
            }
            // Returns immediately; the page loads later through CheckInFinish.
            this.BeginCheckIn(checkInCallBack);
            mainWindow.initTabItems(this);
        }

        private void GroupmanagesEntry_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        public bool BeginCheckIn(CheckInCallBack CheckInCompletCallback)
        {
            string errMsg = "";
            bool bNeedAppoint = false;
            bool bAppointServiceRunning = true;

            // Work runs on a new thread, and the method returns true before any result exists.
            new Thread(() =>
            {
                try
                {

                    #region 教学应用1.0校验逻辑

                    // Example: a check 30 seconds ago is under 60 seconds, so the stored flag is
                    // logged and reused with no login call.
                    if (DateTime.Now.Subtract(lastCheckTime_Classic) < new TimeSpan(0, 0, 60))
                    {

                        logger.Info(string.Format("教学应用1.0CheckIn返回缓存结果：{0}", this.eduCheckinFlag_Classic));
                    }
                    else
                    {
                        lastCheckTime_Classic = DateTime.Now;
                        groupmanages.showWebLoading(true, "正在检查服务状态,请稍候...");

                        //校验教学应用账号密码
                        if (!DigiBook.Utils.EduRequest.EduLogin(DigiContext.CurrentUser.Uuid, out errMsg))
                        {
                            logger.Log(LogLevel.Info, "教学应用1.0登录失败:" + errMsg);
                        }
                        // Only the error text CheckInRestricted gives false; a login that fails
                        // for another reason still leaves the flag true.
                        eduCheckinFlag_Classic =((errMsg=="CheckInRestricted")?false:true);
                        logger.Info(string.Format("教学应用1.0CheckIn返回查询结果：{0}", this.eduCheckinFlag_Classic));
                    }

                    #endregion

                    #region 学生老师预约服务校验逻辑
                    if (DigiContext.CurrentUser.UserType != 1)
                    {
                       groupmanages.showWebLoading(true, "正在查询预约服务......");
                       // bAppointServiceRunning starts true, so a UserType of 1 keeps it true with
                       // bNeedAppoint false.
                       bNeedAppoint = HttpEngine.UuasApi.GetAppointStatus(ref bAppointServiceRunning, ref errMsg);
                    }
                    #endregion
                    groupmanages.IsNeedToRefresh = eduCheckinFlag_Classic ? true : false;
                    // When the appointment service is reported stopped, the first argument is
                    // false regardless of the login result.
                    if (CheckInCompletCallback != null) CheckInCompletCallback(bAppointServiceRunning ? (bool)eduCheckinFlag_Classic : false, bNeedAppoint);
                }
                catch (Exception ex)
                {
                    // Exceptions fall back to loading the page as if check-in passed, with no
                    // appointment needed.
                    CheckInCompletCallback(true, false);
                    this.logger.Error("教学应用CheckIn异常，直接进去页面：\r\n" + ex.ToString());
                }
                finally
                {
                    // The loading overlay is hidden in every outcome.
                    groupmanages.showWebLoading(false, "");
                }
            }).Start();
            return true;
        }

        public void CheckInFinish(params object[] paramObjs)
        {
            // The callback runs on the worker thread, so Load is queued on the dispatcher; the
            // arguments are the check-in flag and the appointment-need flag as boxed bools.
            mainWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                groupmanages.Load((bool)paramObjs[0], (bool)paramObjs[1]);
            }));
        }

        /// <summary>
        /// 调用页面的js方法
        /// </summary>
        /// <param name="code"></param>
        public void ExcuteCef(string code)
        {
            if ( groupmanages.Webbrowser != null)
            {
                // Runs the script against the browser's current address, skipping it when no
                // browser exists yet.
                groupmanages.Webbrowser.ExecuteJavaScript(code, groupmanages.Webbrowser.Address, 0);
            }
        }

        /// <summary>
        /// 立即加载当前网页
        /// </summary>
        public void LoadInstantly()
        {
            // The overlay appears only while FirstClicked is set; navigation to the host happens
            // regardless.
            if (this.groupmanages.FirstClicked)
            {
                this.groupmanages.showWebLoading(true, "正在加载......");
            }
            mainWindow.MainWinNavigateTo(this.groupmanages.Menu_webbrowser);
        }

        public void Refresh()
        {
            // Calls the control's refresh directly, without resetting the cached check-in time
            // here.
            groupmanages.Groupmanages_Btnrefresh();
        }
    }
}
