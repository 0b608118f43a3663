/*
 * Builds a "send" message that starts a channel fading up or down, or stops a fade. It does this
 * by wrapping a fade action in a room/channel payload.
 */
namespace Zenvatix.SimplSharp.Rako.RakoHttp
{
    using Zenvatix.SimplSharp.Rako.Enums;
    using Zenvatix.SimplSharp.Rako;
    using Newtonsoft.Json;

    public class RakoChannelFade : RakoApiBase
    {
        public RakoChannelFade(int roomId, int? channel, ChannelCommand cmd)
        {
            this.Name = "send";

            // A ChannelCommand other than the three handled here leaves Payload null.
            switch (cmd)
            {
                case ChannelCommand.FadeUp:
                    this.Payload = new RakoSendPayload(roomId, channel, new RakoChannelFadeAction("fade", "up"));
                    break;
                case ChannelCommand.FadeDown:
                    this.Payload = new RakoSendPayload(roomId, channel, new RakoChannelFadeAction("fade", "down"));
                    break;
                case ChannelCommand.FadeStop:
                    // Stop passes no direction, so neither the up nor the down flag is set on the
                    // action.
                    this.Payload = new RakoSendPayload(roomId, channel, new RakoChannelFadeAction("stop", null));
                    break;
            }
        }

        [JsonProperty("payload")]
        public RakoSendPayload Payload { get; set; }
    }
}
