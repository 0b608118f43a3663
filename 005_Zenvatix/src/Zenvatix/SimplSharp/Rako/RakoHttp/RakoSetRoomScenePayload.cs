/*
 * Scene body built on the room/channel base.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoSetRoomScenePayload : ARakoRoomChannelPayloadBase
    {
        /// <summary>
        /// Channel is fixed at 0 for scene changes; only the room and the scene vary.
        /// </summary>
        public RakoSetRoomScenePayload(int roomId, int sceneId) : base(roomId, 0)
        {
            this.Action = new RakoSetRoomAction(sceneId);
        }

        [JsonProperty("action")]
        public RakoSetRoomAction Action { get; set; }
    }
}
