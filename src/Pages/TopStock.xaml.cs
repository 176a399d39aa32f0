/*
 * Shows a report of top-selling stock items for a date range, fetched from a web service and
 * listed in a ListView. A BackgroundWorker carries every request: DoWork reads the date boxes,
 * sort choice and search text through the Dispatcher, calls the service with the saved user id and
 * token, and passes back the raw reply; RunWorkerCompleted either shows the reply as a message
 * (download mode) or parses it as JSON and rebinds the list. The download flag and the mData list
 * are shared by the search, download and completion handlers, and the flag is cleared after every
 * completed run. A calendar popup fills the from and to date boxes, and most other button handlers
 * log out or open another window and close this one.
 */
using MaterialDesignThemes.Wpf;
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
    public partial class TopStock : Window
    {
        /// <summary>
        /// Copied from the search box on the UI thread before each search, so the worker thread
        /// never reads the TextBox itself; empty on the first load.
        /// </summary>
        string Searchtxt = "";
        private double width;
        /// <summary>
        /// Rows currently bound to lstproduct: cleared before a new search and replaced by the
        /// parsed list after each successful report.
        /// </summary>
        private List<WindowPosPL.sellingProductLst> mData;
        DbConnection objSql;
        BackgroundWorker backgroundWorker1;
        /// <summary>
        /// True only for a download request: it picks the progress bar and adds cmd=Download in
        /// DoWork, makes RunWorkerCompleted show the raw reply instead of the list, and is reset in
        /// that method's finally block.
        /// </summary>
        private Boolean download = false;
        /// <summary>
        /// 0 when the popup was opened from the from-date box, 1 from the to-date box;
        /// MonthlyCalendar_SelectedDatesChanged writes the picked date into the matching box.
        /// </summary>
        int DateClicktype;
        /// <summary>
        /// Guards the calendar handler against re-entering when it removes the selection itself;
        /// set to false each time the popup opens.
        /// </summary>
        Boolean checkSelect;

        public TopStock()
        {
            InitializeComponent();
            objSql = new DbConnection(0);

            //USER NAME 
            txtName.Text = VellaZa.Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + VellaZa.Properties.Settings.Default.Userid;

            //LIST HEIGHT
            width = System.Windows.SystemParameters.WorkArea.Width;
            double h1 = System.Windows.SystemParameters.WorkArea.Height;            
            // The list gets the work area height less 210 pixels, e.g. a 1040-pixel work area
            // gives a list 830 pixels high; the header grid below is 40 pixels narrower than the
            // work area.
            lstproduct.Height = h1 - 210;
            width = width - 40;
            grdorderheader.Width = width;

            mData = new List<WindowPosPL.sellingProductLst>();
            // Starts the first report at once. DoWork reads the date boxes through
            // Dispatcher.Invoke, which waits for the UI thread, so the dates set below are already
            // in place when they are read.
            BackgroundWorkerForm();

            //DATED
            txtfromdate.Text = String.Format("{0:01-MMM-yyyy}", DateTime.Now);
            txttodate.Text = String.Format("{0:dd-MMM-yyyy}", DateTime.Now);

          
        }
        private void Button_ClickSearch(Object sender, RoutedEventArgs e)
        {
            try
            {
                // RunWorkerAsync throws if the worker is still running, so a click during a
                // request is ignored.
                if (backgroundWorker1.IsBusy)
                    return;
                download = false;
                mData.Clear();
                // Setting ItemsSource to null before the same list makes the ListView re-read it,
                // since a List raises no change events; here it empties the view before the
                // request.
                lstproduct.ItemsSource = null;
                lstproduct.ItemsSource = mData;
                Searchtxt = txtsearch.Text;                
                backgroundWorker1.RunWorkerAsync();

            }
            catch (Exception) { }
        }
        /// <summary>
        /// Logs out: clears the saved session and user settings, saves them, then opens Login and
        /// closes this window.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.Loginkey = "";
            Properties.Settings.Default.Name = "";
            Properties.Settings.Default.Mobile = "";
            Properties.Settings.Default.LoginID = "";
            Properties.Settings.Default.Userid = "";
            Properties.Settings.Default.Save();
            Login wnd = new Login();
            wnd.Show();
            this.Close();
        }
        #region RESPONDING SCREEN  
        private void BackgroundWorkerForm()
        {
            try
            {
                backgroundWorker1 = new BackgroundWorker();
                backgroundWorker1.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWork);
                backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker1_RunWorkerCompleted);
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception)
            {

            }
        }
        private void BackgroundWorker1_DoWork(object sender,
                        DoWorkEventArgs e)
        {
            try
            {
                string fromDate = "";
                string toDate = "";
                string SortBy = "";

                // Controls belong to the UI thread, so their values are copied into locals inside
                // Invoke and used after it returns.
                this.Dispatcher.Invoke(() =>
                {
                    if (download == true)
                    { pgrinvoicedwn.Visibility = Visibility.Visible; }
                    else { pgrinvoice.Visibility = Visibility.Visible; }

                    fromDate = txtfromdate.Text;
                    toDate = txttodate.Text;
                    var shortby = chkshortby.Text;

                    // Only these two sort texts map to a code; any other choice leaves SortBy
                    // empty and it is sent as an empty parameter.
                    switch (shortby)
                    {
                        case "Count DESC":
                            SortBy = "2";
                            break;
                        case "Count ASC":
                            SortBy = "1";
                            break;
                        default:
                            break;
                    }

                });


                String userid = Properties.Settings.Default.Userid;
                String token = Properties.Settings.Default.Loginkey;
                
                // QueryString entries are appended to the URL that DownloadString requests, so
                // every value travels as a GET parameter.
                System.Net.WebClient wc = new System.Net.WebClient();
                wc.QueryString.Add("Userid", userid);
                wc.QueryString.Add("Tokenkey", token);
                wc.QueryString.Add("buyerTxt", Searchtxt.Trim());
                wc.QueryString.Add("fromDate", fromDate);
                wc.QueryString.Add("toDate", toDate);
                wc.QueryString.Add("SortBy", SortBy);

                if (download == true) { 
                    wc.QueryString.Add("cmd", "Download");
                    
                }
                String Response = "";
                Response = wc.DownloadString(CommonFunction.BASE_URL + "viaGetTopStocks");
                // The raw reply is handed to RunWorkerCompleted. If the call throws, the exception
                // is passed on to RunWorkerCompleted as Error.
                e.Result = Response;  

            }
            catch (Exception)
            {
                throw;
            }
        }

        #region DATE POPUP CONTROL       
        /// <summary>
        /// Opens the calendar popup for the from date: the window is dimmed and takes no input
        /// until a date is picked or the popup is cancelled.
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
            {
            }
        }
        /// <summary>
        /// Same request path as a search but in download mode; it sends the text from the last
        /// search, not the current box, with the current dates and sort.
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
        /// <summary>
        /// Same as the from-date handler, but the picked date goes to the to-date box.
        /// </summary>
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
            {
            }

        }
        #endregion
        private void BackgroundWorker1_RunWorkerCompleted(object sender,
                                RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The progress bars are hidden first; a failed request shows its error and stops
                // here.
                pgrinvoice.Visibility = Visibility.Collapsed;
                pgrinvoicedwn.Visibility = Visibility.Collapsed;
                // Reading e.Result when Error is set throws, so the method returns before touching
                // it.
                if (e.Error != null)
                {
                    MessageBox.Show(e.Error.Message);
                    return;
                }
                string contents = e.Result.ToString();
                if (download == true)
                {
                    // In download mode the raw reply is shown as is and the list is left
                    // unchanged.
                    MessageBox.Show(contents);

                }
                else if (contents.Length > 10)
                {
                   
                    // Replies of 10 characters or fewer are not parsed and leave the list as it
                    // was; longer ones are read as a ReportCls JSON object.
                    ReportCls objreportsummary = JsonConvert.DeserializeObject<ReportCls>(contents);
                    if (objreportsummary.objtopsellingproduct != null)
                    {
                        // The parsed list replaces mData, so the next search clears this instance.
                        mData = objreportsummary.objtopsellingproduct;

                        // Serial numbers start at 1 in reply order, so three rows get 1, 2 and 3;
                        // strttQty keeps a text copy of each quantity.
                        int i = 0;
                        foreach (sellingProductLst objsellingProduct in mData)
                        {
                            i = i + 1;
                            objsellingProduct.Serial = i;
                            objsellingProduct.strttQty = objsellingProduct.ttQty.ToString();                            
                        }
                        txtbillqty.Text = objreportsummary.totalQuantity.ToString();
                        // As in Button_ClickSearch, the null step forces the ListView to show the
                        // new rows.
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
                // Runs on success, on a request error and on a parse failure alike, so the next
                // request is a list request unless the download handler sets the flag again.
                download = false;
            }

            
            
        }
        #endregion

        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;

        }
        #region DATE COMMON FUNCTION
        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // Removing the selection below raises this event again; checkSelect makes that second
            // call do nothing until a date popup is reopened.
            if (checkSelect == false)
            {
                checkSelect = true;           

                DateTime dt = Convert.ToDateTime(cldate.SelectedDate);

                if (DateClicktype == 0)
                {
                    txtfromdate.Text = String.Format("{0:dd-MMM-yyyy}", dt);

                }
                else if (DateClicktype == 1)
                {
                    txttodate.Text = String.Format("{0:dd-MMM-yyyy}", dt);
                }
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popDate.IsOpen = false;
            }

        }
        /// <summary>
        /// Closes the popup without changing either date and restores the dimmed window.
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
            {
            }
        }
        #endregion


        /// <summary>
        /// Like the navigation handlers below, opens another window and closes this one.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                PerformanceReport wnd = new PerformanceReport();
                wnd.Show();
                this.Close();
            }
            catch (Exception)
            {

            }

        }

        

        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger wnd = new Ledger();
            wnd.Show();
            this.Close();
        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings wnd = new Settings();
            wnd.Show();
            this.Close();
        }

        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger wnd = new CashLedger();
                wnd.Show();
                this.Close();
            }
            catch (Exception)
            {
            }

        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            // The same StockTransferInwards window is opened by four handlers, each passing a
            // different string code as given.
            StockTransferInwards wnd = new StockTransferInwards("10");
            wnd.Show();
            this.Close();
        }

        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards wnd = new StockTransferInwards("31");
            wnd.Show();
            this.Close();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow wnd = new MainWindow(null, 0);
            wnd.Show();
            this.Close();
        }

        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards wnd = new StockTransferInwards("8");
            wnd.Show();
            this.Close();
        }

        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock wnd = new MyStock();
                wnd.Show();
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
                StockTransferInwards wnd = new StockTransferInwards("12");
                wnd.Show();
                this.Close();
            }
            catch (Exception)
            {
            }

        }


    }
}
