/*
 * Checks that VideoFrame turns a raw 2x2 BGRA buffer into a bitmap stream with the same size and
 * pixel colours, and with the first input row at the top.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using NRTCService.Ui;
using Xunit;

namespace NRTCService.Tests
{
    public class VideoFrameTests
    {
        [Fact]
        public void BmpStreamKeepsSizeColoursAndOrientation()
        {
            // B, G, R, A for each pixel, rows top first: red, green / blue, white.
            byte[] pixels =
            {
                0, 0, 255, 255, 0, 255, 0, 255,
                255, 0, 0, 255, 255, 255, 255, 255
            };
            IntPtr data = Marshal.AllocHGlobal(pixels.Length);
            try
            {
                Marshal.Copy(pixels, 0, data, pixels.Length);
                // The byte size is 2 * 2 * 4 = 16, one 4-byte pixel each.
                var frame = new VideoFrame(data, 2, 2, (uint)pixels.Length, 0);

                // GetBmpStream must return a stream that System.Drawing can load as a bitmap.
                using (var bitmap = new Bitmap(frame.GetBmpStream()))
                {
                    Assert.Equal(2, bitmap.Width);
                    Assert.Equal(2, bitmap.Height);
                    // Alpha is forced to 0xFF before comparing, so only RGB is checked; red at
                    // (0,0) shows that the first input row stays on top, although BMP stores rows
                    // bottom-up by default.
                    Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(0, 0).ToArgb() | unchecked((int)0xFF000000));
                    Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(1, 0).ToArgb() | unchecked((int)0xFF000000));
                    Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(0, 1).ToArgb() | unchecked((int)0xFF000000));
                    Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(1, 1).ToArgb() | unchecked((int)0xFF000000));
                }
            }
            finally
            {
                // Freeing in finally releases the unmanaged buffer even when an assertion fails.
                Marshal.FreeHGlobal(data);
            }
        }
    }
}
