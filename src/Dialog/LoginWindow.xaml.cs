/*
 * Signs the user in and opens the main window. On load it binds the saved accounts and opens
 * ConnectServerDialog when offline. Otherwise it runs the update check off the UI thread and, if a
 * partner start parameter is set, may start a licence login. Password login and licence login both
 * end in SignIn. SignIn records the session user, fetches the UUAS account, keeps its token and
 * saves the account. It may also start the SDK login before showing MainWindowNew and closing this
 * window.
 */
using DigiBook.Bussiness;
using DigiBook.Entity;
using DigiBook.LANTEVAN.Utils;
using DigiBook.Models.UserEnter;
using DigiBook.Utils;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Util.Http;
using Util.Http.Entity;
using Util.Http.Interface;

namespace DigiBook.Dialog
{
    /// <summary>
    /// Signs the user in, by name and password or by the partner platform's start parameter,
    /// then opens the main window.
    /// </summary>
    public partial class LoginWindow : Window
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("DigiBook.LoginWindow");

        public LoginWindow()
        {
            InitializeComponent();
            // Set in the constructor so that code reading Application.Current.MainWindow during
            // login gets this window.
            Application.Current.MainWindow = this;
            Loaded += LoginWindow_Loaded;
        }

        private void LoginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Called before GlobalData.UserLogs is read and bound.
            AccountUtils.Load();
            userNameBox.ItemsSource = GlobalData.UserLogs;
            if (GlobalData.UserLogs != null && GlobalData.UserLogs.Count > 0)
            {
                // Selecting the first entry fires UserNameBox_SelectionChanged, which fills in
                // that account's saved password.
                userNameBox.SelectedIndex = 0;
            }
            if (!Internet.IsNetworkAlive())
            {
                // When offline, neither the update check nor the licence login runs.
                ConnectServerDialog.Open(this);
                return;
            }
            // The update check runs on the thread pool. MmrrtDoLogin touches controls, so it is
            // dispatched back to the UI thread. A result of 1 skips the automatic licence login.
            Task.Run(() =>
            {
                // When the update dialog is shown, its cancel button runs MmrrtDoLogin.
                if (VersionUpdate.CheckUpdateExNew(this, false) != 1 && !string.IsNullOrEmpty(UuasApi.mmrrtparameter))
                {
                    Dispatcher.BeginInvoke(new Action(MmrrtDoLogin));
                }
            });
        }

        private void UserNameBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var account = userNameBox.SelectedItem as LoginInfoModel;
            // With no selection, or no saved password, the box is cleared.
            passwordBox.Password = account?.Password ?? "";
        }

        private void Forget_Click(object sender, RoutedEventArgs e)
        {
            var account = userNameBox.SelectedItem as LoginInfoModel;
            if (account == null)
            {
                return;
            }
            AccountUtils.Delete(account);
            // Clearing ItemsSource first makes the box re-read the list. Assigning the same list
            // instance again would not count as a change.
            userNameBox.ItemsSource = null;
            userNameBox.ItemsSource = GlobalData.UserLogs;
            passwordBox.Password = "";
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {
            // Only the user name is trimmed; the password is sent exactly as typed.
            string userName = userNameBox.Text.Trim();
            string password = passwordBox.Password;
            if (userName == "" || password == "")
            {
                errorText.Text = "请输入用户名和密码";
                return;
            }
            var request = new Login.Request { NameOrEmailOrPhone = userName, Password = password };
            var response = RestManager.CallRest(request, request.RespType);
            // Login fails when there is no reply, when Code is not 200, or when the body lacks
            // LoginSuccess. The shown text falls back to "无法连接服务器" when there is no server
            // message.
            if (response?.Body?.LoginSuccess == null || response.Code != 200)
            {
                errorText.Text = response?.Message ?? "无法连接服务器";
                return;
            }
            var user = response.Body.LoginSuccess;
            SignIn(user.UserName, password, user.Uuid, user.RealName);
        }

        /// <summary>
        /// Login by the partner platform's start parameter, a licence login.
        /// </summary>
        public void MmrrtDoLogin()
        {
            var request = new LiscenceLogin.Request { Liscence = UuasApi.mmrrtparameter };
            var response = RestManager.CallRest(request, request.RespType);
            if (response?.Body?.LoginSuccess == null || response.Code != 200)
            {
                errorText.Text = response?.Message ?? "无法连接服务器";
                return;
            }
            var user = response.Body.LoginSuccess;
            // A licence login has no password, so an empty one is recorded and saved.
            SignIn(user.UserName, "", user.Uuid, user.RealName);
        }

        private void SignIn(string userName, string password, string uuid, string realName)
        {
            // The user is recorded here, before the account lookup. It stays set even if the
            // lookup below fails and the window stays open.
            GlobalData.CurrentUser = RestManager.User = new UserInfo { UserName = userName, Password = password, UUID = uuid, RealName = realName };
            Account account = null;
            string errMsg = "";
            if (!HttpEngine.UuasApi.GetAccountByUuid(uuid, ref account, ref errMsg))
            {
                errorText.Text = errMsg;
                return;
            }
            DigiContext.CurrentUser = account;
            // The UUAS account token becomes the session token and is also saved with the account
            // below.
            GlobalData.SecondPhaseToken = account.Token;
            AccountUtils.Update(userName, password, account.Token);
            // The SDK login runs only when LoginByProvincePId returns true for this uuid.
            if (LANTEVANHandler.LoginByProvincePId(uuid))
            {
                SdkHandler.login();
            }
            logger.Info("login: " + userName);
            new MainWindowNew().Show();
            Close();
        }
    }
}
