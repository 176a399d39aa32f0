/*
 * Lists bills of one type, fetched from the server for a date range and optional buyer text, and
 * lets the user export them or open one bill. The type is set by the Billtype code passed to the
 * constructor. The constructor labels the page for that code and starts a BackgroundWorker at
 * once, so the list loads when the window opens. Search and the two export clicks set the shared
 * fields download, cmd and Searchtxt, then rerun the same worker. DoWork reads those fields and
 * the date boxes; RunWorkerCompleted either shows the export reply or turns the JSON into
 * OrderHistoryPL rows and totals.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowPosPL;
using Newtonsoft.Json;
using System.Windows.Markup;
using System.ComponentModel;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using VellaZa.Pages;
using System.Printing;
using System.Windows.Threading;



namespace VellaZa.Pages
{
    public partial class StockTransferInwards : Window
    {

        /// <summary>
        /// Server bill-type code as text. It picks the page labels, goes to the server as the
        /// Billtype query value, and changes row typing and the arguments of the details window.
        /// </summary>
        string Billtype = "";
        /// <summary>
        /// Work-area width less a 15-unit margin, applied to the header grid.
        /// </summary>
        double width;
        /// <summary>
        /// Rows bound to lstproduct. They are cleared and refilled in place, so the list must be
        /// rebound before changes show.
        /// </summary>
        List<OrderHistoryPL> mData;
        /// <summary>
        /// Shared by the initial load, search and both exports. Only one run may be active at a
        /// time, so callers check IsBusy first.
        /// </summary>
        private BackgroundWorker backgroundWorker1;
        /// <summary>
        /// True while an export runs. It selects the export endpoint and the second progress bar,
        /// and makes the reply show as a message instead of being parsed.
        /// </summary>
        bool download;
        /// <summary>
        /// Sent as the cmd query value: empty for the first load, then "Download" or "ProdTxLst"
        /// after an export click.
        /// </summary>
        string cmd = "";
        /// <summary>
        /// Copy of the search box taken on the UI thread before the worker starts, because DoWork
        /// runs off that thread.
        /// </summary>
        string Searchtxt = "";
        /// <summary>
        /// Row selected by the last click; it is deselected when another row is clicked.
        /// </summary>
        private ListViewItem oldItem;
        /// <summary>
        /// Which date box the popup fills: 0 for the from-date, 1 for the to-date.
        /// </summary>
        int DateClicktype;
        /// <summary>
        /// Stops the calendar handler from acting twice for one pick; see
        /// MonthlyCalendar_SelectedDatesChanged.
        /// </summary>
        bool checkSelect;

        #region Constructor 

        /// <summary>
        /// Labels the page for its Billtype code, sizes the list to the screen and starts the first
        /// load. Codes not matched below, such as "8", fall through to the plain Sale labels.
        /// </summary>
        public StockTransferInwards(string Billtype)
        {
            InitializeComponent();

            this.Billtype = Billtype;
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;

            width = SystemParameters.WorkArea.Width;
            double height = SystemParameters.WorkArea.Height;

            // Leaves 210 units of the work-area height for the rows above and below the list.
            lstproduct.Height = height - 210;
            width = width - 15;

            grdorderheader.Width = width;
            mData = new List<OrderHistoryPL>();

            // Starts the first load with download false and cmd empty. The date boxes are filled
            // further down, but DoWork's dispatcher call can only run once the UI thread is free,
            // which is after this constructor has set them.
            BackgroundWorkerForm();

            if (Billtype == "5")
            {
                txtpageName.Text = "Proforma";
                txtbilltype.Text = "Proforma No.";
                txtinvoiceDwn.Text = "Proforma List To Excel";
                txtPrdDwn.Text = "Product List To Excel";
            }
            else if (Billtype == "10")
            {
                txtpageName.Text = "Active Order";
                txtbilltype.Text = "Order No.";
                txtinvoiceDwn.Text = "Order List To Excel";
                txtPrdDwn.Text = "Product List To Excel";
            }
            else if (Billtype == "31")
            {
                txtpageName.Text = "Draft Order";
                txtbilltype.Text = "Draft No.";
                txtinvoiceDwn.Text = "Draft List To Excel";
                txtPrdDwn.Text = "Product List To Excel";
            }
            else if (Billtype == "29")
            {
                txtpageName.Text = "Sale Return";
                txtbilltype.Text = "Sale Return No.";
                txtinvoiceDwn.Text = "Sale Return List To Excel";
                txtPrdDwn.Text = "Product List To Excel";
            }
            else if (Billtype == "18")
            {
                // Only the purchase-return page shows this button, which opens MainWindow.
                btnpurchasereturn.Visibility = Visibility.Visible;
                txtpageName.Text = "Purchase Return";
                txtbilltype.Text = "Purchase Rtn No.";
                txtinvoiceDwn.Text = "Purchase Return List To Excel";
                txtPrdDwn.Text = "Product List To Excel";
            }
            else if (Billtype == "270")
            {
                txtpageName.Text = "Stock Transfer (Outwards)";
                txtbilltype.Text = "Invoice No.";
                txtinvoiceDwn.Text = "Sale List To Excel";
                txtPrdDwn.Text = "Product List To Excel";
            }
            else if(Billtype == "271")
            {
                txtpageName.Text = "Stock Transfer (Inwards)";
                txtbilltype.Text = "Invoice No.";
                txtinvoiceDwn.Text = "Sale List To Excel";
                txtPrdDwn.Text = "Product List To Excel";
            }
            else if (Billtype == "12") { txtpageName.Text = "Purchase"; txtbilltype.Text = "Purchase No."; txtinvoiceDwn.Text = "Purchase List To Excel"; txtPrdDwn.Text = "Product List To Excel"; }
            
            else
            {
                txtpageName.Text = "Sale";
                txtbilltype.Text = "Invoice No.";
                txtinvoiceDwn.Text = "Sale List To Excel";
                txtPrdDwn.Text = "Product List To Excel";
            }

            // The literal 01 in the format fixes the day, so the from-date is the first of the
            // current month while the to-date is today.
            txtfromdate.Text = string.Format("{0:01-MMM-yyyy}", DateTime.Now);
            txttodate.Text = string.Format("{0:dd-MMM-yyyy}", DateTime.Now);
            // The Excel export panel is shown only to users whose access roles include slInvcDwn.
            if (CommonFunction.checkAccessRole(VellaZa.Properties.Settings.Default.accessRoles, "slInvcDwn"))
                stkexcel.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// Opens MainWindow with null and 0, then closes this list.
        /// </summary>
        private void Button_ClickPurchasereturn(object sender, RoutedEventArgs e)
        {
            try
            {

                MainWindow addpurchaseReturn = new MainWindow(null, 0);
                addpurchaseReturn.Show();
                Close();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Runs a new list query with the current search text. The click is ignored while any load
        /// or export is running.
        /// </summary>
        private void Button_ClickSearch(object sender, RoutedEventArgs e)
        {
            try
            {
                if (backgroundWorker1.IsBusy)
                    return;
                download = false;
                // Emptying the list and rebinding clears the view at once. The null step is needed
                // because assigning the same list again would not refresh it.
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


        /// <summary>
        /// Logs out by blanking the stored login key, name, mobile, login id and user id. It saves
        /// the settings so the blanks persist, then returns to the Login window.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.Loginkey = "";
            Properties.Settings.Default.Name = "";
            Properties.Settings.Default.Mobile = "";
            Properties.Settings.Default.LoginID = "";
            Properties.Settings.Default.Userid = "";
            Properties.Settings.Default.Save();

            Login loginPage = new Login();
            loginPage.Show();
            Close();
        }


        /// <summary>
        /// Wires DoWork and RunWorkerCompleted once and starts the first run; every later run
        /// reuses this worker.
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
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Runs on a worker thread. It fetches the list or an export as one string and hands it to
        /// RunWorkerCompleted through e.Result.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                String fromDate = "", toDate = "";
                // Controls belong to the UI thread, so the progress bar and the date texts are
                // reached through the dispatcher. Invoke blocks until the dates have been read.
                this.Dispatcher.Invoke(() =>
                {
                    if (download)
                        pgrinvoicedwn.Visibility = Visibility.Visible;
                    else
                        pgrinvoice.Visibility = Visibility.Visible;

                    fromDate = txtfromdate.Text;
                    toDate = txttodate.Text;

                });

                string userId = Properties.Settings.Default.Userid;
                string tokenkey = Properties.Settings.Default.Loginkey;

                // All values are sent as query-string parameters on a GET. The dates go as the
                // displayed dd-MMM-yyyy text, and the search text is trimmed.
                WebClient client = new WebClient();
                client.QueryString.Add("Userid", userId);
                client.QueryString.Add("Tokenkey", tokenkey);
                client.QueryString.Add("buyerTxt", Searchtxt.Trim());
                client.QueryString.Add("Billtype", Billtype);
                client.QueryString.Add("fromDate", fromDate);
                client.QueryString.Add("toDate", toDate);
                client.QueryString.Add("cmd", cmd);
                String result = "";

                // Exports call viaGetInvoiceExport, whose reply is only shown as text. The list
                // calls viaGetInvoiceList, whose reply is parsed as JSON.
                if (download)
                {
                    result = client.DownloadString(CommonFunction.BASE_URL + "viaGetInvoiceExport");
                }
                else
                {
                    result = client.DownloadString(CommonFunction.BASE_URL + "viaGetInvoiceList");
                }

                // When the request throws, e.Result is never set; the error is passed on and the
                // completion handler hides the progress bar and shows it.
                e.Result = result;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Opens the calendar popup for the from-date. The window is dimmed and takes no input
        /// until a date is picked or the popup is cancelled.
        /// </summary>
        private void textbox1_MouseLeftButtonDownfDt(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Resetting checkSelect lets the next calendar change be handled.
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
        /// Requests the bill list export (cmd "Download") for the current dates and the last
        /// searched text, not what is in the box now. The click is ignored while the worker is
        /// busy.
        /// </summary>
        private void textbox1_MouseLeftButtonDownLadInvoice(object sender, MouseButtonEventArgs e)
        {
            if (backgroundWorker1.IsBusy)
                return;
            download = true;
            cmd = "Download";
            backgroundWorker1.RunWorkerAsync();
        }

        /// <summary>
        /// Works like the bill export, but sends cmd "ProdTxLst" for the product list.
        /// </summary>
        private void textbox1_MouseLeftButtonDownLadProduct(object sender, MouseButtonEventArgs e)
        {
            if (backgroundWorker1.IsBusy)
                return;
            download = true;
            cmd = "ProdTxLst";
            backgroundWorker1.RunWorkerAsync();
        }

        /// <summary>
        /// Works like the from-date click, but the picked date goes to the to-date box.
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
        /// Runs back on the UI thread and hides both progress bars. It then reports a failure,
        /// shows an export reply as a message, or builds rows and totals from the list JSON.
        /// </summary>
        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                pgrinvoice.Visibility = Visibility.Hidden;
                pgrinvoicedwn.Visibility = Visibility.Hidden;
                // A request that threw arrives as e.Error. A null result is handled the same way,
                // with a general message.
                if (e.Error != null || e.Result == null)
                {
                    MessageBox.Show(e.Error != null ? e.Error.Message : "Unable to load data. Please try again.");
                    return;
                }
                var values = e.Result.ToString();
                if (download)
                {
                    MessageBox.Show(values);
                }
                else
                {
                    // A reply of 10 characters or fewer is not parsed, and the list stays empty.
                    if (values.Length > 10)
                    {
                        var result = JsonConvert.DeserializeObject<BillingTBList>(values);
                        // Without objBillLst the rows stay cleared, and the footer totals keep
                        // their previous values.
                        if(result.objBillLst!=null)
                        {       
                            
                            decimal confirmedQty = 0;
                            decimal notconfirmedQty = 0;

                            // Sr numbers the rows from 1 in the order the server sent them.
                            int Srcount = 0;
                            foreach (var data in result.objBillLst)
                            {
                                Srcount++;
                                var ordHis = new OrderHistoryPL();
                                ordHis.Sr = Srcount;
                                // Each quantity is rounded to 2 places before it is added, so the
                                // footer total is the sum of the shown values. G29 drops trailing
                                // zeros, e.g. 3.50 shows as 3.5.
                                confirmedQty = confirmedQty + Math.Round(data.ConfirmedQty, 2);
                                notconfirmedQty = notconfirmedQty + Math.Round(data.notConfirmedQty, 2);
                                ordHis.ConfirmedQty = Math.Round(data.ConfirmedQty, 2).ToString("G29");
                                ordHis.notConfirmedQty = Math.Round(data.notConfirmedQty, 2).ToString("G29");


                                if (!string.IsNullOrEmpty(data.keyCmpName))
                                {
                                    ordHis.BuyerCompany = data.keyCmpName;
                                }
                                else
                                {
                                    ordHis.BuyerCompany = string.Empty;
                                }

                                if (!string.IsNullOrEmpty(data.customerName))
                                {
                                    ordHis.KeyContact = data.customerName;
                                }
                                else
                                {
                                    ordHis.KeyContact = string.Empty;
                                }

                                // OrderId keeps the server's sr even when InvoiceNo shows the
                                // invoice number. The details window is opened with OrderId.
                                ordHis.CreateDate = string.Format("{0:dd-MMM-yyyy HH:mm}", data.billDate);
                                ordHis.OrderId = data.sr.ToString();

                                // In both branches the shown number is invoiceNumber, or sr when
                                // that is empty.
                                if (data.billType == 0 || data.billType == 1 || data.billType == 6)
                                {
                                    if (string.IsNullOrEmpty(data.invoiceNumber))
                                    {
                                        ordHis.InvoiceNo = data.sr.ToString();
                                    }
                                    else
                                    {
                                        ordHis.InvoiceNo = data.invoiceNumber;
                                    }
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(data.invoiceNumber))
                                    {
                                        ordHis.InvoiceNo = data.sr.ToString();
                                    }
                                    else
                                    {
                                        ordHis.InvoiceNo = data.invoiceNumber;
                                    }

                                }

                                // On the purchase-return page every row is typed "Purchase
                                // Return". Otherwise the type name comes from
                                // CommonFunction.saleInvoiceType for the row's billType.
                                if (Billtype == "18")
                                    ordHis.Type = "Purchase Return";
                                else
                                    ordHis.Type = CommonFunction.saleInvoiceType(data.billType); 
                                // An empty store name falls back to the company name.
                                if (!string.IsNullOrEmpty(data.storeName))
                                {
                                    ordHis.SellerBranch = data.storeName;
                                }
                                else
                                {
                                    ordHis.SellerBranch = data.cmpName;
                                }
                                // Type 11 quantities get a leading minus, so the footer sum
                                // subtracts them. E.g. rows of 5 and 2, the second of type 11,
                                // total 3.
                                if(data.billType==11)
                                {
                                    ordHis.BillQt = "-" + data.proQuant.ToString();
                                }
                                else
                                    ordHis.BillQt = data.proQuant.ToString();
                                // The amount column takes paidAmt for type 2, tdsAmt for type 4
                                // and ttBilAmt for every other type.
                                if (data.billType == 2)
                                {
                                    ordHis.BillAmt = data.paidAmt.ToString("G29");
                                }
                                else if (data.billType == 4)
                                {
                                    ordHis.BillAmt = data.tdsAmt.ToString("G29");
                                }
                                else if (data.billType == 11)
                                {
                                    ordHis.BillAmt = data.ttBilAmt.ToString("G29");
                                }
                                else
                                {
                                    ordHis.BillAmt = data.ttBilAmt.ToString("G29");
                                }

                                mData.Add(ordHis);
                            }
                            // Totals parse the row strings back to decimal and round to whole
                            // numbers using banker's rounding, e.g. 12.5 shows as 12 and 13.5 as
                            // 14.
                            txtbillqty.Text = Math.Round(mData.Sum(d => Convert.ToDecimal(d.BillQt))).ToString();
                            txtbillAmt.Text = Math.Round(mData.Sum(d => Convert.ToDecimal(d.BillAmt))).ToString();

                            txtconfirmedqty.Text = Math.Round(confirmedQty, 2).ToString("G29");
                            txtunconfirmedqty.Text = Math.Round(notconfirmedQty, 2).ToString("G29");
                            // Rebinding through null makes the list show the rows added to the
                            // same List instance.
                            lstproduct.ItemsSource = null;
                            lstproduct.ItemsSource = mData;
                            txttotalCount.Text = mData.Count.ToString();

                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// A click selects the row and clears the previous selection. It then opens that row's
        /// details window, using the row's index into mData, and closes this list.
        /// </summary>
        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
            if (item != null)
            {
                int selectionCount = -1;
                if (item.IsSelected)
                {
                    selectionCount = lstproduct.SelectedIndex;
                }
                else
                {
                    if (oldItem != null)
                    {
                        oldItem.IsSelected = false;
                    }
                    item.IsSelected = true;
                    selectionCount = lstproduct.SelectedIndex;
                }

                oldItem = item;

                // SelectedIndex matches positions in mData because lstproduct is bound to mData.
                if (selectionCount < mData.Count())
                {
                 // Stock transfer inwards ("271") and purchases ("12") pass the invoice number,
                 // which opens the details window in purchase mode; other types pass an empty one.
                 if (Billtype == "271" || Billtype == "12")
                    {
                        InvoiceDetails invoiceDetails = new InvoiceDetails(mData[selectionCount].OrderId, mData[selectionCount].InvoiceNo);
                        invoiceDetails.Show();
                    }                      
                 else
                    {
                        InvoiceDetails invoiceDetails = new InvoiceDetails(mData[selectionCount].OrderId,"");
                        invoiceDetails.Show();
                    }
                

                   // The list window closes once the details window has been shown.
                   Close();
                }
            }
        }
        #endregion

        #region Date popup
        /// <summary>
        /// Writes the picked date into the box chosen by DateClicktype. It then clears the calendar
        /// selection and closes the popup.
        /// </summary>
        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!checkSelect)
            {
                // Set first because removing the selection below raises this event again; that
                // second call sees true and does nothing.
                checkSelect = true;
                DateTime SelectedDate = Convert.ToDateTime(cldate.SelectedDate);
                if (DateClicktype == 0)
                {
                    txtfromdate.Text = string.Format("{0:dd-MMM-yyyy}", SelectedDate);

                }
                else if (DateClicktype == 1)
                {
                    txttodate.Text = string.Format("{0:dd-MMM-yyyy}", SelectedDate);
                }
                // Clearing the selection means that picking the same date next time still raises
                // the event.
                this.cldate.SelectedDates.Remove(this.cldate.SelectedDates[0]);
                this.IsHitTestVisible = true;
                this.Opacity = 1; ;
                popDate.IsOpen = false;

            }
        }

        /// <summary>
        /// Closes the date popup without changing either date, and restores the window's input and
        /// opacity.
        /// </summary>
        private void Button_Click_CancelDate(object sender, RoutedEventArgs e)
        {
            try
            {
                this.IsHitTestVisible = true;
                this.Opacity = 1; ;
                popDate.IsOpen = false;
            }
            catch (Exception ex)
            {

            }
        }
        #endregion


        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                PerformanceReport performanceReport = new PerformanceReport();
                performanceReport.Show();
                Close();
            }
            catch (Exception ex)
            {

            }
        }

        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger ledger = new Ledger();
            ledger.Show();
            Close();
        }

        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings setQr_Code = new Settings();
            setQr_Code.Show();
            Close();
        }

        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger cashInHandPage = new CashLedger();
                cashInHandPage.Show();
                Close();

            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Reopens this page with code "10", labelled Active Order.
        /// </summary>
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            StockTransferInwards ordActive = new StockTransferInwards("10");
            ordActive.Show();
            Close();
        }

        /// <summary>
        /// Opens code "31", which the constructor labels Draft Order.
        /// </summary>
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards ordActive = new StockTransferInwards("31");
            ordActive.Show();
            Close();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainPage = new MainWindow(null, 0);
            mainPage.Show();
            Close();
        }
        /// <summary>
        /// Code "8" matches no label branch, so the page shows as Sale.
        /// </summary>
        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards ordHis = new StockTransferInwards("8");
            ordHis.Show();
            Close();
        }

        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock myStockPage = new MyStock();
                myStockPage.Show();
                Close();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Code "12" opens the Purchase page, where opening a row also passes the invoice number.
        /// </summary>
        private void Button_Click_OpenMyPurchase(object sender, RoutedEventArgs e)
        {
            try
            {
                StockTransferInwards myPurchasePage = new StockTransferInwards("12");
                myPurchasePage.Show();
                Close();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
