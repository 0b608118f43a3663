/*
 * Action that sends the command "levelrate" with a level; the constructor always sets Level, so it
 * is never null here.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoSetLevelAction : ARakoActionBase
    {
        public RakoSetLevelAction(int level) : base("levelrate")
        {
            this.Level = level;
        }

        [JsonProperty("level")]
        public int? Level { get; set; }
    }
}
