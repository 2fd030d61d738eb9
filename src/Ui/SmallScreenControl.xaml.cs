using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NRTCService.Ui
{
    /// <summary>
    /// One attendee's thumbnail. Each property shows its new value at once, so the meeting window
    /// can relabel the same control for another attendee.
    /// </summary>
    public partial class SmallScreenControl : UserControl
    {
        public Action<int> ClickKickAttendeeHanlder;
        public Action<int> ClickEnlargeHandler;

        public SmallScreenControl(int id, string attendeeName, bool canKick, bool isConnected)
        {
            InitializeComponent();
            ID = id;
            AttendeeName = attendeeName;
            CanKick = canKick;
            IsConnected = isConnected;
        }

        public int ID { get; set; }

        public string AttendeeName
        {
            get { return Text_Name.Text; }
            set { Text_Name.Text = value; }
        }

        public bool CanKick
        {
            get { return Button_Kick.Visibility == Visibility.Visible; }
            set { Button_Kick.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// The waiting text covers the picture until the attendee is connected.
        /// </summary>
        public bool IsConnected
        {
            get { return Text_Waiting.Visibility != Visibility.Visible; }
            set { Text_Waiting.Visibility = value ? Visibility.Collapsed : Visibility.Visible; }
        }

        public void SetConnected(bool isConnected)
        {
            IsConnected = isConnected;
        }

        private void OnClickKick(object sender, RoutedEventArgs e)
        {
            ClickKickAttendeeHanlder?.Invoke(ID);
        }

        private void OnClickScreen(object sender, MouseButtonEventArgs e)
        {
            ClickEnlargeHandler?.Invoke(ID);
        }
    }
}
