/*
 * Incoming message that RakoSerialise returns for the name "feedback", wrapping a room, channel
 * and action payload.
 */
using Newtonsoft.Json;

namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    public class RakoFeedback : RakoApiBase
    {
        public RakoFeedback()
        {
        }

        [JsonProperty("payload")]
        public RakoFeedbackPayload Payload { get; set; }
    }
}
