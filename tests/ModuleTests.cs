/*
 * Exercises the room, channel and keypad jobs end to end by feeding text command lines to a
 * Processor and checking two things: the lines it reports back, and the lines that reach the
 * test-owned Listener bridge. Each test builds a fresh hub under its own id in the constructor.
 * Ready connects it and answers the subscription, so the hub is ready before a test sends
 * commands. Outputs from the processor callback are collected under a lock, and Saw polls them
 * while Count checks exact totals. Dispose expires the trial and disconnects before closing the
 * bridge, so a leftover hub stays quiet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Example;
using galvaTia;
using Xunit;
using Zenvatix.SimplSharp.Rako.SPlus;

namespace Tests
{
    /// <summary>
    /// The jobs, through the modules started as the example starts them, against the tests' own
    /// bridge. Tests in one class run one at a time, so they share port 9762.
    /// </summary>
    public class ModuleTests : IDisposable
    {
        /// <summary>
        /// Shared by every instance and bumped atomically, so the first test gets hub 101, the next
        /// 102, and so on; no two tests in a run reuse an id in the static registry.
        /// </summary>
        private static int _lastHubId = 100;
        private readonly int _hubId = Interlocked.Increment(ref _lastHubId);
        private readonly Listener _bridge = new Listener();
        /// <summary>
        /// Every access takes a lock on this list, since the callback may add lines while Saw is
        /// polling it.
        /// </summary>
        private readonly List<string> _outputs = new List<string>();
        private readonly Processor _processor;

        public ModuleTests()
        {
            _processor = new Processor(line => { lock (_outputs) _outputs.Add(line); });
            // Creates the hub named h1 with this test's id; later command lines refer to it as h1.
            Run("hub h1 " + _hubId + " 127.0.0.1 NOT-A-LICENCE");
        }

        /// <summary>Silences this test's hub, so that it cannot reach a later test's bridge.</summary>
        public void Dispose()
        {
            // Expiring the trial first means the disconnect and any queued work cannot send to
            // whichever bridge owns the port next.
            Hub().OnTrialExpired(null);
            Run("h1 DISCONNECT push");
            _bridge.Dispose();
        }

        private RakoHub Hub()
        {
            // The registry is keyed by the id as a string, so the int id is converted to a string
            // before the lookup.
            return (RakoHub) RegistryHolder.Registry.FindParentById(_hubId.ToString());
        }

        private void Run(params string[] lines)
        {
            // Replaces every "HUB" placeholder with this test's id, so with id 101 "room r1 HUB 5"
            // becomes "room r1 101 5".
            foreach (var line in lines) _processor.Run(line.Replace("HUB", _hubId.ToString()));
        }

        private bool Saw(string output, int times = 1)
        {
            // Polls for up to 5000 ms and returns false on timeout so the assertion fails. It
            // checks "at least", so use Count for an exact total.
            return SpinWait.SpinUntil(() => Count(output) >= times, 5000);
        }

        private int Count(string output)
        {
            lock (_outputs) return _outputs.Count(o => o == output);
        }

        private void Ready(params string[] modules)
        {
            // Modules are started before CONNECT so they already exist when the hub becomes ready.
            Run(modules);
            Run("h1 CONNECT push");
            Assert.StartsWith("SUB,JSON,", _bridge.Next());
            // The "connected" reply is what turns ISREADY on; the subscription line alone only
            // sets ISCONNECTED.
            _bridge.Write("{\"name\":\"connected\"}\n");
            Assert.True(Saw("h1 ISREADY=1"));
        }

        private static string Send(string payload)
        {
            return "{\"payload\":" + payload + ",\"name\":\"send\"}";
        }

        private static string Feedback(int command, string more)
        {
            // Builds one newline-terminated feedback line for room 5, channel 0. The extra text is
            // spliced in after the command, so Feedback(49, ",\"scene\":2") gives an action of
            // {"command":49,"scene":2}.
            return "{\"name\":\"feedback\",\"payload\":{\"room\":5,\"channel\":0,\"action\":{\"command\":" + command + more + "}}}\n";
        }

        /// <summary>
        /// Compared with lines the bridge returns, so it carries no trailing newline.
        /// </summary>
        private const string Query = "{\"payload\":{\"queryType\":\"LEVEL\",\"roomId\":5},\"name\":\"query\"}";

        [Fact]
        public void ConnectSubscribesAndTheConnectedReplyMakesTheHubReady()
        {
            Run("h1 CONNECT push");
            Assert.Equal("SUB,JSON,{\"version\":2,\"client_name\":\"Zenvatix\",\"subscriptions\":[\"FEEDBACK\",\"TRACKER\"]}", _bridge.Next());
            Assert.True(Saw("h1 ISCONNECTED=1"));
            // Connected but not yet ready, because no "connected" reply has been written.
            Assert.Equal(0, Count("h1 ISREADY=1"));
            _bridge.Write("{\"name\":\"connected\"}\n");
            Assert.True(Saw("h1 ISREADY=1"));
        }

        [Fact]
        public void DisconnectClosesTheLinkAndDropsBothOutputs()
        {
            Ready();
            Run("h1 DISCONNECT push");
            // A null from Next here shows the link was closed rather than another line sent.
            Assert.Null(_bridge.Next());
            Assert.True(Saw("h1 ISREADY=0"));
            Assert.True(Saw("h1 ISCONNECTED=0"));
        }

        [Fact]
        public void ConnectWithNothingListeningLeavesIsConnectedLow()
        {
            // Closing the bridge first leaves nothing listening, so the connect attempt must fail.
            _bridge.Dispose();
            Run("h1 CONNECT push");
            Assert.True(Saw("h1 ISCONNECTED=0"));
            Assert.Equal(0, Count("h1 ISCONNECTED=1"));
        }

        [Fact]
        public void DebugHeldLogsWhatIsSent()
        {
            Ready("room r1 HUB 5");
            var log = new StringWriter();
            var error = Console.Error;
            // Debug logging goes to Console.Error, so it is captured here and restored in finally
            // for later tests.
            Console.SetError(log);
            try
            {
                Run("h1 DEBUG push", "r1 RECALLSCENE# 3");
                Assert.NotNull(_bridge.Next());
                Assert.True(SpinWait.SpinUntil(() => log.ToString().Contains("Zenvatix Debug:RakoHub - QueueHandler: Sending '{\"payload\""), 2000));
                // An error message whose text holds a brace comes first in the same write; the
                // scene still arriving shows the reader goes on past it.
                _bridge.Write("{\"name\":\"error\",\"payload\":{\"message\":\"Cannot read {\"}}\n" + Feedback(49, ",\"scene\":2"));
                Assert.True(Saw("r1 CURRENTSCENE#=2"));
                Run("h1 DEBUG release", "r1 RECALLSCENE# 4");
                Assert.NotNull(_bridge.Next());
                // Gives any late log line time to appear before checking that the scene 4 send was
                // not logged.
                Thread.Sleep(300);
                Assert.DoesNotContain("\"scene\":4", log.ToString());
            }
            finally
            {
                Console.SetError(error);
            }
        }

        [Fact]
        public void HeartbeatIdentifiesUntilReadyThenQueriesRooms()
        {
            Run("room r1 HUB 5", "channel c1 HUB 5 2", "h1 CONNECT push");
            Assert.StartsWith("SUB,JSON,", _bridge.Next());
            // A second subscription line before any reply shows the heartbeat repeats it while the
            // hub is not ready; the larger wait leaves room for that.
            Assert.StartsWith("SUB,JSON,", _bridge.Next(12000));
            _bridge.Write("{\"name\":\"connected\"}\n");
            Assert.Equal(Query, _bridge.Next(12000));
            _bridge.Write("{\"name\":\"query_LEVEL\",\"payload\":[{\"roomId\":5,\"currentScene\":2,\"channel\":[{\"channelId\":2,\"currentLevel\":255,\"targetLevel\":255}]}]}\n");
            Assert.True(Saw("r1 CURRENTSCENE#=2"));
            // A hub level of 255 is reported as 65535, that is 255 × 257.
            Assert.True(Saw("c1 CURRENTLEVEL#=65535"));
        }

        [Fact]
        public void NothingIsSentOnceTheTrialHasExpired()
        {
            Ready("room r1 HUB 5");
            Hub().OnTrialExpired(null);
            Run("r1 RECALLSCENE# 3");
            // The bridge stays silent for a full second after the recall.
            Assert.Null(_bridge.Next(1000));
        }

        [Fact]
        public void SceneRecallIsSentAndTheRoomIsQueriedThreeSecondsLater()
        {
            Ready("room r1 HUB 5");
            Run("r1 RECALLSCENE# 3");
            Assert.Equal(Send("{\"action\":{\"scene\":3,\"command\":\"scene\"},\"channel\":0,\"room\":5}"), _bridge.Next());
            var sent = DateTime.Now;
            Assert.Equal(Query, _bridge.Next());
            // The query should follow the recall after about three seconds, so a window of 2500 to
            // 4000 ms is allowed.
            Assert.InRange((DateTime.Now - sent).TotalMilliseconds, 2500, 4000);
            Run("r1 ROOMOFF push");
            // Room off is sent as a recall of scene 0.
            Assert.Equal(Send("{\"action\":{\"scene\":0,\"command\":\"scene\"},\"channel\":0,\"room\":5}"), _bridge.Next());
        }

        [Fact]
        public void SceneOutsideZeroToSixteenIsNotSent()
        {
            Ready("room r1 HUB 5");
            Run("r1 RECALLSCENE# 17", "r1 RECALLSCENE# 16");
            // Scene 17 is dropped, so the first line received is the scene 16 recall.
            Assert.Contains("\"scene\":16", _bridge.Next());
        }

        [Fact]
        public void SceneFeedbackReachesTheRoomOutputs()
        {
            Ready("room r1 HUB 5");
            _bridge.Write(Feedback(49, ",\"scene\":4"));
            Assert.True(Saw("r1 ISON=1"));
            Assert.True(Saw("r1 CURRENTSCENE#=4"));
            _bridge.Write(Feedback(49, ",\"scene\":0"));
            Assert.True(Saw("r1 ISOFF=1"));
            Assert.True(Saw("r1 CURRENTSCENE#=0"));
        }

        [Fact]
        public void RoomFadeAddressesTheWholeRoom()
        {
            Ready();
            // Built directly rather than through a command line; it links to the ready hub through
            // the id cast to ushort.
            var room = new SPlusRakoRoom();
            room.Initialise((ushort) _hubId, 5);
            room.FadeUp();
            Assert.Equal(Send("{\"room\":5,\"action\":{\"up\":true,\"command\":\"fade\"}}"), _bridge.Next());
            room.FadeStop();
            Assert.Equal(Send("{\"room\":5,\"action\":{\"command\":\"stop\"}}"), _bridge.Next());
            // Stopping the fade is followed by a query of the room.
            Assert.Equal(Query, _bridge.Next());
        }

        [Fact]
        public void ChannelLevelOnAndOffAreSentScaledToEightBits()
        {
            Ready("channel c1 HUB 5 2");
            // The expected levels fit 16-bit values divided by 257 and truncated: 32896 / 257 =
            // 128 and 256 / 257 = 0. CHANNELON sends the last level set, 128.
            Run("c1 SETLEVEL# 32896", "c1 CHANNELOFF push", "c1 CHANNELON push", "c1 SETLEVEL# 256");
            Assert.Equal(Send("{\"room\":5,\"channel\":2,\"action\":{\"level\":128,\"command\":\"levelrate\"}}"), _bridge.Next());
            Assert.Contains("\"level\":0,", _bridge.Next());
            Assert.Contains("\"level\":128,", _bridge.Next());
            Assert.Contains("\"level\":0,", _bridge.Next());
        }

        [Fact]
        public void ChannelFadeHeldThenReleasedStopsAndQueries()
        {
            Ready("channel c1 HUB 5 2");
            // Releasing FADEUP sends the stop and a query before the FADEDOWN press is sent.
            Run("c1 FADEUP push", "c1 FADEUP release", "c1 FADEDOWN push");
            Assert.Equal(Send("{\"room\":5,\"channel\":2,\"action\":{\"up\":true,\"command\":\"fade\"}}"), _bridge.Next());
            Assert.Equal(Send("{\"room\":5,\"channel\":2,\"action\":{\"command\":\"stop\"}}"), _bridge.Next());
            Assert.Equal(Query, _bridge.Next());
            Assert.Equal(Send("{\"room\":5,\"channel\":2,\"action\":{\"down\":true,\"command\":\"fade\"}}"), _bridge.Next());
        }

        [Fact]
        public void LevelFeedbackReachesTheChannelOutputsOnceEach()
        {
            Ready("channel c1 HUB 5 2");
            var tracker = "{\"name\":\"tracker\",\"payload\":{\"roomId\":5,\"channelId\":2,\"currentLevel\":128,\"targetLevel\":128}}\n";
            // The same tracker line is written twice in one chunk; the last assertion checks that
            // the repeat changes no output.
            _bridge.Write(tracker + tracker);
            // 128 × 257 = 32896.
            Assert.True(Saw("c1 CURRENTLEVEL#=32896"));
            Assert.True(Saw("c1 ISON=1"));
            _bridge.Write("{\"name\":\"query_LEVEL\",\"payload\":[{\"roomId\":5,\"currentScene\":0,\"channel\":[{\"channelId\":2,\"currentLevel\":0,\"targetLevel\":0}]}]}\n");
            Assert.True(Saw("c1 ISOFF=1"));
            Assert.True(Saw("c1 CURRENTLEVEL#=0"));
            Assert.Equal(1, Count("c1 CURRENTLEVEL#=32896"));
        }

        [Fact]
        public void LinesAreReadWhetherTheyArriveTogetherOrSplit()
        {
            Ready("room r1 HUB 5");
            // Sends a whole line plus the first 20 characters of the next line. The sleep below
            // makes the rest arrive as a separate write.
            _bridge.Write(Feedback(49, ",\"scene\":2") + Feedback(49, ",\"scene\":3").Substring(0, 20));
            Assert.True(Saw("r1 CURRENTSCENE#=2"));
            Thread.Sleep(200);
            _bridge.Write(Feedback(49, ",\"scene\":3").Substring(20));
            Assert.True(Saw("r1 CURRENTSCENE#=3"));
        }

        [Fact]
        public void RgbChannelSendsColourAndGetsItsFourSlots()
        {
            Ready();
            var rgb = new List<string>();
            var channel = new SPlusRakoChannel();
            channel.RgbUpdate = (r, g, b, l) => { lock (rgb) rgb.Add(r + "," + g + "," + b + "," + l); };
            // Channel 10 in room 5, linked to this test's hub.
            channel.Initialise((ushort) _hubId, 5, 10, 1);
            // 65535 and 32896 become 255 and 128, and blue 0 stays 0.
            channel.SetRgb(65535, 32896, 0);
            Assert.Equal("{\"payload\":{\"red\":255,\"green\":128,\"blue\":0,\"channel\":10,\"room\":5},\"name\":\"send-color\"}", _bridge.Next());
            channel.OffRgb();
            Assert.Contains("\"red\":0,\"green\":0,\"blue\":0", _bridge.Next());
            channel.OnRgb();
            // Turning on again resends the colour set before the off.
            Assert.Contains("\"red\":255,\"green\":128,\"blue\":0", _bridge.Next());
            _bridge.Write("{\"name\":\"tracker\",\"payload\":{\"roomId\":5,\"channelId\":11,\"currentLevel\":255,\"targetLevel\":255}}\n");
            // A tracker for channel 11, next after 10, comes back in the second slot of RgbUpdate,
            // scaled from 255 to 65535.
            Assert.True(SpinWait.SpinUntil(() => { lock (rgb) return rgb.Contains("0,65535,0,0"); }, 5000));
        }

        [Fact]
        public void KeypadShowsButtonAndFadeFeedback()
        {
            Ready("keypad k1 HUB 5");
            _bridge.Write(Feedback(49, ",\"scene\":2"));
            Assert.True(Saw("k1 BUTTONPRESS#=2"));
            _bridge.Write(Feedback(50, ",\"down\":false"));
            Assert.True(Saw("k1 FADEUP_RAISE=1"));
            _bridge.Write(Feedback(50, ",\"down\":true"));
            Assert.True(Saw("k1 FADEDOWN_LOWER=1"));
            _bridge.Write(Feedback(15, ""));
            // Each output may already have reported 0 earlier in the list, so a count of two is
            // needed to prove command 15 cleared both.
            Assert.True(Saw("k1 FADEDOWN_LOWER=0", 2));
            Assert.True(Saw("k1 FADEUP_RAISE=0", 2));
        }
    }
}
