/*
 * A tab button that hosts a subject-training web page inside the main window. On Loaded it adds a
 * collapsed WindowsFormsHost and a Teachertraining control to the main window's business grid,
 * giving the control a URL that carries the serialized agent. Checking the tab runs a check-in
 * that reports back at once, which queues Teachertraining.Load on the UI thread. Unchecking it
 * sends userAction('0') to the page. Loaded must run before any other handler, because mainWindow
 * and teachertraining stay null until then.
 */
using NLog;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DigiBook.modular;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Windows.Forms.Integration;
using Util;
namespace DigiBook.Controls.Business
{
    class GeneralTrainingEntry : TabItemButton, IBusinessEntry
    {
        #region --依赖属性--

        public static readonly DependencyProperty NormalImagePathProperty =
            DependencyProperty.Register("NormalImagePath", typeof(string), typeof(GeneralTrainingEntry),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty HoverImagePathProperty =
            DependencyProperty.Register("HoverImagePath", typeof(string), typeof(GeneralTrainingEntry),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// This field is registered under the name "CheckedImagePath", so XAML and bindings use
        /// that name rather than the field's name.
        /// </summary>
        public static readonly DependencyProperty CheckedImagePathPathProperty =
           DependencyProperty.Register("CheckedImagePath", typeof(string), typeof(GeneralTrainingEntry),
           new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));

        public string NormalImagePath
        {
            get { return (string)GetValue(NormalImagePathProperty); }
            set { SetValue(NormalImagePathProperty, value); }
        }

        public string HoverImagePath
        {
            get { return (string)GetValue(HoverImagePathProperty); }
            set { SetValue(HoverImagePathProperty, value); }
        }

        public string CheckedImagePath
        {
            get { return (string)GetValue(CheckedImagePathPathProperty); }
            set { SetValue(CheckedImagePathPathProperty, value); }
        }

        #endregion
        /// <summary>
        /// This host is handed to Teachertraining and is what LoadInstantly navigates to. It starts
        /// collapsed, so it stays hidden until navigation shows it.
        /// </summary>
        private WindowsFormsHost Menu_webbrowser_Teachertraining = new WindowsFormsHost() { Name = "Menu_webbrowser_GeneralTrainingEntry", Visibility = Visibility.Collapsed };
        private static NLog.Logger logger = LogManager.GetLogger("TeachertrainingEntry");
        MainWindowNew mainWindow;
        Teachertraining teachertraining;
        CheckInCallBack checkInCallBack;
        public GeneralTrainingEntry()
        {
            Loaded += GeneralTrainingEntry_Loaded;
            Checked += new RoutedEventHandler(GeneralTrainingEntry_Checked);
            Unchecked += new RoutedEventHandler(GeneralTrainingEntry_Unchecked);
            this.checkInCallBack = new CheckInCallBack(this.CheckInFinish);
        }

        /// <summary>
        /// Runs when Teachertraining raises Btnrefresh. It clears mainWindow.Code and repeats the
        /// check-in and tab setup.
        /// </summary>
        private void GeneralTrainingEntry_Btnrefresh()
        {
            teachertraining.Teachertraining_Btnrefresh();
            mainWindow.Code = String.Empty;
            // With a null sender the cast below yields null, so curCtlTag keeps its current value.
            this.GeneralTrainingEntry_Checked(null, null);

        }
        void GeneralTrainingEntry_Loaded(object sender, RoutedEventArgs e)
        {
            mainWindow = MainWindowNew.Instance;
            mainWindow.GridBusinessContaner.Children.Add(Menu_webbrowser_Teachertraining);//解决嵌入一个webbrowser浏览控件后不能显示的问题
            // The agent is serialized to JSON, turned into bytes with Encoding.Default and
            // base64-encoded. The result becomes the Analyse-Agent query parameter.
            var byteList = Encoding.Default.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(SystemHelper.Agent));
            String bookUrl = DGBusinessContext.BusinessUrl.SubjectTraining + "?" + "Analyse-Agent=" + Convert.ToBase64String(byteList);
            // "SubjecTrainning" is the same key that Unchecked uses to look up the browser in
            // dicCefBrowser.
            teachertraining = new Teachertraining(mainWindow, Menu_webbrowser_Teachertraining, "SubjecTrainning", bookUrl);
            mainWindow.GridBusinessContaner.Children.Add(teachertraining);
            teachertraining.Btnrefresh += GeneralTrainingEntry_Btnrefresh;



        }

        private void GeneralTrainingEntry_Checked(object sender, RoutedEventArgs e)
        {
            GeneralTrainingEntry entry = sender as GeneralTrainingEntry;
            if (entry != null && entry.Tag != null)
            {
                mainWindow.curCtlTag = entry.Tag.ToString();
            }
            BeginCheckIn(this.checkInCallBack);
            mainWindow.initTabItems(this);
        }
        private void GeneralTrainingEntry_Unchecked(object sender, RoutedEventArgs e)
        {
            //通知H5切换
            mainWindow.dicCefBrowser["SubjecTrainning"].ExecuteJavaScript(@"userAction('0')", mainWindow.dicCefBrowser["SubjecTrainning"].Browser.GetFocusedFrame().Url, 0);
            logger.Info("通知H5切换");
        }


        /// <summary>
        /// No real check-in happens here. The callback runs synchronously with (true, false) and
        /// the method always returns true.
        /// </summary>
        public bool BeginCheckIn(CheckInCallBack CheckInCompletCallback)
        {
            CheckInCompletCallback(true, false);
            return true;
        }
        public void CheckInFinish(params object[] paramObjs)
        {
            // BeginInvoke queues the load instead of running it inline. paramObjs must hold two
            // bools at indexes 0 and 1, or the index or cast throws inside the queued action.
            mainWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                teachertraining.Load((bool)paramObjs[0], (bool)paramObjs[1]);

            }));
        }

        public void ExcuteCef(string code)
        {
        }

        public void LoadInstantly()
        {
            // The loading indicator appears only while FirstClicked is true. Navigation happens
            // either way.
            if (teachertraining.FirstClicked)
            {
                teachertraining.showWebLoading(true, "正在加载......");

            }
            mainWindow.MainWinNavigateTo(Menu_webbrowser_Teachertraining);

        }

        /// <summary>
        /// Unlike the Btnrefresh handler, this only reloads the page. It neither clears
        /// mainWindow.Code nor repeats the check-in.
        /// </summary>
        public void Refresh()
        {
            teachertraining.Teachertraining_Btnrefresh();
        }
    }
}
