using System.Windows.Controls;

namespace DigiBook.Controls
{
    /// <summary>
    /// The loading overlay with its text.
    /// </summary>
    public partial class Loading : UserControl
    {
        public Loading()
        {
            InitializeComponent();
        }
    }
}
