/*
 * Shows a top-selling products report for a date range, loaded from a web service on a background
 * worker. The constructor fills in the user details and default dates, sizes the list to the
 * screen and starts the first load at once. The Search click and the download click start later
 * runs, but only when no run is busy. DoWork reads the filters from the controls through the
 * dispatcher and sends them, with the stored user id and login key, as query parameters.
 * RunWorkerCompleted then either shows the reply in a message box (download mode) or parses it as
 * JSON into the list and totals. The shared download flag picks the mode and is cleared after
 * every finished run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowPosPL;
using Newtonsoft.Json;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for TopSaleReturnProduct.xaml
    /// </summary>
    public partial class TopSaleReturnProduct : Window
    {
        Double width;
        /// <summary>
        /// Copied from the search box on the UI thread before each run, so DoWork can read it
        /// without touching the control. It starts empty, so the first load sends no search text.
        /// </summary>
        string Searchtxt = "";
        /// <summary>
        /// Rows bound to lstproduct. Each parsed reply replaces the whole list rather than adding
        /// to it.
        /// </summary>
        List<sellingProductLst> mData;
        DbConnection objSql;

        BackgroundWorker backgroundWorker1;
        /// <summary>
        /// When true, the next run adds cmd=Download to the request and shows the reply as a
        /// message instead of filling the list. It is reset in the finally block of
        /// RunWorkerCompleted.
        /// </summary>
        Boolean download = false;
        /// <summary>
        /// Records which date box opened the calendar: 0 for the from-date box, 1 for the to-date
        /// box.
        /// </summary>
        int DateClicktype;
        /// <summary>
        /// Makes the calendar handler act once per popup opening. Removing the selected date raises
        /// SelectedDatesChanged again, and this flag stops that second call.
        /// </summary>
        bool checkSelect = false;
        public TopSaleReturnProduct()
        {
            InitializeComponent();
            objSql = new DbConnection(0);
            txtName.Text = VellaZa.Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + VellaZa.Properties.Settings.Default.Userid;
            width = SystemParameters.WorkArea.Width;
            Double height = SystemParameters.WorkArea.Height;
            // The list fills the work area height less 210 units, for example 1040 - 210 = 830.
            lstproduct.Height = height - 210;
            // The header grid gets the work area width less 40, for example 1920 - 40 = 1880.
            width = width - 40;
            grdorderheader.Width = width;
            mData = new List<sellingProductLst>();

            BackgroundWorkerForm();

            // In the from-date pattern, "01" is not a date specifier and is copied literally, so
            // it gives the first day of the current month. The to-date is today, in the same
            // dd-MMM-yyyy form that the calendar writes.
            txtfromdate.Text = string.Format("{0:01-MMM-yyyy}", DateTime.Now); txttodate.Text = string.Format("{0:dd-MMM-yyyy}", DateTime.Now);

        }
        private void Button_ClickSearch(object sender, RoutedEventArgs e)
        {
            try
            {
                if (backgroundWorker1.IsBusy)
                    return;
                download = false;
                // The list is cleared and rebound at once, so old rows vanish while the new run
                // loads. A List<T> sends no change notices, so ItemsSource is set to null first to
                // force the ListView to refresh.
                mData.Clear();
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
            // Blanks the stored login details and saves them, so later requests send empty Userid
            // and Tokenkey values until the user logs in again.
            VellaZa.Properties.Settings.Default.Loginkey = "";
            VellaZa.Properties.Settings.Default.Name = "";
            VellaZa.Properties.Settings.Default.Mobile = "";
            VellaZa.Properties.Settings.Default.LoginID = "";
            VellaZa.Properties.Settings.Default.Userid = "";
            VellaZa.Properties.Settings.Default.Save();
            Login Obj = new Login();
            Obj.Show();
            this.Close();
        }
        private void BackgroundWorkerForm()
        {
            try
            {
                backgroundWorker1 = new BackgroundWorker();
                backgroundWorker1.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWork);
                backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker1_RunWorkerCompleted);
                // The first load starts as soon as the window is built, before any Search click.
                // Calling RunWorkerAsync while a run is still busy throws
                // InvalidOperationException. The callers check IsBusy first, so clicks made during
                // a load are ignored.
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            {

            }
        }
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // These locals are filled inside the dispatcher call because DoWork runs off the UI
            // thread and WPF controls may only be read on their own thread.
            string strUserid, strLoginkey, fromDate, toDate, SortBy;

            try
            {

                fromDate = ""; toDate = ""; SortBy = "";
                // Invoke blocks until the lambda has run, so the dates and sort code are set
                // before the request is built. It also shows the spinner that matches the current
                // mode.
                this.Dispatcher.Invoke(() =>
                {
                    if (download == true)
                        pgrinvoicedwn.Visibility = Visibility.Visible;
                    else pgrinvoice.Visibility = Visibility.Visible;
                    fromDate = txtfromdate.Text;
                    toDate = txttodate.Text;


                    // Maps the sort box text to a code from 1 to 4. Any other text, including an
                    // empty box, leaves SortBy empty.
                    var IndexInt = chkshortby.Text;
                    if (IndexInt == "Sale Amount DESC")
                        SortBy = "1";
                    else if (IndexInt == "Sale Amount ASC")
                        SortBy = "2";
                    else if (IndexInt == "Sale Count DESC")
                        SortBy = "3";
                    else if (IndexInt == "Sale Count ASC")
                        SortBy = "4";
                });

                strUserid = VellaZa.Properties.Settings.Default.Userid;
                strLoginkey = VellaZa.Properties.Settings.Default.Loginkey;

                // Each value goes to the query string of a GET request, and the reply body becomes
                // e.Result. If the request throws, the catch leaves e.Result null, which
                // RunWorkerCompleted treats as a failure.
                using (var client = new WebClient())
                {
                    client.QueryString.Add("Userid", strUserid);
                    client.QueryString.Add("Tokenkey", strLoginkey);
                    client.QueryString.Add("buyerTxt", Searchtxt.Trim());
                    client.QueryString.Add("fromDate", fromDate);
                    client.QueryString.Add("toDate", toDate);
                    client.QueryString.Add("SortBy", SortBy);                    

                    if (download == true)
                        client.QueryString.Add("cmd", "Download");

                    string strresult = "";

                    strresult = client.DownloadString(CommonFunction.BASE_URL + "viaGetTopSaleReturnProduct");
                    e.Result = strresult;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Opens the calendar popup for the from-date and dims the window. The window also stops
        /// taking input until a date is picked or the popup is cancelled.
        /// </summary>
        private void textbox1_MouseLeftButtonDownfDt(object sender, MouseButtonEventArgs e)
        {
            try
            {
                checkSelect = false;
                DateClicktype = 0;
                // Hit testing stays off until MonthlyCalendar_SelectedDatesChanged or
                // Button_Click_CancelDate turns it back on.
                this.IsHitTestVisible = false;
                this.Opacity = 0.5;
                popDate.IsOpen = true;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Starts a download run with the dates and sort order currently on screen. Unlike Search,
        /// it leaves the list and the stored search text unchanged.
        /// </summary>
        private void textbox1_MouseLeftButtonDownLadInvoice(object sender, MouseButtonEventArgs e)
        {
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
                // A null result means the request failed, so an error is shown and nothing else
                // on screen is updated.
                pgrinvoice.Visibility = Visibility.Collapsed;
                pgrinvoicedwn.Visibility = Visibility.Collapsed;
                if (e.Result == null)
                {
                    System.Windows.MessageBox.Show("Unable to load data. Please try again.");
                    return;
                }
                var result = e.Result.ToString();


                // In download mode the raw reply text is shown as is and the list is left
                // untouched.
                if (download == true)
                    System.Windows.MessageBox.Show(result);
                else if (result.Length > 10)
                {
                    ReportCls GetResult = JsonConvert.DeserializeObject<ReportCls>(result);
                    if (GetResult.objtopsellingproduct != null)
                    {
                        mData = GetResult.objtopsellingproduct;
                        // Gives the rows 1-based serial numbers in reply order, so three rows get
                        // 1, 2 and 3. It also stores string copies of each row's quantity and
                        // amount.
                        int i = 0;
                        foreach (var j in mData)
                        { i++; j.Serial = i;
                            j.strttQty = j.ttQty.ToString(); j.strttAmt = j.ttAmt.ToString();
                        }
                        txtbillqty.Text = GetResult.totalQuantity.ToString();
                        txtbillAmt.Text = GetResult.totalAmount.ToString();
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
                // Running this in finally clears download mode even when parsing throws, so the
                // next run does a normal load unless the download click sets it again.
                download = false;
            }
        }
        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var items = sender as ListViewItem;
        }

        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reached again when the selected date is removed below. checkSelect is already true
            // then, so that second call does nothing.
            if (checkSelect == false)
            {
                checkSelect = true;
                DateTime date_data = Convert.ToDateTime(cldate.SelectedDate);
                if (DateClicktype == 0)
                {
                    txtfromdate.Text = string.Format("{0:dd-MMM-yyyy}", date_data);
                }
                else if (DateClicktype == 1)
                {
                    txttodate.Text = string.Format("{0:dd-MMM-yyyy}", date_data);
                }
                // Clearing the selection lets the same date be picked again the next time the
                // popup opens, since picking it again raises SelectedDatesChanged.
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popDate.IsOpen = false;
            }
        }
        /// <summary>
        /// Closes the popup and restores the window without changing either date box. checkSelect
        /// is not reset here; each date box click resets it before it opens the popup.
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
            { }
        }
        /// <summary>
        /// This and the navigation handlers below open another window first and then close this
        /// one, so the app always has a window open.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                PerformanceReport order = new PerformanceReport();
                order.Show();
                Close();
            }
            catch (Exception ex)
            { }
        }
        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger order = new Ledger();
            order.Show();
            Close();
        }

        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings order = new Settings();
            order.Show();
            Close();
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger order = new CashLedger();
                order.Show();
                Close();
            }
            catch (Exception ex)
            { }
        }

        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            // The string passed to StockTransferInwards picks which bill type is shown. Each menu entry
            // passes its own code.
            StockTransferInwards order = new StockTransferInwards("10");
            order.Show();
            Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            // Opens the same window as the order menu, but with bill type "31".
            StockTransferInwards order = new StockTransferInwards("31");
            order.Show();
            Close();
        }
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // Goes back to the main window, passing null and 0 to its constructor.
            MainWindow main = new MainWindow(null, 0);
            main.Show();
            this.Close();
        }

        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards order = new StockTransferInwards("8");
            order.Show();
            Close();
        }

        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock stock = new MyStock();
                stock.Show();
                Close();
            }
            catch (Exception ex)
            { }
        }
        private void Button_Click_OpenMyPurchase(object sender, RoutedEventArgs e)
        {
            try
            {
                StockTransferInwards purchase = new StockTransferInwards("12");
                purchase.Show();
                Close();
            }
            catch (Exception ex)
            { }
        }
    }
}
