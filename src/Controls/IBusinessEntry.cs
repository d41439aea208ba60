namespace DigiBook.Controls
{
    public delegate void CheckInCallBack(params object[] paramObjs);

    /// <summary>
    /// A tab entry of the main window: it checks the user in to its service and loads its module.
    /// </summary>
    public interface IBusinessEntry
    {
        bool BeginCheckIn(CheckInCallBack CheckInCompletCallback);

        void CheckInFinish(params object[] paramObjs);

        void LoadInstantly();

        void Refresh();
    }
}
