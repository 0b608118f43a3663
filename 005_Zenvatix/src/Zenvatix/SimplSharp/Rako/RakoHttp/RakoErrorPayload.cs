/*
 * Body of an error message, holding only the reported "message" text.
 */
using Newtonsoft.Json;

namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    public class RakoErrorPayload
    {
        public RakoErrorPayload()
        {
        }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
