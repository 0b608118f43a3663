/*
 * Builds a "send" message that sets one channel to a level, through RakoSetLevelPayload and its
 * "levelrate" action.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoSetLevel : RakoApiBase
    {
        public RakoSetLevel(int roomId, int chanId, int level)
        {
            this.Name = "send";
            this.Payload = new RakoSetLevelPayload(roomId, chanId, level);
        }

        [JsonProperty("payload")]
        public RakoSetLevelPayload Payload { get; set; }
    }
}
