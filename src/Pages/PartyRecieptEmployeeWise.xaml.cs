/*
 * Shows an employee-wise party receipt report fetched from a web service, and offers navigation to
 * other windows. The constructor sizes the layout, sets default dates and starts a first fetch on
 * a BackgroundWorker. Search and download clicks rerun that worker, and the shared download flag
 * picks the mode. DoWork reads the filters on the UI thread and downloads JSON. RunWorkerCompleted
 * then either shows the raw response or deserializes it and binds the rows. The date boxes share
 * one popup calendar, and DateClicktype and checkSelect decide which box receives the picked date.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WindowPosPL;
using System.ComponentModel;
using Newtonsoft.Json;

namespace VellaZa.Pages
{
    public partial class PartyRecieptEmployeeWise : Window
    {
        /// <summary>
        /// Copied from txtsearch on the UI thread before the worker starts, so DoWork can read it
        /// without touching the control.
        /// </summary>
        String Searchtxt = "";
        double width;
        /// <summary>
        /// Rows bound to lstproduct; emptied on search and replaced by the deserialized list when a
        /// fetch completes.
        /// </summary>
        List<reportPartySaleEmployeeWiseCls> mData = null;
        DbConnection objSql;
        BackgroundWorker backgroundWorker1;
        /// <summary>
        /// When true, DoWork adds cmd=Download and the completion handler shows the raw response
        /// instead of binding rows; reset to false after every completion.
        /// </summary>
        bool download = false;
        /// <summary>
        /// Target of the popup calendar: 0 writes the from date, 1 writes the to date.
        /// </summary>
        int DateClicktype = 0;
        /// <summary>
        /// Set false when the popup opens; the first SelectedDatesChanged sets it true, so the
        /// second event raised by clearing the selection is ignored.
        /// </summary>
        bool checkSelect = false;

        public PartyRecieptEmployeeWise()
        {
            InitializeComponent();
            objSql = new DbConnection();

            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            width = SystemParameters.WorkArea.Width;
            double availableHeight = SystemParameters.WorkArea.Height;
            // Leaves 210 pixels of the work area for the rest of the layout, e.g. a 1040-pixel
            // work area gives an 830-pixel list.
            lstproduct.Height = availableHeight - 210;
            // Header width is the work area minus 40, e.g. 1920 becomes 1880.
            width = width - 40;
            grdorderheader.Width = width;
            mData = new List<reportPartySaleEmployeeWiseCls>();
            // Also starts the first fetch, with Searchtxt still empty.
            BackgroundWorkerForm();

            // In this format "01" is not a specifier and is copied literally, so the from date
            // defaults to the first of the current month, e.g. 01-Mar-yyyy while the to date is
            // today.
            txtfromdate.Text = String.Format("{0:01-MMM-yyyy}", DateTime.Now);
            txttodate.Text = String.Format("{0:dd-MMM-yyyy}", DateTime.Now);
        }

        private void Button_ClickSearch(object sender, RoutedEventArgs e)
        {
            try
            {
                // RunWorkerAsync throws if the worker is already running, so a click during a
                // fetch is ignored.
                if (backgroundWorker1.IsBusy)
                    return;
                download = false;
                // Clears the rows and rebinds; the null assignment forces the ListView to refresh,
                // because a plain List raises no change notifications.
                mData.Clear();
                lstproduct.ItemsSource = null;
                lstproduct.ItemsSource = mData;
                Searchtxt = txtsearch.Text;
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            { }

        }
        /// <summary>
        /// Logs out by blanking the stored session values, saving them, and opening Login in place
        /// of this window.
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
        private void BackgroundWorkerForm()
        {
            try
            {
                backgroundWorker1 = new BackgroundWorker();
                backgroundWorker1.DoWork += BackgroundWorker1_DoWork;
                backgroundWorker1.RunWorkerCompleted += BackgroundWorker1_RunWorkerCompleted;

                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// Runs off the UI thread; any failure leaves e.Result null, which the completion handler
        /// reports as a load error.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                String fromDate = "";
                String toDate = "";
                String SortBy = "";

                // Controls can only be touched on the UI thread, so the progress indicator for the
                // current mode and all filter values are read inside this blocking Invoke.
                Dispatcher.Invoke(() =>
                {
                    if (download == true)
                        pgrinvoicedwn.Visibility = Visibility.Visible;
                    else
                        pgrinvoice.Visibility = Visibility.Visible;

                    fromDate = txtfromdate.Text;
                    toDate = txttodate.Text;
                    var a = chkshortby.Text;
                    // Maps the sort box text to the codes 1 to 4; any other text leaves SortBy
                    // empty.
                    if (a == "Sale Amount DESC")
                    {
                        SortBy = "1";
                    }
                    else if (a == "Sale Amount ASC")
                    {
                        SortBy = "2";
                    }
                    else if (a == "Sale Count DESC")
                    {
                        SortBy = "3";
                    }
                    else if (a == "Sale Count ASC")
                    {
                        SortBy = "4";
                    }
                });
                string Userid = Properties.Settings.Default.Userid;
                string Loginkey = Properties.Settings.Default.Loginkey;
                // Sends a GET with the session, search and filter values in the query string; the
                // response body becomes the worker result.
                using (var client = new WebClient())
                {
                    client.QueryString.Add("Userid", Userid);
                    client.QueryString.Add("Tokenkey", Loginkey);
                    client.QueryString.Add("buyerTxt", Searchtxt.Trim());
                    client.QueryString.Add("fromDate", fromDate);
                    client.QueryString.Add("toDate", toDate);
                    client.QueryString.Add("SortBy", SortBy);
                    if (download == true)
                    {
                        client.QueryString.Add("cmd", "Download");
                    }
                    string json = "";
                    json = client.DownloadString(CommonFunction.BASE_URL + "viaGetPartyReceiptEmpWise");
                    e.Result = json;
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Opens the calendar for the from date and dims and disables the window until a date is
        /// picked or the popup is cancelled.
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
            catch (Exception)
            { }
        }

        /// <summary>
        /// Reuses the report worker in download mode with the last searched text, not the current
        /// textbox text, and leaves the shown rows untouched.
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
            { }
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
            catch (Exception)
            { }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork, so it can hide both progress indicators and update
        /// controls directly.
        /// </summary>
        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                pgrinvoice.Visibility = Visibility.Hidden;
                pgrinvoicedwn.Visibility = Visibility.Hidden;
                if (e.Result == null)
                {
                    MessageBox.Show("Unable to load the report. Please try again.");
                    return;
                }
                var json = e.Result.ToString();
                // A download request shows the server's reply as a message instead of changing the
                // list.
                if (download == true)
                    MessageBox.Show(json);
                else
                {
                    // Replies of ten characters or fewer are skipped without a message, leaving
                    // the list as the search left it.
                    if (json.Length > 10)
                    {
                        var report = JsonConvert.DeserializeObject<ReportCls>(json);
                        if (report.objtopPartyEmp != null)
                        {
                            mData = report.objtopPartyEmp;
                            // Numbers rows from 1 in server order and formats the amount to two
                            // decimals, e.g. 1234.5 becomes "1234.50".
                            int iSrno = 0;
                            foreach (var k in mData)
                            {
                                iSrno++;
                                k.Serial = iSrno;
                                k.strsaleAmount = k.saleAmount.ToString("0.00");
                            }
                            txtbillqty.Text = report.totalQuantity.ToString();
                            txtbillAmt.Text = report.totalAmount.ToString();
                            lstproduct.ItemsSource = null;
                            lstproduct.ItemsSource = mData;
                            txttotalCount.Text = mData.Count.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            { }
            finally
            {
                // Runs even after the null-result return, so the next fetch defaults to report
                // mode.
                download = false;
            }

        }

        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = sender as ListViewItem;
        }

        /// <summary>
        /// Writes the picked date into the box chosen by DateClicktype, then restores the window
        /// and closes the popup.
        /// </summary>
        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (checkSelect == false)
            {
                checkSelect = true;
                // With no selected date, the conversion yields DateTime.MinValue.
                DateTime dt = Convert.ToDateTime(cldate.SelectedDate);
                if (DateClicktype == 0)
                {
                    txtfromdate.Text = String.Format("{0:dd-MMM-yyyy}", dt);
                }
                else if (DateClicktype == 1)
                {
                    txttodate.Text = String.Format("{0:dd-MMM-yyyy}", dt);
                }
                // Clears the selection so the same date can be picked next time; this raises the
                // event again, which checkSelect ignores.
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popDate.IsOpen = false;
            }
        }

        /// <summary>
        /// Closes the popup without changing either date; checkSelect stays false until the next
        /// pick.
        /// </summary>
        private void Button_Click_CancelDate(object sender, RoutedEventArgs e)
        {
            try
            {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popDate.IsOpen = false;
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Each navigation handler opens another window and closes this one; a running fetch is not
        /// waited for.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                PerformanceReport par = new PerformanceReport();
                par.Show();
                this.Close();
            }
            catch (Exception)
            { }
        }

        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger par = new Ledger();
            par.Show();
            this.Close();
        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings par = new Settings();
            par.Show();
            this.Close();
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger cih = new CashLedger();
                cih.Show();
                this.Close();
            }
            catch (Exception)
            { }
        }

        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            // The string passed to StockTransferInwards is the only difference between the
            // handlers that open that window.
            StockTransferInwards oh = new StockTransferInwards("10");
            oh.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards oh = new StockTransferInwards("31");
            oh.Show();
            this.Close();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mw = new MainWindow();
            mw.Show();
            this.Close();
        }

        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards oh = new StockTransferInwards("8");
            oh.Show();
            this.Close();
        }

        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock oh = new MyStock();
                oh.Show();
                this.Close();
            }
            catch (Exception)
            { }
        }

        private void Button_Click_OpenMyPurchase(object sender, RoutedEventArgs e)
        {
            try
            {
                StockTransferInwards oh = new StockTransferInwards("12");
                oh.Show();
                this.Close();
            }
            catch (Exception)
            { }
        }
    }
}
