/*
 * Opens the teacher-training page as a tab, signing in with a login code kept on the main window.
 * On Loaded it places a hidden WinForms host and a modular.Teachertraining control in the business
 * grid. Checking the tab starts a worker thread that fetches a code only when the main window
 * holds none, builds the page URL from it, and reports through CheckInFinish, which calls the
 * control's Load on the UI thread. The refresh handler clears mainWindow.Code, so the next
 * check-in fetches a new code.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using DGBusinessContext;
using DigiBook.Bussiness;
using DigiBook.modular;
using BookReader;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using Image = System.Windows.Controls.Image;
using DigiBook.Entity;
using Util.Http;
using NLog;

namespace DigiBook.Controls.Business
{
    public class TeachertrainingEntry : TabItemButton, IBusinessEntry
    {
        private MainWindowNew mainWindow;
        private modular.Teachertraining teachertraining;
        private WindowsFormsHost Menu_webbrowser_Teachertraining = new WindowsFormsHost
        {
            Name = "Menu_webbrowser_Teachertraining",

            Visibility = Visibility.Hidden,
        };

        private Logger logger = LogManager.GetLogger("TeachertrainingEntry");
        private CheckInCallBack checkInCallBack;

        public TeachertrainingEntry()
        {
            this.Loaded += TeachertrainingEntry_Loaded;
            this.Checked += TeachertrainingEntry_Checked;
            this.Unchecked += TeachertrainingEntry_Unchecked;
            checkInCallBack = new CheckInCallBack(CheckInFinish);
        }

        private void TeachertrainingEntry_Btnrefresh()
        {
            teachertraining.Teachertraining_Btnrefresh();
            // This must happen before the Checked call below; otherwise the re-run check-in would
            // reuse the old code.
            this.mainWindow.Code = string.Empty;
            TeachertrainingEntry_Checked(null, null);
        }

        private void TeachertrainingEntry_Loaded(object sender, RoutedEventArgs e)
        {
            mainWindow = MainWindowNew.Instance;

            mainWindow.GridBusinessContaner.Children.Add(Menu_webbrowser_Teachertraining);
            teachertraining = new modular.Teachertraining(mainWindow, Menu_webbrowser_Teachertraining);
            mainWindow.GridBusinessContaner.Children.Add(teachertraining);
            teachertraining.Btnrefresh += TeachertrainingEntry_Btnrefresh;
        }

        private void TeachertrainingEntry_Checked(object sender, RoutedEventArgs e)
        {
            TeachertrainingEntry entry = sender as TeachertrainingEntry;
            if (entry != null && entry.Tag != null)
            {
                mainWindow.curCtlTag = entry.Tag.ToString();
            }

            this.BeginCheckIn(checkInCallBack);
            mainWindow.initTabItems(this);
        }

        private void TeachertrainingEntry_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        public bool BeginCheckIn(CheckInCallBack CheckInCompletCallback)
        {
            new Thread(() =>
                {
                    try
                    {
                        // An empty code means none has been obtained yet or refresh discarded it;
                        // only then is the auth service queried.
                        if (string.IsNullOrEmpty(this.mainWindow.Code))
                        {
                            string qsloginToken = string.Empty;
                            string errMsg = string.Empty;
                            if (HttpEngine.AuthApi.QueryQSLoginCode(DigiContext.CurrentUser.Uuid, ref qsloginToken, ref errMsg))
                            {
                                // Stored on the main window so later check-ins reuse it. Example:
                                // a returned token T gives the URL BusinessUrl.Teachertraining +
                                // "?code=T".
                                this.mainWindow.Code = qsloginToken;
                                teachertraining.URL_menu_Teachertraining = BusinessUrl.Teachertraining + "?code=" + qsloginToken;
                                // Only this branch navigates the browser; with a stored code the
                                // URL is rebuilt but not navigated here.
                                teachertraining.Webbrowser.NavigateTo(teachertraining.URL_menu_Teachertraining);
                                if (CheckInCompletCallback != null) CheckInCompletCallback(true, false);
                            }
                            else
                            {
                                // A failed request reports (false, false) to CheckInFinish and
                                // logs the service's error text.
                                CheckInCompletCallback(false, false);
                                this.logger.Error("获取强师code异常" + errMsg);
                            }
                        }
                        else
                        {
                            teachertraining.URL_menu_Teachertraining = BusinessUrl.Teachertraining + "?code=" + this.mainWindow.Code;
                            if (CheckInCompletCallback != null) CheckInCompletCallback(true, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are reported the same way as a failed code request.
                        CheckInCompletCallback(false, false);
                        this.logger.Error("获取强师code异常：\r\n" + ex.ToString());
                    }
                    finally
                    {
                        // Hides the loading overlay in every outcome.
                        teachertraining.showWebLoading(false, "");
                    }
                }).Start();

            return true;
        }

        public void CheckInFinish(params object[] paramObjs)
        {
            // The callback runs on the worker thread, so Load is queued on the dispatcher; the
            // arguments are the success flag and a fixed false.
            mainWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.teachertraining.Load((bool)paramObjs[0], (bool)paramObjs[1]);
            }));
        }

        /// <summary>
        /// Script calls are not forwarded for this tab.
        /// </summary>
        public void ExcuteCef(string code)
        {

        }

        /// <summary>
        /// 立即加载当前网页
        /// </summary>
        public void LoadInstantly()
        {
            // The overlay appears only while FirstClicked is set; navigation to the host happens
            // either way.
            if (this.teachertraining.FirstClicked)
            {
                this.teachertraining.showWebLoading(true, "正在加载......");
            }

            mainWindow.MainWinNavigateTo(Menu_webbrowser_Teachertraining);
        }

        public void Refresh()
        {
            teachertraining.Teachertraining_Btnrefresh();
        }
    }
}
