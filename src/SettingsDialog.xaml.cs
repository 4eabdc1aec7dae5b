using System.Windows;

namespace walocal
{
    /// <summary>
    /// Interaction logic for SettingsDialog.xaml
    /// </summary>
    public partial class SettingsDialog : Window
    {
        public SettingsDialog()
        {
            InitializeComponent();

            displayType.Text = Properties.Settings.Default.displayType.ToString();
            displayIP.Text = Properties.Settings.Default.displayIP;
            displayPort.Text = Properties.Settings.Default.displayPort.ToString();
            httpPort.Text = Properties.Settings.Default.httpPort.ToString();
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.displayType = int.Parse(displayType.Text);
            Properties.Settings.Default.displayIP = displayIP.Text;
            Properties.Settings.Default.displayPort = int.Parse(displayPort.Text);
            Properties.Settings.Default.httpPort = int.Parse(httpPort.Text);
            Properties.Settings.Default.Save();

            MainWindow w = (MainWindow)Application.Current.MainWindow;
            w?.KillListener();

            Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
