/*
 * Handshake message that announces the client and subscribes to feedback and tracker updates.
 */
using Newtonsoft.Json;

namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    public class RakoInit : RakoApiBase
    {
        public enum Subscribe
        {
            FEEDBACK,
            TRACKER,
        }

        public RakoInit()
        {
            this.Version = 2;
            this.ClientName = "Zenvatix";
            // The subscription strings come from the enum's ToString, so renaming an enum member
            // changes what is sent; FEEDBACK and TRACKER go out exactly as written.
            this.Subscriptions = new string[] { Subscribe.FEEDBACK.ToString(), Subscribe.TRACKER.ToString() };
        }

        [JsonProperty("version")]
        public int Version { get; set; }

        [JsonProperty("client_name")]
        public string ClientName { get; set; }

        [JsonProperty("subscriptions")]
        public string[] Subscriptions { get; set; }
    }
}
