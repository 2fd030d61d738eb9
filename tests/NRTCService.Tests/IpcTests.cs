/*
 * Tests IpcClient's framing and dispatch against a loopback MainAppPeer. Each frame is a 4-byte
 * length prefix followed by UTF-8 JSON, and it is routed by its "module" field to a handler on a
 * MsgDispatcher. The cases cover frames batched into one write and frames split across writes,
 * including a split header. Frames with no module, an unknown module or invalid JSON must not stop
 * the reader. Other cases check when Start fails, that a closed socket reports status 0, and that
 * a throwing handler releases the dispatcher's lock.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using NRTCService.Ipc;
using Xunit;

namespace NRTCService.Tests
{
    public class IpcTests
    {
        [Fact]
        public void RoutesEachFrameByModuleAndKeepsReadingAfterABadOne()
        {
            using (var peer = new MainAppPeer())
            {
                var handler = new RecordingHandler();
                peer.Dispatcher.AddHandler("rec", handler);

                // Neither this frame nor the next reaches the handler, so the first message taken
                // must be n=1.
                peer.Send("{\"command\":\"NoModule\"}");
                peer.Send("{\"module\":\"nobody\"}");
                peer.Send("{\"module\":\"rec\",\"n\":1}");
                Assert.Equal(1, (int)handler.Next()["n"]);

                byte[] first = MainAppPeer.Frame("{\"module\":\"rec\",\"n\":2}");
                byte[] second = MainAppPeer.Frame("{\"module\":\"rec\",\"n\":3}");
                byte[] both = new byte[first.Length + second.Length];
                first.CopyTo(both, 0);
                second.CopyTo(both, first.Length);
                // Both frames go out in one write, so the reader must cut the bytes at the length
                // prefix and deliver two messages.
                peer.Write(both, 0, both.Length);
                Assert.Equal(2, (int)handler.Next()["n"]);
                Assert.Equal(3, (int)handler.Next()["n"]);

                byte[] split = MainAppPeer.Frame("{\"module\":\"rec\",\"n\":4}");
                // Ten bytes are the 4-byte header and 6 body bytes; the pause makes the rest of
                // the body arrive in a later read.
                peer.Write(split, 0, 10);
                Thread.Sleep(100);
                peer.Write(split, 10, split.Length - 10);
                Assert.Equal(4, (int)handler.Next()["n"]);

                peer.Send("not json");
                peer.Send("{\"module\":\"rec\",\"n\":5}");
                Assert.Equal(5, (int)handler.Next()["n"]);
            }
        }

        [Fact]
        public void ReadsAFrameWhoseHeaderComesInTwoWrites()
        {
            using (var peer = new MainAppPeer())
            {
                var handler = new RecordingHandler();
                peer.Dispatcher.AddHandler("rec", handler);

                byte[] frame = MainAppPeer.Frame("{\"module\":\"rec\",\"n\":1}");
                // Two bytes are half the length prefix, so the reader must keep a partial header
                // across reads.
                peer.Write(frame, 0, 2);
                Thread.Sleep(100);
                peer.Write(frame, 2, 2);
                Thread.Sleep(100);
                peer.Write(frame, 4, frame.Length - 4);
                peer.Send("{\"module\":\"rec\",\"n\":2}");

                Assert.Equal(1, (int)handler.Next()["n"]);
                Assert.Equal(2, (int)handler.Next()["n"]);
            }
        }

        [Fact]
        public void StartFailsWithoutListenerOrWhenConnectedAndCloseReportsDisconnect()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The port was released just before this, so nothing is listening and the connect
            // fails.
            Assert.False(new IpcClient().Start(freePort));

            using (var peer = new MainAppPeer())
            {
                // This client is already connected to the peer, so a second Start returns false.
                Assert.False(peer.Client.Start(freePort));

                peer.CloseSocket();
                // Closing the peer's end stops the client's reads, and OnDisconnect must report
                // status 0 within five seconds.
                Assert.True(peer.Disconnects.TryTake(out int status, 5000));
                Assert.Equal(0, status);
            }
        }

        [Fact]
        public void AHandlerThatThrowsLeavesTheHandlersUsable()
        {
            var dispatcher = new MsgDispatcher();
            var handler = new RecordingHandler();
            dispatcher.AddHandler("rec", handler);
            // After CompleteAdding, BlockingCollection.Add throws InvalidOperationException, so
            // OnIpcMsg throws on each message.
            handler.Messages.CompleteAdding(); // the handler now throws on each message

            Assert.Throws<InvalidOperationException>(() =>
                dispatcher.HandleProtocolMessage(JObject.Parse("{\"module\":\"rec\"}")));
            // RemoveHandler runs on another task under a timeout, so a lock still held after the
            // throw fails the test and does not hang it.
            Assert.True(Task.Run(() => dispatcher.RemoveHandler("rec")).Wait(5000), "the handlers stayed locked");
        }
    }
}
