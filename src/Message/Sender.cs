/*
 * Sends a tag and a piece of text to a top-level window found by its exact title. The pair is
 * serialized to JSON and passed in a CustomMsg through a blocking SendMessage. If no window has
 * that title, nothing is sent.
 */
using Newtonsoft.Json;
using NLog;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DigiBook.Message
{
    class Sender
    {
        public static Logger logger = LogManager.GetLogger("Sender");
        [DllImport("User32.dll")]
        private static extern int SendMessage(int hWnd, int Msg, int wParam, ref CustomMsg lParam);
        [DllImport("User32.dll")]
        private static extern int FindWindow(string lpClassName, string lpWindowName);
        public static void Notify(string winName, string tag, string content)
        {
            int phWnd = FindWindow(null, winName);
            if (phWnd == 0) return;
            try
            {
                string msg = JsonConvert.SerializeObject(new TagContent
                {
                    tag = tag,
                    content = content
                });

                int n = System.Text.Encoding.Default.GetBytes(msg).Length;

                CustomMsg customMsg;
                customMsg.dwData = (IntPtr)Convert.ToInt16("1");
                // Counts the bytes in the system default code page, plus one. For example,
                // {"tag":"a","content":"b"} is 25 bytes, giving 26.
                customMsg.cbData = n + 1;
                customMsg.lpData = msg;
                SendMessage(phWnd, Constant.WM_JSTOCSHARP, 0, ref customMsg);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }

        }
    }
}
