/*
 * Lets page JavaScript in the CEF renderer send a tag and a piece of text to a native window. When
 * WebKit starts, a V8 extension defines digicef.CallSharp, whose native CallSharp call lands in
 * BookAv8Handler.Execute. Execute passes both strings to CallNative, which hands them to
 * Message.Sender.Notify. The handler instance is created and bound to the extension in
 * OnWebKitInitialized, before the base method runs.
 */
using System;
using Xilium.CefGlue;
using Xilium.CefGlue.Wrapper;

namespace DigiBook.Handler
{
    class BookAv8Handler : CefV8Handler
    {
        public static NLog.Logger logger = NLog.LogManager.GetLogger("BookAv8Handler");
        public BookAv8Handler()
            : base()
        {

        }
        protected override bool Execute(String name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out String exception)
        {
            // A call with another name, or with fewer than two arguments, does nothing. Any
            // exception from reading the arguments or from sending is logged and dropped.
            if (name == "CallSharp" && arguments.Length >= 2)
            {
                try
                {
                    CallNative(arguments[0].GetStringValue(), arguments[1].GetStringValue());
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                }
            }
            // Every call reports success with an empty-string result and no exception, so script
            // never sees a failure.
            returnValue = CefV8Value.CreateString(string.Empty);
            exception = null;
            return true;
        }
        public void CallNative(string tag, string content)
        {
            string winName = "";
            if (tag == "setImg")
            {
                winName = "查阅教材内容";
            }
            else
            {
                winName = "查阅教材内容";
            }
            Message.Sender.Notify(winName, tag, content);
        }
    }

    public class BookRenderProcessHandler : CefRenderProcessHandler
    {
        internal static bool DumpProcessMessages { get; private set; }
        private BookAv8Handler bookv8Handler;
        public BookRenderProcessHandler()
            : base()
        {
            MessageRouter = new CefMessageRouterRendererSide(new CefMessageRouterConfig());
        }
        internal CefMessageRouterRendererSide MessageRouter { get; private set; }
        protected override bool OnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
        {
            return false;
        }
        protected override void OnWebKitInitialized()
        {
            bookv8Handler = new BookAv8Handler();
            CefRuntime.RegisterExtension("digicef", @"function digicef() { }
            if (!digicef)digicef={};
            (function() {
                digicef.CallSharp = function(tagg, contentt) {
                    native function CallSharp(tag, content);
                    return CallSharp(tagg, contentt);};
            })();", bookv8Handler);
            base.OnWebKitInitialized();
        }
    }
}
