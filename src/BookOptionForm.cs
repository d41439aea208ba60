/*
 * Builds a WPF filter panel with four rows of buttons (publisher, period, grade, subject) and
 * raises OnBookOption with the current BookOptionInfo when a click picks a new value in a row. The
 * option lists come either from a bookshelf collection through resetData4Bookshelf, or from a JSON
 * filter payload that initcachedata caches and that resettocache and resetData4Bookstore copy into
 * the working lists. InitWrapPanel rebuilds a row's buttons, and each click handler restyles the
 * row, stores the picked value and fires the event. The "全部" button maps to an empty string, so an
 * empty field in BookOptionInfo means that row is unfiltered. SwitchMode swaps which
 * BookOptionInfo instance holds the selections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace DigiBook
{
    /// <summary>
    /// Interaction logic for BookOptionForm.xaml
    /// </summary>
    public partial class BookOptionForm : UserControl
    {
        #region 事件委托
        /// <summary>
        /// Subscribers receive the current bookOptionInfo field that the click handlers have just
        /// updated.
        /// </summary>
        internal delegate void BookOptionDelegate(BookOptionInfo bookOptionInfo);
        /// <summary>
        /// Raised only through doOption; having no subscriber is tolerated there.
        /// </summary>
        internal event BookOptionDelegate OnBookOption;
        #endregion

        #region 成员变量  
        /// <summary>
        /// Working selection whose Fuzzy, Section, Grade and Subject values are passed as lastVal
        /// when rows are rebuilt, so the chosen button stays highlighted.
        /// </summary>
        private BookOptionInfo bookOptionInfo = new BookOptionInfo();
        private BookOptionInfo bookOptionInfo4Shelf = new BookOptionInfo();
        /// <summary>
        /// Holds the selection set aside by SwitchMode(Store) and handed back by any other mode.
        /// </summary>
        private BookOptionInfo bookOptionInfo4Store = new BookOptionInfo();
        /// <summary>
        /// Publisher names for the first row, refilled by both reset paths.
        /// </summary>
        private List<string> fuzzyArr = new List<string>();
        /// <summary>
        /// Publisher list from the last successful initcachedata; it stays null until then, which
        /// resettocache checks.
        /// </summary>
        private List<string> cachefuzzy = null;
        /// <summary>
        /// Working association list read by InitSections, InitGrades, InitSubjects and
        /// ResetGradeArr.
        /// </summary>
        private List<AssociationsItem> sectionGradesDic = new List<AssociationsItem>();
        /// <summary>
        /// Associations from the last successful initcachedata, copied into sectionGradesDic on
        /// each reset.
        /// </summary>
        private List<AssociationsItem> cachesectionGradesDic = new List<AssociationsItem>();
        #endregion

        #region 对外方法
        public BookOptionForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 更新我的课程数据
        /// </summary>
        /// <param name="myBookList"></param>
        public void resetData4Bookshelf(ObservableCollection<Util.DB.Entity.Book> myBookList)
        {
            // The working lists are cleared first so repeated calls do not pile up entries.
            fuzzyArr?.Clear();
            sectionGradesDic?.Clear();
            // These start empty, so an empty book list leaves each row with only its "全部" button
            // through InitWrapPanel's else branch.
            List<string> sectionArr = new List<string>(), SubjectArr = new List<string>(), GradeArr = new List<string>();
            if (myBookList.Count > 0)
            {
                //出版社
                var pressSet = myBookList.Select(d => d.Publisher).Distinct();
                //学期
                sectionArr = myBookList.Select(d => d.Period).Distinct().ToList();
                //学科
                SubjectArr = myBookList.Select(d => d.Subject).Distinct().ToList();
                //年级
                GradeArr = myBookList.Select(d => d.Grade).Distinct().ToList();
                // The cached associations are still loaded here because ResetGradeArr uses them
                // when a period button is clicked.
                sectionGradesDic.AddRange(cachesectionGradesDic);
                foreach (var pressArr in pressSet)
                {
                    // One Publisher value may hold several names separated by CRLF; each becomes
                    // its own entry, and the Contains check drops repeats, so "A\r\nB" and "B"
                    // yield A and B.
                    var tempArr = pressArr.Split(new string[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
                    foreach (var temp in tempArr)
                    {
                        if (!fuzzyArr.Contains(temp))
                        {
                            fuzzyArr.Add(temp);
                        }
                    }
                }
            }
            //初始化
            InitWrapPanel(wpFuzzy, fuzzyArr, 120, btnFuzzy0_Click, bookOptionInfo.Fuzzy);
            // Each row is rebuilt with the stored selection so a previously chosen value stays
            // highlighted if it is still listed.
            InitWrapPanel(wpSection, sectionArr, 80, btnSection0_Click, bookOptionInfo.Section);
            InitWrapPanel(wpGrade, GradeArr, 80, btnGrade0_Click, bookOptionInfo.Grade);
            InitWrapPanel(wpSubject, SubjectArr, 80, btnSubject0_Click, bookOptionInfo.Subject);
        }

        /// <summary>
        /// 重置筛选数据以供电子书城
        /// </summary>
        public void resetData4Bookstore()
        {
            // The cache must be copied into the working lists before Init builds the rows from
            // them.
            resettocache();
            Init();
        }

        /// <summary>
        /// 初始化缓存中数据
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool initcachedata(string entity)
        {
            // Any exception returns false; parse failures happen before the caches are touched, so
            // those leave the previous cache in place.
            try
            {
                if (string.IsNullOrEmpty(entity))
                {
                    return false;
                }
                // Parsing runs in two stages: the outer envelope first, then Data.Filtrate, which
                // is itself a JSON string, as FiltrateData.
                BookPagesPress press = Newtonsoft.Json.JsonConvert.DeserializeObject<BookPagesPress>(entity);
                FiltrateData tempFiltrateData = Newtonsoft.Json.JsonConvert.DeserializeObject<FiltrateData>(press.Data.Filtrate);
                cachefuzzy?.Clear();
                cachefuzzy = tempFiltrateData.Presses;
                cachesectionGradesDic?.Clear();
                // This list is kept and refilled, while cachefuzzy is replaced by the deserialized
                // Presses list.
                cachesectionGradesDic.AddRange(tempFiltrateData.Associations);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// 重置筛选模块以供电子书城
        /// </summary>
        internal void resettocache()
        {
            // Entries are copied with AddRange, so clearing the working lists later leaves the
            // caches intact.
            fuzzyArr?.Clear();
            sectionGradesDic?.Clear();
            if (cachefuzzy != null)
            {
                fuzzyArr.AddRange(cachefuzzy);
            }
            if (cachesectionGradesDic.Count > 0)
            {
                sectionGradesDic.AddRange(cachesectionGradesDic);
            }
            
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 切换筛选模式
        /// </summary>
        public void SwitchMode(OpitonMode targetMode)
        {
            // Store saves the current selection and starts an empty one; any other mode brings
            // back the saved instance, which both fields then share. Example: pick a grade, switch
            // to Store, and the selection is empty; switch back and that grade returns. Only data
            // changes here; the buttons show it after the next rebuild.
            switch (targetMode)
            {
                case OpitonMode.Store:
                    this.bookOptionInfo4Store = this.bookOptionInfo;
                    this.bookOptionInfo = new BookOptionInfo();
                    break;
                default:
                    this.bookOptionInfo = this.bookOptionInfo4Store;
                    break;
            }
        }

        /// <summary>
        /// 初始化筛选视图
        /// </summary>
        private void Init()
        {
            // The rows are built independently from fuzzyArr and sectionGradesDic.
            InitFuzzies();
            InitSections();
            InitGrades();
            InitSubjects();
        }

        /// <summary>
        /// 初始化出版单位
        /// </summary>
        private void InitFuzzies()
        {
            InitWrapPanel(wpFuzzy, fuzzyArr, 120, btnFuzzy0_Click, bookOptionInfo.Fuzzy);
        }

        /// <summary>
        /// 初始化学期
        /// </summary>
        private void InitSections()
        {
            // Period buttons come from each association's Grade key; a "全部" key is skipped by
            // InitWrapPanel.
            var sectionArr = sectionGradesDic.Select(d => d.Grade).ToList();
            InitWrapPanel(wpSection, sectionArr, 80, btnSection0_Click, bookOptionInfo.Section);
        }

        /// <summary>
        /// 初始化年级
        /// </summary>
        private void InitGrades()
        {
            // Only class names under the association keyed "全部" are listed; without such an entry
            // the row holds just the "全部" button.
            var gradeArr = sectionGradesDic?.Where(f=>f.Grade== "全部").SelectMany(d=>d.Classes).Select(e => e.ClassName).ToList();
            InitWrapPanel(wpGrade, gradeArr, 80, btnGrade0_Click, bookOptionInfo.Grade);
        }

        /// <summary>
        /// 初始化科目
        /// </summary>
        private void InitSubjects()
        {
            // Subjects come from the first class of the first association only; with no classes,
            // FirstOrDefault yields null and the row gets just "全部".
            var SubjectArr = sectionGradesDic.SelectMany(d => d.Classes).Select(e => e.Subjects).FirstOrDefault()?.ToList();
            InitWrapPanel(wpSubject, SubjectArr, 80, btnSubject0_Click, bookOptionInfo.Subject);
        }

        /// <summary>
        /// 初始化动态生成的视图
        /// </summary>
        /// <param name="wp"></param>
        /// <param name="contents"></param>
        /// <param name="width"></param>
        /// <param name="routedEventHandler"></param>
        /// <param name="lastVal"></param>
        private void InitWrapPanel(WrapPanel wp, List<string> contents, int width, RoutedEventHandler routedEventHandler, string lastVal = "")
        {
            #region 初始选中
            // The "全部" button starts highlighted and is demoted when a later button matches
            // lastVal; it has no Width or DataContext.
            Button firstbutton = new Button
            {
                VerticalAlignment = VerticalAlignment.Top,
                Content = "全部",
                Style = this.Resources["menu_btnStyle"] as Style
            };
            firstbutton.Click += routedEventHandler;
            #endregion
            // Old buttons are dropped together with the handlers attached to them.
            wp.Children?.Clear();
            if (contents?.Count > 0)
            {
                foreach (var vale in contents)
                {
                    // "全部" entries in the data are skipped so the row keeps a single leading "全部"
                    // button.
                    if (vale != "全部")
                    {
                        Button btn = new Button();
                        btn.Content = vale;
                        btn.Width = width;
                        btn.VerticalAlignment = VerticalAlignment.Top;
                        btn.DataContext = vale;
                        btn.Click += routedEventHandler;

                        // Example: lastVal "三年级" highlights that button and switches "全部" to the
                        // normal style.
                        if (lastVal == vale)
                        {
                            btn.Style = this.Resources["menu_btnStyle"] as Style;
                            firstbutton.Style = this.Resources["normal_btnStyle"] as Style;
                        }
                        else
                        {
                            btn.Style = this.Resources["normal_btnStyle"] as Style;
                        }
                        wp.Children.Add(btn);
                    }
                }
                // Inserted after the loop at index 0 so "全部" leads the row.
                wp.Children.Insert(0, firstbutton);
            }
            else
            {
                wp.Children.Add(firstbutton);
            }
        }

        /// <summary>
        /// 快速筛选选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFuzzy0_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn is null)
            {
                return;
            }
            // The value is read from the trimmed button text, and "全部" becomes "".
            string dataVal = getOptionItemValue(btn.Content.ToString().Trim());
            // Clicking the value that is already selected changes nothing and raises no event.
            if (dataVal != bookOptionInfo.Fuzzy)
            {
                // Only the first highlighted button is demoted, because the loop breaks after one.
                foreach (UIElement wpitem in wpFuzzy.Children)
                {
                    if (wpitem is null || !(wpitem is Button))
                    {
                        continue;
                    }
                    if (((Button)wpitem).Style == this.Resources["menu_btnStyle"] as Style)
                    {
                        ((Button)wpitem).Style = this.Resources["normal_btnStyle"] as Style;
                        break;
                    }
                }

                // The clicked button is highlighted after the old one is demoted.
                btn.Style = this.Resources["menu_btnStyle"] as Style;
                bookOptionInfo.Fuzzy = dataVal;
                doOption();
            }
        }

        /// <summary>
        /// 学期筛选选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSection0_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn is null)
            {
                return;
            }
            string dataVal = getOptionItemValue(btn.Content.ToString().Trim());
            if (dataVal != bookOptionInfo.Section)
            {
                foreach (UIElement wpitem in wpSection.Children)
                {
                    if (wpitem is null || !(wpitem is Button))
                    {
                        continue;
                    }
                    if (((Button)wpitem).Style == this.Resources["menu_btnStyle"] as Style)
                    {
                        ((Button)wpitem).Style = this.Resources["normal_btnStyle"] as Style;
                        break;
                    }
                }

                btn.Style = this.Resources["menu_btnStyle"] as Style;
                bookOptionInfo.Section = dataVal;
                // The grade row is narrowed to the new period while bookOptionInfo.Grade keeps its
                // previous value.
                ResetGradeArr(dataVal);
                doOption();
            }
        }

        /// <summary>
        /// 切换学期，重置年级
        /// </summary>
        /// <param name="section"></param>
        private void ResetGradeArr(string section)
        {
            List<string> gradeArr = null;
            // An empty or "全部" period shows every association's classes; otherwise only classes
            // under the association whose Grade equals the period, e.g. a period with classes X
            // and Y leaves only X, Y and "全部" visible.
            if (string.IsNullOrEmpty(section) || section.Trim() == "全部")
            {
                gradeArr = sectionGradesDic?.SelectMany(e => e.Classes)?.Select(f => f.ClassName)?.ToList();
            }
            else
            {
                gradeArr = sectionGradesDic?.Where(d => d.Grade == section)?.SelectMany(e => e.Classes)?.Select(f => f.ClassName)?.ToList();
            }

            // Buttons are only shown or collapsed, not rebuilt, so their styles and handlers stay
            // as they are.
            foreach (var bitem in wpGrade.Children)
            {
                Button btnItem = bitem as Button;
                // Buttons whose text is in gradeArr are shown and the others hidden; the leading
                // "全部" button always stays.
                if (gradeArr.Exists(o => o == (string)btnItem.Content) || (string)btnItem.Content == "全部")
                {
                    btnItem.Visibility = Visibility.Visible;
                }
                else
                {
                    btnItem.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 年级筛选选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGrade0_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn is null)
            {
                return;
            }
            string dataVal = getOptionItemValue(btn.Content.ToString().Trim());
            if (dataVal != bookOptionInfo.Grade)
            {
                foreach (UIElement wpitem in wpGrade.Children)
                {
                    if (wpitem is null || !(wpitem is Button))
                    {
                        continue;
                    }
                    if (((Button)wpitem).Style == this.Resources["menu_btnStyle"] as Style)
                    {
                        ((Button)wpitem).Style = this.Resources["normal_btnStyle"] as Style;
                        break;
                    }
                }

                btn.Style = this.Resources["menu_btnStyle"] as Style;
                bookOptionInfo.Grade = dataVal;
                doOption();
            }
        }

        /// <summary>
        /// 科目筛选选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSubject0_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn is null)
            {
                return;
            }
            string dataVal = getOptionItemValue(btn.Content.ToString().Trim());
            if (dataVal != bookOptionInfo.Subject)
            {
                foreach (UIElement wpitem in wpSubject.Children)
                {
                    if (wpitem is null || !(wpitem is Button))
                    {
                        continue;
                    }
                    if (((Button)wpitem).Style == this.Resources["menu_btnStyle"] as Style)
                    {
                        ((Button)wpitem).Style = this.Resources["normal_btnStyle"] as Style;
                        break;
                    }
                }
                btn.Style = this.Resources["menu_btnStyle"] as Style;
                bookOptionInfo.Subject = dataVal;
                doOption();
            }
        }
        /// <summary>
        /// 执行筛选逻辑
        /// </summary>
        private void doOption()
        {
            // Called after the field update, so subscribers see the new value.
            OnBookOption?.Invoke(bookOptionInfo);
        }

        /// <summary>
        /// 获取筛选内容 除去“全部”
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private string getOptionItemValue(string val)
        {
            // Comparison and result both use trimmed text, so " 全部 " also maps to "".
            if (val.Trim() != "全部")
            {
                return val.Trim();
            }
            return "";
        }
        #endregion
    }

}
