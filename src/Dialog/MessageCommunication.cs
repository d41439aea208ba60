/*
 * Shows a single message-centre window with three tabs: to-do items, user interactions (split into
 * received and sent) and system notices. Each tab loads pages of messages from MsgReq into an
 * ItemsControl and adds more pages when the list is scrolled to the bottom. Three MenuEntity
 * objects hold each tab's red-dot (IsNews) and read (IsRead) flags. The read flags come from the
 * server's unread counts and are refreshed after every read or delete request. Callers create and
 * show the window through the static Show, get notified when a tab's red dot is cleared, and learn
 * on close whether anything is still unread. One Page counter is shared by all the lists, and
 * every reload resets it to StartPage.
 */
using DigiBook.Controls;
using DigiBook.Entity;
using DigiBook.Entity.Msg;
using DigiBook.Utils;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace DigiBook.Dialog
{
    /// <summary>
    /// MessageCommunication.xaml 的交互逻辑
    /// </summary>
    public partial class MessageCommunication : Window
    {
        /// <summary>
        /// Holds the one open dialog, or null when none is open; it is set by Show and cleared in
        /// Window_Closed.
        /// </summary>
        public static MessageCommunication Instance { get; private set; }

        static NLog.Logger logger = LogManager.GetLogger("DigiBook.Dialog.MessageCommunication");


        /// <summary>
        /// Signature of the per-list "load next page" action stored on each ItemsControl through
        /// DataLoadProperty.
        /// </summary>
        private delegate void DataLoadEvent();
        /// <summary>
        /// Attached value registered once in Init and shared by all instances; OnItemsMouseWheel
        /// reads it from whichever list was scrolled.
        /// </summary>
        static DependencyProperty DataLoadProperty;

        //待办菜单
        MenuEntity TeachMenu;
        //互动菜单
        MenuEntity InteractMenu;
        //系统通知菜单
        MenuEntity NotifyMenu;
        /// <summary>
        /// 问题图标
        /// </summary>
        BitmapImage QuestionIcon = new BitmapImage(new Uri("/Resources/icon_close_normal_s1.png", UriKind.Relative));
        /// <summary>
        /// 待办图标
        /// </summary>
        Dictionary<TeachActiveType, BitmapImage> TeachActiveIcons = new Dictionary<TeachActiveType, BitmapImage>()
        {
            { TeachActiveType.Question,new BitmapImage(new Uri("/Resources/Message/question.png",UriKind.Relative))},
            { TeachActiveType.Interact,new BitmapImage(new Uri("/Resources/Message/interact.png",UriKind.Relative))},
        };


        #region Event
        /// <summary>
        /// 关闭回调
        /// </summary>
        /// <param name="isUnread"></param>
        public delegate void CloseCallback(bool isUnread);
        /// <summary>
        /// Raised from Window_Closed with true when any of the three menus is still unread.
        /// </summary>
        public event CloseCallback OnCloseCallback;

        /// <summary>
        /// 菜单已读回调
        /// </summary>
        /// <param name="attr"></param>
        public delegate void MenuReadCallback(string attr, bool isAllRead);
        /// <summary>
        /// Receives the tab's two-digit Attribute ("00", "01" or "02") and whether all three menus
        /// now count as read.
        /// </summary>
        public event MenuReadCallback OnMenuReadCallback;
        #endregion
        //每页条数
        readonly int PAGESIZE = 20;
        //起始页
        readonly int StartPage = 1;
        /// <summary>
        /// Next page to request. The to-do, notice and comment lists all use this same counter, and
        /// any reload sets it back to StartPage.
        /// </summary>
        int Page = 1;
        /// <summary>
        /// True while a dialog created by Show is still open.
        /// </summary>
        public static bool IsShow()
        {
            return Instance != null;
        }


        /// <summary>
        /// Type is either "0", which touches all three tabs, or one tab's two-digit Attribute ("00"
        /// notices, "01" to-do, "02" interactions). A tab that is not selected only shows or hides
        /// its red dot. A selected tab is reloaded from the first page instead, so new messages
        /// appear at once.
        /// </summary>
        public void SetNews(string Type, bool isNew)
        {
            try
            {
                // Null or empty types are ignored, so callers may pass unread-type keys straight
                // through.
                if (string.IsNullOrEmpty(Type))
                {
                    return;
                }
                //1.局部更新，小红点
                switch (Type)
                {
                    case "0":
                        if (Notify.IsChecked == false)
                        {
                            NotifyMenu.IsNews = isNew;
                            NotifyMenu.OnPropertyChanged("IsNews");
                        }
                        else
                        {
                            LoadSystemNotify();
                        }
                        if (Teach.IsChecked == false)
                        {
                            TeachMenu.IsNews = isNew;
                            TeachMenu.OnPropertyChanged("IsNews");
                        }
                        else
                        {
                            LoadTeachActive();
                        }

                        if (Interact.IsChecked == false)
                        {
                            InteractMenu.IsNews = isNew;
                            InteractMenu.OnPropertyChanged("IsNews");
                        }
                        else
                        {
                            // Reloading interactions always switches to the received list before
                            // loading it.
                            ReceiveToggle.IsChecked = true;
                            LoadComment(CommentType.Receive);
                        }
                        break;
                    case "00":
                        if (Notify.IsChecked == false)
                        {
                            NotifyMenu.IsNews = isNew;
                            NotifyMenu.OnPropertyChanged("IsNews");
                        }
                        else
                        {
                            LoadSystemNotify();
                        }
                        break;
                    case "01":
                        if (Teach.IsChecked == false)
                        {
                            TeachMenu.IsNews = isNew;
                            TeachMenu.OnPropertyChanged("IsNews");
                        }
                        else
                        {
                            LoadTeachActive();
                        }
                        break;
                    case "02":
                        if (Interact.IsChecked == false)
                        {
                            InteractMenu.IsNews = isNew;
                            InteractMenu.OnPropertyChanged("IsNews");
                        }
                        else
                        {
                            ReceiveToggle.IsChecked = true;
                            LoadComment(CommentType.Receive);
                        }
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                // Failures are only logged, because this is called from queued dispatcher work and
                // from outside callers.
                logger.Error(ex);
            }

        }


        /// <summary>
        /// Private so that instances are made only through Show, which enforces the single-instance
        /// rule.
        /// </summary>
        private MessageCommunication(Dictionary<string, bool> unreadTypes)
        {
            InitializeComponent();

            Init();
            // The first to-do page loads right away. It does not use the menu entities, which do
            // not exist yet at this point.
            LoadTeachActive();
            #region 小红点Init
            if (unreadTypes != null)
            {
                // Queued after Init's action, which creates the menus.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Each key/value pair is passed to SetNews, e.g. {"01": true} shows the to-do
                    // red dot, or reloads the to-do list if that tab is already selected.
                    foreach (var t in unreadTypes)
                    {
                        SetNews(t.Key, t.Value);
                    }
                }));
            }
            #endregion
        }

        /// <summary>
        /// Only one dialog exists at a time. The unread types, Owner and the callbacks are applied
        /// only when a new instance is created. A later call just shows the existing one.
        /// </summary>
        public static void Show(Dictionary<string, bool> unreadTypes, Window Owner, MenuReadCallback menuReadCallback = null, CloseCallback closeCallback = null)
        {
            if (Instance == null)
            {
                // Owner is applied only to a newly created window.
                Instance = new MessageCommunication(unreadTypes) { Owner = Owner };
                Instance.OnMenuReadCallback += menuReadCallback;
                Instance.OnCloseCallback += closeCallback;
            }
            Instance.Show();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Reports the server-derived read flags rather than the red dots, so a tab whose dot
            // was cleared can still count as unread.
            OnCloseCallback?.Invoke(!TeachMenu.IsRead || !InteractMenu.IsRead || !NotifyMenu.IsRead);
            // Clearing the static lets the next Show build a fresh window with new callbacks.
            Instance = null;
        }

        /// <summary>
        /// 判断所有菜单是否已读
        /// </summary>
        /// <returns></returns>
        private bool IsAllMenuRead()
        {
            // Uses the IsRead flags last set by SetMenuReadStatus from the server's unread counts.
            return TeachMenu.IsRead && InteractMenu.IsRead && NotifyMenu.IsRead;
        }

        private void Window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The window is dragged only when the press did not start on a radio button, button or
            // item list, so those controls keep their own clicks.
            if (!(e.Source is RadioButton) &&
                !(e.Source is Button) &&
                !(e.Source is ItemsControl))
            {
                DragMove();
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // Request headers are prepared before any MsgReq call below; errors in that step are
            // only logged.
            MsgReq.InitHeaders(ex =>
            {
                logger.Error(ex);
            });
            // Logs only whether the token is present, never its value.
            logger.Info("token: " + (string.IsNullOrEmpty(GlobalData.SecondPhaseToken) ? "<empty>" : "<set>"));
            // Both scroll views are limited to the window height minus a fixed offset.
            TeachActiveView.MaxHeight = SystemNotifyView.MaxHeight = Height - 67;

            // Menu creation is queued on the dispatcher, so TeachMenu, NotifyMenu and InteractMenu
            // stay null until the queued work runs. Code that needs them has to be queued after
            // this, as the constructor does.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                TeachMenu = new MenuEntity() { Type = MessageType.Teach };
                NotifyMenu = new MenuEntity() { Type = MessageType.Notify };
                InteractMenu = new MenuEntity() { Type = MessageType.Interact };
                SetMenuReadStatus();
                // The "already read" buttons share their tab's menu entity. OnAllReadEvent and
                // OnClearNotifyEvent read the message type from that entity.
                TeachAlreadyButton.DataContext = Teach.DataContext = TeachMenu;
                NotifyAlreadyButton.DataContext = Notify.DataContext = NotifyMenu;
                Interact.DataContext = InteractMenu;
            }));

            // DependencyProperty.Register fails if the same name is registered twice on the same
            // owner type, so the static is registered only on the first window.
            if (DataLoadProperty == null)
            {
                DataLoadProperty = DependencyProperty.Register("DataLoad", typeof(DataLoadEvent), typeof(ItemsControl));
            }
            // Each list gets a loader that passes IsReload false, so scrolling appends the next
            // page instead of starting over.
            TeachActive.SetValue(DataLoadProperty, new DataLoadEvent(() =>
            {
                LoadTeachActive(false);
            }));

            ReceiveComment.SetValue(DataLoadProperty, new DataLoadEvent(() =>
            {
                LoadComment(CommentType.Receive, false);
            }));
            TransmitComment.SetValue(DataLoadProperty, new DataLoadEvent(() =>
            {
                LoadComment(CommentType.Transmit, false);
            }));
            SystemNotify.SetValue(DataLoadProperty, new DataLoadEvent(() =>
            {
                LoadSystemNotify(false);
            }));

        }


        /// <summary>
        /// 设置菜单已读状态
        /// </summary>
        private void SetMenuReadStatus()
        {
            try
            {
                // Reads the unread counts per category; a count of zero marks that menu as read.
                var res = MsgReq.FetchNoticeUnreadCount("");

                var data = res?.Data;
                // A null response or null data leaves the current flags unchanged, so new menus
                // stay read by default.
                if (data != null)
                {
                    TeachMenu.IsRead = data.EduCount == 0;
                    InteractMenu.IsRead = data.ComCount == 0;
                    NotifyMenu.IsRead = data.NoticeCount == 0;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// 菜单类型
        /// </summary>
        private enum MessageType
        {
            /// <summary>
            /// The numeric values are sent to MsgReq as type strings and also produce the two-digit
            /// Attribute, e.g. Interact gives "2" and "02".
            /// </summary>
            None = -1,
            //待办
            Teach = 1,
            //互动
            Interact = 2,
            //系统通知
            Notify = 0
        }

        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBack(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 点击菜单事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMenuItem(object sender, RoutedEventArgs e)
        {
            // The radio button's Name must spell a MessageType member exactly ("Teach", "Interact"
            // or "Notify"), because it is parsed with Enum.Parse.
            if (sender is RadioButton menu && menu.Name != null)
            {
                string menuName = menu.Name;
                // Runs on a worker thread; list loading is sent back to the UI thread because it
                // touches controls.
                Task.Factory.StartNew(() =>
                {
                    MenuEntity ReadMenu = null;
                    switch ((MessageType)Enum.Parse(typeof(MessageType), menuName))
                    {
                        case MessageType.Teach:
                            // The snapshot is taken before IsNews is cleared, so the check below
                            // still sees whether the red dot was showing when the tab was clicked.
                            ReadMenu = TeachMenu.Clone();
                            TeachMenu.IsNews = false;
                            TeachMenu.OnPropertyChanged("IsNews");
                            InvokeUI(() =>
                            {
                                LoadTeachActive(true);
                            });
                            break;
                        case MessageType.Interact:
                            ReadMenu = InteractMenu.Clone();
                            InteractMenu.IsNews = false;
                            InteractMenu.OnPropertyChanged("IsNews");
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                ReceiveToggle.IsChecked = true;
                                LoadComment(CommentType.Receive);
                            }));
                            break;
                        case MessageType.Notify:
                            ReadMenu = NotifyMenu.Clone();
                            NotifyMenu.IsNews = false;
                            NotifyMenu.OnPropertyChanged("IsNews");
                            InvokeUI(() =>
                            {
                                LoadSystemNotify(true);
                            });
                            break;
                        default:
                            break;
                    }
                    if (ReadMenu != null)
                    {
                        if (ReadMenu.IsNews)
                        {
                            // Fires only when the tab had a red dot, so clicking an
                            // already-cleared tab does not notify the caller again.
                            OnMenuReadCallback?.Invoke(ReadMenu.Attribute, IsAllMenuRead());
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Runs the action on the window's UI thread and blocks until it finishes.
        /// </summary>
        private void InvokeUI(Action action)
        {
            Dispatcher.Invoke(action);
        }
        /// <summary>
        /// With IsReload true the list is cleared and paging starts again from StartPage. With
        /// false (scroll loading) the next page is appended.
        /// </summary>
        private void LoadTeachActive(bool IsReload = true)
        {
            if (IsReload)
            {
                ControlExtends.Clear(TeachActive);
                Page = StartPage;
            }
            var res = GetTeachActive(Page);

            // DataContext keeps every item loaded so far, while the control receives only the new
            // ones. For example, with A,B already loaded and a fetched page of B,C, res becomes
            // [C], DataContext becomes [A,B,C] and only C is added.
            if (TeachActive.DataContext is List<TeachActiveEntity> data)
            {
                res = FilterMessage(res, data);
                TeachActive.DataContext = data = (MergeMessage(res, data));
            }
            else
            {
                TeachActive.DataContext = res;
            }
            // Page moves forward only when at least one new item arrived, so a page made only of
            // duplicates is requested again next time.
            if (res?.Count > 0)
            {
                res.ForEach(t =>
                {
                    ControlExtends.Add(TeachActive, t);
                });
                Page++;
            }
        }

        /// <summary>
        /// Same flow as LoadTeachActive, applied to the system notice list.
        /// </summary>
        private void LoadSystemNotify(bool IsReload = true)
        {
            if (IsReload)
            {
                ControlExtends.Clear(SystemNotify);
                Page = StartPage;
            }
            var res = GetSystemNotify(Page);

            if (SystemNotify.DataContext is List<SystemNotifyEntity> data)
            {
                res = FilterMessage(res, data);
                SystemNotify.DataContext = (MergeMessage(res, data));
            }
            else
            {
                SystemNotify.DataContext = res;
            }
            if (res?.Count > 0)
            {
                res.ForEach(notify =>
                {
                    ControlExtends.Add(SystemNotify, notify);
                });
                Page++;
            }
        }

        /// <summary>
        /// Selects the received or sent comment list; the numbers are not sent to the server.
        /// </summary>
        private enum CommentType
        {
            Receive = 0,
            Transmit
        }
        /// <summary>
        /// Fetches on a worker thread, then updates the list on the UI thread. The items themselves
        /// are added in a later dispatcher pass.
        /// </summary>
        private void LoadComment(CommentType type, bool IsReload = true)
        {
            if (IsReload)
            {
                Page = StartPage;
            }
            Task.Factory.StartNew(() =>
            {
                // Page is read when the task runs, not when LoadComment is called.
                var data = GetInteractData(Page, type);
                Dispatcher.Invoke(new Action(() =>
                {
                    ItemsControl Comment = type == CommentType.Receive ? ReceiveComment : TransmitComment;
                    if (IsReload)
                    {
                        // The list is cleared only on the UI thread, just before the new data is
                        // applied.
                        ControlExtends.Clear(Comment);
                    }

                    if (Comment.DataContext is List<InteractCommentEntity> res)
                    {
                        data = FilterMessage(data, res);
                        Comment.DataContext = (MergeMessage(data, res));
                    }
                    else
                    {
                        Comment.DataContext = data;
                    }
                    // Items are queued with BeginInvoke, so they are added after the current
                    // dispatcher call (including the Page++ below) has finished.
                    Comment.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        data?.ForEach(item =>
                        {
                            ControlExtends.Add(Comment, item);
                        });
                    }));
                    if (data?.Count > 0)
                    {
                        Page++;
                    }
                }));
            });
        }

        /// <summary>
        /// 消息集合过滤
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private List<T> FilterMessage<T>(List<T> source, List<T> target) where T : EntityBase
        {
            // Returns the source items whose Uuid is not in target. For example, source [B,C] and
            // target [A,B] give [C].
            List<T> list = new List<T>();
            // An empty source gives an empty list, and an empty target gives a copy of source.
            if (source?.Count == 0)
            {
                return list;
            }
            else if (target?.Count == 0)
            {
                return source?.ToList();
            }
            foreach (var src in source)
            {
                // Each source item is matched by a linear search over target, so the cost grows
                // with both list sizes.
                if (target.Find(tar => tar.Uuid == src.Uuid) == null)
                {
                    list.Add(src);
                }
            }
            return list;
        }

        /// <summary>
        /// 消息集合合并
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private List<T> MergeMessage<T>(List<T> source, List<T> target) where T : EntityBase
        {
            // Returns a new list, leaving both inputs untouched: the target items first, then the
            // source items whose Uuid is not in target. For example, source [B,C] and target [A,B]
            // give [A,B,C].
            if (source?.Count == 0)
            {
                return target?.ToList();
            }
            else if (target?.Count == 0)
            {
                return source?.ToList();
            }
            var list = target.ToList();
            foreach (var src in source)
            {
                if (target.Find(tar => tar.Uuid == src.Uuid) == null)
                {
                    list.Add(src);
                }
            }
            return list;
        }

        /// <summary>
        /// 待办数据结构
        /// </summary>
        private enum TeachActiveType
        {
            /// <summary>
            /// Keys of the TeachActiveIcons dictionary.
            /// </summary>
            Question = 0, Interact
        }

        /// <summary>
        /// Maps the JSON field "token" to Token through Newtonsoft.Json.
        /// </summary>
        private class TokenModel
        {
            [JsonProperty("token")]
            public string Token { get; set; }
        }
        /// <summary>
        /// Common base for menu and message rows. OnPropertyChanged lets the code refresh bindings
        /// after changing a plain auto-property.
        /// </summary>
        private class EntityBase : System.ComponentModel.INotifyPropertyChanged
        {
            /// <summary>
            /// 内容唯一识别Id
            /// </summary>
            public string Uuid { get; set; }

            /// <summary>
            /// 类型
            /// </summary>
            public MessageType Type { get; set; }

            /// <summary>
            /// 已/未读
            /// </summary>
            public bool IsRead { get; set; }

            /// <summary>
            /// 0-系统通知 1-教学待办 2-用户互动
            /// </summary>
            public string Attribute
            {
                // The enum's numeric value padded to two digits, e.g. Notify (0) gives "00" and
                // Interact (2) gives "02"; these match the SetNews keys.
                get
                {
                    return ((int)Type).ToString().PadLeft(2, '0');
                }
            }
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            public void OnPropertyChanged(string PropertyName)
            {
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(PropertyName));
            }
        }

        /// <summary>
        /// 菜单数据结构
        /// </summary>
        private class MenuEntity : EntityBase
        {
            /// <summary>
            /// A new menu starts as read, and stays so until SetMenuReadStatus sees a nonzero
            /// count.
            /// </summary>
            public MenuEntity()
            {
                IsRead = true;
            }
            /// <summary>
            /// 是否展示小红点
            /// </summary>
            public bool IsNews { get; set; }
            /// <summary>
            /// The copy is a separate object with no PropertyChanged subscribers, so later changes
            /// to the live menu do not affect it.
            /// </summary>
            public MenuEntity Clone()
            {
                return new MenuEntity()
                {
                    IsNews = IsNews,
                    Type = Type,
                    IsRead = IsRead,
                    Uuid = Uuid
                };
            }
        }

        /// <summary>
        /// 待办数据结构
        /// </summary>
        private class TeachActiveEntity : EntityBase
        {
            /// <summary>
            /// 在小ICON
            /// </summary>
            public BitmapImage Icon { get; set; }
            /// <summary>
            /// 消息内容
            /// </summary>
            public string Message { get; set; }

            /// <summary>
            /// 消息时间
            /// </summary>
            public string CreateTime { get; set; }
        }

        /// <summary>
        /// 系统通知数据结构
        /// </summary>
        private class SystemNotifyEntity : EntityBase
        {
            /// <summary>
            /// 在小ICON
            /// </summary>
            public BitmapImage Icon { get; set; }
            /// <summary>
            /// 消息内容
            /// </summary>
            public string Message { get; set; }

            /// <summary>
            /// 消息开始时间
            /// </summary>
            public string CreateTime { get; set; }
        }

        /// <summary>
        /// 互动消息数据结构
        /// </summary>
        private class InteractCommentEntity : EntityBase
        {
            /// <summary>
            /// 头像
            /// </summary>
            public string HeadPortrait { get; set; }

            /// <summary>
            /// 发送者名称
            /// </summary>
            public string Name { get; set; } = "NULL";

            /// <summary>
            /// 消息开始时间
            /// </summary>
            public string CreateTime { get; set; }
            /// <summary>
            /// 互动类型
            /// </summary>
            public string Title { get; set; }
            /// <summary>
            /// 消息内容
            /// </summary>
            public string Message { get; set; }
        }

        /// <summary>
        /// 获取待办事项网络数据
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        private List<TeachActiveEntity> GetTeachActive(int Page)
        {
            // Always returns a list, never null. If an error occurs, it holds the items converted
            // before the error, which may be none.
            List<TeachActiveEntity> res = new List<TeachActiveEntity>();
            try
            {
                // Asks for the to-do category ("1") with the shared PAGESIZE of 20.
                var data = MsgReq.ListNotices(((int)MessageType.Teach).ToString(), Page, PAGESIZE);
                if (data != null)
                {
                    if (data.Data?.Count > 0)
                    {

                        foreach (var item in data.Data)
                        {
                            // A server IsRead of 1 means read. Attribution is cast straight to
                            // MessageType, so each row's type comes from the server.
                            res.Add(new TeachActiveEntity()
                            {
                                Uuid = item.Id,
                                IsRead = item.IsRead == 1,
                                CreateTime = item.SendTime,
                                Type = (MessageType)item.Attribution,
                                Message = item.Content,
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return res;
        }
        /// <summary>
        /// 获取系统通知网络数据
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        private List<SystemNotifyEntity> GetSystemNotify(int Page)
        {
            List<SystemNotifyEntity> res = new List<SystemNotifyEntity>();
            try
            {
                // Asks for the notice category ("0"); the conversion is the same as in
                // GetTeachActive.
                var data = MsgReq.ListNotices(((int)MessageType.Notify).ToString(), Page, PAGESIZE);

                if (data != null)
                {
                    // An empty or missing page returns the empty list early.
                    if (!(data.Data?.Count > 0))
                    {
                        return res;
                    }
                    foreach (var item in data.Data)
                    {
                        res.Add(new SystemNotifyEntity()
                        {
                            Uuid = item.Id,
                            IsRead = item.IsRead == 1,
                            CreateTime = item.SendTime,
                            Type = (MessageType)item.Attribution,
                            Message = item.Content
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return res;
        }

        /// <summary>
        /// 获取接收或者传播消息
        /// </summary>
        /// <param name="page"></param>
        /// <param name="type">接收或传播</param>
        /// <returns></returns>
        private List<InteractCommentEntity> GetInteractData(int Page, CommentType type)
        {
            // Rows are built the same way for both comment types; the type argument does not
            // change the request.
            List<InteractCommentEntity> res = new List<InteractCommentEntity>();
            try
            {
                var data = MsgReq.ListNotices(((int)MessageType.Interact).ToString(), Page, PAGESIZE);

                if (data != null)
                {
                    if (data.Data?.Count > 0)
                    {
                        foreach (var item in data.Data)
                        {
                            // The server's Remark becomes the shown message text and Content
                            // becomes the interaction title.
                            res.Add(new InteractCommentEntity()
                            {
                                Uuid = item.Id,
                                CreateTime = item.SendTime,
                                Type = (MessageType)item.Attribution,
                                Message = item.Remark,
                                Name = item.SenderName,
                                Title = item.Content,
                                IsRead = item.IsRead == 1
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return res;
        }

        /// <summary>
        /// Called without an id by the mark-all handler, and with an item id and padded Attribute
        /// by the item click handler. The menu read flags are refreshed in both cases.
        /// </summary>
        private bool SetReadStatus(string type, string id = null)
        {
            try
            {
                var resp = MsgReq.ReadNotice(id, type);
                SetMenuReadStatus();
                // Only a response code of 200 counts as success; a null response or an exception
                // gives false.
                return resp?.Code == 200;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }
        /// <summary>
        /// Called with a type only to clear a whole tab, or with an id to delete one message. As
        /// with SetReadStatus, the menu flags are refreshed and only code 200 counts as success.
        /// </summary>
        private bool DeleteNotify(string type, string id = null)
        {
            try
            {
                var resp = MsgReq.DeleteNotice(id, type);
                SetMenuReadStatus();
                return resp?.Code == 200;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// 删除消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemDeleteEvent(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is the message row; its Type chooses which list it
            // is removed from.
            if (sender is FrameworkElement element)
            {
                if (element.DataContext is EntityBase entity)
                {
                    ItemsControl view = null;
                    switch (entity.Type)
                    {
                        case MessageType.Teach://待办
                            view = TeachActive;
                            break;
                        case MessageType.Notify://系统通知
                            view = SystemNotify;
                            break;
                        case MessageType.Interact://用户互动
                            // Interaction rows are removed from whichever of the received or sent
                            // lists is selected.
                            view = ReceiveToggle.IsChecked == true ? ReceiveComment : TransmitComment;
                            break;
                        default:
                            break;
                    }
                    if (view != null)
                    {
                        DeleteSimpleMessage(entity, view);
                    }
                }
            }
        }

        /// <summary>
        /// Rows without a Uuid cannot be deleted on the server and are left alone.
        /// </summary>
        private bool DeleteSimpleMessage(EntityBase entity, ItemsControl view)
        {
            if (!string.IsNullOrEmpty(entity.Uuid))
            {
                // Sends the unpadded type number, e.g. "1", unlike the padded Attribute used when
                // marking an item read.
                if (DeleteNotify(((int)entity.Type).ToString(), entity.Uuid))
                {
                    // The row leaves the list only after the server confirms the delete.
                    ControlExtends.Remove(view, entity);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 互动消息类型切换事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCommentToggle(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton button)
            {
                // Matches on control names, and each toggle reloads its list from the first page.
                if (button.Name == ReceiveToggle.Name)
                {
                    LoadComment(CommentType.Receive);
                }
                else if (button.Name == TransmitToggle.Name)
                {
                    LoadComment(CommentType.Transmit);
                }
            }
        }

        /// <summary>
        /// 全部已读事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAllReadEvent(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the tab's MenuEntity, set in Init. Only the to-do and
            // notice tabs are handled here.
            if (sender is ImageTextButton button)
            {
                if (button.DataContext is EntityBase entity)
                {
                    var type = ((int)entity.Type).ToString();
                    if (entity.Type == MessageType.Teach)
                    {
                        //全部已读成功，刷新UI
                        if (SetReadStatus(type))
                        {
                            // After the server confirms, every loaded row is marked read locally
                            // so the list updates without reloading.
                            if (TeachActive.DataContext is List<TeachActiveEntity> data)
                            {
                                data.ForEach(item =>
                                {
                                    item.IsRead = true;
                                    item.OnPropertyChanged("IsRead");
                                });
                            }
                        }
                    }
                    else if (entity.Type == MessageType.Notify)
                    {
                        //全部已读成功，刷新UI
                        if (SetReadStatus(type))
                        {
                            if (SystemNotify.DataContext is List<SystemNotifyEntity> data)
                            {
                                data.ForEach(item =>
                                {
                                    item.IsRead = true;
                                    item.OnPropertyChanged("IsRead");
                                });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 清除消息事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClearNotifyEvent(object sender, RoutedEventArgs e)
        {
            if (sender is ImageTextButton button)
            {
                if (button.DataContext is EntityBase entity)
                {
                    var type = ((int)entity.Type).ToString();
                    if (entity.Type == MessageType.Teach)
                    {
                        // A successful clear empties the to-do list and restarts paging.
                        if (DeleteNotify(type))
                        {
                            ControlExtends.Clear(TeachActive);
                            Page = StartPage;
                        }
                    }
                    else if (entity.Type == MessageType.Notify)
                    {
                        if (DeleteNotify(type))
                        {
                            // A successful clear empties the notice list; Page is not reset here.
                            ControlExtends.Clear(SystemNotify);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 滚轮显示更多
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemsMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Handles the wheel on a ScrollViewer whose direct Content is the list carrying the
            // DataLoad action.
            if (sender is ScrollViewer scroll)
            {
                if (scroll.Content is ItemsControl Items)
                {
                    // Loads the next page only once the view is scrolled to the bottom.
                    if (ControlExtends.IsToBottom(scroll))
                    {
                        if (Items.GetValue(DataLoadProperty) is DataLoadEvent Load)
                        {
                            Load?.Invoke();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 非删除按钮的Item点击事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemClickEvent(object sender, MouseButtonEventArgs e)
        {
            // Clicks that land on an Image are ignored here, so an image inside the row does not
            // also open the message.
            if (e.Source is Image image)
            {
                return;
            }
            if (sender is FrameworkElement element)
            {
                if (element.DataContext is EntityBase Entity)
                {
                    try
                    {
                        // Nothing happens when no user name is available.
                        var Account = DigiBook.Utils.RestManager.User.UserName;
                        if (!string.IsNullOrEmpty(Account))
                        {
                            // Fills the {account} and {id} placeholders in the Msg.Jump setting.
                            // If the setting is missing, the null-conditional chain gives a null
                            // url.
                            var url = ConfigurationManager.AppSettings["Msg.Jump"]?.Replace("{account}", Account)
                                .Replace("{id}", Entity.Uuid);
                            MainWindowNew.Instance?.JumpMessage(url);
                            // Marks the item read on the server with its padded Attribute. The
                            // local row is marked read whatever the server returns.
                            SetReadStatus(Entity.Attribute, Entity.Uuid);
                            Entity.IsRead = true;
                            Entity.OnPropertyChanged("IsRead");
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex);
                    }
                }
            }
        }
    }
}
