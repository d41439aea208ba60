/*
 * Sends user feedback together with the program's log files. OnUploadLogs moves the work onto a
 * thread-pool task. There it builds an in-memory zip: first feedback.json, which is args.Data
 * serialized with Json.NET, then every file of the "logs" and "Log" folders under the base
 * directory. The zip goes out as an UploadFile request through RestManager. The outcome text is
 * passed to the showMessage callback, which is invoked on the pool thread, not the caller's.
 */
using DigiBook.Models.UploadFile;
using DigiBook.Utils;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace DigiBook.Bussiness
{
    /// <summary>
    /// Listener of UploadFeedbackLogsStart: zips the log folders with a feedback.json of the
    /// notified fields and uploads the zip, then reports the outcome.
    /// </summary>
    public class FeedbackUploader
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("DigiBook.FeedbackUploader");
        private static readonly string[] LogFolders = { "logs", "Log" };
        private readonly Action<string> showMessage;

        public FeedbackUploader(Action<string> showMessage)
        {
            this.showMessage = showMessage;
        }

        public void OnUploadLogs(DigiNotifyArgs args)
        {
            Task.Run(() =>
            {
                try
                {
                    var request = new UploadFile.Request { File = Zip(args.Data) };
                    var response = RestManager.CallRest(request, request.RespType);
                    // Only a reply with Code 200 counts as success; a null reply is reported as a
                    // failure.
                    showMessage(response?.Code == 200 ? "反馈提交成功，感谢您的支持！" : "反馈提交失败，请稍后重试");
                }
                catch (Exception ex)
                {
                    // Any exception from zipping or uploading is logged and reported with the same
                    // failure text.
                    logger.Error(ex);
                    showMessage("反馈提交失败，请稍后重试");
                }
            });
        }

        private static byte[] Zip(object feedback)
        {
            using (var memory = new MemoryStream())
            {
                // The zip stream is disposed before ToArray, so the archive's closing records are
                // already in the buffer. MemoryStream.ToArray still works after the stream has
                // been closed.
                using (var zip = new ZipOutputStream(memory))
                {
                    zip.PutNextEntry(new ZipEntry("feedback.json"));
                    byte[] json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(feedback));
                    zip.Write(json, 0, json.Length);
                    foreach (string folder in LogFolders)
                    {
                        string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
                        // A missing folder is skipped rather than failing the whole upload.
                        if (!Directory.Exists(dir))
                        {
                            continue;
                        }
                        foreach (string file in Directory.GetFiles(dir))
                        {
                            // Entry names keep their folder prefix, so files with the same name in
                            // both folders do not collide in the zip.
                            zip.PutNextEntry(new ZipEntry(folder + "/" + Path.GetFileName(file)));
                            // The current log is still open for writing by NLog.
                            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            {
                                stream.CopyTo(zip);
                            }
                        }
                    }
                }
                return memory.ToArray();
            }
        }
    }
}
