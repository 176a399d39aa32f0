/*
 * Lists products with their tag numbers for a date range and search text, fetched as JSON from the
 * GetProductWithTags web endpoint on a BackgroundWorker. The constructor starts a first load
 * immediately, and the search button starts the same worker again. DoWork reads the date boxes
 * through the dispatcher and downloads the JSON string. RunWorkerCompleted, back on the UI thread,
 * deserializes it, builds the display strings for each row and rebinds the list. The mData list is
 * shared between loading, the print popup and the barcode print window. A calendar popup fills
 * either date box, and the other buttons log out or switch to other windows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowPosPL;
using System.Net;
using Newtonsoft.Json;
using VellaZa.Pages;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for ProductTags.xaml
    /// </summary>
    public partial class ProductTags : Window
    {
        private double width;
        /// <summary>
        /// Rows bound to lstproduct. RunWorkerCompleted replaces the list with a new one from the
        /// response, so any code holding the old reference must rebind.
        /// </summary>
        private List<productWithTagsCls> mData;
        private BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Search text copied from the text box on the UI thread, because the worker thread cannot
        /// read controls directly.
        /// </summary>
        private string Searchtxt = "";
        /// <summary>
        /// Which date box the calendar popup fills: 0 for the from date, 1 for the to date.
        /// </summary>
        private int DateClicktype = 0;
        /// <summary>
        /// Set to true while a calendar pick is handled, so the selection change raised by clearing
        /// the calendar is ignored.
        /// </summary>
        private bool checkSelect = false;
        public ProductTags()
        {
            InitializeComponent();
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            width = SystemParameters.WorkArea.Width;
            double divheight = SystemParameters.WorkArea.Height;
            // Leaves 200 units of the work area height for the header and the controls around the
            // list.
            lstproduct.Height = divheight - 200;
            grdorderheader.Width = width;
            mData = new List<productWithTagsCls>();
            // Starts the first load before the date boxes below are filled. The worker reads them
            // through Dispatcher.Invoke, which runs on the UI thread.
            BackgroundWorkerForm();
            lstproduct.ItemsSource = mData;
            pgrinvoice.Visibility = Visibility.Collapsed;
            // The literal "01" in the format gives the first day of the current month, so the
            // default range runs from the start of the month to today.
            txtfromdate.Text = String.Format("{0:01-MMM-yyyy}", DateTime.Now);
            txttodate.Text = String.Format("{0:dd-MMM-yyyy}", DateTime.Now);
        }
        private void Button_ClickSearch(object sender, RoutedEventArgs e)
        {
            try
            {

                // Clears the rows and resets ItemsSource to null so the list visibly empties while
                // the new request runs.
                mData.Clear();
                lstproduct.ItemsSource = null;
                lstproduct.ItemsSource = mData;
                Searchtxt = txtsearch.Text;
                // If the worker is still busy, RunWorkerAsync throws, and the empty catch ignores
                // this click.
                backgroundWorker1.RunWorkerAsync();
                lstproduct.ItemsSource = mData;
            }
            catch (Exception ex)
            { }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Logging out blanks the stored login fields and saves them before returning to the
            // Login window.
            Properties.Settings.Default.Loginkey = "";
            Properties.Settings.Default.Name = "";
            Properties.Settings.Default.Mobile = "";
            Properties.Settings.Default.LoginID = "";
            Properties.Settings.Default.Userid = "";
            Properties.Settings.Default.Save();

            Login window = new Login();
            window.Show();
            this.Close();
        }
        void BackgroundWorkerForm()
        {
            try
            {
                // Handlers are attached before RunWorkerAsync, so the first run already reports to
                // RunWorkerCompleted.
                this.backgroundWorker1 = new BackgroundWorker();
                this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.BackgroundWorker1_DoWork);
                this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BackgroundWorker1_RunWorkerCompleted);
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            { }
        }

        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string fromDate = "";
                string toDate = "";
                // Shows the progress indicator and reads both date boxes on the UI thread. Invoke
                // waits for this to finish, so the dates are set before they are used below.
                this.Dispatcher.Invoke(() =>
                {
                    pgrinvoice.Visibility = Visibility.Visible;
                    fromDate = txtfromdate.Text;
                    toDate = txttodate.Text;
                });

                string UserId = Properties.Settings.Default.Userid;
                string Loginkey = Properties.Settings.Default.Loginkey;
                WebClient web = new WebClient();
                // The stored user id and login key go with every request as the UserId and
                // Tokenkey query parameters.
                web.QueryString.Add("UserId", UserId);
                web.QueryString.Add("Tokenkey", Loginkey);
                web.QueryString.Add("searchTxt", Searchtxt.Trim());
                web.QueryString.Add("fromDate", fromDate);
                web.QueryString.Add("toDate", toDate);
                string JSONresult = web.DownloadString(CommonFunction.BASE_URL + "GetProductWithTags");
                // If the request throws, the exception is passed on to RunWorkerCompleted as
                // e.Error.
                e.Result = JSONresult;
            }
            catch (Exception ex)
            { throw; }
        }

        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The progress indicator is hidden first, so it also disappears when the request
                // fails.
                pgrinvoice.Visibility = Visibility.Collapsed;
                if (e.Error != null)
                {
                    MessageBox.Show(e.Error.Message);
                    return;
                }
                string val = e.Result.ToString();
                // A response of 10 characters or fewer is treated as no data, and the list is left
                // unchanged.
                if (val.Length > 10)
                {
                    productTagsCls res = JsonConvert.DeserializeObject<productTagsCls>(val);
                    mData = res.objTagsLst;
                    for (int i = 0; i < mData.Count; i++)
                    {
                        // Serial numbers start at 1, in the order the server returned the rows.
                        mData[i].Serial = i + 1;
                        mData[i].strtagNumber = mData[i].tagNumber + "\n" + mData[i].tagNumberCount;
                        mData[i].strproductName = mData[i].productName + "\n" + mData[i].productID;
                        // G29 is the general number format, so the rates print without fixed
                        // decimal places. Buy rate and sell rate go on separate lines.
                        mData[i].strRate = mData[i].buyRate.ToString("G29") + "\n" + mData[i].sellRate.ToString("G29");
                        mData[i].strProduct = mData[i].productName;
                        if (mData[i].isNotApproved == true)
                        {
                            mData[i].strApproved = "Yes";
                        }
                        else
                        {
                            mData[i].strApproved = "No";
                        }
                        // Picks the unit rows with the same tag number. A tag with no rows keeps
                        // strProduct as just the product name.
                        List<productBOMWithUnitCls> objBomUnitLst = res.objBomUnit.Where(j => j.tagNumber == mData[i].tagNumber).ToList();
                        if (objBomUnitLst != null)
                        {
                            foreach (productBOMWithUnitCls objItem in objBomUnitLst)
                            {
                                // altUnitValType 1 divides the quantity by altUnitValue, and any
                                // other type multiplies. For example, qty 10 with altUnitValue 2
                                // gives weight 5 for type 1 and 20 otherwise. Each unit row adds
                                // its own weight line, with "/unit" only when altUnitName is set.
                                mData[i].strProduct = mData[i].strProduct + " Weight: " + ((objItem.altUnitValType == 1) ? (objItem.qty * 1 / objItem.altUnitValue) : (objItem.qty * objItem.altUnitValue)).ToString("G29") + ((!string.IsNullOrEmpty(objItem.altUnitName)) ? ("/" + objItem.altUnitName) : "") + "\n";
                            }
                        }
                    }
                    // Resetting to null first makes the list pick up the new mData list.
                    lstproduct.ItemsSource = null;
                    lstproduct.ItemsSource = mData;
                }
            }
            catch (Exception ex)
            { }
        }
        private void Button_Click_CancelDate(object sender, RoutedEventArgs e)
        {
            try
            {
                // Restores the window that was dimmed and disabled while the date popup was open.
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popDate.IsOpen = false;
            }
            catch (Exception ex)
            { }
        }
        private void PrintSimpleTextButton_Click(object sender, RoutedEventArgs e)
        {
            // The barcode print window gets the current list as it stands, including an empty one
            // before the first load finishes.
            BarcodePrint objbar = new BarcodePrint(mData);
            objbar.Show();
        }
        private void textbox1_MouseLeftButtonDownfDt(Object sender, MouseButtonEventArgs e)
        {
            try
            {
                checkSelect = false;
                DateClicktype = 0;
                // The window is dimmed and ignores clicks until a date is picked or the popup is
                // cancelled.
                this.IsHitTestVisible = false;
                this.Opacity = 0.5;
                popDate.IsOpen = true;
            }
            catch (Exception ex)
            { }
        }
        private void PrintButton_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog printer = new PrintDialog();
            // PrintVisual is called without showing the dialog, so the label goes to the dialog's
            // default printer.
            printer.PrintVisual(sktprint, "Printing.");
        }
        private void textbox1_MouseLeftButtonDowntDt(Object sender, MouseButtonEventArgs e)
        {
            try
            {
                checkSelect = false;
                // Same as the from-date handler, except that the picked date goes to the to-date
                // box.
                DateClicktype = 1;
                this.IsHitTestVisible = false;
                this.Opacity = 0.5;
                popDate.IsOpen = true;
            }
            catch (Exception ex)
            { }
        }
        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (checkSelect == false)
            {

                checkSelect = true;
                // The picked date is written in the same dd-MMM-yyyy form that the request sends.
                DateTime date = Convert.ToDateTime(cldate.SelectedDate);
                if (DateClicktype == 0)
                {
                    txtfromdate.Text = String.Format("{0:dd-MMM-yyyy}", date);
                }
                else if (DateClicktype == 1)
                {
                    txttodate.Text = String.Format("{0:dd-MMM-yyyy}", date);
                }
                // Clears the selection so the same date can be picked again. This raises the event
                // again, which checkSelect causes to be ignored.
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popDate.IsOpen = false;
            }
        }
        private void lvItems_SelectionChangedSales(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                int selectedIndex = lstproduct.SelectedIndex;
                // Guards against -1, when nothing is selected, and against an index from a list
                // that has since been replaced.
                if (selectedIndex >= 0 && mData.Count > selectedIndex)
                {

                    this.IsHitTestVisible = false;
                    this.Opacity = 0.5;
                    popPrint.IsOpen = true;
                    txtgrossWeight.Text ="G.W. " + mData[selectedIndex].grossWeight + " / " + mData[selectedIndex].grossWeightUnit;
                    txtnetWeight.Text = "N.W. " + mData[selectedIndex].netWeight + " / " + mData[selectedIndex].netWeightUnit;
                    txtPrdName.Text = mData[selectedIndex].productName;
                    // The barcode on the print label encodes the row's tag number.
                    txtbarcode.Code = mData[selectedIndex].tagNumber;
                }
            }
            catch
            {

            }
        }
        private void Button_Click_CancelPrint(object sender, RoutedEventArgs e)
        {
            try
            {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popPrint.IsOpen = false;
            }
            catch (Exception ex)
            { }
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
            // The string code picks the StockTransferInwards mode. This page passes "10", "5", "8"
            // and "12".
            StockTransferInwards window = new StockTransferInwards("10");
            window.Show();
            this.Close();
        }

        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards window = new StockTransferInwards("5");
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
            // If MyStock fails to open, the empty catch leaves this window open and shows no
            // message.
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
