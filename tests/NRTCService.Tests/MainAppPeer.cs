/*
 * Stands in for the main app in tests. MainAppPeer listens on a free loopback port, starts an
 * IpcClient against it and accepts the connection. It then writes and reads length-prefixed JSON
 * frames on that socket. RecordingHandler queues each dispatched message for a test to take under
 * a timeout.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using NRTCService.Ipc;
using Xunit;

namespace NRTCService.Tests
{
    /// <summary>
    /// Plays the main app: listens on loopback and takes the connection of a started IpcClient.
    /// </summary>
    sealed class MainAppPeer : IDisposable
    {
        public readonly MsgDispatcher Dispatcher = new MsgDispatcher();
        public readonly IpcClient Client = new IpcClient();
        /// <summary>
        /// Collects every OnDisconnect status so that a test can wait for the disconnect.
        /// </summary>
        public readonly BlockingCollection<int> Disconnects = new BlockingCollection<int>();
        /// <summary>
        /// Port 0 lets the OS choose a free port, which is read back from LocalEndpoint.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly TcpClient _socket;

        public MainAppPeer()
        {
            _listener.Start();
            Client.MsgDispatcher = Dispatcher;
            Client.OnReady = status => { };
            Client.OnDisconnect = status => Disconnects.Add(status);
            // Start connects before AcceptTcpClient runs; the listener's backlog holds the pending
            // connection until it is accepted.
            Assert.True(Client.Start(((IPEndPoint)_listener.LocalEndpoint).Port));
            _socket = _listener.AcceptTcpClient();
            // A missing reply makes a read throw after five seconds, so the test fails instead of
            // hanging.
            _socket.ReceiveTimeout = 5000;
        }

        public static byte[] Frame(string json)
        {
            byte[] body = Encoding.UTF8.GetBytes(json);
            byte[] frame = new byte[body.Length + 4];
            // BitConverter uses the machine's byte order, which is little-endian on x86 and x64; a
            // 20-byte body gets the header bytes 14 00 00 00.
            Buffer.BlockCopy(BitConverter.GetBytes(body.Length), 0, frame, 0, 4);
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            return frame;
        }

        public void Write(byte[] bytes, int offset, int count)
        {
            _socket.GetStream().Write(bytes, offset, count);
            _socket.GetStream().Flush();
        }

        public void Send(string json)
        {
            byte[] frame = Frame(json);
            Write(frame, 0, frame.Length);
        }

        public JObject Receive()
        {
            byte[] header = ReadExactly(4);
            // The Int32 in the header gives the body length, and the whole body is read before
            // parsing.
            return JObject.Parse(Encoding.UTF8.GetString(ReadExactly(BitConverter.ToInt32(header, 0))));
        }

        private byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = _socket.GetStream().Read(buffer, read, count - read);
                // Read returns 0 once the far side has closed; asserting here stops the loop from
                // spinning forever.
                Assert.True(n > 0, "the service closed the connection");
                read += n;
            }
            return buffer;
        }

        public void CloseSocket()
        {
            _socket.Close();
        }

        public void Dispose()
        {
            _socket.Close();
            _listener.Stop();
            Client.Stop();
        }
    }

    /// <summary>
    /// An IpcMsgHandler that keeps each message it is given.
    /// </summary>
    sealed class RecordingHandler : IpcMsgHandler
    {
        public readonly BlockingCollection<JToken> Messages = new BlockingCollection<JToken>();

        public void OnIpcMsg(JToken jsonValue)
        {
            // Add throws once CompleteAdding has been called, and IpcTests uses this to make the
            // handler throw.
            Messages.Add(jsonValue);
        }

        public JToken Next()
        {
            // Takes messages in arrival order and waits at most five seconds for each.
            Assert.True(Messages.TryTake(out JToken message, 5000), "no message arrived");
            return message;
        }
    }
}
