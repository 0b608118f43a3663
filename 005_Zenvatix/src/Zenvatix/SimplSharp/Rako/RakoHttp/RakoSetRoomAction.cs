/*
 * Action with the command "scene" and the scene number to select; the constructor always sets
 * Scene.
 */
using Newtonsoft.Json;

namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    public class RakoSetRoomAction : ARakoActionBase
    {
        public RakoSetRoomAction(int sceneId) : base("scene")
        {
            this.Scene = sceneId;
        }

        [JsonProperty("scene")]
        public int? Scene { get; set; }
    }
}
