using System;
using System.Threading;
using System.Threading.Tasks;

namespace Cactus.Updating
{
    /// <summary>
    /// Without settings there is no site to update from, so no update is ever found.
    /// </summary>
    public class NoSettingsUpdater : IUpdater
    {
        public Task<UpdateState> CheckUpdateAsync()
        {
            return Task.FromResult(new UpdateState());
        }

        public Task<DownloadedState> DownloadLatestAsync(IProgress<int> progressPercent, CancellationToken ct)
        {
            return Task.FromResult(DownloadedState.Invalid);
        }
    }
}
