using DigiBook.Bussiness;
using DigiBook.Entity;
using DigiBook.LANTEVAN.Utils;
using DigiBook.Utils;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Util.Http.Entity;
using Xunit;

namespace DigiBook.Tests
{
    public class AccountUtilsTests
    {
        [Fact]
        public void UpdateSavesEncryptedAccountsThatLoadBackMostRecentFirstAndDeleteRemovesOne()
        {
            TestEnv.Init();
            // The file is deleted first so accounts left by an earlier run cannot change the order
            // or the IsNewLogin results checked below.
            string file = Path.Combine(GlobalData.GetCurrentPath(), "Users", "log.log");
            if (File.Exists(file))
                File.Delete(file);
            GlobalData.UserLogs = new List<LoginInfoModel>();
            DigiContext.CurrentUser = new Account { UserName = "alice" };

            AccountUtils.Update("alice", "pw-a", "tok-a");
            Assert.True(DigiContext.CurrentUser.IsNewLogin);
            // The pauses keep the login times apart, which the most-recent-first order asserted
            // below depends on.
            Thread.Sleep(20);
            DigiContext.CurrentUser = new Account { UserName = "bob" };
            AccountUtils.Update("bob", "pw-b", "tok-b");
            Assert.True(DigiContext.CurrentUser.IsNewLogin);
            Thread.Sleep(20);
            DigiContext.CurrentUser = new Account { UserName = "alice" };
            AccountUtils.Update("alice", "pw-a2", "tok-a2");
            // alice logs in a second time, so she is not new, and her entry moves ahead of bob's.
            Assert.False(DigiContext.CurrentUser.IsNewLogin);

            // The file holds Base64 text, and even decoded it must not show the user name or the
            // password.
            string json = Base64.DecodeBase64(File.ReadAllText(file));
            Assert.DoesNotContain("alice", json);
            Assert.DoesNotContain("pw-a2", json);

            GlobalData.UserLogs = new List<LoginInfoModel>();
            AccountUtils.Load();
            Assert.Equal(new[] { "alice", "bob" }, GlobalData.UserLogs.ConvertAll(u => u.UserName));
            Assert.Equal("pw-a2", GlobalData.UserLogs[0].Password);
            Assert.Equal("tok-a2", GlobalData.UserLogs[0].Token);
            Assert.Equal("", GlobalData.UserLogs[1].Password);
            Assert.Equal("tok-b", GlobalData.UserLogs[1].Token);

            AccountUtils.Delete(GlobalData.UserLogs[1]);
            // The list is cleared so that what follows comes only from the file that Delete
            // rewrote.
            GlobalData.UserLogs = new List<LoginInfoModel>();
            AccountUtils.Load();
            Assert.Equal(new[] { "alice" }, GlobalData.UserLogs.ConvertAll(u => u.UserName));
        }
    }
}
