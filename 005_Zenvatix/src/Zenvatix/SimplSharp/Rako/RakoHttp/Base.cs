/*
 * Abstract bases for the Rako JSON messages. One carries the action's "command" string, one the
 * "room" number, and the last adds "channel" on top of room. Concrete actions and payloads derive
 * from these so that the shared keys are declared once.
 */
using Newtonsoft.Json;

namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    public abstract class ARakoActionBase
    {
        public ARakoActionBase(string cmd)
        {
            this.Command = cmd;
        }

        [JsonProperty("command")]
        public string Command { get; set; }
    }

    public abstract class ARakoRoomPayloadBase
    {
        public ARakoRoomPayloadBase(int roomId)
        {
            this.RoomId = roomId;
        }

        [JsonProperty("room")]
        public int RoomId { get; set; }
    }

    public abstract class ARakoRoomChannelPayloadBase : ARakoRoomPayloadBase
    {
        public ARakoRoomChannelPayloadBase(int roomId, int chan) : base(roomId)
        {
            this.Channel = chan;
        }

        [JsonProperty("channel")]
        public int Channel { get; set; }
    }
}
