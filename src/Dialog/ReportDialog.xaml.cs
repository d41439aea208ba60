namespace DigiBook.Dialog
{
    /// <summary>
    /// The report panel of the dialog handler.
    /// </summary>
    public partial class ReportDialog : DialogPanel
    {
        public ReportDialog()
        {
            InitializeComponent();
        }
    }
}
