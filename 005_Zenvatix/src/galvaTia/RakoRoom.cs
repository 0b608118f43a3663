/*
 * Lets a user recall a scene or fade a whole room, and passes each request to a command handler
 * that RakoHub installs in AddItem. It also passes scene feedback from the hub to an optional
 * integer handler. Each command reaches the handler with this room's id. The file also declares
 * the integer delegate types and two ushort variants in the SPlus namespace.
 */
using System;
using System.Collections.Generic;
using galvaTia;
using Zenvatix.SimplSharp.Rako;
using Zenvatix.SimplSharp.Rako.Enums;
using Zenvatix.SimplSharp.Rako.SPlus;

namespace galvaTia
{
    /// <summary>
    /// Models a room on the Rako system: its identifier, its name, a handler for the commands it raises
    /// and a handler for the scene feedback it receives.
    /// </summary>
    internal sealed class RakoRoom : INamed
    {
        /// <summary>
        /// Set once by the static constructor to just RakoHub.
        /// </summary>
        private static readonly List<Type> SupportedHubTypes;
        private int roomId;
        private RoomCommandHandler commandHandler;
        private IntegerDelegate sceneHandler;
        private string name;

        public int GetRoomId()
        {
            return roomId;
        }

        /// <summary>
        /// The name is the hub id as text. The room id is what RakoHub keys rooms by, so a second
        /// room with the same id is rejected there.
        /// </summary>
        public RakoRoom(int hubId, int roomId)
        {
            SetName(hubId.ToString());
            SetRoomId(roomId);
            RegistryHolder.Registry.Register(this);
        }

        private void SetRoomId(int roomId)
        {
            this.roomId = roomId;
        }

        /// <summary>
        /// Scenes 0 through 16 inclusive are accepted; for example 17 or -1 is logged and never
        /// reaches the hub.
        /// </summary>
        public void RecallScene(int scene)
        {
            if (scene < 0 || scene > 16)
            {
                Log.LogError("RakoRoom", "RecallScene", "The scene index is out of range (0 <= idx <= 16): {0}", scene);
                return;
            }
            RaiseCommand(RoomCommand.RecallScene, new ScenePayload(scene));
        }
        public void SendRoomCommand(RoomCommand action)
        {
            // The payload is null here; the hub sends a fade without a channel, which addresses
            // the whole room.
            RaiseCommand(action, null);
        }

        public RoomCommandHandler GetCommandHandler()
        {
            return commandHandler;
        }
        public void SetCommandHandler(RoomCommandHandler value)
        {
            commandHandler = value;
        }
        /// <summary>
        /// Does nothing until SetCommandHandler is called, which RakoHub does when the room is
        /// added.
        /// </summary>
        private void RaiseCommand(RoomCommand action, ChannelPayload payload)
        {
            // Raise our event out to the SimplSharp device if it exists
            var handler = GetCommandHandler();
            if (handler != null)
            {
                handler(GetRoomId(), action, payload);
            }
        }

        public IntegerDelegate GetSceneHandler()
        {
            return sceneHandler;
        }

        public void SetSceneHandler(IntegerDelegate value)
        {
            sceneHandler = value;
        }

        /// <summary>
        /// Called from RakoHub whenever feedback reports a scene for this room.
        /// </summary>
        public void NotifyScene(int scene)
        {
            var a = GetSceneHandler();
            if (a != null)
            {
                a(scene);
            }
        }

        static RakoRoom()
        {
            var a = new List<Type>();
            a.Add(typeof (RakoHub));
            SupportedHubTypes = a;
        }

        public string Id()
        {
            return name;
        }

        public void SetName(string value)
        {
            name = value;
        }

        public IEnumerable<Type> AcceptsParents()
        {
            return SupportedHubTypes;
        }

        /// <summary>
        /// Matches the signature of RakoHub.OnRoomCommand, which AddItem installs.
        /// </summary>
        public delegate void RoomCommandHandler(int roomId, RoomCommand command, ChannelPayload payload);
    }
}

namespace Zenvatix.SimplSharp.Rako.SPlus
{
    /// <summary>
    /// The same shapes as the integer delegates, with ushort arguments.
    /// </summary>
    public delegate void SPlusIntegerDelegate(ushort val);
    public delegate void SPlusFourIntegerDelegate(ushort val1, ushort val2, ushort val3, ushort val4);
}

namespace Zenvatix.SimplSharp.Rako
{
    /// <summary>
    /// Handler types for scene, button and fade values passed as int.
    /// </summary>
    public delegate void IntegerDelegate(int val);
    public delegate void FourIntegerDelegate(int val1, int val2, int val3, int val4);
}
