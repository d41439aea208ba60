using DigiBook.Dialog;
using System.Windows;

namespace DigiBook.Controls
{
    public static class CheckUpdate
    {
        /// <summary>
        /// Asks for a new version and shows the update dialog over owner: 0 = up to date,
        /// 1 or 2 = an update, -1 = failure.
        /// </summary>
        public static int Check(Window owner)
        {
            return VersionUpdate.CheckUpdateExNew(owner);
        }
    }
}
