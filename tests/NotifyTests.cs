/*
 * Checks the static notifier and the render-process handler. One test registers and unregisters
 * delegates under a tag and records which of them each Notify reaches. The other uses reflection
 * to run the WebKit start-up hook, then calls the native function of the registered extension the
 * way page script would.
 */
using DigiBook.Bussiness;
using DigiBook.Handler;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xilium.CefGlue;
using Xunit;

namespace DigiBook.Tests
{
    public class NotifyTests
    {
        [Fact]
        public void NotifyReachesEachListenerOnceAndUnregisterStopsIt()
        {
            var got = new List<string>();
            DigiNotifyDelegate a = args => got.Add("a:" + args.Data);
            DigiNotifyDelegate b = args => got.Add("b:" + args.Data);
            DigiNotifier.Register("test_tag", a);
            // Registering a a second time must not double it: the expected list holds a:1 only
            // once.
            DigiNotifier.Register("test_tag", a);
            DigiNotifier.Register("test_tag", b);
            DigiNotifier.Notify("test_tag", 1);
            DigiNotifier.UnRegister("test_tag", a);
            DigiNotifier.Notify("test_tag", 2);
            DigiNotifier.UnRegister("test_tag", b);
            DigiNotifier.Notify("test_tag", 3);
            Assert.Equal(new[] { "a:1", "b:1", "b:2" }, got);
        }

        [Fact]
        public void RenderHandlerRegistersDigicefAndRunsItsNativeCallWithoutADialog()
        {
            var handler = new BookRenderProcessHandler();
            // The hook is non-public, so reflection calls it; Last takes the newest digicef entry
            // if earlier calls in the process added one too.
            typeof(BookRenderProcessHandler).GetMethod("OnWebKitInitialized", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(handler, null);
            CefRuntime.Extension extension = CefRuntime.Extensions.Last(e => e.Name == "digicef");
            string native = Regex.Match(extension.JavaScriptCode, @"native function (\w+)\(").Groups[1].Value;
            // Slots 3 and 4 stand for Execute's out parameters, the return value and the
            // exception, and Invoke writes them back into this array.
            var args = new object[] { native, null, new[] { CefV8Value.CreateString("setImg"), CefV8Value.CreateString("{}") }, null, null };
            Assert.True((bool)typeof(BookAv8Handler).GetMethod("Execute", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(extension.Handler, args));
            Assert.Equal("", ((CefV8Value)args[3]).GetStringValue());
        }
    }
}
