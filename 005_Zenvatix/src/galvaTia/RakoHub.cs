/*
 * Drives a Rako bridge over a TCP socket on port 9762. Rooms, channels and keypads are attached
 * through AddItem, which points their command handlers back at the hub. Each outgoing command is
 * serialised and put on a bounded queue. One worker thread dequeues each command, connects when
 * needed and sends it as a line ending in CR. Incoming bytes are gathered in a buffer, split at LF
 * into JSON messages and dispatched as scene, level or keypad feedback to the matching registered
 * objects. A heartbeat timer sends the subscription request until the bridge answers, then polls
 * rooms in turn after ten seconds without a successful send, and sending and receiving stop once
 * licensed turns false when a trial runs out.
 */
using System;
using System.Collections.Generic;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronSockets;
using Zenvatix.SimplSharp.Rako;
using Zenvatix.SimplSharp.Rako.Enums;
using galvaTia;
using Newtonsoft.Json;
using Zenvatix.SimplSharp.Rako.RakoHttp;
using RakoSerialise = Zenvatix.SimplSharp.Rako.RakoSerialise;

namespace galvaTia
{
    internal sealed class RakoHub : IHub
    {
        /// <summary>
        /// Rooms and keypads are keyed by room id, so each id holds at most one room and one
        /// keypad.
        /// </summary>
        private readonly Dictionary<int, RakoRoom> rooms = new Dictionary<int, RakoRoom>();
        private readonly Dictionary<int, RakoKeypad> keypads = new Dictionary<int, RakoKeypad>();
        /// <summary>
        /// Channels are a list rather than a dictionary because FindChannel must match an RGB
        /// channel across a range of numbers.
        /// </summary>
        private readonly List<Channel> channels = new List<Channel>();
        /// <summary>
        /// Round-robin list for the heartbeat poll, used both from the timer callback and from
        /// AddItem, hence pollLock.
        /// </summary>
        private readonly List<PollItemBase> pollItems = new List<PollItemBase>();

        private CTimer heartbeatTimer;
        /// <summary>
        /// Index of the last polled item; Poll advances it before reading, so the first poll takes
        /// item 1, not item 0.
        /// </summary>
        private ushort pollIndex;
        /// <summary>
        /// Only LF splits incoming messages; a CR before it is removed by Trim in ExtractMessage.
        /// </summary>
        private static readonly char[] LineTerminators = {'\n'};
        private CTimer feedbackTimer;
        /// <summary>
        /// Holds only the most recent room to receive a set command; an earlier pending room is
        /// overwritten.
        /// </summary>
        private int feedbackRoomId;
        private TCPClient client;
        /// <summary>
        /// Reassembly buffer for partial lines; bufferLength counts the valid bytes at its start.
        /// </summary>
        private readonly byte[] buffer = new byte[4096];
        private bool connected;
        private ushort bufferLength;
        private readonly CCriticalSection pollLock = new CCriticalSection();
        private CTimer trialTimer;
        private bool licensed;
        private bool debugLogging;
        private Action<bool> connectionChangedHandler;
        private Action<bool> activityHandler;
        private string uniqueId;
        /// <summary>
        /// Becomes true once any message other than the four handled feedback types arrives, and
        /// false on any socket failure; while false the heartbeat resends the subscription instead
        /// of polling.
        /// </summary>
        private bool commsEstablished;
        private bool queueRunning;
        /// <summary>
        /// Bounded at 80 entries; filled by Enqueue and drained only by QueueHandler.
        /// </summary>
        private readonly CrestronQueue<TextValue> commandQueue = new CrestronQueue<TextValue>(80);

        /// <summary>
        /// Order matters: CreateTrial sets licensed before the worker thread starts, because
        /// QueueHandler exits at once if licensed is false. Nothing connects here; the socket opens
        /// on Connect or when the worker finds it down with a command waiting.
        /// </summary>
        public RakoHub(string address, string Trial, ushort uniqueId)
        {
            SetUniqueId(uniqueId.ToString());
            RegistryHolder.Registry.Register(this);
            CreateTrial(Trial);
            CreateTcpClient(address);
            CrestronInvoke.BeginInvoke(QueueHandler);
            // Idle until CreateFeedback resets it.
            feedbackTimer = new CTimer(OnFeedbackTimer, -1);
        }

        public bool IsDebugLogging()
        {
            return debugLogging;
        }

        public void SetDebugLogging(bool value)
        {
            debugLogging = value;
        }

        /// <summary>
        /// Receives commands raised by a RakoRoom. RecallScene must carry a ScenePayload, while the
        /// three fades pass a null channel so the request addresses the whole room.
        /// </summary>
        private void OnRoomCommand(int roomId, RoomCommand command, ChannelPayload payload)
        {
            switch (command)
            {
                case RoomCommand.RecallScene:
                    SetRoomScene(roomId, ((ScenePayload) payload).Scene);
                    break;
                case RoomCommand.FadeUp:
                    SendChannelFade(roomId, null, ChannelCommand.FadeUp);
                    break;
                case RoomCommand.FadeDown:
                    SendChannelFade(roomId, null, ChannelCommand.FadeDown);
                    break;
                case RoomCommand.FadeStop:
                    SendChannelFade(roomId, null, ChannelCommand.FadeStop);
                    break;
            }
        }

        /// <summary>
        /// Receives commands raised by a Channel. SetLevel reuses ScenePayload and reads its Scene
        /// field as the level, SetRgb expects an RgbPayload, and the three fade codes pass straight
        /// through with the channel id.
        /// </summary>
        private void OnChannelCommand(int roomId, int channelId, ChannelCommand command, ChannelPayload payload)
        {
            switch (command)
            {
                case ChannelCommand.SetLevel:
                    SetLevel(roomId, channelId, ((ScenePayload) payload).Scene);
                    break;
                case ChannelCommand.SetRgb:
                    var rgb = (RgbPayload) payload;
                    SetRgbLevel(roomId, channelId, rgb.Red, rgb.Green, rgb.Blue);
                    break;
                case ChannelCommand.FadeUp:
                case ChannelCommand.FadeDown:
                case ChannelCommand.FadeStop:
                    SendChannelFade(roomId, channelId, command);
                    break;
            }
        }

        /// <summary>
        /// Subscribes to bridge feedback by putting the SUB,JSON prefix before the serialised init
        /// object. It is sent on each connect and by every heartbeat until commsEstablished turns
        /// true.
        /// </summary>
        private void RakoInit()
        {
            Enqueue(new TextValue(@"SUB,JSON," + RakoSerialise.Serialise(new Zenvatix.SimplSharp.Rako.RakoHttp.RakoInit())));
        }

        /// <summary>
        /// Asks for a room's scene and levels; the reply comes back through OnDataReceived.
        /// </summary>
        public void RequestRoomScene(int roomid)
        {
            Enqueue(new TextValue(RakoSerialise.Serialise(new Zenvatix.SimplSharp.Rako.RakoHttp.RakoGetRoomScene(roomid))));
        }

        /// <summary>
        /// After queueing, arms the delayed feedback read for this room.
        /// </summary>
        public void SetRoomScene(int roomid, int scene)
        {
            Enqueue(new TextValue(RakoSerialise.Serialise(new Zenvatix.SimplSharp.Rako.RakoHttp.RakoSetRoomScene(roomid, scene))));

            CreateFeedback(roomid);
        }

        /// <summary>
        /// A null channelid fades the whole room. Fades never arm the feedback timer, so on
        /// FadeStop the room is queried at once to report where the levels came to rest.
        /// </summary>
        public void SendChannelFade(int roomid, int? channelid, ChannelCommand fade)
        {
            Enqueue(new TextValue(RakoSerialise.Serialise(new Zenvatix.SimplSharp.Rako.RakoHttp.RakoChannelFade(roomid, channelid, fade))));

            if (fade == ChannelCommand.FadeStop)
            {
                RequestRoomScene(roomid);
            }
        }

        public void SetRgbLevel(int roomid, int channelid, int r, int g, int b)
        {
            Enqueue(new TextValue(RakoSerialise.Serialise(new Zenvatix.SimplSharp.Rako.RakoHttp.RakoSetRgbLevel(roomid, channelid, r, g, b))));

            CreateFeedback(roomid);
        }

        /// <summary>
        /// Like SetRoomScene and SetRgbLevel, queues the request and then arms the delayed feedback
        /// read.
        /// </summary>
        public void SetLevel(int roomid, int channelid, int level)
        {
            Enqueue(new TextValue(RakoSerialise.Serialise(new Zenvatix.SimplSharp.Rako.RakoHttp.RakoSetLevel(roomid, channelid, level))));

            CreateFeedback(roomid);
        }

        /// <summary>
        /// Debounces the feedback read: each call restarts a 3000 ms countdown and replaces the
        /// room. Example: SetLevel on room 2, then SetRoomScene on room 5 a second later, gives one
        /// request for room 5 three seconds after the second call, and none for room 2.
        /// </summary>
        private void CreateFeedback(int roomId)
        {
            feedbackRoomId = roomId;
            feedbackTimer.Reset(3000);
        }

        private void OnFeedbackTimer(object _)
        {
            RequestRoomScene(feedbackRoomId);
        }

        private void CreateTcpClient(string address)
        {
            // Port 9762 is fixed; the constructor's uniqueId argument only names the hub.
            client = new TCPClient(address, 9762, 4096);
            client.SocketStatusChange += OnSocketStatusChange;
        }

        public void Connect()
        {
            // The heartbeat starts before connecting; the queue worker restarts it after each
            // successful send.
            commandQueue.Clear();
            SendHeartBeat();
            client.ConnectToServer();
        }

        /// <summary>
        /// Pending commands are dropped, polling stops and the activity handler receives false; the
        /// connection handler is told later through the socket status callback.
        /// </summary>
        public void Disconnect()
        {
            commandQueue.Clear();
            CancelHeartBeat();
            client.DisconnectFromServer();
            RaiseActivity(false);
        }

        private void OnSocketStatusChange(TCPClient tcpClient, SocketStatus status)
        {
            // this is a callback function that will be called when the status is chaged in a TCP Client. 
            switch (status)
            {
                // Reception and the subscription request start only once the socket is up, and
                // both start again after every reconnect.
                case SocketStatus.SOCKET_STATUS_CONNECTED:
                    connected = true;
                    if (client != null)
                    {
                        client.ReceiveDataAsync(OnDataReceived);
                        RakoInit();
                    }
                    RaiseConnectionChanged(true);
                    break;
                // DNS resolution is an intermediate step and changes no state.
                case SocketStatus.SOCKET_STATUS_DNS_RESOLVED:
                    break;
                default:
                    // anything that's not a connect or a DNS resolution is bad...
                    commsEstablished = false;
                    connected = false;
                    RaiseConnectionChanged(false);
                    break;
            }
        }

        public Action<bool> GetConnectionChangedHandler()
        {
            return connectionChangedHandler;
        }

        public void SetConnectionChangedHandler(Action<bool> handler)
        {
            connectionChangedHandler = handler;
        }

        /// <summary>
        /// Reads the handler once into a local, so a concurrent SetConnectionChangedHandler(null)
        /// cannot clear it between the check and the call.
        /// </summary>
        private void RaiseConnectionChanged(bool isConnected)
        {
            var a = GetConnectionChangedHandler();
            if (a != null)
            {
                a(isConnected);
            }
        }

        public Action<bool> GetActivityHandler()
        {
            return activityHandler;
        }

        public void SetActivityHandler(Action<bool> handler)
        {
            activityHandler = handler;
        }

        /// <summary>
        /// Uses the same single-read pattern as RaiseConnectionChanged.
        /// </summary>
        private void RaiseActivity(bool active)
        {
            var a = GetActivityHandler();
            if (a != null)
            {
                a(active);
            }
        }

        /// <summary>
        /// Runs for each async receive. Bytes are appended to the reassembly buffer, every complete
        /// LF-terminated line is parsed and dispatched, and any partial tail stays for the next
        /// call. Another receive is queued only while connected and licensed; otherwise reception
        /// waits for the next connect event.
        /// </summary>
        private void OnDataReceived(TCPClient tcpClient, int numBytes)
        {
            // The incoming data has already been stored in the client's IncomingDataBuffer, but you have to know how many
            // bytes are in it, thus the numBytes parameter. The client has passed that number to you as part of the
            // callback delegate; all you need to do is grab those bytes out of the IncomingDataBuffer and read them.
            if (numBytes > 0)
            {
                // Process all the possible data recieved 
                if (bufferLength + numBytes >= buffer.Length)
                {
                    // The whole buffered data is dropped, not just the excess: with 4000 bytes
                    // held and 200 arriving, 4200 >= 4096, so only the 200 new bytes are kept, at
                    // offset 0.
                    Log.LogDebugIf(IsDebugLogging(), "RakoHub", "DataHandler", "Buffer overflow! Discarding old buffer");
                    bufferLength = 0;
                }

                Array.Copy(client.IncomingDataBuffer, 0, buffer, bufferLength, numBytes);
                bufferLength += (ushort) numBytes;

                RakoApiBase json;
                // ExtractMessage returns true for each complete line even when it parsed to null,
                // so the loop runs until no LF remains.
                while (ExtractMessage(buffer, ref bufferLength, out json))
                {
                    if (json != null)
                    {
                        if (json is Zenvatix.SimplSharp.Rako.RakoHttp.RakoFeedback)
                        {
                            var r = json as Zenvatix.SimplSharp.Rako.RakoHttp.RakoFeedback;
                            // One feedback message with an action updates the room's scene, the
                            // channel's level and the room's keypad together.
                            if (r.Payload != null && r.Payload.Action != null)
                            {
                                UpdateScene(r.Payload.RoomId, r.Payload.Action.Scene);

                                UpdateLevel(r.Payload.RoomId, r.Payload.Channel, r.Payload.Action.Level);

                                UpdateCommand(r.Payload.RoomId, (Zenvatix.SimplSharp.Rako.RakoHttp.RakoAction.CommandId) r.Payload.Action.Command, r.Payload.Action.Down, r.Payload.Action.Scene);
                            }
                        }
                        else if (json is Zenvatix.SimplSharp.Rako.RakoHttp.RakoTrackerFeedback)
                        {
                            var r = json as Zenvatix.SimplSharp.Rako.RakoHttp.RakoTrackerFeedback;
                            if (r.Payload != null)
                            {
                                // The target level wins over the current level when both are
                                // present, so a fade reports its destination.
                                if (r.Payload.TargetLevel != null)
                                {
                                    UpdateLevel(r.Payload.Room, r.Payload.Channel, r.Payload.TargetLevel.Value);
                                }
                                else if (r.Payload.CurrentLevel != null)
                                {
                                    UpdateLevel(r.Payload.Room, r.Payload.Channel, r.Payload.CurrentLevel.Value);
                                }
                            }
                        }
                        else if (json is Zenvatix.SimplSharp.Rako.RakoHttp.RakoError)
                        {
                            var r = json as Zenvatix.SimplSharp.Rako.RakoHttp.RakoError;
                            if (r.Payload != null)
                            {
                                Log.LogDebugIf(IsDebugLogging(), "RakoHub", "DataHandler", "Error: '{0}'", r.Payload.Message);
                            }
                            else
                            {
                                Log.LogDebugIf(IsDebugLogging(), "RakoHub", "DataHandler", "Error: No message!");
                            }
                        }
                        else if (json is Zenvatix.SimplSharp.Rako.RakoHttp.RakoQueryLevelFeedback)
                        {
                            var r = json as Zenvatix.SimplSharp.Rako.RakoHttp.RakoQueryLevelFeedback;
                            // A query reply can carry several rooms, each with its scene and all
                            // its channels; a channel without a target level falls back to its
                            // current level.
                            if (r.Payload != null && r.Payload.Length > 0)
                            {
                                foreach (var p in r.Payload)
                                {
                                    var roomId = p.Room;
                                    var scene = p.Scene;
                                    UpdateScene(roomId, scene);
                                    foreach (var chan in p.Channel)
                                    {
                                        if (chan.TargetLevel != null)
                                        {
                                            UpdateLevel(roomId, chan.ChannelId, chan.TargetLevel.Value);
                                        }
                                        else
                                        {
                                            UpdateLevel(roomId, chan.ChannelId, chan.CurrentLevel);
                                        }
                                    }
                                }
                            }
                        }
                        else if (json != null)
                        {
                            // Any other recognised message proves the subscription worked, so
                            // polling switches from resubscribing to round-robin room queries.
                            commsEstablished = true;
                            RaiseActivity(true);
                        }
                    }
                }

                if (connected && licensed)
                {
                    client.ReceiveDataAsync(OnDataReceived); // Queue up another receive
                }
                else
                {
                    Log.LogWarning("RakoHub", "DataHandler", @"Feedback processing has terminated");
                }
            }
            else
            {
                // If numBytes is 0 or less, that generally means the socket has closed
                Log.LogWarning("RakoHub", "DataHandler", @"The socket has been closed");
            }
        }

        /// <summary>
        /// Feedback for a room id that was never added is ignored.
        /// </summary>
        private void UpdateScene(int roomId, int scene)
        {
            if (rooms.ContainsKey(roomId))
            {
                var room = rooms[roomId];
                room.NotifyScene(scene);
            }
        }

        /// <summary>
        /// Looks the channel up with the same range rule as FindChannel, so feedback for any of an
        /// RGB channel's four numbers reaches that channel.
        /// </summary>
        private void UpdateLevel(int roomId, int channelId, int level)
        {
            var channel = FindChannel(roomId, channelId);
            if (channel != null)
            {
                if (channel.IsRgb())
                {
                    // An RGB channel covers four consecutive numbers, so the offset picks the
                    // slot: base 5 with feedback for 7 gives slot 2.
                    channel.SetValue(channelId - channel.GetChannelNumber(), level);
                }
                else
                {
                    // Any other channel matches one number only and gets the level directly.
                    channel.RaiseLevel(level);
                }
            }
        }

        /// <summary>
        /// Keypad feedback is matched by room id. Fade direction becomes an integer: down gives 2,
        /// up gives 1 and Stop gives 0, and a fade with no direction is ignored.
        /// </summary>
        private void UpdateCommand(int roomId, Zenvatix.SimplSharp.Rako.RakoHttp.RakoAction.CommandId id, bool? down, int scene)
        {
            if (keypads.ContainsKey(roomId))
            {
                var keypad = keypads[roomId];

                switch (id)
                {
                    case Zenvatix.SimplSharp.Rako.RakoHttp.RakoAction.CommandId.SceneButton:
                        keypad.PressButton(scene);
                        break;
                    case Zenvatix.SimplSharp.Rako.RakoHttp.RakoAction.CommandId.Fade:
                        if (down != null)
                        {
                            keypad.NotifyFade(down.Value ? 2 : 1);
                        }
                        break;
                    case Zenvatix.SimplSharp.Rako.RakoHttp.RakoAction.CommandId.Stop:
                        keypad.NotifyFade(0);
                        break;
                    default:
                        Log.LogDebugIf(IsDebugLogging(), "RakoHub", "VkpFeedback", "Unhandled feedback command {0}", id);
                        break;
                }
            }
        }

        /// <summary>
        /// Scans from start through end inclusive for the first byte equal to any of the listed
        /// chars, and returns its index or -1.
        /// </summary>
        private int FindByte(byte[] data, int start, int end, char[] chars)
        {
            // Find a single char in the array of bytes
            var len = Math.Min(end, data.Length);
            for (var x = start; x <= len; x++)
            {
                foreach (var terminator in chars)
                {
                    if (data[x] == terminator)
                        return x;
                }
            }

            return -1;
        }

        /// <summary>
        /// Pulls one LF-terminated line off the front of the buffer, shifts the rest down and
        /// deserialises the line. With no LF it returns false and leaves length as it was; if
        /// decoding or parsing throws, it returns false and resets length to 0, discarding
        /// everything buffered.
        /// </summary>
        private bool ExtractMessage(byte[] readBuffer, ref ushort length, out RakoApiBase data)
        {
            string strBuffer;

            if (length == 0)
            {
                data = null;
                return false;
            }

            try
            {
                // Find a LF byte...
                var nIndex = FindByte(readBuffer, 0, length - 1, LineTerminators);

                if (nIndex < 0)
                {
                    // Not found a string yet so return
                    data = null;
                    return false;
                }

                // Move past the LF
                nIndex++;

                // Grab string from the array (without the LF as it fails to parse)
                strBuffer = System.Text.Encoding.UTF8.GetString(readBuffer, 0, nIndex).Trim();

                // Remove from input buffer
                length = (ushort) (length - nIndex);
                // Example: the bytes a, b, c, LF, d, e with length 6 put the LF at 3, so nIndex
                // becomes 4, the trimmed string is abc, length drops to 2, and d, e move to offset
                // 0.
                Array.Copy(readBuffer, nIndex, readBuffer, 0, length);

                Log.LogDebugIf(IsDebugLogging(), "RakoHub", "ExtractMessage", "Incomming '{0}'", strBuffer);

                // A null result still counts as a consumed line.
                data = RakoSerialise.Deserialise(strBuffer);
            }
            catch (Exception ex)
            {
                Log.LogError("RakoHub", "ExtractMessage", "Msg parse error: " + ex.Message);
                data = null;
                length = 0;
                return false;
            }

            return true;
        }

        public string ParentId()
        {
            return uniqueId;
        }

        public void SetUniqueId(string value)
        {
            uniqueId = value;
        }

        /// <summary>
        /// Returns the first channel in the room whose number, or RGB range, contains the given
        /// number, or null.
        /// </summary>
        private Channel FindChannel(int roomId, int channel)
        {
            foreach (var m in channels)
            {
                if (m.GetRoomNumber() != roomId)
                {
                    continue;
                }

                if (m.IsRgb())
                {
                    // An RGB channel owns the range base to base + 3 in its room; this also
                    // makes an overlapping channel count as a duplicate in AddItem.
                    if (channel >= m.GetChannelNumber() && channel < m.GetChannelNumber() + 4)
                    {
                        return m;
                    }
                }
                else if (m.GetChannelNumber() == channel)
                {
                    return m;
                }
            }
            return null;
        }

        public int RoomCount()
        {
            return rooms.Count;
        }

        /// <summary>
        /// Attaches an item by its runtime type. Rooms and channels are stored, added to polling
        /// and get their command handler pointed at this hub, while keypads are only stored for
        /// feedback. Duplicates are logged and ignored, and an item of any other type is dropped
        /// without a message.
        /// </summary>
        public void AddItem(INamed item)
        {
            if (item is RakoRoom)
            {
                var room = item as RakoRoom;
                if (rooms.ContainsKey(room.GetRoomId()))
                {
                    Log.LogError("RakoHub", "AddRoom", "You can't add this room {0} twice!", room.GetRoomId());
                    return;
                }
                rooms.Add(room.GetRoomId(), room);

                TryAddPollItem(new RoomPollItem(room.GetRoomId()));
                room.SetCommandHandler(OnRoomCommand);
                return;
            }

            if (item is Channel)
            {
                var chan = item as Channel;
                if (FindChannel(chan.GetRoomNumber(), chan.GetChannelNumber()) != null)
                {
                    Log.LogError("RakoHub", "AddChannel", "You can't add this channel (Room {0}, Chan {1}) twice!", chan.GetRoomNumber(), chan.GetChannelNumber());
                    return;
                }
                channels.Add(chan);

                // A channel's poll item still queries its whole room; see Poll.
                TryAddPollItem(new ChannelPollItem(chan.GetRoomNumber(), chan.GetChannelNumber()));
                chan.SetCommandHandler(OnChannelCommand);
                return;
            }

            if (item is RakoKeypad)
            {
                var kp = item as RakoKeypad;
                if (keypads.ContainsKey(kp.GetRoomId()))
                {
                    Log.LogError("RakoHub", "AddKeypad", "You can't add this keypad (Room {0}) twice!", kp.GetRoomId());
                    return;
                }
                keypads.Add(kp.GetRoomId(), kp);
            }
        }

        /// <summary>
        /// Replaces any running heartbeat with a new one that first fires after 10 s and then every
        /// 10 s. Each successful send calls this, so polling happens only after ten quiet seconds.
        /// </summary>
        private void SendHeartBeat()
        {
            CancelHeartBeat();
            // Send a periodic heartbeat just to make sure we're still alive
            heartbeatTimer = new CTimer(Poll, null, 10000, 10000);
        }

        private void CancelHeartBeat()
        {
            // For completeness, cancel the old heartbeat if there is one
            if (heartbeatTimer != null)
            {
                heartbeatTimer.Stop();
                heartbeatTimer.Dispose();
                heartbeatTimer = null;
            }
        }

        /// <summary>
        /// Heartbeat tick. Before the subscription is confirmed it resends the subscription;
        /// afterwards it takes the next poll item in turn, so with three items pollIndex goes from
        /// 0 to 1, 2, 0, 1 on successive ticks. Room and channel items both become a room scene
        /// request.
        /// </summary>
        private void Poll(object data)
        {
            PollItemBase item = null;

            if (!commsEstablished)
            {
                item = new IdentifyPollItem();
            }
            else
            {
                try
                {
                    pollLock.Enter();
                    if (pollItems.Count > 0)
                    {
                        pollIndex = (ushort) ((pollIndex + 1) % pollItems.Count); // Increment the polling property
                        item = pollItems[pollIndex];
                    }
                }
                finally
                {
                    pollLock.Leave();
                }
            }

            if (item == null)
            {
                Log.LogNotice("RakoHub", "Polling", "Nothing to poll");
                return;
            }
            if (item is IdentifyPollItem)
            {
                RakoInit();
            }
            else if (item is RoomPollItem)
            {
                var i = (RoomPollItem) item;
                RequestRoomScene(i.RoomId);
            }
            else if (item is ChannelPollItem)
            {
                var i = (ChannelPollItem) item;
                RequestRoomScene(i.Room);
            } 
        }

        /// <summary>
        /// Adds the item under pollLock unless it is already listed or reports itself invalid, and
        /// returns whether it was added.
        /// </summary>
        public bool TryAddPollItem(PollItemBase item)
        {
            try
            {
                pollLock.Enter();
                if (!pollItems.Contains(item) && item.IsValid())
                {
                    pollItems.Add(item);
                    return true;
                }
            }
            finally
            {
                pollLock.Leave();
            }
            return false;
        }

        /// <summary>
        /// Removes the item under pollLock and returns false when it was not listed.
        /// </summary>
        public bool TryRemovePollItem(PollItemBase item)
        {
            try
            {
                pollLock.Enter();
                if (pollItems.Contains(item))
                {
                    pollItems.Remove(item);
                    return true;
                }
            }
            finally
            {
                pollLock.Leave();
            }
            return false;
        }

        /// <summary>
        /// Once the trial has expired, commands are logged and dropped instead of queued.
        /// </summary>
        private void Enqueue(TextValue cmd)
        {
            if (licensed)
            {
                commandQueue.Enqueue(cmd);
            }
            else
            {
                Log.LogError("RakoHub", "EnqueueMessage", "Skipping command as the licence has expired!");
            }
        }

        /// <summary>
        /// Worker started once by the constructor. Dequeue blocks until a command arrives, and a
        /// socket that is down is connected synchronously first; if that connect fails, the command
        /// is logged and discarded. Each command is sent as UTF-8 text with CR appended, and
        /// exceptions are logged so one bad command does not end the loop.
        /// </summary>
        private void QueueHandler(object data)
        {
            Log.LogNotice("RakoHub", "QueueHandler", "Starting...");

            queueRunning = true;
            // licensed is checked again after each command, so the loop ends once the trial has
            // expired.
            while (queueRunning && licensed)
            {
                // Block on the queue
                try
                {
                    var cmd = commandQueue.Dequeue();

                    // Start a new connection if required 
                    var err = SocketErrorCodes.SOCKET_OK;
                    if (!connected)
                    {
                        err = client.ConnectToServer();
                    }

                    if (err == SocketErrorCodes.SOCKET_OK)
                    {
                        Log.LogDebugIf(IsDebugLogging(), "RakoHub", "QueueHandler", "Sending '{0}'", cmd.Text);

                        // send the rako command 
                        var dataBuff = System.Text.Encoding.UTF8.GetBytes(cmd.Text + "\r");
                        var err2 = client.SendData(dataBuff, dataBuff.Length); // send the command 
                        Log.LogDebugIf(IsDebugLogging(), "RakoHub", "QueueHandler", "Return value " + err2);
                        // Restart the heartbeat
                        if (err2 == SocketErrorCodes.SOCKET_OK)
                        {
                            SendHeartBeat();
                        }
                    }
                    else
                    {
                        Log.LogError("RakoHub", "QueueHandler", "Unable to send command '{0}'", cmd.Text);
                    }
                }
                catch (Exception e)
                {
                    Log.LogError("RakoHub", "QueueHandler", "Command queue error: '{0}'", e.Message);
                }

                // Keeps sends at least 100 ms apart, which caps throughput near ten commands a
                // second.
                CrestronEnvironment.Sleep(100); // wait 100 ms
            }

            Log.LogNotice("RakoHub", "QueueHandler", "... Stopping");
        }

        /// <summary>
        /// licensed starts true either way. A valid licence keeps it true with no timer; otherwise
        /// a one-shot timer clears it after 3600000 ms, which is one hour.
        /// </summary>
        private void CreateTrial(string licence)
        {
            licensed = true;

            if (LicenceVerifier.VerifyLicence("Rako", "LICENCE_SALT_PLACEHOLDER", licence, true))
                return;

            ErrorLog.Warn("{0}: Falling back to trial mode", "RakoHub");
            trialTimer = new CTimer(OnTrialExpired, 3600000);
        }

        /// <summary>
        /// Clearing licensed stops Enqueue, ends QueueHandler and stops receives from being
        /// re-armed; then the timer is disposed.
        /// </summary>
        public void OnTrialExpired(object _)
        {
            ErrorLog.Warn("{0}: Trial mode has expired.", "RakoHub");
            licensed = false;
            CancelLicenseTimer();
        }

        private void CancelLicenseTimer()
        {
            if (trialTimer == null) return;
            trialTimer.Stop();
            trialTimer.Dispose();
            trialTimer = null;
        }
    }
}
