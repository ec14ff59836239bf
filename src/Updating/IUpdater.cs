/*
 * Contract for checking for updates and downloading the latest one, with percent progress and
 * cancellation.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace Cactus.Updating
{
    public interface IUpdater
    {
        Task<UpdateState> CheckUpdateAsync();
        Task<DownloadedState> DownloadLatestAsync(IProgress<int> progressPercent, CancellationToken ct);
    }
}
