// Stands in for the SingleInstancing library's SingleInstanceTracker. The first instance is the one
// that binds a TCP listener on 127.0.0.1 at a port derived from the name; later instances connect
// to it and send their message as one UTF-8 string per connection.

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SingleInstancing
{
    public class SingleInstanceTracker : IDisposable
    {
        private const int FirstPort = 20000;
        private const int PortCount = 10000;

        private readonly int port;
        private TcpListener listener;
        private Thread listenThread;
        private ISingleInstanceEnforcer enforcer;
        private volatile bool disposed;

        public SingleInstanceTracker(string name, SingleInstanceEnforcerRetriever retriever)
        {
            port = FirstPort + (int)(StableHash(name) % PortCount);

            TcpListener candidate = new TcpListener(IPAddress.Loopback, port);
            // Two live listeners on one port must never be possible. On Windows the port is held
            // exclusively. Elsewhere the runtime already sets SO_REUSEADDR on new sockets, which
            // lets a restart bind over connections left in TIME_WAIT; setting ReuseAddress
            // explicitly is avoided because Mono then adds SO_REUSEPORT, which would let a
            // second instance listen on the same port too.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                candidate.ExclusiveAddressUse = true;
            }

            try
            {
                candidate.Start();
            }
            catch (SocketException)
            {
                candidate.Server.Close();
                return;
            }

            listener = candidate;
            enforcer = retriever();

            listenThread = new Thread(Listen);
            listenThread.IsBackground = true;
            listenThread.Name = "SingleInstanceTracker";
            listenThread.Start();
        }

        public bool IsFirstInstance
        {
            get { return listener != null; }
        }

        public ISingleInstanceEnforcer Enforcer
        {
            get { return enforcer; }
        }

        public void SendMessageToFirstInstance(object message)
        {
            byte[] data = Encoding.UTF8.GetBytes(message == null ? "" : message.ToString());

            using (TcpClient client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, port);
                using (NetworkStream stream = client.GetStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;

            if (listener != null)
            {
                listener.Stop();
            }
        }

        private void Listen()
        {
            while (!disposed)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }

                string message;
                try
                {
                    using (client)
                    using (NetworkStream stream = client.GetStream())
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                    {
                        message = reader.ReadToEnd();
                    }
                }
                catch (IOException)
                {
                    continue;
                }

                if (enforcer != null && !disposed)
                {
                    enforcer.OnMessageReceived(new MessageEventArgs(message));
                }
            }
        }

        // FNV-1a over the UTF-16 code units of the name: the same on every run and runtime.
        private static uint StableHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash ^= c;
                hash *= 16777619;
            }
            return hash;
        }
    }
}
