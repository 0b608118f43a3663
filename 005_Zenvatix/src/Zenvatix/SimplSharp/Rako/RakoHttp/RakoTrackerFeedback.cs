/*
 * Incoming message that RakoSerialise returns for "tracker"; it holds a "type" string and a
 * payload with one channel's level progress.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoTrackerFeedback : RakoApiBase
    {
        public RakoTrackerFeedback()
        {
        }

        [JsonProperty("type")]
        public string TrackerType { get; set; }

        [JsonProperty("payload")]
        public RakoTrackerFeedbackPayload Payload { get; set; }
    }
}
