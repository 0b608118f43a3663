/*
 * Checks how RakoSerialise.Deserialise turns one reply line into a typed object, chosen by its
 * "name" value, and that it returns null rather than throwing for names it has no type for, for
 * non-JSON text and for truncated JSON. It also checks that LicenceVerifier.VerifyLicence refuses
 * a given key.
 */
using galvaTia;
using Xunit;
using Zenvatix.SimplSharp.Rako;
using Zenvatix.SimplSharp.Rako.RakoHttp;

namespace Tests
{
    /// <summary>The rules under the jobs: reading the bridge's replies, and the licence check.</summary>
    public class MessageTests
    {
        [Fact]
        public void RepliesAreReadByName()
        {
            // A reply with a name and no payload still deserialises, and its Name carries the
            // name.
            Assert.Equal("connected", RakoSerialise.Deserialise("{\"name\":\"connected\"}").Name);
            Assert.Equal("bad", ((RakoError) RakoSerialise.Deserialise("{\"name\":\"error\",\"payload\":{\"message\":\"bad\"}}")).Payload.Message);
            // The JSON key "room" lands in Payload.RoomId. The channel and the action's scene are
            // absent, and both read -1 rather than 0.
            var feedback = (RakoFeedback) RakoSerialise.Deserialise("{\"name\":\"feedback\",\"payload\":{\"room\":5,\"action\":{\"command\":50,\"down\":true}}}");
            Assert.Equal(5, feedback.Payload.RoomId);
            Assert.Equal(-1, feedback.Payload.Channel);
            Assert.Equal(-1, feedback.Payload.Action.Scene);
            Assert.True(feedback.Payload.Action.Down);
            // A query_LEVEL payload is an array with one entry per room, and currentScene lands in
            // Scene.
            var query = (RakoQueryLevelFeedback) RakoSerialise.Deserialise("{\"name\":\"query_LEVEL\",\"payload\":[{\"roomId\":5,\"currentScene\":3,\"channel\":[{\"channelId\":2,\"currentLevel\":9}]}]}");
            Assert.Equal(3, query.Payload[0].Scene);
            Assert.Equal(9, query.Payload[0].Channel[0].CurrentLevel);
            var tracker = (RakoTrackerFeedback) RakoSerialise.Deserialise("{\"name\":\"tracker\",\"payload\":{\"roomId\":5,\"channelId\":2,\"currentLevel\":7}}");
            Assert.Equal(7, tracker.Payload.CurrentLevel);
            // An absent targetLevel gives null here, unlike the -1 that absent feedback fields
            // give.
            Assert.Null(tracker.Payload.TargetLevel);
        }

        [Fact]
        public void EchoesErrorTextUnknownNamesAndNonJsonGiveNull()
        {
            // The name send has no reply type and gives null even though a payload is present.
            Assert.Null(RakoSerialise.Deserialise("{\"name\":\"send\",\"payload\":{}}"));
            // Comma-separated text that is not JSON gives null rather than an exception.
            Assert.Null(RakoSerialise.Deserialise("ERR,bad command"));
            Assert.Null(RakoSerialise.Deserialise("{\"name\":\"mystery\"}"));
            Assert.Null(RakoSerialise.Deserialise("not json"));
            // Truncated JSON also gives null.
            Assert.Null(RakoSerialise.Deserialise("{\"name\":"));
        }

        [Fact]
        public void WrongLicenceKeyIsRefused()
        {
            // With these arguments the check returns false for this key.
            Assert.False(LicenceVerifier.VerifyLicence("Rako", "LICENCE_SALT_PLACEHOLDER", "AAAA-AAAA-AAAA-AAAA-AAAA-AAAA-AAAA-AAAA", false));
        }
    }
}
