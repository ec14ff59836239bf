/*
 * Contract for polling the site, which returns text or an error code.
 */
using System.Threading.Tasks;
using NLog;
using Newtonsoft.Json;

namespace Cactus.Polling
{
    public interface ISitePoller
    {
        Task<Response<string>> Poll(PollRequest request);
    }
}
