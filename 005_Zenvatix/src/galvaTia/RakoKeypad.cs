/*
 * Represents a keypad in one room and relays keypad feedback from RakoHub to two optional integer
 * handlers. The hub finds it by room id and calls PressButton with a scene number, or NotifyFade
 * with 0 for stop, 1 for up and 2 for down. RakoHub is the only parent type it accepts.
 */
using System;
using System.Collections.Generic;
using galvaTia;
using Zenvatix.SimplSharp.Rako;

namespace galvaTia
{
    internal sealed class RakoKeypad : INamed
    {
        /// <summary>
        /// Filled once by the static constructor and shared by every instance.
        /// </summary>
        private static readonly List<Type> SupportedHubTypes;

        /// <summary>
        /// Key the hub uses in its keypad dictionary; a second keypad with the same room id is
        /// rejected there.
        /// </summary>
        int roomId;

        private IntegerDelegate buttonHandler;
        private IntegerDelegate fadeHandler;
        private string name;

        public RakoKeypad(int hubId, int roomId)
        {
            // The hub id becomes the name and the room id is used for matching.
            SetName(hubId.ToString());
            SetRoomId(roomId);
            RegistryHolder.Registry.Register(this);
        }

        public int GetRoomId()
        {
            return roomId;
        }

        private void SetRoomId(int roomId)
        {
            this.roomId = roomId;
        }

        public IntegerDelegate GetButtonHandler()
        {
            return buttonHandler;
        }

        public void SetButtonHandler(IntegerDelegate value)
        {
            buttonHandler = value;
        }

        /// <summary>
        /// Called by the hub for scene-button feedback; does nothing while no handler is set.
        /// </summary>
        public void PressButton(int scene)
        {
            var a = GetButtonHandler();
            if (a != null)
            {
                a(scene);
            }
        }

        public IntegerDelegate GetFadeHandler()
        {
            return fadeHandler;
        }

        public void SetFadeHandler(IntegerDelegate value)
        {
            fadeHandler = value;
        }

        /// <summary>
        /// Does nothing while no fade handler is set, so feedback arriving before wiring is lost.
        /// </summary>
        public void NotifyFade(int action)
        {
            var a = GetFadeHandler();
            if (a != null)
            {
                a(action);
            }
        }

        /// <summary>
        /// Runs before first use of the type, so AcceptsParents never returns null.
        /// </summary>
        static RakoKeypad()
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
    }
}
