// Stands in for rda.SocketsForPCL (Sockets.Plugin): UdpSocketReceiver, a UDP listener on a real UdpClient that
// raises MessageReceived for each datagram. It binds to 127.0.0.1 only, so all traffic stays on this machine.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Sockets.Plugin.Abstractions;

namespace Sockets.Plugin.Abstractions
{
    public class UdpSocketMessageReceivedEventArgs : EventArgs
    {
        public string RemoteAddress { get; }
        public string RemotePort { get; }
        public byte[] ByteData { get; }

        public UdpSocketMessageReceivedEventArgs(string remoteAddress, string remotePort, byte[] byteData)
        {
            RemoteAddress = remoteAddress;
            RemotePort = remotePort;
            ByteData = byteData;
        }
    }
}

namespace Sockets.Plugin
{
    public class UdpSocketReceiver
    {
        private UdpClient _client;

        public event EventHandler<UdpSocketMessageReceivedEventArgs> MessageReceived;

        public Task StartListeningAsync(int port = 0)
        {
            // The real receiver listens on all interfaces when it is given none, so here only
            // senders on this machine reach MessageReceived.
            _client = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)) { EnableBroadcast = true };
            _ = ReceiveLoop(_client);
            return Task.CompletedTask;
        }

        public Task StopListeningAsync()
        {
            _client?.Dispose();
            return Task.CompletedTask;
        }

        private async Task ReceiveLoop(UdpClient client)
        {
            while (true)
            {
                UdpReceiveResult result;
                try
                {
                    result = await client.ReceiveAsync();
                }
                catch (Exception e) when (e is ObjectDisposedException || e is SocketException)
                {
                    // the socket was closed by StopListeningAsync
                    return;
                }
                MessageReceived?.Invoke(this, new UdpSocketMessageReceivedEventArgs(result.RemoteEndPoint.Address.ToString(),
                    result.RemoteEndPoint.Port.ToString(), result.Buffer));
            }
        }
    }
}
