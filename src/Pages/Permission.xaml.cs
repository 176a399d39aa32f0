/*
 * Shows the current state of four sales permissions read from application settings: rate editing,
 * overselling, credit sale and loose-item sale. For each permission, a true setting sets its
 * status text to On and checks its toggle. A false setting sets the text to Off and leaves the
 * toggle's checked state as it is. The rest of the window is navigation: each handler opens
 * another window and closes this one, passing the same StockTransferInwards codes as the
 * performance report window.
 */
using System;
using System.Windows;
using WindowPosPL;


namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for Permission.xaml
    /// </summary>
    public partial class Permission : Window
    {
        /// <summary>
        /// Only reads settings. Nothing in this constructor writes a toggle's state back to
        /// settings.
        /// </summary>
        public Permission()
        {
            InitializeComponent();
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            if (Properties.Settings.Default.isEditRate)
            {
                txtratestatus.Text = "On";
                tswichrate.IsChecked = true;
            }
            else
            {
                // This branch sets only the text, so the toggle keeps the IsChecked value it had
                // after InitializeComponent. The same holds for the other three Off branches.
                txtratestatus.Text = "Off";
            }
            if (Properties.Settings.Default.isoverSelling)
            {
                txtoversellingstatus.Text = "On";
                tswichoverselling.IsChecked = true;
            }
            else
            {
                txtoversellingstatus.Text = "Off";
            }

            if (Properties.Settings.Default.isCreditSale)
            {
                txtcreditstatus.Text = "On";
                tswichcreditsale.IsChecked = true;
            }
            else
            {
                txtcreditstatus.Text = "Off";
            }
            if (Properties.Settings.Default.isSellLoosItemOn)
            {
                txtloositemstatus.Text = "On";
                tswichLooseitemsale.IsChecked = true;
            }
            else
            {
                txtloositemstatus.Text = "Off";
            }
        }

        #region Navigation
        /// <summary>
        /// Opens a new PerformanceReport, whose constructor reads the user and date settings for
        /// itself.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                PerformanceReport pos = new PerformanceReport();
                pos.Show();
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Handlers without a try block let an exception from the new window's constructor
        /// propagate, and this window then stays open.
        /// </summary>
        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger pos = new Ledger();
            pos.Show();
            this.Close();
        }


        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings pos = new Settings();
            pos.Show();
            this.Close();
        }

        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger pos = new CashLedger();
                pos.Show();
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }

        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            StockTransferInwards pos = new StockTransferInwards("10");
            pos.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards pos = new StockTransferInwards("31");
            pos.Show();
            this.Close();
        }
        /// <summary>
        /// Returns by creating a new MainWindow with null and 0 as its constructor arguments.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow pos = new MainWindow(null, 0);
            pos.Show();
            this.Close();
        }

        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards pos = new StockTransferInwards("8");
            pos.Show();
            this.Close();
        }

        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock pos = new MyStock();
                pos.Show();
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
        private void Button_Click_OpenMyPurchase(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the StockTransferInwards window with code "12"; if this throws, the catch
                // keeps this window open.
                StockTransferInwards pos = new StockTransferInwards("12");
                pos.Show();
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
