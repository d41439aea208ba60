using DigiBook.Bussiness;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Util.DB;
using Util.DB.Entity;

namespace DigiBook.Controls.Browser
{
    /// <summary>
    /// The bookshelf: the signed-in user's books as cards (cover and name), filtered by the
    /// BookOptionForm above them.
    /// </summary>
    public partial class DigiBookShelf : UserControl
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger(typeof(DigiBookShelf).FullName);

        private const double CardWidth = 150;

        private ObservableCollection<Book> myBooks = new ObservableCollection<Book>();

        /// <summary>
        /// The filter last chosen in bookOptionForm.
        /// </summary>
        private BookOptionInfo bookOption = new BookOptionInfo();

        public DigiBookShelf()
        {
            InitializeComponent();
            bookOptionForm.OnBookOption += BookOptionForm_OnBookOption;
            ImageQueue.OnComplete += ImageQueue_OnComplete;
        }

        /// <summary>
        /// Loads the signed-in user's books and shows them.
        /// </summary>
        public void InitGEPMyBook()
        {
            PageResult<Book> result;
            string msg;
            myBooks.Clear();
            if (DBEngine.BookDao.ListByUser(DigiContext.CurrentUser.Uuid, 1, 10000, out result, out msg))
            {
                foreach (Book book in result.Records)
                {
                    myBooks.Add(book);
                }
            }
            else
            {
                logger.Error(msg);
            }
            bookOptionForm.resetData4Bookshelf(myBooks);
            ShowBooks();
            ShowFirstBookTip();
        }

        /// <summary>
        /// Empties the shelf.
        /// </summary>
        public void Logout()
        {
            myBooks.Clear();
            bookOptionForm.resetData4Bookshelf(myBooks);
            wpBooks.Children.Clear();
        }

        private void DigiBookShelf_Loaded(object sender, RoutedEventArgs e)
        {
            InitGEPMyBook();
        }

        private void DigiBookShelf_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ShowFirstBookTip();
        }

        private void BookOptionForm_OnBookOption(BookOptionInfo bookOptionInfo)
        {
            bookOption = bookOptionInfo;
            ShowBooks();
        }

        private void ImageQueue_OnComplete(Image image, string url, BitmapImage bitmap)
        {
            image.Source = bitmap;
        }

        /// <summary>
        /// The name's button takes the book off the shelf.
        /// </summary>
        private void BookName_Btclicks(ScrollingTextBlock s)
        {
            myBooks.Remove(s.Tag as Book);
            bookOptionForm.resetData4Bookshelf(myBooks);
            ShowBooks();
            ShowFirstBookTip();
        }

        /// <summary>
        /// Builds a card for each book that matches the filter.
        /// </summary>
        private void ShowBooks()
        {
            wpBooks.Children.Clear();
            foreach (Book book in myBooks.Where(Matches))
            {
                Image cover = new Image { Width = CardWidth, Height = 200, Stretch = Stretch.Uniform };
                ScrollingTextBlock name = new ScrollingTextBlock { Width = CardWidth, Height = 30, Tag = book };
                name.tbContent.Text = book.BookName;
                name.Btclicks += BookName_Btclicks;
                StackPanel card = new StackPanel { Width = CardWidth, Margin = new Thickness(10) };
                card.Children.Add(cover);
                card.Children.Add(name);
                wpBooks.Children.Add(card);
                ImageQueue.Queue(cover, book.Cover, book.Uuid);
            }
        }

        /// <summary>
        /// True when every chosen value (empty = any) fits the book. A publisher entry may hold
        /// several names separated by CRLF.
        /// </summary>
        private bool Matches(Book book)
        {
            return (string.IsNullOrEmpty(bookOption.Fuzzy)
                    || (book.Publisher ?? "").Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Contains(bookOption.Fuzzy))
                && (string.IsNullOrEmpty(bookOption.Section) || book.Period == bookOption.Section)
                && (string.IsNullOrEmpty(bookOption.Grade) || book.Grade == bookOption.Grade)
                && (string.IsNullOrEmpty(bookOption.Subject) || book.Subject == bookOption.Subject);
        }

        /// <summary>
        /// Shows the first-book hint over a visible empty shelf.
        /// </summary>
        private void ShowFirstBookTip()
        {
            if (IsVisible && myBooks.Count == 0)
            {
                Toast4FirstBook.Show(shelfGrid, new Dictionary<DependencyProperty, object> { { Grid.RowSpanProperty, 2 } });
            }
        }
    }
}
