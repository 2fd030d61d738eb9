/*
 * Defines the enums and callback signatures shared with nrtc.dll. The enum values go to the
 * library as plain ints, so renumbering a member changes what the native side receives. Every
 * delegate is cdecl, receives its strings as UTF-8 through Utf8StringMarshaler and ends with an
 * IntPtr user_data.
 */
using System;
using System.Runtime.InteropServices;
using NimUtility;

namespace NRTCService.Nrtc
{
    /// <summary>
    /// The numbers are passed to nrtc.dll as plain ints; stubs/nrtc uses the same.
    /// </summary>
    public enum NRTCVChatMode
    {
        /// <summary>
        /// Numbering starts at 1, so default(NRTCVChatMode), which is 0, matches no member.
        /// </summary>
        kNRTCAudioChatModeAudio = 1,
        kNRTCVideoChatModeVideo = 2
    }

    public enum NRTCDeviceType
    {
        /// <summary>
        /// Numbered from 0; these values are the type argument to every nrtc_dev_* call and
        /// callback.
        /// </summary>
        kNIMDeviceTypeAudioIn = 0,
        kNIMDeviceTypeAudioOutChat = 1,
        kNIMDeviceTypeVideo = 2
    }

    public enum NRTCDeviceStatus
    {
        /// <summary>
        /// The status callback delivers status as a UInt32, so compare it with this member after a
        /// cast.
        /// </summary>
        kNIMDeviceStatusReset = 1
    }

    public enum NRTCVideoSubType
    {
        kNIMVideoSubTypeARGB = 0
    }

    public enum NRTCVChatVideoFrameScaleType
    {
    }

    public enum NRTCVChatVideoQuality
    {
    }

    public enum NRTCVChatVideoFrameRate
    {
    }

    /// <summary>
    /// json carries the session status as JSON text; a null native pointer arrives as null.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void nrtc_chat_session_status_cb_func(
        [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf8StringMarshaler))] string json,
        IntPtr user_data);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void nrtc_dev_start_device_cb_func(NRTCDeviceType type, bool ret,
        [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf8StringMarshaler))] string json_extension,
        IntPtr user_data);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void nrtc_dev_device_status_cb_func(NRTCDeviceType type, UInt32 status,
        [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf8StringMarshaler))] string device_path,
        [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf8StringMarshaler))] string json_extension,
        IntPtr user_data);

    /// <summary>
    /// data points to size bytes of one frame of width by height pixels; for 4-byte ARGB pixels a
    /// 2x2 frame has size 16.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void nrtc_dev_video_data_cb_func(ulong time, IntPtr data, uint size, uint width, uint height,
        [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf8StringMarshaler))] string json_extension,
        IntPtr user_data);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void nrtc_chat_opt_cb_func(int code,
        [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf8StringMarshaler))] string json_extension,
        IntPtr user_data);

    /// <summary>
    /// Has the same shape as nrtc_chat_opt_cb_func: an int result code plus JSON extension text.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void nrtc_chat_mp4_record_opt_cb_func(int code,
        [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf8StringMarshaler))] string json_extension,
        IntPtr user_data);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void nrtc_chat_audio_record_opt_cb_func(int code,
        [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(Utf8StringMarshaler))] string json_extension,
        IntPtr user_data);
}
