using System;
using System.Threading.Tasks;

namespace Cactus.Resolving
{
    /// <summary>
    /// Without settings there is no site, so every address is about:blank.
    /// </summary>
    public class NoSettingsResolver : ISiteResolver
    {
        public Task<Uri> GetAddress(string relativePart)
        {
            return Task.FromResult(new Uri("about:blank"));
        }
    }
}
