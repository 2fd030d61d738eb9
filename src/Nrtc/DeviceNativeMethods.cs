/*
 * Declares the cdecl entry points in nrtc.dll for devices. They start and stop a device, watch
 * device status, receive raw video frames and set or read audio volume. Every string goes through
 * Utf8StringMarshaler. Results that arrive later come through the callback delegate types declared
 * with the enums, each carrying back an IntPtr user_data.
 */
using System;
using System.Runtime.InteropServices;
using NimUtility;

namespace NRTCService.Nrtc
{
    class DeviceNativeMethods
    {
        /// <summary>
        /// The delegate passed as cb must stay referenced from managed code for as long as native
        /// code may call it, because the function pointer does not keep the delegate alive.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_dev_start_device(NRTCDeviceType type,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string device_path,
            uint fps,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_dev_start_device_cb_func cb,
            IntPtr user_data);

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_dev_end_device(NRTCDeviceType type,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension);

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_dev_add_device_status_cb(NRTCDeviceType type,
            nrtc_dev_device_status_cb_func cb,
            IntPtr user_data);

        /// <summary>
        /// Takes only the device type, so it removes the status callback registered for that type.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_dev_remove_device_status_cb(NRTCDeviceType type);

        /// <summary>
        /// capture selects the local camera's frames; false selects the frames received from the
        /// others.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_dev_set_video_data_cb(bool capture,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_dev_video_data_cb_func cb,
            IntPtr user_data);

        /// <summary>
        /// The volume is a byte, so the native scale is 0 to 255, not a percentage; capture selects
        /// which side it applies to.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_dev_set_audio_volumn(byte volumn, bool capture);

        /// <summary>
        /// Returns the same 0-255 byte scale, so callers working in percentages must convert the
        /// value.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern byte nrtc_dev_get_audio_volumn(bool capture);
    }
}
