/*
 * Shows a date-wise sales report fetched from a web endpoint, with column totals. One
 * BackgroundWorker runs every fetch: the constructor starts a first load, the search button starts
 * a listing run, and the download click starts a run marked by the shared download field. DoWork
 * reads the dates, search text and sort choice from the controls on the UI thread and sends them,
 * with the stored user id and login key, as query parameters. The completed handler either shows
 * the response as a message (download) or deserializes it, sums the payment columns and binds the
 * rows. A popup calendar fills the from or to date box, depending on which box opened it, and the
 * other buttons open another window and close this one.
 */
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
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
    /// Interaction logic for DateWiseSale.xaml
    /// </summary>
    public partial class DateWiseSale : Window
    {
        /// <summary>
        /// Work-area width, applied to the header grid so it spans the screen.
        /// </summary>
        double width;
        /// <summary>
        /// Rows currently bound to the list; replaced by the deserialized list on each successful
        /// load.
        /// </summary>
        List<POSSellingCls> mData;
        DbConnection objSql;
        /// <summary>
        /// Copied from txtsearch on the UI thread before a search run, so DoWork never reads the
        /// control; the constructor's first run sends it empty.
        /// </summary>
        string Searchtxt = "";
        private BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Shared by the click handlers and the worker: true makes DoWork add cmd=Download and
        /// makes the completed handler show the raw response instead of binding rows; the completed
        /// handler's finally resets it.
        /// </summary>
        bool download = false;
        /// <summary>
        /// 0 makes the calendar popup fill the from date, 1 the to date.
        /// </summary>
        Int32 DateClicktype;
        /// <summary>
        /// Lets MonthlyCalendar_SelectedDatesChanged act once per popup opening; each date-box
        /// click resets it to false.
        /// </summary>
        bool checkSelect = false;

        public DateWiseSale()
        {
            InitializeComponent();
            objSql = new DbConnection(0);
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            this.width = SystemParameters.WorkArea.Width;
            double height = SystemParameters.WorkArea.Height;
            // Leaves 210 px of the work area for the rest of the layout, e.g. a 1040 px high work
            // area gives the list 830 px.
            lstproduct.Height = height - 210;
            this.grdorderheader.Width = width;
            mData = new List<POSSellingCls>();
            // The first load starts before the date boxes are filled, but DoWork reads them
            // through Dispatcher.Invoke, which cannot run on the UI thread until this constructor
            // returns, so that load sees the dates set below.
            BackgroundWorkerForm();
            // Day, abbreviated month name and four-digit year; this text is sent unchanged as
            // fromDate and toDate, and the month name follows the current culture.
            this.txtfromdate.Text = string.Format("{0:dd-MMM-yyyy}", DateTime.Now);
            this.txttodate.Text = string.Format("{0:dd-MMM-yyyy}", DateTime.Now);
        }


        /// <summary>
        /// The list is emptied and rebound before the fetch so that stale rows vanish at once.
        /// A click while a run is still busy returns at once, so a second click during a load is
        /// dropped.
        /// </summary>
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
                // List<T> raises no change notifications, so ItemsSource is set to null and back
                // to make the ListView re-read the now empty list.
                lstproduct.ItemsSource = null;
                lstproduct.ItemsSource = mData;
                Searchtxt = txtsearch.Text;
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Logout: blanks the stored credentials and saves them before opening Login, so the old
        /// login key is not sent by later requests.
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
        /// <summary>
        /// Wires both worker events once and starts the first load; it runs from the constructor,
        /// before any click handler can use backgroundWorker1.
        /// </summary>
        private void BackgroundWorkerForm()
        {
            try
            {
                this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
                this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker1_DoWork);
                this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorker1_RunWorkerCompleted);
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Runs on a worker thread, so every control access goes through Dispatcher.Invoke.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string fromDate = "";
                string toDate = "";
                string SortBy = "";
                // Invoke blocks until the delegate finishes, so fromDate, toDate and SortBy are
                // filled before the request is built; the progress indicator shown here is
                // collapsed again by the completed handler.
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
                    string Selection = chkshortby.Text;
                    // Any text other than these four leaves SortBy empty, and it is still sent as
                    // an empty parameter.
                    if (Selection == "Sale Amount DESC")
                    {
                        SortBy = "1";
                    }
                    else if (Selection == "Sale Amount ASC")
                    {
                        SortBy = "2";
                    }
                    else if (Selection == "Sale Count DESC")
                    {
                        SortBy = "3";
                    }
                    else if (Selection == "Sale Count ASC")
                    {
                        SortBy = "4";
                    }
                });
                string Userid = Properties.Settings.Default.Userid;
                string Tokenkey = Properties.Settings.Default.Loginkey;
                // WebClient appends QueryString to the address given to DownloadString, so all of
                // these travel as URL parameters of a GET request.
                WebClient webclient = new WebClient();
                webclient.QueryString.Add("Userid", Userid);
                webclient.QueryString.Add("Tokenkey", Tokenkey);
                webclient.QueryString.Add("buyerTxt", Searchtxt.Trim());
                webclient.QueryString.Add("fromDate", fromDate);
                webclient.QueryString.Add("toDate", toDate);
                webclient.QueryString.Add("SortBy", SortBy);
                // Only a download run adds this parameter; the other parameters are the same for
                // both kinds of run.
                if (download)
                {
                    webclient.QueryString.Add("cmd", "Download");
                }
                string strresponcestring = "";
                strresponcestring = webclient.DownloadString(CommonFunction.BASE_URL + "viaGetDateWiseSale");
                // If the request throws, the exception is passed on to the completed handler as
                // e.Error.
                e.Result = strresponcestring;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// From-date box: DateClicktype 0 sends the next calendar pick to txtfromdate, and the
        /// window is dimmed and stops taking mouse input until the pick or the cancel button
        /// restores it.
        /// </summary>
        private void textbox1_MouseLeftButtonDownfDt(object sender, MouseButtonEventArgs e)
        {
            try
            {
                checkSelect = false;
                DateClicktype = 0;
                this.IsHitTestVisible = false;
                this.Opacity = .5;
                popDate.IsOpen = true;

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// download is set before starting. A click while the worker is busy returns at once and
        /// leaves download unchanged.
        /// </summary>
        private void textbox1_MouseLeftButtonDownLadInvoice(object sender, MouseButtonEventArgs e)
        {
            if (backgroundWorker1.IsBusy)
            {
                return;
            }
            // Set only after the busy check, so a run already in progress is never switched into
            // download mode part-way through.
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
        /// Same as the from-date handler, but DateClicktype 1 sends the pick to txttodate.
        /// </summary>
        private void textbox1_MouseLeftButtonDowntDt(object sender, MouseButtonEventArgs e)
        {
            try
            {
                checkSelect = false;
                DateClicktype = 1;
                this.IsHitTestVisible = false;
                this.Opacity = .5;
                popDate.IsOpen = true;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Raised on the UI thread, because the worker was created there, so controls are used
        /// directly.
        /// </summary>
        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                pgrinvoice.Visibility = Visibility.Collapsed;
                pgrinvoicedwn.Visibility = Visibility.Collapsed;
                // On a failed request the message is shown and nothing else changes; the finally
                // below still resets download.
                if (e.Error != null)
                {
                    MessageBox.Show(e.Error.Message);
                    return;
                }
                string responsedata = e.Result.ToString();
                if (download)
                {
                    MessageBox.Show(responsedata);
                }
                else
                {
                    // A response of 10 characters or fewer is treated as having no rows, and the
                    // list and the totals are left as they were.
                    if (responsedata.Length > 10)
                    {
                        // A JSON error here is caught by the outer catch, so the screen keeps its
                        // previous state.
                        ReportCls retData = JsonConvert.DeserializeObject<ReportCls>(responsedata);
                        if (retData.obkDateWise != null)
                        {
                            // Replaces the list the search handler cleared, so later rebinding
                            // uses the server's rows.
                            mData = retData.obkDateWise;
                            Int32 tvouchser = 0;
                            decimal titems = 0;
                            decimal Tcash = 0;
                            decimal TCard = 0;
                            decimal Twallet = 0;
                            decimal TBank = 0;
                            decimal TRCash = 0;
                            decimal TRCard = 0;
                            decimal TRwallet = 0;
                            decimal TRBank = 0;
                            decimal Ttotal = 0;
                            decimal TRtotal = 0;
                            decimal Tnettotal = 0;
                            // Column totals over all returned rows; ttBill is an int and so goes
                            // into an Int32, and the rest are decimals.
                            tvouchser = mData.Sum(r => r.ttBill);
                            titems = mData.Sum(r => r.ttQty);
                            Tcash = mData.Sum(r => r.saleAmtCash);
                            TCard = mData.Sum(r => r.saleAmtCard);
                            Twallet = mData.Sum(r => r.saleAmtWallet);
                            TBank = mData.Sum(r => r.saleAmtBank);
                            TRCash = mData.Sum(r => r.saleRtAmtCash);
                            TRCard = mData.Sum(r => r.saleRtAmtCard);
                            TRwallet = mData.Sum(r => r.saleRtAmtWallet);
                            TRBank = mData.Sum(r => r.saleRtAmtBank);

                            // Example: cash 100, card 50, wallet 0 and bank 25 give a sale total
                            // of 175; returns of 20 cash give 20; the net is 155.
                            Ttotal = Tcash + TCard + Twallet + TBank;
                            TRtotal = TRCash + TRCard + TRwallet + TRBank;
                            Tnettotal = Ttotal - TRtotal;

                            // G29 prints a decimal without trailing zeros, e.g. 12.50 becomes
                            // "12.5", and the same format is used for every total and row value.
                            txtvoucher.Text = tvouchser.ToString("G29");
                            txtitems.Text = titems.ToString("G29");
                            txtcash.Text = Tcash.ToString("G29");
                            txtcard.Text = TCard.ToString("G29");
                            txtwallet.Text = Twallet.ToString("G29");
                            txtbank.Text = TBank.ToString("G29");
                            txttotal.Text = Ttotal.ToString("G29");
                            txtrtncash.Text = TRCash.ToString("G29");
                            txtrtncard.Text = TRCard.ToString("G29");
                            txtrtnwallet.Text = TRwallet.ToString("G29");
                            txtrtnbank.Text = TRBank.ToString("G29");
                            txttotalrtn.Text = TRtotal.ToString("G29");
                            txtnetsale.Text = Tnettotal.ToString("G29");


                            // Serial numbers run from 1 in the order the server returned the rows.
                            Int32 intSerial = 0;
                            foreach (POSSellingCls bus in mData)
                            {
                                intSerial = intSerial + 1;
                                bus.Serial = intSerial;
                                // Each amount is also stored as a G29 string on the row, next to
                                // the decimal it comes from.
                                bus.strttQty = bus.ttQty.ToString("G29");
                                bus.strsaleAmtCash = bus.saleAmtCash.ToString("G29");
                                bus.strsaleAmtCard = bus.saleAmtCard.ToString("G29");
                                bus.strsaleAmtWallet = bus.saleAmtWallet.ToString("G29");
                                bus.strsaleAmtBank = bus.saleAmtBank.ToString("G29");
                                bus.strsaleRtAmtCash = bus.saleRtAmtCash.ToString("G29");
                                bus.strsaleRtAmtCard = bus.saleRtAmtCard.ToString("G29");
                                bus.strsaleRtAmtWallet = bus.saleRtAmtWallet.ToString("G29");
                                bus.strsaleRtAmtBank = bus.saleRtAmtBank.ToString("G29");

                                // Per-row totals use the same formula as the grand totals, so the
                                // rows' net amounts add up to txtnetsale.
                                decimal ttSale = bus.saleAmtCash + bus.saleAmtCard + bus.saleAmtWallet + bus.saleAmtBank;
                                bus.strtotSaleAmt = ttSale.ToString("G29");

                                decimal ttRetSale = bus.saleRtAmtCash + bus.saleRtAmtCard + bus.saleRtAmtWallet + bus.saleRtAmtBank;
                                bus.strtotSaleRtAmt = ttRetSale.ToString("G29");

                                decimal ttnetSale = ttSale - ttRetSale;
                                bus.strnetAmt = ttnetSale.ToString("G29");
                            }
                            // Rebinding through null makes the ListView pick up the new list
                            // object.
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
                // Runs after success, error and the early return alike, so the next search is
                // never handled as a download.
                download = false;
            }
        }
        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
        }
        /// <summary>
        /// Removing the selected date below raises this event again; checkSelect, set on entry,
        /// makes that second call do nothing.
        /// </summary>
        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (checkSelect == false)
            {
                checkSelect = true;
                DateTime date = Convert.ToDateTime(cldate.SelectedDate);
                if (DateClicktype == 0)
                {
                    this.txtfromdate.Text = string.Format("{0:dd-MMM-yyyy}", date);
                }
                else if (DateClicktype == 1)
                {
                    this.txttodate.Text = string.Format("{0:dd-MMM-yyyy}", date);
                }

                // Clearing the selection means that picking the same day at the next opening still
                // counts as a change and raises the event.
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);
                // Undoes the dimming and input block set when the popup was opened.
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popDate.IsOpen = false;
            }


        }
        /// <summary>
        /// Closes the popup and restores the window without touching either date box.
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
        /// Each navigation handler opens its target window and then closes this one, so only one of
        /// these windows stays open.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                PerformanceReport performance = new PerformanceReport();
                performance.Show();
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
            Settings set = new Settings();
            set.Show();
            this.Close();
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger sec = new CashLedger();
                sec.Show();
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            // StockTransferInwards receives a string code, and each button passes its own code:
            // "10" here, "31", "8" and "12" in the handlers below.
            StockTransferInwards sec = new StockTransferInwards("10");
            sec.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards sec = new StockTransferInwards("31");
            sec.Show();
            this.Close();
        }
        /// <summary>
        /// Returns to MainWindow, passing null and 0 to its constructor.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow win = new MainWindow(null, 0);
            win.Show();
            this.Close();
        }
        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards sec = new StockTransferInwards("8");
            sec.Show();
            this.Close();
        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock sec = new MyStock();
                sec.Show();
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
                StockTransferInwards sec = new StockTransferInwards("12");
                sec.Show();
                this.Close();

            }
            catch (Exception ex)
            {
            }
        }
    }
}
