/*
 * Shows one bill, fetched from the server by BillId, and offers the follow-up actions on it. The
 * constructor starts a BackgroundWorker that downloads the bill as JSON. Its completion handler
 * deserializes the reply into objresult and passes it to Filladdress, FilladdressCustomer,
 * FillProduct, ShowProdcutTaxes and FillGridTaxwithHSN, which fill the seller, buyer, item, tax
 * and HSN sections. Three more workers are started only by buttons: one fetches addresses for the
 * e-mail popup, one sends the bill to the chosen addresses and one deletes it, each reading BillId
 * or shpcmpSr and the saved login settings. The remaining handlers mostly open other windows,
 * several passing objresult on, and close this one.
 */
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using System.Net;


using System.ComponentModel;
using System.Net.NetworkInformation;
using WindowPosPL;
using System.Windows.Media.Imaging;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for InvoiceDetails.xaml
    /// </summary>
    public partial class InvoiceDetails : Window
    {
        /// <summary>
        /// BillId keys every server call on this screen (load, email, delete). invoiceNumber is
        /// only checked for emptiness here; Confirm Stock opens AddSaleReturn in mode 3.
        /// </summary>
        string BillId = "";
        string invoiceNumber = "";
        /// <summary>
        /// Copied from the saved settings in the constructor. It is compared with the bill's
        /// BuyerCompanyShipmentTBSr and keyCmpShipmentSr to label a billType 29 or 18 bill as Sale
        /// Return or Purchase Return when the server sends no invoiceName.
        /// </summary>
        int buyerCompanyShipmentTBSr;
        /// <summary>
        /// Comma-joined recipient list. Button_Click_sendEmail rebuilds it on each click, the send
        /// worker reads it on its background thread, and the success message repeats it back to the
        /// user.
        /// </summary>
        string StrEmail = "";
        /// <summary>
        /// Set from the loaded bill's keyCmpShipmentSr at the end of a successful load and sent as
        /// the shpcmp parameter of the address-list request. It is still empty if that request runs
        /// before the load finishes, or if the load stopped with an exception before reaching the
        /// assignment.
        /// </summary>
        string shpcmpSr = "";
        /// <summary>
        /// 1 for sale mode, 2 once an invoiceNumber is supplied; passed on unchanged to
        /// AddSaleReturn.
        /// </summary>
        int type = 1;
        /// <summary>
        /// Fetches the address list for the e-mail popup. It is run again on every opening of the
        /// popup.
        /// </summary>
        private BackgroundWorker backgroundWorkerEmailLst;
        private BackgroundWorker backgroundWorkerEmail;
        /// <summary>
        /// Rows shown in the e-mail popup. The list persists across popup openings and is never
        /// cleared, so it also serves as the duplicate check when a later response arrives.
        /// </summary>
        List<RefBuyerNCmpAdressCls> objEmaillst = new List<RefBuyerNCmpAdressCls>();
        /// <summary>
        /// Loads the bill. It is the only worker started automatically, from the constructor, and
        /// the only one whose failure is reported to the user.
        /// </summary>
        private BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Starts as an empty instance and is replaced by the deserialized bill only when the load
        /// succeeds. Any handler that passes it on before then passes the empty instance.
        /// </summary>
        ViewInvoicePL objresult = new ViewInvoicePL();
        private BackgroundWorker backgroundWorkerDelete;
        /// <summary>
        /// Both keys are stored before InitializeComponent, and the workers are created only after
        /// the controls exist, because the load worker's DoWork reaches those controls through the
        /// Dispatcher as soon as it starts. invoiceNumber must not be null: its Length is read
        /// directly below.
        /// </summary>
        public InvoiceDetails(string BillId, string invoiceNumber)
        {
            this.BillId = BillId;
            this.invoiceNumber = invoiceNumber;
            InitializeComponent();
            // The header shows the logged-in name and user id taken from the saved settings, not
            // from the bill.
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            buyerCompanyShipmentTBSr = Properties.Settings.Default.buyerCompanyShipmentTBSr;

            // Starts the bill download at once. The other three setup calls only wire their
            // handlers and leave their workers idle until a button runs them.
            BackgroundWorkerForm();
            BackgroundWorkerFormDelete();
            BackgroundWorkerFormEmail();
            BackgroundWorkerFormEmailLst();
            // A non-empty invoiceNumber switches the screen to return mode. The confirm-stock
            // border appears, the generate button is relabelled, and type 2 is later handed to
            // AddSaleReturn in place of 1.
            if (invoiceNumber.Length > 0)
            {
                brdconrim.Visibility = Visibility.Visible;
                txtgenrate.Text = "Generate Purchase Return";
                type = 2;
            }
            // PrintMargin changes only the top margin of the printable grid; left 40, right 10 and
            // bottom 40 stay fixed. For example, a setting of 25 gives the margin 40, 25, 10, 40.
            // An empty or non-numeric setting leaves the margin from the XAML untouched.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.PrintMargin) && CommonFunction.IsNumber(Properties.Settings.Default.PrintMargin))
            {
                grdprint.Margin = new Thickness(40, Convert.ToInt32(Properties.Settings.Default.PrintMargin), 10, 40);
            }
            // With MRP mode on, the rate column heading reads MRP. FillProduct, ShowProdcutTaxes
            // and FillGridTaxwithHSN then also switch to gross amounts and MRP discount totals.
            if (Properties.Settings.Default.isShowMRPOn)
            {
                txtrateheading.Text = "MRP";
            }
        }
        private void Button_Click_saleresturn(object sender, RoutedEventArgs e)
        {
            // Both branches open AddSaleReturn, which makes the return of any bill (a stock
            // transfer, type 27, included) from the loaded bill and the mode chosen in the
            // constructor.
            if (objresult.objBill.objBill.billType == 27)
            {
                AddSaleReturn newWindow = new AddSaleReturn(objresult, type);
                newWindow.Show();
                this.Close();
            }
            else
            {
                AddSaleReturn newWindow = new AddSaleReturn(objresult, type);
                newWindow.Show();
                this.Close();
            }
        }
        /// <summary>
        /// Until the load worker completes, objresult is still the empty instance from the field
        /// initializer, so Exchange receives that. The same holds for every handler here that
        /// passes objresult on.
        /// </summary>
        private void Button_Click_Exchange(object sender, RoutedEventArgs e)
        {
            Exchange newWindow = new Exchange(objresult);
            newWindow.Show();
            this.Close();
        }
        private void Button_Click_allvouchers(object sender, RoutedEventArgs e)
        {
            AllVouchers newWindow = new AllVouchers(objresult);
            newWindow.Show();
            this.Close();
        }
        /// <summary>
        /// Dims the window and turns off hit testing on it while the popup is open;
        /// Button_Click_Cancelpop undoes both. If the list worker is still busy from an earlier
        /// opening, RunWorkerAsync throws InvalidOperationException, and the empty catch leaves the
        /// popup open with the list it already has.
        /// </summary>
        private void Button_Click_SendEMail(object sender, RoutedEventArgs e)
        {
            try
            {
                IsHitTestVisible = false;
                Opacity = 0.5;
                popsendEmail.IsOpen = true;
                backgroundWorkerEmailLst.RunWorkerAsync();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Select-all check box. Checking selects every address row, and CheckBoxChangedUncheck
        /// clears the selection again. Button_Click_sendEmail reads whatever is selected in
        /// lstemail at the moment of sending.
        /// </summary>
        private void CheckBoxChanged(object sender, RoutedEventArgs e)
        {
            lstemail.SelectAll();
        }
        /// <summary>
        /// The load handler makes the delete border visible only for billType 31 bills. The worker
        /// sends BillId, and the server's reply decides whether this window closes.
        /// </summary>
        private void Button_Click_DeleteDraft(object sender, RoutedEventArgs e)
        {
            backgroundWorkerDelete.RunWorkerAsync();
        }
        private void CheckBoxChangedUncheck(object sender, RoutedEventArgs e)
        {
            lstemail.UnselectAll();
        }
        /// <summary>
        /// Hands the loaded bill to MainWindow with 0 as the second argument. BackButton_Click
        /// opens the same window with null instead of the bill.
        /// </summary>
        private void Button_Click_genrateinvoice(object sender, RoutedEventArgs e)
        {
            MainWindow newWindow = new MainWindow(objresult, 0);
            newWindow.Show();
            this.Close();
        }
        /// <summary>
        /// Always opens AddSaleReturn in mode 3, whatever type the constructor chose. The border
        /// holding this button is visible only when an invoiceNumber was supplied.
        /// </summary>
        private void Button_Click_OpenStock(object sender, RoutedEventArgs e)
        {
            AddSaleReturn newWindow = new AddSaleReturn(objresult, 3);
            newWindow.Show();
            this.Close();
        }
        /// <summary>
        /// Logs out by blanking five saved login fields and persisting them with Save, so a later
        /// start of the program also finds them empty. Loginkey and Userid are the values that
        /// every server request in this window sends as Tokenkey and user id.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.Loginkey = "";
            Properties.Settings.Default.Name = "";
            Properties.Settings.Default.Mobile = "";
            Properties.Settings.Default.LoginID = "";
            Properties.Settings.Default.Userid = "";
            Properties.Settings.Default.Save();
            Login newWindow = new Login();
            newWindow.Show();
            this.Close();
        }
        /// <summary>
        /// Chooses a print path from the saved PaperSize, compared exactly and case-sensitively. An
        /// empty setting, and any value not listed here, A4 included, falls through to
        /// InvoiceDetailsPrint. Unlike the navigation handlers, this one leaves the current window
        /// open.
        /// </summary>
        private void PrintSimpleTextButton_Click(object sender, RoutedEventArgs e)
        {
            string paperSize = "A4";
            if (!string.IsNullOrEmpty(Properties.Settings.Default.PaperSize))
            {
                paperSize = Properties.Settings.Default.PaperSize;
            }
            if (paperSize == "80MM")
            {
                MultiPrint80MM newWindow = new MultiPrint80MM(objresult);
                newWindow.Show();
            }
            else if (paperSize == "72MM")
            {
                Multiprint newWindow = new Multiprint(objresult);
                newWindow.Show();
            }
            else if (paperSize == "768CM")
            {
                // For 768CM the on-screen grid is printed directly, with the top margin set in the
                // constructor. PrintVisual without ShowDialog sends it to the default print queue,
                // so no printer choice is offered.
                System.Windows.Controls.PrintDialog prntDlg = new System.Windows.Controls.PrintDialog();
                prntDlg.PrintVisual(grdprint, "Grid Printing.");
            }
            else
            {
                InvoiceDetailsPrint newWindow = new InvoiceDetailsPrint(objresult);
                newWindow.Show();
            }
        }
        private void Button_Click_sendEmail(object sender, RoutedEventArgs e)
        {
            StrEmail = txtsendemail.Text.ToString();
            // This local list shadows the objresult field; it only collects the selected address
            // rows.
            List<RefBuyerNCmpAdressCls> objresult = new List<RefBuyerNCmpAdressCls>();
            List<RefBuyerNCmpAdressCls> objdest = new List<RefBuyerNCmpAdressCls>();
            foreach (var item in lstemail.SelectedItems)
            {
                objresult.Add((RefBuyerNCmpAdressCls)item);
            }
            // Distinct keeps the first of any rows that ItemEqualityComparerN treats as equal, in
            // selection order.
            IEnumerable<RefBuyerNCmpAdressCls> noDupes = objresult.Distinct(new ItemEqualityComparerN());
            foreach (RefBuyerNCmpAdressCls item in noDupes)
            {
                if (!string.IsNullOrEmpty(StrEmail))
                {
                    StrEmail = StrEmail + "," + item.EmailID;
                }
                else
                {
                    StrEmail = item.EmailID;
                }
            }
            // A string of five characters or fewer is not sent, so an empty box with no selection
            // does nothing, and no message tells the user so.
            if (StrEmail.Length > 5)
            {
                backgroundWorkerEmail.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Only wires the handlers; the worker is run from Button_Click_SendEMail each time the
        /// popup opens.
        /// </summary>
        private void BackgroundWorkerFormEmailLst()
        {
            backgroundWorkerEmailLst = new BackgroundWorker();
            backgroundWorkerEmailLst.DoWork += new DoWorkEventHandler(backgroundWorkerEmailLst_DoWork);
            backgroundWorkerEmailLst.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerEmailLst_RunWorkerCompleted);
        }
        /// <summary>
        /// Runs on a pool thread, so the spinner is changed through Dispatcher.Invoke, which waits
        /// for the UI thread. The GET carries userID, Tokenkey and shpcmp. Parameter names are
        /// spelled differently between the endpoints in this class and are sent exactly as written.
        /// A network or HTTP error escapes DoWork and arrives as e.Error in the completion handler.
        /// </summary>
        private void backgroundWorkerEmailLst_DoWork(object sender, DoWorkEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                pgrmail.Visibility = Visibility.Visible;
            });
            string UserId = Properties.Settings.Default.Userid;
            string Tokenkey = Properties.Settings.Default.Loginkey;
            var webClient = new WebClient();
            webClient.QueryString.Add("userID", UserId);
            webClient.QueryString.Add("Tokenkey", Tokenkey);
            webClient.QueryString.Add("shpcmp", shpcmpSr);

            // DownloadString blocks this worker thread until the whole body arrives. The body is
            // deserialized as a JSON array of address records.
            string result = webClient.DownloadString(CommonFunction.BASE_URL + "viaCmpKeyEmailLst");
            e.Result = result;
        }
        /// <summary>
        /// Runs back on the UI thread. The spinner is hidden before e.Result is read, because
        /// reading e.Result after a failed DoWork throws, and the empty catch then leaves the list
        /// as it was.
        /// </summary>
        private void backgroundWorkerEmailLst_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                pgrmail.Visibility = Visibility.Collapsed;
                string result = e.Result.ToString();
                var Result = JsonConvert.DeserializeObject<List<RefBuyerNCmpAdressCls>>(result);
                if (Result != null)
                {
                    // i numbers only the rows added from this response, so numbering restarts at 1
                    // on each opening of the popup.
                    int i = 0;
                    // Each record can add two rows, one for EmailID and one for altEmailID; each
                    // is skipped when it is empty or already listed. For the records {a, b} and
                    // {a, empty}, the list gets 1 a and 2 b, and the second record adds nothing.
                    foreach (var item in Result)
                    {
                        string showEmail = item.EmailID;
                        if (objEmaillst.Count(j => j.EmailID == showEmail) > 0)
                        {
                            showEmail = string.Empty;
                        }
                        if (!string.IsNullOrEmpty(showEmail))
                        {
                            i = i + 1;
                            RefBuyerNCmpAdressCls cls = new RefBuyerNCmpAdressCls();
                            cls.sr = i;
                            cls.EmailID = showEmail;
                            cls.name = item.name;
                            cls.mobile = item.mobile;
                            objEmaillst.Add(cls);
                        }
                        // The alternate address gets its own row carrying the same name and mobile
                        // as the primary address.
                        showEmail = item.altEmailID;
                        if (objEmaillst.Count(j => j.EmailID == showEmail) > 0)
                        {
                            showEmail = string.Empty;
                        }
                        if (!string.IsNullOrEmpty(showEmail))
                        {
                            i = i + 1;
                            RefBuyerNCmpAdressCls cls = new RefBuyerNCmpAdressCls();
                            cls.sr = i;
                            cls.EmailID = showEmail;
                            cls.name = item.name;
                            cls.mobile = item.mobile;
                            objEmaillst.Add(cls);
                        }
                    }
                    // ItemsSource is cleared first because the same List instance is assigned
                    // again. List raises no change notifications, and setting the identical
                    // reference would not redraw the new rows.
                    lstemail.ItemsSource = null;
                    lstemail.ItemsSource = objEmaillst;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Only wires the handlers; Button_Click_sendEmail starts the worker after building
        /// StrEmail.
        /// </summary>
        private void BackgroundWorkerFormEmail()
        {
            backgroundWorkerEmail = new BackgroundWorker();
            backgroundWorkerEmail.DoWork += new DoWorkEventHandler(backgroundWorkerEmail_DoWork);
            backgroundWorkerEmail.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerEmail_RunWorkerCompleted);
        }
        /// <summary>
        /// Hides the submit button while the request runs, which keeps it from being clicked again,
        /// and shows the send spinner. Sr carries BillId and Email carries the comma-joined
        /// StrEmail; WebClient URL-encodes both into the query string.
        /// </summary>
        private void backgroundWorkerEmail_DoWork(object sender, DoWorkEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                btsubmit.Visibility = Visibility.Collapsed;
                pgrsendemail.Visibility = Visibility.Visible;
            });
            string UserId = Properties.Settings.Default.Userid;
            string Tokenkey = Properties.Settings.Default.Loginkey;
            var webClient = new WebClient();
            webClient.QueryString.Add("Userid", UserId);
            webClient.QueryString.Add("Tokenkey", Tokenkey);
            webClient.QueryString.Add("Sr", BillId);
            webClient.QueryString.Add("Email", StrEmail);
            string result = webClient.DownloadString(CommonFunction.BASE_URL + "SendGstMsgMobileN");
            e.Result = result;
        }
        /// <summary>
        /// The submit button is restored before the result is read, so it reappears even when the
        /// request failed. A reply of exactly 1 counts as success, and any other text is shown as
        /// returned, so server messages reach the user. A failed request is swallowed by the empty
        /// catch, and txtmsg keeps its previous state.
        /// </summary>
        private void backgroundWorkerEmail_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                btsubmit.Visibility = Visibility.Visible;
                pgrsendemail.Visibility = Visibility.Collapsed;
                string result = e.Result.ToString();
                if (result == "1")
                {
                    txtmsg.Text = "Invoice sent to " + StrEmail;
                }
                else
                {
                    txtmsg.Text = result;
                }
                txtmsg.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Unlike the other three setup methods, this one starts its worker immediately, so the
        /// bill request goes out while the constructor is still running.
        /// </summary>
        private void BackgroundWorkerForm()
        {
            backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWork);
            backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker1_RunWorkerCompleted);
            backgroundWorker1.RunWorkerAsync();
        }
        /// <summary>
        /// The spinner replaces the invoice panel until the completion handler swaps them back. The
        /// bill is requested by billID together with the saved user id and token.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                pgrinvoice.Visibility = Visibility.Visible;
                stkinvoice.Visibility = Visibility.Collapsed;
            });
            string UserId = Properties.Settings.Default.Userid;
            string Tokenkey = Properties.Settings.Default.Loginkey;
            var webClient = new WebClient();
            webClient.QueryString.Add("Userid", UserId);
            webClient.QueryString.Add("Tokenkey", Tokenkey);
            webClient.QueryString.Add("billID", BillId);
            string result = webClient.DownloadString(CommonFunction.BASE_URL + "viaGetInvoiceDetails");
            e.Result = result;
        }
        /// <summary>
        /// The spinner is hidden and the invoice panel shown before e.Result is read. If the
        /// download threw, the catch shows the error message to the user.
        /// </summary>
        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                pgrinvoice.Visibility = Visibility.Collapsed;
                stkinvoice.Visibility = Visibility.Visible;
                string result = e.Result.ToString();
                // A reply of 10 characters or fewer counts as no bill. Nothing is filled and no
                // message appears, so the empty panel stays visible and objresult keeps its empty
                // instance.
                if (result.Length > 10)
                {
                    var Result = JsonConvert.DeserializeObject<ViewInvoicePL>(result);
                    // From here on, objresult holds the real bill, and the action buttons pass
                    // this object on.
                    objresult = Result;
                    billingPdfCls objBill = Result.objBill;
                    if (!string.IsNullOrEmpty(objBill.objBill.MycmpLogo))
                    {
                        // MycmpLogo must be an absolute URI. A relative or malformed value throws
                        // UriFormatException, which lands in the catch below: a message box
                        // appears and the rest of the bill stays unfilled.
                        imglogo.Source = new BitmapImage(new Uri(objBill.objBill.MycmpLogo, UriKind.Absolute));
                        imglogo.Visibility = Visibility.Visible;
                    }
                    // The remarks and terms border appears if either text exists. Each text block
                    // inside it is shown only when its own value is non-empty.
                    if (!string.IsNullOrEmpty(objBill.objBill.billRemarks) || !string.IsNullOrEmpty(objBill.objBill.termsNConditions))
                    {
                        brdterandcondition.Visibility = Visibility.Visible;
                        if (!string.IsNullOrEmpty(objBill.objBill.billRemarks))
                        {
                            txtremarks.Text = objBill.objBill.billRemarks;
                            txtremarks.Visibility = Visibility.Visible;
                        }
                        if (!string.IsNullOrEmpty(objBill.objBill.termsNConditions))
                        {
                            txttermandcondition.Visibility = Visibility.Visible;
                            txttermandcondition.Text = objBill.objBill.termsNConditions;
                        }
                    }
                    // billType 31 is the only type that shows the generate-invoice and
                    // delete-draft buttons.
                    if (objBill.objBill.billType == 31)
                    {
                        brdgenrateinvoice.Visibility = Visibility.Visible;
                        brddeletedraft.Visibility = Visibility.Visible;
                    }

                    // Collects the payment summary rows. The list stays empty, but is still bound,
                    // for billType 11 or 24 bills and for bills without receipts.
                    List<ReceiptPaymentModeDetails> objnew = new List<ReceiptPaymentModeDetails>();
                    if (objBill.objBill.billType != 11 && objBill.objBill.billType != 24 && objBill.objrcpt.Count > 0)
                    {
                        if (objBill.objrcpt.Count > 0)
                        {
                            decimal CashAmt = 0;
                            decimal BankAmt = 0;
                            decimal CardAmt = 0;
                            decimal WalletAmt = 0;
                            decimal SaleReturn = 0;
                            decimal StoreCredit = 0;
                            // First pass. Payment-mode lines count only when the bill itself has
                            // pType 22, and they map pType 1 to cash, 21 to wallet, 6 to card, 26
                            // to bank and 29 to store credit. Lines with any other pType are
                            // ignored.
                            foreach (var item in objBill.objrcptPayMod)
                            {
                                if (item.pType == 1 && objBill.objBill.pType == 22)
                                {
                                    CashAmt = CashAmt + item.Amount;
                                }
                                if (item.pType == 21 && objBill.objBill.pType == 22)
                                {
                                    WalletAmt = WalletAmt + item.Amount;
                                }
                                if (item.pType == 6 && objBill.objBill.pType == 22)
                                {
                                    CardAmt = CardAmt + item.Amount;
                                }
                                if (item.pType == 26 && objBill.objBill.pType == 22)
                                {
                                    BankAmt = BankAmt + item.Amount;
                                }
                                if (item.pType == 29 && objBill.objBill.pType == 22)
                                {
                                    StoreCredit = StoreCredit + item.Amount;
                                }
                            }
                            // Second pass over receipts. billType 2 adds to a bucket and billType
                            // 30 subtracts from one, chosen by pType; billType 29 adds to the
                            // sale-return total whatever its pType. Branch order matters: billType
                            // 30 with pType 24 is taken by the cash branch, ahead of the card
                            // branch that also lists 24. Receipts (2, pType 1, 500) and (30, pType
                            // 1, 100) leave CashAmt at 400.
                            foreach (var item in objBill.objrcpt)
                            {
                                if (item.billType == 2 && item.pType == 1)
                                {
                                    CashAmt = CashAmt + item.PaidAmt;
                                }
                                else if (item.billType == 30 && (item.pType == 1 || item.pType == 24))
                                {
                                    CashAmt = CashAmt - item.PaidAmt;
                                }
                                else if (item.billType == 2 && (item.pType == 2 || item.pType == 3 || item.pType == 4 || item.pType == 5 || item.pType == 7 || item.pType == 8 || item.pType == 10 || item.pType == 11 || item.pType == 12 || item.pType == 16 || item.pType == 26))
                                {
                                    BankAmt = BankAmt + item.PaidAmt;
                                }
                                else if (item.billType == 2 && (item.pType == 6 || item.pType == 9))
                                {
                                    CardAmt = CardAmt + item.PaidAmt;
                                }
                                else if (item.billType == 30 && (item.pType == 2 || item.pType == 3 || item.pType == 4 || item.pType == 5 || item.pType == 7 || item.pType == 8 || item.pType == 10 || item.pType == 11 || item.pType == 12 || item.pType == 16 || item.pType == 26 || item.pType == 28))
                                {
                                    BankAmt = BankAmt - item.PaidAmt;
                                }
                                else if (item.billType == 30 && (item.pType == 6 || item.pType == 9 || item.pType == 24 || item.pType == 29))
                                {
                                    CardAmt = CardAmt - item.PaidAmt;
                                }
                                else if (item.billType == 2 && item.pType == 21)
                                {
                                    WalletAmt = WalletAmt + item.PaidAmt;
                                }
                                else if (item.billType == 30 && (item.pType == 21 || item.pType == 27))
                                {
                                    WalletAmt = WalletAmt - item.PaidAmt;
                                }
                                else if (item.billType == 29)
                                {
                                    SaleReturn = SaleReturn + item.PaidAmt;
                                }
                            }
                            // Only non-zero totals become rows, in the fixed order cash, card,
                            // bank, wallet, sale return, store credit. A total pushed below zero
                            // by billType 30 receipts keeps its sign, for example Cash: -100.00.
                            ReceiptPaymentModeDetails cls = new ReceiptPaymentModeDetails();
                            if (CashAmt != 0)
                            {
                                cls = new ReceiptPaymentModeDetails();
                                cls.strReceiptSr = "Cash: ";
                                cls.PaymendMode = CashAmt.ToString("0.00");
                                objnew.Add(cls);
                            }
                            if (CardAmt != 0)
                            {
                                cls = new ReceiptPaymentModeDetails();
                                cls.strReceiptSr = "Card: ";
                                cls.PaymendMode = CardAmt.ToString("0.00");
                                objnew.Add(cls);
                            }
                            if (BankAmt != 0)
                            {
                                cls = new ReceiptPaymentModeDetails();
                                cls.strReceiptSr = "Bank: ";
                                cls.PaymendMode = BankAmt.ToString("0.00");
                                objnew.Add(cls);
                            }
                            if (WalletAmt != 0)
                            {
                                cls = new ReceiptPaymentModeDetails();
                                cls.strReceiptSr = "Wallet: ";
                                cls.PaymendMode = WalletAmt.ToString("0.00");
                                objnew.Add(cls);
                            }
                            if (SaleReturn != 0)
                            {
                                cls = new ReceiptPaymentModeDetails();
                                cls.strReceiptSr = "Sale Return: ";
                                cls.PaymendMode = SaleReturn.ToString("0.00");
                                objnew.Add(cls);
                            }
                            if (StoreCredit != 0)
                            {
                                cls = new ReceiptPaymentModeDetails();
                                cls.strReceiptSr = "Store Credit: ";
                                cls.PaymendMode = StoreCredit.ToString("0.00");
                                objnew.Add(cls);
                            }
                        }
                    }
                    // Exchange and return are offered only for billTypes 3, 5, 6 and 8.
                    if (objBill.objBill.billType == 3 || objBill.objBill.billType == 6 || objBill.objBill.billType == 8 || objBill.objBill.billType == 5)
                    {
                        btnexchange.Visibility = Visibility.Visible;
                        brdreturn.Visibility = Visibility.Visible;
                    }
                    lstpaymentmode.ItemsSource = objnew;
                    // The sale-type label prefers the server's invoiceName. Otherwise billTypes 29
                    // and 18 are labelled by which side this POS is on: a matching
                    // BuyerCompanyShipmentTBSr gives Sale Return, a matching keyCmpShipmentSr
                    // gives Purchase Return, and if both match, Sale Return wins because it is
                    // tested first. Every other case uses CommonFunction.saleInvoiceType.
                    if (!string.IsNullOrEmpty(objresult.invoiceName))
                    {
                        txtsaletype.Text = objresult.invoiceName;
                    }
                    else if ((objBill.objBill.billType == 29 && objBill.objBill.BuyerCompanyShipmentTBSr == buyerCompanyShipmentTBSr) || (objBill.objBill.billType == 18 && objBill.objBill.BuyerCompanyShipmentTBSr == buyerCompanyShipmentTBSr))
                    {
                        txtsaletype.Text = "Sale Return";
                    }
                    else if ((objBill.objBill.billType == 29 && objBill.objBill.keyCmpShipmentSr == buyerCompanyShipmentTBSr) || (objBill.objBill.billType == 18 && objBill.objBill.keyCmpShipmentSr == buyerCompanyShipmentTBSr))
                    {
                        txtsaletype.Text = "Purchase Return";
                    }
                    else
                    {
                        txtsaletype.Text = CommonFunction.saleInvoiceType(objBill.objBill.billType);
                    }
                    // The five fill methods each write their own controls from the same bill. An
                    // exception in any of them jumps to the catch, so the later sections, the
                    // totals below and shpcmpSr remain unset.
                    Filladdress(objresult, objBill);
                    FilladdressCustomer(objresult, objBill);
                    FillProduct(objresult, objBill);
                    ShowProdcutTaxes(objresult, objBill);
                    FillGridTaxwithHSN(objresult, objBill);
                    shpcmpSr = objBill.objBill.keyCmpShipmentSr.ToString();

                    // The count covers every entry in objPrds, other-charge lines and combos
                    // included.
                    txtnoofitem.Text = "No of Items : " + objBill.objPrds.Count.ToString();
                    txtposid.Text = "POS Order Id : " + objBill.objBill.PosReceiptId;
                    // Only the hours and minutes of billDate are shown, on a 24-hour clock.
                    txttime.Text = "Time : " + string.Format("{0:HH:mm}", objBill.objBill.billDate);
                    // A zero total prints as 0, while a non-zero total gets two decimals, for
                    // example 1180 as 1180.00.
                    if (objBill.objBill.ttBilAmt != 0)
                    {
                        txtpaybleAmt.Text = objBill.objBill.ttBilAmt.ToString("0.00");
                    }
                    else
                    {
                        txtpaybleAmt.Text = "0";
                    }
                    txtamtword.Text = objBill.objBill.WordAmt + objBill.objBill.CURRENCYNAME + " Only";

                    // Three balance layouts. For types other than 29, 11, 18 and 24 that have
                    // receipts, only the balance shows, computed as ttBilAmt minus paidAmt (1180 -
                    // 1000 gives Balance Due: 180.00), and the paid line is hidden. Otherwise a
                    // positive paidAmt shows both lines, and with nothing paid the whole total
                    // becomes the balance. An overpaid bill shows a negative balance such as
                    // -20.00.
                    if ((objBill.objBill.billType != 29 && objBill.objBill.billType != 11 && objBill.objBill.billType != 18 && objBill.objBill.billType != 24) && (objBill.objrcpt.Count > 0))
                    {
                        if ((objBill.objBill.ttBilAmt - objBill.objBill.paidAmt) == 0)
                        {
                            txtblanceamt.Text = "Balance Due: 0.00";
                        }
                        else
                        {
                            txtblanceamt.Text = "Balance Due: " + (objBill.objBill.ttBilAmt - objBill.objBill.paidAmt).ToString("0.00");
                        }

                        txtpaidAmt.Visibility = Visibility.Collapsed;
                    }
                    else if (objBill.objBill.paidAmt > 0)
                    {
                        txtpaidAmt.Text = "Paid Amount: " + objBill.objBill.paidAmt.ToString("0.00");
                        if ((objBill.objBill.ttBilAmt - objBill.objBill.paidAmt) == 0)
                        {
                            txtblanceamt.Text = "Balance Due: 0.00";
                        }
                        else
                        {
                            txtblanceamt.Text = "Balance Due: " + (objBill.objBill.ttBilAmt - objBill.objBill.paidAmt).ToString("0.00");
                        }

                    }
                    else
                    {
                        txtpaidAmt.Text = "Paid Amount: 0.00";
                        if (objBill.objBill.ttBilAmt != 0)
                        {
                            txtblanceamt.Text = "Balance Due: " + objBill.objBill.ttBilAmt.ToString("0.00");
                        }
                        else
                        {
                            txtblanceamt.Text = "Balance Due: 0.00";
                        }
                    }
                    // payAmt is used when it is positive; zero or a negative value falls back to
                    // the bill total.
                    if (objBill.objBill.payAmt > 0)
                    {
                        txtamtpayble.Text = "Amount Payable : " + objBill.objBill.payAmt.ToString("0.00");
                    }
                    else
                    {
                        txtamtpayble.Text = "Amount Payable : " + objBill.objBill.ttBilAmt.ToString("0.00");
                    }
                    txtcmpname.Text = objBill.objBill.cmpName;
                    txtraisedby.Text = "Entered By : " + objBill.objBill.issuedByName;
                    // With a sales person assigned, the line names both people; otherwise it names
                    // only the person who entered the bill.
                    if (!string.IsNullOrEmpty(objBill.objBill.assignToName))
                    {
                        txtraisedby.Text = "Entered By : " + objBill.objBill.issuedByName + ", Sales Person : " + objBill.objBill.assignToName;
                    }
                    // The TDS line appears only for a positive amount, with the rate in brackets
                    // when that is positive too. G29 prints without trailing zeros, so a rate of
                    // 2.00 and an amount of 50.00 read TDS Deductions(2%): 50.
                    if (objBill.objBill.tdsAmt > 0)
                    {
                        if (objBill.objBill.tdsPer > 0)
                        {

                            txttdsAmt.Text = "TDS Deductions(" + objBill.objBill.tdsPer.ToString("G29") + "%): " + objBill.objBill.tdsAmt.ToString("G29");
                        }
                        else
                        {
                            txttdsAmt.Text = "TDS Deductions: " + objBill.objBill.tdsAmt.ToString("G29");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // When DoWork failed, e.Error holds the download exception itself; ex would then
                // be the wrapper exception thrown by reading e.Result.
                MessageBox.Show(e.Error != null ? e.Error.Message : ex.Message);
            }
        }

        /// <summary>
        /// Fills the seller block, the document heading and number, the dates, the e-way bill
        /// number and the buyer order number. The seller address comes from the objShpAdr entry of
        /// billAdrsType 3 when there is exactly one. With none or with several, the company fields
        /// on the bill are used instead. For billTypes 11 and 18 the labels name the buyer side
        /// rather than the seller.
        /// </summary>
        private void Filladdress(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            if (objBill.objShpAdr.Count(j => j.billAdrsType == 3) == 1)
            {
                if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                {
                    txtaddresstype.Text = "Buyer Billing Address";
                    txtoutlet.Text = objBill.objBill.cmpName;
                }
                else
                {
                    txtaddresstype.Text = "Seller Billing Address";
                    txtoutlet.Text = objBill.objBill.cmpName;
                }
                // Count was checked to be 1, so this loop writes the address lines only once.
                foreach (var item in objBill.objShpAdr)
                {
                    if (item.billAdrsType == 3)
                    {
                        txtaddress1.Text = item.address1;
                        txtaddress2.Text = item.location + ", " + item.city;
                        if (!string.IsNullOrEmpty(item.gstNo))
                        {
                            txtaddress3.Text = item.state + " -" + item.pinCode + ", State Code -" + item.gstNo;
                        }
                        else
                        {
                            txtaddress3.Text = item.state + " -" + item.pinCode;
                        }
                    }
                }
               
                // showContactInfoType 1 shows the assigned person's mobile and login id; any other
                // value shows the company's number and e-mail. Each line stays hidden when its
                // value is empty.
                if (objresult.showContactInfoType == 1)
                {
                    if (!string.IsNullOrEmpty(objBill.objBill.assignToMobile))
                    {
                        txtMobile.Text = "Mobile : " + objBill.objBill.assignToMobile;
                        txtMobile.Visibility = Visibility.Visible;
                    }
                    if (!string.IsNullOrEmpty(objBill.objBill.assignToLoginID))
                    {
                        txtemail.Text = "E - Mail : " + objBill.objBill.assignToLoginID;
                        txtemail.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(objBill.objBill.cmpContactNo))
                    {
                        txtMobile.Text = "Mobile : " + objBill.objBill.cmpContactNo;
                        txtMobile.Visibility = Visibility.Visible;
                    }
                    if (!string.IsNullOrEmpty(objBill.objBill.cmpEmail))
                    {
                        txtemail.Text = "E - Mail : " + objBill.objBill.cmpEmail;
                        txtemail.Visibility = Visibility.Visible;
                    }
                }
                // Company tax numbers are listed only for these billTypes, or when the bill has an
                // invoiceNumber. Each non-empty number becomes one name:number row, so taxname X
                // with number 123 gives X:123. This list of types omits 3 and 8, which the
                // fallback branch below includes.
                if (objBill.objBill.billType == 18 || objBill.objBill.billType == 29 || objBill.objBill.billType == 27 || objBill.objBill.billType == 9 || objBill.objBill.billType == 10 || objBill.objBill.billType == 1 || objBill.objBill.billType == 5 || !string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
                {
                    List<myCompanyTaxNumbersTB> objnew = new List<myCompanyTaxNumbersTB>();
                    foreach (myCompanyTaxNumbersTB cls in objBill.objTxNumbers)
                    {
                        if (!string.IsNullOrEmpty(cls.taxNumber))
                        {
                            myCompanyTaxNumbersTB cls1 = new myCompanyTaxNumbersTB();
                            cls1.taxname = cls.taxname + ":" + cls.taxNumber;
                            objnew.Add(cls1);
                        }
                    }

                    lsttax.ItemsSource = null;
                    lsttax.ItemsSource = objnew;
                }
            }
            else
            {
                if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                {
                    txtaddresstype.Text = "Bill to";
                    txtoutlet.Text = objBill.objBill.cmpName;
                }
                else
                {
                    txtaddresstype.Text = "Seller";
                    txtoutlet.Text = objBill.objBill.cmpName;
                }
                // Fallback used when objShpAdr does not hold exactly one billAdrsType 3 address:
                // the company address fields. The second and third lines keep their XAML text when
                // city or state is empty.
                txtaddress1.Text = objBill.objBill.cmpAddress;
                if (!string.IsNullOrEmpty(objBill.objBill.cmpCity))
                {
                    // An empty cmpLocation drops the location and its comma, leaving just the
                    // city.
                    txtaddress2.Text = (objBill.objBill.cmpLocation == string.Empty ? "" : objBill.objBill.cmpLocation + ", ") + objBill.objBill.cmpCity;
                }
                if (!string.IsNullOrEmpty(objBill.objBill.cmpState))
                {
                    if (!string.IsNullOrEmpty(objBill.objBill.gstNo))
                    {
                        txtaddress3.Text = objBill.objBill.cmpState + " -" + objBill.objBill.cmpPinCode + ", State Code - " + objBill.objBill.gstNo;
                    }
                    else
                    {
                        txtaddress3.Text = objBill.objBill.cmpState + " -" + objBill.objBill.cmpPinCode;
                    }
                }
                if (objresult.showContactInfoType == 1)
                {
                    if (!string.IsNullOrEmpty(objBill.objBill.assignToMobile))
                    {
                        txtMobile.Text = "Mobile : " + objBill.objBill.assignToMobile;
                        txtMobile.Visibility = Visibility.Visible;
                    }
                    if (!string.IsNullOrEmpty(objBill.objBill.assignToLoginID))
                    {
                        txtemail.Text = "E - Mail : " + objBill.objBill.assignToLoginID;
                        txtemail.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(objBill.objBill.cmpContactNo))
                    {
                        txtMobile.Text = "Mobile : " + objBill.objBill.cmpContactNo;
                        txtMobile.Visibility = Visibility.Visible;
                    }
                    if (!string.IsNullOrEmpty(objBill.objBill.cmpEmail))
                    {
                        txtemail.Text = "E - Mail : " + objBill.objBill.cmpEmail;
                        txtemail.Visibility = Visibility.Visible;
                    }
                }
                if (objBill.objBill.billType == 18 || objBill.objBill.billType == 29 || objBill.objBill.billType == 27 || objBill.objBill.billType == 9 || objBill.objBill.billType == 10 || objBill.objBill.billType == 3 || objBill.objBill.billType == 8 || objBill.objBill.billType == 1 || objBill.objBill.billType == 5 || !string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
                {
                    List<myCompanyTaxNumbersTB> objnew = new List<myCompanyTaxNumbersTB>();
                    foreach (myCompanyTaxNumbersTB cls in objBill.objTxNumbers)
                    {
                        if (!string.IsNullOrEmpty(cls.taxNumber))
                        {
                            myCompanyTaxNumbersTB cls1 = new myCompanyTaxNumbersTB();
                            cls1.taxname = cls.taxname + ":" + cls.taxNumber;
                            objnew.Add(cls1);
                        }
                    }
                    lsttax.ItemsSource = null;
                    lsttax.ItemsSource = objnew;
                }
            }
            // Heading by billType: 0, 3 and 8 get INVOICE NO, 9 QUOTATION NO, 10 ORDER NO, 11 and
            // 18 DEBIT NOTE No., and every other type, 31 included, gets PROFORMA INVOICE.
            if (objBill.objBill.billType == 0 || objBill.objBill.billType == 3 || objBill.objBill.billType == 8)
            {
                txtinvoiceheading.Text = "INVOICE NO";
            }
            else if (objBill.objBill.billType == 9)
            {
                txtinvoiceheading.Text = "QUOTATION NO";
            }
            else if (objBill.objBill.billType == 10)
            {
                txtinvoiceheading.Text = "ORDER NO";
            }
            else if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
            {
                txtinvoiceheading.Text = "DEBIT NOTE No.";
            }
            else
            {
                txtinvoiceheading.Text = "PROFORMA INVOICE";
            }
            // The number shown is invoiceNumber whenever it is set. Every bill without one,
            // whatever its type, ends up showing the bill's sr.
            if (!string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
            {
                txtinoiveno.Text = objBill.objBill.invoiceNumber;
            }
            else if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
            {
                txtinoiveno.Text = objBill.objBill.sr.ToString();
            }
            else if (objBill.objBill.billType == 10)
            {
                if (!string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
                {
                    txtinoiveno.Text = objBill.objBill.invoiceNumber;
                }
                else
                {
                    txtinoiveno.Text = objBill.objBill.sr.ToString();
                }
            }
            else
            {
                txtinoiveno.Text = objBill.objBill.sr.ToString();
            }
            // A dueDate no later than CommonFunction.checkDateTime is treated as unset, and the
            // bill date is shown in its place.
            if (objBill.objBill.dueDate > CommonFunction.checkDateTime)
            {
                txtduedate.Text = string.Format("{0:dd-MMM-yyyy}", objBill.objBill.dueDate);
            }
            else
            {
                txtduedate.Text = string.Format("{0:dd-MMM-yyyy}", objBill.objBill.billDate);
            }
            // The dispatch record's e-way number wins when a dispatch with a positive
            // dispatchByType exists. Otherwise the bill's own EwayBillNo is used, and failing that
            // the field keeps its XAML text.
            if (objBill.objDispatch != null && objBill.objDispatch.dispatchByType > 0)
            {
                txtewaybillno.Text = objBill.objDispatch.ewayNo;
            }
            else if (!string.IsNullOrEmpty(objBill.objBill.EwayBillNo))
            {
                txtewaybillno.Text = objBill.objBill.EwayBillNo;
            }
            // Only billType 10 adds the time to the date, for example 05-Mar-2021 14:30 rather
            // than 05-Mar-2021.
            if (objBill.objBill.billType != 10)
            {
                txtdate.Text = string.Format("{0:dd-MMM-yyyy}", objBill.objBill.billDate);
            }
            else
            {
                txtdate.Text = string.Format("{0:dd-MMM-yyyy HH:mm}", objBill.objBill.billDate);
            }
            // The #,# format gives whole units with the current culture's group separators and
            // rounds away the decimals: 12345.6 shows as 12,346, and a total of 0 produces an
            // empty string.
            txtdueamt.Text = string.Format("{0:#,#}", objBill.objBill.ttBilAmt);
            if (!string.IsNullOrEmpty(objBill.objBill.buyerOrderNo))
            {
                txtsupplierno.Text = objBill.objBill.buyerOrderNo;
            }
        }
        /// <summary>
        /// Fills the buyer and ship-to blocks from objShpAdr. The first entry of billAdrsType 1 or
        /// 3, whichever comes first in the list, supplies the buyer block and ends the loop; if
        /// neither exists, the name and contact come from the bill alone. The first billAdrsType 2
        /// entry supplies ship-to. Finally, every buyer and ship-to line that is still empty is
        /// collapsed.
        /// </summary>
        private void FilladdressCustomer(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            string gst = string.Empty;
            bool isShow = false;
            foreach (var item in objBill.objShpAdr)
            {
                // Type 1 entry. keyCmpName, when set, beats every other name source. Otherwise
                // billTypes 11 and 18 use the entry's name and other types use the bill's
                // customerName.
                if (item.billAdrsType == 1)
                {
                    isShow = true;
                    gst = item.gstNo;
                    if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                    {
                        txtbuyertype.Text = "Seller";
                        if (!string.IsNullOrEmpty(objBill.objBill.keyCmpName))
                        {
                            txtbuyername.Text = objBill.objBill.keyCmpName;
                        }
                        else
                        {
                            txtbuyername.Text = item.name;
                        }
                    }
                    else
                    {
                        txtbuyertype.Text = "Bill to";
                        if (!string.IsNullOrEmpty(objBill.objBill.keyCmpName))
                        {
                            txtbuyername.Text = objBill.objBill.keyCmpName;
                        }
                        else
                        {
                            txtbuyername.Text = objBill.objBill.customerName;
                        }
                    }
                    // address1 is collapsed here when empty; the check after both loops would
                    // collapse it as well.
                    if (string.IsNullOrEmpty(item.address1))
                    {
                        txtbuyeraddress1.Visibility = Visibility.Collapsed;
                    }
                    txtbuyeraddress1.Text = item.address1;

                    if (!string.IsNullOrEmpty(objBill.objBill.cmpCity))
                    {
                        txtbuyeraddress2.Text = (item.location == string.Empty ? "" : item.location + ", ") + item.city;
                    }
                    else
                    {
                        txtbuyeraddress2.Visibility = Visibility.Collapsed;
                    }
                    // State and pin code, with the entry's gstNo appended after State Code when
                    // present. State S, pin 100001 and no gstNo give S - 100001.
                    if (!string.IsNullOrEmpty(item.state))
                    {
                        txtbuyeraddress3.Text = item.state + " - " + item.pinCode;
                        if (!string.IsNullOrEmpty(gst))
                        {
                            txtbuyeraddress3.Text = item.state + " - " + item.pinCode + ", State Code -" + gst;
                        }
                    }
                    if (string.IsNullOrEmpty(txtbuyeraddress3.Text))
                    {
                        txtbuyeraddress3.Visibility = Visibility.Visible;
                    }
                    // A mobile of exactly Cash hides the line. Otherwise a non-empty countryCode
                    // is prefixed with a hyphen, so 44 and 7700 give Mobile : 44-7700.
                    if (objBill.objBill.mobile == "Cash")
                    {
                        txtbuyermobile.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        txtbuyermobile.Text = "Mobile : " + (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                    }
                    if (!string.IsNullOrEmpty(objBill.objBill.email))
                    {
                        txtbuyeremail.Text = "E - Mail : " + objBill.objBill.email;
                    }
                    else
                    {
                        txtbuyeremail.Visibility = Visibility.Collapsed;
                    }
                    // Buyer tax numbers come from objBranchTaxNum, keeping only non-empty values
                    // whose taxNumFor is 1 or 3. They are listed for these billTypes, or for a
                    // bill with an invoiceNumber whose type is not 8.
                    if (objBill.objBill.billType == 18 || objBill.objBill.billType == 29 || objBill.objBill.billType == 27 || objBill.objBill.billType == 9 || objBill.objBill.billType == 1 || objBill.objBill.billType == 5 || (!string.IsNullOrEmpty(objBill.objBill.invoiceNumber) && objBill.objBill.billType != 8))
                    {
                        List<myCompanyTaxNumbersTB> objnew = new List<myCompanyTaxNumbersTB>();
                        foreach (billingBranchTaxNTB cls in objBill.objBranchTaxNum)
                        {
                            if (!string.IsNullOrEmpty(cls.fieldValue))
                            {
                                if (cls.taxNumFor == 1 || cls.taxNumFor == 3)
                                {
                                    myCompanyTaxNumbersTB cls1 = new myCompanyTaxNumbersTB();
                                    cls1.taxname = cls.fieldName + ":" + cls.fieldValue;
                                    objnew.Add(cls1);
                                }
                            }
                        }
                        lstbuyertax.ItemsSource = null;
                        lstbuyertax.ItemsSource = objnew;
                    }
                    // Leaves the loop, so only the first matching entry is used.
                    break;
                }
                else if (item.billAdrsType == 3)
                {
                    isShow = true;
                    gst = item.gstNo;
                    if (!string.IsNullOrEmpty(item.name))
                    {
                        if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                        {
                            txtbuyertype.Text = "Seller";
                            if (!string.IsNullOrEmpty(objBill.objBill.keyCmpName))
                            {
                                txtbuyername.Text = objBill.objBill.keyCmpName;
                            }
                            else
                            {
                                txtbuyername.Text = item.name;
                            }
                        }
                        else
                        {
                            txtbuyertype.Text = "Bill to";
                            if (!string.IsNullOrEmpty(objBill.objBill.keyCmpName))
                            {
                                txtbuyername.Text = objBill.objBill.keyCmpName;
                            }
                            else
                            {
                                txtbuyername.Text = objBill.objBill.customerName;
                            }
                        }
                    }
                    else if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                    {
                        txtbuyertype.Text = "Seller";
                    }
                    else
                    {
                        txtbuyertype.Text = "Bill to";
                    }
                    txtbuyeraddress1.Text = item.address1;
                    txtbuyeraddress2.Text = item.location + "," + item.city;
                    txtbuyeraddress3.Text = item.state + "-" + item.pinCode;
                    if (!string.IsNullOrEmpty(gst))
                    {
                        txtbuyeraddress3.Text = item.state + "-" + item.pinCode + ", State Code - " + gst;
                    }
                    if (objBill.objBill.mobile == "Cash")
                    {
                        txtbuyermobile.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        txtbuyermobile.Text = "Mobile : " + (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                    }
                    // Unlike the type 1 branch, an empty e-mail is not collapsed here; the final
                    // empty-text check does that instead.
                    if (!string.IsNullOrEmpty(objBill.objBill.email))
                    {
                        txtbuyeremail.Text = "E - Mail :" + objBill.objBill.email;
                    }
                    if (objBill.objBill.billType == 18 || objBill.objBill.billType == 29 || objBill.objBill.billType == 27 || objBill.objBill.billType == 9 || objBill.objBill.billType == 1 || objBill.objBill.billType == 5 || (!string.IsNullOrEmpty(objBill.objBill.invoiceNumber) && objBill.objBill.billType != 8))
                    {
                        List<myCompanyTaxNumbersTB> objnew = new List<myCompanyTaxNumbersTB>();
                        foreach (billingBranchTaxNTB cls in objBill.objBranchTaxNum)
                        {
                            if (!string.IsNullOrEmpty(cls.fieldValue))
                            {
                                if (cls.taxNumFor == 1 || cls.taxNumFor == 3)
                                {
                                    myCompanyTaxNumbersTB cls1 = new myCompanyTaxNumbersTB();
                                    cls1.taxname = cls.fieldName + ":" + cls.fieldValue;
                                    objnew.Add(cls1);
                                }
                            }
                        }
                        lstbuyertax.ItemsSource = null;
                        lstbuyertax.ItemsSource = objnew;
                    }
                    break;
                }
            }
            // No type 1 or type 3 entry was found. The label is Bill to even for billTypes 11 and
            // 18, and the buyer address lines keep whatever text the XAML gave them.
            if (!isShow)
            {
                txtbuyertype.Text = "Bill to";
                if (!string.IsNullOrEmpty(objBill.objBill.keyCmpName))
                {
                    txtbuyername.Text = objBill.objBill.keyCmpName;
                }
                else
                {
                    txtbuyername.Text = objBill.objBill.customerName;
                }

                if (objBill.objBill.mobile == "Cash")
                {
                    txtbuyermobile.Visibility = Visibility.Collapsed;
                }
                else
                {
                    txtbuyermobile.Text = "Mobile : " + (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                }
                if (!string.IsNullOrEmpty(objBill.objBill.email))
                {
                    txtbuyeremail.Text = "E - Mail : " + objBill.objBill.email;
                }
                else
                {
                    txtbuyeremail.Visibility = Visibility.Collapsed;
                }
            }
            // Ship-to uses the first billAdrsType 2 entry, with keyCmpName preferred over the
            // entry's name. Its mobile line is written with no Cash check, and its e-mail line is
            // collapsed when the bill has no e-mail.
            foreach (var item in objBill.objShpAdr)
            {
                if (item.billAdrsType == 2)
                {
                    if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                    {
                        txtshiptotype.Text = "Seller";
                    }
                    else
                    {
                        txtshiptotype.Text = "Ship to";
                    }
                    if (!string.IsNullOrEmpty(objBill.objBill.keyCmpName))
                    {
                        txtshiptoName.Text = objBill.objBill.keyCmpName;
                    }
                    else
                    {
                        txtshiptoName.Text = item.name;
                    }
                    txtshipaddress1.Text = item.address1;
                    txtshipaddress2.Text = (string.IsNullOrEmpty(item.location) ? "" : item.location + ", ") + item.city;
                    txtshipaddress3.Text = item.state + " - " + item.pinCode;
                    if (!string.IsNullOrEmpty(item.gstNo))
                    {
                        txtshipaddress3.Text = item.state + " - " + item.pinCode + ", State Code -" + item.gstNo;
                    }
                    txtshipMobile.Text = "Mobile : " + (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                    if (!string.IsNullOrEmpty(objBill.objBill.email))
                    {
                        txtshipEmail.Text = "E - Mail : " + objBill.objBill.email;
                    }
                    else
                    {
                        txtshipEmail.Visibility = Visibility.Collapsed;
                    }
                    break;
                }
            }
            // Runs after both loops, so any buyer or ship-to line that no branch filled is
            // collapsed instead of leaving blank space. This includes the whole ship-to block when
            // there is no type 2 entry.
            if (string.IsNullOrEmpty(txtbuyeraddress1.Text))
            {
                txtbuyeraddress1.Visibility = Visibility.Collapsed;
            }
            if (string.IsNullOrEmpty(txtbuyeraddress2.Text))
            {
                txtbuyeraddress2.Visibility = Visibility.Collapsed;
            }
            if (string.IsNullOrEmpty(txtbuyeraddress3.Text))
            {
                txtbuyeraddress3.Visibility = Visibility.Collapsed;
            }
            if (string.IsNullOrEmpty(txtbuyermobile.Text))
            {
                txtbuyermobile.Visibility = Visibility.Collapsed;
            }
            if (string.IsNullOrEmpty(txtbuyeremail.Text))
            {
                txtbuyeremail.Visibility = Visibility.Collapsed;
            }
            if (string.IsNullOrEmpty(txtshipaddress1.Text))
            {
                txtshipaddress1.Visibility = Visibility.Collapsed;
            }
            if (string.IsNullOrEmpty(txtshipaddress2.Text))
            {
                txtshipaddress2.Visibility = Visibility.Collapsed;
            }
            if (string.IsNullOrEmpty(txtshipaddress3.Text))
            {
                txtshipaddress3.Visibility = Visibility.Collapsed;
            }
            if (string.IsNullOrEmpty(txtshipMobile.Text))
            {
                txtshipMobile.Visibility = Visibility.Collapsed;
            }
            if (string.IsNullOrEmpty(txtshipEmail.Text))
            {
                txtshipEmail.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Builds one display row per objPrds entry, sums the quantities into txtsubtotalQty and
        /// sums the shown amounts into txtsubtotal. Rows hold ready-formatted strings, with
        /// visibility carried as the text Visible or Collapsed. Nothing is filled when objPrds is
        /// null.
        /// </summary>
        private void FillProduct(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            bool IsOthCharge = false;
            decimal QtySum = 0;
            decimal expQtySum = 0;

            decimal rateSum = 0;
            if (objBill.objPrds != null)
            {
                decimal Qty = 0;
                IsOthCharge = false;
                List<VieewInvoiceProductPL> objdataNew = new List<VieewInvoiceProductPL>();
                foreach (var item in objBill.objPrds)
                {
                    Qty = 0;
                    VieewInvoiceProductPL objnew = new VieewInvoiceProductPL();
                    objnew.ttQty = item.ttQty;
                    objnew.bounceQty = item.bounceQty;
                    objnew.othBounceQty = item.othBounceQty;
                    objnew.sr = item.sr;
                    objnew.narrationStatus = "Collapsed";
                    objnew.ImgUrl = item.ImgUrl;
                    if (!string.IsNullOrEmpty(objnew.ImgUrl))
                    {
                        objnew.ShowImage = "Visible";
                    }
                    else
                    {
                        objnew.ShowImage = "Collapsed";
                    }
                    // The item code falls back in turn from itemCode, to ProductCode reformatted
                    // by CommonFunction.getProdutCodeDigit, to a positive productID on an ordinary
                    // product. Otherwise it stays unset.
                    if (!string.IsNullOrEmpty(item.itemCode))
                    {
                        objnew.ItemCode = item.itemCode;
                    }
                    else if (!string.IsNullOrEmpty(item.ProductCode))
                    {
                        objnew.ItemCode = CommonFunction.getProdutCodeDigit(item.ProductCode);
                    }
                    else if (item.productID > 0 && item.isOthChrgs == 0)
                    {
                        objnew.ItemCode = item.productID.ToString();
                    }
                    // Other-charge lines get a rate-and-quantity suffix when qty is positive: name
                    // Packing, netRate 5 and qty 2 give Packing 5x 2 %. IsOthCharge becomes true
                    // on the first such line and stays true for the rest of the loop.
                    if (item.isOthChrgs == 1)
                    {
                        if (!IsOthCharge)
                        {
                            IsOthCharge = true;
                        }
                        if (item.qty > 0)
                        {
                            objnew.ProductName = item.name + " " + item.netRate.ToString("G29") + "x " + item.qty.ToString("G29") + " %";
                        }
                        else
                        {
                            objnew.ProductName = item.name;
                        }
                    }
                    else
                    {
                        objnew.ProductName = item.name;
                    }
                    // Combo products are tagged in the name. Below, they get blank HSN, tax, rate
                    // and amount, and their amounts are left out of the subtotal.
                    if (item.isComboPrd)
                    {
                        objnew.ProductName = objnew.ProductName + " (Combo)";
                    }
                    if (!string.IsNullOrEmpty(item.narration))
                    {
                        objnew.narration = item.narration;
                        objnew.narrationStatus = "Visible";
                    }
                    if (item.isOthChrgs == 1 && !IsOthCharge)
                    {
                        IsOthCharge = true;
                    }
                    if (item.isComboPrd)
                    {
                        objnew.HSNSAC = "";
                    }
                    else
                    {
                        objnew.HSNSAC = item.HsnSac;
                    }
                    if (item.isOthChrgs == 1 && !IsOthCharge)
                    {
                        IsOthCharge = true;
                    }
                    if (item.isComboPrd)
                    {
                        objnew.Tax = "";
                    }
                    else
                    {
                        // The tax text is set only for a positive rate, so a zero rate leaves it
                        // unset rather than showing 0%.
                        if (item.ttTaxPer > 0)
                        {
                            objnew.Tax = item.ttTaxPer.ToString("G29") + "%";

                        }
                    }
                    // billType 21 rows show expQty, which overwrites the qty text written just
                    // before it; QtySum still adds qty. In every type, the qty of other-charge
                    // lines is added to QtySum too, although their Quantity stays blank.
                    if (objBill.objBill.billType == 21)
                    {
                        QtySum = QtySum + item.qty;
                        if (item.isOthChrgs == 1 && !IsOthCharge)
                        {
                            IsOthCharge = true;
                        }
                        else if (item.isOthChrgs == 0)
                        {
                            Qty = item.qty;
                            objnew.Quantity = item.qty.ToString("G29") + " " + item.unit;
                        }

                        expQtySum = expQtySum + item.expQty;

                        if (item.isOthChrgs == 1 && !IsOthCharge)
                        {
                            IsOthCharge = true;
                        }
                        else if (item.isOthChrgs == 0)
                        {
                            Qty = item.expQty;
                            objnew.Quantity = item.expQty.ToString("G29") + " " + item.unit;
                        }
                    }
                    else
                    {
                        QtySum = QtySum + item.qty;
                        if (item.isOthChrgs == 1 && !IsOthCharge)
                        {
                            IsOthCharge = true;
                        }
                        else if (item.isOthChrgs == 0)
                        {
                            Qty = item.qty;
                            objnew.Quantity = item.qty.ToString("G29") + " " + item.unit;
                        }
                    }
                    // Rate: none for other charges, blank for combos, the gross amount in MRP mode
                    // and the net rate otherwise.
                    if (item.isOthChrgs == 1)
                    {
                        if (!IsOthCharge)
                        {
                            IsOthCharge = true;
                        }
                    }
                    else if (item.isComboPrd)
                    {
                        objnew.Rate = "";
                    }
                    else if (Properties.Settings.Default.isShowMRPOn)
                    {
                        objnew.Rate = item.grossAmt.ToString("0.00");
                    }
                    else
                    {
                        objnew.Rate = item.netRate.ToString("0.00");
                    }

                    // By the time an other-charge line reaches this point, IsOthCharge is already
                    // true, so this first test fails and the line takes the amount branches below
                    // like a product, adding to the subtotal. In MRP mode the amount is grossAmt
                    // times qty less MRPdisAmt, so 120 x 3 - 30 gives 330.00; otherwise it is
                    // netAmt.
                    if (item.isOthChrgs == 1 && !IsOthCharge)
                    {
                        IsOthCharge = true;
                    }
                    else if (item.isComboPrd)
                    {
                        objnew.Amount = "";
                    }
                    else if (Properties.Settings.Default.isShowMRPOn)
                    {
                        decimal amount = (item.grossAmt * item.qty) - item.MRPdisAmt;
                        rateSum = rateSum + amount;
                        objnew.Amount = amount.ToString("0.00");
                    }
                    else
                    {
                        rateSum = rateSum + item.netAmt;
                        objnew.Amount = item.netAmt.ToString("0.00");
                    }

                    // The discount percent is always set, so a line with no discount reads 0%.
                    objnew.DisPer = item.disPer.ToString("G29") + "%";
                    objdataNew.Add(objnew);
                }

                lstproduct.ItemsSource = objdataNew;
                // G29 drops trailing zeros, so quantities of 1.5 and 2 show a total of 3.5.
                txtsubtotalQty.Text = QtySum.ToString("G29");
                txtsubtotal.Text = rateSum.ToString("0.00");
            }
        }
        /// <summary>
        /// Fills the summary lines under the items: an item-discount line, one line per non-zero
        /// tax, and a round-off line. In MRP mode they are split over two lists, with the discount
        /// and taxType 1 lines in lstprdtaxmrp and the rest in lstprdtax; otherwise all of them go
        /// to lstprdtax in that order. Nothing is shown unless objTax is non-null and there is a
        /// non-zero tax of type 1 to 3, an item discount or a round-off.
        /// </summary>
        private void ShowProdcutTaxes(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            bool IsShow = false;
            if (objBill.objTax != null)
            {
                foreach (var item in objBill.objTax)
                {
                    if (item.taxAmt != 0)
                    {
                        if (item.taxType == 1)
                        {
                            IsShow = true;
                        }
                        else if (item.taxType == 2)
                        {
                            IsShow = true;
                        }
                        else if (item.taxType == 3)
                        {
                            IsShow = true;
                        }
                    }
                }
            }
            if (IsShow || objresult.TTPrdDisAmt > 0 || objBill.objBill.raoundOffAmt != 0)
            {
                if (objBill.objTax != null)
                {
                    bool isAdd = false;
                    List<ViewInvoiceTax> objnew = new List<ViewInvoiceTax>();
                    List<ViewInvoiceTax> objnewmrt1 = new List<ViewInvoiceTax>();
                    List<ViewInvoiceTax> objnewmrt = new List<ViewInvoiceTax>();
                    ViewInvoiceTax cls = new ViewInvoiceTax();
                    // The discount line is shown as negative and, in MRP mode, uses the MRP
                    // discount total.
                    if (objresult.TTPrdDisAmt > 0)
                    {
                        cls.TaxName = "Discount On Items";
                        if (Properties.Settings.Default.isShowMRPOn)
                        {
                            cls.TaxAmt = "-" + objresult.TTPrdDisAmtMRP.ToString("0.00");
                        }
                        else
                        {
                            cls.TaxAmt = "-" + objresult.TTPrdDisAmt.ToString("0.00");
                        }
                    }
                    if (!string.IsNullOrEmpty(cls.TaxName))
                    {
                        objnew.Add(cls);
                    }
                    if (Properties.Settings.Default.isShowMRPOn)
                    {
                        if (!string.IsNullOrEmpty(cls.TaxName))
                        {
                            objnewmrt1.Add(cls);
                        }
                    }
                    // taxType 1 shows the plain name, 2 is prefixed Add: and 3 is prefixed Less:
                    // with a negated amount; types 2 and 3 also append a positive percent. Cess at
                    // 2% of 10 as taxType 3 gives Less: Cess(2%) and -10.00. A non-zero tax of any
                    // other type gets no name and is dropped.
                    foreach (var item in objBill.objTax)
                    {
                        cls = new ViewInvoiceTax();
                        if (item.taxAmt != 0)
                        {
                            if (item.taxType == 1)
                            {
                                cls.TaxName = item.taxName;
                            }
                            else if (item.taxType == 2)
                            {
                                if (!isAdd)
                                {
                                    isAdd = true;
                                }
                                cls.TaxName = "Add: " + item.taxName;
                            }
                            else if (item.taxType == 3)
                            {
                                cls.TaxName = "Less: " + item.taxName;
                            }
                            if (item.taxPercent > 0)
                            {
                                if (item.taxType == 3 || item.taxType == 2)
                                {
                                    cls.TaxName = cls.TaxName + "(" + item.taxPercent.ToString("G29") + "%)";
                                }
                            }
                            if (item.taxType == 3)
                            {
                                cls.TaxAmt = "-" + item.taxAmt.ToString("0.00");
                            }
                            else
                            {
                                cls.TaxAmt = item.taxAmt.ToString("0.00");
                            }
                            if (!string.IsNullOrEmpty(cls.TaxName))
                            {
                                if (Properties.Settings.Default.isShowMRPOn)
                                {
                                    if (item.taxType == 1)
                                    {
                                        objnewmrt1.Add(cls);
                                    }
                                    else
                                    {
                                        objnewmrt.Add(cls);
                                    }
                                }
                                else
                                {
                                    objnew.Add(cls);
                                }
                            }
                        }
                    }
                    cls = new ViewInvoiceTax();
                    // Round-off keeps its stored sign and comes last. In MRP mode it joins the
                    // second list with the Add and Less lines.
                    if (objBill.objBill.raoundOffAmt != 0)
                    {
                        cls.TaxName = "Round Off";
                        cls.TaxAmt = objBill.objBill.raoundOffAmt.ToString("0.00");
                    }
                    if (!string.IsNullOrEmpty(cls.TaxName))
                    {
                        objnew.Add(cls);
                    }
                    // Each border becomes visible only when its list has rows.
                    if (Properties.Settings.Default.isShowMRPOn)
                    {
                        if (!string.IsNullOrEmpty(cls.TaxName))
                        {
                            objnewmrt.Add(cls);
                        }
                        lstprdtax.ItemsSource = objnewmrt;
                        if (objnewmrt.Count > 0)
                        {
                            brdtax.Visibility = Visibility.Visible;
                        }
                        lstprdtaxmrp.ItemsSource = objnewmrt1;
                        if (objnewmrt1.Count > 0)
                        {
                            brdtaxmrp.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        lstprdtax.ItemsSource = objnew;
                        if (objnew.Count > 0)
                        {
                            brdtax.Visibility = Visibility.Visible;
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Fills the HSN-wise tax grid: one row per HSN code with its taxable value and up to three
        /// tax rates and amounts, and header, row and total columns all of equal width. It runs
        /// only when the bill does not hide the HSN list and taxType 1 amounts sum above zero. When
        /// it does not run, or no row qualifies, the grid, list and totals are collapsed.
        /// </summary>
        private void FillGridTaxwithHSN(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            List<ViewInvoiceHSNTaxDetails> objtax = new List<ViewInvoiceHSNTaxDetails>();
            if (!objBill.objBill.hideInvcProdHsnTaxLst && objBill.objTax != null && objBill.objTax.Count > 0)
            {
                if (objBill.objTax.Where(j => j.taxType == 1).Sum(j => j.taxAmt) > 0)
                {
                    // Non-combo products are grouped by HsnSac, summing discounts, net amounts and
                    // net rates. The summed netRate is later matched against the tax groups.
                    var hsnWiseList = objBill.objPrds.Where(j => j.isComboPrd == false).GroupBy(j => new
                    {
                        j.HsnSac,
                    }).Select(j => new
                    {
                        j.Key.HsnSac,
                        disAmt = j.Sum(s => s.disAmt),
                        MRPdisAmt = j.Sum(s => s.MRPdisAmt),
                        netAmt = j.Sum(s => s.netAmt),
                        netRate = j.Sum(s => s.netRate),
                    }).ToList();
                    // colum counts the columns: 1 for HSN, then 2 (discount and taxable value)
                    // when there is an item discount, or 1 (taxable value alone) when there is
                    // none, in which case the discount column is collapsed.
                    string visible = "Collapsed";
                    int colum = 1;
                    if (objresult.TTPrdDisAmt > 0)
                    {
                        colum = colum + 2;
                        visible = "Visible";
                    }
                    else
                    {
                        colum = colum + 1;
                        brddiscount.Visibility = Visibility.Collapsed;
                    }
                    if (objBill.objTax != null)
                     { 
                        int i = 0;
                        // Each non-zero taxType 1 entry fills the next empty heading and adds a
                        // column, up to three; a fourth such tax gets no column. The tests rely on
                        // the headings starting empty.
                        foreach (var item7 in objBill.objTax)
                        {
                            if (item7.taxAmt != 0)
                            {
                                if (item7.taxType == 1)
                                {
                                    i = i + 1;
                                    if (i > 1)
                                    {
                                        if (string.IsNullOrEmpty(txttax1heading.Text))
                                        {
                                            txttax1heading.Text = item7.taxName;
                                            colum = colum + 1;
                                            brdtax1.Visibility = Visibility.Visible;
                                        }
                                        else if (string.IsNullOrEmpty(txttax2heading.Text))
                                        {
                                            txttax2heading.Text = item7.taxName;
                                            colum = colum + 1;
                                            brdtax2.Visibility = Visibility.Visible;
                                        }
                                        else if (string.IsNullOrEmpty(txttax3heading.Text))
                                        {
                                            txttax3heading.Text = item7.taxName;
                                            colum = colum + 1;
                                            brdtax3.Visibility = Visibility.Visible;
                                        }
                                    }
                                    else
                                    {
                                        if (string.IsNullOrEmpty(txttax1heading.Text))
                                        {
                                            txttax1heading.Text = item7.taxName;
                                            colum = colum + 1;
                                            brdtax1.Visibility = Visibility.Visible;
                                        }
                                        else if (string.IsNullOrEmpty(txttax2heading.Text))
                                        {
                                            txttax2heading.Text = item7.taxName;
                                            colum = colum + 1;
                                            brdtax2.Visibility = Visibility.Visible;
                                        }
                                        else if (string.IsNullOrEmpty(txttax3heading.Text))
                                        {
                                            txttax3heading.Text = item7.taxName;
                                            colum = colum + 1;
                                            brdtax3.Visibility = Visibility.Visible;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Integer division shares 700 units among the columns. HSN, discount, taxable
                    // value and two taxes give 1 + 2 + 2 = 5 columns of 140; no discount and one
                    // tax give 3 columns of 233, leaving 1 unit unused.
                    int colwidth = 700 / colum;

                    // Every header, row and total column gets the same width so that they line up;
                    // the rows receive it through ColmnWidth.
                    brdhsn.Width = colwidth;
                    brddiscount.Width = colwidth;
                    brdtaxval.Width = colwidth;
                    brdtax1.Width = colwidth;
                    grdtax1.Width = colwidth;
                    brdtax2.Width = colwidth;
                    grdtax2.Width = colwidth;
                    brdtax3.Width = colwidth;
                    grdtax3.Width = colwidth;
                    brdtotal.Width = colwidth;
                    brddiscounttotal.Width = colwidth;
                    brdtaxtotal.Width = colwidth;
                    brdtaxval1.Width = colwidth;
                    brdtaxval2.Width = colwidth;
                    brdtaxval3.Width = colwidth;
                    grdtaxtotal1.Width = colwidth;
                    grdtaxtotal2.Width = colwidth;
                    grdtaxtotal3.Width = colwidth;
                    if (objBill.objPrds != null)
                    {
                        foreach (var item in hsnWiseList)
                        {
                            ViewInvoiceHSNTaxDetails cls = new ViewInvoiceHSNTaxDetails();
                            // HSN groups with a zero net amount produce no row.
                            if (item.netAmt != 0)
                            {
                                cls.discountVisible = visible;
                                cls.Tax1Visible = "Collapsed";
                                cls.Tax2Visible = "Collapsed";
                                cls.Tax3Visible = "Collapsed";
                                cls.ColmnWidth = colwidth;
                                cls.HSNSEC = item.HsnSac;
                                // With an item discount, the taxable value is netAmt less disAmt
                                // when netAmt exceeds 1, so 1000 - 100 gives 900.00. The discount
                                // column shows MRPdisAmt in MRP mode, while the subtraction always
                                // uses disAmt. A netAmt of 1 or less is shown unchanged.
                                if (objresult.TTPrdDisAmt > 0)
                                {
                                    if (Properties.Settings.Default.isShowMRPOn)
                                    {
                                        cls.Disscount = item.MRPdisAmt.ToString("0.00");
                                    }
                                    else
                                    {
                                        cls.Disscount = item.disAmt.ToString("0.00");
                                    }
                                    if (item.netAmt > 1)
                                    {
                                        cls.Taxvalue = (item.netAmt - item.disAmt).ToString("0.00");
                                    }
                                    else
                                    {
                                        cls.Taxvalue = (item.netAmt).ToString("0.00");
                                    }
                                }
                                else
                                {
                                    if (item.netAmt > 1)
                                    {
                                        cls.Taxvalue = item.netAmt.ToString("0.00");
                                    }
                                    else
                                    {
                                        cls.Taxvalue = (item.netAmt).ToString("0.00");
                                    }
                                }
                                string ss = string.Empty;
                                int i = 0;
                                // Product taxes are grouped by HSN and tax name, with summed net
                                // rates and amounts and the rate of the first entry. The grouping
                                // is rebuilt for each HSN row.
                                var dt = objBill.objPrdTxs.GroupBy(j => new { j.HsnSac, j.taxName }).Select(j => new
                                {
                                    j.Key.HsnSac,
                                    j.Key.taxName,
                                    netRate = j.Sum(s => s.netRate),
                                    taxAmt = j.Sum(s => s.taxAmt),
                                    taxPer = j.First().taxPer,
                                }).ToList();
                                foreach (var item1 in dt)
                                {
                                    // A tax group belongs to this row when its HSN matches and its
                                    // summed netRate equals the row's or is zero. ss, a
                                    // comma-joined list of names already used, keeps one tax name
                                    // from filling two slots. Rates and amounts fill Tax1 to Tax3
                                    // in order, so two 9% taxes of 45 each give 9 % and 45.00 in
                                    // slots 1 and 2.
                                    if (item.HsnSac == item1.HsnSac)
                                    {
                                        if (item.netRate == item1.netRate || item1.netRate == 0)
                                        {
                                            if (!ss.Contains(item1.taxName))
                                            {
                                                i = i + 1;
                                                ss = ss + "," + item1.taxName;
                                                if (i > 1)
                                                {
                                                    if (string.IsNullOrEmpty(cls.Tax1Rate))
                                                    {
                                                        cls.Tax1Rate = item1.taxPer.ToString("G29") + " %";
                                                        cls.Tax1Visible = "Visible";
                                                    }
                                                    else if (string.IsNullOrEmpty(cls.Tax2Rate))
                                                    {
                                                        cls.Tax2Rate = item1.taxPer.ToString("G29") + " %";
                                                        cls.Tax2Visible = "Visible";
                                                    }
                                                    else if (string.IsNullOrEmpty(cls.Tax3Rate))
                                                    {
                                                        cls.Tax3Rate = item1.taxPer.ToString("G29") + " %";
                                                        cls.Tax3Visible = "Visible";
                                                    }
                                                }
                                                else
                                                {
                                                    if (string.IsNullOrEmpty(cls.Tax1Rate))
                                                    {
                                                        cls.Tax1Rate = item1.taxPer.ToString("G29") + " %";
                                                        cls.Tax1Visible = "Visible";
                                                    }
                                                    else if (string.IsNullOrEmpty(cls.Tax2Rate))
                                                    {
                                                        cls.Tax2Rate = item1.taxPer.ToString("G29") + " %";
                                                        cls.Tax2Visible = "Visible";
                                                    }
                                                    else if (string.IsNullOrEmpty(cls.Tax3Rate))
                                                    {
                                                        cls.Tax3Rate = item1.taxPer.ToString("G29") + " %";
                                                        cls.Tax3Visible = "Visible";
                                                    }
                                                }
                                                if (string.IsNullOrEmpty(cls.Tax1Amount))
                                                {
                                                    cls.Tax1Amount = item1.taxAmt.ToString("0.00");
                                                }
                                                else if (string.IsNullOrEmpty(cls.Tax2Amount))
                                                {
                                                    cls.Tax2Amount = item1.taxAmt.ToString("0.00");
                                                }
                                                else if (string.IsNullOrEmpty(cls.Tax3Amount))
                                                {
                                                    cls.Tax3Amount = item1.taxAmt.ToString("0.00");
                                                }
                                            }
                                        }
                                    }
                                }
                                objtax.Add(cls);
                            }
                        }
                        lsthsn.ItemsSource = objtax;
                        // The discount total appears only with an item discount, using the MRP
                        // total in MRP mode. The taxable total is the bill's NetAmount and is left
                        // unset when that is zero.
                        if (objresult.TTPrdDisAmt > 0)
                        {
                            if (Properties.Settings.Default.isShowMRPOn)
                            {
                                txtdiscount.Text = objresult.TTPrdDisAmtMRP.ToString("0.00");
                            }
                            else
                            {
                                txtdiscount.Text = objresult.TTPrdDisAmt.ToString("0.00");
                            }

                            brddiscounttotal.Visibility = Visibility.Visible;
                            if (objBill.objBill.NetAmount != 0)
                            {
                                txttaxtotal.Text = objBill.objBill.NetAmount.ToString("0.00");
                            }
                        }
                        else if (objBill.objBill.NetAmount != 0)
                        {
                            txttaxtotal.Text = objBill.objBill.NetAmount.ToString("0.00");
                        }
                        // Walks objTax with the same filter and order as the heading loop above,
                        // so total k lands under heading k.
                        foreach (var item1 in objBill.objTax)
                        {
                            if (item1.taxType == 1 && item1.taxAmt != 0)
                            {
                                if (string.IsNullOrEmpty(txttax1total.Text))
                                {
                                    txttax1total.Text = item1.taxAmt.ToString("0.00");
                                    brdtaxval1.Visibility = Visibility.Visible;
                                }
                                else if (string.IsNullOrEmpty(txttax2total.Text))
                                {
                                    txttax2total.Text = item1.taxAmt.ToString("0.00");
                                    brdtaxval2.Visibility = Visibility.Visible;
                                }
                                else if (string.IsNullOrEmpty(txttax3total.Text))
                                {
                                    txttax3total.Text = item1.taxAmt.ToString("0.00");
                                    brdtaxval3.Visibility = Visibility.Visible;
                                }
                            }
                        }
                    }
                }
            }
            // Also reached when the grid was skipped entirely, since objtax is still empty then.
            if (objtax.Count == 0)
            {
                grdhsn.Visibility = Visibility.Collapsed;
                lsthsn.Visibility = Visibility.Collapsed;
                grdtotaltax.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Restores the window's opacity and hit testing and closes the popup. The address list,
        /// the selection and the last send message remain for the next opening.
        /// </summary>
        private void Button_Click_Cancelpop(object sender, RoutedEventArgs e)
        {
            try
            {
                IsHitTestVisible = true;
                Opacity = 1;
                popsendEmail.IsOpen = false;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Only wires the handlers; Button_Click_DeleteDraft starts the worker.
        /// </summary>
        private void BackgroundWorkerFormDelete()
        {
            backgroundWorkerDelete = new BackgroundWorker();
            backgroundWorkerDelete.DoWork += new DoWorkEventHandler(backgroundWorkerDelete_DoWork);
            backgroundWorkerDelete.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerDelete_RunWorkerCompleted);
        }
        /// <summary>
        /// The delete button is hidden and a spinner shown during the request, which sends BillId
        /// as bl together with the saved user id and token.
        /// </summary>
        private void backgroundWorkerDelete_DoWork(object sender, DoWorkEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                brddeletedraft.Visibility = Visibility.Collapsed;
                pgrdelete.Visibility = Visibility.Visible;
            });
            string UserId = Properties.Settings.Default.Userid;
            string Tokenkey = Properties.Settings.Default.Loginkey;
            var webClient = new WebClient();
            webClient.QueryString.Add("Userid", UserId);
            webClient.QueryString.Add("Tokenkey", Tokenkey);
            webClient.QueryString.Add("bl", BillId);
            string result = webClient.DownloadString(CommonFunction.BASE_URL + "viaDelCustomerInvoice");
            e.Result = result;
        }
        /// <summary>
        /// The button comes back before the reply is read. Exactly Success opens a fresh MainWindow
        /// and closes this one; any other reply is shown in a message box, and the bill stays open.
        /// A failed request is swallowed by the empty catch.
        /// </summary>
        private void backgroundWorkerDelete_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                brddeletedraft.Visibility = Visibility.Visible;
                pgrdelete.Visibility = Visibility.Collapsed;
                string result = e.Result.ToString();
                if (result == "Success")
                {
                    MainWindow newWindow = new MainWindow(null, 0);
                    newWindow.Show();
                    this.Close();
                }
                else
                {
                    MessageBox.Show(result);
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Each navigation handler shows the new window first and then closes this one.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                PerformanceReport newWindow = new PerformanceReport();
                newWindow.Show();
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }
        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger newWindow = new Ledger();
            newWindow.Show();
            this.Close();
        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings newWindow = new Settings();
            newWindow.Show();
            this.Close();
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger newWindow = new CashLedger();
                newWindow.Show();
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Four handlers (OpenOrder, OpenProformaHistory, OpenOrderHistory and OpenMyPurchase) open
        /// StockTransferInwards, differing only in the string argument: 10, 31, 8 and 12.
        /// </summary>
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            StockTransferInwards newWindow = new StockTransferInwards("10");
            newWindow.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards newWindow = new StockTransferInwards("31");
            newWindow.Show();
            this.Close();
        }
        /// <summary>
        /// Returns to MainWindow with null in place of the bill, unlike
        /// Button_Click_genrateinvoice, which passes objresult.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow newWindow = new MainWindow(null, 0);

            newWindow.Show();
            this.Close();
        }
        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards newWindow = new StockTransferInwards("8");
            newWindow.Show();
            this.Close();
        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock newWindow = new MyStock();
                newWindow.Show();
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
                StockTransferInwards newWindow = new StockTransferInwards("12");
                newWindow.Show();
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
