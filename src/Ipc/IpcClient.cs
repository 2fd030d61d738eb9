/*
 * Connects to a loopback TCP port and exchanges JSON messages framed as a 4-byte BitConverter
 * length followed by that many UTF-8 bytes. Start connects and begins a chain of asynchronous
 * reads. In that chain HandleDatagramReceived reassembles one frame at a time across partial
 * reads, passes the parsed object to MsgDispatcher, resets its counters and reads the next header.
 * Send writes a frame in the same layout. OnReady and OnDisconnect are invoked directly, so both
 * of them, and MsgDispatcher, must be assigned before Start.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using Newtonsoft.Json;

namespace NRTCService.Ipc
{
    public class IpcClient
    {
        private TcpClient tcpClient = new TcpClient();
        /// <summary>
        /// Holds the 4 length bytes of the current frame; cleared after each frame.
        /// </summary>
        private byte[] header = new byte[4];

        /// <summary>
        /// Bytes of the current frame received so far, header included.
        /// </summary>
        int currentRecvSize = 0;
        int currentNeedReciveSize = 0;
        /// <summary>
        /// Payload length plus 4; stays 0 until this frame's header has been decoded.
        /// </summary>
        int totalNeedReciveSize = 0;
        private byte[] packet;
        MsgDispatcher _dispatcher;
        private const int PacketHeaderSize = 4;
        private const int BufferSize = 1024;
        private const char Magic = 'L';

        /// <summary>
        /// Callback for every BeginRead in the chain; each call issues at most one new read, so
        /// only one read is outstanding at a time.
        /// </summary>
        private void HandleDatagramReceived(IAsyncResult ar)
        {
            NetworkStream stream;
            int bytesForRead= 0;
            try
            {
                stream = tcpClient.GetStream();
                bytesForRead = stream.EndRead(ar);
            }
            catch (InvalidOperationException e)
            {
                // Stop closed the client while this read was pending.
                return;
            }
            catch (IOException e)
            {
                if (e.InnerException is SocketException)
                {
                    // Socket-level failures report status -1; other IOExceptions propagate out of
                    // the callback.
                    OnDisconnect(-1);
                }
                else
                {
                    throw;
                }

                return;
            }

            // Zero bytes read means the peer closed the connection; this is reported as status 0
            // and no further read is issued.
            if (bytesForRead == 0)
            {
                OnDisconnect(0);
                return;
            }

            currentRecvSize += bytesForRead;
            // Header incomplete: read just the missing bytes into place, e.g. after 3 bytes, 1
            // more at offset 3.
            if (currentRecvSize < PacketHeaderSize)
            {
                try
                {
                    tcpClient.GetStream().BeginRead(header, currentRecvSize, PacketHeaderSize - currentRecvSize,
                        new AsyncCallback(HandleDatagramReceived), header);
                }
                catch (Exception e)
                {
                    OnDisconnect(-1);
                    return;
                }
               
                return;
            }
            if (totalNeedReciveSize == 0)
            {
                // Example: a length of 10 gives a 14-byte frame, with the header copied into its
                // first 4 bytes.
                totalNeedReciveSize = BitConverter.ToInt32(header, 0) + PacketHeaderSize;
                packet = new byte[totalNeedReciveSize];
                Buffer.BlockCopy(header, 0, packet, 0, PacketHeaderSize);
            }

            if (currentRecvSize < totalNeedReciveSize)
            {
                // Partial reads append in place: with 14 total and 9 received, up to 5 bytes go to
                // offset 9.
                currentNeedReciveSize = totalNeedReciveSize - currentRecvSize;
                try
                {
                    tcpClient.GetStream().BeginRead(packet, currentRecvSize, currentNeedReciveSize,
                        new AsyncCallback(HandleDatagramReceived), packet);
                }
                catch (Exception e)
                {
                    OnDisconnect(-1);
                }
               
                return;
            }
            
            packet = packet.Skip(PacketHeaderSize).ToArray();
            string jsonString = Encoding.UTF8.GetString(packet);
            JObject jsonValue;
            try
            {
                // Malformed JSON drops only this frame and reading continues; exceptions thrown by
                // handlers are not caught here.
                jsonValue = JObject.Parse(jsonString);
                _dispatcher.HandleProtocolMessage(jsonValue);
            }
            catch (JsonReaderException e)
            {
                // ignored
            }

            // Reset before the next BeginRead, because its callback may run as soon as the read is
            // issued.
            currentRecvSize = 0;
            currentNeedReciveSize = 0;
            totalNeedReciveSize = 0;
            Array.Clear(header, 0, PacketHeaderSize);
            packet = null;
            try
            {
                tcpClient.GetStream().BeginRead(header, 0, PacketHeaderSize,
                    new AsyncCallback(HandleDatagramReceived), header);
            }
            catch (Exception e)
            {
                OnDisconnect(-1);
            }
            
        }

        public bool Start(int port)
        {
            if (tcpClient.Connected == true)
            {
                return false;
            }

            try
            {
                tcpClient.Connect("127.0.0.1", port);
            }
            catch (Exception e)
            {
                return false;
            }
            
            try
            {
                tcpClient.GetStream().BeginRead(header, 0, PacketHeaderSize, 
                    new AsyncCallback(HandleDatagramReceived), header);
            }
            catch (Exception e)
            {
                return false;
            }
            
            OnReady(0);

            return true;
        }

        public MsgDispatcher MsgDispatcher
        {
            get { return _dispatcher; }
            set { _dispatcher = value; }
        }

        public bool Send(JObject uiCommand)
        {
            string jsonString = uiCommand.ToString();
            byte[] jsonBuffer = Encoding.UTF8.GetBytes(jsonString);

            byte[] wholeBuffer = new byte[jsonBuffer.Length + PacketHeaderSize];
            // E.g. payload "{}" is 2 bytes, so the frame is 6 bytes and starts with
            // BitConverter.GetBytes(2).
            Buffer.BlockCopy(BitConverter.GetBytes(jsonBuffer.Length), 0, wholeBuffer, 0, PacketHeaderSize);
            Buffer.BlockCopy(jsonBuffer, 0, wholeBuffer, PacketHeaderSize, jsonBuffer.Length);
            try
            {
                // Writes synchronously on the caller's thread; any exception yields false.
                tcpClient.GetStream().Write(wholeBuffer, 0, wholeBuffer.Length);
            }
            catch
            {
                return false;
            }

            return true;
        }


        public delegate void StatusHandler(int status = 0);

        public void Stop()
        {
            tcpClient.Close();
        }

        public StatusHandler OnReady;
        public StatusHandler OnDisconnect;
    }
}
