// Plain stand-in for CefSharp, the embedded Chromium renderer, which no registry serves here.
// It renders nothing and fetches nothing: ChromiumWebBrowser keeps the address history, draws
// its address and its place in the history, and raises FrameLoadEnd from another thread after
// each navigation, as Chromium does.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp
{
    public enum LogSeverity { Disable }

    public class CefSettings
    {
        public LogSeverity LogSeverity { get; set; }
        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
        public string UserAgent { get; set; }
    }

    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// The settings are ignored and the result is always true, whereas real CefSharp starts
        /// Chromium with them and can return false.
        /// </summary>
        public static bool Initialize(CefSettings settings)
        {
            return IsInitialized = true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control
    {
        private readonly List<string> history = new List<string>();
        private int current = -1;

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public string Address => current < 0 ? null : history[current];
        public bool CanGoBack => current > 0;
        public bool CanGoForward => current < history.Count - 1;

        public void Load(string url)
        {
            history.RemoveRange(current + 1, history.Count - current - 1);
            history.Add(url);
            GoTo(history.Count - 1);
        }

        public void Back()
        {
            if (CanGoBack) GoTo(current - 1);
        }

        public void Forward()
        {
            if (CanGoForward) GoTo(current + 1);
        }

        /// <summary>
        /// The ignoreCache argument is ignored; the page is simply entered again.
        /// </summary>
        public void Reload(bool ignoreCache)
        {
            if (current >= 0) GoTo(current);
        }

        private void GoTo(int index)
        {
            current = index;
            Invalidate();
            Task.Run(() => FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs()));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(Color.White);
            var text = $"{Address}   (page {current + 1} of {history.Count} in the history)";
            TextRenderer.DrawText(e.Graphics, text, Font, new Point(10, 10), Color.Black);
        }
    }
}
