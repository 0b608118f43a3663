/*
 * Body for a level change: room, channel and a newly created level action. It declares its own
 * "room" and "channel" keys instead of using the room/channel base.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoSetLevelPayload
    {
        public RakoSetLevelPayload(int roomId, int chanId, int level)
        {
            this.RoomId = roomId;
            this.Channel = chanId;
            this.Action = new RakoSetLevelAction(level);
        }

        [JsonProperty("room")]
        public int RoomId { get; set; }

        [JsonProperty("channel")]
        public int Channel { get; set; }

        [JsonProperty("action")]
        public RakoSetLevelAction Action { get; set; }
    }
}
