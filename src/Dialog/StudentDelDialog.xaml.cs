using System;
using System.Windows;

namespace DigiBook.Dialog
{
    /// <summary>
    /// Asks before a student is taken out of a class; OnSubmit runs on confirm and closes the
    /// panel when it returns true.
    /// </summary>
    public partial class StudentDelDialog : DialogPanel
    {
        public StudentDelDialog()
        {
            InitializeComponent();
        }

        public Func<bool> OnSubmit { get; set; }

        public void SetMessage(string name, string userName)
        {
            message.Text = string.Format("确定将学生 {0}（{1}）移出班级吗？", name, userName);
        }

        private void Submit_btnClick(object sender, RoutedEventArgs e)
        {
            if (OnSubmit())
            {
                Close();
            }
        }
    }
}
