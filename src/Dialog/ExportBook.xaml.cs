/*
 * Lists the current user's books as checkboxes, tracks which are checked, and exports the checked
 * books to a folder the user picks. Init adds one checkbox per book to Resource_Item_01, each
 * tagged with its Book, and Cb_Checked keeps bsies in step with the check states. Button_Click
 * needs at least one checked book, asks for a folder and starts an asynchronous export, whose
 * completion handler reports success and closes the control. Close hides the control, empties the
 * selection and removes the generated checkboxes, so Init has to run again before the list is
 * shown with books.
 */
using DigiBook.Bussiness;
using DigiBook.Entity;
using DigiBook.Utils;
using NLog;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Util.DB;
namespace DigiBook.Dialog
{
	public partial class ExportBook : UserControl, DialogControl
	{
		public static Logger logger = LogManager.GetLogger("ExportBook");

		/// <summary>
		/// Books currently checked, changed only by Cb_Checked and replaced with an empty list by
		/// Close.
		/// </summary>
		private List<Util.DB.Entity.Book> bsies = new List<Util.DB.Entity.Book>();

        private System.Windows.Threading.DispatcherTimer dispatcherTimer;

		public ExportBook()
		{
			this.InitializeComponent();
		}

		public void Show()
		{
			base.Visibility = Visibility.Visible;
		}

		public void Close()
		{
			base.Visibility = Visibility.Hidden;
			this.loading2.Visibility = Visibility.Hidden;
			this.bsies = new List<Util.DB.Entity.Book>();
			// The checkboxes are gathered first and removed in a second loop because removing from
			// Children while enumerating it would break the enumeration; children that are not
			// checkboxes stay in the panel.
			List<UIElement> boxes = new List<UIElement>();
			foreach (UIElement child in this.Resource_Item_01.Children)
			{
				if (child is CheckBox)
				{
					boxes.Add(child);
				}
			}
			foreach (UIElement box in boxes)
			{
				this.Resource_Item_01.Children.Remove(box);
			}
		}

		private void Close_btnClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			if (this.bsies.Count == 0)
			{
				CommonHelper.CreateMessage("请选择要导出的书籍", Application.Current.MainWindow, 0);
				return;
			}
			System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			folderBrowserDialog.Description = "请选择文件路径";
			if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
			{
				return;
			}
			string selectedPath = folderBrowserDialog.SelectedPath.Trim();
			BookIEMng bookIEMng = new BookIEMng();
			// The completion handler is attached before the export starts, and each click makes
			// its own BookIEMng.
			bookIEMng.BookIECompleted += new BookIEMng.BookIECompletedDelegate(this.Mng_BookIECompleted);
			bookIEMng.ExportAsync(this.bsies, selectedPath);
			this.loading2.loading_text.Text = "正在导出教材，请稍候...";
			this.loading2.Visibility = Visibility.Visible;
		}

		private void Mng_BookIECompleted(object sender)
		{
			CommonHelper.CreateMessage("书籍导出成功！", Application.Current.MainWindow, 0);
			this.loading2.Visibility = Visibility.Hidden;
			this.Close();
		}

		private void DispatcherTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				this.dispatcherTimer.Stop();
				base.Dispatcher.BeginInvoke(new Action(delegate
				{
					this.loading2.Visibility = Visibility.Hidden;
					this.Close();
				}), new object[0]);
			}
			catch (Exception ex)
			{
				ExportBook.logger.Error(ex);
			}
		}

		private void AllSelect_CbClick(object sender, RoutedEventArgs e)
		{
			// The clicked checkbox's Tag names the WrapPanel to change; a missing or empty tag
			// does nothing. Setting IsChecked raises Checked or Unchecked, so bsies is updated
			// through Cb_Checked, and a panel that is not found or holds a non-checkbox child
			// throws inside the try and is only logged.
			string panelName = (sender as CheckBox).Tag?.ToString();
			if (string.IsNullOrEmpty(panelName))
			{
				return;
			}
			try
			{
				WrapPanel wrapPanel = base.FindName(panelName) as WrapPanel;
				foreach (CheckBox checkBox in wrapPanel.Children)
				{
					checkBox.IsChecked = true;
				}
			}
			catch (Exception ex)
			{
				ExportBook.logger.Error(ex);
			}
		}

		private void AllUnselect_CbClick(object sender, RoutedEventArgs e)
		{
			string panelName = (sender as CheckBox).Tag?.ToString();
			if (string.IsNullOrEmpty(panelName))
			{
				return;
			}
			try
			{
				WrapPanel wrapPanel = base.FindName(panelName) as WrapPanel;
				foreach (CheckBox checkBox in wrapPanel.Children)
				{
					checkBox.IsChecked = false;
				}
			}
			catch (Exception ex)
			{
				ExportBook.logger.Error(ex);
			}
		}

		public void Init()
		{
			string msg = string.Empty;
			Util.DB.Entity.PageResult<Util.DB.Entity.Book> pageResult = null;
			// Asks for page 1 with a page size of 10000, so at most 10000 books are listed; on
			// failure the message is logged and no checkbox is added.
			if (!DBEngine.BookDao.ListByUser(DigiContext.CurrentUser.Uuid, 1, 10000, out pageResult, out msg))
			{
				ExportBook.logger.Error(msg);
				return;
			}
			using (List<Util.DB.Entity.Book>.Enumerator enumerator = pageResult.Records.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Util.DB.Entity.Book book = enumerator.Current;
					CheckBox checkBox = new CheckBox();
					checkBox.Content = book.BookName;
					checkBox.Tag = book;
					// Both events go to one handler, which reads IsChecked to choose between
					// adding and removing.
					checkBox.Checked += new RoutedEventHandler(this.Cb_Checked);
					checkBox.Unchecked += new RoutedEventHandler(this.Cb_Checked);
					this.Resource_Item_01.Children.Add(checkBox);
				}
			}
		}

		private void Cb_Checked(object sender, RoutedEventArgs e)
		{
			CheckBox checkBox = sender as CheckBox;
			if (checkBox == null)
			{
				return;
			}
			Util.DB.Entity.Book book = checkBox.Tag as Util.DB.Entity.Book;
			if (book == null)
			{
				return;
			}
			// The Contains checks keep each book in bsies at most once, so a repeated event
			// changes nothing.
			if (checkBox.IsChecked.Value)
			{
				if (!this.bsies.Contains(book))
				{
					this.bsies.Add(book);
					return;
				}
			}
			else
			{
				if (this.bsies.Contains(book))
				{
					this.bsies.Remove(book);
				}
			}
		}
	}
}
