/*
 * Action object inside incoming feedback payloads, filled by Newtonsoft.Json from the keys listed
 * below.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoAction
    {
        /// <summary>
        /// Known numeric command codes; Command itself is a plain int, so codes outside this enum
        /// still deserialise.
        /// </summary>
        public enum CommandId
        {
            Stop = 15,
            SceneButton = 49,
            Fade = 50,
        }

        /// <summary>
        /// Level, Scene and Command start at -1, so a key missing from the JSON can be told apart
        /// from a real zero.
        /// </summary>
        public RakoAction()
        {
            this.Level = -1;
            this.Scene = -1;
            this.Command = -1;
        }

        [JsonProperty("actUniqueId")]
        public int UniqueId { get; set; }

        [JsonProperty("defaultFadeRate")]
        public bool DefaultFadeRate { get; set; }

        [JsonProperty("decay")]
        public int Decay { get; set; }

        [JsonProperty("down")]
        public bool? Down { get; set; }

        [JsonProperty("level")]
        public int Level { get; set; }

        [JsonProperty("expFadeRate")]
        public bool ExpFadeRate { get; set; }

        [JsonProperty("scene")]
        public int Scene { get; set; }
        
        [JsonProperty("command")]
        public int Command { get; set; }
    }
}
