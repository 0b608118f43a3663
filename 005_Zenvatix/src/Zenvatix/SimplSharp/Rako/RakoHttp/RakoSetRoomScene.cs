/*
 * Builds a "send" message that selects a scene in a room through RakoSetRoomScenePayload.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoSetRoomScene : RakoApiBase
    {
        public RakoSetRoomScene(int roomId, int sceneId)
        {
            this.Name = "send";
            this.Payload = new RakoSetRoomScenePayload(roomId, sceneId);
        }

        [JsonProperty("payload")]
        public RakoSetRoomScenePayload Payload { get; set; }
    }
}
