/*
 * Builds a "query" message asking for the level data of one room. RakoSerialise maps replies named
 * "query_LEVEL" to RakoQueryLevelFeedback.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Newtonsoft.Json;

    public class RakoGetRoomScene : RakoApiBase
    {
        public RakoGetRoomScene(int roomId)
        {
            this.Name = "query";
            this.Payload = new RakoGetRoomScenePayload(roomId);
        }

        [JsonProperty("payload")]
        public RakoGetRoomScenePayload Payload { get; set; }
    }

    public class RakoGetRoomScenePayload
    {
        public RakoGetRoomScenePayload(int roomId)
        {
            this.QueryType = "LEVEL";
            this.RoomId = roomId;
        }

        [JsonProperty("queryType")]
        public string QueryType { get; set; }

        /// <summary>
        /// This key is "roomId", unlike the "room" key used by the send payloads.
        /// </summary>
        [JsonProperty("roomId")]
        public int RoomId { get; set; }
    }
}
