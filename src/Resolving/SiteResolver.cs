using System;
using System.Threading.Tasks;

namespace Cactus.Resolving
{
    /// <summary>
    /// Joins the site from the settings and a path, so /client_ping becomes
    /// http://host/client_ping.
    /// </summary>
    public class SiteResolver : ISiteResolver
    {
        private readonly string site;

        public SiteResolver(string site, string userAgent)
        {
            this.site = site;
        }

        public Task<Uri> GetAddress(string relativePart)
        {
            return Task.FromResult(new Uri(site.TrimEnd('/') + relativePart));
        }
    }
}
