/*
 * Hosts dialog panels inside one user control, creating each kind of dialog on first request and
 * reusing it afterwards. Each Get method makes its dialog the current one, and Show and Close act
 * only on that current dialog, so a Get call must come before them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DigiBook.Dialog
{
    /// <summary>
    /// DialogHandler.xaml 的交互逻辑
    /// </summary>
    public partial class DialogHandler : UserControl, DialogControl
    {
        /// <summary>
        /// Current dialog, set by the latest Get call; null until then, so Show and Close do
        /// nothing before it.
        /// </summary>
        private DialogControl dialog;
        /// <summary>
        /// Holds one instance per Dialog value, so repeated Get calls return the same panel.
        /// </summary>
        private Dictionary<Dialog, DialogControl> DialogCollection;

        public DialogHandler()
        {
            InitializeComponent();
            DialogCollection = new Dictionary<Dialog, DialogControl>();
        }

        public ShareArea GetShareArea()
        {
            dialog = Factory(Dialog.ShareArea);
            return dialog as ShareArea;
        }
        public ExportBook GetExportBook()
        {
            dialog = Factory(Dialog.ExportBook);
            return dialog as ExportBook;
        }
        public ReportDialog GetReportDialog()
        {
            dialog = Factory(Dialog.ReportDialog);
            return dialog as ReportDialog;
        }
        public StudentDelDialog GetStudentDelDialog()
        {
            dialog = Factory(Dialog.StudentDelDialog);
            return dialog as StudentDelDialog;
        }
        
        
        /// <summary>
        /// 工厂
        /// </summary>
        /// <param name="diaType"></param>
        /// <returns></returns>
        private DialogControl Factory(Dialog diaType)
        {
            if (DialogCollection.ContainsKey(diaType))
            {
                return DialogCollection[diaType];
            }
            // The type name is this class's namespace plus the enum member's name, looked up
            // ignoring case; a missing type throws rather than returning null.
            var panel = Activator.CreateInstance(Type.GetType(this.GetType().Namespace + "." + Enum.GetName(typeof(Dialog), diaType), true, true));
            DialogCollection.Add(diaType, (panel as DialogControl));
            // Added to Body only on creation, so each panel joins the visual tree once.
            Body.Children.Add((panel as UserControl));
            return panel as DialogControl;
        }

        public void Show()
        {
            if (dialog != null)
            {
                dialog.Show();
            }
        }

        public void Close()
        {
            if (dialog != null)
            {
                dialog.Close();
            }
        }


        /// <summary>
        /// Compares the current dialog's runtime type with b's, so a Get call must come first.
        /// </summary>
        public static bool operator ==(DialogHandler a, DialogControl b)
        {
            return a.dialog.GetType() == b.GetType();
        }

        public static bool operator !=(DialogHandler a, DialogControl b)
        {
            return a.dialog.GetType() != b.GetType();
        }
    }
}
