/*
 * One channel's entry in a level query reply.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoChannelFeedback
    {
        /// <summary>
        /// The -1 defaults mark fields absent from the JSON; an explicit null in the reply still
        /// clears the nullable TargetLevel.
        /// </summary>
        public RakoChannelFeedback()
        {
            this.ChannelId = -1;
            this.CurrentLevel = -1;
            this.TargetLevel = -1;
        }

        [JsonProperty("channelId")]
        public int ChannelId { get; set; }

        [JsonProperty("currentLevel")]
        public int CurrentLevel { get; set; }

        [JsonProperty("targetLevel")]
        public int? TargetLevel { get; set; }
    }
}
