/*
 * Start-up values returned to callers once the poll interval has been clamped.
 */
namespace Cactus.Initializing
{
    public class InitSettings
    {
        public int ClientId { get; set; }
        public int PollInterval { get; set; }
        public bool Unsubscribed { get; set; }
    }
}
