using System;
using System.IO;
using System.Runtime.InteropServices;

namespace NRTCService.Ui
{
    /// <summary>
    /// One ARGB frame from the native library (four bytes B, G, R, A a pixel in memory, rows top
    /// first), turned into a 32-bit BMP that System.Drawing.Bitmap can load.
    /// </summary>
    public class VideoFrame
    {
        private const int FileHeaderSize = 14;
        private const int InfoHeaderSize = 40;

        private readonly IntPtr _data;
        private readonly int _width;
        private readonly int _height;

        public VideoFrame(IntPtr data, uint width, uint height, uint size, ulong time)
        {
            _data = data;
            _width = (int)width;
            _height = (int)height;
        }

        /// <summary>
        /// Rows are written bottom first, as a BMP with a positive height stores them, so the
        /// picture loads the right way up.
        /// </summary>
        public Stream GetBmpStream()
        {
            int stride = _width * 4;
            int imageSize = stride * _height;
            var stream = new MemoryStream(FileHeaderSize + InfoHeaderSize + imageSize);
            var writer = new BinaryWriter(stream);

            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(FileHeaderSize + InfoHeaderSize + imageSize);
            writer.Write(0);
            writer.Write(FileHeaderSize + InfoHeaderSize);

            writer.Write(InfoHeaderSize);
            writer.Write(_width);
            writer.Write(_height);
            writer.Write((short)1);
            writer.Write((short)32);
            writer.Write(0);
            writer.Write(imageSize);
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);

            byte[] row = new byte[stride];
            for (int y = _height - 1; y >= 0; y--)
            {
                Marshal.Copy(IntPtr.Add(_data, y * stride), row, 0, stride);
                writer.Write(row);
            }

            writer.Flush();
            stream.Position = 0;
            return stream;
        }
    }
}
