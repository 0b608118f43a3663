/*
 * Colour body: room and channel from the base plus "red", "green" and "blue" values.
 */
using Newtonsoft.Json;

namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    public class RakoSetRgbLevelPayload : ARakoRoomChannelPayloadBase
    {
        public RakoSetRgbLevelPayload(int roomId, int chanId, int r, int g, int b) : base(roomId, chanId)
        {
            // The three values are stored exactly as given, with no range check or scaling.
            this.RedLevel8 = r;
            this.GreenLevel8 = g;
            this.BlueLevel8 = b;
        }

        [JsonProperty("red")]
        public int RedLevel8 { get; set; }

        [JsonProperty("green")]
        public int GreenLevel8 { get; set; }

        [JsonProperty("blue")]
        public int BlueLevel8 { get; set; }
    }
}
