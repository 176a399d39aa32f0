/*
 * Shows a SKU-wise sales report: it fetches rows for a date range, search text and sort order from
 * a web endpoint on a BackgroundWorker, then binds them to a list with totals. The constructor
 * starts one fetch right away. The search button clears the list and fetches again. The download
 * handler runs the same worker with a flag that adds cmd=Download and shows the raw reply in a
 * message box. DoWork reads controls through the Dispatcher because it runs off the UI thread, and
 * RunWorkerCompleted hides the progress bars, fills the list and always resets the flag.
 */
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using WindowPosPL;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for SKUWiseSale.xaml
    /// </summary>
    public partial class SKUWiseSale : Window
    {
        /// <summary>
        /// Work area width, kept to stretch the header grid across the screen.
        /// </summary>
        double width;

        /// <summary>
        /// Copied from txtsearch only on a search click, so the worker thread reads a plain string;
        /// download requests reuse the text of the last search, not what the box holds now.
        /// </summary>
        string Searchtxt = "";

        /// <summary>
        /// Rows bound to lstproduct; replaced by the deserialized list after each successful fetch.
        /// </summary>
        List<WindowPosPL.POSSellingSKUCls> mData;
        DbConnection objSql;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;

        /// <summary>
        /// Set on the UI thread before RunWorkerAsync. It picks the progress bar, adds cmd=Download
        /// to the query and makes the completed handler show the reply as text instead of parsing
        /// it.
        /// </summary>
        bool download;
        /// <summary>
        /// Tells the shared calendar which box opened it: 0 writes txtfromdate, 1 writes txttodate.
        /// </summary>
        int DateClicktype;
        public SKUWiseSale()
        {
            InitializeComponent();
            objSql = new DbConnection(0);
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            width = SystemParameters.WorkArea.Width;
            double height = SystemParameters.WorkArea.Height;
            // Leaves 210 units for the header and totals, e.g. a work area 1040 high gives a list
            // 830 high.
            lstproduct.Height = height - 210;
            grdorderheader.Width = width;

            mData = new List<WindowPosPL.POSSellingSKUCls>();
            // The worker must exist before any handler checks IsBusy. This also starts the first
            // fetch; its Dispatcher.Invoke cannot run until the UI thread is free, so it reads the
            // dates set below.
            BackgroundWorkerForm();

            // Day, abbreviated month and four-digit year, the same format the calendar handler
            // writes and the text sent as fromDate and toDate.
            txtfromdate.Text = String.Format("{0:dd-MMM-yyyy}", DateTime.Now);
            txttodate.Text = String.Format("{0:dd-MMM-yyyy}", DateTime.Now);
        }
        
        private void Button_ClickSearch(object sender, RoutedEventArgs e)
        {
            try
            {
                if (backgroundWorker1.IsBusy)
                {
                    return;
                }
                // A search never carries the download flag, so its reply is parsed into the list.
                download = false;



                mData.Clear();
                // List<T> raises no change events, so the source is set to null and back to make
                // the list redraw empty.
                lstproduct.ItemsSource = null;
                lstproduct.ItemsSource = mData;

                Searchtxt = txtsearch.Text;
                // A click while a request is still running returns above, so it is dropped.
                backgroundWorker1.RunWorkerAsync();
                
                
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Logs out: blanks and saves the stored login fields, so the next request has no key, then
        /// opens the Login window.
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
        /// Attaches the two handlers once; calling this again would attach them twice and run each
        /// twice per fetch.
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
        /// Runs on a pool thread. It builds a GET query from the settings and controls and returns
        /// the raw reply string in e.Result.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {

                string fromDate = "";
                string toDate = "";
                string SortBy = "";

                // Invoke waits for the UI thread, so fromDate, toDate and SortBy are filled before
                // the query is built.
                this.Dispatcher.Invoke(new Action(() =>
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

                    var ComboboxItem = chkshortby.Text;

                    // Maps the four combobox texts to codes 1 to 4; any other text leaves SortBy
                    // empty and it is sent empty.
                    if (ComboboxItem == "Sale Amount DESC")
                    {
                        SortBy = "1";
                    }
                    else if (ComboboxItem == "Sale Amount ASC")
                    {
                        SortBy = "2";
                    }
                    else if (ComboboxItem == "Sale Count DESC")
                    {
                        SortBy = "3";
                    }
                    else if (ComboboxItem == "Sale Count ASC")
                    {
                        SortBy = "4";
                    }
                }));

                string UserID = Properties.Settings.Default.Userid;
                string Tocken = Properties.Settings.Default.Loginkey;

                WebClient worker = new WebClient();
                worker.QueryString.Add("Userid", UserID);
                worker.QueryString.Add("Tokenkey", Tocken);
                worker.QueryString.Add("buyerTxt", Searchtxt.Trim());
                worker.QueryString.Add("fromDate", fromDate);
                worker.QueryString.Add("toDate", toDate);
                worker.QueryString.Add("SortBy", SortBy);

                if (download)
                {
                    worker.QueryString.Add("cmd", "Download");
                }

                string str;
                str = "";

                // Any failure here is passed on to RunWorkerCompleted as e.Error.
                str = worker.DownloadString(CommonFunction.BASE_URL + "viaGetSkuWiseSale");

                e.Result = str;
                
            }
            catch (Exception ex) { throw; }


        }
        /// <summary>
        /// Opens the calendar for the from date. checkSelect is cleared so the next pick is
        /// applied, and the window is dimmed and made unclickable while the popup is open.
        /// </summary>
        private void textbox1_MouseLeftButtonDownfDt(object sender, MouseButtonEventArgs e)
        {
            try
            {
                checkSelect = false;
                DateClicktype = 0;
                IsHitTestVisible = false;
                Opacity = 0.5;

                popDate.IsOpen = true;
            }
            catch (Exception) { }
        }
        private void textbox1_MouseLeftButtonDownLadInvoice(object sender, MouseButtonEventArgs e)
        {
            // The flag is set only after this check, so a running search is never switched to
            // download handling partway through.
            if (backgroundWorker1.IsBusy)
            {
                return;
            }
            // Uses the dates and sort order shown now, with the search text from the last search
            // click.
            download = true;

            try
            {
                
                    backgroundWorker1.RunWorkerAsync();  
            }
            catch (Exception) { }

        }
        /// <summary>
        /// Same as the from-date handler, but the picked date goes to txttodate.
        /// </summary>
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
            catch (Exception) { }
        }
        /// <summary>
        /// Runs on the UI thread after DoWork ends, so controls are set directly here.
        /// </summary>
        private void BackgroundWorker1_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                string str;

                pgrinvoice.Visibility = System.Windows.Visibility.Hidden;
                pgrinvoicedwn.Visibility = System.Windows.Visibility.Hidden;
                // When DoWork failed, the error is shown and nothing else is updated. The finally
                // block still clears download.
                if (e.Error != null)
                {
                    System.Windows.MessageBox.Show(e.Error.Message);
                    return;
                }
                str = e.Result.ToString();
                if (download)
                {
                    System.Windows.MessageBox.Show(str);
                }
                else
                {
                    // Replies of ten characters or fewer count as no data: the list and totals
                    // keep their previous values.
                    if (str.Length > 10)
                    {
                        var mUserObject = JsonConvert.DeserializeObject<ReportCls>(str);

                        // With no row list the grid is left as it was, but the three totals below
                        // are still overwritten.
                        if (mUserObject.objSkuWise != null)
                        {
                            mData = mUserObject.objSkuWise;

                            int i = 0;

                            // Numbers rows from 1 and fills the display strings. An empty category
                            // falls back to the subcategory. Math.Round rounds halves to even, so
                            // 148.5 shows as 148 and 149.5 as 150.
                            foreach (POSSellingSKUCls p in mData)
                            {
                                i++;
                                p.Serial = i;
                                p.prdCategory = string.IsNullOrEmpty(p.prdCategory) ? p.prdSubCategory : p.prdCategory;
                                p.strMRP = Math.Round(p.MRP, 0).ToString("G29");
                                p.strqty = Math.Round(p.qty, 0).ToString("G29");
                                p.strnetAmt = Math.Round(p.netAmt, 0).ToString("G29");
                            }

                            lstproduct.ItemsSource = null;
                            lstproduct.ItemsSource = mData;
                            
                            // Row count comes from the list, while txtskuqty shows the server's
                            // productCount; the two can differ.
                            txttotalCount.Text = mData.Count.ToString();
                        }

                        txtskuqty.Text = mUserObject.productCount.ToString("");
                        txtbillqty.Text = Math.Round(mUserObject.qtySum,0).ToString("G29");
                        txtbillAmt.Text = Math.Round(mUserObject.netAmtSum,0).ToString("G29");
                    }
                }



            }
            catch (Exception ex)
            {
                // A reply that fails to parse is dropped silently, and the list keeps its previous
                // rows.
                return;
            }
            finally
            {
                // Runs on every path, including the error return, so the next run starts as a
                // search unless a download click sets the flag again.
                download = false;
            }
        }
        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
        }
        /// <summary>
        /// Guards against re-entry: removing the selected date below raises SelectedDatesChanged
        /// again, and the set flag makes that second call do nothing.
        /// </summary>
        bool checkSelect;
        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (checkSelect == false)
            {
                checkSelect = true;
                DateTime DT = Convert.ToDateTime(cldate.SelectedDate);
                if (DateClicktype == 0)
                {
                    txtfromdate.Text = String.Format("{0:dd-MMM-yyyy}", DT);
                }
                if (DateClicktype == 1)
                {
                    txttodate.Text = String.Format("{0:dd-MMM-yyyy}", DT);
                }
                // Clearing the selection means picking the same day next time still raises the
                // event.
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);
                IsHitTestVisible = true;
                Opacity = 1;
                popDate.IsOpen = false;
            }
        }

        /// <summary>
        /// Closes the calendar without changing either date and restores the window's opacity and
        /// clicks.
        /// </summary>
        private void Button_Click_CancelDate(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                IsHitTestVisible = true;
                Opacity = 1;
                popDate.IsOpen = false;
            }
            catch (Exception ex) { }
        }
        
        /// <summary>
        /// Each navigation handler below opens another window and closes this one, so only one main
        /// window stays open.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {

                PerformanceReport performance = new PerformanceReport();
                performance.Show();
                this.Close();
            }
            catch (Exception ex) { }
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
                CashLedger cashInHand = new CashLedger();
                cashInHand.Show();
                this.Close();
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Opens StockTransferInwards with "10"; the order-history, proforma and purchase buttons
        /// open the same class with other string arguments.
        /// </summary>
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            StockTransferInwards myorder = new StockTransferInwards("10");
            myorder.Show();
            this.Close();
        }

        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards myorder = new StockTransferInwards("31");
            myorder.Show();
            this.Close();
        }
        /// <summary>
        /// Returns to MainWindow, passing null and 0 to its constructor.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow home = new MainWindow(null, 0);
            home.Show();
            this.Close();
        }
        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards myorder = new StockTransferInwards("8");
            myorder.Show();
            this.Close();
        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock mystock = new MyStock();
                mystock.Show();
                this.Close();
            }
            catch (Exception ex) { }
        }

        private void Button_Click_OpenMyPurchase(object sender, RoutedEventArgs e)
        {
            try
            {
                StockTransferInwards mypurchase = new StockTransferInwards("12");
                mypurchase.Show();
                this.Close();
            }
            catch (Exception ex) { }
        }
    }
}
