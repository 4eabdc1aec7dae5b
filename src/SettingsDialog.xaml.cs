/*
 * Edits the stored display and HTTP settings. On OK it checks the three numeric fields, saves all
 * four values and closes the main window's listener, whose failing listen loop then restarts
 * communications with the new settings.
 */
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
            // Nothing is saved unless all three fields parse as int: "abc" as display port shows
            // the message and keeps the dialog open with its text.
            if (!int.TryParse(displayType.Text, out int newDisplayType) || !int.TryParse(displayPort.Text, out int newDisplayPort) || !int.TryParse(httpPort.Text, out int newHttpPort))
            {
                MessageBox.Show("Display type, display port och http port måste vara heltal.", "Inställningar");
                return;
            }

            Properties.Settings.Default.displayType = newDisplayType;
            Properties.Settings.Default.displayIP = displayIP.Text;
            Properties.Settings.Default.displayPort = newDisplayPort;
            Properties.Settings.Default.httpPort = newHttpPort;
            Properties.Settings.Default.Save();

            // The null-conditional call skips the restart when no main window is set.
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
