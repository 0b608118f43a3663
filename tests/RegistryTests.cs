/*
 * Checks how hubs, rooms, channels and keypads link through the shared static registry. Each test
 * takes a fresh hub id from its own counter. Items built before their hub stay listed in the
 * registry and are linked once a hub with that id appears. The tests also cover items that can
 * never link and duplicate room numbers.
 */
using System.Threading;
using galvaTia;
using Xunit;

namespace Tests
{
    /// <summary>The registry, through the real hub, room, channel and keypad classes.</summary>
    public class RegistryTests
    {
        /// <summary>
        /// Ids start at 501, well above the ids the module tests draw from 101 upward.
        /// </summary>
        private static int _lastHubId = 500;

        [Fact]
        public void ItemsLinkToTheirHubWhicheverStartsFirst()
        {
            var hubId = Interlocked.Increment(ref _lastHubId);
            var earlyRoom = new RakoRoom(hubId, 1);
            var earlyChannel = new Channel(hubId, 1, 1, false);
            var earlyKeypad = new RakoKeypad(hubId, 1);
            // With no hub yet, the keypad is held among the registry's children.
            Assert.Contains(earlyKeypad, RegistryHolder.Registry.GetChildren());
            new RakoHub("127.0.0.1", "NOT-A-LICENCE", (ushort) hubId);
            var lateRoom = new RakoRoom(hubId, 2);
            var lateChannel = new Channel(hubId, 2, 1, false);
            var lateKeypad = new RakoKeypad(hubId, 2);
            // Holding a command handler is how a linked item is detected, whether it came before
            // or after the hub.
            Assert.NotNull(earlyRoom.GetCommandHandler());
            Assert.NotNull(earlyChannel.GetCommandHandler());
            Assert.NotNull(lateRoom.GetCommandHandler());
            Assert.NotNull(lateChannel.GetCommandHandler());
            // Once linked, keypads no longer appear among the children.
            Assert.DoesNotContain(earlyKeypad, RegistryHolder.Registry.GetChildren());
            Assert.DoesNotContain(lateKeypad, RegistryHolder.Registry.GetChildren());
        }

        [Fact]
        public void SecondRoomWithTheSameNumberIsIgnored()
        {
            var hubId = Interlocked.Increment(ref _lastHubId);
            var hub = new RakoHub("127.0.0.1", "NOT-A-LICENCE", (ushort) hubId);
            var first = new RakoRoom(hubId, 1);
            var second = new RakoRoom(hubId, 1);
            Assert.NotNull(first.GetCommandHandler());
            // The second room with the same number gets no handler, and the count below shows the
            // hub kept only one.
            Assert.Null(second.GetCommandHandler());
            Assert.Equal(1, hub.RoomCount());
        }

        [Fact]
        public void ItemNamingAnotherHubStaysUnlinked()
        {
            var hubId = Interlocked.Increment(ref _lastHubId);
            new RakoHub("127.0.0.1", "NOT-A-LICENCE", (ushort) hubId);
            // The id is offset by 1000 so that no hub in this test has been created with it.
            var room = new RakoRoom(hubId + 1000, 1);
            Assert.Null(room.GetCommandHandler());
            // An unlinked item stays in the registry's children.
            Assert.Contains(room, RegistryHolder.Registry.GetChildren());
        }
    }
}
