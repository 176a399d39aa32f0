/*
 * Shows a window listing outstanding bills that a remote service returns for the logged-in user,
 * with menu buttons that open other windows and close this one. A search, or the window opening,
 * starts one BackgroundWorker. Its DoWork reads the date range and sort choice from the UI through
 * the dispatcher and calls the service with the saved user id and token. RunWorkerCompleted then
 * groups the rows by buyer key, fills display strings and subtotals, and binds the list. The
 * shared download flag switches the same worker between loading rows and asking the service for a
 * download, whose reply is only shown in a message box.
 */
using WindowPosPL;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for outstandingreport.xaml
    /// </summary>
    public partial class OutstandingReport : Window
    {
        /// <summary>
        /// Work-area width minus a 40 pixel margin, used to size the header grid.
        /// </summary>
        private double width;
        /// <summary>
        /// Search text copied from the text box on the UI thread before the worker starts, so
        /// DoWork can read it without touching the control.
        /// </summary>
        private string Searchtxt = "";
        /// <summary>
        /// Rows bound to the list; cleared only by a new search and filled in RunWorkerCompleted.
        /// </summary>
        List<billingNTBPL> mData;
        DbConnection objSql;
        BackgroundWorker backgroundWorker1;
        /// <summary>
        /// True while the current worker run is a download request; RunWorkerCompleted resets it in
        /// its finally block whatever the outcome.
        /// </summary>
        Boolean download = false;
        /// <summary>
        /// Chooses which box a calendar pick fills: 0 for the from date, 1 for the to date.
        /// </summary>
        int DateClicktype = 0;
        /// <summary>
        /// Lets MonthlyCalendar_SelectedDatesChanged handle only one change per popup opening; set
        /// back to false each time the popup opens.
        /// </summary>
        bool checkSelect = false;

        public OutstandingReport()
        {
            InitializeComponent();
            objSql = new DbConnection(0);
            txtName.Text = VellaZa.Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + VellaZa.Properties.Settings.Default.Userid;
            width = SystemParameters.WorkArea.Width;
            double height = SystemParameters.WorkArea.Height;
            // Leaves 210 pixels of the work-area height for the header, totals and menu around the
            // list.
            lstproduct.Height = height - 210;
            width = width - 40;
            grdorderheader.Width = width;
            mData = new List<billingNTBPL>();
            // Starts the first load at once. DoWork reads the date boxes through
            // Dispatcher.Invoke, which can only run on the UI thread once this constructor
            // returns, so it sees the dates set on the next two lines.
            BackgroundWorkerForm();
            // The "01" is not a date specifier and is copied as-is, so the from date is the first
            // day of the current month, while the to date below is today.
            txtfromdate.Text = string.Format("{0:01-MMM-yyyy}", System.DateTime.Now);
            txttodate.Text = string.Format("{0:dd-MMM-yyyy}", DateTime.Now);

        }

        private void Button_ClickSearch(object sender, RoutedEventArgs e)
        {
            try
            {
                // BackgroundWorker throws if started while running, so a click during a load is
                // ignored.
                if (backgroundWorker1.IsBusy)
                    return;
                download = false;
                // Clearing the list and rebinding empties the view before the new results arrive;
                // List<T> raises no change events, so the ItemsSource is set to null first to
                // force the control to refresh.
                mData.Clear();
                lstproduct.ItemsSource = null;
                lstproduct.ItemsSource = mData;
                Searchtxt = txtsearch.Text;
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception EX)
            {

            }
        }

        /// <summary>
        /// Logs out by blanking the saved login settings and persisting them, then opens the login
        /// window and closes this one.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            VellaZa.Properties.Settings.Default.Loginkey = "";
            VellaZa.Properties.Settings.Default.Name = "";
            VellaZa.Properties.Settings.Default.Mobile = "";
            VellaZa.Properties.Settings.Default.LoginID = "";
            VellaZa.Properties.Settings.Default.Userid = "";
            VellaZa.Properties.Settings.Default.Save();
            Login dboard = new Login();
            dboard.Show();
            this.Close();
        }

        /// <summary>
        /// Builds the worker, wires its two handlers and starts the first load; callers later reuse
        /// this same worker through RunWorkerAsync.
        /// </summary>
        private void BackgroundWorkerForm()
        {
            try
            {
                backgroundWorker1 = new BackgroundWorker();
                backgroundWorker1.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWork);
                backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker1_RunWorkerCompleted);
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception EX)
            {
            }
        }

        /// <summary>
        /// Runs on a worker thread: it gathers the inputs, calls the report service and hands the
        /// raw response text to RunWorkerCompleted via e.Result.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string fromDate = "";
                string toDate = "";
                string SortBy = "";
                // Invoke blocks until the UI thread has shown the matching progress bar and copied
                // the inputs, so the locals below are filled before the request is built.
                this.Dispatcher.Invoke(delegate
                {
                    if(download == true)
                    {
                        pgrinvoicedwn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        pgrinvoice.Visibility = Visibility.Visible;
                    }
                  
                    fromDate = txtfromdate.Text;
                    toDate = txttodate.Text;
                    string shortBy = chkshortby.Text;
                    // Maps the sort choice to the code the service expects, e.g. "Sale Count DESC"
                    // gives "3"; any other text leaves SortBy empty.
                    if (shortBy == "Sale Amount DESC")
                    {
                        SortBy = "1";
                    }
                    else if (shortBy == "Sale Amount ASC")
                    {
                        SortBy = "2";
                    }
                    else if (shortBy == "Sale Count DESC")
                    {
                        SortBy = "3";
                    }
                    else if (shortBy == "Sale Count ASC")
                    {
                        SortBy = "4";
                    }
                });


                string UserId = VellaZa.Properties.Settings.Default.Userid;
                string Tokenkey = VellaZa.Properties.Settings.Default.Loginkey;
                WebClient webClient = new WebClient();
                webClient.QueryString.Add("Userid", UserId);
                webClient.QueryString.Add("Tokenkey", Tokenkey);
                webClient.QueryString.Add("buyerTxt", Searchtxt.Trim());
                webClient.QueryString.Add("fromDate", fromDate);
                webClient.QueryString.Add("toDate", toDate);
                webClient.QueryString.Add("SortBy", SortBy);

                // The same request with cmd set to Download asks the service for a download
                // instead of rows; its reply is shown as a message.
                if (download == true)
                {
                    webClient.QueryString.Add("cmd", "Download");
                }
                string result = "";

                result = webClient.DownloadString(CommonFunction.BASE_URL + "viaGetOutstandingReport");

                e.Result = result;
            }
            catch (Exception ex)
            {
                // Rethrowing makes BackgroundWorker put the exception in e.Error for
                // RunWorkerCompleted instead of returning a result.
                throw;
            }
        }

        /// <summary>
        /// Opens the date popup to set the from date; the window is dimmed and stops hit testing
        /// until a date is picked or the popup is cancelled.
        /// </summary>
        private void textbox1_MouseLeftButtonDownfDt(object sender, MouseButtonEventArgs e)
        {
            try
            {
                checkSelect = false;
                DateClicktype = 0;
                this.IsHitTestVisible = false;
                Opacity = 0.5;
                popDate.IsOpen = true;
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Starts a download run on the shared worker; ignored while a load or another download is
        /// still running.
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
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Same as the from-date handler but with DateClicktype 1, so the picked date goes to the
        /// to-date box.
        /// </summary>
        private void textbox1_MouseLeftButtonDowntDt(object sender, MouseButtonEventArgs e)
        {
            try
            {
                checkSelect = false;
                DateClicktype = 1;
                this.IsHitTestVisible = false;
                Opacity = 0.5;
                popDate.IsOpen = true;
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Runs on the UI thread after DoWork. Reading e.Result when DoWork threw raises an
        /// exception, which lands in the catch below and shows e.Error's message.
        /// </summary>
        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                string result = e.Result.ToString();
                pgrinvoice.Visibility = Visibility.Hidden;
                pgrinvoicedwn.Visibility = Visibility.Hidden;
                if (download == true)
                {
                    MessageBox.Show(result);
                }
                else
                {
                    // A reply of 10 characters or fewer is treated as holding no rows and leaves
                    // the list as it is.
                    if (result.Length > 10)
                    {
                        ReportCls reportCls = JsonConvert.DeserializeObject<ReportCls>(result);
                        if (reportCls.objBillLst != null)
                        {
                            {
                                int Serial = 0;
                                int i = 0;
                                DateTime dt1 = System.DateTime.Now.Date;
                                // Distinct keeps the buyer keys in first-seen order, and FindAll
                                // keeps each buyer's rows in the reply's order, so rows are shown
                                // grouped by buyer.
                                IEnumerable<int> BuyerKeys = reportCls.objBillLst.Select(k => k.keyCmpShipmentSr).Distinct();

                                decimal totalPaidAmt = 0;
                                decimal totaltBillAmt = 0;
                                decimal totalPendingAmt = 0;
                                foreach (int buyerKey in BuyerKeys)
                                {
                                    // All rows for one buyer; i counts through them so the last
                                    // one can carry the buyer's subtotals.
                                    List<billingNTBPL> objper = reportCls.objBillLst.FindAll(s => s.keyCmpShipmentSr == buyerKey);

                                    i = 0;
                                    double Days = 0;
                                    decimal SubTotalBill = 0;
                                    decimal SubTotalPaid = 0;
                                    decimal SubTotalPendingAmt = 0;
                                    foreach (var item in objper)
                                    {
                                        double Diffdays = (dt1.Date - item.billDate.Date).TotalDays;
                                        Days = Days + Diffdays;
                                        i++;
                                        // Serial keeps running across buyers, so numbering is
                                        // continuous over the whole list rather than restarting
                                        // per buyer.
                                        Serial++;
                                        item.Serial = Serial;
                                        item.strBilldate = string.Format("{0:dd-MMM-yyyy HH:mm}", item.billDate);
                                        // Rows with no invoice number show their sr value instead.
                                        if(string.IsNullOrEmpty(item.invoiceNumber))
                                        {
                                            item.invoiceNumber = item.sr.ToString();
                                        }
                                        // The bill amount column depends on billType: type 2 uses
                                        // paidAmt, type 4 uses tdsAmt, type 11 uses ttBilAmt
                                        // negated and any other type uses ttBilAmt. For a buyer
                                        // with a type 1 row of ttBilAmt 100 and a type 11 row of
                                        // ttBilAmt 30, the bill subtotal is 70.
                                        if(item.billType == 2)
                                        {
                                            totaltBillAmt = totaltBillAmt + item.paidAmt;
                                            SubTotalBill = SubTotalBill + item.paidAmt;
                                            // "G29" prints the decimal without trailing zeros, so
                                            // 100.50 shows as "100.5".
                                            item.strbillamt  = item.paidAmt.ToString("G29");
                                        }
                                        else if (item.billType == 4)
                                        {
                                            totaltBillAmt = totaltBillAmt + item.tdsAmt;
                                            SubTotalBill = SubTotalBill + item.tdsAmt;
                                            item.strbillamt = item.tdsAmt.ToString("G29");
                                        }
                                        else if (item.billType == 11)
                                        {
                                            totaltBillAmt = totaltBillAmt + (-(item.ttBilAmt));
                                            SubTotalBill = SubTotalBill + (-(item.ttBilAmt));
                                            item.strbillamt = "-" + item.ttBilAmt.ToString("G29");
                                        }
                                        else
                                        {
                                            totaltBillAmt = totaltBillAmt + item.ttBilAmt;
                                            SubTotalBill = SubTotalBill + item.ttBilAmt;
                                            item.strbillamt = item.ttBilAmt.ToString("G29");
                                        }
                                        // Type 11 rows also count their paid and pending amounts
                                        // as negative, with a leading "-" added to the display
                                        // text.
                                        if (item.billType == 11)
                                        {
                                            totalPaidAmt = totalPaidAmt + (-item.paidAmt);
                                            SubTotalPaid = SubTotalPaid + (-item.paidAmt);
                                            item.strPaidAmt = "-" + item.paidAmt.ToString("G29");

                                        }
                                        else
                                        {
                                            totalPaidAmt = totalPaidAmt + item.paidAmt;
                                            SubTotalPaid = SubTotalPaid + item.paidAmt;
                                            item.strPaidAmt = item.paidAmt.ToString("G29");
                                        }
                                      
                                        
                                        if (item.billType == 11)
                                        {
                                            totalPendingAmt = totalPendingAmt + (-item.balnceAmt);
                                            SubTotalPendingAmt = SubTotalPendingAmt + (-item.balnceAmt);
                                            item.strPendingamt = "-" + item.balnceAmt.ToString("G29");
                                        }
                                        else
                                        {
                                            totalPendingAmt = totalPendingAmt + item.balnceAmt;
                                            SubTotalPendingAmt = SubTotalPendingAmt + item.balnceAmt;
                                            item.strPendingamt = item.balnceAmt.ToString("G29");
                                        }
                                        item.isVisibleTotal = "Collapsed";
                                        // Only the buyer's last row shows the subtotal line; for a
                                        // buyer with three rows, rows one and two stay Collapsed
                                        // and row three is Visible with the sums of all three.
                                        if (objper.Count == i)
                                        {
                                            item.isVisibleTotal = "Visible";
                                            item.strTotalbillamt = SubTotalBill.ToString("G29");
                                            item.strTotalPaidAmt = SubTotalPaid.ToString("G29");
                                            item.strTotalPendingamt = SubTotalPendingAmt.ToString("G29");
                                        }
                                        // Age of the bill in whole days from today's date, since
                                        // both sides use only the date part.
                                        item.strDays = Diffdays.ToString();

                                        mData.Add(item);
                                    }

                                }

                                // Grand totals over all buyers, shown with two decimals unlike the
                                // per-row "G29" text.
                                txttotalbillamt.Text = totaltBillAmt.ToString("0.00");
                                txttotalpaidamt.Text = totalPaidAmt.ToString("0.00");
                                txttotalbalamt.Text = totalPendingAmt.ToString("0.00");
                                lstproduct.ItemsSource = null;
                                lstproduct.ItemsSource = mData;
                                txttotalCount.Text = mData.Count.ToString();
                            }
                        }
                        
                    }
                }
            }
            catch (Exception EX)
            {
                pgrinvoice.Visibility = Visibility.Hidden;
                pgrinvoicedwn.Visibility = Visibility.Hidden;
                // When DoWork failed, its own exception message is shown rather than the one from
                // reading e.Result.
                MessageBox.Show(e.Error != null ? e.Error.Message : EX.Message);
            }
            finally
            {
                // Resets the mode so the next run is a normal load unless a download click sets it
                // again.
                download = false;
            }


        }

        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem myListViewItem = sender as ListViewItem;
        }

        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // Removing the selected date below raises this event again; checkSelect makes that
            // second call return without doing anything.
            if (checkSelect == false)
            {
                checkSelect = true;
                // The picked date is written to the box chosen by DateClicktype in dd-MMM-yyyy
                // form.
                DateTime selDate = Convert.ToDateTime(cldate.SelectedDate);
                if (DateClicktype == 0)
                {
                    txtfromdate.Text = string.Format("{0:dd-MMM-yyyy}", selDate);
                }
                else if (DateClicktype == 1)
                {
                    txttodate.Text = string.Format("{0:dd-MMM-yyyy}", selDate);
                }
                // Clearing the selection lets the same date be picked again next time the popup
                // opens.
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);
                this.IsHitTestVisible = true;
                Opacity = 1;
                popDate.IsOpen = false;
            }
        }

        /// <summary>
        /// Closes the date popup without changing either date and restores the window's opacity and
        /// input.
        /// </summary>
        private void Button_Click_CancelDate(object sender, RoutedEventArgs e)
        {
            try
            {
                this.IsHitTestVisible = true;
                Opacity = 1;
                popDate.IsOpen = false;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Opens the performance report and closes this window.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                PerformanceReport dboard = new PerformanceReport();
                dboard.Show();
                this.Close();
            }
            catch (Exception ex)
            {

            }

        }

        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger addposession = new Ledger();
            addposession.Show();
            this.Close();
        }

        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings addposession = new Settings();
            addposession.Show();
            this.Close();
        }

        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger addposession = new CashLedger();
                addposession.Show();
                this.Close();
            }
            catch (Exception EX)
            {

            }
        }


        /// <summary>
        /// Opens StockTransferInwards with code "10"; the proforma, order history and purchase
        /// buttons below open the same window with codes "31", "8" and "12".
        /// </summary>
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            StockTransferInwards addposession = new StockTransferInwards("10");
            addposession.Show();
            this.Close();
        }

        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards addposession = new StockTransferInwards("31");
            addposession.Show();
            this.Close();
        }

        /// <summary>
        /// Returns to the main window, passing null and 0 to its constructor, and closes this one.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow addposession = new MainWindow(null, 0);
            addposession.Show();
            this.Close();
        }

        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards addposession = new StockTransferInwards("8");
            addposession.Show();
            this.Close();
        }


        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock addposession = new MyStock();
                addposession.Show();
                this.Close();
            }
            catch (Exception EX)
            {

            }
        }

        private void Button_Click_OpenMyPurchase(object sender, RoutedEventArgs e)
        {
            try
            {
                StockTransferInwards addposession = new StockTransferInwards("12");
                addposession.Show();
                this.Close();
            }
            catch (Exception EX)
            {

            }
        }
    }

}
