/*
 * Declares the P/Invoke entry points that give managed code access to native functions: OLE setup
 * and teardown and memcpy from Windows system libraries, plus the nrtc.dll functions for library
 * init and cleanup, version, SOCKS5 proxy, network detection, and channel join, configuration,
 * recording and leave. Each nrtc.dll import uses the Cdecl convention, and every string parameter
 * on those imports goes through NimUtility.Utf8StringMarshaler, so the library receives UTF-8
 * bytes rather than the default ANSI encoding. Many operations also take a JSON extension string,
 * a callback delegate and an opaque user_data pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using NimUtility;

namespace NRTCService.Nrtc
{
    /// <summary>
    /// The class has no access modifier, so it is internal and visible only inside this assembly.
    /// Every member is static extern, and with no EntryPoint set, each method name is the exact
    /// export looked up in its DLL.
    /// </summary>
    class NrtcNativeMethods
    {
        #region dll
        /// <summary>
        /// Returns the HRESULT as a plain int, so the caller must check it; a failure does not
        /// throw here.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int OleInitialize(IntPtr val);

        /// <summary>
        /// SetLastError = true makes the runtime save the thread's last Win32 error after the call,
        /// so it can be read with Marshal.GetLastWin32Error. CharSet has no effect because no
        /// strings are passed.
        /// </summary>
        [DllImport("ole32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int OleUninitialize();

        /// <summary>
        /// Standard C memcpy from the C runtime: it copies count bytes from src to dest and returns
        /// dest. The caller is responsible for both pointers addressing at least count bytes and
        /// for the regions not overlapping. Because count is an int, a single call copies at most
        /// int.MaxValue bytes.
        /// </summary>
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr memcpy(IntPtr dest, IntPtr src, int count);

        #endregion

        #region Init Clean

        /// <summary>
        /// The bool return and the accept flag use default bool marshaling, a 4-byte Win32 BOOL.
        /// The three strings are converted to UTF-8 by the custom marshaler before the call.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool nrtc_init([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string app_key,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string log_dir,
            bool accept,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension);

        /// <summary>
        /// Takes only a JSON extension string and returns nothing, so it reports no success or
        /// failure to the caller.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_cleanup([MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension);
        #endregion

        #region Misc
        /// <summary>
        /// Writes the version into the caller's buffer; give the StringBuilder room for it.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_version(StringBuilder version);

        /// <summary>
        /// Sends the proxy host, user and password as UTF-8 and passes the port as a 32-bit int.
        /// The call returns nothing, so nothing reports whether the proxy settings were accepted.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_socks5_proxy(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string host,
            int port,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string user,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string password);

        /// <summary>
        /// The delegate in cb is passed to native code as a function pointer. The caller must keep
        /// a reference to that delegate for as long as native code may call it; otherwise the
        /// garbage collector can reclaim it. The 64-bit return value is passed back unchanged.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt64 nrtc_net_detect(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_chat_opt_cb_func cb,
            IntPtr user_data);
        #endregion

        #region Channel
        /// <summary>
        /// The mode enum is passed by value as its underlying integer. The uid is a 64-bit signed
        /// value (C# long), and the status callback follows the same keep-alive rule as other
        /// delegates passed to native code.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt64 nrtc_chat_join_channel(
            NRTCVChatMode mode,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string token,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string channel_name,
            Int64 uid,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_info,
            nrtc_chat_session_status_cb_func cb,
            IntPtr user_data);

        /// <summary>
        /// Each setter in this group returns the native result as a 4-byte BOOL, which becomes a
        /// managed bool.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool nrtc_chat_set_channel_mode(NRTCVChatMode mode);

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern NRTCVChatMode nrtc_chat_get_channel_mode();

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool nrtc_chat_set_viewer_mode(bool mode);

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool nrtc_chat_get_viewer_mode();

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_chat_set_audio_mute(bool muted);

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool nrtc_chat_audio_mute_enabled();

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool nrtc_chat_set_rotate_remote_video(bool rotate);

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool nrtc_chat_rotate_remote_video_enabled();

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_chat_set_video_frame_scale(NRTCVChatVideoFrameScaleType type);

        /// <summary>
        /// Returns a raw int instead of NRTCVChatVideoFrameScaleType, so comparing it with the
        /// value passed to the setter above requires a cast.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int nrtc_chat_get_video_frame_scale_type();

        /// <summary>
        /// Takes no arguments and returns nothing, so no result is reported for leaving the
        /// channel.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_chat_leave_channel();

        /// <summary>
        /// Unlike the join call, this takes no token, channel name or uid. It returns a bool
        /// directly and also accepts a callback.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool nrtc_chat_relogin_channel(
            NRTCVChatMode mode,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_chat_opt_cb_func cb,
            IntPtr user_data);

        /// <summary>
        /// Video recording and audio recording use different callback delegate types, so a handler
        /// written for one cannot be passed to the other.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_chat_start_record(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string path,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_chat_mp4_record_opt_cb_func cb,
            IntPtr user_data);

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_chat_stop_record(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_chat_mp4_record_opt_cb_func cb,
            IntPtr user_data);

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_chat_start_audio_record(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string path,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_chat_audio_record_opt_cb_func cb,
            IntPtr user_data);

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_chat_stop_audio_record(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_chat_audio_record_opt_cb_func cb,
            IntPtr user_data);

        /// <summary>
        /// The add flag selects adding or removing, and the audio flag is passed as a separate
        /// BOOL. The member is identified by a 64-bit signed id.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_chat_set_member_in_blacklist(
            Int64 id,
            bool add,
            bool audio,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_chat_opt_cb_func cb,
            IntPtr user_data);

        /// <summary>
        /// Has the same add and audio flags as the single-member form but no id parameter.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_chat_set_members_in_blacklist(
            bool add,
            bool audio,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_chat_opt_cb_func cb,
            IntPtr user_data);

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_chat_get_blacklist(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_chat_opt_cb_func cb,
            IntPtr user_data);

        /// <summary>
        /// The export name begins with nim_ rather than nrtc_. Because the method name is the entry
        /// point, nrtc.dll must export that exact name or the first call throws
        /// EntryPointNotFoundException.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nim_vchat_set_video_quality(
            NRTCVChatVideoQuality video_quality, 
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_chat_opt_cb_func cb,
            IntPtr user_data);

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_chat_set_frame_rate(
            NRTCVChatVideoFrameRate frame_rate,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_chat_opt_cb_func cb,
            IntPtr user_data);

        /// <summary>
        /// The bitrate is a plain 32-bit int with no managed range check, so it reaches native code
        /// exactly as given.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_chat_set_video_bitrate(
            int video_bitrate,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_chat_opt_cb_func cb,
            IntPtr user_data);

        /// <summary>
        /// The two flags are marshaled as separate 4-byte BOOLs, one for audio and one for video.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_chat_set_custom_data(
            bool custom_audio,
            bool custom_video,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_chat_opt_cb_func cb,
            IntPtr user_data);

        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void nrtc_chat_update_rtmp_url(
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string rtmp_url,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            nrtc_chat_opt_cb_func cb,
            IntPtr user_data);

        /// <summary>
        /// Takes a user_data pointer but no callback delegate, and returns its result only as a
        /// bool.
        /// </summary>
        [DllImport("nrtc.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool nrtc_chat_start(
            NRTCVChatMode mode,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string apns_text,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string custom_info,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(NimUtility.Utf8StringMarshaler))]
            string json_extension,
            IntPtr user_data);
        #endregion
    }
}
