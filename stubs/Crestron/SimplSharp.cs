// Stand-in of the Crestron SDK (Crestron.SimplSharp), which no registry serves: only the members
// this project calls, doing their work on .NET threads, timers and network interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;

namespace Crestron.SimplSharp
{
    /// <summary>A real lock; the same thread may enter it again.</summary>
    public class CCriticalSection
    {
        private readonly object _lock = new object();

        public void Enter() { Monitor.Enter(_lock); }

        public void Leave() { Monitor.Exit(_lock); }
    }

    public delegate void CTimerCallbackFunction(object userSpecific);

    /// <summary>A timer on System.Threading.Timer; a due time of -1 leaves it stopped.</summary>
    public class CTimer : IDisposable
    {
        private readonly Timer _timer;

        public CTimer(CTimerCallbackFunction callback, long dueTime) : this(callback, null, dueTime, Timeout.Infinite) { }

        public CTimer(CTimerCallbackFunction callback, object userSpecific, long dueTime, long repeatPeriod)
        {
            _timer = new Timer(state => callback(state), userSpecific, dueTime, repeatPeriod);
        }

        public void Reset(long dueTime) { Reset(dueTime, Timeout.Infinite); }

        public void Reset(long dueTime, long repeatPeriod) { _timer.Change(dueTime, repeatPeriod); }

        public void Stop() { Reset(Timeout.Infinite); }

        public void Dispose() { _timer.Dispose(); }
    }

    public delegate void CrestronSharpHelperDelegate(object userObj);

    public static class CrestronInvoke
    {
        /// <summary>Runs the callback on a background thread of its own, as it may never return.</summary>
        public static void BeginInvoke(CrestronSharpHelperDelegate callback)
        {
            new Thread(() => callback(null)) { IsBackground = true }.Start();
        }
    }

    /// <summary>A bounded queue whose Dequeue waits until an item comes.</summary>
    public class CrestronQueue<T>
    {
        private readonly Queue<T> _items = new Queue<T>();
        private readonly int _capacity;

        public CrestronQueue(int capacity) { _capacity = capacity; }

        /// <summary>Returns false, dropping the item, when the queue is full.</summary>
        public bool Enqueue(T item)
        {
            lock (_items)
            {
                if (_items.Count >= _capacity) return false;
                _items.Enqueue(item);
                Monitor.Pulse(_items);
                return true;
            }
        }

        public T Dequeue()
        {
            lock (_items)
            {
                while (_items.Count == 0) Monitor.Wait(_items);
                return _items.Dequeue();
            }
        }

        public void Clear()
        {
            lock (_items) _items.Clear();
        }
    }

    public static class CrestronEnvironment
    {
        public static void Sleep(int milliseconds) { Thread.Sleep(milliseconds); }
    }

    /// <summary>The processor's error log: one line each on the console's error stream.</summary>
    public static class ErrorLog
    {
        public static void Notice(string format, params object[] args) { Write("Notice", format, args); }

        public static void Warn(string format, params object[] args) { Write("Warning", format, args); }

        public static void Error(string format, params object[] args) { Write("Error", format, args); }

        private static void Write(string level, string format, object[] args)
        {
            Console.Error.WriteLine(level + ": " + (args.Length == 0 ? format : string.Format(format, args)));
        }
    }

    public static class CrestronConsole
    {
        /// <summary>There is no control system here to answer a command, so this returns false.</summary>
        public static bool SendControlSystemCommand(string command, ref string response)
        {
            return false;
        }
    }

    public static class CrestronEthernetHelper
    {
        public enum ETHERNET_PARAMETER_TO_GET
        {
            GET_MAC_ADDRESS,
        }

        /// <summary>This machine's MAC address, as colon-separated hex; empty where it has none.</summary>
        public static string GetEthernetParameter(ETHERNET_PARAMETER_TO_GET parameter, int adapter)
        {
            var mac = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress().GetAddressBytes())
                .FirstOrDefault(b => b.Length > 0);
            return mac == null ? string.Empty : string.Join(":", mac.Select(b => b.ToString("x2")));
        }
    }

    public class SimplSharpString
    {
        private readonly string _value;

        public SimplSharpString(string value) { _value = value; }

        public override string ToString() { return _value; }
    }

    public class CEvent
    {
        private readonly ManualResetEvent _event = new ManualResetEvent(false);

        public void Close() { _event.Close(); }

        public bool Reset() { return _event.Reset(); }

        public bool Set() { return _event.Set(); }

        public bool Wait(int timeOutInMs) { return _event.WaitOne(timeOutInMs); }
    }

    public class CMutex
    {
        private readonly Mutex _mutex = new Mutex();

        public void Close() { _mutex.Close(); }

        public void ReleaseMutex() { _mutex.ReleaseMutex(); }

        public bool WaitForMutex() { return _mutex.WaitOne(); }
    }

    public static class InitialParametersClass
    {
        public static bool ResolveHostName;
    }
}
