namespace DigiBook.Dialog
{
    /// <summary>
    /// A panel the main window's dialog handler shows and closes.
    /// </summary>
    public interface DialogControl
    {
        void Show();

        void Close();
    }

    /// <summary>
    /// The panels of the dialog handler; each name is a class of this namespace.
    /// </summary>
    public enum Dialog
    {
        ShareArea,
        ExportBook,
        ReportDialog,
        StudentDelDialog,
    }
}
