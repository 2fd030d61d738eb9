using System;
using System.ComponentModel;
using System.Windows;

namespace NRTCService.Ui
{
    /// <summary>
    /// The microphone volume popup, 0 to 100; it closes once it loses focus.
    /// </summary>
    public partial class VolumeWindow : Window
    {
        public Action<int> VolumeChange;

        private bool _closing = false;

        public VolumeWindow(int volume)
        {
            InitializeComponent();
            Slider_Volume.Value = volume;
        }

        private void OnVolumeSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            VolumeChange?.Invoke((int)e.NewValue);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            _closing = true;
            base.OnClosing(e);
        }

        /// <summary>
        /// A window also loses focus while it closes, when Close may not be called again.
        /// </summary>
        protected override void OnDeactivated(EventArgs e)
        {
            base.OnDeactivated(e);
            if (!_closing) Close();
        }
    }
}
