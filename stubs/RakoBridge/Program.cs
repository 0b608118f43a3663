// Stand-in of the Rako bridge, a device: listens on 127.0.0.1:9762, takes one connection after
// another, keeps a scene per room and a level (0 to 255) per room and channel, and answers each line
// that the hub sends with LF-terminated JSON, as the library's RakoHttp classes read it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RakoBridge
{
    public static class Program
    {
        private static readonly Dictionary<int, int> Scenes = new Dictionary<int, int>();
        private static readonly Dictionary<int, SortedDictionary<int, int>> Levels = new Dictionary<int, SortedDictionary<int, int>>();

        public static void Main()
        {
            var listener = new TcpListener(IPAddress.Loopback, 9762);
            listener.Start();
            Console.WriteLine("Rako bridge stand-in listening on 127.0.0.1:9762");
            while (true)
            {
                using (var client = listener.AcceptTcpClient())
                {
                    Console.WriteLine("Hub connected");
                    try
                    {
                        Serve(client.GetStream());
                    }
                    catch (IOException)
                    {
                    }
                    Console.WriteLine("Hub gone");
                }
            }
        }

        /// <summary>Reads lines ending in CR or LF and writes the answers to each.</summary>
        private static void Serve(NetworkStream stream)
        {
            var buffer = new byte[4096];
            var line = new StringBuilder();
            int count;
            while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                foreach (var c in Encoding.UTF8.GetString(buffer, 0, count))
                {
                    if (c != '\r' && c != '\n')
                    {
                        line.Append(c);
                        continue;
                    }
                    if (line.Length == 0) continue;
                    Console.WriteLine("<- " + line);
                    foreach (var answer in Answer(line.ToString()))
                    {
                        var text = answer.ToString(Formatting.None);
                        Console.WriteLine("-> " + text);
                        var bytes = Encoding.UTF8.GetBytes(text + "\n");
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    line.Clear();
                }
            }
        }

        private static List<JObject> Answer(string line)
        {
            var answers = new List<JObject>();
            if (line.StartsWith("SUB,JSON,"))
            {
                answers.Add(new JObject { ["name"] = "connected" });
                return answers;
            }
            try
            {
                var message = JObject.Parse(line);
                var name = (string) message["name"];
                var payload = (JObject) message["payload"];
                var action = payload["action"] as JObject ?? new JObject();
                var command = (string) action["command"];
                var room = (int?) payload["room"] ?? (int) payload["roomId"];
                var channel = (int?) payload["channel"];
                if (name == "send" && command == "scene")
                {
                    var scene = (int) action["scene"];
                    Scenes[room] = scene;
                    if (scene == 0) foreach (var c in Room(room).Keys.ToList()) Room(room)[c] = 0;
                    answers.Add(Feedback(room, 0, 49));
                }
                else if (name == "send" && command == "levelrate")
                {
                    answers.Add(SetLevel(room, (int) channel, (int) action["level"]));
                }
                else if (name == "send" && command == "fade")
                {
                    var up = (bool?) action["up"] == true;
                    var channels = channel != null ? new List<int> { channel.Value } : Room(room).Keys.ToList();
                    foreach (var c in channels) answers.Add(SetLevel(room, c, up ? 255 : 0));
                    answers.Add(Feedback(room, channel, 50));
                    answers.Last()["payload"]["action"]["down"] = !up;
                }
                else if (name == "send" && command == "stop")
                {
                    answers.Add(Feedback(room, channel, 15));
                }
                else if (name == "send-color")
                {
                    answers.Add(SetLevel(room, (int) channel, (int) payload["red"]));
                    answers.Add(SetLevel(room, (int) channel + 1, (int) payload["green"]));
                    answers.Add(SetLevel(room, (int) channel + 2, (int) payload["blue"]));
                }
                else if (name == "query" && (string) payload["queryType"] == "LEVEL")
                {
                    var levels = new JArray(Room(room).Select(l => new JObject { ["channelId"] = l.Key, ["currentLevel"] = l.Value, ["targetLevel"] = l.Value }));
                    var state = new JObject { ["roomId"] = room, ["currentScene"] = Scene(room), ["channel"] = levels };
                    answers.Add(new JObject { ["name"] = "query_LEVEL", ["payload"] = new JArray(state) });
                }
                else
                {
                    answers.Add(Error("Unknown command " + name + " " + command));
                }
            }
            catch (Exception e)
            {
                answers.Add(Error("Cannot read the command: " + e.GetType().Name));
            }
            return answers;
        }

        private static SortedDictionary<int, int> Room(int room)
        {
            if (!Levels.ContainsKey(room)) Levels[room] = new SortedDictionary<int, int>();
            return Levels[room];
        }

        private static int Scene(int room)
        {
            return Scenes.ContainsKey(room) ? Scenes[room] : 0;
        }

        private static JObject SetLevel(int room, int channel, int level)
        {
            Room(room)[channel] = level;
            var payload = new JObject { ["roomId"] = room, ["channelId"] = channel, ["currentLevel"] = level, ["targetLevel"] = level };
            return new JObject { ["name"] = "tracker", ["payload"] = payload };
        }

        /// <summary>
        /// A feedback for the room, or for one channel of it, carrying the room's scene and, for a
        /// channel, its level with the command.
        /// </summary>
        private static JObject Feedback(int room, int? channel, int command)
        {
            var action = new JObject { ["command"] = command, ["scene"] = Scene(room) };
            int level;
            if (channel != null && Room(room).TryGetValue(channel.Value, out level)) action["level"] = level;
            var payload = new JObject { ["room"] = room, ["channel"] = channel ?? 0, ["action"] = action };
            return new JObject { ["name"] = "feedback", ["payload"] = payload };
        }

        private static JObject Error(string message)
        {
            return new JObject { ["name"] = "error", ["payload"] = new JObject { ["message"] = message } };
        }
    }
}
