/*
 * Tests NrtcClient over a MainAppPeer. Each client is registered under "nrtc" on the peer's
 * dispatcher, so frames the peer sends reach it, and the commands it issues come back as frames
 * the peer receives. The cases check the reply to LeaveMeeting when no meeting is held, the
 * command and params each window action sends, microphone volume read back, and device-list
 * parsing.
 */
using System.Threading;
using NRTCService.Nrtc;
using Xunit;

namespace NRTCService.Tests
{
    public class NrtcClientTests
    {
        private static NrtcClient Join(MainAppPeer peer)
        {
            var client = new NrtcClient(peer.Client);
            peer.Dispatcher.AddHandler("nrtc", client);
            return client;
        }

        [Fact]
        public void LeaveMeetingWithoutAMeetingCancelsIt()
        {
            using (var peer = new MainAppPeer())
            {
                var client = Join(peer);
                var cancelled = new ManualResetEventSlim();
                // The internal cancel callback is replaced directly by one that signals the event.
                client._meetingCancelHandler = cancelled.Set;

                peer.Send("{\"module\":\"nrtc\",\"command\":\"LeaveMeeting\",\"params\":{}}");

                // Receive blocks until the reply frame arrives, so the cancel flag is checked only
                // after the command went out.
                var reply = peer.Receive();
                Assert.True(cancelled.Wait(5000));
                Assert.Equal("CancelMeeting", (string)reply["command"]);
                Assert.Equal("", (string)reply["params"]["meetingId"]);
            }
        }

        [Fact]
        public void SendsTheWindowsCommands()
        {
            using (var peer = new MainAppPeer())
            {
                var client = Join(peer);

                client.KickAttendee(7);
                var kick = peer.Receive();
                Assert.Equal("KickAttendee", (string)kick["command"]);
                // A (string) cast on a JToken also accepts the number 7, so this checks the value
                // and not its JSON type.
                Assert.Equal("7", (string)kick["params"]["attendeeId"]);

                client.AddAttendee();
                var add = peer.Receive();
                Assert.Equal("AddAttendee", (string)add["command"]);
                Assert.Equal("", (string)add["params"]["meetingId"]);

                client.CancelMeeting();
                var cancel = peer.Receive();
                Assert.Equal("CancelMeeting", (string)cancel["command"]);
                Assert.Equal("", (string)cancel["params"]["meetingId"]);

                client.AcceptMeetingCall();
                var accept = peer.Receive();
                Assert.Equal("AcceptMeetingCall", (string)accept["command"]);
                // Assert.Empty enumerates the token's children, so params must be an empty object.
                Assert.Empty(accept["params"]);

                client.RejectMeetingCall();
                var reject = peer.Receive();
                Assert.Equal("RejectMeetingCall", (string)reject["command"]);
                Assert.Empty(reject["params"]);
            }
        }

        [Fact]
        public void MicphoneVolumeReadsBackThroughTheByteScale()
        {
            using (var peer = new MainAppPeer())
            {
                var client = Join(peer);
                client.SetMicphoneVolume(50);
                // Setting 50 reads back 49 because the value passes through the native byte
                // volume; changing either conversion changes this expected value.
                Assert.Equal(49, client.GetMicphoneVolume());
            }
        }

        [Fact]
        public void DeviceListDeserializesABareArray()
        {
            // The root is a bare JSON array, and each element's name and path fill Name and Path
            // in order.
            var list = NRTCDeviceInfoList.Deserialize(
                "[{\"name\":\"Mic\",\"path\":\"p1\"},{\"name\":\"Camera\",\"path\":\"p2\"}]");

            Assert.Equal(2, list.DeviceList.Count);
            Assert.Equal("Mic", list.DeviceList[0].Name);
            Assert.Equal("p1", list.DeviceList[0].Path);
            Assert.Equal("Camera", list.DeviceList[1].Name);
            Assert.Equal("p2", list.DeviceList[1].Path);
        }
    }
}
