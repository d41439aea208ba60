using DigiBook.Bussiness;
using DigiBook.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Util.DB;
using Util.DB.Entity;
using Util.Http.Entity;
using Xunit;

namespace DigiBook.Tests
{
    public class BookIEMngTests
    {
        /// <summary>
        /// Wraps the event-based manager in a task that finishes when BookIECompleted fires.
        /// TrySetResult tolerates a second raise of the event. RunContinuationsAsynchronously keeps
        /// the awaiting test from resuming on the thread that raised it.
        /// </summary>
        private static Task<BookIEMng> Run(Action<BookIEMng> start)
        {
            var done = new TaskCompletionSource<BookIEMng>(TaskCreationOptions.RunContinuationsAsynchronously);
            var mng = new BookIEMng();
            // Subscribed before start runs, so a completion raised synchronously inside
            // ExportAsync or ImportAsync is still caught.
            mng.BookIECompleted += sender => done.TrySetResult((BookIEMng)sender);
            start(mng);
            return done.Task;
        }

        [Fact]
        public async Task ExportedBookImportsForAnotherUserThenExistsAndMissingFileIsReported()
        {
            TestEnv.Init();
            DBEngine.Init();
            string bookId = "ie-book-" + Guid.NewGuid().ToString("N");
            string bookDir = Path.Combine(DigiContext.BookDownloadDir, bookId);
            Directory.CreateDirectory(Path.Combine(bookDir, "chapters"));
            File.WriteAllText(Path.Combine(bookDir, bookId + ".pdf"), "pdf body");
            File.WriteAllText(Path.Combine(bookDir, "chapters", "c1.ygb"), "chapter one");
            string msg;
            var book = new Book { Uuid = bookId, BookName = "Maths " + bookId, IssueVersion = "v1", Cover = "http://127.0.0.1:18080/cover/1.png" };
            Assert.True(DBEngine.BookDao.Insert(book, out msg), msg);
            Assert.True(DBEngine.ChapterDao.Inserts(new[]
            {
                new Chapter { Uuid = bookId + "-c1", BookId = bookId, Name = "One", StartPage = 1, EndPage = 10 },
                new Chapter { Uuid = bookId + "-c2", BookId = bookId, Name = "Two", StartPage = 11, EndPage = 20 },
            }, out msg), msg);
            // The exporter holds only chapter c1. The importer is later expected to have exactly
            // one user chapter, so the package carries this selection over to the new user.
            Assert.True(DBEngine.UserChapterDao.Inserts(new[] { new UserChapter { UserId = "exporter", BookId = bookId, ChapterId = bookId + "-c1" } }, out msg), msg);
            Assert.True(DBEngine.UserBookDao.Inserts(new[] { new UserBook { UserId = "exporter", BookId = bookId, LastUpdateTime = 1 } }, out msg), msg);

            DigiContext.CurrentUser = new Account { Uuid = "exporter", UserName = "exporter-name" };
            string outDir = Path.Combine(TestEnv.DownloadDir, "export-" + bookId);
            Directory.CreateDirectory(outDir);
            var export = await Run(m => m.ExportAsync(new List<Book> { book }, outDir));
            Assert.Null(export.IEStatus);
            // The package is named after BookName, not the book id.
            string gepbook = Path.Combine(outDir, book.BookName + ".gepbook");
            Assert.True(File.Exists(gepbook));

            // Removing the book folder before importing proves the files read back at the asserts
            // below come from the package.
            Directory.Delete(bookDir, true);
            // The book row still exists here. The import succeeds because the importer has no user
            // book yet.
            DigiContext.CurrentUser = new Account { Uuid = "importer", UserName = "importer-name" };
            var import = await Run(m => m.ImportAsync(new[] { gepbook }));
            Assert.Null(import.IEStatus);
            Assert.Equal(bookId, import.BookId);
            Assert.Equal("chapter one", File.ReadAllText(Path.Combine(bookDir, "chapters", "c1.ygb")));
            Assert.Equal("pdf body", File.ReadAllText(DigiUtil.GetBookPDFullName(bookId)));
            Book back;
            Assert.True(DBEngine.BookDao.Get(bookId, out back, out msg), msg);
            Assert.Equal(book.Cover, back.Cover);
            List<Chapter> chapters;
            Assert.True(DBEngine.ChapterDao.ListByBook(bookId, out chapters, out msg));
            Assert.Equal(new[] { "One", "Two" }, chapters.ConvertAll(c => c.Name));
            List<UserChapter> ucs;
            Assert.True(DBEngine.UserChapterDao.ListByUserAndBook("importer", bookId, out ucs, out msg));
            Assert.Single(ucs);
            PageResult<Book> shelf;
            Assert.True(DBEngine.BookDao.ListByUser("importer", 1, 10, out shelf, out msg));
            Assert.Contains(shelf.Records, b => b.Uuid == bookId);

            // The importer now owns the book, so the same package is refused as existing.
            var again = await Run(m => m.ImportAsync(new[] { gepbook }));
            Assert.Equal(BookIEMng.IE_STATUS_BOOK_EXISTS, again.IEStatus);

            // A book folder without its database rows is not packed.
            var unknown = new Book { Uuid = "ie-none-" + Guid.NewGuid().ToString("N"), BookName = "Unknown", IssueVersion = "v1" };
            // Only the folder exists, with no book or chapter rows. Export must fail with a
            // database error and write no package.
            Directory.CreateDirectory(Path.GetDirectoryName(DigiUtil.GetBookPDFullName(unknown.Uuid)));
            var notPacked = await Run(m => m.ExportAsync(new List<Book> { unknown }, outDir));
            Assert.Equal(BookIEMng.IE_STATUS_DB_ERROR, notPacked.IEStatus);
            Assert.False(File.Exists(Path.Combine(outDir, "Unknown.gepbook")));

            // A path that does not exist is reported before any reading is attempted.
            var missing = await Run(m => m.ImportAsync(new[] { Path.Combine(outDir, "none.gepbook") }));
            Assert.Equal(BookIEMng.IE_STATUS_SRC_NOT_EXISTS, missing.IEStatus);

            // A renamed JPEG: its header reads as a negative length.
            string jpeg = Path.Combine(outDir, "photo.gepbook");
            File.WriteAllBytes(jpeg, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46 });
            var broken = await Run(m => m.ImportAsync(new[] { jpeg }));
            Assert.Equal(BookIEMng.IE_STATUS_BOOK_EXCEPTION, broken.IEStatus);
        }
    }
}
