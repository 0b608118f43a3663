/*
 * Root of every Rako message; its "name" key tells which kind of message it is, both when sending
 * and when receiving.
 */
using Newtonsoft.Json;

namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    public class RakoApiBase
    {
        public RakoApiBase()
        {
        }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
