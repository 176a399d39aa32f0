/*
 * Shows and saves the point-of-sale options: a barcode-scan switch kept in the application's user
 * settings, and a billing choice and an invoice choice that are read and written through a
 * DbConnection. The constructor fills the name and POS id labels and checks the radio buttons that
 * match the stored values. The update handler turns the checked buttons back into codes and saves
 * both stores. The other handlers each open another window and close this one.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;
using WindowPosPL;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for OtherSettings.xaml
    /// </summary>
    public partial class OtherSettings : Window
    {
        #region
        /// <summary>
        /// Created once in the constructor, and used both to load the settings row there and to
        /// save it in the update handler.
        /// </summary>
        private DbConnection objSql;
        #endregion
        public OtherSettings()
        {
            InitializeComponent();
            objSql = new DbConnection(0);
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            if (Properties.Settings.Default.BarcodeScan == true)
            {
                rdoOn.IsChecked = true;
            }
            else
            {
                rdoOff.IsChecked = true;
            }

            int _settingsTB = 0;
            int _invoiceFlag = 0;
            int _invoiceChange = 0;
            int _billPrintCount = 0;


            // Only the first two values are turned into checked buttons. A billing code other than
            // 0 or 2, or an invoice code other than 0 or 1, leaves neither button of that pair
            // checked.
            objSql.getSettingsTB(out _settingsTB, out _invoiceFlag, out _invoiceChange, out _billPrintCount);
            if (_settingsTB == 0)
            {
                rdocash.IsChecked = true;
            }
            else if (_settingsTB == 2)
            {
                rdobussiness.IsChecked = true;
            }

            if (_invoiceFlag==0)
            {
                rdoask.IsChecked = true;
            }
            else if (_invoiceFlag == 1)
            {
                rdoself.IsChecked = true;
            }
        }

        /// <summary>
        /// Saves the barcode choice to the user settings and the billing and invoice codes the
        /// radio buttons stand for (cash 0, business 2, self 1, ask 0) to the settings row.
        /// </summary>
        private void Button_Click_Update(object sender, RoutedEventArgs e)
        {
            if (rdoOn.IsChecked == true)
            {
                Properties.Settings.Default.BarcodeScan = true;
            }
            else
            {
                Properties.Settings.Default.BarcodeScan = false;
            }
            // Save writes the barcode choice to the user settings store, so it lasts past this
            // run. Without this call the change would only hold in memory.
            Properties.Settings.Default.Save();

            int _settingsTB = 0;
            int _invoiceFlag = 0;

            // When neither button of a pair is checked, the code keeps its starting value of 0.
            // That is the same value that cash and ask save.
            _settingsTB = 0;

            if (rdocash.IsChecked == true)
            {
                _settingsTB = 0;
            }
            else if (rdobussiness.IsChecked == true)
            {
                _settingsTB = 2;
            }

            if (rdoself.IsChecked == true)
            {
                _invoiceFlag = 1;
            }
            else if (rdoask.IsChecked == true)
            {
                _invoiceFlag = 0;
            }
            // Only these two codes are written. The success message is set after the call returns,
            // so an exception from the call leaves the label unchanged.
            objSql.InsertSettingsTB(_settingsTB, _invoiceFlag);
            txtmsg.Text = "Successfully Updated.";
        }


        /// <summary>
        /// Shows the target window first and then closes this one. The handlers below all follow
        /// the same pattern.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                PerformanceReport o = new PerformanceReport();

                o.Show();
                this.Close();
            }
            catch (Exception)
            {

            }
        }

        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger o = new Ledger();

            o.Show();
            this.Close();
        }


        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings o = new Settings();

            o.Show();
            this.Close();
        }


        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger o = new CashLedger();

                o.Show();
                this.Close();
            }
            catch (Exception)
            {

            }
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            // StockTransferInwards is shared by several buttons here. Each button passes it a
            // different code string.
            StockTransferInwards o = new StockTransferInwards("10");

            o.Show();
            this.Close();
        }

        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards o = new StockTransferInwards("31");

            o.Show();
            this.Close();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = new MainWindow(null, 0);
            mainWindow.Show();
            this.Close();
        }

        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards o = new StockTransferInwards("8");

            o.Show();
            this.Close();
        }

        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock o = new MyStock();

                o.Show();
                this.Close();
            }
            catch (Exception)
            {
                
            }
        }

        private void Button_Click_OpenMyPurchase(object sender, RoutedEventArgs e)
        {
            try
            {
                StockTransferInwards o = new StockTransferInwards("12");

                o.Show();
                this.Close();
            }
            catch (Exception)
            {

            }
        }
    }
}
