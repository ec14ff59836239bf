using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace Cactus.Updating
{
    /// <summary>
    /// A downloaded installer, or Invalid when the download failed.
    /// </summary>
    public class DownloadedState
    {
        public static readonly DownloadedState Invalid = new DownloadedState(false, null);

        private readonly string path;

        public DownloadedState(bool isValid, string path)
        {
            IsValid = isValid;
            this.path = path;
        }

        public bool IsValid { get; }

        /// <summary>
        /// Starts the installer through the shell and ends the program, so the installer can
        /// replace it.
        /// </summary>
        public void Update()
        {
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            Application.Exit();
            // Mono's Exit ends only the innermost message loop, UpdatingForm's, so the program's
            // own loop is asked again once that one has ended.
            SynchronizationContext.Current?.Post(state => Application.Exit(), null);
        }
    }
}
