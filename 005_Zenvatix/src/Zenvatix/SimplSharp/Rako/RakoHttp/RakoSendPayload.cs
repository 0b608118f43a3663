/*
 * General send body used by fades: room, optional channel, and any action derived from
 * ARakoActionBase.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoSendPayload
    {
        public RakoSendPayload(int roomId, int? channel, ARakoActionBase action)
        {
            this.RoomId = roomId;
            this.Channel = channel;
            this.Action = action;
        }

        [JsonProperty("room")]
        public int RoomId { get; set; }

        /// <summary>
        /// A null channel is left out of the JSON when the serialiser ignores nulls.
        /// </summary>
        [JsonProperty("channel")]
        public int? Channel { get; set; }

        [JsonProperty("action")]
        public ARakoActionBase Action { get; set; }
    }
}
