namespace DigiBook.Dialog
{
    /// <summary>
    /// The share panel of the dialog handler.
    /// </summary>
    public partial class ShareArea : DialogPanel
    {
        public ShareArea()
        {
            InitializeComponent();
        }
    }
}
