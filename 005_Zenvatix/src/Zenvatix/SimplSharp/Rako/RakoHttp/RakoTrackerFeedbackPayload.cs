/*
 * Tracker body for one room and channel: current and target levels, time to take, and a temporary
 * flag.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    public class RakoTrackerFeedbackPayload
    {
        public RakoTrackerFeedbackPayload()
        {
        }

        [JsonProperty("roomId")]
        public int Room { get; set; }

        [JsonProperty("channelId")]
        public int Channel { get; set; }

        /// <summary>
        /// Levels and time are nullable, so a key missing from the JSON stays null instead of
        /// reading as zero.
        /// </summary>
        [JsonProperty("currentLevel")]
        public int? CurrentLevel { get; set; }

        [JsonProperty("targetLevel")]
        public int? TargetLevel { get; set; }

        [JsonProperty("timeToTake")]
        public int? TimeToTake { get; set; }

        [JsonProperty("temporary")]
        public bool Temporary { get; set; }
    }
}
