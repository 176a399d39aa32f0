/*
 * Shows a day-end sales summary for one date. The constructor stores the date and starts a
 * background worker. The worker calls the viaGetDayEndReport endpoint with the saved user id,
 * login key and that date. On completion, the JSON reply is read into DayEndReportPL. Its figures
 * fill the window's text blocks and up to three lists, and the day-end status setting is updated
 * when the date matches the saved day-end date. When the reply asks for it, the report text is
 * saved to a file and uploaded by FTP. Other buttons print the flow document or open another
 * window and close this one.
 */
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using WindowPosPL;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for DayEndReport.xaml
    /// </summary>
    public partial class DayEndReport : Window
    {
        /// <summary>
        /// Created and started once, from the constructor; its DoWork and RunWorkerCompleted
        /// handlers carry the download and the display.
        /// </summary>
        BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Holds the date text exactly as passed in; it is sent as the query value, shown in
        /// txtdate and parsed for the day-end status check.
        /// </summary>
        public string fromDate = "";
        public DayEndReport(string fromDate)
        {
            InitializeComponent();
            // Must be assigned before the worker starts, because DoWork reads this field from
            // another thread.
            this.fromDate = fromDate;
            BackgroundWorkerForm();
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
        }
        private void BackgroundWorkerForm()
        {
            try
            {
                backgroundWorker1 = new BackgroundWorker();
                backgroundWorker1.DoWork += BackgroundWorker1_DoWork; //hear BackgroundWorker1_DoWork is a function         
                backgroundWorker1.RunWorkerCompleted += BackgroundWorkerOutlet_RunWorkerCompleted;
                // Returns at once; the download runs on a pool thread and RunWorkerCompleted later
                // runs back on the UI thread.
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            {
            }
        }
        private void PrintSimpleTextButton_Click(object sender, RoutedEventArgs e)
        {
            var pd = new PrintDialog();
            if (pd.ShowDialog() == true)
            {
                // Sizing the page to the printer's printable area makes the paginator split the
                // flow document into printer-sized pages.
                flowDocument.PageHeight = pd.PrintableAreaHeight;
                flowDocument.PageWidth = pd.PrintableAreaWidth;
                IDocumentPaginatorSource idpSource = flowDocument;
                pd.PrintDocument(idpSource.DocumentPaginator, "Printing Invoice...");
            }
        }

        void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // DoWork runs off the UI thread, so the progress indicator has to be shown through
                // the Dispatcher.
                Dispatcher.Invoke(() => { pgrinvoice.Visibility = Visibility.Visible; });
                String Userid = Properties.Settings.Default.Userid;
                String Tokenkey = Properties.Settings.Default.Loginkey;
                System.Net.WebClient wc = new System.Net.WebClient();
                // Credentials and the date travel as query-string parameters on a GET request.
                wc.QueryString.Add("Userid", Userid);
                wc.QueryString.Add("Tokenkey", Tokenkey);
                wc.QueryString.Add("fromDate", fromDate);
                string customerListData = "";
                customerListData = wc.DownloadString(CommonFunction.BASE_URL + "viaGetDayEndReport");
                // The raw reply string becomes the result handed to RunWorkerCompleted.
                e.Result = customerListData;
            }
            catch (Exception ex)
            {
                // An empty result makes the completion handler's length check fail, so nothing is
                // filled in after an error.
                e.Result = "";
                Dispatcher.Invoke(() =>
                {
                    // The indicator is hidden and the message shown here, because the completion
                    // handler does nothing with an empty result.
                    pgrinvoice.Visibility = Visibility.Hidden;
                    MessageBox.Show(this, "Unable to load day end report: " + ex.Message);
                });
            }
        }
        private void BackgroundWorkerOutlet_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                string res = e.Result.ToString();
                // Replies of ten characters or fewer, including the empty string set on failure,
                // are treated as no report.
                if (res.Length > 10)
                {
                    // The status flag is only ever switched on here, never off.
                    if (!Properties.Settings.Default.DayEndStatus)
                    {
                        DateTime dt;
                        // If the text does not parse, dt stays DateTime.MinValue. The match below
                        // compares date and time exactly, so a saved date carrying a time of day
                        // will not match a parsed date-only string.
                        DateTime.TryParse(fromDate, out dt);
                        if (dt == Properties.Settings.Default.DayEndDate)
                        {
                            Properties.Settings.Default.DayEndStatus = true;
                        }
                    }
                    pgrinvoice.Visibility = Visibility.Hidden;
                    DayEndReportPL rst = JsonConvert.DeserializeObject<DayEndReportPL>(res);
                    if (!String.IsNullOrEmpty(rst.OutletLogo))
                    {
                        // The logo field is used as an absolute URI; a relative or malformed value
                        // throws and ends the rest of the filling.
                        imglogo.Source = new BitmapImage(new Uri(rst.OutletLogo));
                        imglogo.Visibility = Visibility.Visible;
                    }
                    txtcashiername.Text = "Generat By: " + Properties.Settings.Default.Name;
                    txtgerated.Text = "Generat Dt: " + string.Format("{0:dd-MMM-yyyy HH:mm}", DateTime.Now);
                    txtdate.Text = fromDate;
                    txtoutlet.Text = rst.outletName;
                    txtaddress1.Text = rst.shippingAddress;
                    txtaddress2.Text = rst.location + ", " + rst.cityName;
                    txtaddress3.Text = rst.stateName + " -" + rst.pincode;
                    // G29 prints the number with no trailing zeros, so a count of 12.00 shows as
                    // 12 and 12.50 as 12.5.
                    txtnoofvoucher.Text = rst.totalbill.ToString("G29");
                    txtnoofitem.Text = rst.totalbillQty.ToString("G29");
                    txtsaleamt.Text = rst.ttBilAmt.ToString("0.00");
                    txtcash.Text = rst.cash.ToString("0.00");
                    txtcard.Text = rst.Card.ToString("0.00");
                    txtwallet.Text = rst.Wallet.ToString("0.00");
                    txtbanktransfer.Text = rst.Banktransfer.ToString("0.00");
                    txtsalereturnnoofvoucher.Text = rst.totalbillOut.ToString("G29");
                    txtsalereturnnoofitem.Text = rst.totalbillQtyOut.ToString("G29");
                    txtsalereturnAmt.Text = rst.ttBilAmtOut.ToString("0.00");
                    txtcashreturn.Text = rst.CashReturn.ToString("0.00");
                    txtCardVoid.Text = rst.CardVoid.ToString("0.00");
                    txtBankTransfer.Text = rst.BankRefund.ToString("0.00");
                    txtWalletRefund.Text = rst.WalletRefund.ToString("0.00");
                    txticicipay.Text = rst.ICICIPay.ToString("0.00");
                    txtexpensenoofvouchers.Text = rst.DepositCount.ToString("G29");
                    // Net total is sales minus returns, for example 1500.00 - 200.50 = 1299.50.
                    txttotalamt.Text = (rst.ttBilAmt - rst.ttBilAmtOut).ToString("0.00");
                    txtwithdrowalamt.Text = rst.DepositAmt.ToString("0.00");
                    txtfoundinpos.Text = rst.CashInhand.ToString("0.00");
                    // Each list panel stays hidden unless the reply carries a non-empty list.
                    if (rst.objBankDepositlst != null && rst.objBankDepositlst.Count > 0)
                    {
                        foreach(var item in rst.objBankDepositlst)
                        {
                            // Display text is built into fields on each item before binding,
                            // putting the account number over the account name on two lines.
                            item.strData = item.AccountNo + "\n(" + item.accountName + ")";
                            item.strDepositAmount = item.DepositAmount.ToString("0.00");
                        }
                        lsttobank.ItemsSource = rst.objBankDepositlst;
                        stkbank.Visibility = Visibility.Visible;
                    }
                    if (rst.objpersonlst != null && rst.objpersonlst.Count > 0)
                    {
                        foreach (var item in rst.objpersonlst)
                        {
                            item.strDepositAmount = item.DepositAmount.ToString("0.00");
                        }
                        lsttpperson.ItemsSource = rst.objpersonlst;
                        stkPerson.Visibility = Visibility.Visible;
                    }
                    if (rst.objExpenselst != null && rst.objExpenselst.Count > 0)
                    {
                        foreach (var item in rst.objExpenselst){
                            item.strDepositAmount = item.DepositAmount.ToString("0.00");
                        }
                        lstExpenses.ItemsSource = rst.objExpenselst;
                        stkExpenses.Visibility = Visibility.Visible;
                    }
                    // The upload only runs after the screen has been filled, and only when the
                    // reply turns it on and supplies report text.
                    if (rst.isFtpOn && rst.ReportStr.Length > 0)
                    {
                        FTPUpload(rst.FtpUrl, rst.UserName, rst.Password, rst.FileName, rst.ReportStr);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Saves the report text to a file named by the server in the user's Personal folder, reads
        /// it back, and sends the bytes to FtpUrl followed by the file name.
        /// </summary>
        protected void FTPUpload(string FtpUrl, string UserName, string Password, string filename, string Data)
        {
            string strFTPUrl = FtpUrl;
            String ftpDir = "";
            byte[] bFile = null;
            string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string path = folderPath + "/" + filename;
            // GetFullPath resolves ".." segments, so a name such as ..\x.txt ends up outside the
            // folder and the method returns without writing or uploading.
            string baseFullPath = System.IO.Path.GetFullPath(folderPath + "/");
            if (!System.IO.Path.GetFullPath(path).StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            string strData = (Data);
            System.IO.File.WriteAllText(path, strData);
            // read
            using (System.IO.StreamReader sourceStream = new System.IO.StreamReader(path))
            {
                // The bytes sent are the UTF-8 encoding of the text that was written, so the
                // remote file matches the local one.
                bFile = System.Text.Encoding.UTF8.GetBytes(sourceStream.ReadToEnd());
                sourceStream.Close();
            }

            try
            {
                System.Net.FtpWebRequest objFTPRequest = (System.Net.FtpWebRequest)System.Net.WebRequest.Create(strFTPUrl + ftpDir + filename);
                objFTPRequest.Method = System.Net.WebRequestMethods.Ftp.UploadFile;
                objFTPRequest.Credentials = new System.Net.NetworkCredential(UserName, Password);
                // ContentLength must equal the byte count written to the request stream below.
                objFTPRequest.ContentLength = bFile.Length;
                objFTPRequest.UsePassive = true;
                // Binary mode sends the bytes unaltered instead of converting line endings.
                objFTPRequest.UseBinary = true;
                objFTPRequest.ServicePoint.ConnectionLimit = bFile.Length;
                objFTPRequest.EnableSsl = false;
                using (System.IO.Stream objStream = objFTPRequest.GetRequestStream())
                {
                    objStream.Write(bFile, 0, bFile.Length);
                    objStream.Close();
                }
                // The upload is only completed by GetResponse; closing the response releases the
                // connection.
                System.Net.FtpWebResponse objFTPRespone = (System.Net.FtpWebResponse)objFTPRequest.GetResponse();
                objFTPRespone.Close();
            }
            catch (System.Net.WebException ex)
            {
            }
        }
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each navigation handler opens its target window first and then closes this one.
                PerformanceReport os = new PerformanceReport();
                os.Show();
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger os = new Ledger();
            os.Show();
            this.Close();
        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Pages.Settings os = new Pages.Settings();
            os.Show();
            this.Close();
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger os = new CashLedger();
                os.Show();
                this.Close();
            }
            catch
            {
            }
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            var rt = "10";
            // The string passed to StockTransferInwards selects which view that window opens; the
            // handlers pass 10, 31, 8 and 12.
            StockTransferInwards os = new StockTransferInwards(rt);
            os.Show();
            this.Close();

        }

        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            var rt = "31";
            StockTransferInwards os = new StockTransferInwards(rt);
            os.Show();
            this.Close();

        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the main window, constructed here with null and 0.
            MainWindow os = new MainWindow(null, 0);
            os.Show();
            this.Close();


        }

        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            var rt = "8";
            StockTransferInwards os = new StockTransferInwards(rt);
            os.Show();
            this.Close();

        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock os = new MyStock();
                os.Show();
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
                StockTransferInwards os = new StockTransferInwards("12");
                os.Show();
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
