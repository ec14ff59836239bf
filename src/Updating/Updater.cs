/*
 * Checks for client updates on the site and downloads them. CheckUpdateAsync fetches update.json
 * into a shared UpdateState. DownloadLatestAsync reads that state's Info, so it returns Invalid
 * unless a check has filled it. The file downloads to a fixed temporary name in a per-application
 * cache folder. It is then moved to its final name in that folder, and the full path is returned.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using Cactus.Resolving;

using NLog;

namespace Cactus.Updating
{
    public class Updater : IUpdater
    {
        private const string UpdatesRootPath = "/client-update/win/";

        private readonly WebClient webClient;
        private readonly ISiteResolver siteResolver;
        private readonly Logger logger = LogManager.GetLogger("Updater");
        /// <summary>
        /// Kept across calls: once an update is known to be available, later checks return it
        /// without touching the network.
        /// </summary>
        private readonly UpdateState state = new UpdateState();

        public Updater(ISiteResolver siteResolver, string userAgent)
        {
            this.siteResolver = siteResolver;
            this.webClient = new WebClient(userAgent);
        }

        public async Task<UpdateState> CheckUpdateAsync()
        {
            if (this.state.IsAvailable)
                return this.state;

            var path = await this.siteResolver.GetAddress(UpdatesRootPath + "update.json").ConfigureAwait(false);

            try
            {
                var str = await this.webClient.DownloadStringAsync(path).ConfigureAwait(false);
                // A blank body leaves Info as it was. So does a download exception caught below,
                // or a parse error, which is logged with the raw text.
                if (!string.IsNullOrWhiteSpace(str))
                {
                    var parser = new System.Text.Json.JsonParser();
                    try
                    {
                        this.state.Info = parser.Parse<InstallationInfo>(str);
                    }
                    catch (Exception ex)
                    {
                        this.logger.Warn(ex, "Unable to parse update info: {0}", str);
                    }
                }
            }
            catch (Exception) { }
            return this.state;
        }
        public async Task<DownloadedState> DownloadLatestAsync(IProgress<int> progressPercent, CancellationToken ct)
        {
            var info = this.state.Info;
            if (info == null)
                return DownloadedState.Invalid;
            if (string.IsNullOrWhiteSpace(info.Link))
                return DownloadedState.Invalid;

            var path = await this.siteResolver.GetAddress(UpdatesRootPath + info.Link).ConfigureAwait(false);

            // The cache folder is LocalApplicationData\<executable name>\UpdatesCache, created on
            // first use.
            var cacheDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                        Path.GetFileNameWithoutExtension(Application.ExecutablePath),
                                        "UpdatesCache");
            if (!Directory.Exists(cacheDir))
                Directory.CreateDirectory(cacheDir);

            var tmpFileName = Path.Combine(cacheDir, "update.download");
            string name;
            using (var tmp = new FileStream(tmpFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, 4096, FileOptions.Asynchronous | FileOptions.SequentialScan))
            {
                name = await this.webClient.DownloadFileAsync(path, tmp, info.Length, progressPercent, ct).ConfigureAwait(false);
                // OpenOrCreate does not truncate, so this cuts off bytes left by an earlier,
                // longer download into the same temporary file.
                tmp.SetLength(tmp.Position);
            }

            // null is a failed download; an empty name only means no Content-Disposition.
            if (name == null)
                return DownloadedState.Invalid;
            if (string.IsNullOrWhiteSpace(name))
                name = Path.GetFileName(info.Link);
            if (string.IsNullOrWhiteSpace(name))
                return DownloadedState.Invalid;

            // The final name comes from the server or the link, so the full path must lie directly
            // in the cache folder. A name such as "..\setup.exe" resolves elsewhere and is
            // rejected.
            var destPath = Path.GetFullPath(Path.Combine(cacheDir, name));
            if (!string.Equals(Path.GetDirectoryName(destPath), Path.GetFullPath(cacheDir), StringComparison.OrdinalIgnoreCase))
                return DownloadedState.Invalid;
            // File.Move fails when the target exists, so an earlier copy with the same name is
            // removed first.
            if (File.Exists(destPath))
                File.Delete(destPath);

            File.Move(tmpFileName, destPath);
            return new DownloadedState(true, destPath);
        }
    }
}
