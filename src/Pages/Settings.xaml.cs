/*
 * A hub page showing the logged-in name and user id, with tiles that each open a settings page in
 * place of this window. The product sync is the one tile that stays on this page: it hosts a
 * UserControlSyncProduct inside ctlsync. The side-menu handlers below it replace this window with
 * the chosen page, in the same way as the report pages.
 */
using System;
using System.Windows;

namespace VellaZa.Pages
{
    /// <summary>
    /// The settings hub every side menu's "Settings" opens: its tiles open PrinterSettings,
    /// OtherSettings, Permission and SyncwithCrm, and show the product sync (UserControlSyncProduct)
    /// on this page.
    /// </summary>
    public partial class Settings : Window
    {
        /// <summary>
        /// Only the saved name and user id are shown; the page loads nothing else when it opens.
        /// </summary>
        public Settings()
        {
            InitializeComponent();
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
        }

        private void Button_Click_OpenPrinterSettings(object sender, RoutedEventArgs e)
        {
            PrinterSettings o = new PrinterSettings();
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenOtherSettings(object sender, RoutedEventArgs e)
        {
            OtherSettings o = new OtherSettings();
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenPermission(object sender, RoutedEventArgs e)
        {
            Permission o = new Permission();
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenSyncwithCrm(object sender, RoutedEventArgs e)
        {
            SyncwithCrm o = new SyncwithCrm();
            o.Show();
            this.Close();
        }
        /// <summary>The control starts its count check as soon as it is built.</summary>
        private void Button_Click_OpenSyncProducts(object sender, RoutedEventArgs e)
        {
            // Each click puts a freshly built control into ctlsync, replacing any shown before, so
            // its check starts over every time.
            ctlsync.Content = new UserControlSyncProduct();
        }

        /// <summary>
        /// The side-menu handlers from here on each open a new page and close this window.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow o = new MainWindow(null, 0);
            o.Show();
            this.Close();
        }
        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger o = new Ledger();
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            // StockTransferInwards receives "31" here and "10" for the order entry.
            StockTransferInwards o = new StockTransferInwards("31");
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            StockTransferInwards o = new StockTransferInwards("10");
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            MyStock o = new MyStock();
            o.Show();
            this.Close();
        }
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            PerformanceReport o = new PerformanceReport();
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            CashLedger o = new CashLedger();
            o.Show();
            this.Close();
        }
        /// <summary>
        /// Choosing Settings from this page builds a new Settings window and closes the current
        /// one.
        /// </summary>
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings o = new Settings();
            o.Show();
            this.Close();
        }
    }
}
