/*
 * Exercises the partner login that fills GlobalData.User and the form post behind it. It also
 * checks the chapter-file test in the user's book cache, and the SDK login that needs a partner
 * user. Each test calls ServerEnv first so the in-process server is running.
 */
using DigiBook.Entity;
using DigiBook.LANTEVAN.Utils;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace DigiBook.Tests
{
    public class PartnerTests
    {
        [Fact]
        public void LoginAndLoginByProvincePIdFillThePartnerUser()
        {
            // Init's body is empty, but touching ServerEnv runs its static constructor, which
            // starts the server, and TestEnv's, which sets the download path.
            ServerEnv.Init();
            GlobalData.User = null;
            Assert.True(LANTEVANHandler.Login("zhanglaoshi", "Teach@1001"));
            Assert.Equal("u-t-1001", GlobalData.User.UserId);
            Assert.Equal("zhanglaoshi", GlobalData.User.UserName);
            Assert.StartsWith("ac-", GlobalData.User.Code);
            Assert.False(string.IsNullOrEmpty(GlobalData.User.Ticket));

            GlobalData.User = null;
            // Login by id fills UserName with that id, not with the account name.
            Assert.True(LANTEVANHandler.LoginByProvincePId("u-t-1001"));
            Assert.Equal("u-t-1001", GlobalData.User.UserName);

            GlobalData.User = null;
            Assert.False(LANTEVANHandler.LoginByProvincePId("u-s-2001"));
            Assert.False(LANTEVANHandler.Login("nobody", "x"));
            Assert.False(LANTEVANHandler.Login("zhanglaoshi", "wrong"));
            Assert.False(LANTEVANHandler.LoginByProvincePId(""));
            // None of the refused logins above, the empty id included, may leave a user behind.
            Assert.Null(GlobalData.User);
        }

        [Fact]
        public void GetLoginResultPostsTheForm()
        {
            ServerEnv.Init();
            var result = HttpUtils.GetLoginResult(new Dictionary<string, string> { { "username", "zhanglaoshi" }, { "password", "Teach@1001" } });
            Assert.Equal("200", result.State);
            Assert.Equal("u-t-1001", result.LoginData.UserId);
            Assert.StartsWith("ac-", result.LoginData.Code);
            Assert.Equal("zhanglaoshi", result.LoginData.UserName);
        }

        [Fact]
        public void ChapterExistOnlyForAPageInADownloadedChapter()
        {
            ServerEnv.SignIn("listudent", "Study@2001");
            var book = new BookStoreItem { Uuid = "b-math-7a", Version = "3" };
            string folder = Path.Combine(GlobalData.UserBookCacheDir, book.Uuid, book.Version);
            Directory.CreateDirectory(folder);
            // A file named after a chapter id under cache/uuid/version marks that chapter as
            // downloaded; page 30 falls in it, while pages 10 and 200 do not.
            File.WriteAllText(Path.Combine(folder, "ch-m-2.ygb"), "chapter");
            Assert.True(LANTEVANHandler.ChapterExist(book, 30));
            Assert.False(LANTEVANHandler.ChapterExist(book, 10));
            Assert.False(LANTEVANHandler.ChapterExist(book, 200));
        }

        [Fact]
        public void SdkLoginNeedsAPartnerUser()
        {
            ServerEnv.Init();
            GlobalData.User = null;
            // With no partner user the SDK login returns -1; after a partner login it returns 0.
            Assert.Equal(-1, SdkHandler.login());
            Assert.True(LANTEVANHandler.LoginByProvincePId("u-t-1001"));
            Assert.Equal(0, SdkHandler.login());
            Assert.True(SdkHandler.IsLogin());
            SdkHandler.logout();
        }
    }
}
