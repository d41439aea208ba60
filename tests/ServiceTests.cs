/*
 * Covers the message, edu and context services a signed-in user relies on: notice counts and
 * paging, edu check-in, endpoint refresh, version lookup, and DigiContext's request and response
 * hooks. The message test reads, deletes and re-counts in one sequence, so each step's expected
 * counts follow from the step before. InitHeaders runs after each sign-in or token change with a
 * handler that rethrows, so a failed request fails the test.
 */
using DGBusinessContext;
using DigiBook.Bussiness;
using DigiBook.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Util.Http.Entity;
using Xunit;

namespace DigiBook.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Returns the counts in a fixed order: notices, edu, then interaction.
        /// </summary>
        private static int[] Unread()
        {
            var data = MsgReq.FetchNoticeUnreadCount("").Data;
            return new[] { data.NoticeCount, data.EduCount, data.ComCount };
        }

        [Fact]
        public void MessagesPageReadAndDeleteWithCountsFollowing()
        {
            ServerEnv.SignIn("zhanglaoshi", "Teach@1001");
            MsgReq.InitHeaders(ex => throw ex);
            Assert.Equal(new[] { 2, 2, 1 }, Unread());

            // Arguments are type, page and page size. Type 0 lists the newest first, and Total is
            // a string holding the count over all pages.
            var notices = MsgReq.ListNotices("0", 1, 2);
            Assert.Equal(new[] { "n-003", "n-002" }, notices.Data.Select(n => n.Id));
            Assert.Equal("3", notices.Total);
            Assert.Equal(new[] { "n-001" }, MsgReq.ListNotices("0", 2, 2).Data.Select(n => n.Id));
            Assert.Equal(new[] { "n-012", "n-011" }, MsgReq.ListNotices("1", 1, 10).Data.Select(n => n.Id));
            var interaction = MsgReq.ListNotices("2", 1, 10).Data;
            Assert.Equal("谢谢老师", interaction[0].Remark);
            Assert.Equal("李同学", interaction[1].SenderName);

            Assert.Equal(200, MsgReq.ReadNotice("n-002", "0").Code);
            Assert.Equal(new[] { 1, 2, 1 }, Unread());
            // A null id reads every notice of the given type, here both edu ones, so the edu count
            // goes from 2 to 0.
            Assert.Equal(200, MsgReq.ReadNotice(null, "1").Code);
            Assert.Equal(new[] { 1, 0, 1 }, Unread());
            Assert.Equal(404, MsgReq.ReadNotice("n-101", "0").Code);

            // n-003 was the last unread notice, since n-002 was read above, so the notice count
            // drops from 1 to 0.
            Assert.Equal(200, MsgReq.DeleteNotice("n-003", "0").Code);
            Assert.Equal(new[] { 0, 0, 1 }, Unread());
            // A null id deletes everything of type 2, which empties that list and its count.
            Assert.Equal(200, MsgReq.DeleteNotice(null, "2").Code);
            Assert.Equal(new[] { 0, 0, 0 }, Unread());
            Assert.Empty(MsgReq.ListNotices("2", 1, 10).Data);
            Assert.Equal(new[] { "n-001", "n-002" }, MsgReq.ListNotices("0", 1, 10).Data.Select(n => n.Id).OrderBy(i => i));

            UseSecondPhaseToken("tk-unknown");
            Assert.Null(MsgReq.FetchNoticeUnreadCount("").Data);
        }

        /// <summary>
        /// Sets the token first and then rebuilds the headers, the same order used after a sign-in.
        /// </summary>
        private static void UseSecondPhaseToken(string token)
        {
            DigiBook.Entity.GlobalData.SecondPhaseToken = token;
            MsgReq.InitHeaders(ex => throw ex);
        }

        [Fact]
        public void EduCheckInRefusesRestrictedUsersAndEndpointsRefresh()
        {
            Account teacher = ServerEnv.SignIn("zhanglaoshi", "Teach@1001");
            Assert.True(EduRequest.EduLogin(teacher.Uuid, out string errMsg));
            Assert.True(EduRequest.EduLogin_2(teacher.Uuid, out errMsg));
            Assert.False(EduRequest.EduLogin_2("u-nobody", out errMsg));
            // An unknown uuid fails too, but with an error other than the restricted one, so the
            // two cases stay apart.
            Assert.NotEqual("CheckInRestricted", errMsg);

            Account restricted = ServerEnv.SignIn("chenlaoshi", "Limit@3001");
            Assert.False(EduRequest.EduLogin(restricted.Uuid, out errMsg));
            Assert.Equal("CheckInRestricted", errMsg);
            Assert.False(EduRequest.EduLogin_2(restricted.Uuid, out errMsg));
            Assert.Equal("CheckInRestricted", errMsg);

            Assert.Equal("http://127.0.0.1:18080/web/edu2/techapp", BusinessUrl.Edu_2_TechApp);
            // Refreshing replaces the static BusinessUrl values for the rest of the run, moving
            // the edu endpoints to new paths.
            Assert.True(EduRequest.RefreshEduEndpoint(out errMsg));
            Assert.Equal("http://127.0.0.1:18080/web/edu2b/techapp", BusinessUrl.Edu_2_TechApp);
            Assert.Equal("http://127.0.0.1:18080/web/edu2b/homework", BusinessUrl.Edu_2_HomeWork);
        }

        [Fact]
        public void GetVersionNoGivesTheNewestVersionAndWhetherItIsForced()
        {
            ServerEnv.Init();
            var version = HttpUtils.GetVersionNo();
            Assert.Equal(200, version.Code);
            Assert.Equal("1.2.0.0", version.VersionNumber);
            Assert.Equal("http://127.0.0.1:18080/files/DigiBook-1.2.0.0.exe", version.DownLink);
            // No version the program (1.0.0.0) skips is forced.
            Assert.False(version.IsUpdate);
        }

        [Fact]
        public void ReadyToRequestAddsAgentOnceAndTheTokenOfTheSignedInUser()
        {
            ServerEnv.Init();
            // The request is only prepared and never sent; ReadyToRequest only edits its headers.
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:18080/x");
            DigiContext.CurrentUser = null;
            Assert.False(DigiContext.ReadyToRequest(null, request));
            // Without a current user, only the IGNORE_AUTH_HEADER mode is accepted.
            Assert.False(DigiContext.ReadyToRequest("REQUIRE_AUTH_HEADER", request));
            Assert.True(DigiContext.ReadyToRequest("IGNORE_AUTH_HEADER", request));
            Assert.Single(request.Headers.GetValues("Analyse-Agent"));
            Assert.Null(request.Headers["token"]);

            DigiContext.CurrentUser = new Account { Token = "tk-1" };
            Assert.True(DigiContext.ReadyToRequest(null, request));
            // The same request, passed through again, still carries a single Analyse-Agent header,
            // now together with the user's token.
            Assert.Single(request.Headers.GetValues("Analyse-Agent"));
            Assert.Equal("tk-1", request.Headers["token"]);
            DigiContext.CurrentUser = null;
        }

        [Fact]
        public void ReadyToResponseNotifiesReLoginAndRestricted()
        {
            var got = new List<string>();
            DigiNotifyDelegate listener = args => got.Add(args.Tag);
            DigiNotifier.Register(DigiNotifyTags.ReLogin, listener);
            DigiNotifier.Register(DigiNotifyTags.Restricted, listener);
            Assert.True(DigiContext.ReadyToResponse("AUTHFAILED", null));
            Assert.True(DigiContext.ReadyToResponse("RESTRICTED", null));
            // All three replies are accepted; a null code notifies nothing, so only two tags are
            // recorded.
            Assert.True(DigiContext.ReadyToResponse(null, null));
            // Unregistering before the assertion keeps the listeners off the static notifier even
            // when the check fails.
            DigiNotifier.UnRegister(DigiNotifyTags.ReLogin, listener);
            DigiNotifier.UnRegister(DigiNotifyTags.Restricted, listener);
            Assert.Equal(new[] { DigiNotifyTags.ReLogin, DigiNotifyTags.Restricted }, got);
        }
    }
}
