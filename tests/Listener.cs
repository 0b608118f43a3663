using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Tests
{
    /// <summary>
    /// The tests' own bridge on 127.0.0.1:9762: takes one connection, keeps each line the hub sends
    /// and writes what a test gives it.
    /// </summary>
    internal sealed class Listener : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 9762);
        private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();
        private TcpClient _client;

        public Listener()
        {
            _listener.Start();
            Task.Run(() =>
            {
                var line = new StringBuilder();
                try
                {
                    _client = _listener.AcceptTcpClient();
                    var stream = _client.GetStream();
                    int c;
                    while ((c = stream.ReadByte()) >= 0)
                    {
                        if (c != '\r' && c != '\n') line.Append((char) c);
                        else if (line.Length > 0) { _lines.Add(line.ToString()); line.Clear(); }
                    }
                }
                catch (Exception) { }
                _lines.Add(null);
            });
        }

        /// <summary>The next line the hub sent, or null when it sent none in time or closed the link.</summary>
        public string Next(int milliseconds = 5000)
        {
            string line;
            return _lines.TryTake(out line, milliseconds) ? line : null;
        }

        public void Write(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            _client.GetStream().Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            if (_client != null) _client.Close();
            _listener.Stop();
        }
    }
}
