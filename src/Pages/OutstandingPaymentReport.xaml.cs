/*
 * Loads an outstanding-payment report from a web service and lists it grouped by buyer, with
 * per-buyer totals and grand totals. One BackgroundWorker makes every request: on construction, on
 * each search, and from the invoice click. The shared download flag decides whether a run fills
 * the list or downloads. The worker reads the dates and the sort choice through the dispatcher and
 * sends them, with the stored user id and token, as a query string. The completion handler either
 * shows the raw reply or parses it into mData. A pop-up calendar fills the date boxes, and the
 * other handlers log out or switch windows.
 */
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowPosPL;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for OutstandingPaymentReport.xaml
    /// </summary>
    public partial class OutstandingPaymentReport : Window
    {

        /// <summary>
        /// Holds the work-area width less 40, which is applied to the header grid.
        /// </summary>
        double width;
        /// <summary>
        /// Holds the rows shown in lstproduct. A search clears it, and the completion handler
        /// appends the parsed rows to it.
        /// </summary>
        System.Collections.Generic.List<billingNTBPL> mData;
        private DbConnection objSql;
        private BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Copied from txtsearch on the UI thread when a search starts, so the worker never reads
        /// the text box for it.
        /// </summary>
        string Searchtxt = "";
        /// <summary>
        /// Set by the invoice click and read by both the worker and the completion handler. It is
        /// true only for a download run.
        /// </summary>
        bool download = false;
        /// <summary>
        /// Set to 0 when the calendar pop-up fills the from date, and to 1 when it fills the to
        /// date.
        /// </summary>
        int DateClicktype;
        /// <summary>
        /// Stops the calendar handler from acting on the change event raised by its own removal of
        /// the selected date. It is reset to false each time the pop-up opens.
        /// </summary>
        bool checkSelect = false;


        public OutstandingPaymentReport()
        {
            InitializeComponent();
            objSql = new DbConnection(0);
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            width = SystemParameters.WorkArea.Width;
            double height = SystemParameters.WorkArea.Height;
            lstproduct.Height = height - 210;
            width = width - 40;
            grdorderheader.Width = width;
            mData = new System.Collections.Generic.List<billingNTBPL>();
            // Starts the first request right away, so the report loads without a click. The worker
            // reads the date boxes through the dispatcher, and that read can only run once the UI
            // thread is free again. By then the dates set below are in place.
            BackgroundWorkerForm();
            // The literal 01 in the format fixes the day. So the from date is the first of the
            // current month, and the to date is today.
            txtfromdate.Text = string.Format("{0:01-MMM-yyyy}", DateTime.Now);
            txttodate.Text = string.Format("{0:dd-MMM-yyyy}", DateTime.Now);
        }
        #region search
        private void Button_ClickSearch(object sender, RoutedEventArgs e)
        {
            try
            {
                if (backgroundWorker1.IsBusy)
                {
                    return;
                }
                download = false;
                mData.Clear();
                // Setting ItemsSource to null first makes the ListView re-read mData, because a
                // plain List raises no change notifications. Here it shows the emptied list.
                lstproduct.ItemsSource = null;
                lstproduct.ItemsSource = mData;
                Searchtxt = txtsearch.Text;
                // A click while a request is still running returns above, so only one request is
                // in flight at a time.
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception)
            {

            }

        }
        #endregion
        #region Back Click
        /// <summary>
        /// Despite its region name, this clears the stored login key, name, mobile, login id and
        /// user id and saves them. It then opens the Login window, so later requests carry no token
        /// until the user signs in again.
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
        #endregion


        private void BackgroundWorkerForm()
        {
            try
            {
                backgroundWorker1 = new BackgroundWorker();
                backgroundWorker1.DoWork += BackgroundWorker1_DoWork;
                // The worker is created on the UI thread, so its completed handler runs there and
                // can touch controls directly.
                backgroundWorker1.RunWorkerCompleted += BackgroundWorker1_RunWorkerCompleted;
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs on a worker thread. Any failure here is passed on to the completed handler as
        /// e.Error.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string fromDate = "";
                string toDate = "";
                string SortBy = "";
                // Controls belong to the UI thread. So the progress bar is shown, and the dates
                // and sort choice are read, inside a blocking dispatcher call that finishes before
                // the request is built.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    if (download == true)
                    {
                        pgrinvoicedwn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        pgrinvoice.Visibility = Visibility.Visible;
                    }
                    fromDate = txtfromdate.Text;
                    toDate = txttodate.Text;
                    string strshortBY = chkshortby.Text;
                    // Maps the sort box text to a code; for example, "Sale Count ASC" gives 4. Any
                    // other text, including empty, leaves SortBy empty, and the empty value is
                    // still sent.
                    switch (strshortBY)
                    {
                        case "Sale Amount DESC":
                            SortBy = "1";
                            break;
                        case "Sale Amount ASC":
                            SortBy = "2";
                            break;
                        case "Sale Count DESC":
                            SortBy = "3";
                            break;
                        case "Sale Count ASC":
                            SortBy = "4";
                            break;
                    }
                }));



                // The request is a GET to the base URL plus the report name. Every value is passed
                // in the query string, including the login token.
                string BaseURL = CommonFunction.BASE_URL;
                string userId = Properties.Settings.Default.Userid;
                string tokenKey = Properties.Settings.Default.Loginkey;
                WebClient webClient = new WebClient();
                webClient.QueryString.Add("Userid", userId);
                webClient.QueryString.Add("Tokenkey", tokenKey);
                webClient.QueryString.Add("buyerTxt", Searchtxt.Trim());
                webClient.QueryString.Add("fromDate", fromDate);
                webClient.QueryString.Add("toDate", toDate);
                webClient.QueryString.Add("SortBy", SortBy);
                // Download mode only adds cmd=Download. Both modes use the same endpoint.
                if (download == true)
                {
                    webClient.QueryString.Add("cmd", "Download");
                }
                string BillBookingResult = "";
                // DownloadString blocks the worker thread until the reply arrives. The reply text
                // becomes the worker's result.
                BillBookingResult = webClient.DownloadString(BaseURL + "viaGetOutstandingPaymentReport");
                e.Result = BillBookingResult;
            }
            catch (Exception)
            {
                throw;

            }

        }


        #region From and to Click And Down
        private void textbox1_MouseLeftButtonDownfDt(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Reset so the next date change is acted on. The window is dimmed and made
                // unclickable until a date is picked or the pop-up is cancelled.
                checkSelect = false;
                DateClicktype= 0;
                this.IsHitTestVisible = false;
                this.Opacity = 0.5;
                popDate.IsOpen = true;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The download flag is set before starting, and the completion handler's finally block
        /// clears it, so a later search runs in list mode. A click while the worker is busy returns
        /// at once and leaves the flag unchanged.
        /// </summary>
        private void textbox1_MouseLeftButtonDownLadInvoice(object sender, MouseButtonEventArgs e)
        {
            if (backgroundWorker1.IsBusy)
            {
                return;
            }
            download = true;
            try
            {
                backgroundWorker1.RunWorkerAsync();
            }
            catch (System.Exception ex)
            {

            }
        }

        private void textbox1_MouseLeftButtonDowntDt(object sender, MouseButtonEventArgs e)
        {
            try
            {
                checkSelect = false;
                DateClicktype = 1;
                this.IsHitTestVisible = false;
                this.Opacity = 0.5;
                popDate.IsOpen = true;
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Both progress bars are hidden whichever mode ran, before any error is checked.
                pgrinvoice.Visibility = Visibility.Hidden;
                pgrinvoicedwn.Visibility = Visibility.Hidden;
                if (e.Error != null)
                {
                    // On error only the message is shown. The return still passes through the
                    // finally block.
                    MessageBox.Show(e.Error.Message);
                    return;
                }
                string BillBookingResult = e.Result.ToString();
                if (download == true)
                {
                    // In download mode the reply is shown as text in a message box. The list and
                    // totals are left as they were.
                    MessageBox.Show(BillBookingResult);
                }
                else
                {
                    // A reply of 10 characters or fewer is not parsed, so the list stays as it was
                    // cleared.
                    if (BillBookingResult.Length > 10)
                    {
                        ReportCls mFilter = JsonConvert.DeserializeObject<ReportCls>(BillBookingResult);
                        // A null bill list leaves the list and all totals untouched.
                        if (mFilter.objBillLst != null)
                        {
                            // count runs over all rows, giving each a serial from 1. i restarts
                            // for each buyer and is used to find that buyer's last row. totalamt,
                            // totalpaid and totalpending add up every row for the grand totals,
                            // while the totalbillamt group resets for each buyer.
                            int i = 0, count = 0;
                            var Date = DateTime.Now.Date;
                            decimal totalbillamt = 0, totalpaidamt = 0, totalpendingamt = 0;
                            // Each distinct BuyerCompanyShipmentTBSr forms one group. FindAll
                            // takes that group's rows from the whole list, so a buyer's rows stay
                            // together even if the reply mixes them.
                            var Buyercount = mFilter.objBillLst.Select(k => k.BuyerCompanyShipmentTBSr).Distinct();
                            decimal totalamt = 0, totalpaid = 0, totalpending = 0;
                            foreach (var item in Buyercount)
                            {
                                var Item = mFilter.objBillLst.FindAll(s => s.BuyerCompanyShipmentTBSr == item);
                                i = 0;
                                totalbillamt = 0;
                                totalpaidamt = 0;
                                totalpendingamt = 0;
                                double totalAging = 0;
                                foreach (var items in Item)
                                {
                                    // Counts whole days from the bill date to today, since both
                                    // dates are cut to midnight. A bill dated yesterday gives 1.
                                    double Days = (Date.Date - items.billDate.Date).TotalDays;
                                    totalAging = totalAging + Days;
                                    i = i + 1;
                                    count = count + 1;
                                    items.Serial = count;
                                    items.strBilldate = string.Format("{0:dd-MMM-yyyy HH:mm}", items.billDate);
                                    // An empty invoice number falls back to the row's sr value.
                                    if (string.IsNullOrEmpty(items.invoiceNumber))
                                    {
                                        items.invoiceNumber = items.sr.ToString();
                                    }

                                    // The bill amount depends on billType. Type 2 uses paidAmt,
                                    // type 4 uses tdsAmt, type 11 counts ttBilAmt as negative with
                                    // a leading minus, and all other types use ttBilAmt. G29
                                    // prints a decimal without trailing zeros, so 12.50 shows as
                                    // 12.5.
                                    if (items.billType == 2)
                                    {
                                        totalamt = totalamt + items.paidAmt;
                                        totalbillamt = totalbillamt + items.paidAmt;
                                        items.strbillamt = items.paidAmt.ToString("G29");
                                    }
                                    else if (items.billType == 4)
                                    {
                                        totalamt = totalamt + items.tdsAmt;
                                        totalbillamt = totalbillamt + items.tdsAmt;
                                        items.strbillamt = items.tdsAmt.ToString("G29");
                                    }
                                    else if (items.billType == 11)
                                    {
                                        totalamt = totalamt + (-items.ttBilAmt);
                                        totalbillamt = totalbillamt + (-items.ttBilAmt);
                                        items.strbillamt = "-" + items.ttBilAmt.ToString("G29");
                                    }
                                    else
                                    {
                                        totalamt = totalamt + items.ttBilAmt;
                                        totalbillamt = totalbillamt + items.ttBilAmt;
                                        items.strbillamt = items.ttBilAmt.ToString("G29");
                                    }

                                    // Type 11 rows also count paid and pending as negative. For
                                    // example, a buyer has a type 1 bill of 500 (paid 200, balance
                                    // 300) and a type 11 bill of 100 (paid 0, balance 100). That
                                    // buyer's totals come to 400 billed, 200 paid and 200 pending.
                                    if (items.billType == 11)
                                    {
                                        totalpaid = totalpaid + (-items.paidAmt);
                                        totalpaidamt = totalpaidamt + (-items.paidAmt);
                                        items.strPaidAmt = "-" + items.paidAmt.ToString("G29");
                                    }
                                    else
                                    {
                                        totalpaid = totalpaid + items.paidAmt;
                                        totalpaidamt = totalpaidamt + items.paidAmt;
                                        items.strPaidAmt = items.paidAmt.ToString("G29");
                                    }

                                    if (items.billType == 11)
                                    {
                                        totalpending = totalpending + (-items.balnceAmt);
                                        totalpendingamt = totalpendingamt + (-items.balnceAmt);
                                        items.strPendingamt = "-" + (items.balnceAmt).ToString("G29");
                                    }
                                    else
                                    {
                                        totalpending = totalpending + items.balnceAmt;
                                        totalpendingamt = totalpendingamt + items.balnceAmt;
                                        items.strPendingamt = items.balnceAmt.ToString("G29");
                                    }


                                    // Only the buyer's last row, where i reaches the group size,
                                    // is marked Visible and gets the group totals. Earlier rows
                                    // stay Collapsed and have no totals set.
                                    items.isVisibleTotal = "Collapsed";
                                    if (Item.Count == i)
                                    {
                                        items.isVisibleTotal = "Visible";
                                        items.strTotalbillamt = totalbillamt.ToString("G29");
                                        items.strTotalPaidAmt = totalpaidamt.ToString("G29");
                                        items.strTotalPendingamt = totalpendingamt.ToString("G29");
                                    }

                                    items.strDays = Days.ToString();
                                    mData.Add(items);

                                }
                            }

                            // Grand totals use two fixed decimal places, unlike the G29 text on
                            // each row.
                            txttotalbillamt.Text = totalamt.ToString("0.00");
                            txttotalpaidamt.Text = totalpaid.ToString("0.00");
                            txttotalbalamt.Text = totalpending.ToString("0.00");
                            // Resetting ItemsSource makes the ListView show the filled list.
                            lstproduct.ItemsSource = null;
                            lstproduct.ItemsSource = mData;
                            txttotalCount.Text = mData.Count.ToString();
                        }
                    }
                }

            }
            catch (Exception)
            {

            }
            finally
            {
                // Runs on every path out of the handler, including the early return after an
                // error.
                download = false;
            }
        }


        #region DataCalendar Seclected
        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
        }

        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // Removing the selected date below raises this event again. checkSelect is set first,
            // so that second call does nothing.
            if(checkSelect ==false)
            {
                checkSelect=true;
                // SelectedDate is nullable. Convert turns a null value into DateTime.MinValue.
                DateTime dt = Convert.ToDateTime(cldate.SelectedDate);
                if (DateClicktype == 0)
                {
                    txtfromdate.Text = string.Format("{0:dd-MMM-yyyy}", dt);
                }
                else if (DateClicktype == 1)
                {
                    txttodate.Text = string.Format("{0:dd-MMM-yyyy}", dt);
                }
                // Clearing the selection means picking the same date next time still counts as a
                // change.
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popDate.IsOpen = false;
            }
           
        }
        /// <summary>
        /// Restores the window without changing either date box.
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
        #endregion

        /// <summary>
        /// Each handler below shows its target window and then closes this one. The handlers that
        /// open StockTransferInwards each pass it a different code string.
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
