using System.Windows;

namespace NRTCService.Ui
{
    /// <summary>
    /// A confirmation dialog: ShowDialog returns true when confirmed, false when cancelled.
    /// </summary>
    public partial class MessageWindow : Window
    {
        public MessageWindow(string message)
        {
            InitializeComponent();
            Text_Message.Text = message;
        }

        private void OnClickConfirm(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void OnClickCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
