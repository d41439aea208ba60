/*
 * Starts the CEF runtime with the program's render-process handler, then shows the login window,
 * and shuts CEF down when the application exits. A class-wide Loaded handler hooks the message
 * loop of each window as it loads. When a hooked window receives MSG_ACTIVEWIN, it is shown,
 * restored from minimized and activated.
 */
using DigiBook.Dialog;
using DigiBook.Handler;
using System;
using System.Windows;
using System.Windows.Interop;
using Xilium.CefGlue;

namespace DigiBook
{
    public partial class App : Application
    {
        /// <summary>
        /// Sent by a second instance to the running window to bring it forward.
        /// </summary>
        public const int MSG_ACTIVEWIN = 0x0400 + 100;
        public const string MessageWinName = "DigiBook";

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // CEF must be initialized before any browser is created. BookCefApp supplies the
            // handler the render processes use.
            CefRuntime.Initialize(new BookCefApp());
            // This is registered before the login window is shown, so that first window gets the
            // hook as well.
            EventManager.RegisterClassHandler(typeof(Window), FrameworkElement.LoadedEvent, new RoutedEventHandler(Window_Loaded));
            new LoginWindow().Show();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            CefRuntime.Shutdown();
        }

        /// <summary>
        /// Every window named MessageWinName listens for MSG_ACTIVEWIN.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var window = (Window)sender;
            // The handle exists once the window has loaded. If FromHwnd returns null, no hook is
            // added and the window ignores MSG_ACTIVEWIN.
            HwndSource.FromHwnd(new WindowInteropHelper(window).Handle)?.AddHook((IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) =>
            {
                if (msg == MSG_ACTIVEWIN)
                {
                    // Show comes first so a hidden window appears. Setting the state to Normal
                    // then undoes a minimize before Activate brings the window forward.
                    window.Show();
                    window.WindowState = WindowState.Normal;
                    window.Activate();
                    handled = true;
                }
                return IntPtr.Zero;
            });
        }

        /// <summary>
        /// Hands the browser's render processes the program's render handler.
        /// </summary>
        private class BookCefApp : CefApp
        {
            /// <summary>
            /// One handler instance is created and handed back on every request.
            /// </summary>
            private readonly BookRenderProcessHandler renderProcessHandler = new BookRenderProcessHandler();

            protected override CefRenderProcessHandler GetRenderProcessHandler()
            {
                return renderProcessHandler;
            }
        }
    }
}
