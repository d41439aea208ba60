/*
 * Builds the main window and links its parts. The constructor connects the appointment browser to
 * its host. It loads the unread-message counts into unreadTypes, which controls the unread mark,
 * and shows the tutorial after a new login. It registers notifier listeners that are removed again
 * when the window closes. Tab entries report clicks through initTabItems, which records the
 * current and previous entry so RollBack can restore the previous one. The business area shows one
 * element at a time through MainWinNavigateTo. Notifier callbacks queue their work on the
 * dispatcher before they touch the UI.
 */
using DigiBook.Bussiness;
using DigiBook.Controls;
using DigiBook.Dialog;
using DigiBook.Entity;
using DigiBook.LANTEVAN.Utils;
using DigiBook.modular;
using DigiBook.Utils;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Xilium.CefGlue.WindowsForms;

namespace DigiBook
{
    /// <summary>
    /// The main window: the column of tab entries, the business area their modules fill, the
    /// appointment browser and the menu.
    /// </summary>
    public partial class MainWindowNew : Window
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("DigiBook.MainWindowNew");

        /// <summary>
        /// Each constructor sets this to the window it builds, so it refers to the most recently
        /// created main window.
        /// </summary>
        public static MainWindowNew Instance { get; private set; }

        public string AppointmentcurCtlTag = string.Empty;
        public string curCtlTag = string.Empty;
        public string Code = string.Empty;
        /// <summary>
        /// The first check-in of a session switches to the current edu endpoints.
        /// </summary>
        public bool isEduNeedRefresh = true;
        public bool isEduNeedRefreshHom = true;
        public DateTime lastCheckTime_Custom = DateTime.MinValue;
        public DateTime lastCheckTime_Classic = DateTime.MinValue;
        public Dictionary<string, CefWebBrowser> dicCefBrowser = new Dictionary<string, CefWebBrowser>();
        /// <summary>
        /// This starts as a placeholder that belongs to no visual tree, so the first
        /// MainWinNavigateTo call has nothing visible to hide.
        /// </summary>
        public FrameworkElement curElement = new FrameworkElement();
        public Appointment appointment = new Appointment();
        /// <summary>
        /// curEntry and previousEntry are written only by initTabItems and RollBack.
        /// </summary>
        private ToggleButton curEntry;
        private ToggleButton previousEntry;
        private readonly FeedbackUploader feedbackUploader;
        /// <summary>
        /// The message types with unread messages, under the keys MessageCommunication.SetNews takes.
        /// </summary>
        private readonly Dictionary<string, bool> unreadTypes = new Dictionary<string, bool>();

        public MainWindowNew()
        {
            Instance = this;
            InitializeComponent();
            Application.Current.MainWindow = this;
            feedbackUploader = new FeedbackUploader(createMsg);
            // The appointment object needs its host first, and the host's Child must be the
            // browser, before Load runs.
            appointment.WindowsFormsHost = Menu_webbrowser_Appointment;
            Menu_webbrowser_Appointment.Child = appointment.Webbrowser;
            appointment.Load(this);
            // This must run before the unread fetch below, so that request carries the current
            // token and its exceptions reach the logger.
            MsgReq.InitHeaders(ex => logger.Error(ex));
            // An empty attribution counts every type. A failed or empty reply makes Send return
            // null, and ?.Data turns that into null, which leaves unreadTypes empty.
            var unread = MsgReq.FetchNoticeUnreadCount("")?.Data;
            if (unread != null)
            {
                // Each count above zero adds its key. For example, NoticeCount 3, EduCount 0 and
                // ComCount 1 give the keys "00" and "02", and the mark below becomes visible.
                if (unread.NoticeCount > 0) unreadTypes["00"] = true;
                if (unread.EduCount > 0) unreadTypes["01"] = true;
                if (unread.ComCount > 0) unreadTypes["02"] = true;
            }
            unreadMark.Visibility = unreadTypes.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            if (DigiContext.CurrentUser.IsNewLogin)
            {
                tutorialShowcase.ImgFolder = System.IO.Path.Combine(GlobalData.GetCurrentPath(), "Tutorial");
                tutorialShowcase.show();
            }
            // The pairs are kept in one dictionary so the Closed handler unregisters exactly the
            // same keys and delegates that were registered here.
            var listeners = new Dictionary<string, DigiNotifyDelegate>
            {
                { DigiNotifyTags.ReLogin, OnReLogin },
                { DigiNotifyTags.Restricted, OnRestricted },
                { DigiNotifyTags.UploadFeedbackLogsStart, feedbackUploader.OnUploadLogs },
                { DigiNotifyTags.ExportBookDialogShow, OnExportBook },
                { DigiNotifyTags.ImportBookDialogShow, OnImportBook },
            };
            foreach (var listener in listeners)
            {
                DigiNotifier.Register(listener.Key, listener.Value);
            }
            // When the window closes, each pair registered above is removed from DigiNotifier.
            Closed += (s, e) =>
            {
                foreach (var listener in listeners)
                {
                    DigiNotifier.UnRegister(listener.Key, listener.Value);
                }
            };
        }

        /// <summary>
        /// Hides the element shown so far and shows this one.
        /// </summary>
        public void MainWinNavigateTo(FrameworkElement element)
        {
            // If element is already curElement, it is hidden and then shown again, so it stays
            // visible.
            curElement.Visibility = Visibility.Collapsed;
            element.Visibility = Visibility.Visible;
            curElement = element;
        }

        /// <summary>
        /// Unchecks every other entry and remembers which one was checked before.
        /// </summary>
        public void initTabItems(ToggleButton entry)
        {
            // Only ToggleButton children of tabColumn are unchecked. Other children are left as
            // they are.
            foreach (var item in tabColumn.Children.OfType<ToggleButton>().Where(t => t != entry))
            {
                item.IsChecked = false;
            }
            // Clicking the current entry again keeps previousEntry. For example, clicking A, then
            // B, then B leaves previousEntry as A and curEntry as B.
            if (curEntry != entry)
            {
                previousEntry = curEntry;
                curEntry = entry;
            }
        }

        /// <summary>
        /// Checks again the entry that was checked before the current one, once the current
        /// click has been handled.
        /// </summary>
        public void RollBack()
        {
            // The work is queued on the dispatcher, so it runs after the handler that called
            // RollBack has returned.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (previousEntry != null)
                {
                    // This branch changes neither curEntry nor previousEntry; only the check state
                    // is set.
                    previousEntry.IsChecked = true;
                }
                else if (curEntry != null)
                {
                    // With no earlier entry, the current one is unchecked and forgotten. The next
                    // initTabItems call then records null as the previous entry.
                    curEntry.IsChecked = false;
                    curEntry = null;
                }
            }));
        }

        /// <summary>
        /// True when both addresses have the same host.
        /// </summary>
        public bool HostCompare(string url1, string url2)
        {
            Uri uri1, uri2;
            return Uri.TryCreate(url1, UriKind.Absolute, out uri1) && Uri.TryCreate(url2, UriKind.Absolute, out uri2)
                && string.Equals(uri1.Host, uri2.Host, StringComparison.OrdinalIgnoreCase);
        }

        public void createMsg(string msg)
        {
            // The toast spans two rows and two columns of rootGrid.
            Toast.Show(rootGrid, new Dictionary<DependencyProperty, object>
            {
                { Grid.RowSpanProperty, 2 },
                { Grid.ColumnSpanProperty, 2 }
            }, msg);
        }

        /// <summary>
        /// Opens the address in the appointment browser and shows it.
        /// </summary>
        public void JumpMessage(string url)
        {
            appointment.URL = url;
            appointment.Webbrowser.NavigateTo(url);
            MainWinNavigateTo(Menu_webbrowser_Appointment);
        }

        private void OnReLogin(DigiNotifyArgs args)
        {
            // The work is queued on the dispatcher, so the sign-out and the window switch run on
            // the UI thread.
            Dispatcher.BeginInvoke(new Action(Logout));
        }

        private void OnRestricted(DigiNotifyArgs args)
        {
            createMsg("当前账号已被限制使用该服务");
        }

        /// <summary>
        /// Signs the user out and goes back to the login window.
        /// </summary>
        private void Logout()
        {
            SdkHandler.logout();
            // The SDK and the book entry are signed out before the user objects are cleared.
            digiBookEntry.LogOut();
            DigiContext.CurrentUser = null;
            // Clearing DigiContext.CurrentUser on the line above also makes RestManager.CallRest
            // send later requests without the user's token.
            GlobalData.CurrentUser = RestManager.User = null;
            // The login window is shown before this window closes.
            new LoginWindow().Show();
            Close();
        }

        private void Logout_Click(object sender, RoutedEventArgs e)
        {
            Logout();
        }

        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            mainMenu.PlacementTarget = menuButton;
            mainMenu.IsOpen = true;
        }

        private void OnExportBook(DigiNotifyArgs args)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The export dialog comes from customDlgHandler and must be initialised before it
                // is shown.
                var exportBook = customDlgHandler.GetExportBook();
                exportBook.Init();
                exportBook.Show();
            }));
        }

        private void OnImportBook(DigiNotifyArgs args)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var dialog = new OpenFileDialog { Filter = "教材文件|*.gepbook", Multiselect = true };
                // ShowDialog returns a nullable bool. Cancel or close gives false, and then
                // nothing is imported.
                if (dialog.ShowDialog(this) != true)
                {
                    return;
                }
                var bookIEMng = new BookIEMng();
                // When the import finishes, its status text is shown as a toast and the book entry
                // reloads its list.
                bookIEMng.BookIECompleted += sender =>
                {
                    createMsg(bookIEMng.IEStatusText);
                    digiBookEntry.Refresh();
                };
                bookIEMng.ImportAsync(dialog.FileNames);
            }));
        }

        private void personalCenter_Click(object sender, RoutedEventArgs e)
        {
            MainWinNavigateTo(myClasses);
        }

        private void Message_Click(object sender, RoutedEventArgs e)
        {
            // The read callback comes from a worker task.
            MessageCommunication.Show(unreadTypes, this, (attr, isAllRead) => Dispatcher.BeginInvoke(new Action(() =>
                {
                    unreadTypes.Remove(attr);
                    unreadMark.Visibility = isAllRead ? Visibility.Collapsed : Visibility.Visible;
                })),
                isUnread => unreadMark.Visibility = isUnread ? Visibility.Visible : Visibility.Collapsed);
        }

        private void ExportBook_Click(object sender, RoutedEventArgs e)
        {
            // The menu raises the same notification that other senders use, so the export runs
            // through OnExportBook.
            DigiNotifier.Notify(DigiNotifyTags.ExportBookDialogShow, null);
        }

        private void ImportBook_Click(object sender, RoutedEventArgs e)
        {
            DigiNotifier.Notify(DigiNotifyTags.ImportBookDialogShow, null);
        }

        private void FeedBack_Click(object sender, RoutedEventArgs e)
        {
            FeedBackWindow.Open(this);
        }

        private void UpdateNotes_Click(object sender, RoutedEventArgs e)
        {
            updateNotes.Show();
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            AboutWindow.Open(this);
        }
    }
}
