/*
 * One room in a level query reply: the levels of its channels and its current scene.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoQueryLevelFeedbackPayload
    {
        public RakoQueryLevelFeedbackPayload()
        {
            // Scene starts at -1 so that a reply without "currentScene" can be recognised.
            this.Scene = -1;
        }

        [JsonProperty("channel")]
        public RakoChannelFeedback[] Channel { get; set; }

        [JsonProperty("roomId")]
        public int Room { get; set; }

        [JsonProperty("currentScene")]
        public int Scene { get; set; }
    }
}
