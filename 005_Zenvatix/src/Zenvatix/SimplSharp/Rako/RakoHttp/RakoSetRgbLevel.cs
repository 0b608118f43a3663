/*
 * Builds a "send-color" message that sets one channel's red, green and blue values through
 * RakoSetRgbLevelPayload.
 */
using Newtonsoft.Json;

namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    public class RakoSetRgbLevel : RakoApiBase
    {
        public RakoSetRgbLevel(int roomId, int chanId, int r, int g, int b)
        {
            this.Name = "send-color";
            this.Payload = new RakoSetRgbLevelPayload(roomId, chanId, r, g, b);
        }

        [JsonProperty("payload")]
        public RakoSetRgbLevelPayload Payload { get; set; }
    }
}
