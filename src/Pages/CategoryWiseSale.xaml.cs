/*
 * Shows the quantity and net amount sold in each product category over a date range, and can
 * instead ask the server to produce a download of the same report. A single BackgroundWorker
 * serves both the on-screen search and the download. The download flag, set before the worker
 * starts, decides three things: which progress bar shows, whether cmd=Download is sent, and
 * whether the reply is parsed into the list or shown as raw text. The date boxes are filled from a
 * popup calendar, and the other buttons log out or replace this window with another page.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowPosPL;

namespace VellaZa.Pages
{
    /// <summary>
    /// Category-wise sale (PerformanceReport tile): quantity and net amount sold per product
    /// category for a date range, from viaGetCategoryWiseSale (same query as the other reports;
    /// reply ReportCls with one objSkuWise row per category, qtySum, netAmtSum). Built like the
    /// other report pages.
    /// </summary>
    public partial class CategoryWiseSale : Window
    {
        /// <summary>
        /// Copied from txtsearch only when Search is clicked and sent trimmed as buyerTxt, so a
        /// download reuses the text of the last search rather than whatever is typed now.
        /// </summary>
        String Searchtxt = "";
        /// <summary>
        /// Rows bound to lstproduct: emptied by Search before the request and replaced by the
        /// server's list after each parsed reply.
        /// </summary>
        List<POSSellingSKUCls> mData = new List<POSSellingSKUCls>();
        BackgroundWorker backgroundWorker1;
        /// <summary>
        /// True only for a run started by the download link; the finally block in
        /// RunWorkerCompleted resets it, so every later run is a search unless the link sets it
        /// again.
        /// </summary>
        bool download = false;
        /// <summary>
        /// 0 when the calendar popup was opened for the from date, 1 for the to date.
        /// </summary>
        int DateClicktype = 0;
        /// <summary>
        /// Set once a pick has been handled, so the SelectedDatesChanged raised by clearing that
        /// pick is ignored.
        /// </summary>
        bool checkSelect = false;

        public CategoryWiseSale()
        {
            InitializeComponent();
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            // The list and header are sized from the screen's work area, leaving 210 units of
            // height and 40 of width for the rest of the window.
            lstproduct.Height = SystemParameters.WorkArea.Height - 210;
            grdorderheader.Width = SystemParameters.WorkArea.Width - 40;
            // The 01 in the format is not a date specifier and is copied literally, so the from
            // date opens on the first day of the current month and the to date on today.
            txtfromdate.Text = String.Format("{0:01-MMM-yyyy}", DateTime.Now);
            txttodate.Text = String.Format("{0:dd-MMM-yyyy}", DateTime.Now);
            backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.DoWork += BackgroundWorker1_DoWork;
            backgroundWorker1.RunWorkerCompleted += BackgroundWorker1_RunWorkerCompleted;
            // The report for the default range is fetched as soon as the window is built.
            backgroundWorker1.RunWorkerAsync();
        }

        private void Button_ClickSearch(object sender, RoutedEventArgs e)
        {
            try
            {
                // A click during a run does nothing, because calling RunWorkerAsync on a busy
                // worker throws.
                if (backgroundWorker1.IsBusy)
                    return;
                download = false;
                // The old rows are cleared before the request so they do not stay on screen while
                // waiting. Rebinding through null makes the ListView reread the List, which raises
                // no change events of its own.
                mData.Clear();
                lstproduct.ItemsSource = null;
                lstproduct.ItemsSource = mData;
                Searchtxt = txtsearch.Text;
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception)
            { }
        }

        private void textbox1_MouseLeftButtonDownLadInvoice(object sender, MouseButtonEventArgs e)
        {
            if (backgroundWorker1.IsBusy)
                return;
            // The download uses the current dates and sort but the last searched text, and its
            // reply goes to a message box instead of the list.
            download = true;
            try
            {
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Runs on a pool thread. It reads the date and sort controls through Dispatcher.Invoke,
        /// because WPF controls belong to the UI thread, and then makes one blocking GET. An
        /// exception leaves this method and reaches RunWorkerCompleted as e.Error.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                String fromDate = "", toDate = "", SortBy = "";
                Dispatcher.Invoke(() =>
                {
                    if (download)
                        pgrinvoicedwn.Visibility = Visibility.Visible;
                    else
                        pgrinvoice.Visibility = Visibility.Visible;
                    fromDate = txtfromdate.Text;
                    toDate = txttodate.Text;
                    var a = chkshortby.Text;
                    // The four sort captions map to codes 1 to 4; any other text, including an
                    // empty box, sends an empty SortBy.
                    SortBy = a == "Sale Amount DESC" ? "1" : a == "Sale Amount ASC" ? "2" : a == "Sale Count DESC" ? "3" : a == "Sale Count ASC" ? "4" : "";
                });
                using (var client = new WebClient())
                {
                    // Every request carries the user id and login key saved in settings, and the
                    // dates go as the dd-MMM-yyyy text shown in the boxes.
                    client.QueryString.Add("Userid", Properties.Settings.Default.Userid);
                    client.QueryString.Add("Tokenkey", Properties.Settings.Default.Loginkey);
                    client.QueryString.Add("buyerTxt", Searchtxt.Trim());
                    client.QueryString.Add("fromDate", fromDate);
                    client.QueryString.Add("toDate", toDate);
                    client.QueryString.Add("SortBy", SortBy);
                    if (download)
                        client.QueryString.Add("cmd", "Download");
                    // WebClient appends QueryString to the URL and returns the whole reply body as
                    // one string.
                    e.Result = client.DownloadString(CommonFunction.BASE_URL + "viaGetCategoryWiseSale");
                }
            }
            catch (Exception)
            { throw; }
        }

        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Both progress bars are hidden first, whatever the outcome.
                pgrinvoice.Visibility = Visibility.Hidden;
                pgrinvoicedwn.Visibility = Visibility.Hidden;
                // On a failed request only the error text is shown; e.Result is not read here
                // because reading it would rethrow the error.
                if (e.Error != null)
                {
                    MessageBox.Show(e.Error.Message);
                    return;
                }
                var json = e.Result.ToString();
                // A search reply of 10 characters or fewer is not parsed. The list then stays as
                // Search left it, and the totals keep their earlier values.
                if (download)
                    MessageBox.Show(json);
                else if (json.Length > 10)
                {
                    // A parse failure or a null report ends in the empty catch below, leaving the
                    // screen as it was.
                    var report = JsonConvert.DeserializeObject<ReportCls>(json);
                    if (report.objSkuWise != null)
                    {
                        mData = report.objSkuWise;
                        int i = 0;
                        // Each row gets a 1-based serial in reply order, and a blank category
                        // falls back to the subcategory. Quantity and amount are rounded to whole
                        // numbers with Math.Round's default round-half-to-even rule, and G29
                        // prints them without trailing zeros, so 12.6 shows as 13 and 2.5 as 2.
                        foreach (POSSellingSKUCls p in mData)
                        {
                            p.Serial = ++i;
                            p.prdCategory = string.IsNullOrEmpty(p.prdCategory) ? p.prdSubCategory : p.prdCategory;
                            p.strqty = Math.Round(p.qty, 0).ToString("G29");
                            p.strnetAmt = Math.Round(p.netAmt, 0).ToString("G29");
                        }
                        lstproduct.ItemsSource = null;
                        lstproduct.ItemsSource = mData;
                        txttotalCount.Text = mData.Count.ToString();
                    }
                    // The totals are rounded the same way and are set even when the reply carries
                    // no rows.
                    txtbillqty.Text = Math.Round(report.qtySum, 0).ToString("G29");
                    txtbillAmt.Text = Math.Round(report.netAmtSum, 0).ToString("G29");
                }
            }
            catch (Exception)
            { }
            finally
            {
                // Reset here as well, so a failed or unparsable download still leaves the next run
                // a search.
                download = false;
            }
        }

        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void textbox1_MouseLeftButtonDownfDt(object sender, MouseButtonEventArgs e)
        {
            openDate(0);
        }

        private void textbox1_MouseLeftButtonDowntDt(object sender, MouseButtonEventArgs e)
        {
            openDate(1);
        }

        /// <summary>
        /// Opens the calendar popup for the from box (0) or the to box (1), dimming and disabling
        /// the window until a date is picked or the popup is cancelled.
        /// </summary>
        void openDate(int type)
        {
            checkSelect = false;
            DateClicktype = type;
            this.IsHitTestVisible = false;
            this.Opacity = 0.5;
            popDate.IsOpen = true;
        }

        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (checkSelect == false)
            {
                checkSelect = true;
                string dt = String.Format("{0:dd-MMM-yyyy}", Convert.ToDateTime(cldate.SelectedDate));
                if (DateClicktype == 0)
                    txtfromdate.Text = dt;
                else
                    txttodate.Text = dt;
                // The pick is removed so that choosing the same date next time still raises this
                // event. The removal raises this handler again, and checkSelect turns that call
                // away.
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);
                // Closing goes through the cancel handler so the window is re-enabled the same way
                // on both paths.
                Button_Click_CancelDate(sender, null);
            }
        }

        private void Button_Click_CancelDate(object sender, RoutedEventArgs e)
        {
            this.IsHitTestVisible = true;
            this.Opacity = 1;
            popDate.IsOpen = false;
        }

        /// <summary>
        /// Logs out: clears the saved login key, name, mobile, login id and user id, persists them,
        /// opens Login and closes this window.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.Loginkey = "";
            Properties.Settings.Default.Name = "";
            Properties.Settings.Default.Mobile = "";
            Properties.Settings.Default.LoginID = "";
            Properties.Settings.Default.Userid = "";
            Properties.Settings.Default.Save();
            Login pos = new Login();
            pos.Show();
            this.Close();
        }

        /// <summary>
        /// Each navigation handler from here on builds a new page, shows it and closes this window;
        /// the pages share only the saved settings and any constructor argument.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow o = new MainWindow(null, 0);
            o.Show();
            this.Close();
        }
        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger o = new Ledger();
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            // StockTransferInwards is opened with the code "31" here and "10" by the order button.
            StockTransferInwards o = new StockTransferInwards("31");
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            StockTransferInwards o = new StockTransferInwards("10");
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            MyStock o = new MyStock();
            o.Show();
            this.Close();
        }
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            PerformanceReport o = new PerformanceReport();
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            CashLedger o = new CashLedger();
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings o = new Settings();
            o.Show();
            this.Close();
        }
    }
}
