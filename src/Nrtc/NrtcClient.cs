/*
 * Turns meeting commands from the IPC channel into native real-time chat calls and a meeting
 * window. OnIpcMsg runs on the socket's callback thread and updates the attendee dictionary and
 * meeting fields. StartMeeting opens a MeetingWindow on the UI thread, and the window's methods
 * become the delegates for native and attendee callbacks. Native callbacks arrive through static
 * trampolines that turn the user-data pointer back into a delegate. The session callback reaches
 * OnSessionStatus, where login starts the devices and logout stops them and clears meeting state.
 * A one-second timer reports stopwatch time to the window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using NimUtility;
using NRTCService.Ui;
using NRTCService.Ipc;
using System.Web;

namespace NRTCService.Nrtc
{
    public class NrtcClient : IpcMsgHandler
    {
        private IpcClient _ipcClient;
        private int _uid;
        private CallMode _mode;
        /// <summary>
        /// Static so the static native trampolines can reach them. JoinChannel overwrites them with
        /// the newest window's methods and this instance's OnSessionStatus, so all instances share
        /// one set.
        /// </summary>
        static private SessionStatusHandler _sessionStatusHandler = null;
        static private SessionStatusHandler _windowSessionStatusHandler = null;
        static private DeviceStartHandler _deviceStatusHandler = null;
        static private VideoDataHandler _localVideoDataHandler = null;
        static private VideoDataHandler _remoteVideoDataHandler = null;
        /// <summary>
        /// Assigned from outside; LeaveMeeting calls it only when no channel is set.
        /// </summary>
        public MeetingCancelHandler _meetingCancelHandler = null;
        AttendeesStatusChange _attendeesStatusChangeHandler = null;
        AttendeeLeaveHandler _attendeeLeaveHandler = null;
        AddAttendeeHandler _addAttendeeFinishHandler = null;
        DurationTickingHandler _durationTickingHandler = null;
        private string _token = "";
        private string _channelId = "";
        private string _title = "";
        /// <summary>
        /// Ticks every second once StartTicking runs. The stopwatch is the duration source for the
        /// window and for the logout StatusChange, and it is reset only at logout.
        /// </summary>
        private DispatcherTimer _tickingTimer = new DispatcherTimer();
        private Stopwatch _stopWatch = new Stopwatch();

        /// <summary>
        /// Static readonly so each delegate passed to native functions stays referenced for the
        /// life of the process while native code holds its pointer.
        /// </summary>
        private static readonly nrtc_dev_start_device_cb_func DevStartCallBack =
            DeviceStartCallBack;

        private static readonly nrtc_dev_device_status_cb_func DevStatusCallBack =
            DeviceStatusCallBack;

        private static readonly nrtc_dev_video_data_cb_func VideoDataCb =
            VideoDataCallback;

        private static readonly nrtc_chat_session_status_cb_func StatusCb =
            SessionCallback;

        public enum CallMode
        {
            Video = 0,
            Voice,
            VideoConference
        }

        /// <summary>
        /// Keyed by parsed uid. StartMeeting and AddAttendeeFinish add in place, AttendeeLeave
        /// removes and logout clears. MeetingAttendeeAccept assigns a new dictionary, so a
        /// reference taken earlier, such as the one handed to MeetingWindow, keeps the old object.
        /// </summary>
        private Dictionary<int, Attendee> _attendees = new Dictionary<int, Attendee>();
        
        /// <summary>
        /// The timer is bound to the Dispatcher of the thread that creates this object, so Tick
        /// runs there.
        /// </summary>
        public NrtcClient(IpcClient ipcClient)
        {
            _ipcClient = ipcClient;
            _tickingTimer.Interval = TimeSpan.FromSeconds(1.0);
            _tickingTimer.Tick += OnTickingTimer;
            
        }

        /// <summary>
        /// Routes on "command"; a missing or unknown command does nothing. StartMeeting and
        /// JoinMeeting share one path, and the five leave-type commands pass their own name as the
        /// leave reason.
        /// </summary>
        public void OnIpcMsg(JToken jsonValue)
        {
            var command = (string)jsonValue["command"];
            var paramList = jsonValue["params"];
            switch (command)
            {
                case "StartMeeting":
                case "JoinMeeting":
                    StartMeeting(paramList);
                    break;
                case "LeaveMeeting":
                    LeaveMeeting();
                    break;
                case "MeetingAttendeeAccept":
                    MeetingAttendeeAccept(paramList);
                    break;
                case "MeetingAttendeeAcceptTimeOut":
                case "ReceiveMeetingNotAccept":
                case "ReceiveMeetingReject":
                case "ReceiveKickAttendees":
                case "ReceiveAttendeeLeave":
                    AttendeeLeave(command, paramList);
                    break;
                case "AddAttendeeFinish":
                    AddAttendeeFinish(paramList);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Guarded so repeated calls neither restart the timer nor affect the running stopwatch;
        /// elapsed time keeps accumulating until logout resets it.
        /// </summary>
        private void StartTicking()
        {
            if (_tickingTimer.IsEnabled != true)
            {
                _tickingTimer.Start();
                _stopWatch.Start();
            }
        }

        /// <summary>
        /// Merges the batch into _attendees but hands the handler only this batch, not the full
        /// list.
        /// </summary>
        private void AddAttendeeFinish(JToken paramList)
        {
            Dictionary<int, Attendee> attendees = new Dictionary<int, Attendee>();
            foreach (JObject attendee in (JArray)paramList["attendees"])
            {
                Attendee newAttendee;
                var theUid = (string) attendee["uid"];
                // Takes the text between index 1 and the last '#': "x42#y" has '#' at 3, so
                // Substring(1, 2) gives "42". Without a '#' the length is negative and Substring
                // throws; non-numeric text makes Convert.ToInt32 throw.
                theUid = theUid.Substring(1,theUid.LastIndexOf("#")-1);
                newAttendee.uid = Convert.ToInt32(theUid);
                newAttendee.status = (int)attendee["status"];
                newAttendee.name = (string)attendee["name"];
                _attendees[newAttendee.uid] = newAttendee;
                attendees[newAttendee.uid] = newAttendee;
            }
            if (_addAttendeeFinishHandler != null)
            {
                _addAttendeeFinishHandler(attendees);
            }
        }

        /// <summary>
        /// Replaces the attendee list outright with the accepted set, notifies the window with it,
        /// then starts the duration timer if it is not running.
        /// </summary>
        private void MeetingAttendeeAccept(JToken paramList)
        {
            Dictionary<int, Attendee> attendees = new Dictionary<int, Attendee>();
            foreach (JObject attendee in (JArray)paramList["attendees"])
            {
                Attendee newAttendee;
                var theUid = (string) attendee["uid"];
                theUid = theUid.Substring(1,theUid.LastIndexOf("#")-1);
               newAttendee.uid = Convert.ToInt32(theUid);
                newAttendee.status = (int)attendee["status"];
                newAttendee.name = (string)attendee["name"];
                attendees[newAttendee.uid] = newAttendee;
            }
            _attendees = attendees;
            if (_attendeesStatusChangeHandler != null)
            {
                _attendeesStatusChangeHandler(_attendees);
            }
            StartTicking();
        }

        /// <summary>
        /// Only uids currently in _attendees are removed and reported. Unknown uids are skipped,
        /// and a uid repeated in one message is reported once.
        /// </summary>
        private void AttendeeLeave(string command, JToken paramList)
        {
            foreach (string attendeeUid in (JArray)paramList["attendeeUids"])
            {
                var theUid = attendeeUid;
                theUid = theUid.Substring(1,theUid.LastIndexOf("#")-1);
                int attendeeId = Convert.ToInt32(theUid);
                if (_attendees.Keys.Contains(attendeeId))
                {
                    _attendees.Remove(attendeeId);
                    if (_attendeeLeaveHandler != null)
                    {
                        _attendeeLeaveHandler(command, attendeeId);
                    }
                }
            }
        }

        /// <summary>
        /// Fields are stored before JoinChannel, which reads _mode, _uid, _title, _token and
        /// _attendees inside its UI-thread callback.
        /// </summary>
        public void StartMeeting(JToken paramList)
        {
            var channelName = (string)paramList["roomId"];
            var title = (string)paramList["title"];
            var mode = (string) paramList["mode"];
            _token = (string)paramList["token"];
            _uid = (int)paramList["uid"];
            _title = title;
            
            // Merged into the existing dictionary, which is emptied only at logout.
            foreach (JObject attendee in (JArray)paramList["attendees"])
            {
                Attendee newAttendee;
                var theUid = (string) attendee["uid"];
                theUid = theUid.Substring(1,theUid.LastIndexOf("#")-1);
                newAttendee.uid = Convert.ToInt32(theUid);
                newAttendee.status = (int)attendee["status"];
                newAttendee.name = (string)attendee["name"];
                _attendees[newAttendee.uid] = newAttendee;
            }
            
            // An unrecognised mode leaves _mode as it was, which is Video for a fresh client
            // because that is the enum's zero value.
            switch (mode)
            {
                case "audio":
                    _mode = CallMode.Voice;
                    break;
                case "video":
                    _mode = CallMode.Video;
                    break;
                case "videoConference":
                    _mode = CallMode.VideoConference;
                    break;
            }
            
            _channelId = channelName;
            
            // Voice maps to audio chat; both Video and VideoConference map to video chat.
            NRTCVChatMode chatMode = (_mode == CallMode.Voice) ?  NRTCVChatMode.kNRTCAudioChatModeAudio : NRTCVChatMode.kNRTCVideoChatModeVideo;
            // The channel name is URL-encoded for the join, e.g. "room 1" becomes "room+1", while
            // _channelId keeps the raw text for IPC messages.
            JoinChannel(chatMode, HttpUtility.UrlEncode(_channelId), _uid);
            // When the room id contains the uid's digits, e.g. uid 42 and room "42-a", ticking
            // waits for MeetingAttendeeAccept; otherwise it starts now. JoinChannel makes the same
            // test on the encoded name for the window.
            if (_channelId.Contains(Convert.ToString(_uid)) != true)
            {
                StartTicking();
            }
        }

        public void LeaveMeeting()
        {
            // _channelId is empty before any StartMeeting and after logout. Only then, and only
            // with a cancel handler set, is the meeting cancelled over IPC, with an empty
            // meetingId.
            if (_channelId == "" && _meetingCancelHandler != null)
            {
                _meetingCancelHandler();
                CancelMeeting();
            }
            // Video data callbacks are reset before the devices end. Capture gets the default ARGB
            // extension because its options are null.
            SetVideoReceiveDataCb(null);
            SetVideoCaptureDataCb(null, null);
            DeviceNativeMethods.nrtc_dev_end_device(NRTCDeviceType.kNIMDeviceTypeAudioIn, "");
            DeviceNativeMethods.nrtc_dev_end_device(NRTCDeviceType.kNIMDeviceTypeAudioOutChat, "");
            // The video device is ended only outside voice mode, matching how login started it.
            if (_mode != CallMode.Voice)
            {
                DeviceNativeMethods.nrtc_dev_end_device(NRTCDeviceType.kNIMDeviceTypeVideo, "");
            }
            NrtcNativeMethods.nrtc_chat_leave_channel();
        }

     

        private void JoinChannel(NRTCVChatMode nrtcVChatMode, string channelName, Int64 uid)
        {
            // Invoke runs the lambda synchronously on the UI thread, which the window requires.
            // OnIpcMsg, and so StartMeeting, runs on the IPC callback thread, and this call
            // returns after the native join call is made.
            Application.Current.Dispatcher.Invoke(
                new Action(() =>
                {
                    MeetingWindow meetingWindow = new MeetingWindow(this, _mode, _uid, _title, _attendees, channelName.Contains(Convert.ToString(uid)));
                    meetingWindow.Show();
                    meetingWindow.Focus();
                    meetingWindow.Activate();
                    // Handler fields are bound before the join so native callbacks find the
                    // window's methods.
                    _deviceStatusHandler = meetingWindow.OnDeviceStatus;
                    _localVideoDataHandler = meetingWindow.RenderLocalVideoData;
                    _remoteVideoDataHandler = meetingWindow.RenderRemoteVideoData;
                    _windowSessionStatusHandler = meetingWindow.OnNrtcSessionStatusChange;
                    _attendeesStatusChangeHandler = meetingWindow.AttendeesStatusChange;
                    _attendeeLeaveHandler = meetingWindow.AttendeeLeave;
                    _addAttendeeFinishHandler = meetingWindow.AddAttendeeFinish;
                    _durationTickingHandler = meetingWindow.OnDurationTicking;
                    
                    _sessionStatusHandler = OnSessionStatus;
                    string json_extension = "{\"meeting_mode\":1,\"split_mode\":0}";
                    // The pointer to OnSessionStatus travels as user data; SessionCallback turns
                    // it back into the delegate.
                    IntPtr userData = DelegateConverter.ConvertToIntPtr(_sessionStatusHandler);

                    NrtcNativeMethods.nrtc_chat_join_channel(nrtcVChatMode, _token, channelName, uid,
                            json_extension, StatusCb, userData);

                    // Frame callbacks are installed only for video chat mode, which includes
                    // VideoConference.
                    if (nrtcVChatMode == NRTCVChatMode.kNRTCVideoChatModeVideo)
                    {
                        SetVideoCaptureDataCb(_localVideoDataHandler, null);
                        SetVideoReceiveDataCb(_remoteVideoDataHandler, null);
                    }
                }));
        }

        /// <summary>
        /// Matched by substring, not equality; only exact "login" and "logout" also drive the
        /// device switch below.
        /// </summary>
        private string[] CriticalSessionStatus =
        {
            "login",
            "error",
            "logout"
        };
        
        /// <summary>
        /// Takes the first property of the native JSON as the status, and its nested "status", when
        /// present, as errorCode. Critical statuses are sent over IPC as StatusChange with status,
        /// meetingId, duration on logout and errorCode when non-zero. Every status, critical or
        /// not, is then passed to the window.
        /// </summary>
        private void OnSessionStatus(string json)
        {
            JObject jsonValue = JObject.Parse(json);
            var status = jsonValue.Properties().First().Name;
            if (CriticalSessionStatus.Any(status.Contains))
            {
                int errorCode = 0;
                if (jsonValue.Properties().First().Value["status"] != null)
                {
                    errorCode = (int)jsonValue.Properties().First().Value["status"];
                }
                JObject ipcMsg = new JObject();
                ipcMsg["command"] = "StatusChange";
                JObject paramList = new JObject();
                paramList.Add(new JProperty("status", status));
                if (status == "logout")
                {
                    // Read before the switch below resets the stopwatch; a 90 s meeting gives
                    // 90000.
                    paramList.Add(new JProperty("duration", _stopWatch.ElapsedMilliseconds));
                }
                // Also read before logout clears _channelId.
                paramList.Add(new JProperty("meetingId", _channelId));
                if (errorCode != 0)
                {
                    paramList.Add(new JProperty("errorCode", errorCode));
                }

                ipcMsg["params"] = paramList;
                _ipcClient.Send(ipcMsg);

                switch (status)
                {
                    case "login":
                    {
                        // Device start results go to the window's OnDeviceStatus. Video is
                        // requested at 640x480 except in voice mode, while status callbacks are
                        // registered for both audio input and video.
                        IntPtr userData = DelegateConverter.ConvertToIntPtr(_deviceStatusHandler);
                        DeviceNativeMethods.nrtc_dev_start_device(NRTCDeviceType.kNIMDeviceTypeAudioIn, "", 0, "",
                            DevStartCallBack, userData);
                        DeviceNativeMethods.nrtc_dev_start_device(NRTCDeviceType.kNIMDeviceTypeAudioOutChat, "", 0, "",
                            DevStartCallBack, userData);

                        if (_mode != CallMode.Voice)
                        {
                            DeviceNativeMethods.nrtc_dev_start_device(NRTCDeviceType.kNIMDeviceTypeVideo, "", 0,
                                "{\"width\":640, \"height\":480}",
                                DevStartCallBack, userData);
                        }

                        DeviceNativeMethods.nrtc_dev_add_device_status_cb(NRTCDeviceType.kNIMDeviceTypeAudioIn,
                            DevStatusCallBack, userData);
                        DeviceNativeMethods.nrtc_dev_add_device_status_cb(NRTCDeviceType.kNIMDeviceTypeVideo,
                            DevStatusCallBack, userData);

                        break;
                    }
                    case "logout":
                    {
                        // Clears meeting state so the next StartMeeting begins with an empty
                        // attendee list and zero duration; video is ended regardless of mode.
                        _tickingTimer.Stop();
                        _stopWatch.Stop();
                        _stopWatch.Reset();
                        _uid = 0;
                        _token = "";
                        _channelId = "";
                        _attendees.Clear();
                        
                        DeviceNativeMethods.nrtc_dev_end_device(NRTCDeviceType.kNIMDeviceTypeAudioIn, "");
                        DeviceNativeMethods.nrtc_dev_end_device(NRTCDeviceType.kNIMDeviceTypeAudioOutChat, "");
                        DeviceNativeMethods.nrtc_dev_end_device(NRTCDeviceType.kNIMDeviceTypeVideo, "");
                        DeviceNativeMethods.nrtc_dev_remove_device_status_cb(NRTCDeviceType.kNIMDeviceTypeAudioIn);
                        DeviceNativeMethods.nrtc_dev_remove_device_status_cb(NRTCDeviceType.kNIMDeviceTypeVideo);
                        break;
                    }
                    default:
                        break;
                }
            }

            if (_windowSessionStatusHandler != null)
            {
                _windowSessionStatusHandler(json);
            }
        }

        /// <summary>
        /// Registers remote frames (first argument false), whereas SetVideoCaptureDataCb registers
        /// local capture (true). Both share VideoDataCallback and differ only in the handler
        /// pointer passed as user data.
        /// </summary>
        static public void SetVideoReceiveDataCb(VideoDataHandler handler, string json_extension = "")
        {
            IntPtr handlerInPtr = DelegateConverter.ConvertToIntPtr(handler);
            DeviceNativeMethods.nrtc_dev_set_video_data_cb(false, json_extension, VideoDataCb, handlerInPtr);
        }

        static public void SetVideoCaptureDataCb(VideoDataHandler handler, NIMVChatCustomVideoJsonEx videoJsonEx)
        {
            string json_extension = "";
            // Null options mean ARGB frames; LeaveMeeting passes null, so it gets this default
            // too.
            if (videoJsonEx == null)
            {
                videoJsonEx = new NIMVChatCustomVideoJsonEx();
                videoJsonEx.VideoSubType = Convert.ToInt32(NRTCVideoSubType.kNIMVideoSubTypeARGB);
            }
            json_extension = videoJsonEx.Serialize();
            IntPtr handlerInPtr = DelegateConverter.ConvertToIntPtr(handler);
            DeviceNativeMethods.nrtc_dev_set_video_data_cb(true, json_extension, VideoDataCb, handlerInPtr);
        }

        /// <summary>
        /// Static trampolines match the native callback signatures and forward to the managed
        /// delegate whose pointer came back as user data. A zero pointer means there is no handler
        /// and the event is dropped.
        /// </summary>
        private static void VideoDataCallback(ulong time, IntPtr data, uint size, uint width, uint height,
            string jsonExtension, IntPtr userData)
        {
            if (userData != IntPtr.Zero)
            {
                DelegateConverter.Invoke<VideoDataHandler>(userData, time,
                    data, size, width, height, jsonExtension);
            }
        }

        private static void SessionCallback(string json, IntPtr userData)
        {
            if (userData != IntPtr.Zero)
            {
                DelegateConverter.Invoke<SessionStatusHandler>(userData, json);
            }
        }

        static private void DeviceStartCallBack(NRTCDeviceType type, bool ret, string json_extension, IntPtr user_data)
        {
            if (user_data != IntPtr.Zero)
            {
                DelegateConverter.Invoke<DeviceStartHandler>(user_data,
                    type, ret);
            }
        }

        /// <summary>
        /// Any status other than 0 or Reset restarts that device type with default settings. It
        /// reports through the current _deviceStatusHandler rather than the user data passed in.
        /// </summary>
        static private void DeviceStatusCallBack(NRTCDeviceType type, UInt32 status, string device_path, string json_extension, IntPtr user_data)
        {
            NRTCDeviceStatus code = (NRTCDeviceStatus)status;
            if (user_data != IntPtr.Zero && code != 0
                && code != NRTCDeviceStatus.kNIMDeviceStatusReset)
            {
                IntPtr userData = DelegateConverter.ConvertToIntPtr(_deviceStatusHandler);
                DeviceNativeMethods.nrtc_dev_start_device(type, "", 0, "", DevStartCallBack, userData);
            }
        }

        public delegate void SessionStatusHandler(string json);

        public delegate void DeviceStartHandler(NRTCDeviceType type, bool ret);

        public delegate void VideoDataHandler(ulong time, IntPtr data, uint size, uint width, uint height,
            string json_extension);

        public delegate void MeetingCancelHandler();

        
        public delegate void AttendeesStatusChange(Dictionary<int, Attendee> attendees);

        public delegate void AttendeeLeaveHandler(string reason, int attendeeId);

        public delegate void AddAttendeeHandler(Dictionary<int, Attendee> newAttendees);

        public delegate void DurationTickingHandler(TimeSpan elapsed);

        /// <summary>
        /// Outgoing commands share one shape: a "command" name and a "params" object, which is
        /// empty here.
        /// </summary>
        public void AcceptMeetingCall()
        {
            var ipcMsg = new JObject();
            ipcMsg["command"] = "AcceptMeetingCall";
            var paramList = new JObject();
            ipcMsg["params"] = paramList;
            _ipcClient.Send(ipcMsg);
        }

        public void RejectMeetingCall()
        {
            var ipcMsg = new JObject();
            ipcMsg["command"] = "RejectMeetingCall";
            var paramList = new JObject();
            ipcMsg["params"] = paramList;
            _ipcClient.Send(ipcMsg);
        }

        public void KickAttendee(int id)
        {
            var ipcMsg = new JObject();
            ipcMsg["command"] = "KickAttendee";
            var paramList = new JObject();
            // The id is sent as text, e.g. 42 becomes "42".
            paramList["attendeeId"] = Convert.ToString(id);
            ipcMsg["params"] = paramList;
            _ipcClient.Send(ipcMsg);
        }

        public void AddAttendee()
        {
            var ipcMsg = new JObject();
            ipcMsg["command"] = "AddAttendee";
            var paramList = new JObject();
            // Uses the current _channelId, which is empty after logout.
            paramList["meetingId"] = _channelId;
            ipcMsg["params"] = paramList;
            _ipcClient.Send(ipcMsg);
        }

        public void CancelMeeting()
        {
            var ipcMsg = new JObject();
            ipcMsg["command"] = "CancelMeeting";
            var paramList = new JObject();
            paramList["meetingId"] = _channelId;
            ipcMsg["params"] = paramList;
            _ipcClient.Send(ipcMsg);
        }

        /// <summary>
        /// Camera and microphone toggles call the device layer directly. The Enable methods reuse
        /// the login path's settings and report to the window's OnDeviceStatus.
        /// </summary>
        public void DisableCamera()
        {
            DeviceNativeMethods.nrtc_dev_end_device(NRTCDeviceType.kNIMDeviceTypeVideo, "");
        }

        public void DisableMicphone()
        {
            DeviceNativeMethods.nrtc_dev_end_device(NRTCDeviceType.kNIMDeviceTypeAudioIn, "");
        }

        public void EnableCamera()
        {
            IntPtr userData = DelegateConverter.ConvertToIntPtr(_deviceStatusHandler);
            DeviceNativeMethods.nrtc_dev_start_device(NRTCDeviceType.kNIMDeviceTypeVideo, "", 0, "{\"width\":640, \"height\":480}", 
                DevStartCallBack, userData);
        }

        public void EnableMicphone()
        {
            IntPtr userData = DelegateConverter.ConvertToIntPtr(_deviceStatusHandler);

            DeviceNativeMethods.nrtc_dev_start_device(NRTCDeviceType.kNIMDeviceTypeAudioIn, "", 0, "", DevStartCallBack, userData);
        }

        public void SetMicphoneVolume(int value)
        {
            // Maps 0-100 to 0-255: 50 gives 127.5, truncated to 127 by the byte cast.
            DeviceNativeMethods.nrtc_dev_set_audio_volumn((byte)(value / 100.0 * 255 ), false);
        }

        public int GetMicphoneVolume()
        {
           double val = DeviceNativeMethods.nrtc_dev_get_audio_volumn(false);
           // Inverse mapping, also truncating: 127 gives 49.8, returned as 49.
           return (int)(val * 100 / 255);
        }

        private void OnTickingTimer(object sender, EventArgs e)
        {
            if (_durationTickingHandler != null)
            {
               // Elapsed is cumulative since the first StartTicking, e.g. 00:01:05 after 65 s.
               _durationTickingHandler(_stopWatch.Elapsed);
            }
        }
    }
}
