using System.Windows;
using System.Windows.Controls;

namespace VellaZa
{
    /// <summary>
    /// Interaction logic for Launch.xaml
    /// </summary>
    public partial class Launch : Window
    {
        public Launch()
        {
            InitializeComponent();
            // Routed once shown: a window cannot close before the start-up has shown it.
            Loaded += (s, e) =>
            {
            // A stored Loginkey longer than five characters counts as an existing session, so the
            // main window opens without asking for credentials.
            if (Properties.Settings.Default.Loginkey.Length > 5)
            {
                DbConnection objSql = new DbConnection(1);
                MainWindow mainWindow = new MainWindow(null, 0);
                mainWindow.Show();
                this.Close();
            }
            else
            {
                Login login = new Login();
                login.Show();
                this.Close();
            }
            };
        }
    }
}
