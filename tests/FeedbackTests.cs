using DigiBook.Bussiness;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace DigiBook.Tests
{
    public class FeedbackTests
    {
        [Fact]
        public void FeedbackNotifyUploadsTheLogsAndFieldsAsOneZip()
        {
            ServerEnv.SignIn("listudent", "Study@2001");
            string logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
            Directory.CreateDirectory(logDir);
            File.WriteAllText(Path.Combine(logDir, "feedback-test.log"), "a line of the log");
            // Counted before the call, so the later check only sees this test's upload even if
            // other tests share the server.
            int uploadsBefore = ServerEnv.Server.Routes.Uploads.Count();

            var done = new ManualResetEventSlim();
            string message = null;
            // Registered as the main window registers it.
            var uploader = new FeedbackUploader(msg => { message = msg; done.Set(); });
            // DigiNotifier is static. The listener is removed in the finally block so a failed
            // wait does not leave it firing in other tests.
            DigiNotifier.Register(DigiNotifyTags.UploadFeedbackLogsStart, uploader.OnUploadLogs);
            try
            {
                // Notified as FeedBackWindow does.
                DigiNotifier.Notify(DigiNotifyTags.UploadFeedbackLogsStart, new Dictionary<string, object>
                {
                    { "content", "翻页太慢" }, { "email", "a@b.cn" }, { "telephone", "13812345678" }, { "type", "1" }
                });
                // Bounds the test when the callback never runs, instead of hanging.
                Assert.True(done.Wait(TimeSpan.FromSeconds(20)));
            }
            finally
            {
                DigiNotifier.UnRegister(DigiNotifyTags.UploadFeedbackLogsStart, uploader.OnUploadLogs);
            }

            Assert.Equal("反馈提交成功，感谢您的支持！", message);
            Assert.Equal(uploadsBefore + 1, ServerEnv.Server.Routes.Uploads.Count());
            // Last is this test's upload, guaranteed by the count check above. The zip carries the
            // log under logs/ and the form fields as feedback.json.
            var zip = new ZipFile(new MemoryStream(ServerEnv.Server.Routes.Uploads.Last().Value));
            using (var reader = new StreamReader(zip.GetInputStream(zip.GetEntry("logs/feedback-test.log"))))
            {
                Assert.Equal("a line of the log", reader.ReadToEnd());
            }
            using (var reader = new StreamReader(zip.GetInputStream(zip.GetEntry("feedback.json"))))
            {
                var fields = JObject.Parse(reader.ReadToEnd());
                Assert.Equal("翻页太慢", (string)fields["content"]);
                Assert.Equal("13812345678", (string)fields["telephone"]);
                Assert.Equal("1", (string)fields["type"]);
            }
        }
    }
}
