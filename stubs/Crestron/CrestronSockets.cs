// Stand-in of the Crestron SDK's TCP client (Crestron.SimplSharp.CrestronSockets), on
// System.Net.Sockets: only the members this project calls.
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Crestron.SimplSharp.CrestronSockets
{
    /// <summary>
    /// This stub has only three of the SDK's socket statuses, so a failed or lost link always shows
    /// here as SOCKET_STATUS_NO_CONNECT.
    /// </summary>
    public enum SocketStatus
    {
        SOCKET_STATUS_NO_CONNECT,
        SOCKET_STATUS_CONNECTED,
        SOCKET_STATUS_DNS_RESOLVED,
    }

    public enum SocketErrorCodes
    {
        SOCKET_OK,
        SOCKET_NOT_CONNECTED,
    }

    public delegate void TCPClientSocketStatusChangeEventHandler(TCPClient client, SocketStatus status);

    public delegate void TCPClientReceiveCallback(TCPClient client, int numberOfBytesReceived);

    public class TCPClient
    {
        private readonly string _address;
        private readonly int _port;
        private TcpClient _tcp;

        public TCPClient(string addressToConnectTo, int portNumber, int bufferSize)
        {
            _address = addressToConnectTo;
            _port = portNumber;
            IncomingDataBuffer = new byte[bufferSize];
        }

        public event TCPClientSocketStatusChangeEventHandler SocketStatusChange;

        public byte[] IncomingDataBuffer { get; private set; }

        /// <summary>Connects and waits for the result; the status change is raised before it returns.</summary>
        public SocketErrorCodes ConnectToServer()
        {
            if (_tcp != null) return SocketErrorCodes.SOCKET_OK;
            var tcp = new TcpClient();
            try
            {
                tcp.Connect(_address, _port);
            }
            catch (SocketException)
            {
                tcp.Close();
                RaiseStatus(SocketStatus.SOCKET_STATUS_NO_CONNECT);
                return SocketErrorCodes.SOCKET_NOT_CONNECTED;
            }
            _tcp = tcp;
            RaiseStatus(SocketStatus.SOCKET_STATUS_CONNECTED);
            return SocketErrorCodes.SOCKET_OK;
        }

        public SocketErrorCodes DisconnectFromServer()
        {
            var tcp = _tcp;
            if (tcp != null && Drop(tcp)) RaiseStatus(SocketStatus.SOCKET_STATUS_NO_CONNECT);
            return SocketErrorCodes.SOCKET_OK;
        }

        public SocketErrorCodes SendData(byte[] data, int count)
        {
            var tcp = _tcp;
            if (tcp == null) return SocketErrorCodes.SOCKET_NOT_CONNECTED;
            try
            {
                tcp.GetStream().Write(data, 0, count);
                return SocketErrorCodes.SOCKET_OK;
            }
            catch (System.Exception)
            {
                return SocketErrorCodes.SOCKET_NOT_CONNECTED;
            }
        }

        /// <summary>
        /// Reads once into IncomingDataBuffer on another thread, then calls back with the count; 0
        /// means the link is gone, and when the far end closed it the status change comes first.
        /// </summary>
        public SocketErrorCodes ReceiveDataAsync(TCPClientReceiveCallback callback)
        {
            var tcp = _tcp;
            if (tcp == null) return SocketErrorCodes.SOCKET_NOT_CONNECTED;
            Task.Run(() =>
            {
                int count = 0;
                try
                {
                    count = tcp.GetStream().Read(IncomingDataBuffer, 0, IncomingDataBuffer.Length);
                }
                catch (System.Exception)
                {
                }
                if (count <= 0 && Drop(tcp)) RaiseStatus(SocketStatus.SOCKET_STATUS_NO_CONNECT);
                callback(this, count);
            });
            return SocketErrorCodes.SOCKET_OK;
        }

        /// <summary>Closes the link once; false when it was closed already.</summary>
        private bool Drop(TcpClient tcp)
        {
            lock (this)
            {
                if (_tcp != tcp) return false;
                _tcp = null;
            }
            tcp.Close();
            return true;
        }

        private void RaiseStatus(SocketStatus status)
        {
            var handler = SocketStatusChange;
            if (handler != null) handler(this, status);
        }
    }
}
