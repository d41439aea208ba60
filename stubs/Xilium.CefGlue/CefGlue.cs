// Stand-in for the Xilium.CefGlue CEF binding: a browser engine is a renderer and is not rebuilt
// here. These types let the program's handlers derive, register and run; nothing is rendered.
using System.Collections.Generic;

namespace Xilium.CefGlue
{
    public enum CefProcessId
    {
        Browser,
        Renderer,
    }

    public sealed class CefProcessMessage
    {
    }

    public sealed class CefFrame
    {
        private readonly WindowsForms.CefWebBrowser owner;

        internal CefFrame(WindowsForms.CefWebBrowser owner)
        {
            this.owner = owner;
        }

        public string Url
        {
            get { return owner.Address; }
        }
    }

    public sealed class CefBrowser
    {
        private readonly CefFrame frame;

        internal CefBrowser(WindowsForms.CefWebBrowser owner)
        {
            frame = new CefFrame(owner);
        }

        public CefFrame GetFocusedFrame()
        {
            return frame;
        }
    }

    public sealed class CefV8Value
    {
        private readonly string value;

        private CefV8Value(string value)
        {
            this.value = value;
        }

        public static CefV8Value CreateString(string value)
        {
            return new CefV8Value(value);
        }

        public string GetStringValue()
        {
            return value;
        }
    }

    public abstract class CefV8Handler
    {
        protected abstract bool Execute(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception);

    }

    public abstract class CefRenderProcessHandler
    {
        protected virtual bool OnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
        {
            return false;
        }

        protected virtual void OnWebKitInitialized()
        {
        }
    }

    public abstract class CefApp
    {
        protected internal virtual CefRenderProcessHandler GetRenderProcessHandler()
        {
            return null;
        }
    }

    public static class CefRuntime
    {
        public class Extension
        {
            public string Name { get; set; }
            public string JavaScriptCode { get; set; }
            public CefV8Handler Handler { get; set; }
        }

        public static readonly List<Extension> Extensions = new List<Extension>();

        /// <summary>
        /// The render process handler the app handed out; the renderer would call it.
        /// </summary>
        public static CefRenderProcessHandler RenderProcessHandler { get; private set; }

        public static void Initialize(CefApp app)
        {
            RenderProcessHandler = app.GetRenderProcessHandler();
        }

        /// <summary>
        /// Only records the extension in Extensions; real CefGlue registers it with V8 in the
        /// renderer, and here no script ever calls the handler.
        /// </summary>
        public static void RegisterExtension(string extensionName, string javascriptCode, CefV8Handler handler)
        {
            Extensions.Add(new Extension { Name = extensionName, JavaScriptCode = javascriptCode, Handler = handler });
        }

        public static void Shutdown()
        {
            RenderProcessHandler = null;
        }
    }
}

namespace Xilium.CefGlue.Wrapper
{
    public sealed class CefMessageRouterConfig
    {
    }

    public sealed class CefMessageRouterRendererSide
    {
        public CefMessageRouterRendererSide(CefMessageRouterConfig config)
        {
        }
    }
}
