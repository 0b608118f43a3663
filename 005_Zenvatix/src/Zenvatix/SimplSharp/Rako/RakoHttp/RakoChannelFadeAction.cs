/*
 * Fade action body: the command string from the base plus an up or down flag.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoChannelFadeAction :ARakoActionBase
    {
        public RakoChannelFadeAction(string cmd, string dir) : base(cmd)
        {
            // Only "up" or "down" set a flag; any other direction, null included, leaves both
            // flags null, and the serialiser then omits them.
            switch (dir)
            {
                case "up":
                    this.Up = true;
                    break;
                case "down":
                    this.Down = true;
                    break;
            }
        }

        [JsonProperty("up")]
        public bool? Up { get; set; }

        [JsonProperty("down")]
        public bool? Down { get; set; }
    }
}
