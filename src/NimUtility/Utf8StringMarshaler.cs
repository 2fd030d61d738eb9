/*
 * Converts strings for P/Invoke as NUL-terminated UTF-8 in unmanaged memory, and turns such memory
 * back into strings.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NimUtility
{
    /// <summary>
    /// Passes strings to and from the native library as NUL-terminated UTF-8; null maps to
    /// IntPtr.Zero both ways.
    /// </summary>
    public class Utf8StringMarshaler : ICustomMarshaler
    {
        /// <summary>
        /// The marshaler keeps no per-call state, so one shared instance serves every parameter and
        /// the cookie is ignored.
        /// </summary>
        private static readonly Utf8StringMarshaler Instance = new Utf8StringMarshaler();

        public static ICustomMarshaler GetInstance(string cookie)
        {
            return Instance;
        }

        public IntPtr MarshalManagedToNative(object managedObj)
        {
            if (managedObj == null)
            {
                return IntPtr.Zero;
            }
            byte[] bytes = Encoding.UTF8.GetBytes((string)managedObj);
            // One extra byte holds the terminating NUL; for example "é" encodes to 2 bytes and
            // takes a 3-byte buffer.
            IntPtr native = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, native, bytes.Length);
            Marshal.WriteByte(native, bytes.Length, 0);
            return native;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            if (pNativeData == IntPtr.Zero)
            {
                return null;
            }
            int length = 0;
            // The length comes from scanning to the first zero byte, so the native text must be
            // NUL-terminated.
            while (Marshal.ReadByte(pNativeData, length) != 0)
            {
                length++;
            }
            byte[] bytes = new byte[length];
            Marshal.Copy(pNativeData, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Releases the AllocHGlobal buffer made by MarshalManagedToNative; a null string produced
        /// no buffer and needs no release.
        /// </summary>
        public void CleanUpNativeData(IntPtr pNativeData)
        {
            if (pNativeData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pNativeData);
            }
        }

        public void CleanUpManagedData(object managedObj)
        {
        }

        public int GetNativeDataSize()
        {
            // -1 tells the runtime that the native data has no fixed size.
            return -1;
        }
    }
}
