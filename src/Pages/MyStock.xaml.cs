/*
 * Shows the logged-in POS user's stock movement (opening, in, out and balance, as quantities and
 * rounded amounts) for a date range, fetched from a web service. The constructor lays out the
 * window, sets the range to the first of the current month through today, and starts a
 * BackgroundWorker that fetches at once. Its DoWork reads the date and category boxes on the UI
 * thread, sends them with the stored credentials, and hands the raw response to
 * RunWorkerCompleted. That handler either shows the response as a message when isDownload is set,
 * or parses it into totals and list rows. The other handlers share one date popup or open another
 * window and close this one.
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
    /// Interaction logic for MyStock.xaml
    /// </summary>
    public partial class MyStock : Window
    {
        /// <summary>
        /// Set to 1 only by the download click and sent as the isDownload query value; while it is
        /// 1 the completion handler shows the reply as text instead of parsing it, then sets it
        /// back to 0.
        /// </summary>
        int isDownload = 0;
        double width;
        /// <summary>
        /// Overwritten with the category box text at the start of every fetch, so any earlier value
        /// is never sent.
        /// </summary>
        string CategoryName = "";
        /// <summary>
        /// Set on the UI thread by the search click before the worker starts; DoWork reads it
        /// directly from the worker thread.
        /// </summary>
        string Searchtxt = "";
        /// <summary>
        /// Bound to lstproduct as its ItemsSource; each successful fetch swaps in the list from the
        /// response instead of filling this one.
        /// </summary>
        List<INVENTORYCLS> mData;
        /// <summary>
        /// 0 means the date popup writes to the from-date box, 1 to the to-date box; it is set by
        /// whichever box was clicked.
        /// </summary>
        int DateClicktype;
        BackgroundWorker backgroundWorker1;
        /// <summary>
        /// The row clicked last, kept so the next click on a different row can clear its selection.
        /// </summary>
        ListViewItem oldItem;
        /// <summary>
        /// Reset to false each time the date popup opens; the calendar handler sets it to true so
        /// it acts on only one selection change per opening.
        /// </summary>
        bool checkSelect;
        public MyStock()
        {
            InitializeComponent();
            txtName.Text = VellaZa.Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + VellaZa.Properties.Settings.Default.Userid;
            width = System.Windows.SystemParameters.WorkArea.Width;
            double height = System.Windows.SystemParameters.WorkArea.Height;

            // The list fills the work area minus 200 units for the header and totals, e.g. a
            // 1040-high work area gives an 840-high list.
            lstproduct.Height = height - 200;
            grdorderheader.Width = width;

            mData = new List<INVENTORYCLS>();
            BackgroundWorkerForm();
            // In a custom date format the 0 and 1 are copied as literal text, so this always gives
            // the first day of the current month, e.g. 01-Mar-2024, while the to-date below gets
            // today's day.
            txtfromdate.Text = string.Format("{0:01-MMM-yyyy}",DateTime.Now);
            txttodate.Text = string.Format("{0:dd-MMM-yyyy}", DateTime.Now);
        }
        private void textbox1_MouseLeftButtonDownLadProduct(object sender, MouseButtonEventArgs e)
        {
            // Set before the worker starts so DoWork sends isDownload=1 and the completion handler
            // treats the reply as a message.
            isDownload = 1;
            try
            {
                // RunWorkerAsync throws while a fetch is still running; the catch swallows it, so
                // a click during a fetch has no effect.
                backgroundWorker1.RunWorkerAsync();
             

            }
            catch (Exception ex)
            {
               
            }
            
           
        }
        private void Button_Click_CancelDate(object sender, RoutedEventArgs e)
        {
            try
            {
                // Restores the hit-testing and full opacity that the date box clicks turned off
                // while the popup was open.
                IsHitTestVisible = true;
                Opacity = 1;
                popDate.IsOpen = false;

            }
            catch (Exception ex)
            {
                
            }
        }
        private void textbox1_MouseLeftButtonDownfDt(object sender, MouseButtonEventArgs e)
        {
            try
            {
                checkSelect = false;
                DateClicktype = 0;
                // Blocks clicks on the window and dims it while the popup is open; a calendar pick
                // or the cancel button turns this back.
                IsHitTestVisible = false;
                Opacity = 0.5;
                popDate.IsOpen = true;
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
                IsHitTestVisible = false;
                Opacity = 0.5;
                popDate.IsOpen = true;
            }
            catch (Exception ex)
            {

            }
        }
        private void Button_ClickSearch(object sender, RoutedEventArgs e)
        {
            try
            {
                
                    // Empties the shown rows and rebinds so the list goes blank until the
                    // completion handler binds the new results.
                    mData.Clear();
                    lstproduct.ItemsSource = null;
                    lstproduct.ItemsSource = mData;

                    Searchtxt = txtsearch.Text;
                    // If a fetch is already running this throws and the catch below swallows it,
                    // so the list stays cleared until that earlier fetch completes.
                    backgroundWorker1.RunWorkerAsync();
                    lstproduct.ItemsSource = mData;
            }
            catch (Exception ex)
            {
                
            }
           
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Logging out blanks every stored credential and saves the settings before showing the
            // login window, so a restart does not reuse the session.
            Properties.Settings.Default.Loginkey = "";
            Properties.Settings.Default.Name = "";
            Properties.Settings.Default.Mobile = "";
            Properties.Settings.Default.LoginID = "";
            Properties.Settings.Default.Userid = "";
            Properties.Settings.Default.Save();
            Login logon = new Login();
            logon.Show();
            this.Close();
        }
        private void BackgroundWorkerForm()
        {
            try
            {
                this.backgroundWorker1 = new BackgroundWorker();
                this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker1_DoWork);
                this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorker1_RunWorkerCompleted);
                // The first fetch starts as soon as the worker is built, using the dates the
                // constructor sets right after this call.
                this.backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            {

            }
           
        }
        private void BackgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                string Url = CommonFunction.BASE_URL + "viaGetMyStock";
                // Always requests page 1 with a page size of 1000; no further pages are requested.
                Int32 index = 1;
                Int32 pgSize = 1000;
                CategoryName = "";
                string fromDate = "",toDate = "";
                // Controls belong to the UI thread and reading them from the worker thread would
                // throw, so the progress bar and the three text boxes are handled inside this
                // Invoke, which waits until they have been read.
                this.Dispatcher.Invoke(() =>
                {
                    pgrinvoice.Visibility = Visibility.Visible;
                    fromDate = txtfromdate.Text;
                    toDate = txttodate.Text;
                    CategoryName = txtcategory.Text;

                });
                // Both IDs are always sent empty, so the request is filtered only by search text,
                // dates and category.
                string hdproductID = "", hdProductCatID = "";
                string my_id = Properties.Settings.Default.Userid;
                string my_key = Properties.Settings.Default.Loginkey;

                WebClient webClient = new WebClient();
                webClient.QueryString.Add("UserId", my_id);
                webClient.QueryString.Add("Tokenkey", my_key);
                webClient.QueryString.Add("searchTxt", Searchtxt.Trim());
                webClient.QueryString.Add("fromDate", fromDate);
                webClient.QueryString.Add("toDate", toDate);
                webClient.QueryString.Add("index", index.ToString());
                webClient.QueryString.Add("pgSize", pgSize.ToString());
                webClient.QueryString.Add("hdproductID", hdproductID);
                webClient.QueryString.Add("hdProductCatID", hdProductCatID);
                webClient.QueryString.Add("Catgory", CategoryName.Trim());
                webClient.QueryString.Add("isDownload", isDownload.ToString());
                // Blocks the worker thread until the reply arrives; a network or HTTP failure
                // throws and goes to the catch below, leaving e.Result unset.
                string result = webClient.DownloadString(Url);
                e.Result = result;

            }
            catch (System.Exception ex)
            {
                // Error handling goes back to the UI thread to hide the progress bar and show the
                // exception message.
                this.Dispatcher.Invoke(() =>
                {
                    pgrinvoice.Visibility = Visibility.Hidden;
                    MessageBox.Show(ex.Message);
                });
            }
        }
        private void BackgroundWorker1_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                // When DoWork caught an error, e.Result is null and this call throws; the catch
                // below swallows it, so only the isDownload reset at the end runs.
                string Result = e.Result.ToString();
                pgrinvoice.Visibility = Visibility.Hidden;

                // Replies of ten characters or fewer are ignored entirely, so the list and totals
                // keep their previous values.
                if (Result.Length > 10)
                {
                    if (isDownload == 1)
                    {
                        isDownload = 0;
                        MessageBox.Show(Result);
                    }
                    else
                    {
                        // The reply holds the header totals plus objList, one entry per product
                        // row.
                        MyStockPL MobjAccontLedger = JsonConvert.DeserializeObject<MyStockPL>(Result);
                        txtopeningqty.Text = MobjAccontLedger.openSALEQTYN.ToString("G29");
                        MobjAccontLedger.openSALEQTY = MobjAccontLedger.openSALEQTYN;
                        txtinqty.Text = MobjAccontLedger.PURQTY.ToString("G29");
                        // Math.Round with no mode rounds halves to even, so 2.5 shows as 2 and 3.5
                        // as 4.
                        txtinAmt.Text = Math.Round(MobjAccontLedger.PURAMT, 0).ToString("G29");
                        txtoutamt.Text = Math.Round(MobjAccontLedger.SALEAMT, 0).ToString("G29");
                        txtoutQty.Text = MobjAccontLedger.SALEQTY.ToString("G29");
                        txtbalqty.Text = MobjAccontLedger.ttBalQty.ToString("G29");
                        mData = MobjAccontLedger.objList;
                        // Fills the display strings the list binds to from the numeric fields of
                        // each row, with amounts rounded to whole numbers the same way as the
                        // totals.
                        for (var i = 0; i < mData.Count; i++)
                        {
                            mData[i].Opening = mData[i].openSALEQTY.ToString("G29");
                            mData[i].OpeningAmt = Math.Round(mData[i].openSALEAMT, 0).ToString("G29");
                            mData[i].In = mData[i].PURQTY.ToString("G29");
                            mData[i].InAmt = Math.Round(mData[i].PURAMT, 0).ToString("G29");
                            mData[i].Out = mData[i].SALEQTY.ToString("G29");
                            mData[i].OutAmt = Math.Round(mData[i].SALEAMT, 0).ToString("G29");
                            mData[i].Balance = mData[i].balQty.ToString("G29");
                            mData[i].BalanceAmt = Math.Round(mData[i].balAmt, 0).ToString("G29");

                        }
                        // Setting null first makes the ListView drop its old binding and show the
                        // new list.
                        lstproduct.ItemsSource = null; lstproduct.ItemsSource = mData;

                        // With more than ten rows the header borders get right margins growing
                        // from 2 to 20; with ten or fewer they are set back to zero.
                        if (mData.Count > 10)
                        {
                            brdcategory.Margin = new Thickness(0, 0, 2, 0);
                            brdproduct.Margin = new Thickness(0, 0, 6, 0);
                            brdopening.Margin = new Thickness(0, 0, 10, 0);
                            brdin.Margin = new Thickness(0, 0, 13, 0);
                            brdout.Margin = new Thickness(0, 0, 18, 0);
                            brdstockinhand.Margin = new Thickness(0, 0, 20, 0);
                        }
                        else
                        {
                            brdcategory.Margin = new Thickness(0);
                            brdproduct.Margin = new Thickness(0);
                            brdopening.Margin = new Thickness(0);
                            brdin.Margin = new Thickness(0);
                            brdout.Margin = new Thickness(0);
                            brdstockinhand.Margin = new Thickness(0);
                        }
                    }

                }

            }
            catch (System.Exception ex)
            {
                
            }
            // Runs after both success and a swallowed error, so the next plain fetch parses its
            // reply even if the download request failed.
            isDownload = 0;
        }
        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem myListViewItem = sender as ListViewItem;
            if (myListViewItem != null)
            {
               
                int selectedindex1 = -1;
                // A click on a row that is already selected leaves the selection as it is;
                // otherwise the row clicked before loses its selection and this row gains it.
                if (myListViewItem.IsSelected)
                {
                    selectedindex1 = lstproduct.SelectedIndex;
                }
                else
                {
                   if (oldItem != null)
                    {
                        oldItem.IsSelected = false;
                    }
                    myListViewItem.IsSelected = true;
                    selectedindex1 = lstproduct.SelectedIndex;
                }

                oldItem = myListViewItem;
                int Selcteindex = selectedindex1;
                int count = mData.Count();
               
            }
        }
        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // Removing the date below raises this event again; checkSelect is already true then,
            // so that second call does nothing until the popup is opened again.
            if (!checkSelect)
            {
                checkSelect = true;
              
                DateTime selectedDate = Convert.ToDateTime(cldate.SelectedDate);
                if (DateClicktype == 0)
                {
                    txtfromdate.Text = string.Format("{0:dd-MMM-yyyy}", selectedDate);
                }
                else if (DateClicktype == 1)
                {
                    txttodate.Text = string.Format("{0:dd-MMM-yyyy}", selectedDate);
                }
                // Clearing the pick lets the same date be chosen again next time and still raise
                // the event.
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);
               
                
                IsHitTestVisible = true;
                Opacity = 1;
                popDate.IsOpen = false;
            }
        }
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
            Settings settings = new Settings();
            settings.Show();
            this.Close();
        }

        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger cashIn = new CashLedger();
                cashIn.Show();
                this.Close();
            }
            catch (Exception ex)
            {
                
            }
            
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            // The string argument picks which bill type StockTransferInwards lists; each menu
            // entry passes its own code.
            StockTransferInwards HHistory = new StockTransferInwards("10");
            HHistory.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards HHistory = new StockTransferInwards("31");
            HHistory.Show();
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
            StockTransferInwards HHistory = new StockTransferInwards("8");
            HHistory.Show();
            this.Close();
        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens a fresh instance of this window, whose constructor starts a new fetch with
                // the default date range.
                MyStock mystock = new MyStock();
                mystock.Show();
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
                Pages.StockTransferInwards mystock = new Pages.StockTransferInwards("12");
                mystock.Show();
                this.Close();
            }
            catch (Exception ex)
            {
                
            }
            
        }
    }
}
