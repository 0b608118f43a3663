/*
 * Level query reply, chosen by RakoSerialise for "query_LEVEL"; its payload is an array of room
 * entries.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoQueryLevelFeedback : RakoApiBase
    {
        public RakoQueryLevelFeedback()
        {
        }

        [JsonProperty("payload")]
        public RakoQueryLevelFeedbackPayload[] Payload { get; set; }
    }
}
