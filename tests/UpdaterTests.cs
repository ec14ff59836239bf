/*
 * Serves update.json and an installer from a TestSite under /client-update/win/ and drives Updater
 * against it. One test checks which offered versions count as newer than the running program. The
 * other two download the installer and expect either the exact bytes in the local updates cache
 * under the name the server gives, or an invalid result when the installer is missing.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Cactus.Resolving;
using Cactus.Updating;
using Xunit;

namespace Cactus.Tests
{
    public class UpdaterTests
    {
        /// <summary>
        /// The buffer is shared. It stays all zeros until the download test fills it, and its
        /// length is what update.json announces.
        /// </summary>
        static readonly byte[] Installer = new byte[10000];

        static TestSite Offer(string version, bool installerThere)
        {
            return new TestSite(c =>
            {
                var path = c.Request.Url.AbsolutePath;
                // Link is the bare "setup.exe", and the installer is served beside update.json, so
                // the updater has to resolve it against that folder.
                if (path == "/client-update/win/update.json")
                    TestSite.Write(c, $"{{\"Version\":\"{version}\",\"Link\":\"setup.exe\",\"Length\":{Installer.Length}}}");
                else if (path == "/client-update/win/setup.exe" && installerThere)
                {
                    // The expected file below is cactus-setup.exe, this disposition name in lower
                    // case.
                    c.Response.AddHeader("Content-Disposition", "attachment; filename=\"Cactus-Setup.exe\"");
                    c.Response.ContentLength64 = Installer.Length;
                    c.Response.OutputStream.Write(Installer, 0, Installer.Length);
                }
                else
                    c.Response.StatusCode = 404;
            });
        }

        static Updater NewUpdater(TestSite site)
        {
            return new Updater(new SiteResolver(site.Address, "test"), "test");
        }

        [Theory]
        [InlineData("1.0.0.1", true)]
        [InlineData("1.0.0.0", false)]
        public async Task OnlyANewerVersionThanTheProgramsIsAvailable(string offered, bool available)
        {
            using (var site = Offer(offered, true))
                Assert.Equal(available, (await NewUpdater(site).CheckUpdateAsync()).IsAvailable);
        }

        [Fact]
        public async Task DownloadStoresTheInstallerUnderItsServerName()
        {
            // A fixed seed gives the same non-zero bytes on every run, so the comparison does not
            // rest on an all-zero file.
            new Random(1).NextBytes(Installer);
            // The cache is LocalApplicationData, then the executable's name without extension,
            // then UpdatesCache. File.Delete gives no error when no earlier file is there.
            var cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                Path.GetFileNameWithoutExtension(Application.ExecutablePath), "UpdatesCache");
            var file = Path.Combine(cache, "cactus-setup.exe");
            File.Delete(file);
            // Progress<int> delivers reports through a posted callback, so the 100 percent report
            // can arrive after the await has returned; the test waits up to five seconds for it.
            var finished = new ManualResetEventSlim();
            using (var site = Offer("2.0", true))
            {
                var updater = NewUpdater(site);
                await updater.CheckUpdateAsync();
                var state = await updater.DownloadLatestAsync(new Progress<int>(p => { if (p == 100) finished.Set(); }), CancellationToken.None);
                Assert.True(state.IsValid);
                Assert.Equal(Installer, File.ReadAllBytes(file));
                Assert.True(finished.Wait(5000));
            }
        }

        [Fact]
        public async Task MissingInstallerGivesAnInvalidDownload()
        {
            using (var site = Offer("2.0", false))
            {
                var updater = NewUpdater(site);
                await updater.CheckUpdateAsync();
                // The installer request gets a 404 here, and the download reports IsValid false.
                Assert.False((await updater.DownloadLatestAsync(new Progress<int>(), CancellationToken.None)).IsValid);
            }
        }
    }
}
