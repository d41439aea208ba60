/*
 * Drives RestManager.CallRest against the in-process server for user-enter, upload, version and
 * class requests. It checks both the bodies of successful replies and the code and message of
 * error replies. Every call passes the request's own RespType alongside the request and response
 * type arguments. The server keeps its state for the whole run, so a change made here, such as a
 * new password, a registration or a removed student, stays visible to later tests.
 */
using DigiBook.Bussiness;
using DigiBook.Models.Commodity.Book;
using DigiBook.Models.UploadFile;
using DigiBook.Models.UserEnter;
using DigiBook.Utils;
using System.Linq;
using System.Net;
using System.Text;
using Xunit;
using ClassListRequest = DigiBook.Models.MyClass.List.Request;
using ClassListResponse = DigiBook.Models.MyClass.List.Response;
using DeleteStudentRequest = DigiBook.Models.MyClass.DeleteStudent.Request;
using DeleteStudentResponse = DigiBook.Models.MyClass.DeleteStudent.Response;
using StudentsRequest = DigiBook.Models.MyClass.Students.Request;
using StudentsResponse = DigiBook.Models.MyClass.Students.Response;

namespace DigiBook.Tests
{
    public class RestManagerTests
    {
        /// <summary>
        /// Used by the tests below to log in by name, email or phone and get the raw response,
        /// error replies included.
        /// </summary>
        private static Login.Response Login(string name, string password)
        {
            var request = new Login.Request { NameOrEmailOrPhone = name, Password = password };
            return RestManager.CallRest<Login.Request, Login.Response>(request, request.RespType);
        }

        [Fact]
        public void LoginGivesTheUserAndErrorRepliesStillParse()
        {
            ServerEnv.Init();
            // Cleared first so that no user left over from an earlier test is current during these
            // logins.
            DigiContext.CurrentUser = null;
            var ok = Login("zhanglaoshi", "Teach@1001");
            Assert.Equal(200, ok.Code);
            Assert.Equal("u-t-1001", ok.Body.LoginSuccess.Uuid);
            Assert.Equal("张老师", ok.Body.LoginSuccess.RealName);

            // The same account is also found when its phone number is given as the login name.
            var byPhone = Login("13800001001", "Teach@1001");
            Assert.Equal("u-t-1001", byPhone.Body.LoginSuccess.Uuid);

            var wrong = Login("zhanglaoshi", "nope");
            Assert.Equal(400, wrong.Code);
            Assert.Equal("wrong password", wrong.Message);
            // An error reply still parses: the code and message are filled and Body is null.
            Assert.Null(wrong.Body);

            Assert.Equal(404, Login("nobody", "x").Code);
        }

        [Fact]
        public void LiscenceLoginIsRefused()
        {
            ServerEnv.Init();
            var request = new LiscenceLogin.Request { Liscence = "any-licence-parameter" };
            var response = RestManager.CallRest<LiscenceLogin.Request, LiscenceLogin.Response>(request, request.RespType);
            Assert.Equal(403, response.Code);
            // Body may itself be null on a refusal, hence the null-conditional.
            Assert.Null(response.Body?.LoginSuccess);
        }

        [Fact]
        public void ResetTerminalPasswordPatchesThePassword()
        {
            ServerEnv.Init();
            // This second student's password stays changed for the rest of the run, and the other
            // tests in these files sign in as a different student.
            var request = new ResetTerminalPassword.Request { TerminalUserName = "wangstudent", NewPassword = "Neu-Pass#1" };
            var response = RestManager.CallRest<ResetTerminalPassword.Request, ResetTerminalPassword.Response>(request, request.RespType);
            Assert.Equal(200, response.Code);
            Assert.Equal("u-s-2002", response.Body.TerminalUser.Uuid);
            Assert.Equal(200, Login("wangstudent", "Neu-Pass#1").Code);
            // After the reset, the old password is refused with 400, just as a wrong password is.
            Assert.Equal(400, Login("wangstudent", "Study@2002").Code);

            var unknown = new ResetTerminalPassword.Request { TerminalUserName = "nobody", NewPassword = "x" };
            Assert.Equal(404, RestManager.CallRest<ResetTerminalPassword.Request, ResetTerminalPassword.Response>(unknown, unknown.RespType).Code);
        }

        [Fact]
        public void RegisterSetsThePasswordAndPerfectRegistInfoTheSchool()
        {
            ServerEnv.Init();
            DigiContext.CurrentUser = null;
            // Registers a new teacher with an auth code; the reply's TerminalUser is the new
            // user's uuid, which is used below.
            var step = new ClickNextStep.Request { UserType = "1", ToPhoneEmail = "zhao@example.com", UserName = "zhaolaoshi", AuthCode = "1234", UserPassword = "Zhao@4001", RealName = "赵老师" };
            var registered = RestManager.CallRest<ClickNextStep.Request, ClickNextStep.Response>(step, step.RespType);
            Assert.Equal(200, registered.Code);
            Assert.Equal(200, Login("zhaolaoshi", "Zhao@4001").Code);

            var info = new PerfectRegistInfo.Request { Uuid = registered.Body.TerminalUser, UserType = "1", schoolId = "s-4001" };
            Assert.Equal(200, RestManager.CallRest<PerfectRegistInfo.Request, PerfectRegistInfo.Response>(info, info.RespType).Code);
            var check = new CheckNameEmail.Request { TerminalUserName = "zhaolaoshi" };
            // Reading the account back by name shows the school stored by PerfectRegistInfo.
            Assert.Equal("s-4001", RestManager.CallRest<CheckNameEmail.Request, CheckNameEmail.Response>(check, check.RespType).Body.TerminalUser.CheckNameEmail.SchoolId);
        }

        [Fact]
        public void UploadFileSendsTheBytesAsMultipart()
        {
            ServerEnv.SignIn("listudent", "Study@2001");
            // The payload mixes non-ASCII text, CRLF, a line shaped like a multipart boundary and
            // control bytes including NUL. Any re-encoding, or a cut at the false boundary, would
            // change these bytes.
            byte[] bytes = Encoding.UTF8.GetBytes("feedback \u65e5\u5fd7\r\n--not-a-boundary--\r\n\0\x01\x02");
            var request = new UploadFile.Request { File = bytes };
            var response = RestManager.CallRest<UploadFile.Request, UploadFile.Response>(request, request.RespType);
            Assert.Equal(200, response.Code);
            Assert.Equal(bytes.Length, response.Body.MySelfInfo.Size);
            Assert.Equal("file", response.Body.MySelfInfo.FileName);
            using (var client = new WebClient())
            {
                // Downloading the returned URL must give back exactly the bytes that were sent.
                Assert.Equal(bytes, client.DownloadData(response.Body.MySelfInfo.Url));
            }
        }

        [Fact]
        public void VersionCheckGivesTheNewestVersionOfTheTerminalType()
        {
            ServerEnv.Init();
            // With no TerminalType set, the request gets the newest version for the PC terminal.
            var request = new VersionCheck.Request();
            var response = RestManager.CallRest<VersionCheck.Request, VersionCheck.Response>(request, request.RespType);
            Assert.Equal(200, response.Code);
            Assert.Equal("1.2.0.0", response.Body.Info.VersionNumber);
            Assert.Equal("PC", response.Body.Info.TerminalType);

            var other = new VersionCheck.Request { TerminalType = "PC-家长端" };
            // A terminal type with no published version gives 404.
            Assert.Equal(404, RestManager.CallRest<VersionCheck.Request, VersionCheck.Response>(other, other.RespType).Code);
        }

        [Fact]
        public void TeacherClassesStudentsAndDeleteAStudent()
        {
            ServerEnv.SignIn("zhanglaoshi", "Teach@1001");
            var listRequest = new ClassListRequest();
            ClassListResponse classes = RestManager.CallRest<ClassListRequest, ClassListResponse>(listRequest, listRequest.RespType);
            Assert.Equal(new[] { "c-701", "c-802" }, classes.Body.List.Select(c => c.ClassId));
            Assert.Equal(7, classes.Body.List[0].AppClass.GradeBy);

            var studentsRequest = new StudentsRequest { ClassId = "c-701" };
            StudentsResponse students = RestManager.CallRest<StudentsRequest, StudentsResponse>(studentsRequest, studentsRequest.RespType);
            Assert.Equal(new[] { "u-s-2001", "u-s-2002" }, students.Body.Content.Student.Select(s => s.Uuid));
            Assert.Equal("listudent", students.Body.Content.Student[0].TerminalUserName);

            // Deletes the second student of the class; listing again shows only the first, and
            // deleting again gives 404.
            var delete = new DeleteStudentRequest { StudentId = "u-s-2002" };
            Assert.Equal(200, RestManager.CallRest<DeleteStudentRequest, DeleteStudentResponse>(delete, delete.RespType).Code);
            students = RestManager.CallRest<StudentsRequest, StudentsResponse>(studentsRequest, studentsRequest.RespType);
            Assert.Equal(new[] { "u-s-2001" }, students.Body.Content.Student.Select(s => s.Uuid));
            Assert.Equal(404, RestManager.CallRest<DeleteStudentRequest, DeleteStudentResponse>(delete, delete.RespType).Code);

            var missing = new StudentsRequest { ClassId = "c-999" };
            // An unknown class id gives 404 rather than an empty list.
            Assert.Equal(404, RestManager.CallRest<StudentsRequest, StudentsResponse>(missing, missing.RespType).Code);
        }
    }
}
