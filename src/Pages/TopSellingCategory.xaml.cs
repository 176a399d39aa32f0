/*
 * Loads a top-selling category report from a web endpoint and shows it in a list, with a date
 * range picked through a popup calendar, a sort choice, a search text and a download mode. The
 * constructor sizes the layout, creates the background worker and starts the first load. Search
 * and download clicks set the download flag and restart that same worker. DoWork copies the UI
 * values on the dispatcher, builds the query and calls the endpoint. RunWorkerCompleted hides the
 * progress bars, then shows the error, shows the download response, or binds the rows. The
 * remaining buttons open another window and close this one.
 */
using VellaZa.Pages;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowPosPL;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for TopSellingCategory.xaml
    /// </summary>
    public partial class TopSellingCategory : Window
    {
        /// <summary>
        /// Copied from the search box on the UI thread by the search click, then read by the worker
        /// thread as buyerTxt; the first load in the constructor sends it unchanged.
        /// </summary>
        private string Searchtxt = "";
        /// <summary>
        /// Holds the work-area width less 40 pixels, which is applied to the header grid.
        /// </summary>
        double width;
        /// <summary>
        /// Rows of the report on screen; the search click clears it and a successful load replaces
        /// it with the deserialized list.
        /// </summary>
        private List<sellingProductLst> mData;
        DbConnection objSql;
        /// <summary>
        /// Says which box the calendar fills: 0 for the from date and 1 for the to date, set by the
        /// two date-box handlers.
        /// </summary>
        int DateClicktype;
        /// <summary>
        /// False while the date popup waits for a pick, so only the first SelectedDatesChanged
        /// after opening writes a date; the event raised by clearing the selection finds it true
        /// and is ignored.
        /// </summary>
        bool checkSelect;
        public TopSellingCategory()
        {
            InitializeComponent();
            objSql = new DbConnection(0);
            this.txtName.Text = Properties.Settings.Default.Name;
            this.txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            width = SystemParameters.WorkArea.Width;

            double height = SystemParameters.WorkArea.Height;
            // Leaves 210 pixels of the work area for the rest of the window, so a 1040-pixel work
            // area gives the list 830.
            this.lstproduct.Height = height - 210;
            width = width - 40;
            grdorderheader.Width = width;
            mData = new List<sellingProductLst>();
            // The worker reads the date boxes through Dispatcher.Invoke, which waits until the UI
            // thread is free after this constructor, so the first request sees the dates set
            // below.
            BackgroundWorkerForm();
            // The literal 01 in the format replaces the day, so the from box starts at the first
            // day of the current month while the to box shows today.
            txtfromdate.Text = string.Format("{0:01-MMM-yyyy}", DateTime.Now);
            txttodate.Text = string.Format("{0:dd-MMM-yyyy}", DateTime.Now);

        }
        /// <summary>
        /// Ignored while a load is running; otherwise it starts a normal, non-download load with
        /// the current search text.
        /// </summary>
        private void Button_ClickSearch(object sender, RoutedEventArgs e)
        {
            try
            {
                if (backgroundWorker1.IsBusy)
                    return;
                download = false;
                mData.Clear();
                this.lstproduct.ItemsSource = null;
                // Setting null and then the same list makes the list view rebuild, since a plain
                // List raises no change notice.
                this.lstproduct.ItemsSource = mData;
                Searchtxt = txtsearch.Text;
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Logs out by blanking the stored credentials and saving them before the login window
        /// opens.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {

            Properties.Settings.Default.Loginkey = "";
            Properties.Settings.Default.Name = "";
            Properties.Settings.Default.Mobile = "";
            Properties.Settings.Default.LoginID = "";
            Properties.Settings.Default.Userid = "";
            Properties.Settings.Default.Save();
            Login newlog = new Login();
            newlog.Show();
            this.Close();

        }
        /// <summary>
        /// One worker serves the first load, searches and downloads; the IsBusy checks keep it to
        /// one run at a time, because RunWorkerAsync on a busy worker throws.
        /// </summary>
        System.ComponentModel.BackgroundWorker backgroundWorker1;
        private void BackgroundWorkerForm()
        {
            try
            {
                backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
                backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker1_DoWork);
                backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(backgroundWorker1_RunWorkerCompleted);
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// True selects download mode: the second progress bar, the extra cmd=Download parameter
        /// and a message box of the raw response. The completion handler's finally block clears it.
        /// </summary>
        bool download = false;
        private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                string fromDate = "";
                string toDate = "";
                string SortBy = "";
                // Controls can only be touched on the UI thread; Invoke blocks until the values
                // are copied into these locals.
                this.Dispatcher.Invoke(() =>
                {
                    if (download)
                    {
                        pgrinvoicedwn.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        pgrinvoice.Visibility = System.Windows.Visibility.Visible;
                    }
                    fromDate = txtfromdate.Text;
                    toDate = txttodate.Text;
                    string Shortbytype = chkshortby.Text;
                    // Maps the sort text to the codes 1 to 4; any other text leaves SortBy empty.
                    if (Shortbytype == "Sale Amount DESC")
                    {
                        SortBy = "1";
                    }
                    else if (Shortbytype == "Sale Amount ASC")
                    {
                        SortBy = "2";
                    }
                    else if (Shortbytype == "Sale Count DESC")
                    {
                        SortBy = "3";
                    }
                    else if (Shortbytype == "Sale Count ASC")
                    {
                        SortBy = "4";
                    }
                });
                string userid = Properties.Settings.Default.Userid;
                string mtokenkey = Properties.Settings.Default.Loginkey;
                // The user id and token come from the saved login settings and go with the filters
                // as query-string parameters on a GET request.
                WebClient client = new WebClient();
                client.QueryString.Add("Userid", userid);
                client.QueryString.Add("Tokenkey", mtokenkey);

                client.QueryString.Add("buyerTxt", Searchtxt.Trim());
                client.QueryString.Add("fromDate", fromDate);
                client.QueryString.Add("toDate", toDate);
                client.QueryString.Add("SortBy", SortBy);
                if (download)
                {
                    client.QueryString.Add("cmd", "Download");
                }

                string s = "";
                // Blocks the worker thread until the whole response body arrives as a string.
                s = client.DownloadString(CommonFunction.BASE_URL + "viaGetTopSellingCategory");
                e.Result = s;
            }
            catch (Exception ex)
            {
                // Rethrowing lets BackgroundWorker hand the exception to the completion handler as
                // e.Error.
                throw;
            }
        }
        /// <summary>
        /// Dims the window and turns off its hit testing until a date is picked or the popup is
        /// cancelled; the picked date goes to the from box.
        /// </summary>
        private void textbox1_MouseLeftButtonDownfDt(object sender, System.Windows.Input.MouseButtonEventArgs e)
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
        /// <summary>
        /// Runs the same report request in download mode; the response is shown as a message
        /// instead of filling the list.
        /// </summary>
        private void textbox1_MouseLeftButtonDownLadInvoice(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The flag is set before the call, and the completion clears it. A click during a
            // load is ignored.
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
        /// <summary>
        /// Same as the from-date handler, but the picked date goes to the to box.
        /// </summary>
        private void textbox1_MouseLeftButtonDowntDt(object sender, System.Windows.Input.MouseButtonEventArgs e)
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

        /// <summary>
        /// Runs on the UI thread after DoWork ends, whether it returned or threw, so both progress
        /// bars are hidden first.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                pgrinvoice.Visibility = System.Windows.Visibility.Hidden;
                pgrinvoicedwn.Visibility = System.Windows.Visibility.Hidden;
                if (e.Error != null)
                {
                    MessageBox.Show(e.Error.Message);
                    return;
                }
                // A failed request is reported above, so Result is only read after a response
                // arrived.
                string href = e.Result.ToString();
                if (download)
                {
                    MessageBox.Show(href);
                }
                else
                {

                    // Responses of 10 characters or fewer are skipped and the current list stays
                    // on screen.
                    if (href.Length > 10)
                    {
                        ReportCls rclst = JsonConvert.DeserializeObject<ReportCls>(href);
                        if (rclst.objtopsellingproduct != null)
                        {
                            // Numbers the rows from 1 in response order, so the third row gets
                            // Serial 3, and copies quantity and amount into their string fields.
                            mData = rclst.objtopsellingproduct;
                            int cnt = 0;
                            foreach (var mvitem in mData)
                            {
                                cnt = cnt + 1;
                                mvitem.Serial = cnt;
                                mvitem.strttQty = mvitem.ttQty.ToString();

                                mvitem.strttAmt = mvitem.ttAmt.ToString();
                            }
                            // Totals come from the response itself, not from summing the rows.
                            txtbillqty.Text = rclst.totalQuantity.ToString();
                            txtbillAmt.Text = rclst.totalAmount.ToString();
                            lstproduct.ItemsSource = null;
                            lstproduct.ItemsSource = mData;

                            // Shows how many rows the response held.
                            txttotalCount.Text = mData.Count.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                
            }
            finally
            {
                // Runs on every path, so the next load after a download, even a failed one, is a
                // normal list load.
                download = false;
            }
        }

        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = sender as ListViewItem;
        }

        /// <summary>
        /// Writes the chosen date in dd-MMM-yyyy form to the box picked by DateClicktype, then
        /// closes the popup and restores the window.
        /// </summary>
        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (checkSelect == false)
            {
                checkSelect = true;

                DateTime fulldat = Convert.ToDateTime(cldate.SelectedDate);
                if (DateClicktype == 0)
                {
                    txtfromdate.Text = string.Format("{0:dd-MMM-yyyy}", fulldat);
                }
                else if (DateClicktype == 1)
                {
                    txttodate.Text = string.Format("{0:dd-MMM-yyyy}", fulldat);
                }
                // Clearing the selection lets the same date be picked next time; the change event
                // it raises is absorbed because checkSelect is now true.
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popDate.IsOpen = false;
            }
        }

        /// <summary>
        /// Closes the popup and restores the window with both dates left unchanged.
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
        /// Like the other navigation handlers below, it shows the new window before closing this
        /// one.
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
            Ledger ld = new Ledger();
            ld.Show();
            this.Close();
        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)

        {
            Settings ld = new Settings();
            ld.Show();
            this.Close();
        }

        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger cse = new CashLedger();
                cse.Show();
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            // The StockTransferInwards handlers differ only in the string passed to the
            // constructor.
            StockTransferInwards original = new StockTransferInwards("10");
            original.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards original = new StockTransferInwards("31");
            original.Show();
            this.Close();
        }
        /// <summary>
        /// Returns to MainWindow, built with the arguments null and 0.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow co = new MainWindow(null, 0);
            co.Show();
            this.Close();
        }

        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards original = new StockTransferInwards("8");
            original.Show();
            this.Close();
        }

        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock srm = new MyStock();
                srm.Show();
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
                StockTransferInwards srm = new StockTransferInwards("12");
                srm.Show();
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
