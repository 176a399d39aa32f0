/*
 * Shows a window that hosts the product sync user control in a tab, with the signed-in user's name
 * and POS id in the header. Each other handler opens another window and closes this one. Several
 * of them open the bill list page under a type code.
 */
using VellaZa.Pages;
using System;
using System.Windows;
using System.Windows.Controls;

namespace VellaZa.Pages
{
    public partial class SyncwithCrm : Window
    {
        /// <summary>
        /// The tab is built in code without a header. It holds a new UserControlSyncProduct and is
        /// added to MainTab.
        /// </summary>
        public SyncwithCrm()
        {
            InitializeComponent();
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            TabItem starttab;
            UserControlSyncProduct usersyncProd = new UserControlSyncProduct();
            starttab = new TabItem { Content = usersyncProd};

            MainTab.Items.Add(starttab);
            MainTab.Items.Refresh();
        }


        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                PerformanceReport performanceReport = new PerformanceReport();
                performanceReport.Show();
                Close();
            }
            catch (Exception ex)
            {

            }
        }

        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger ledger = new Ledger();
            ledger.Show();
            Close();
        }

        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings setQr_Code = new Settings();
            setQr_Code.Show();
            Close();
        }

        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger cashInHandPage = new CashLedger();
                cashInHandPage.Show();
                Close();

            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Opens the bill list with code "10", labelled Active Order.
        /// </summary>
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            StockTransferInwards ordActive = new StockTransferInwards("10");
            ordActive.Show();
            Close();
        }

        /// <summary>
        /// Code "31" opens the list labelled Draft Order.
        /// </summary>
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards ordActive = new StockTransferInwards("31");
            ordActive.Show();
            Close();
        }

        /// <summary>
        /// Returns to MainWindow, created with null and 0.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainPage = new MainWindow(null, 0);
            mainPage.Show();
            Close();
        }
        /// <summary>
        /// Code "8" shows the list under the plain Sale labels.
        /// </summary>
        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards ordHis = new StockTransferInwards("8");
            ordHis.Show();
            Close();
        }

        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock myStockPage = new MyStock();
                myStockPage.Show();
                Close();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Code "12" opens the list as Purchase.
        /// </summary>
        private void Button_Click_OpenMyPurchase(object sender, RoutedEventArgs e)
        {
            try
            {
                StockTransferInwards myPurchasePage = new StockTransferInwards("12");
                myPurchasePage.Show();
                Close();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
