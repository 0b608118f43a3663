/*
 * Feedback body that adds an action and a description to room and channel, which stay -1 until the
 * JSON supplies them.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoFeedbackPayload : ARakoRoomChannelPayloadBase
    {
        public RakoFeedbackPayload() : base(-1, -1)
        {
        }

        [JsonProperty("action")]
        public RakoAction Action { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
