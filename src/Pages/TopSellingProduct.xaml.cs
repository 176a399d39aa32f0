/*
 * Shows a top-selling-product report fetched from a web service, filtered by a date range, search
 * text and sort order, and can also ask the service for a download of the same report. A single
 * BackgroundWorker, created and started in the constructor, performs every request; the UI
 * handlers set the download flag and Searchtxt before starting it, and those fields decide what
 * the worker asks for. The worker reads the date and sort inputs through the Dispatcher, calls the
 * service with the saved user id and login key, and passes the raw response to the completion
 * handler, which either shows it in a message box or deserializes it into the list. One date popup
 * serves both date fields, with DateClicktype recording which field receives the picked date. The
 * remaining buttons clear the saved login or open another window and close this one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using WindowPosPL;
using Newtonsoft.Json;
using System.Net;
using System.Windows.Threading;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for TopSellingProduct.xaml
    /// </summary>
    public partial class TopSellingProduct : Window
    {
        public TopSellingProduct()
        {
            InitializeComponent();
            objSql = new DbConnection(0);

            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;

            width = SystemParameters.WorkArea.Width;
            double height = SystemParameters.WorkArea.Height;

            // The list fills the work area minus 210 pixels of fixed chrome, so a 768-pixel-high
            // work area gives a 558-pixel list.
            lstproduct.Height = height - 210;

            width = width - 40;

            grdorderheader.Width = width;

            mData = new List<sellingProductLst>();

            // Starts the first fetch straight away with download false and Searchtxt empty, so the
            // report loads when the window opens.
            BackgroundWorkerForm();

            // In this custom format the leading 01 is not a specifier and is copied literally, so
            // the from field shows day 01 of the current month and year. The default range
            // therefore runs from the first of the month to today.
            txtfromdate.Text = string.Format("{0:01-MMM-yyyy}", DateTime.Now);
            txttodate.Text = string.Format("{0:dd-MMM-yyyy}", DateTime.Now);


        }
        private double width;
        List<sellingProductLst> mData;
        private string Searchtxt = "";
        DbConnection objSql;
        #region searchButtonAction
        private void Button_ClickSearch(object sender, RoutedEventArgs e)
        {
            try
            {
                // RunWorkerAsync throws if the worker is still running, so a click during a fetch
                // is ignored.
                if (backgroundWorker1.IsBusy)
                    return;
                download = false;
                // Emptying the list and rebinding clears the view at once, because a plain List
                // does not notify the ListView of changes.
                mData.Clear();
                lstproduct.ItemsSource = null;
                lstproduct.ItemsSource = mData;
                // The text is copied here on the UI thread because the worker thread reads
                // Searchtxt and must not touch the textbox.
                Searchtxt = txtsearch.Text;
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                
            }
        }

        #endregion

        /// <summary>
        /// Logs out by blanking the stored credentials and saving them, so the next launch has no
        /// login key, then shows the login window.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.Loginkey = "";
            Properties.Settings.Default.Name = "";
            Properties.Settings.Default.Mobile = "";

            Properties.Settings.Default.LoginID = "";
            Properties.Settings.Default.Userid = "";
            Properties.Settings.Default.Save();

            Login login = new Login();
            login.Show();
            this.Close();
        }
        #region Backgroud worker
        private BackgroundWorker backgroundWorker1;
        private bool download = false;
        private void BackgroundWorkerForm()
        {
            try
            {
                backgroundWorker1 = new BackgroundWorker();
                backgroundWorker1.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWork);
                backgroundWorker1.RunWorkerCompleted += new
                        RunWorkerCompletedEventHandler(BackgroundWorker1_RunWorkerCompleted);
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                
            }
        }
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string fromDate = "";
                string toDate = "";
                string SortBy = "";
                // Invoke is synchronous, so fromDate, toDate and SortBy are filled before the
                // request is built; controls can only be read on the UI thread.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    if (download)
                    {
                        // The download and list fetches each show their own progress indicator;
                        // the completion handler hides both.
                        pgrinvoicedwn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        pgrinvoice.Visibility = Visibility.Visible;
                    }
                    fromDate = txtfromdate.Text;
                    toDate = txttodate.Text;
                    // If the text matches none of the four options, SortBy stays empty and is sent
                    // as an empty value.
                    var selected = chkshortby.Text;
                    if (selected == "Sale Amount DESC")
                    {
                        SortBy = "1";
                    }
                    else if (selected == "Sale Amount ASC")
                    {
                        SortBy = "2";
                    }
                    else if (selected == "Sale Count DESC")
                    {
                        SortBy = "3";
                    }
                    else if (selected == "Sale Count ASC")
                    {
                        SortBy = "4";
                    }
                }));

                string UserID = Properties.Settings.Default.Userid;
                string tokenkey = Properties.Settings.Default.Loginkey;
                WebClient client1 = new WebClient();
                client1.QueryString.Add("Userid", UserID);
                client1.QueryString.Add("Tokenkey", tokenkey);
                // Sent trimmed, so a search of spaces only is sent as an empty filter.
                client1.QueryString.Add("buyerTxt", Searchtxt.Trim());
                client1.QueryString.Add("fromDate", fromDate);
                client1.QueryString.Add("toDate", toDate);
                client1.QueryString.Add("SortBy", SortBy);

                if (download)
                {
                    // Only this extra parameter separates a download request from a list request;
                    // every other parameter is the same.
                    client1.QueryString.Add("cmd", "Download");
                }

                var responsebody = "";


                // DownloadString blocks the worker thread until the service answers, and its
                // result becomes e.Result for the completion handler.
                responsebody = client1.DownloadString(CommonFunction.BASE_URL + "viaGetTopSellingProduct");
                e.Result = responsebody;
            }
            catch (Exception ex)
            {
                // Rethrowing lets the BackgroundWorker pass the exception to RunWorkerCompleted as
                // e.Error, where it is shown to the user.
                throw;
            }
        }

        /// <summary>
        /// Blocks SelectedDatesChanged from acting again after the handler has already taken a
        /// date, including the event raised when the handler removes that date.
        /// </summary>
        private bool checkSelect;
        /// <summary>
        /// Opens the popup for the from date. The window is dimmed and made unclickable until a
        /// date is picked or the popup is cancelled.
        /// </summary>
        private void textbox1_MouseLeftButtonDownfDt(object sender, MouseButtonEventArgs e)
        {
            try
            {
                checkSelect = false;
                DateClicktype = 0;
                this.IsHitTestVisible = false;
                this.Opacity = 0.5;
                popDate.IsOpen = true;

            }
            catch (Exception ex)
            {
            }
        }
        private void textbox1_MouseLeftButtonDownLadInvoice(object sender, MouseButtonEventArgs e)
        {
            if (backgroundWorker1.IsBusy)
            {
                return;
            }
            // The flag must be set before the worker starts, because DoWork and the completion
            // handler both read it.
            download = true;
            try
            {
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                
            }
        }
        private void textbox1_MouseLeftButtonDowntDt(object sender, MouseButtonEventArgs e)
        {
            try
            {
                checkSelect = false;
                // Same as the from-date handler, but DateClicktype 1 sends the picked date to the
                // to field.
                DateClicktype = 1;
                this.IsHitTestVisible = false;
                this.Opacity = 0.5;
                popDate.IsOpen = true;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs on the UI thread. A list response shorter than 11 characters is ignored, so after a
        /// search the list stays empty and the totals keep their old values.
        /// </summary>
        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                pgrinvoice.Visibility = Visibility.Collapsed;
                pgrinvoicedwn.Visibility = Visibility.Collapsed;
                if (e.Error != null)
                {
                    MessageBox.Show(e.Error.Message);
                    return;
                }
                string responsebody = e.Result.ToString();
                if (download)
                {
                    // For a download the response text is shown as it is, and the list is left
                    // unchanged.
                    MessageBox.Show(responsebody);
                }
                else if (responsebody.Length > 10)
                {
                    var dbToken = JsonConvert.DeserializeObject<ReportCls>(responsebody);
                    if (dbToken.objtopsellingproduct != null)
                    {
                        // Replaces the list with the deserialized one, so the earlier mData
                        // instance is no longer bound.
                        mData = dbToken.objtopsellingproduct;
                        var cnt = 0;
                        foreach (var item in mData)
                        {
                            cnt += 1;
                            // Serial numbers start at 1 in the order the service returned, so the
                            // third item gets 3.
                            item.Serial = cnt;
                            // String copies of quantity and amount are stored on each item,
                            // presumably for display binding.
                            item.strttQty = item.ttQty.ToString();
                            item.strttAmt = item.ttAmt.ToString();
                        }
                        txtbillqty.Text = dbToken.totalQuantity.ToString();
                        txtbillAmt.Text = dbToken.totalAmount.ToString();
                        lstproduct.ItemsSource = null;
                        lstproduct.ItemsSource = mData;
                        txttotalCount.Text = mData.Count.ToString();


                    }
                }
            }
            catch (Exception ex)
            {
                
            }
            finally
            {
                // Runs on every outcome, including errors, so the next search or the automatic
                // load always fetches the list, not a download.
                download = false;
            }
        }

        #endregion

        #region listview
        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
        }
        #endregion
        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first event after the popup opens writes the date; later events are skipped
            // until a date button sets checkSelect false again.
            if (!checkSelect)
            {
                checkSelect = true;
                var selectedDate = Convert.ToDateTime(cldate.SelectedDate);
                if (DateClicktype == 0)
                {
                    txtfromdate.Text = string.Format("{0:dd-MMM-yyyy}", selectedDate);
                }
                else if (DateClicktype == 1)
                {
                    txttodate.Text = string.Format("{0:dd-MMM-yyyy}", selectedDate);
                }


                // Clearing the selection lets the same date be picked next time; the event this
                // removal raises is ignored because checkSelect is already true.
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);

                // Restores the window that the date buttons dimmed and disabled.
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popDate.IsOpen = false;
            }

        }
        /// <summary>
        /// Closes the popup without changing either date field.
        /// </summary>
        private void Button_Click_CancelDate(object sender, RoutedEventArgs e)
        {
            try
            {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popDate.IsOpen = false;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// 0 means the from field and 1 the to field; the date-field handlers set it and
        /// MonthlyCalendar_SelectedDatesChanged reads it.
        /// </summary>
        int DateClicktype;
        /// <summary>
        /// Each navigation handler opens its target window first and then closes this one, so the
        /// application never has no window open.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                PerformanceReport performanceReport = new PerformanceReport();
                performanceReport.Show();
                this.Close();
            }
            catch (Exception ex)
            {
                
            }
        }

        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger ledger = new Ledger();
            ledger.Show();
            this.Close();
        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings settings = new Settings();
            settings.Show();
            this.Close();
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger CashLedger = new CashLedger();
                CashLedger.Show();
                this.Close();
            }
            catch (Exception ex)
            {
                
            }
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            // The same window class is opened with a different string argument by several handlers
            // here.
            StockTransferInwards StockTransferInwards = new StockTransferInwards("10");
            StockTransferInwards.Show();
            this.Close();
        }

        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards StockTransferInwards = new StockTransferInwards("31");
            StockTransferInwards.Show();
            this.Close();
        }


        /// <summary>
        /// Returns to the main window.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow MainWindow = new MainWindow(null, 0);
            MainWindow.Show();
            this.Close();
        }

        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards StockTransferInwards = new StockTransferInwards("8");
            StockTransferInwards.Show();
            this.Close();
        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock MyStock = new MyStock();
                MyStock.Show();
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
                StockTransferInwards purchase = new StockTransferInwards("12");
                purchase.Show();
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
