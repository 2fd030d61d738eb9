/*
 * Shows text in a window that a DispatcherTimer closes three seconds after the window is
 * constructed.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace NRTCService.Ui
{
    /// <summary>
    /// A short notice that closes by itself after three seconds.
    /// </summary>
    public partial class ToastWindow : Window
    {
        private DispatcherTimer _closeTimer = new DispatcherTimer();

        public ToastWindow(string text)
        {
            InitializeComponent();
            Text_Toast.Text = text;
            _closeTimer.Interval = TimeSpan.FromSeconds(3.0);
            _closeTimer.Tick += (sender, e) =>
            {
                // Stopping first means the timer cannot tick again and call Close on a window that
                // is already closed.
                _closeTimer.Stop();
                Close();
            };
            _closeTimer.Start();
        }
    }
}
