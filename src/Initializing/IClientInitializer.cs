/*
 * Contract for the start-up handshake that yields client settings or an error code.
 */
using System.Threading.Tasks;

namespace Cactus.Initializing
{
    public interface IClientInitializer
    {
        Task<Response<InitSettings>> Initialize();
    }
}
