/*
 * A WPF menu window: on construction it shows the stored name and POS id from application
 * settings, and each button handler opens another window and then closes this one. Most tiles open
 * StockTransferInwards and differ only in the code string they pass. The others open the
 * performance report, cash ledger, stock, settings or main window. Some handlers wrap the switch
 * in a try/catch that discards any exception. In those, a failure while building or showing the
 * next window skips Close, so Ledger stays open with no message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for Ledger.xaml
    /// </summary>
    public partial class Ledger : Window
    {
        public Ledger()
        {
            // InitializeComponent creates the named XAML elements, so it must run before txtName
            // and txtposId are touched, or those fields would still be null.
            InitializeComponent();
            txtName.Text = Properties.Settings.Default.Name;
            // The id is appended to a fixed prefix, so a stored Userid of 7 displays as "POS id:
            // 7".
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
        }
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                // The next window is shown before this one closes, so the switch never leaves a
                // moment with neither window open.
                PerformanceReport Window5 = new PerformanceReport();
                Window5.Show();
                this.Close();
            }
            catch (Exception )
            {
                
            }
        }

        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            // Opens a new Ledger and closes the current one, which re-reads the name and id from
            // settings in the new instance's constructor.
            Ledger Window3 = new Ledger();
            Window3.Show();
            this.Close();
        }
        private void Button_Click_OpenOrdersalereturn(object sender, RoutedEventArgs e)
        {
            // The string passed to StockTransferInwards picks which bill type it lists; each tile
            // here passes a different code.
            StockTransferInwards Window4 = new StockTransferInwards("29");
            Window4.Show();
            this.Close();
        }
        private void Button_Click_OpenOrderProforma(object sender, RoutedEventArgs e)
        {
            StockTransferInwards Window4 = new StockTransferInwards("5");
            Window4.Show();
            this.Close();
        }
        private void Button_Click_OpenOrderpurchasereturn(object sender, RoutedEventArgs e)
        {
            StockTransferInwards Window4 = new StockTransferInwards("18");
            Window4.Show();
            this.Close();
        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings Window18 = new Settings();
            Window18.Show();
            this.Close();
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the CashLedger constructor throws, the catch below swallows it and this
                // window is not closed.
                CashLedger Window11 = new CashLedger();
                Window11.Show();
                this.Close();
            }
            catch (Exception )
            {
                
            }
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            StockTransferInwards Window4 = new StockTransferInwards("10");
            Window4.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards Window4 = new StockTransferInwards("31");
            Window4.Show();
            this.Close();
        }
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // Returns to MainWindow with null and 0 as its constructor arguments. There is no
            // try/catch here, so any exception leaves the handler.
            MainWindow Window2 = new MainWindow(null, 0);
            Window2.Show();
            this.Close();
        }
        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards Window4 = new StockTransferInwards("8");
            Window4.Show();
            this.Close();
        }
        private void Button_Click_OpenOrderstocktransferoutwoords(object sender, RoutedEventArgs e)
        {
            StockTransferInwards Window4 = new StockTransferInwards("270");
            Window4.Show();
            this.Close();
        }
        private void Button_Click_OpenOrderstocktransferinwoords(object sender, RoutedEventArgs e)
        {
            StockTransferInwards Window4 = new StockTransferInwards("271");
            Window4.Show();
            this.Close();
        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                // If MyStock fails to construct or show, Close is skipped and the user stays on
                // the ledger.
                MyStock Window13 = new MyStock();
                Window13.Show();
                this.Close();
            }
            catch (Exception )
            {
                
            }
        }
        private void Button_Click_OpenMyPurchase(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only this StockTransferInwards tile is wrapped in try/catch, so a failure here
                // leaves Ledger open, while the same failure from the other tiles leaves their
                // handler.
                StockTransferInwards Window13 = new StockTransferInwards("12");
                Window13.Show();
                this.Close();
            }
            catch (Exception )
            {
                
            }
        }
    }
}
