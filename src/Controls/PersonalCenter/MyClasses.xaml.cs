/*
 * Lists classes and the students of the chosen class, fetched through RestManager, and deletes a
 * student after a confirmation dialog. Becoming visible runs LoadClassList, which rebuilds
 * class_list, reselects the remembered position (or the first class), loads that class's students
 * and switches between Body and EmptyView. classSelIndex is the state kept across reloads: hiding,
 * deleting and Clear update it. ImageListBoxItem is a ListBoxItem with a string ImageSource
 * dependency property that defaults to a bundled avatar path.
 */
using DigiBook.Dialog;
using DigiBook.Entity;
using DigiBook.Utils;
using NLog;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClassListRequest = DigiBook.Models.MyClass.List.Request;
using ClassListResponse = DigiBook.Models.MyClass.List.Response;
using StudentsRequest = DigiBook.Models.MyClass.Students.Request;
using StudentsResponse = DigiBook.Models.MyClass.Students.Response;
using DeleteStudentRequest = DigiBook.Models.MyClass.DeleteStudent.Request;
using DeleteStudentResponse = DigiBook.Models.MyClass.DeleteStudent.Response;

namespace DigiBook.Controls.PersonalCenter
{
	public partial class MyClasses : UserControl
	{
		private static Logger logger = LogManager.GetLogger("DigiBook.Controls.PersonalCenter.MyClasses");

		/// <summary>
		/// Position in class_list to select on the next load; it falls back to 0 when no usable
		/// class sits at that position.
		/// </summary>
		private int classSelIndex = 0;

		public MyClasses()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Visible reloads everything; hidden records the current selection so the next load can
		/// restore it.
		/// </summary>
		private void Control_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (IsVisible)
			{
				LoadClassList();
				return;
			}
			classSelIndex = class_list.SelectedIndex;
			Body.Visibility = Visibility.Hidden;
		}

		private void LoadClassList()
		{
			ClassListRequest request = new ClassListRequest();
			ClassListResponse response = RestManager.CallRest<ClassListRequest, ClassListResponse>(request, request.RespType);
			string classId = null;
			// On a failed or null response the old items stay, classId stays null so students are
			// not reloaded, and visibility follows the old item count.
			if (response != null && response.Code == 200)
			{
				class_list.Items.Clear();
				bool isClassSelectedExist = false;
				for (int i = 0; i < response.Body.List.Count; i++)
				{
					ClassListResponse.List clazz = response.Body.List[i];
					// The saved index is matched against the position in the list box, which skips
					// entries without class info, so selection survives reloads as long as the
					// server keeps its order.
					if (classSelIndex == class_list.Items.Count && clazz != null && clazz.AppClass != null)
					{
						classId = clazz.ClassId;
						isClassSelectedExist = true;
					}
					if (clazz != null && clazz.AppClass != null)
					{
						ListBoxItem listBoxItem = new ListBoxItem();
						// The count uses the custom format "0人", so 25 students gives "25人" after
						// the grade and class text.
						listBoxItem.Content = TeachInfo.CaseGrade(clazz.AppClass.GradeBy) + clazz.AppClass.ClazzBy + clazz.Student.Count.ToString("0人");
						// The class id travels in DataContext; the fallback below and
						// Class_MouseLeftButtonDown read it back.
						listBoxItem.DataContext = clazz.ClassId;
						class_list.Items.Add(listBoxItem);
					}
				}
				// Example: saved index 3 with only 2 usable classes selects index 0 and the first
				// item's id.
				if (!isClassSelectedExist && class_list.Items.Count > 0)
				{
					classSelIndex = 0;
					classId = ((ListBoxItem)class_list.Items[0]).DataContext as string;
				}
				class_list.UpdateLayout();
				class_list.SelectedIndex = classSelIndex;
			}
			if (classId != null)
			{
				LoadStudentList(classId);
			}
			if (class_list.Items.Count > 0)
			{
				Body.Visibility = Visibility.Visible;
				EmptyView.Visibility = Visibility.Hidden;
			}
			else
			{
				Body.Visibility = Visibility.Hidden;
				EmptyView.Visibility = Visibility.Visible;
			}
		}

		private void LoadStudentList(string classId)
		{
			try
			{
				// Clearing comes before the null check, so a null id leaves an empty student list.
				student_list.Items.Clear();
				if (classId == null)
				{
					return;
				}
				StudentsRequest request = new StudentsRequest
				{
					ClassId = classId
				};
				StudentsResponse response = RestManager.CallRest<StudentsRequest, StudentsResponse>(request, request.RespType);
				if (response != null && response.Code == 200)
				{
					student_list.DataContext = classId;
					for (int i = 0; i < response.Body.Content.Student.Count; i++)
					{
						StudentsResponse.Student student = response.Body.Content.Student[i];
						ImageListBoxItem listBoxItem = new ImageListBoxItem();
						listBoxItem.Content = student.RealName;
						// Tag holds the user name and DataContext the uuid; DeleteStudent_Click
						// reads both back for the dialog and request.
						listBoxItem.Tag = student.TerminalUserName;
						// Without a portrait the property keeps its registered default image.
						if (student.HeadPortrait != null)
						{
							listBoxItem.ImageSource = student.HeadPortrait;
						}
						listBoxItem.DataContext = student.Uuid;
						student_list.Items.Add(listBoxItem);
					}
				}
				student_list.UpdateLayout();
			}
			catch (Exception ex)
			{
				// Errors are logged and swallowed; students added before the failure stay listed.
				logger.Error(ex);
			}
		}

		private void Class_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (sender is ListBoxItem listBoxItem)
			{
				// Students load on mouse-down of a class item, not on selection change.
				LoadStudentList(listBoxItem.DataContext?.ToString());
			}
		}

		private void DeleteStudent_Click(object sender, RoutedEventArgs e)
		{
			// Climbs from the button through the item template's Grid and Border; if the
			// template's shape changes, no branch matches and the click does nothing.
			if (sender is ImageButton button && button.Parent is Grid grid && grid.Parent is Border border && border.TemplatedParent is ImageListBoxItem item)
			{
				string studentId = item.DataContext?.ToString();
				string userName = item.Tag?.ToString();
				string name = item.Content?.ToString();
				MainWindowNew instance = MainWindowNew.Instance;
				if (instance == null)
				{
					return;
				}
				StudentDelDialog studentDelDialog = instance.customDlgHandler.GetStudentDelDialog();
				studentDelDialog.SetMessage(name, userName);
				// After deleting, the class list reloads so student counts refresh and the
				// selected class's students are fetched again; returning true does not depend on
				// success.
				studentDelDialog.OnSubmit = delegate
				{
					try
					{
						DeleteStudent(studentId);
						student_list.Items.Remove(item);
						classSelIndex = class_list.SelectedIndex;
						LoadClassList();
					}
					catch (Exception ex)
					{
						logger.Error(ex);
					}
					return true;
				};
				studentDelDialog.Show();
			}
		}

		private void DeleteStudent(string studentId)
		{
			DeleteStudentRequest request = new DeleteStudentRequest { StudentId = studentId };
			// The response is not inspected; errors surface only as exceptions caught in the
			// dialog callback.
			RestManager.CallRest<DeleteStudentRequest, DeleteStudentResponse>(request, request.RespType);
		}

		public void Clear()
		{
			// Resets so the next load selects the first class.
			classSelIndex = 0;
			class_list.Items.Clear();
			student_list.Items.Clear();
		}
	}
	public class ImageListBoxItem : ListBoxItem
	{
		public static readonly DependencyProperty ImageSourceProperty;

		public string ImageSource
		{
			get
			{
				return (string)GetValue(ImageSourceProperty);
			}
			set
			{
				SetValue(ImageSourceProperty, value);
			}
		}

		static ImageListBoxItem()
		{
			ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(string), typeof(ImageListBoxItem), new FrameworkPropertyMetadata("/DigiBook;component/Resources/img_head_s1.png", FrameworkPropertyMetadataOptions.AffectsRender));
			// Makes WPF look up a default style keyed by ImageListBoxItem instead of
			// ListBoxItem's.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageListBoxItem), new FrameworkPropertyMetadata(typeof(ImageListBoxItem)));
		}
	}
}
