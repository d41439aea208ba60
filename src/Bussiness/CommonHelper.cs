using DigiBook.Controls;
using System.Windows;
using System.Windows.Controls;

namespace DigiBook.Bussiness
{
    public static class CommonHelper
    {
        /// <summary>
        /// Shows msg as a toast on the owner, or on the main window when the owner has no
        /// open panel to hold it.
        /// </summary>
        public static void CreateMessage(string msg, Window owner, int type)
        {
            if (owner != null && owner.IsVisible && owner.Content is Panel panel)
            {
                Toast.Show(panel, null, msg);
                return;
            }
            MainWindowNew.Instance?.createMsg(msg);
        }
    }
}
