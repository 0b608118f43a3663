/*
 * Incoming message that RakoSerialise picks when "name" is "error"; its payload holds the error
 * text.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoError : RakoApiBase
    {
        public RakoError()
        {
        }

        [JsonProperty("payload")]
        public RakoErrorPayload Payload { get; set; }
    }
}
