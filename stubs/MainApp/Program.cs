// Stand-in for the main chat application, the other end of NRTCService's IPC: it listens on
// 127.0.0.1:PORT, takes the service's connection, sends each line typed on standard input (one
// JSON object) as one frame, and prints each frame it receives.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MainApp
{
    class Program
    {
        static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, Convert.ToInt32(args[0]));
            listener.Start();
            TcpClient service = listener.AcceptTcpClient();
            listener.Stop();
            NetworkStream stream = service.GetStream();
            new Thread(() => PrintFrames(stream)) { IsBackground = true }.Start();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                byte[] body = Encoding.UTF8.GetBytes(line);
                byte[] frame = new byte[body.Length + 4];
                Buffer.BlockCopy(BitConverter.GetBytes(body.Length), 0, frame, 0, 4);
                Buffer.BlockCopy(body, 0, frame, 4, body.Length);
                stream.Write(frame, 0, frame.Length);
            }
            service.Close();
        }

        static void PrintFrames(NetworkStream stream)
        {
            var reader = new BinaryReader(stream, Encoding.UTF8);
            try
            {
                while (true)
                {
                    int length = reader.ReadInt32();
                    Console.WriteLine(Encoding.UTF8.GetString(reader.ReadBytes(length)));
                }
            }
            catch (Exception)
            {
                Console.WriteLine("NRTCService disconnected");
            }
        }
    }
}
