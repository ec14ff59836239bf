/*
 * JSON reply of the start-up request; Id must be present, while the other fields may be omitted.
 */
using Newtonsoft.Json;

namespace Cactus.Initializing
{
    public sealed class InitResponse
    {
        [JsonProperty(Required = Required.Always)]
        public int Id { get; set; }
        public int? Poll { get; set; }
        public bool? Unsubscribed { get; set; }
        public string Error { get; set; }
    }
}
