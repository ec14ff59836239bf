/*
 * Decides whether the fetched package is newer than the running application by comparing its
 * version string with the product version parsed once at construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Cactus.Updating
{
    public class UpdateState
    {
        private readonly Version currentVersion;

        public UpdateState()
        {
            Version.TryParse(Application.ProductVersion, out this.currentVersion);
        }

        public bool IsAvailable
        {
            get
            {
                // Example: package "1.3.0" against a running "1.2.9" is available; a missing Info
                // or an unparsable package version is not.
                var info = this.Info;
                return info != null
                    && Version.TryParse(info.Version, out var pkgVersion)
                    && pkgVersion > this.currentVersion;
            }
        }

        public InstallationInfo Info { get; set; }
    }
}
