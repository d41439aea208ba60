/*
 * Shows the e-book shelf as a tab. The shelf is created hidden, added to the main window's
 * business grid on Loaded, and brought into view when the tab is checked. Check-in here is
 * synchronous and always passes, so checking the tab goes straight from BeginCheckIn to
 * CheckInFinish to navigation on the same thread.
 */
using System.Windows;
using DigiBook.Controls.Browser;

namespace DigiBook.Controls.Business
{
    public class DigiBookEntry : TabItemButton, IBusinessEntry
    {
        MainWindowNew mainWindow;
        private CheckInCallBack checkInCallBack;
        public DigiBookShelf bookShelf = new DigiBookShelf()
        {
            Visibility = Visibility.Hidden,
        };

        public DigiBookEntry()
        {
            // The main window is taken here in the constructor rather than on Loaded, so Checked
            // can use it even before Loaded has run.
            mainWindow = MainWindowNew.Instance;
            checkInCallBack = new CheckInCallBack(CheckInFinish);

            this.Loaded += DigiBookEntry_Loaded;
            this.Checked += DigiBookEntry_Checked;
            this.Unchecked += DigiBookEntry_Unchecked;
        }


        private void DigiBookEntry_Loaded(object sender, RoutedEventArgs e)
        {
            mainWindow.GridBusinessContaner.Children.Add(bookShelf);
        }

        private void DigiBookEntry_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void DigiBookEntry_Checked(object sender, RoutedEventArgs e)
        {

            DigiBookEntry entry = sender as DigiBookEntry;
            if (entry != null && entry.Tag != null)
            {
                mainWindow.AppointmentcurCtlTag = entry.Tag.ToString();
            }
            this.BeginCheckIn(checkInCallBack);
            mainWindow.initTabItems(this);

        }


        public bool BeginCheckIn(CheckInCallBack callBack)
        {
            // Invokes the callback immediately with true, so CheckInFinish always navigates to the
            // shelf.
            callBack.Invoke(true);
            return true;
        }

        public void CheckInFinish(params object[] paramObjs)
        {
            if ((bool)paramObjs[0])
            {
                mainWindow.MainWinNavigateTo(bookShelf);
            }
        }

        /// <summary>
        /// 立即加载当前网页
        /// </summary>
        public void LoadInstantly()
        {
            mainWindow.MainWinNavigateTo(bookShelf);
        }
        public void Refresh()
        {
            bookShelf.InitGEPMyBook();
        }
        /// <summary>
        /// Passes logout through to the shelf.
        /// </summary>
        public void LogOut()
        {
            bookShelf.Logout();
        }
    }
}
