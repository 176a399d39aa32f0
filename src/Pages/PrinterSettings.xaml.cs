/*
 * Shows and saves the point-of-sale print and scanning options, and has buttons that open other
 * windows. The constructor loads paper size, print margin and barcode scanning from the
 * application settings, and the QR and KOT print flags from the database through
 * DbConnection.getSettingsTB. Button_Click_Update writes the control values back: the first three
 * to the settings, then saved, and the two print flags to the database through
 * InsertPrintSettingsTB. Each navigation handler opens another window and then closes this one, so
 * only one of these screens is open at a time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WindowPosPL;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for PrinterSettings.xaml
    /// </summary>
    public partial class PrinterSettings : Window
    {
        /// <summary>
        /// Database helper created in the constructor and shared by the load and update paths.
        /// </summary>
        DbConnection objSql;

        public PrinterSettings()
        {
            InitializeComponent();
            objSql = new DbConnection(0);
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            // An empty stored paper size counts as A4, which matches none of the branches below,
            // so the combo box keeps the selection it has in XAML.
            string paperSize = "A4";
            if (!string.IsNullOrEmpty(Properties.Settings.Default.PaperSize))
            {
                paperSize = Properties.Settings.Default.PaperSize;
            }
            // Maps the stored text to a combo box index. For example, "72MM" selects item 2, while
            // an unknown value leaves the selection as it is.
            if (paperSize == "80MM")
            {
                chkpapersize.SelectedIndex = 1;
            }
            else if (paperSize == "72MM")
            {
                chkpapersize.SelectedIndex = 2;
            }
            else if (paperSize == "768CM")
            {
                chkpapersize.SelectedIndex = 3;
            }
            // An empty stored margin is shown as "0", so the update step always finds some text to
            // check.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.PrintMargin))
            {
                txtprintmargin.Text = Properties.Settings.Default.PrintMargin;
            }
            else
            {
                txtprintmargin.Text = "0";
            }
            if (Properties.Settings.Default.BarcodeScan == true)
            {
                rdoOn.IsChecked = true;
            }
            else
            {
                rdoOff.IsChecked = true;
            }
            
            // The out parameters are set to 0 first, and getSettingsTB fills them. Only
            // qrcodePrint and kotPrint are used here, and any value other than 1 selects the Off
            // button.
            int receiptPrint = 0;
            int logoPrint = 0;
            int qrcodePrint = 0;
            int kotPrint = 0;
            objSql.getSettingsTB(out receiptPrint, out logoPrint, out qrcodePrint, out kotPrint);
            if (qrcodePrint == 1)
            {
                rdoPrintOn.IsChecked = true;
            }
            else
            {
                rdoPrintOff.IsChecked = true;
            }
            if(kotPrint == 1)
            {
                rdoKOTPrintOn.IsChecked = true;
            }
            else
            {
                rdoKOTPrintOff.IsChecked = true;
            }
        }
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            // If the report window fails to open, the empty catch drops the error and this window
            // stays open.
            try
            {
                PerformanceReport window = new PerformanceReport();
                window.Show();
                this.Close();
            }
            catch (Exception ex)
            { }
        }
        private void Button_Click_Update(object sender, RoutedEventArgs e)
        {
         
                Properties.Settings.Default.Loginkey = Properties.Settings.Default.Loginkey;
                Properties.Settings.Default.loginIps = Properties.Settings.Default.loginIps;
                Properties.Settings.Default.Name = Properties.Settings.Default.Name;
                Properties.Settings.Default.Mobile = Properties.Settings.Default.Mobile;
                Properties.Settings.Default.LoginID = Properties.Settings.Default.LoginID;
                Properties.Settings.Default.Userid = Properties.Settings.Default.Userid;
                Properties.Settings.Default.isEditRate = Properties.Settings.Default.isEditRate;
                // The combo box's displayed text is stored, and the constructor compares it
                // against "80MM", "72MM" and "768CM" the next time this window opens.
                Properties.Settings.Default.PaperSize = chkpapersize.Text;
                Properties.Settings.Default.accessRoles = Properties.Settings.Default.accessRoles;
                Properties.Settings.Default.isNarationAllowed = Properties.Settings.Default.isNarationAllowed;
                if (rdoOn.IsChecked == true)
                {
                    Properties.Settings.Default.BarcodeScan = true;
                }
                else
                {
                    Properties.Settings.Default.BarcodeScan = false;
                }
                // Text that CommonFunction.IsNumber rejects is saved as "0" rather than left as
                // typed.
                if(CommonFunction.IsNumber(txtprintmargin.Text))
            {
                Properties.Settings.Default.PrintMargin = txtprintmargin.Text;
            }
            else
            {
                Properties.Settings.Default.PrintMargin = "0";
            }
            // Save must run after every setting above is assigned, because values set after it are
            // not written until the next save.
            Properties.Settings.Default.Save();

            // Both flags start at 0, so an unchecked On button sends 0. The state of the QR print
            // button (rdoPrintOn) is sent as the first argument.
            int logoPrint = 0;
            int kotPrint = 0;
            if (rdoPrintOn.IsChecked == true)
            {
                logoPrint = 1;
            }
            if (rdoKOTPrintOn.IsChecked == true)
            {
                kotPrint = 1;
            }
            objSql.InsertPrintSettingsTB(logoPrint, kotPrint);
            // Shown after the database call returns. An exception from the save or the insert
            // leaves the message unset.
            txtmsg.Text = "Successfully Updated.";


        }

        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {

            Ledger window = new Ledger();
            window.Show();
            this.Close();

        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {

            Settings window = new Settings();
            window.Show();
            this.Close();

        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger window = new CashLedger();
                window.Show();
                this.Close();
            }
            catch
            { }
        }

        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            // StockTransferInwards is opened with a string code that picks its mode. This page
            // passes "10", "31", "8" and "12" from the different buttons.
            StockTransferInwards window = new StockTransferInwards("10");
            window.Show();
            this.Close();
        }

        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards window = new StockTransferInwards("31");
            window.Show();
            this.Close();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens MainWindow with null and 0 as its arguments, then closes this window.
            MainWindow window = new MainWindow(null, 0);
            window.Show();
            this.Close();
        }

        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards window = new StockTransferInwards("8");
            window.Show();
            this.Close();
        }

        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock window = new MyStock();
                window.Show();
                this.Close();
            }
            catch
            { }
        }

        private void Button_Click_OpenMyPurchase(object sender, RoutedEventArgs e)
        {
            try
            {
                StockTransferInwards window = new StockTransferInwards("12");
                window.Show();
                this.Close();
            }
            catch
            { }
        }
    }
}
