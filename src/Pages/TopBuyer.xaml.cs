/*
 * Shows a sortable, searchable list of buyers for a date range, fetched from the "viaGetTopBuyer"
 * web endpoint, and offers a download of the same query. The constructor lays out the window, sets
 * default dates and starts a BackgroundWorker that runs the first query at once. The search button
 * and the download click rerun that worker, with the shared download flag choosing between
 * refreshing the list and showing the server's reply as a message. DoWork reads the inputs on the
 * UI thread, then makes the request. RunWorkerCompleted fills the list and resets the flag. Date
 * boxes open a popup calendar, and the navigation buttons open another window and close this one.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowPosPL;


namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for TopBuyer.xaml
    /// </summary>
    public partial class TopBuyer : Window
    {
        /// <summary>
        /// Work-area width minus 40, applied to the header grid; for example, a 1920 work area
        /// gives 1880.
        /// </summary>
        double width;
        /// <summary>
        /// Captured on the UI thread before each search run; the first run at startup sends an
        /// empty search text.
        /// </summary>
        string Searchtxt = "";
        /// <summary>
        /// Rows bound to lstproduct; replaced by the deserialized list after each successful query.
        /// </summary>
        List<sellingProductLst> mData;
        DbConnection objSql;
        BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Read by both DoWork and RunWorkerCompleted, so it must not change while a run is in
        /// progress; the completion handler always resets it to false.
        /// </summary>
        bool download = false;
        /// <summary>
        /// 0 sends the picked calendar date to the from-date box, 1 sends it to the to-date box.
        /// </summary>
        int DateClicktype = 0;
        /// <summary>
        /// Set to false when the popup opens; set to true on the first selection so the event
        /// raised again by clearing the selection is ignored.
        /// </summary>
        Boolean checkSelect = false;
        public TopBuyer()
        {
            InitializeComponent();
            objSql = new DbConnection(0);

            txtName.Text = Properties.Settings.Default.Name;

            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;

            width = System.Windows.SystemParameters.WorkArea.Width;

            double height = System.Windows.SystemParameters.WorkArea.Height;

            // Leaves 210 units for the surrounding layout; for example, a 1040 high work area
            // gives an 830 high list.
            lstproduct.Height = height - (210);

            width = width - 40;
            grdorderheader.Width = width;

            mData = new List<sellingProductLst>();

            // DoWork reads the date boxes through Dispatcher.Invoke, which can only run after the
            // UI thread leaves this constructor, so the first query sees the dates set below.
            BackgroundWorkerForm();

            // The "01" characters are not a date specifier and are copied literally, so the from
            // date defaults to the first day of the current month.
            txtfromdate.Text = string.Format("{0:01-MMM-yyyy}", DateTime.Now);
            txttodate.Text = string.Format("{0:dd-MMM-yyyy}", DateTime.Now);
        }

        private void Button_ClickSearch(object sender, RoutedEventArgs e)
        {
            try
            {
                // RunWorkerAsync throws when the worker is busy, so clicks during a run are
                // ignored.
                if (backgroundWorker1.IsBusy)
                    return;
                // Clearing the flag makes this run a list query rather than a download.
                download = false;

                mData.Clear();

                // Resetting to null before assigning the same List instance forces the ListView to
                // re-read it, because List<T> raises no change notifications.
                lstproduct.ItemsSource = null;

                lstproduct.ItemsSource = mData;

                Searchtxt = txtsearch.Text;

                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            {

            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Logging out clears all stored credentials and persists the empty values before the
            // login window opens.
            Properties.Settings.Default.Loginkey = "";
            Properties.Settings.Default.Name = "";
            Properties.Settings.Default.Mobile = "";
            Properties.Settings.Default.LoginID = "";
            Properties.Settings.Default.Userid = "";
            Properties.Settings.Default.Save();

            Login tm = new Login();
            tm.Show();
            this.Close();
        }
        private void BackgroundWorkerForm()
        {
            try
            {
                backgroundWorker1 = new BackgroundWorker();
                backgroundWorker1.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWork);
                backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker1_RunWorkerCompleted);
                // Starts the initial query as soon as the handlers are attached.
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
                // Controls may only be touched on the UI thread; Invoke blocks until the lambda
                // finishes, so the locals below are filled before the request is built.
                this.Dispatcher.Invoke(() =>
                {
                    if (download)
                    {
                        pgrinvoicedwn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        pgrinvoice.Visibility = Visibility.Visible;
                    }

                    fromDate = txtfromdate.Text;
                    toDate = txttodate.Text;
                    string type = chkshortby.Text;
                    // Maps the sort text to a code from 1 to 4; any other text leaves SortBy
                    // empty, and the server receives an empty value.
                    if (type == "Sale Amount DESC")
                    {
                        SortBy = "1";
                    }
                    else if (type == "Sale Amount ASC")
                    {
                        SortBy = "2";
                    }
                    else if (type == "Sale Count DESC")
                    {
                        SortBy = "3";
                    }
                    else if (type == "Sale Count ASC")
                    {
                        SortBy = "4";
                    }
                });

                // Settings saved at login identify the user and token for every request.
                string Userid = Properties.Settings.Default.Userid;
                string Tokenkey = Properties.Settings.Default.Loginkey;
                System.Net.WebClient wc3 = new System.Net.WebClient();
                wc3.QueryString.Add("Userid", Userid);
                wc3.QueryString.Add("Tokenkey", Tokenkey);
                wc3.QueryString.Add("buyerTxt", Searchtxt.Trim());
                wc3.QueryString.Add("fromDate", fromDate);
                wc3.QueryString.Add("toDate", toDate);
                wc3.QueryString.Add("SortBy", SortBy);

                // The same query with cmd=Download asks the server for a download instead of list
                // data.
                if (download)
                {
                    wc3.QueryString.Add("cmd", "Download");
                }
                string dwnResult = "";
                // Blocks only the worker thread; any network or HTTP exception propagates out and
                // reaches RunWorkerCompleted as e.Error.
                dwnResult = wc3.DownloadString(CommonFunction.BASE_URL + "viaGetTopBuyer");

                e.Result = dwnResult;
            }
            catch (Exception ex)
            {
                // Rethrowing keeps the exception, so the completion handler can show its message.
                throw;
            }
        }

        private void textbox1_MouseLeftButtonDownfDt(object sender, MouseButtonEventArgs e)
        {
            try
            {
                checkSelect = false;
                DateClicktype = 0;
                // Dims the window and blocks its input while the calendar popup is open; a date
                // pick or Cancel restores both.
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
            // The flag must be set before the worker starts, because DoWork reads it to pick the
            // progress bar and add the download command. A click during a run is ignored.
            if (backgroundWorker1.IsBusy)
                return;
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
                // Same as the from-date handler, except the picked date goes to the to-date box.
                DateClicktype = 1;
                this.IsHitTestVisible = false;
                this.Opacity = 0.5;
                popDate.IsOpen = true;
            }
            catch (Exception ex)
            {

            }
        }
        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Both bars are hidden, because either may have been shown depending on the
                // download flag.
                pgrinvoice.Visibility = Visibility.Collapsed;
                pgrinvoicedwn.Visibility = Visibility.Collapsed;

                if (e.Error != null)
                {
                    // The finally block still resets the download flag after this early return.
                    MessageBox.Show(e.Error.Message);
                    return;
                }

                String dt = e.Result.ToString();


                if (download)
                {
                    // In download mode the raw server reply is shown as-is, and the list is left
                    // unchanged.
                    MessageBox.Show(dt);
                }
                else if (dt.Length > 10)
                {
                    ReportCls objinvoice = JsonConvert.DeserializeObject<ReportCls>(dt);

                    if (objinvoice.objtopsellingproduct != null)
                    {
                        // Later searches clear this deserialized list instance, not the one
                        // created in the constructor.
                        mData = objinvoice.objtopsellingproduct;

                        int srcount = 0;
                        // Numbers rows from 1 in server order; for example, three rows get Serial
                        // 1, 2 and 3, plus string copies of quantity and amount for display.
                        foreach (var item in mData)
                        {
                            srcount++;
                            item.Serial = srcount;
                            item.strttQty = item.ttQty.ToString();
                            item.strttAmt = item.ttAmt.ToString();
                        }
                        // Totals come from the server response, not from summing the rows.
                        txtbillqty.Text = objinvoice.totalQuantity.ToString();
                        txtbillAmt.Text = objinvoice.totalAmount.ToString();
                        lstproduct.ItemsSource = null;
                        lstproduct.ItemsSource = mData;
                        // Shows the number of rows returned.
                        txttotalCount.Text = mData.Count.ToString();
                    }
                }

            }
            catch (Exception ex)
            {

            }
            finally
            {
                // Runs on success, error and parse failure alike, so the next run starts as a list
                // query unless the download click sets the flag again.
                download = false;
            }
        }
        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
        }

        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!checkSelect)
            {
                // Set before the selection is removed below, because that removal raises this
                // event again.
                checkSelect = true;
                DateTime strdate = Convert.ToDateTime(cldate.SelectedDate);
                if(DateClicktype==0)
                {
                    txtfromdate.Text = string.Format("{0:dd-MMM-yyyy}", strdate);
                }
                else if (DateClicktype == 1)
                {
                    txttodate.Text = string.Format("{0:dd-MMM-yyyy}", strdate);
                }
                // Clearing the selection lets the next popup raise this event even when the same
                // date is picked again.
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popDate.IsOpen = false;
            }
        }
        private void Button_Click_CancelDate(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes the popup without changing either date box.
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popDate.IsOpen = false;
            }
            catch (Exception ex)
            {

            }
        }
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each navigation handler opens another window and then closes this one, so only
                // one page window stays open.
                PerformanceReport report = new PerformanceReport();
                report.Show();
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

            Settings tr = new Settings();
            tr.Show();
            this.Close();
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {

                CashLedger tr = new CashLedger();
                tr.Show();
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {

            // The same window type is opened with different string arguments by several handlers
            // below.
            StockTransferInwards orderhistory = new StockTransferInwards("10");
            orderhistory.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {

            StockTransferInwards orderhistory = new StockTransferInwards("31");
            orderhistory.Show();
            this.Close();
        }
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the main window.
            MainWindow hm = new MainWindow(null, 0);
            hm.Show();
            this.Close();
        }
        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards orderhistory = new StockTransferInwards("8");
            orderhistory.Show();
            this.Close();
        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock tr = new MyStock();
                tr.Show();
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
                StockTransferInwards p = new StockTransferInwards("12");
                p.Show();
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }
    }

   
}
