/*
 * Tests the local SQLite stores for album chapters and page resources, and the Register key-value
 * store, all in the database that TestEnv's download folder fixes for the run. Each test makes a
 * fresh GUID-based book id, so rows left by other tests never match its queries. Several checks
 * compare a whole row as an object array, so every stored field is seen to round-trip.
 */
using DigiBook.Db;
using DigiBook.Entity;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace DigiBook.Tests
{
    public class AlbumChapterDBTests
    {
        /// <summary>
        /// Runs TestEnv's static constructor, so the download path is set before any store first
        /// opens its file.
        /// </summary>
        public AlbumChapterDBTests()
        {
            TestEnv.Init();
        }

        private static string NewBook()
        {
            return "ab-" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Every chapter shares parent p, status 1, not-deleted and ChapterNo 7; only the id, page
        /// range, flags and type vary.
        /// </summary>
        private static AlbumChapter Chapter(string book, string id, int start, int end, bool selected = false, bool downloaded = false, string type = "1")
        {
            return new AlbumChapter { Id = id, ParentId = "p", ChapterType = type, BookId = book, Name = "n" + id, Status = "1", IsDeleted = "0", StartPage = start, EndPage = end, ChapterNo = 7, Selected = selected, Downloaded = downloaded };
        }

        [Fact]
        public void AddExistGetByTypePageAtBothBoundsAndDelete()
        {
            string book = NewBook();
            Assert.False(AlbumChapterDB.ExistByBookId(book));
            Assert.True(AlbumChapterDB.Add(Chapter(book, book + "c1", 10, 20, selected: true)));
            Assert.True(AlbumChapterDB.ExistByBookId(book));

            // Both ends of the range count: pages 10 and 20 match as well as 15.
            foreach (int page in new[] { 10, 15, 20 })
            {
                AlbumChapter got = AlbumChapterDB.GetByTypePage(book, "1", page);
                Assert.Equal(book + "c1", got.Id);
                // The field order here is Downloaded, Selected, Exceptioned, so false, true, false
                // means the chapter is selected only.
                Assert.Equal(new object[] { "p", "1", book, "n" + book + "c1", "1", "0", 10, 20, 7, false, true, false },
                    new object[] { got.ParentId, got.ChapterType, got.BookId, got.Name, got.Status, got.IsDeleted, got.StartPage, got.EndPage, got.ChapterNo, got.Downloaded, got.Selected, got.Exceptioned });
            }
            Assert.Null(AlbumChapterDB.GetByTypePage(book, "1", 9));
            Assert.Null(AlbumChapterDB.GetByTypePage(book, "1", 21));
            // Pages outside 10 to 20, or a different chapter type, give null.
            Assert.Null(AlbumChapterDB.GetByTypePage(book, "2", 15));

            // Overlapping ranges give null, like no match.
            Assert.True(AlbumChapterDB.Add(Chapter(book, book + "c2", 20, 30)));
            // Page 20 lies in both c1 (10-20) and c2 (20-30); page 21 lies only in c2.
            Assert.Null(AlbumChapterDB.GetByTypePage(book, "1", 20));
            Assert.Equal(book + "c2", AlbumChapterDB.GetByTypePage(book, "1", 21).Id);

            Assert.True(AlbumChapterDB.DeleteByBookId(book));
            Assert.False(AlbumChapterDB.ExistByBookId(book));
            // Delete reports false when no row was removed.
            Assert.False(AlbumChapterDB.DeleteByBookId(book));
        }

        [Fact]
        public void AddsIsAllOrNothing()
        {
            string book = NewBook();
            // An empty batch succeeds and writes nothing.
            Assert.True(AlbumChapterDB.Adds(new AlbumChapter[0]));
            Assert.False(AlbumChapterDB.ExistByBookId(book));

            // The null entry throws inside the transaction, so the row before it is rolled back.
            Assert.False(AlbumChapterDB.Adds(new[] { Chapter(book, book + "a", 1, 2), null }));
            Assert.False(AlbumChapterDB.ExistByBookId(book));

            Assert.True(AlbumChapterDB.Adds(new[] { Chapter(book, book + "a", 1, 2), Chapter(book, book + "b", 3, 4) }));
            // Sorted because row order is not what is checked.
            Assert.Equal(new[] { book + "a", book + "b" }, AlbumChapterDB.GetByBookId(book).Select(c => c.Id).OrderBy(s => s));
        }

        [Fact]
        public void SelectedUndownloadedIdsFollowTheUpdatesAndExceptionFlag()
        {
            string book = NewBook();
            string a = book + "a", b = book + "b", c = book + "c";
            // a is selected, b is unselected, and c is selected and downloaded, so only a starts
            // out as selected but undownloaded.
            Assert.True(AlbumChapterDB.Adds(new[] { Chapter(book, a, 1, 2, selected: true), Chapter(book, b, 3, 4), Chapter(book, c, 5, 6, selected: true, downloaded: true) }));
            // Sorted each time so that the comparison ignores row order.
            Func<string[]> ids = () => AlbumChapterDB.GetSelectedUndownloadIds(book).OrderBy(s => s).ToArray();
            Assert.Equal(new[] { a }, ids());

            Assert.True(AlbumChapterDB.UpdateSelectedById(b, true));
            Assert.Equal(new[] { a, b }, ids());
            Assert.True(AlbumChapterDB.UpdateDownloadedById(a, true));
            Assert.Equal(new[] { b }, ids());
            // Updates on an unknown id report false.
            Assert.False(AlbumChapterDB.UpdateDownloadedById(book + "none", true));
            Assert.False(AlbumChapterDB.UpdateSelectedById(book + "none", true));

            // Every selected chapter of the book at once.
            Assert.True(AlbumChapterDB.UpdateSelectedDownloadedById(book, false));
            // The bulk update took the book id and set Downloaded to false on every selected
            // chapter. a, b and c are all selected by now, so all three are listed.
            Assert.Equal(new[] { a, b, c }, ids());
            Assert.True(AlbumChapterDB.UpdateSelectedDownloadedById(book, true));
            Assert.Empty(ids());
            // A book with no rows reports false.
            Assert.False(AlbumChapterDB.UpdateSelectedDownloadedById(NewBook(), true));

            // A failed chapter is flagged and still listed as undownloaded.
            Assert.True(AlbumChapterDB.UpdateDownloadedById(a, false));
            // a was set back to undownloaded just before, so the flag lands on a row that ids()
            // lists.
            Assert.True(AlbumChapterDB.UpdateExceptioned(a));
            Assert.False(AlbumChapterDB.UpdateExceptioned(book + "none"));
            Assert.Equal(new[] { a }, AlbumChapterDB.GetByBookId(book).Where(x => x.Exceptioned).Select(x => x.Id));
            Assert.Equal(new[] { a }, ids());

            // A duplicated id updates both rows but reports false.
            Assert.True(AlbumChapterDB.Add(Chapter(book, a, 7, 8, selected: true)));
            Assert.False(AlbumChapterDB.UpdateDownloadedById(a, true));
            // b and c were set downloaded by the bulk update, so an empty list shows that both a
            // rows were changed.
            Assert.Empty(ids());
        }
    }

    public class JSResDataDBTests
    {
        public JSResDataDBTests()
        {
            TestEnv.Init();
        }

        private static string NewBook()
        {
            return "rb-" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Coordinates are strings and every row has Count 3, so only the id, book, page and type
        /// differ between rows.
        /// </summary>
        private static JSResData Res(string book, string id, int page, int type = 1)
        {
            return new JSResData { TypeId = id, BookId = book, Type = type, Page = page, X = "1.5", Y = "2.5", Notation = "note", Url = "u", OriginUrl = "o", Move = false, Count = 3 };
        }

        [Fact]
        public void AddListByPageAndByPageRange()
        {
            string book = NewBook();
            for (int page = 2; page <= 6; page++)
            {
                // Each page gets its own row, whose id is the book id plus the page number.
                Assert.True(JSResDataDB.Add(Res(book, book + page, page)));
            }

            // Single also checks that page 4 holds exactly one row.
            JSResData got = JSResDataDB.ListByBookIdPage(book, 4).Single();
            Assert.Equal(new object[] { book + "4", book, 1, 4, "1.5", "2.5", "note", "u", "o", false, 3 },
                new object[] { got.TypeId, got.BookId, got.Type, got.Page, got.X, got.Y, got.Notation, got.Url, got.OriginUrl, got.Move, got.Count });
            Assert.Empty(JSResDataDB.ListByBookIdPage(NewBook(), 4));

            Assert.Equal(new[] { 3, 4, 5 }, JSResDataDB.ListByBookIdPageRange(book, 3, 5).Select(r => r.Page).OrderBy(p => p));
            // Both ends of the range are inclusive, and a reversed range gives nothing.
            Assert.Empty(JSResDataDB.ListByBookIdPageRange(book, 5, 3));
        }

        [Fact]
        public void FilterAndOrAscDescThenReusedAfterItRan()
        {
            string book = NewBook();
            Assert.True(JSResDataDB.Adds(new List<JSResData> { Res(book, book + "a", 1, 1), Res(book, book + "b", 2, 2), Res(book, book + "c", 3, 1), Res(book, book + "d", 4, 2) }));

            // Filters can nest: these ORed page conditions join the book condition as a single AND
            // term.
            Filter pages = JSResDataDB.NewFilter().Or("page = 1").Or("page = 3").Or("page = 4");
            Filter filter = JSResDataDB.NewFilter().And("book_id = '" + book + "'").And(pages).Asc("type").Desc("page");
            // Worked order: pages 1, 3 and 4 keep a (type 1), c (type 1) and d (type 2). Type
            // ascending puts c and a first, and page descending puts c (page 3) before a (page 1),
            // then d.
            Assert.Equal(new[] { "c", "a", "d" }, filter.Select().Select(r => r.TypeId.Substring(book.Length)));

            // Select reset the filter, so the same instance takes new conditions.
            Assert.Equal(0, filter.Count);
            // The new conditions form a fresh query for type 2 with the highest page first, giving
            // d (page 4) and then b (page 2).
            filter.And("book_id = '" + book + "'").And("type = 2").Desc("page");
            Assert.Equal(new[] { "d", "b" }, filter.Select().Select(r => r.TypeId.Substring(book.Length)));
            // The Select above cleared the filter again, so only the new unknown-book condition is
            // checked.
            Assert.False(filter.And("book_id = '" + NewBook() + "'").Exist());
        }

        [Fact]
        public void GetByIdNoneOrDuplicateGiveNull()
        {
            string book = NewBook();
            // No row or several rows with the id give null; only a single match returns a row.
            Assert.Null(JSResDataDB.GetById(book + "x"));
            Assert.True(JSResDataDB.Add(Res(book, book + "x", 9)));
            Assert.Equal(9, JSResDataDB.GetById(book + "x").Page);
            Assert.True(JSResDataDB.Add(Res(book, book + "x", 10)));
            Assert.Null(JSResDataDB.GetById(book + "x"));
        }

        [Fact]
        public void UpdatePositionAndDeleteByBookAndById()
        {
            string book = NewBook();
            Assert.True(JSResDataDB.Adds(new List<JSResData> { Res(book, book + "a", 1), Res(book, book + "b", 2) }));

            JSResData moved = Res(book, book + "a", 99);
            moved.X = "10";
            moved.Y = "20";
            moved.Notation = "changed";
            // Only X and Y are written: the stored Notation and Page stay as they were added, as
            // the next assertion shows.
            Assert.True(JSResDataDB.UpdateByBookId(book, moved));
            JSResData got = JSResDataDB.GetById(book + "a");
            Assert.Equal(new[] { "10", "20", "note", "1" }, new[] { got.X, got.Y, got.Notation, got.Page.ToString() });
            Assert.False(JSResDataDB.UpdateByBookId(NewBook(), moved));

            Assert.True(JSResDataDB.DeleteByBookIdAndTypeId(book, book + "a"));
            // A second delete finds nothing and reports false.
            Assert.False(JSResDataDB.DeleteByBookIdAndTypeId(book, book + "a"));
            Assert.Equal(new[] { book + "b" }, JSResDataDB.GetByBookId(book).Select(r => r.TypeId));
            Assert.True(JSResDataDB.DeleteByBookId(book));
            Assert.Empty(JSResDataDB.GetByBookId(book));
            Assert.False(JSResDataDB.DeleteByBookId(book));
        }

        [Fact]
        public void CustomDataRoundTripsThroughTheProtectedFileOnly()
        {
            // A new file name in the run's download folder, so no earlier data is read back.
            string path = Path.Combine(TestEnv.DownloadDir, Guid.NewGuid().ToString("N") + ".db");
            // Maps each column name to its SQL type.
            var table = new Dictionary<string, string> { { "name", "TEXT" }, { "age", "INTEGER" } };
            var rows = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object> { { "name", "Li" }, { "age", 12 } },
                new Dictionary<string, object> { { "name", "Wang" }, { "age", 13 } },
            };
            Assert.True(JSResDataDB.SaveCustomData(path, table, rows));

            var read = JSResDataDB.LoadCustomData(path, new List<string> { "name", "age" });
            // Sorted because row order is not what is checked.
            Assert.Equal(new[] { "Li:12", "Wang:13" }, read.Select(r => r["name"] + ":" + r["age"]).OrderBy(s => s));
            // A field that is not a column makes the whole read null.
            Assert.Null(JSResDataDB.LoadCustomData(path, new List<string> { "name", "missing" }));

            using (var conn = new SQLiteConnection("Data Source=" + path + "; Version=3;"))
            {
                conn.Open();
                var cmd = new SQLiteCommand("select count(*) from ExportTool", conn);
                // A plain connection without a password cannot query the ExportTool table, so the
                // data is not readable as an ordinary SQLite file.
                Assert.Throws<SQLiteException>(() => cmd.ExecuteScalar());
            }
        }
    }

    public class RegisterTests
    {
        public RegisterTests()
        {
            TestEnv.Init();
        }

        [Fact]
        public void SetValueReplacesAndGetValueReadsIt()
        {
            Register.SetValue("TestValue", "one");
            Register.SetValue("TestValue", "two");
            // The second SetValue replaces the first rather than adding another value.
            Assert.Equal("two", Register.GetValue("TestValue"));
            // A random key name ensures the key was never set, so the read gives null.
            Assert.Null(Register.GetValue("Unset" + Guid.NewGuid().ToString("N")));
        }
    }
}
