/*
 * Drives the call and meeting window for voice, one-to-one video and video conference modes.
 * OnWindowLoaded gives each attendee either the shared big image or a small screen control,
 * recorded in two uid-keyed maps. The render callbacks look up the target image by uid, and
 * enlarging a small screen swaps entries between these maps. SDK callbacks for frames, session,
 * device and attendee changes are marshalled onto the UI thread with Dispatcher.Invoke. The
 * attendee map, the two screen maps and the panel's children are updated together when attendees
 * join, leave or are kicked, and every close path ends by leaving the meeting in OnClosed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.Drawing;

using Newtonsoft.Json.Linq;
using NRTCService.Nrtc;

using Image = System.Windows.Controls.Image;
using Color = System.Windows.Media.Color;

namespace NRTCService.Ui
{
    public partial class MeetingWindow : Window
    {
        const string waitingConnect = "等待对方接听...";
        const string ensureHandUpCalling = "关闭当前窗口挂断聊天，确认关闭吗？";
        const string ensureHandUpMeeting = "您是会议发起者，结束会议将解散该会议，确定要结束会议？";
        const string ensureRemoveAttendee = "是否要移除{attendeeName}？";

        /// <summary>
        /// Used for camera, microphone and attendee actions; OnClosed calls LeaveMeeting on it.
        /// </summary>
        private NrtcClient _nrtcClient;

        /// <summary>
        /// Maps a uid to the small screen control that shows it. Entries must be removed together
        /// with the matching _screenImages entry and panel child.
        /// </summary>
        private Dictionary<int, SmallScreenControl> _smallScreens = new Dictionary<int, SmallScreenControl>();
        /// <summary>
        /// Maps a uid to the Image its frames are drawn into, either a small control's Img_Screen
        /// or Img_Big_Screen. OnClickEnlargeScreen finds the current big-screen owner by searching
        /// the values for Img_Big_Screen.
        /// </summary>
        private Dictionary<int, Image> _screenImages = new Dictionary<int, Image>();

        private int _selfUid;
        private bool _organizeByMe;
        private string _title = "";
        private Dictionary<int, Attendee> _attendees;
        private int _bigScreenKey;
        private NrtcClient.CallMode _mode;

        /// <summary>
        /// The attendee dictionary is copied, so later joins, leaves and kicks in this window do
        /// not alter the caller's dictionary.
        /// </summary>
        public MeetingWindow(NrtcClient nrtcClient, NrtcClient.CallMode mode, int selfUid, string title, Dictionary<int, Attendee> attendees, bool organizeByMe)
        {
            _selfUid = selfUid;
            _attendees = new Dictionary<int, Attendee>(attendees);
            _nrtcClient = nrtcClient;
            _bigScreenKey = _selfUid;
            _organizeByMe = organizeByMe;
            _title = title;
            _mode = mode;
            InitializeComponent();
        }

        void DragWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Organizers of a video conference get the end-meeting prompt, everyone else the hang-up
        /// prompt. Only an explicit true from the dialog closes the window, and closing leaves the
        /// meeting through OnClosed.
        /// </summary>
        void CloseWindow(object sender, RoutedEventArgs args)
        {
            string ensure = "";
            if (_organizeByMe && _mode == NrtcClient.CallMode.VideoConference) ensure = ensureHandUpMeeting;
            else ensure = ensureHandUpCalling;

            var result = new MessageWindow(ensure){Owner = this}.ShowDialog();
            if (result == true) Close();
        }

        void MaximizeWindow(object sender, RoutedEventArgs args)
        {
            Button_Maxmize.Visibility = Visibility.Collapsed;
            Button_Restore.Visibility = Visibility.Visible;
            WindowState = WindowState.Maximized;
        }

        void MinimizeWindow(object sender, RoutedEventArgs args)
        {
            WindowState = WindowState.Minimized;
        }

        void RestoreWindow(object sender, RoutedEventArgs args)
        {
            Button_Maxmize.Visibility = Visibility.Visible;
            Button_Restore.Visibility = Visibility.Collapsed;
            WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Uses the same confirmation and close path as the title-bar close button.
        /// </summary>
        private void OnClickHandUp(object sender, RoutedEventArgs e)
        {
            string ensure = "";
            if (_organizeByMe && _mode == NrtcClient.CallMode.VideoConference) ensure = ensureHandUpMeeting;
            else ensure = ensureHandUpCalling; 

            var result = new MessageWindow(ensure){Owner = this}.ShowDialog();
            if (result == true) Close();
        }

        /// <summary>
        /// Shows the big image again, because disabling the camera may have hidden it.
        /// </summary>
        private void OnClickButtonEnableCamera(object sender, RoutedEventArgs e)
        {
            Button_Enable_Camera.Visibility = Visibility.Collapsed;
            Button_Disable_Camera.Visibility = Visibility.Visible;
            Img_Big_Screen.Visibility = Visibility.Visible;
            _nrtcClient.EnableCamera();
        }

        private void OnClickButtonDisableCamera(object sender, RoutedEventArgs e)
        {
            Button_Enable_Camera.Visibility = Visibility.Visible;
            Button_Disable_Camera.Visibility = Visibility.Collapsed;
            // A 2x2 one-bit image whose palette has only a transparent entry. The zeroed 4-byte
            // buffer covers both rows at a stride of 1, so every pixel is transparent and the last
            // local frame is cleared. Indexing by _selfUid throws if the local user has no image,
            // as in voice mode, where these buttons are collapsed.
            var blackFrame = BitmapSource.Create(2, 2, 96, 96, PixelFormats.Indexed1, new BitmapPalette(new List<Color>{Colors.Transparent}), new byte[4], 1);
            _screenImages[_selfUid].Source = blackFrame;
            // The big image is hidden only when the local user currently owns it; a small screen
            // just keeps the transparent frame.
            if (_screenImages[_selfUid] == Img_Big_Screen) Img_Big_Screen.Visibility = Visibility.Hidden;
            _nrtcClient.DisableCamera();
        }

        /// <summary>
        /// Called back from the volume popup. A value above 0 shows the microphone-on button, while
        /// 0 or less shows the microphone-off button, before the value is passed to the client.
        /// </summary>
        public void OnVolumeChange(int value)
        {
            if (value > 0)
            {
                Button_Enable_Micphone.Visibility = Visibility.Visible;
                Button_Disable_Micphone.Visibility = Visibility.Collapsed;
            }
            else
            {
                Button_Enable_Micphone.Visibility = Visibility.Collapsed;
                Button_Disable_Micphone.Visibility = Visibility.Visible;
            }
            _nrtcClient.SetMicphoneVolume(value);
        }

        private void OnClickSetVoiceVolume(object sender, RoutedEventArgs e)
        {
            // The popup starts at the client's current microphone volume.
            var volumeWindow = new VolumeWindow(_nrtcClient.GetMicphoneVolume());
            volumeWindow.Owner = this;
            volumeWindow.VolumeChange = OnVolumeChange;

            var pos = Mouse.GetPosition(this);
            var posOnScreen = this.PointToScreen(pos);
            posOnScreen = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice.Transform(posOnScreen);
            // Places the popup so its bottom-right corner sits at the mouse pointer. PointToScreen
            // gives device pixels, which TransformFromDevice turns into the device-independent
            // units that Left and Top expect.
            volumeWindow.Left = posOnScreen.X - volumeWindow.Width;
            volumeWindow.Top = posOnScreen.Y - volumeWindow.Height;
            volumeWindow.Show();
        }

        /// <summary>
        /// Opens the Windows Sound control panel. The .cpl file is not an executable, so
        /// UseShellExecute lets the shell open it.
        /// </summary>
        private void OnClickSettingMicphone(object sender, RoutedEventArgs e)
        {
            Process sound = new Process();
            sound.StartInfo = new ProcessStartInfo("mmsys.cpl");
            sound.StartInfo.UseShellExecute = true;
            sound.Start();
        }

        /// <summary>
        /// Only the audio-in and video device types toggle their warning panels. Any other type
        /// leaves both panels as they are and only recomputes the close button.
        /// </summary>
        public void OnDeviceStatus(NRTCDeviceType type, bool isSuccess)
        {
            this.Dispatcher.Invoke(() =>
            {
                switch (type)
                {
                    case NRTCDeviceType.kNIMDeviceTypeAudioIn:
                        Panel_Micphone_Unavailable.Visibility = isSuccess? Visibility.Collapsed : Visibility.Visible;
                        break;
                    case NRTCDeviceType.kNIMDeviceTypeVideo:
                        Panel_Camera_Unavailable.Visibility = isSuccess? Visibility.Collapsed : Visibility.Visible;
                        break;
                }

                // The close button is hidden while the microphone warning shows, so that warning
                // cannot be dismissed. A camera-only warning keeps the button visible.
                Button_Close_Dev_Tips.Visibility = (Panel_Micphone_Unavailable.Visibility == Visibility.Visible)? Visibility.Collapsed : Visibility.Visible;
            });
        }

        /// <summary>
        /// The event name is the first property name of the JSON object, so {"logout":{...}} closes
        /// the window. A JSON object with no properties makes First throw.
        /// </summary>
        public void OnNrtcSessionStatusChange(string json)
        {
            this.Dispatcher.Invoke(() =>
            {
                string eventName = JObject.Parse(json).Properties().First().Name;
                if (eventName == "logout" || eventName == "error")
                {
                    Close();
                }
            });
        }

        /// <summary>
        /// Runs on every close path, whether the user confirms or the session ends, so the meeting
        /// is always left.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            _nrtcClient.LeaveMeeting();
        }

        /// <summary>
        /// Decodes the frame through a BMP stream and GDI+ and copies the locked pixels into a WPF
        /// BitmapSource. If the local user has no image, the frame is dropped.
        /// </summary>
        public void RenderLocalVideoData(ulong time, IntPtr data, uint size, uint width, uint height, string json_extension)
        {
            this.Dispatcher.Invoke(() =>
            {
                VideoFrame frame = new VideoFrame(data, width, height, size, time);
                Stream stream = frame.GetBmpStream();
                Bitmap bitmap = new Bitmap(stream);
                BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
                // The copy must happen before UnlockBits, after which Scan0 is no longer valid.
                // The buffer size is stride times height; a 640x480 frame with a 2560-byte stride
                // gives 2560*480 = 1,228,800 bytes, read as Bgra32.
                var bmpSource = BitmapSource.Create(bmpData.Width, bmpData.Height, 96, 96, PixelFormats.Bgra32, null, bmpData.Scan0, bmpData.Stride * bmpData.Height, bmpData.Stride);
                bitmap.UnlockBits(bmpData);
                stream.Dispose();
                bitmap.Dispose();
                if (_screenImages.ContainsKey(_selfUid))
                    _screenImages[_selfUid].Source = bmpSource;
            });
        }

        /// <summary>
        /// Same conversion as the local renderer, but the target is chosen by the "uid" in
        /// json_extension, for example {"uid":123}. Frames for uids with no image, such as removed
        /// attendees, are dropped.
        /// </summary>
        public void RenderRemoteVideoData(ulong time, IntPtr data, uint size, uint width, uint height, string json_extension)
        {
            this.Dispatcher.Invoke(() =>
            {
                VideoFrame frame = new VideoFrame(data, width, height, size, time);
                Stream stream = frame.GetBmpStream();
                Bitmap bitmap = new Bitmap(stream);
                BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
                var bmpSource = BitmapSource.Create(bmpData.Width, bmpData.Height, 96, 96, PixelFormats.Bgra32, null, bmpData.Scan0, bmpData.Stride * bmpData.Height, bmpData.Stride);
                bitmap.UnlockBits(bmpData);
                stream.Dispose();
                bitmap.Dispose();

                int uid = (int)JObject.Parse(json_extension)["uid"];
                if (_screenImages.ContainsKey(uid))
                    _screenImages[uid].Source = bmpSource;
            });
        }

        /// <summary>
        /// Only status 1 (in meeting) has an effect. It clears the status text, such as the waiting
        /// prompt, and marks the attendee connected, but only for uids that have a small screen.
        /// </summary>
        public void AttendeesStatusChange(Dictionary<int, Attendee> attendees)
        {
            this.Dispatcher.Invoke(() =>
            {
                foreach (var item in attendees)
                {
                    int status = item.Value.status;
                    switch (status)
                    {
                        case 1://inMeeting
                            Label_Status.Content = "";
                            if (_smallScreens.ContainsKey(item.Key))
                            {
                                if (item.Key == _selfUid && _organizeByMe && _attendees.Count <= 2)
                                {
                                    // This return ends the whole dispatched lambda, so attendees
                                    // after this one in the same call are not processed.
                                    return;
                                }

                                // The modified attendee is written back into the map, so the
                                // change takes effect even if Attendee is a value type.
                                var attendee = _attendees[item.Key];
                                attendee.status = 1;
                                _attendees[item.Key] = attendee;
                                _smallScreens[item.Key].SetConnected(true);
                                // In an organizer's one-to-one video call, the organizer starts on
                                // the big screen. When the peer connects, the peer is swapped onto
                                // it and the organizer moves into the peer's small frame.
                                if (_mode == NrtcClient.CallMode.Video && _organizeByMe && _attendees.Count <= 2)
                                {
                                    OnClickEnlargeScreen(item.Key);
                                }
                            }
                            break;
                        case 0://willin
                        default:
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Unknown ids are ignored. For a known id, a toast matching the reason is shown, then the
        /// attendee is removed from the attendee map, both screen maps and the panel.
        /// </summary>
        public void AttendeeLeave(string reason, int id)
        {
            this.Dispatcher.Invoke(() =>
            {
                if(_attendees.Keys.Contains(id))
                {
                    switch (reason)
                    {
                        case "MeetingAttendeeAcceptTimeOut":
                        case "ReceiveMeetingNotAccept":
                        case "ReceiveMeetingReject":
                            new ToastWindow("{attendeeName}未接听".Replace("{attendeeName}", _attendees[id].name)){Owner = this}.Show();
                            break;
                        case "ReceiveKickAttendees":
                            new ToastWindow("{attendeeName}被移除本会议".Replace("{attendeeName}", _attendees[id].name)){Owner = this}.Show();
                            break;
                        case "ReceiveAttendeeLeave":
                            new ToastWindow("{attendeeName}离开会议".Replace("{attendeeName}", _attendees[id].name)){Owner = this}.Show();
                            break;
                    }

                    _attendees.Remove(id);
                    // Adding stays available while the organizer of a non-voice call has fewer
                    // than 5 attendees, the local user included. For example, if 5 drop to 4, the
                    // button reappears.
                    if (_mode != NrtcClient.CallMode.Voice && _organizeByMe && _attendees.Count < 5)
                    {
                        Button_Add_Attendee.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        Button_Add_Attendee.Visibility = Visibility.Collapsed;
                    }

                    _smallScreens.Remove(id);
                    _screenImages.Remove(id);
                    RemoveSmallVideoFrame(id);
                }
            });
        }

        /// <summary>
        /// Builds the initial layout. In voice mode no images are registered, so every video frame
        /// is dropped.
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (_mode != NrtcClient.CallMode.Voice)
            {
                Label_Audio_Background.Visibility = Visibility.Collapsed;
                Label_Video_Background.Visibility = Visibility.Visible;
                // Organizers, conferences and calls with more than two attendees put the local
                // user on the big screen and everyone else in small frames. A non-organizer in a
                // one-to-one video call gets the reverse: the peer is big and the local user is
                // small.
                if (_organizeByMe || _mode != NrtcClient.CallMode.Video || _attendees.Count > 2)
                {
                    foreach (var item in _attendees)
                    {
                        if (item.Key != _selfUid)
                        {
                            var smallScreen = AddSmallVideoFrame(item.Key, item.Value.name, item.Value.status);
                            _smallScreens[item.Key] = smallScreen;
                            _screenImages[item.Key] = smallScreen.Img_Screen;
                        }
                        else
                        {
                            _screenImages[item.Key] = Img_Big_Screen;
                        }
                    }
                }
                else
                {
                    foreach (var item in _attendees)
                    {
                        if (item.Key == _selfUid)
                        {
                            var smallScreen = AddSmallVideoFrame(item.Key, item.Value.name, item.Value.status);
                            _smallScreens[item.Key] = smallScreen;
                            _screenImages[item.Key] = smallScreen.Img_Screen;
                        }
                        else
                        {
                            _screenImages[item.Key] = Img_Big_Screen;
                        }
                    }
                }

                // The local user counts toward the limit, so at most four others can be present
                // before the add button hides.
                if (_organizeByMe && _attendees.Count < 5)
                {
                    Button_Add_Attendee.Visibility = Visibility.Visible;
                }
                else
                {
                    Button_Add_Attendee.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                Button_Enable_Camera.Visibility = Visibility.Collapsed;
                Button_Disable_Camera.Visibility = Visibility.Collapsed;
                Panel_Small_Video_Frames.Visibility = Visibility.Collapsed;
            }

            // The caller of a one-to-one call sees the waiting text until a connect or add result
            // clears it, or until OnDurationTicking overwrites it.
            if (_mode != NrtcClient.CallMode.VideoConference && _organizeByMe)
            {
                Label_Status.Content = waitingConnect;
            }

            Label_Title.Content = _title;
        }


        /// <summary>
        /// Sets the label directly without the dispatcher, so it must be called on the UI thread.
        /// For example, 1h2m3s shows "01:02:03" and 125 s shows "02:05".
        /// </summary>
        public void OnDurationTicking(TimeSpan elapsed)
        {
            string duration = "";
            if (elapsed.Hours > 0)
                duration = string.Format("{0:D2}:{1:D2}:{2:D2}", elapsed.Hours, elapsed.Minutes, elapsed.Seconds);
            else
                duration = string.Format("{0:D2}:{1:D2}", elapsed.Minutes, elapsed.Seconds);
            this.Label_Status.Content = duration;
        }

        public void AddAttendeeFinish(Dictionary<int, Attendee> newAttendees)
        {
            this.Dispatcher.Invoke(() =>
            {
                this.Label_Status.Content = "";
                // Existing entries come first in Concat and First keeps the first of each group,
                // so for a duplicate uid the existing attendee wins over the new one.
                _attendees = _attendees.Concat(newAttendees).GroupBy(d => d.Key).ToDictionary(d => d.Key, d => d.First().Value); 

                foreach (var item in newAttendees)
                {
                    // An attendee already on a screen keeps it.
                    if (_smallScreens.ContainsKey(item.Key) || _screenImages.ContainsKey(item.Key)) continue;
                    var smallScreen = AddSmallVideoFrame(item.Key, item.Value.name, item.Value.status);
                    _smallScreens[item.Key] = smallScreen;
                    _screenImages[item.Key] = smallScreen.Img_Screen;
                }

                if (_mode != NrtcClient.CallMode.Voice && _organizeByMe && _attendees.Count < 5)
                {
                    Button_Add_Attendee.Visibility = Visibility.Visible;
                }
                else
                {
                    Button_Add_Attendee.Visibility = Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// Connected means a status above 0, and kicking is offered whenever the local user
        /// organizes. The caller must record the returned control in both maps.
        /// </summary>
        private SmallScreenControl AddSmallVideoFrame(int id, string attendeeName, int status)
        {
            var screenControl = new SmallScreenControl(id, attendeeName, _organizeByMe, (status > 0));
            screenControl.ClickKickAttendeeHanlder = OnClickKickAttendee;
            screenControl.ClickEnlargeHandler = OnClickEnlargeScreen;
            screenControl.SetValue(MarginProperty, new Thickness(0.0f, 0.0f, 0.0f, 2.5f));

            Panel_Small_Video_Frames.Children.Add(screenControl);
            return screenControl;
        }

        /// <summary>
        /// Moves the clicked attendee onto the big screen. A found id of 0 is treated as the big
        /// screen having no owner.
        /// </summary>
        private void OnClickEnlargeScreen(int attendeeId)
        {
            int oldBigScreenAttendeeId = 0;
            foreach (var item in _screenImages)
            {
                if (item.Value == Img_Big_Screen)
                {
                    oldBigScreenAttendeeId = item.Key;
                    // Removing during foreach is allowed only because break follows at once;
                    // advancing the enumerator after the change would throw.
                    _screenImages.Remove(item.Key);
                    break;
                }
            }

            // Whoever takes the big screen is shown, even while the local camera is off.
            Img_Big_Screen.Visibility = Visibility.Visible;
            // The clicked small control is reused for the previous owner: its id, name, kick
            // permission (organizer and not the local user) and connected state are rewritten, and
            // it is re-keyed in _smallScreens.
            if (oldBigScreenAttendeeId != 0)
            {
                var oldBigScreenAttendee = _attendees[oldBigScreenAttendeeId];
                var clickSmallFrame = _smallScreens[attendeeId];

                _smallScreens.Remove(attendeeId);

                clickSmallFrame.ID = oldBigScreenAttendeeId;
                clickSmallFrame.CanKick = _organizeByMe && oldBigScreenAttendee.uid != _selfUid;
                clickSmallFrame.AttendeeName = oldBigScreenAttendee.name;
                clickSmallFrame.IsConnected = oldBigScreenAttendee.status > 0;
                _smallScreens[clickSmallFrame.ID] = clickSmallFrame;

                // The two image targets are swapped, and both images are blanked until the next
                // frames arrive for their new owners.
                _screenImages[attendeeId] = Img_Big_Screen;
                _screenImages[oldBigScreenAttendeeId] = clickSmallFrame.Img_Screen;

                var blackFrame = BitmapSource.Create(2, 2, 96, 96, PixelFormats.Indexed1, new BitmapPalette(new List<Color>{Colors.Transparent}), new byte[4], 1);
                Img_Big_Screen.Source = blackFrame;
                _screenImages[oldBigScreenAttendeeId].Source = blackFrame;
            }
            else
            {
                // With no previous owner, the clicked frame is removed from the panel and its
                // attendee takes the big screen alone.
                _smallScreens.Remove(attendeeId);
                RemoveSmallVideoFrame(attendeeId);
                _screenImages[attendeeId] = Img_Big_Screen;
                var blackFrame = BitmapSource.Create(2, 2, 96, 96, PixelFormats.Indexed1, new BitmapPalette(new List<Color>{Colors.Transparent}), new byte[4], 1);
                Img_Big_Screen.Source = blackFrame;
            }
        }

        /// <summary>
        /// Finds the panel child with the given id, the last match winning, and removes it. Returns
        /// false when no child matches.
        /// </summary>
        private bool RemoveSmallVideoFrame(int id)
        {
            int index = -1;
            for (int i = 0; i < Panel_Small_Video_Frames.Children.Count; i++)
            {
                var frame = Panel_Small_Video_Frames.Children[i] as SmallScreenControl;
                if(frame != null && frame.ID == id)index = i;
            }

            if (index == -1) return false;
            if (Panel_Small_Video_Frames.Children.Count - 1 < index) return false;

            Panel_Small_Video_Frames.Children.RemoveAt(index);
            Panel_Small_Video_Frames.InvalidateVisual();

            return true;
        }

        /// <summary>
        /// Confirms by name, asks the client to kick, then removes the attendee locally the same
        /// way AttendeeLeave does. If AttendeeLeave later reports this id, its Contains check fails
        /// and no toast is shown.
        /// </summary>
        public void OnClickKickAttendee(int attendeeId)
        {
            var result = new MessageWindow(ensureRemoveAttendee.Replace("{attendeeName}", _attendees[attendeeId].name)){Owner = this}.ShowDialog();
            if (result == true)
            {
                _nrtcClient.KickAttendee(attendeeId);

                _attendees.Remove(attendeeId);
                if (_mode != NrtcClient.CallMode.Voice && _organizeByMe && _attendees.Count < 5)
                {
                    Button_Add_Attendee.Visibility = Visibility.Visible;
                }
                else
                {
                    Button_Add_Attendee.Visibility = Visibility.Collapsed;
                }

                _smallScreens.Remove(attendeeId);
                _screenImages.Remove(attendeeId);
                RemoveSmallVideoFrame(attendeeId);
            }
        }

        private void OnClickAddAttendee(object sender, RoutedEventArgs e)
        {
            _nrtcClient.AddAttendee();
        }

        /// <summary>
        /// Hides both device warnings, whichever are showing.
        /// </summary>
        private void Button_Close_Dev_Tips_Click(object sender, RoutedEventArgs e)
        {
            Panel_Micphone_Unavailable.Visibility = Visibility.Collapsed;
            Panel_Camera_Unavailable.Visibility = Visibility.Collapsed;
        }
    }
}
