/*
 * Builds a printable invoice from a ViewInvoicePL, prints it once and closes the window. The
 * constructor reads print settings into the page padding and the rate heading, then calls
 * FillData, which fills the header, both address blocks, the product rows, the tax summary and the
 * HSN grid through the helper methods below. It then starts a background worker that only waits
 * about a second; its completion handler runs on the UI thread, saves the filled flow document as
 * an XPS file, wraps the saved pages in a DocumentPaginatorWrapper and prints them. The objresult
 * and margin fields are shared by the constructor, FillData and the completion handler, so
 * objresult must be set before FillData and FillData must finish before printing, because the XPS
 * file is a snapshot of whatever the flow document holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Threading;
using WindowPosPL;
using System.IO;

namespace VellaZa.Pages
{
    public partial class InvoiceDetailsPrint : Window
    {
        /// <summary>
        /// Serial read from application settings in the constructor. FillData compares the bill's
        /// BuyerCompanyShipmentTBSr and keyCmpShipmentSr against it when bill type 29 or 18 needs a
        /// "Sale Return" or "Purchase Return" title.
        /// </summary>
        int buyerCompanyShipmentTBSr;
        /// <summary>
        /// Top page padding of the flow document. After the constructor it is never below 50, and
        /// the completion handler passes it, reduced by 30, to the paginator wrapper.
        /// </summary>
        int margintop;
        /// <summary>
        /// Bottom page padding: 40 when a numeric PrintMargin setting of at least 50 is used,
        /// otherwise 10 after the minimum is applied.
        /// </summary>
        int marginBottom;
        /// <summary>
        /// Takes the invoice to print; fills the window and schedules the print during
        /// construction, so creating the window is enough to start the print.
        /// </summary>
        public InvoiceDetailsPrint(ViewInvoicePL objresult)
        {
            // Field initializers run before this body, so the default ViewInvoicePL created by the
            // field declaration is replaced here before any code reads it.
            this.objresult = objresult;
            InitializeComponent();
            // Read once; a settings change made after this point does not affect the title chosen
            // by FillData.
            buyerCompanyShipmentTBSr = Properties.Settings.Default.buyerCompanyShipmentTBSr;

            margintop = 0;
            marginBottom = 0;

            // The PrintMargin setting is a string and is used only when it is non-empty and
            // CommonFunction.IsNumber accepts it; otherwise both margins stay 0 until the minimum
            // below applies.
            if (!String.IsNullOrEmpty(Properties.Settings.Default.PrintMargin) && CommonFunction.IsNumber(Properties.Settings.Default.PrintMargin))
            {
                // A usable setting sets the top margin from its value and fixes the bottom margin
                // at 40.
                margintop = Convert.ToInt32(Properties.Settings.Default.PrintMargin);
                marginBottom = 40;
            }
                // Enforces a top margin of at least 50, and in that case also resets the bottom
                // margin to 10. Example: PrintMargin "30" gives 30/40, then becomes 50/10; "80"
                // keeps 80/40; an empty setting gives 0/0, then 50/10.
                if (margintop < 50)
                {
                    margintop = 50;
                    marginBottom = 10;
                }
            // Thickness order is left, top, right, bottom, so only top and bottom padding are set
            // and the sides stay at 0.
            flowDocument.PagePadding = new Thickness(0, margintop, 0, marginBottom);

            // With the MRP setting on, the rate column heading reads "MRP"; FillProduct and
            // ShowProdcutTaxes read the same setting, so the values under it are gross amounts.
            if (Properties.Settings.Default.isShowMRPOn)
                txtrateheading.Text = "MRP";

            // Must run before the worker starts, because the completion handler serializes the
            // flow document exactly as FillData left it.
            FillData();

            // Returns at once; printing happens later, when the worker completes.
            BackgroundWorkerFormPrint();
        }
        /// <summary>
        /// Invoice data read by FillData and its helpers.
        /// </summary>
        private ViewInvoicePL objresult = new ViewInvoicePL();
        /// <summary>
        /// Held in a field so the worker is not tied to a local variable while it runs.
        /// </summary>
        private BackgroundWorker backgroundWorkerPrint;
        /// <summary>
        /// Creates the worker, wires DoWork and RunWorkerCompleted, and starts it. Because the
        /// worker is created on the WPF UI thread, RunWorkerCompleted is raised back on that
        /// thread, which lets the handler touch the flow document and close the window.
        /// </summary>
        private void BackgroundWorkerFormPrint()
        {
            backgroundWorkerPrint = new BackgroundWorker();
            backgroundWorkerPrint.DoWork += new DoWorkEventHandler(backgroundWorkerPrint_DoWork);
            backgroundWorkerPrint.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerPrint_RunWorkerCompleted);
            backgroundWorkerPrint.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a thread-pool thread and only waits about one second, so the print is delayed
        /// without blocking the UI thread.
        /// </summary>
        private void backgroundWorkerPrint_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Sleeping here does not freeze the window, since this code is off the UI thread.
                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
            }
            e.Result = "1";
        }

        /// <summary>
        /// Print step: writes the flow document to an XPS package on disk, reads it back as fixed
        /// pages, wraps them with the title, footer and a header offset, sends them to the printer,
        /// and then closes the package and the window.
        /// </summary>
        private void backgroundWorkerPrint_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The title is whatever FillData put in txtsaletype: the invoice name, a return title
            // or the text from CommonFunction.saleInvoiceType.
            string title = txtsaletype.Text;
            // Passed to the paginator wrapper together with the title.
            string footer = "Test Document Footer";

            // The relative file name resolves against the process working directory; an existing
            // file from an earlier print is deleted first so the package is created fresh.
            if (File.Exists("printPreview.xps"))
            {
                File.Delete("printPreview.xps");
            }
            // Opened read-write because the same package is first written and then read back
            // through GetFixedDocumentSequence.
            XpsDocument doc = new XpsDocument("printPreview.xps", FileAccess.ReadWrite);
            XpsDocumentWriter xdw = XpsDocument.CreateXpsDocumentWriter(doc);
            // Paginates the flow document, with the PagePadding set in the constructor, and stores
            // the result as fixed pages in the package.
            xdw.Write(((IDocumentPaginatorSource)flowDocument).DocumentPaginator);

            // The dialog is never shown, so PrintDocument uses the dialog's default print queue
            // and PrintableAreaHeight comes from that printer.
            PrintDialog printDlg = new PrintDialog();
            printDlg.PageRangeSelection = PageRangeSelection.AllPages;
            printDlg.UserPageRangeEnabled = true;

            // Printing from the saved fixed sequence means the printed pages are the ones written
            // to the XPS file.
            FixedDocumentSequence fds = doc.GetFixedDocumentSequence();
            // Page size is 768 wide by the printer's printable height, with a zero margin size.
            // The last argument is margintop minus 30: the minimum top margin of 50 gives 20, and
            // a PrintMargin of 80 gives 50.
            System.Windows.Documents.DocumentPaginator dpag = new DocumentPaginatorWrapper(
                                          fds.DocumentPaginator, new Size(768, printDlg.PrintableAreaHeight), new Size(0, 0), title, footer, margintop-30);

            // "Invoice" is the job name shown in the print queue.
            printDlg.PrintDocument(dpag, "Invoice");

            // The package is closed only after PrintDocument returns, because the paginator reads
            // its pages from this package.
            doc.Close();
            // Closing the window ends its life as soon as the print is sent; the window is never
            // used for anything else.
            this.Close();
        }
        /// <summary>
        /// Fills every field of the invoice from objresult. Any exception stops filling at that
        /// point and is shown to the user, so the print then shows whatever was filled before it.
        /// </summary>
        private void FillData()
        {
            try
            {
                // objBill.objBill holds the bill header fields, while the other members of objBill
                // hold its lists (receipts, payment modes, products, taxes and addresses).
                billingPdfCls objBill = objresult.objBill;
                // The logo is loaded only for a non-empty path. It must be an absolute URI,
                // because new Uri with UriKind.Absolute throws on a relative string, and that
                // exception ends FillData through the catch below.
                if (!String.IsNullOrEmpty(objBill.objBill.MycmpLogo))
                {
                    imglogo.Source = new BitmapImage(new Uri(objBill.objBill.MycmpLogo, UriKind.Absolute));
                    imglogo.Visibility = Visibility.Visible;
                }
                // The remarks/terms border shows when either text exists, and each text block
                // inside it shows only when its own text exists.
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
                // The list starts empty and is bound even if no branch below adds rows, so for
                // bill types 11 and 24 or bills without receipts the payment-mode list is bound
                // with no rows.
                List<ReceiptPaymentModeDetails> objrcptPayMod = new List<ReceiptPaymentModeDetails>();
                if (objBill.objBill.billType != 11 && objBill.objBill.billType != 24)
                {
                    // Payment-mode totals are built only when the bill has receipts.
                    if (objBill.objrcpt.Count > 0 && objBill.objrcpt.Count > 0)
                    {
                        // Six running totals, each shown later only if it ends non-zero.
                        decimal cashAmount = 0, bankAmount = 0, cardAmount = 0, walletAmount = 0, SaleRetrunAmount = 0, StoreCreditAmount = 0;

                        // Payment-mode rows count only when the bill's own pType is 22; the row's
                        // pType then picks the bucket: 1 cash, 21 wallet, 6 card, 26 bank, 29
                        // store credit. Rows with other codes add nothing.
                        foreach (ReceiptPaymentModeDetails item in objBill.objrcptPayMod)
                        {
                            if (item.pType == 1 && objBill.objBill.pType == 22)
                                cashAmount = cashAmount + item.Amount;
                            else if (item.pType == 21 && objBill.objBill.pType == 22)
                                walletAmount = walletAmount + item.Amount;
                            else if (item.pType == 6 && objBill.objBill.pType == 22)
                                cardAmount = cardAmount + item.Amount;
                            else if (item.pType == 26 && objBill.objBill.pType == 22)
                                bankAmount = bankAmount + item.Amount;
                            else if (item.pType == 29 && objBill.objBill.pType == 22)
                                StoreCreditAmount = StoreCreditAmount + item.Amount;
                        }

                        // Receipt rows with billType 2 add to a bucket and rows with billType 30
                        // subtract from one, chosen by pType; any billType 29 row adds to the
                        // sale-return total whatever its pType. The branches are tested in order,
                        // so each receipt lands in the first bucket that matches. Example: a
                        // billType 2, pType 1 receipt of 500 and a billType 30, pType 1 receipt of
                        // 100 leave cash at 400.
                        foreach (Receiptdetails item in objBill.objrcpt)
                        {
                            if (item.billType == 2 && item.pType == 1)
                            {
                                cashAmount = cashAmount + item.PaidAmt;
                            }
                            else if ((item.billType == 30 && (item.pType == 1 || item.pType == 24)))
                            {
                                cashAmount = cashAmount - item.PaidAmt;
                            }
                            else if ((item.billType == 2 && (item.pType == 2 || item.pType == 3 || item.pType == 4 ||
                              item.pType == 5 || item.pType == 7 || item.pType == 8 || item.pType == 10 || item.pType == 11 ||
                              item.pType == 12 || item.pType == 16 || item.pType == 26)))
                            {
                                bankAmount = bankAmount + item.PaidAmt;
                            }
                            else if (((item.billType == 30 && item.pType == 2) || (item.billType == 30 && item.pType == 3) ||
                              (item.billType == 30 && item.pType == 4) || (item.billType == 30 && item.pType == 5) ||
                              (item.billType == 30 && item.pType == 7) || (item.billType == 30 && item.pType == 8) ||
                              (item.billType == 30 && item.pType == 10) || (item.billType == 30 && item.pType == 11) ||
                              (item.billType == 30 && item.pType == 12) || (item.billType == 30 && item.pType == 16) ||
                              (item.billType == 30 && item.pType == 26) || (item.billType == 30 && item.pType == 28)))
                            {
                                bankAmount = bankAmount - item.PaidAmt;
                            }
                            else if ((item.billType == 2 && (item.pType == 6 || item.pType == 9)))
                            {
                                cardAmount = cardAmount + item.PaidAmt;
                            }
                            else if ((item.billType == 30 && (item.pType == 6 || item.pType == 9 || item.pType == 24 || item.pType == 29)))
                            {
                                cardAmount = cardAmount - item.PaidAmt;
                            }
                            else if ((item.billType == 2 && item.pType == 21))
                            {
                                walletAmount = walletAmount + item.PaidAmt;
                            }
                            else if ((item.billType == 30 && (item.pType == 21 || item.pType == 27)))
                            {
                                walletAmount = walletAmount - item.PaidAmt;
                            }
                            else if ((item.billType == 29))
                            {
                                SaleRetrunAmount = SaleRetrunAmount + item.PaidAmt;
                            }
                        }
                        // Each non-zero total becomes one row with its label and a two-decimal
                        // amount, always in the order Cash, Card, Bank, Wallet, Sale Return, Store
                        // Credit. A negative total is also shown, since only zero is skipped; cash
                        // 400 shows as "Cash: " with "400.00".
                        ReceiptPaymentModeDetails objItem = new ReceiptPaymentModeDetails();
                        if (cashAmount != 0)
                        {
                            objItem = new ReceiptPaymentModeDetails();
                            objItem.strReceiptSr = "Cash: ";
                            objItem.PaymendMode = cashAmount.ToString("0.00");
                            objrcptPayMod.Add(objItem);
                        }
                        if (cardAmount != 0)
                        {
                            objItem = new ReceiptPaymentModeDetails();
                            objItem.strReceiptSr = "Card: ";
                            objItem.PaymendMode = cardAmount.ToString("0.00");
                            objrcptPayMod.Add(objItem);
                        }
                        if (bankAmount != 0)
                        {
                            objItem = new ReceiptPaymentModeDetails();
                            objItem.strReceiptSr = "Bank: ";
                            objItem.PaymendMode = bankAmount.ToString("0.00");
                            objrcptPayMod.Add(objItem);
                        }
                        if (walletAmount != 0)
                        {
                            objItem = new ReceiptPaymentModeDetails();
                            objItem.strReceiptSr = "Wallet: ";
                            objItem.PaymendMode = walletAmount.ToString("0.00");
                            objrcptPayMod.Add(objItem);
                        }
                        if (SaleRetrunAmount != 0)
                        {
                            objItem = new ReceiptPaymentModeDetails();
                            objItem.strReceiptSr = "Sale Return: ";
                            objItem.PaymendMode = SaleRetrunAmount.ToString("0.00");
                            objrcptPayMod.Add(objItem);
                        }
                        if (StoreCreditAmount != 0)
                        {
                            objItem = new ReceiptPaymentModeDetails();
                            objItem.strReceiptSr = "Store Credit: ";
                            objItem.PaymendMode = StoreCreditAmount.ToString("0.00");
                            objrcptPayMod.Add(objItem);
                        }
                    }
                }
                // Bound on every path, empty or not, so the list never keeps items from an earlier
                // binding.
                lstpaymentmode.ItemsSource = objrcptPayMod;

                // A non-empty invoiceName from the caller takes priority over every title rule
                // below.
                if (!String.IsNullOrEmpty(objresult.invoiceName))
                {
                    txtsaletype.Text = objresult.invoiceName;
                }
                else
                {
                    // For bill types 29 and 18 the title depends on which serial equals the
                    // configured one: BuyerCompanyShipmentTBSr gives "Sale Return",
                    // keyCmpShipmentSr gives "Purchase Return". If both match, "Sale Return" wins
                    // because it is tested first; if neither matches, the default rule below
                    // applies.
                    if ((objBill.objBill.billType == 29 && objBill.objBill.BuyerCompanyShipmentTBSr == buyerCompanyShipmentTBSr) || (objBill.objBill.billType == 18 && objBill.objBill.BuyerCompanyShipmentTBSr == buyerCompanyShipmentTBSr))
                    {
                        txtsaletype.Text = "Sale Return";
                    }
                    else if ((objBill.objBill.billType == 29 && objBill.objBill.keyCmpShipmentSr == buyerCompanyShipmentTBSr) || (objBill.objBill.billType == 18 && objBill.objBill.keyCmpShipmentSr == buyerCompanyShipmentTBSr))
                    {
                        txtsaletype.Text = "Purchase Return";
                    }
                    else
                    {
                        // Every other case takes its title from CommonFunction.saleInvoiceType
                        // using the bill type.
                        txtsaletype.Text = CommonFunction.saleInvoiceType(objBill.objBill.billType);
                    }
                }

                // The helpers fill separate parts of the window. They run in this order inside the
                // same try, so an exception in one skips the later helpers and every summary field
                // below.
                Filladdress(objresult, objBill);
                FilladdressCustomer(objresult, objBill);
                FillProduct(objresult, objBill);
                ShowProdcutTaxes(objresult, objBill);
                FillGridTaxwithHSN(objresult, objBill);
                // The count covers every product row, including other-charge and combo rows.
                txtnoofitem.Text = "No of Items : " + objBill.objPrds.Count;
                txtposid.Text = "POS Order Id : " + objBill.objBill.PosReceiptId;
                // HH gives a 24-hour clock, so a bill entered at half past two in the afternoon
                // prints "Time : 14:30".
                txttime.Text = "Time : " + string.Format("{0:HH:mm}", objBill.objBill.billDate);
                // A non-zero total prints with two decimals (1234.5 becomes "1234.50"); zero
                // prints as a bare "0".
                if (objBill.objBill.ttBilAmt != 0)
                {
                    txtpaybleAmt.Text = objBill.objBill.ttBilAmt.ToString("0.00");
                }
                else
                {
                    txtpaybleAmt.Text = "0";
                }
                // The amount in words, the currency name and " Only" are joined directly, with no
                // separator added here.
                txtamtword.Text = objBill.objBill.WordAmt + objBill.objBill.CURRENCYNAME + " Only";

                // Bill types 29, 11, 18 and 24 skip this block and use the paid/balance rules of
                // the else-if branches below. For the rest, a bill with receipts shows only the
                // balance, while a bill without receipts shows both paid amount and balance.
                if (objBill.objBill.billType != 29 && objBill.objBill.billType != 11 && objBill.objBill.billType != 18 && objBill.objBill.billType != 24)
                {
                    if (objBill.objrcpt.Count > 0 && objBill.objrcpt.Count > 0)
                    {
                        // Balance is ttBilAmt minus paidAmt; a total of 1000 with 600 paid shows
                        // "Balance Due: 400.00", and an exact match shows "Balance Due: 0.00".
                        if (objBill.objBill.ttBilAmt - objBill.objBill.paidAmt == 0)
                        {
                            txtblanceamt.Text = "Balance Due: 0.00";
                        }
                        else
                        {
                            txtblanceamt.Text = "Balance Due: " + (objBill.objBill.ttBilAmt - objBill.objBill.paidAmt).ToString("0.00");
                        }

                        // Hidden, not Collapsed, so the paid-amount line keeps its space in the
                        // layout while printing nothing.
                        txtpaidAmt.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        // Without receipts, a positive paidAmt is printed and the balance is
                        // computed as above.
                        if (objBill.objBill.paidAmt > 0)
                        {
                            txtpaidAmt.Text = "Paid Amount: " + objBill.objBill.paidAmt.ToString("0.00");

                            if (objBill.objBill.ttBilAmt - objBill.objBill.paidAmt == 0)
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
                            // Nothing paid: the balance equals the bill total, or reads 0.00 when
                            // the total is also zero.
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
                    }
                }
                else if (objBill.objBill.paidAmt > 0)
                {
                    // For bill types 29, 11, 18 and 24 with a positive paid amount, the paid line
                    // and the balance use the same arithmetic as above, whether or not receipts
                    // exist.
                    txtpaidAmt.Text = "Paid Amount: " + objBill.objBill.paidAmt.ToString("0.00");

                    if (objBill.objBill.ttBilAmt - objBill.objBill.paidAmt == 0)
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
                    // Same as the nothing-paid case above: zero paid, balance equal to the bill
                    // total.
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

                // A positive payAmt is shown as the payable amount; zero or a negative value falls
                // back to the bill total.
                if (objBill.objBill.payAmt > 0)
                {
                    txtamtpayble.Text = "Amount Payable : " + objBill.objBill.payAmt.ToString("0.00");
                }
                else
                {
                    txtamtpayble.Text = "Amount Payable : " + objBill.objBill.ttBilAmt.ToString("0.00");
                }

                // Company name in the footer block, separate from the outlet name that Filladdress
                // sets.
                txtcmpname.Text = objBill.objBill.cmpName;
                // The sales person is appended only when assignToName is non-empty, otherwise the
                // line names only the issuer.
                txtraisedby.Text = "Entered By : " + objBill.objBill.issuedByName;
                if (!string.IsNullOrEmpty(objBill.objBill.assignToName))
                {
                    txtraisedby.Text = "Entered By : " + objBill.objBill.issuedByName + ", Sales Person : " + objBill.objBill.assignToName;
                }
                // The TDS line is set only for a positive amount, and the percentage appears only
                // when it is positive too. G29 drops trailing zeros, so tdsPer 2.00 and tdsAmt
                // 20.00 print "TDS Deductions(2%): 20".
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
            catch (Exception ex)
            {
                // Whatever was filled before the exception stays in the document and is still
                // printed, since the worker starts after FillData returns either way.
                MessageBox.Show("Invoice details could not be filled completely: " + ex.Message);
            }
        }
        /// <summary>
        /// Fills the seller block (name, address, contact, company tax numbers) and the document
        /// heading, number, dates, e-way bill number, due amount and buyer order number. The
        /// address comes from a single address of type 3 when exactly one exists, otherwise from
        /// the company fields on the bill.
        /// </summary>
        private void Filladdress(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            //my comapny Addrsss
            if (objBill.objShpAdr.Count(j => j.billAdrsType == 3) == 1)
            {
                // Reached only when exactly one address has billAdrsType 3; none, or two or more,
                // go to the else branch. Bill types 11 and 18 get the buyer label and every other
                // type gets the seller label, with cmpName as the outlet in both cases.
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
                // Only the type 3 address writes the three address lines; entries of other types
                // are skipped.
                foreach (var item in objBill.objShpAdr)
                {
                    if (item.billAdrsType == 3) //sipment adress
                    {
                        txtaddress1.Text = item.address1;
                        // The comma is always inserted, even when location or city is empty.
                        txtaddress2.Text = item.location + ", " + item.city;

                        // The GST number is printed after the "State Code -" label only when it is
                        // present.
                        if (!String.IsNullOrEmpty(item.gstNo))
                        {
                            txtaddress3.Text = item.state + " -" + item.pinCode + ", State Code -" + item.gstNo;
                        }
                        else
                        {
                            txtaddress3.Text = item.state + " -" + item.pinCode;
                        }
                    }
                }

                // Assigned-person contacts are used only when showContactInfoType is 1 and
                // assignToMobile is present; otherwise the company phone and email are used. Each
                // line is made visible only when its value is non-empty.
                if (objresult.showContactInfoType == 1 && !string.IsNullOrEmpty(objBill.objBill.assignToMobile))
                {
                    if (!String.IsNullOrEmpty(objBill.objBill.assignToMobile))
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
                    if (!String.IsNullOrEmpty(objBill.objBill.cmpContactNo))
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

                // Company tax numbers are listed for bill types 18, 29, 27, 9, 10, 1 and 5, or for
                // any bill that has an invoice number. Entries with an empty taxNumber are skipped
                // and the rest print as "name:number".
                if (objBill.objBill.billType == 18 || objBill.objBill.billType == 29 ||
                    objBill.objBill.billType == 27 || objBill.objBill.billType == 9 || objBill.objBill.billType == 10 || objBill.objBill.billType == 1 || objBill.objBill.billType == 5 || !string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
                {
                    List<myCompanyTaxNumbersTB> objtaxnumlist = new List<myCompanyTaxNumbersTB>();
                    foreach (var item in objBill.objTxNumbers)
                    {
                        if (!String.IsNullOrEmpty(item.taxNumber))
                        {
                            myCompanyTaxNumbersTB objtax = new myCompanyTaxNumbersTB();
                            objtax.taxname = item.taxname + ":" + item.taxNumber;
                            objtaxnumlist.Add(objtax);
                        }
                    }
                    // Clearing ItemsSource before assigning makes the list rebind even when the
                    // new list has the same contents.
                    lsttax.ItemsSource = null;
                    lsttax.ItemsSource = objtaxnumlist;
                }
            }
            else
            {
                // Without a single type 3 address, the labels are "Bill to" for bill types 11 and
                // 18 and "Seller" otherwise, and the address comes from the company fields on the
                // bill.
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

                txtaddress1.Text = objBill.objBill.cmpAddress;
                // The second line is set only when the company city exists; an empty location
                // drops its ", " prefix.
                if (!string.IsNullOrEmpty(objBill.objBill.cmpCity))
                    txtaddress2.Text = (objBill.objBill.cmpLocation == string.Empty ? "" : objBill.objBill.cmpLocation + ", ") + objBill.objBill.cmpCity;

                // The third line needs a state; the GST number is appended after "State Code - "
                // only when present.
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

                // Here showContactInfoType 1 alone selects the assigned person's mobile and login,
                // even when they are empty, in which case those lines simply stay hidden.
                if (objresult.showContactInfoType == 1)
                {

                    if (!String.IsNullOrEmpty(objBill.objBill.assignToMobile))
                    {
                        txtMobile.Text = "Mobile : " + objBill.objBill.assignToMobile;
                        txtMobile.Visibility = Visibility.Visible;
                    }

                    if (!String.IsNullOrEmpty(objBill.objBill.assignToLoginID))
                    {
                        txtemail.Text = "E - Mail : " + objBill.objBill.assignToLoginID;
                        txtemail.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(objBill.objBill.cmpContactNo))
                    {
                        txtMobile.Text = "Mobile : " + objBill.objBill.cmpContactNo;
                        txtMobile.Visibility = Visibility.Visible;
                    }

                    if ( !String.IsNullOrEmpty(objBill.objBill.cmpEmail))
                    {
                        txtemail.Text = "E - Mail : " + objBill.objBill.cmpEmail;
                        txtemail.Visibility = Visibility.Visible;
                    }
                }
                // Same tax-number list as above, except this branch also accepts bill types 3 and
                // 8.
                if (objBill.objBill.billType == 18 || objBill.objBill.billType == 29 || objBill.objBill.billType == 27 ||
                    objBill.objBill.billType == 9 || objBill.objBill.billType == 10 || objBill.objBill.billType == 3 || objBill.objBill.billType == 8 ||
                    objBill.objBill.billType == 1 || objBill.objBill.billType == 5 || !string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
                {
                    List<myCompanyTaxNumbersTB> objtaxnumlist = new List<myCompanyTaxNumbersTB>();
                    foreach (var item in objBill.objTxNumbers)
                    {
                        if (!String.IsNullOrEmpty(item.taxNumber))
                        {
                            myCompanyTaxNumbersTB objtax = new myCompanyTaxNumbersTB();
                            objtax.taxname = item.taxname + ":" + item.taxNumber;
                            objtaxnumlist.Add(objtax);
                        }
                    }
                    lsttax.ItemsSource = null;
                    lsttax.ItemsSource = objtaxnumlist;
                }
            }

            // Bill types 0, 3 and 8 get "INVOICE NO", 9 "QUOTATION NO", 10 "ORDER NO", 11 and 18
            // "DEBIT NOTE No."; every other type falls through to "PROFORMA INVOICE".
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

            // A non-empty invoiceNumber is always shown; whenever it is empty, every remaining
            // branch shows the numeric sr instead.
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
            else if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
            {
                txtinoiveno.Text = objBill.objBill.sr.ToString();
            }
            else
            {
                txtinoiveno.Text = objBill.objBill.sr.ToString();
            }

            // The due date is shown only when it is later than CommonFunction.checkDateTime;
            // otherwise the bill date is printed in its place, in the same day-month-year format.
            if (objBill.objBill.dueDate > CommonFunction.checkDateTime)
            {
                txtduedate.Text = string.Format("{0:dd-MMM-yyyy}", objBill.objBill.dueDate);
            }
            else
            {
                txtduedate.Text = string.Format("{0:dd-MMM-yyyy}", objBill.objBill.billDate);
            }
            // The dispatch record's e-way number is preferred when a dispatch exists with a
            // positive dispatchByType; otherwise the bill's own EwayBillNo is used when present,
            // and the field stays untouched when neither applies.
            if (objBill.objDispatch != null && objBill.objDispatch.dispatchByType > 0)
            {
                txtewaybillno.Text = objBill.objDispatch.ewayNo;
            }
            else if (!string.IsNullOrEmpty(objBill.objBill.EwayBillNo))
            {
                txtewaybillno.Text = objBill.objBill.EwayBillNo;
            }


            // Bill type 10 prints the date with hours and minutes; every other type prints the
            // date only.
            if (objBill.objBill.billType != 10)//order
            {
                txtdate.Text = string.Format("{0:dd-MMM-yyyy}", objBill.objBill.billDate);
            }
            else
            {
                txtdate.Text = string.Format("{0:dd-MMM-yyyy HH:mm}", objBill.objBill.billDate);
            }
            // The "#,#" format adds group separators and rounds to a whole number, so 12345.6
            // prints as 12,346 in a culture that uses commas, and a total of 0 prints as an empty
            // string.
            txtdueamt.Text = string.Format("{0:#,#}", objBill.objBill.ttBilAmt);
            // The buyer order number replaces whatever the field held only when it is present.
            if (!string.IsNullOrEmpty(objBill.objBill.buyerOrderNo))
            {
                txtsupplierno.Text = objBill.objBill.buyerOrderNo;
            }

        }
        /// <summary>
        /// Fills the buyer block from the first address of type 1 or 3 in list order, falls back to
        /// bill fields when there is none, fills the ship-to block from the first type 2 address,
        /// and finally collapses every buyer or ship line left empty.
        /// </summary>
        private void FilladdressCustomer(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            // gstno takes the chosen address's GST number, and isadress records whether any type 1
            // or 3 address was found, deciding whether the fallback block runs.
            string gstno = string.Empty;
            bool isadress = false;
            //billAdrsType: 1=billing address, 2=Shipment Address 3 =buyer bill shipment adress
            foreach (var item in objBill.objShpAdr)
            {
                //1 =billing address
                if (item.billAdrsType == 1)
                {
                    // A type 1 address is used as soon as it is reached; the break at the end of
                    // this branch stops the search, so with addresses in the order [3, 1] the type
                    // 3 one is used instead.
                    isadress = true;
                    gstno = item.gstNo;
                    // Bill types 11 and 18 label the party "Seller" and prefer keyCmpName over the
                    // address name; other types label it "Bill to" and prefer keyCmpName over
                    // customerName.
                    if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18) //debit note, supply order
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
                        txtbuyername.Text = !string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                    }

                    // An empty first line is collapsed, but its text is still assigned just below.
                    if (String.IsNullOrEmpty(item.address1))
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

                    if (!String.IsNullOrEmpty(item.state))
                    {
                        txtbuyeraddress3.Text = item.state + " - " + item.pinCode;
                        if (!String.IsNullOrEmpty(gstno))
                        {
                            txtbuyeraddress3.Text = item.state + " - " + item.pinCode + ", State Code -" + gstno;
                        }
                    }
                    if (String.IsNullOrEmpty(txtbuyeraddress3.Text))
                    {
                        txtbuyeraddress3.Visibility = Visibility.Visible;
                    }

                    // A mobile value of exactly "Cash" hides the mobile line; otherwise the number
                    // prints with the country code and a dash in front, unless the country code is
                    // an empty string.
                    if (objBill.objBill.mobile == "Cash")
                    {
                        txtbuyermobile.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        txtbuyermobile.Text = "Mobile : " + (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-")
                            + objBill.objBill.mobile;
                    }

                    // The email line shows when an email exists and is collapsed otherwise.
                    if (!string.IsNullOrEmpty(objBill.objBill.email))
                    {
                        txtbuyeremail.Text = "E - Mail : " + objBill.objBill.email;
                    }
                    else
                    {
                        txtbuyeremail.Visibility = Visibility.Collapsed;
                    }
                    // Buyer tax numbers come from objBranchTaxNum entries whose taxNumFor is 1 or
                    // 3 and whose value is non-empty. They are listed for bill types 18, 29, 27,
                    // 9, 1 and 5, or when the bill has an invoice number and its type is not 8.
                    if (objBill.objBill.billType == 18 || objBill.objBill.billType == 29 ||
                        objBill.objBill.billType == 27 || objBill.objBill.billType == 9 ||
                        objBill.objBill.billType == 1 || objBill.objBill.billType == 5 || (!string.IsNullOrEmpty(objBill.objBill.invoiceNumber) && objBill.objBill.billType != 8))
                    {
                        List<myCompanyTaxNumbersTB> objtaxnumlist = new List<myCompanyTaxNumbersTB>();
                        foreach (var item1 in objBill.objBranchTaxNum)
                        {
                            if (!String.IsNullOrEmpty(item1.fieldValue))
                            {
                                if (item1.taxNumFor == 1 || item1.taxNumFor == 3)
                                {
                                    myCompanyTaxNumbersTB objtax = new myCompanyTaxNumbersTB();
                                    objtax.taxname = item1.fieldName + ":" + item1.fieldValue;
                                    objtaxnumlist.Add(objtax);
                                }
                            }
                        }
                        lstbuyertax.ItemsSource = null;
                        lstbuyertax.ItemsSource = objtaxnumlist;
                    }
                    // Only the first matching address fills the buyer block.
                    break;
                }
                //3 =buyer bill shipment adress
                else if (item.billAdrsType == 3)
                {
                    // A type 3 address fills the same fields as type 1, using the same label
                    // rules.
                    isadress = true;
                    gstno = item.gstNo;
                    // When the address has no name, only the label is set and txtbuyername keeps
                    // its previous text.
                    if (!String.IsNullOrEmpty(item.name))
                    {
                        if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18) //debit note, supply order
                        {
                            txtbuyertype.Text =  "Seller";
                            txtbuyername.Text = !string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : item.name;
                        }
                        else
                        {
                            txtbuyertype.Text = "Bill to";
                            txtbuyername.Text = !string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                        }
                            
                    }
                    else
                    {
                        if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18) //debit note, supply order
                        {
                            txtbuyertype.Text ="Seller";
                        }
                        else
                        {
                            txtbuyertype.Text = "Bill to";
                        }
                    }
                    txtbuyeraddress1.Text = item.address1;
                    // Unlike the type 1 branch, the parts are joined with "," and "-" without
                    // spaces and are not checked for emptiness; empty lines are handled by the
                    // collapse checks at the end.
                    txtbuyeraddress2.Text = item.location + "," + item.city;
                    txtbuyeraddress3.Text = item.state + "-" + item.pinCode;
                    if (!String.IsNullOrEmpty(gstno))
                    {
                        txtbuyeraddress3.Text = item.state + "-" + item.pinCode + ", State Code - " + gstno;
                    }
                    if (objBill.objBill.mobile == "Cash")
                    {
                        txtbuyermobile.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        txtbuyermobile.Text = "Mobile : "
                        + (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                    }

                    if (!String.IsNullOrEmpty(objBill.objBill.email))
                    {
                        // An empty email leaves the text blank here; the final checks collapse it.
                        txtbuyeremail.Text = "E - Mail :" + objBill.objBill.email;
                    }


                    // Same buyer tax-number rule as in the type 1 branch.
                    if (objBill.objBill.billType == 18 || objBill.objBill.billType == 29 ||
                        objBill.objBill.billType == 27 || objBill.objBill.billType == 9 ||
                        objBill.objBill.billType == 1 || objBill.objBill.billType == 5 || (!string.IsNullOrEmpty(objBill.objBill.invoiceNumber) && objBill.objBill.billType != 8))
                    {
                        List<myCompanyTaxNumbersTB> objtaxnumlist = new List<myCompanyTaxNumbersTB>();
                        foreach (var item1 in objBill.objBranchTaxNum)
                        {
                            if (!String.IsNullOrEmpty(item1.fieldValue))
                            {
                                if (item1.taxNumFor == 1 || item1.taxNumFor == 3)
                                {
                                    myCompanyTaxNumbersTB objtax = new myCompanyTaxNumbersTB();
                                    objtax.taxname = item1.fieldName + ":" + item1.fieldValue;
                                    objtaxnumlist.Add(objtax);
                                }
                            }
                        }
                        lstbuyertax.ItemsSource = null;
                        lstbuyertax.ItemsSource = objtaxnumlist;
                    }
                    // Only the first type 1 or type 3 address is used.
                    break;
                }
            }
            // With no type 1 or 3 address, only the label, name, mobile and email are set; the
            // address lines stay empty and are collapsed by the checks below.
            if (!isadress)
            {
                txtbuyertype.Text = "Bill to";
                txtbuyername.Text = !string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                if (objBill.objBill.mobile == "Cash")
                {
                    txtbuyermobile.Visibility = Visibility.Collapsed;
                }
                else
                {
                    txtbuyermobile.Text = "Mobile : " + (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-")
                        + objBill.objBill.mobile;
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
            //Ship To: shipment address
            foreach (var item in objBill.objShpAdr)
            {
                //2 = consignee address
                if (item.billAdrsType == 2)
                {
                    // Only the first address of type 2 fills the ship-to block. Its name is
                    // keyCmpName when set, otherwise the address name; bill types 11 and 18 are
                    // labelled "Seller" and every other type "Ship to".
                    if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18) //debit note, supply order
                    {
                        txtshiptotype.Text = "Seller";
                        txtshiptoName.Text = string.IsNullOrEmpty(objBill.objBill.keyCmpName)? item.name : objBill.objBill.keyCmpName;
                    }
                    else
                    {
                        txtshiptotype.Text = "Ship to";
                        txtshiptoName.Text = string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? item.name : objBill.objBill.keyCmpName;
                    }
                    txtshipaddress1.Text = item.address1;
                    // An empty or null location drops the ", " prefix before the city.
                    txtshipaddress2.Text = (string.IsNullOrEmpty(item.location) ? "" : item.location + ", ") + item.city;
                    txtshipaddress3.Text = item.state + " - " + item.pinCode;
                    // The consignee's GST number follows "State Code -" only when present.
                    if (!String.IsNullOrEmpty(item.gstNo))
                    {
                        txtshipaddress3.Text = item.state + " - " + item.pinCode + ", State Code -" + item.gstNo;
                    }
                    // The ship-to mobile is always filled, without the "Cash" check used for the
                    // buyer, so this line is never collapsed by the checks below once a type 2
                    // address exists.
                    txtshipMobile.Text = "Mobile : " + (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                    if (!String.IsNullOrEmpty(objBill.objBill.email))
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
            // These checks run after both loops, so they see the final texts: every empty buyer or
            // ship line is collapsed and takes no space. Without any type 2 address, all the
            // ship-to lines are collapsed.
            if (String.IsNullOrEmpty(txtbuyeraddress1.Text))
            {
                txtbuyeraddress1.Visibility = Visibility.Collapsed;
            }
            if (String.IsNullOrEmpty(txtbuyeraddress2.Text))
            {
                txtbuyeraddress2.Visibility = Visibility.Collapsed;
            }
            if (String.IsNullOrEmpty(txtbuyeraddress3.Text))
            {
                txtbuyeraddress3.Visibility = Visibility.Collapsed;
            }
            if (String.IsNullOrEmpty(txtbuyermobile.Text))
            {
                txtbuyermobile.Visibility = Visibility.Collapsed;
            }
            if (String.IsNullOrEmpty(txtbuyeremail.Text))
            {
                txtbuyeremail.Visibility = Visibility.Collapsed;
            }
            if (String.IsNullOrEmpty(txtshipaddress1.Text))
            {
                txtshipaddress1.Visibility = Visibility.Collapsed;
            }
            if (String.IsNullOrEmpty(txtshipaddress2.Text))
            {
                txtshipaddress2.Visibility = Visibility.Collapsed;
            }
            if (String.IsNullOrEmpty(txtshipaddress3.Text))
            {
                txtshipaddress3.Visibility = Visibility.Collapsed;
            }
            if (String.IsNullOrEmpty(txtshipMobile.Text))
            {
                txtshipMobile.Visibility = Visibility.Collapsed;
            }
            if (String.IsNullOrEmpty(txtshipEmail.Text))
            {
                txtshipEmail.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Turns objBill.objPrds into VieewInvoiceProductPL rows for the product list and totals
        /// the quantity and amount columns into the subtotal fields; nothing happens when the
        /// product list is null.
        /// </summary>
        private void FillProduct(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            bool isfooter = false;
            // Running totals over all rows: TTQty and TTAmt feed the subtotal texts at the end.
            decimal TTQty = 0, TTExpQty = 0, TTAmt = 0;
            //Product Details
            if (objBill.objPrds != null)
            {
                decimal expqty = 0;

                isfooter = false;
                // A new list is built and bound, so the product rows are view objects made here
                // and not the source items.
                List<VieewInvoiceProductPL> objprdList = new List<VieewInvoiceProductPL>();
                foreach (var item in objBill.objPrds)
                {
                    expqty = 0;
                    VieewInvoiceProductPL objnew = new VieewInvoiceProductPL();
                    objnew.ttQty = item.ttQty;
                    objnew.bounceQty = item.bounceQty;
                    objnew.othBounceQty = item.othBounceQty;
                    objnew.sr = item.sr;
                    // Visibility is carried as the strings "Visible" and "Collapsed": the
                    // narration starts collapsed, and the image shows only for a non-empty ImgUrl.
                    objnew.narrationStatus = "Collapsed";
                    objnew.ImgUrl = item.ImgUrl;
                    if (!String.IsNullOrEmpty(objnew.ImgUrl))
                    {
                        objnew.ShowImage = "Visible";
                    }
                    else
                    {
                        objnew.ShowImage = "Collapsed";
                    }
                    // The item code comes from itemCode first, then from
                    // CommonFunction.getProdutCodeDigit applied to ProductCode, then from a
                    // positive productID on non-charge rows; if none applies, ItemCode stays
                    // unset.
                    if (!String.IsNullOrEmpty(item.itemCode))
                    {
                        objnew.ItemCode = item.itemCode;
                    }
                    else if (!String.IsNullOrEmpty(item.ProductCode))
                    {
                        objnew.ItemCode = CommonFunction.getProdutCodeDigit(item.ProductCode);
                    }
                    else if (item.productID > 0 && item.isOthChrgs == 0)
                    {
                        objnew.ItemCode = item.productID.ToString();
                    }
                    if (item.isOthChrgs == 1)
                    {
                        if (!isfooter)
                        {
                            isfooter = true;
                        }
                        // An other-charge row with a positive qty shows its rate and percentage in
                        // the name: name "Freight", netRate 5 and qty 2 give "Freight 5x 2 %".
                        // Without a quantity only the name is shown.
                        if (item.qty > 0)
                            objnew.ProductName = item.name + " " + item.netRate.ToString("G29") + "x " + item.qty.ToString("G29") + " %";
                        else
                            objnew.ProductName = item.name;
                    }
                    else
                    {
                        objnew.ProductName = item.name;
                    }
                    // Combo products get a "(Combo)" suffix and, below, blank HSN, tax, rate and
                    // amount cells.
                    if (item.isComboPrd)
                    {
                        objnew.ProductName = objnew.ProductName + " (Combo)";
                    }
                    // A non-empty narration is copied and made visible; otherwise it stays
                    // collapsed.
                    if (!String.IsNullOrEmpty(item.narration))
                    {
                        objnew.narration = item.narration;
                        objnew.narrationStatus = "Visible";
                    }
                    if (item.isOthChrgs == 1)
                    {
                        if (!isfooter)
                        {
                            isfooter = true;
                        }
                    }
                    if (item.isComboPrd)
                        objnew.HSNSAC = "";
                    else 
                        objnew.HSNSAC = item.HsnSac;
                    if (item.isOthChrgs == 1)
                    {
                        if (!isfooter)
                        {
                            isfooter = true;
                        }
                    }
                    /*Tax column*/
                    if (item.isComboPrd)
                        objnew.Tax = "";
                    else if (item.ttTaxPer > 0)
                        objnew.Tax = item.ttTaxPer.ToString("G29") + "%";

                    /*Quantity column*/
                    if (objBill.objBill.billType == 21)
                    {
                        // For bill type 21, TTQty still adds qty, but the Quantity cell is
                        // overwritten by expQty. Example: qty 10, expQty 8, unit "Kg" shows "8 Kg"
                        // while the subtotal grows by 10.
                        TTQty = TTQty + item.qty;
                        if (item.isOthChrgs == 1)
                        {
                            if (!isfooter)
                            {
                                isfooter = true;
                            }
                        }
                        else if (item.isOthChrgs == 0)
                        {
                            objnew.Quantity = item.qty.ToString("G29") + " " +
                                item.unit;
                            expqty = item.qty;
                        }

                        TTExpQty = TTExpQty + item.expQty;
                        if (item.isOthChrgs == 1)
                        {
                            if (!isfooter)
                            {
                                isfooter = true;
                            }
                        }
                        else if (item.isOthChrgs == 0)
                        {
                            expqty = item.expQty;
                            objnew.Quantity = item.expQty.ToString("G29") + " " +
                                item.unit;
                        }
                    }
                    else
                    {
                        // For other bill types the cell and the subtotal both use qty;
                        // other-charge rows count toward TTQty but have no Quantity text.
                        TTQty = TTQty + item.qty;
                        if (item.isOthChrgs == 1)
                        {
                            if (!isfooter)
                            {
                                isfooter = true;
                            }
                        }
                        else if (item.isOthChrgs == 0)
                        {
                            expqty = item.qty;
                            objnew.Quantity = item.qty.ToString("G29") + " " +
                                item.unit;
                        }
                    }

                    /*Rate column*/
                    if (item.isOthChrgs == 1)
                    {
                        // Other-charge rows get no Rate; combo rows get a blank one; other rows
                        // show grossAmt when the MRP setting is on and netRate otherwise, with two
                        // decimals.
                        if (!isfooter)
                        {
                            isfooter = true;
                        }
                    }
                    else if (item.isComboPrd)
                        objnew.Rate = "";
                    else if (Properties.Settings.Default.isShowMRPOn)
                        objnew.Rate = item.grossAmt.ToString("0.00");
                    else
                        objnew.Rate = item.netRate.ToString("0.00");
                    /*Amount column*/
                    if (item.isOthChrgs == 1 && !isfooter)
                    {
                        isfooter = true;
                    }
                    else if (item.isComboPrd)
                        objnew.Amount = "";
                    else if (Properties.Settings.Default.isShowMRPOn)
                    {
                        // Other-charge rows reach these branches too, because isfooter is already
                        // true for them by this point. With MRP on, the amount is grossAmt × qty
                        // minus MRPdisAmt: 100 × 3 − 30 gives 270.00, which is also added to the
                        // subtotal.
                        decimal amt = item.grossAmt * item.qty - item.MRPdisAmt;
                        TTAmt = TTAmt + amt;
                        objnew.Amount = amt.ToString("0.00");
                    }
                    else
                    {
                        // With MRP off, the row's stored netAmt is both displayed and added to the
                        // subtotal.
                        TTAmt = TTAmt + item.netAmt;
                        objnew.Amount = item.netAmt.ToString("0.00");
                    }
                    // The discount percent uses G29, so 10.00 shows as "10%".
                    objnew.DisPer = item.disPer.ToString("G29") + "%";
                    objprdList.Add(objnew);
                }
                // The subtotal quantity uses G29 and the amount uses two decimals.
                lstproduct.ItemsSource = objprdList;
                txtsubtotalQty.Text = TTQty.ToString("G29");
                txtsubtotal.Text = TTAmt.ToString("0.00");
            }
        }

        /// <summary>
        /// Builds the tax and adjustment rows (discount on items, taxes, additions, deductions,
        /// round off) shown under the products. With the MRP setting off they go into one list;
        /// with it on they are split between two lists and two borders.
        /// </summary>
        private void ShowProdcutTaxes(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            // The block is shown when at least one tax has a non-zero amount and taxType 1, 2 or
            // 3, or when there is an item discount or a round-off.
            bool isTaxtListShow = false;
            if (objBill.objTax != null)
            {
                foreach (var itemtax in objBill.objTax)
                {
                    if (itemtax.taxAmt != 0)
                    {
                        if (itemtax.taxType == 1)
                        {
                            isTaxtListShow = true;
                        }
                        else if (itemtax.taxType == 2)
                        {
                            isTaxtListShow = true;
                        }
                        else if (itemtax.taxType == 3)
                        {
                            isTaxtListShow = true;
                        }
                    }
                }
            }
            if (isTaxtListShow || objresult.TTPrdDisAmt > 0 || objBill.objBill.raoundOffAmt != 0)
            {
                //Tax and Bill amounts details 
                if (objBill.objTax != null)
                {
                    bool isFooterAdd = false;
                    // objTaxGlobal is bound only with MRP off. With MRP on, objTaxGlobalMyn
                    // collects the discount and type 1 taxes for lstprdtaxmrp, and objTaxGlobalMRP
                    // collects type 2 and 3 rows plus round off for lstprdtax.
                    List<ViewInvoiceTax> objTaxGlobal = new List<ViewInvoiceTax>();
                    List<ViewInvoiceTax> objTaxGlobalMyn = new List<ViewInvoiceTax>();
                    List<ViewInvoiceTax> objTaxGlobalMRP = new List<ViewInvoiceTax>();
                    ViewInvoiceTax objTaxGlobalItem = new ViewInvoiceTax(); ;

                    // The item discount row is shown as a negative amount, from TTPrdDisAmtMRP
                    // when MRP is on and TTPrdDisAmt otherwise; both lists receive the same
                    // object.
                    if (objresult.TTPrdDisAmt > 0)
                    {
                        objTaxGlobalItem.TaxName = "Discount On Items";
                        if (Properties.Settings.Default.isShowMRPOn)
                        {
                            objTaxGlobalItem.TaxAmt = "-" + objresult.TTPrdDisAmtMRP.ToString("0.00");
                        }
                        else
                        {
                            objTaxGlobalItem.TaxAmt = "-" + objresult.TTPrdDisAmt.ToString("0.00");
                        }
                    }
                    if (!String.IsNullOrEmpty(objTaxGlobalItem.TaxName))
                    {
                        objTaxGlobal.Add(objTaxGlobalItem);
                    }
                    if (Properties.Settings.Default.isShowMRPOn && (!String.IsNullOrEmpty(objTaxGlobalItem.TaxName)))
                    {
                        objTaxGlobalMyn.Add(objTaxGlobalItem);
                    }

                    foreach (var item in objBill.objTax)
                    {
                        // A new object for each tax keeps the list entries from sharing one
                        // instance.
                        objTaxGlobalItem = new ViewInvoiceTax();
                        if (item.taxAmt != 0)
                        {
                            // Type 1 keeps its name, type 2 gets "Add: ", type 3 gets "Less: ";
                            // any other type leaves TaxName empty and is dropped by the check
                            // below.
                            if (item.taxType == 1)
                            {
                                objTaxGlobalItem.TaxName = item.taxName;
                            }
                            else if (item.taxType == 2)
                            {
                                if (!isFooterAdd)
                                {
                                    isFooterAdd = true;
                                }
                                objTaxGlobalItem.TaxName = "Add: " + item.taxName;
                            }
                            else if (item.taxType == 3)
                            {
                                objTaxGlobalItem.TaxName = "Less: " + item.taxName;
                            }
                            // Only additions and deductions show their percentage: a type 2
                            // "Freight" at 5 gives "Add: Freight(5%)".
                            if (item.taxPercent > 0)
                            {
                                if (item.taxType == 3 || item.taxType == 2)
                                {
                                    objTaxGlobalItem.TaxName = objTaxGlobalItem.TaxName + "(" + item.taxPercent.ToString("G29") + "%)";
                                }
                            }
                            // Deductions print with a leading minus, so 12.5 becomes "-12.50";
                            // other types keep the sign of their value.
                            if (item.taxType == 3)
                            {
                                objTaxGlobalItem.TaxAmt = "-" + item.taxAmt.ToString("0.00");
                            }
                            else
                            {
                                objTaxGlobalItem.TaxAmt = item.taxAmt.ToString("0.00");
                            }
                            if (!String.IsNullOrEmpty(objTaxGlobalItem.TaxName))
                            {
                                if (Properties.Settings.Default.isShowMRPOn)
                                {
                                    if (item.taxType == 1)
                                    {
                                        objTaxGlobalMyn.Add(objTaxGlobalItem);
                                    }
                                    else
                                    {
                                        objTaxGlobalMRP.Add(objTaxGlobalItem);
                                    }
                                }
                                else
                                {
                                    objTaxGlobal.Add(objTaxGlobalItem);
                                }
                            }
                        }
                    }
                    // Round off is added last, keeping its own sign, so it always ends the list.
                    objTaxGlobalItem = new ViewInvoiceTax();
                    if (objBill.objBill.raoundOffAmt != 0)
                    {
                        objTaxGlobalItem.TaxName = "Round Off";
                        objTaxGlobalItem.TaxAmt = objBill.objBill.raoundOffAmt.ToString("0.00");
                    }
                    if (!String.IsNullOrEmpty(objTaxGlobalItem.TaxName))
                    {
                        objTaxGlobal.Add(objTaxGlobalItem);
                    }
                    if (Properties.Settings.Default.isShowMRPOn && (!String.IsNullOrEmpty(objTaxGlobalItem.TaxName)))
                    {
                        objTaxGlobalMRP.Add(objTaxGlobalItem);
                    }
                    // Each border is made visible only when its list has rows; otherwise it keeps
                    // the visibility set in the window's markup.
                    if (Properties.Settings.Default.isShowMRPOn)
                    {
                        lstprdtax.ItemsSource = objTaxGlobalMRP;
                        if (objTaxGlobalMRP.Count > 0)
                        {
                            brdtax.Visibility = Visibility.Visible;
                        }
                        lstprdtaxmrp.ItemsSource = objTaxGlobalMyn;
                        if (objTaxGlobalMyn.Count > 0)
                        {
                            brdtaxmrp.Visibility = Visibility.Visible;
                        }

                    }
                    else
                    {
                        lstprdtax.ItemsSource = objTaxGlobal;
                        if (objTaxGlobal.Count > 0)
                        {
                            brdtax.Visibility = Visibility.Visible;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Builds the HSN-wise tax summary: one row per HSN/SAC code of non-combo products, with
        /// taxable value, an optional discount and up to three tax rate/amount pairs, plus column
        /// widths and a totals row. The whole grid is collapsed when no rows result.
        /// </summary>
        private void FillGridTaxwithHSN(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            List<ViewInvoiceHSNTaxDetails> objHSNsummary = new List<ViewInvoiceHSNTaxDetails>();
            // Nothing is built when the bill hides the HSN tax list, when it has no taxes, or when
            // its type 1 taxes do not sum to a positive amount; the grid is then collapsed at the
            // end.
            if (!objBill.objBill.hideInvcProdHsnTaxLst)
            {
                if (objBill.objTax != null && objBill.objTax.Count > 0)
                {
                    if (objBill.objTax.Where(j => j.taxType == 1).Sum(j => j.taxAmt) > 0)
                    {
                        // Groups non-combo products by HsnSac and sums discount, MRP discount, net
                        // amount and net rate per group; the summed NetRate is later matched
                        // against product tax groups.
                        var result = objBill.objPrds.Where(j => !j.isComboPrd).GroupBy(j => new { j.HsnSac }).
                             Select(j => new
                             {
                                 HsnSac = j.Key.HsnSac,
                                 DisAmt = j.Sum(s => s.disAmt),
                                 MRPDisAmt = j.Sum(s => s.MRPdisAmt),
                                 NetAmt = j.Sum(s => s.netAmt),
                                 NetRate = j.Sum(s => s.netRate)
                             });
                        // discolumns counts columns across a fixed 720 width: 1 to start, 2 more
                        // with an item discount or 1 without, then 1 per tax heading. Example: a
                        // discount and two taxes give 1+2+2 = 5, so each column is 144 wide.
                        string discountVisible = "Collapsed";
                        int discolumns = 1;
                        if (objresult.TTPrdDisAmt > 0)
                        {
                            discolumns = discolumns + 2;
                            discountVisible = "Visible";
                        }
                        else
                        {
                            discolumns = discolumns + 1;
                            brddiscount.Visibility = Visibility.Collapsed;
                        }
                        if (objBill.objTax != null)
                        {
                            int TaxCount = 0;
                            foreach (var tax in objBill.objTax)
                            {
                                if (tax.taxAmt != 0)
                                {
                                    // Each type 1 tax with a non-zero amount takes the first empty
                                    // heading out of three and shows its border; a fourth such tax
                                    // gets no column. Both branches below follow the same order.
                                    if (tax.taxType == 1)
                                    {
                                        TaxCount++;
                                        if (TaxCount > 1)
                                        {
                                            if (String.IsNullOrEmpty(txttax1heading.Text))
                                            {
                                                txttax1heading.Text = tax.taxName;
                                                discolumns = discolumns + 1;
                                                brdtax1.Visibility = Visibility.Visible;
                                            }
                                            else if (String.IsNullOrEmpty(txttax2heading.Text))
                                            {
                                                txttax2heading.Text = tax.taxName;
                                                discolumns = discolumns + 1;
                                                brdtax2.Visibility = Visibility.Visible;
                                            }
                                            else if (String.IsNullOrEmpty(txttax3heading.Text))
                                            {
                                                txttax3heading.Text = tax.taxName;
                                                discolumns = discolumns + 1;
                                                brdtax3.Visibility = Visibility.Visible;
                                            }
                                        }
                                        else
                                        {
                                            if (String.IsNullOrEmpty(txttax1heading.Text))
                                            {
                                                txttax1heading.Text = tax.taxName;
                                                discolumns = discolumns + 1;
                                                brdtax1.Visibility = Visibility.Visible;
                                            }
                                            else if (String.IsNullOrEmpty(txttax2heading.Text))
                                            {
                                                txttax2heading.Text = tax.taxName;
                                                discolumns = discolumns + 1;
                                                brdtax2.Visibility = Visibility.Visible;
                                            }
                                            else if (String.IsNullOrEmpty(txttax3heading.Text))
                                            {
                                                txttax3heading.Text = tax.taxName;
                                                discolumns = discolumns + 1;
                                                brdtax3.Visibility = Visibility.Visible;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Integer division truncates: 7 columns give 102, not 102.86, so the
                        // columns may sum to slightly less than 720.
                        int TaxWidth = 720 / discolumns;
                        brdhsn.Width = TaxWidth;
                        brddiscount.Width = TaxWidth;
                        brdtaxval.Width = TaxWidth;
                        brdtax1.Width = TaxWidth;
                        grdtax1.Width = TaxWidth;

                        brdtax2.Width = TaxWidth;
                        grdtax2.Width = TaxWidth;

                        brdtax3.Width = TaxWidth;
                        grdtax3.Width = TaxWidth;

                        brdtotal.Width = TaxWidth;
                        brddiscounttotal.Width = TaxWidth;
                        brdtaxtotal.Width = TaxWidth;

                        brdtaxval1.Width = TaxWidth;
                        brdtaxval2.Width = TaxWidth;
                        brdtaxval3.Width = TaxWidth;

                        grdtaxtotal1.Width = TaxWidth;
                        grdtaxtotal2.Width = TaxWidth;
                        grdtaxtotal3.Width = TaxWidth;

                        if (objBill.objPrds != null)
                        {
                            foreach (var itm in result)
                            {
                                ViewInvoiceHSNTaxDetails objGridData = new ViewInvoiceHSNTaxDetails();
                                // HSN groups whose summed net amount is zero get no summary row.
                                if (itm.NetAmt != 0)
                                {
                                    objGridData.discountVisible = discountVisible;
                                    objGridData.Tax1Visible = "Collapsed";
                                    objGridData.Tax2Visible = "Collapsed";
                                    objGridData.Tax3Visible = "Collapsed";
                                    objGridData.ColmnWidth = TaxWidth;
                                    objGridData.HSNSEC = itm.HsnSac;
                                    // With an item discount the discount cell uses MRPDisAmt under
                                    // MRP and DisAmt otherwise. The taxable value is NetAmt minus
                                    // DisAmt when NetAmt exceeds 1, so 1000 with 100 off shows
                                    // 900.00, and NetAmt alone otherwise.
                                    if (objresult.TTPrdDisAmt > 0)
                                    {
                                        if (Properties.Settings.Default.isShowMRPOn)
                                        {
                                            objGridData.Disscount = itm.MRPDisAmt.ToString("0.00");
                                        }
                                        else
                                        {
                                            objGridData.Disscount = itm.DisAmt.ToString("0.00");
                                        }
                                        if (itm.NetAmt > 1)
                                        {
                                            objGridData.Taxvalue = (itm.NetAmt - itm.DisAmt).ToString("0.00");
                                        }
                                        else
                                        {
                                            objGridData.Taxvalue = (itm.NetAmt).ToString("0.00");
                                        }

                                    }
                                    else
                                    {
                                        // Without an item discount the taxable value is the
                                        // group's net amount as it stands.
                                        if (itm.NetAmt > 1)
                                            objGridData.Taxvalue = itm.NetAmt.ToString("0.00");
                                        else
                                            objGridData.Taxvalue = itm.NetAmt.ToString("0.00");
                                    }

                                    // taxHeadingDone is a comma-joined list of tax names already
                                    // placed in this row. Contains is a substring test on that
                                    // string, so a name that appears inside an earlier name is
                                    // treated as already done.
                                    string taxHeadingDone = string.Empty;
                                    int TaxDoneCount = 0;
                                    //group by criteria based taxname ,hsnn sec,taxper
                                    var result1 = objBill.objPrdTxs.GroupBy(j => new { j.HsnSac, j.taxName }).Select(j => new
                                    {
                                        HsnSac = j.Key.HsnSac,
                                        taxName = j.Key.taxName,
                                        NetRate = j.Sum(s => s.netRate),
                                        TaxAmt = j.Sum(s => s.taxAmt),
                                        TaxPer = j.First().taxPer
                                    });


                                    // Product taxes are grouped by HsnSac and taxName, taking the
                                    // first rate per group. A group applies when its code matches
                                    // and its summed net rate equals this row's summed net rate or
                                    // is zero.
                                    foreach (var tax in result1)
                                    {
                                        if (itm.HsnSac == tax.HsnSac)
                                        {
                                            if (itm.NetRate == tax.NetRate || tax.NetRate == 0)
                                            {
                                                if (!taxHeadingDone.Contains(tax.taxName))
                                                {
                                                    TaxDoneCount++;
                                                    taxHeadingDone = taxHeadingDone + "," + tax.taxName;
                                                    // Each new tax rate fills the first empty of three
                                                    // rate slots and makes it visible; a fourth rate is
                                                    // dropped. Both branches fill the slots in the same
                                                    // order.
                                                    if (TaxDoneCount > 1)
                                                    {
                                                        if (String.IsNullOrEmpty(objGridData.Tax1Rate))
                                                        {
                                                            objGridData.Tax1Rate = tax.TaxPer.ToString("G29") + " %";
                                                            objGridData.Tax1Visible = "Visible";
                                                        }
                                                        else if (String.IsNullOrEmpty(objGridData.Tax2Rate))
                                                        {
                                                            objGridData.Tax2Rate = tax.TaxPer.ToString("G29") + " %";
                                                            objGridData.Tax2Visible = "Visible";
                                                        }
                                                        else if (String.IsNullOrEmpty(objGridData.Tax3Rate))
                                                        {
                                                            objGridData.Tax3Rate = tax.TaxPer.ToString("G29") + " %";
                                                            objGridData.Tax3Visible = "Visible";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (String.IsNullOrEmpty(objGridData.Tax1Rate))
                                                        {
                                                            objGridData.Tax1Rate = tax.TaxPer.ToString("G29") + " %";
                                                            objGridData.Tax1Visible = "Visible";
                                                        }
                                                        else if (String.IsNullOrEmpty(objGridData.Tax2Rate))
                                                        {
                                                            objGridData.Tax2Rate = tax.TaxPer.ToString("G29") + " %";
                                                            objGridData.Tax2Visible = "Visible";
                                                        }
                                                        else if (String.IsNullOrEmpty(objGridData.Tax3Rate))
                                                        {
                                                            objGridData.Tax3Rate = tax.TaxPer.ToString("G29") + " %";
                                                            objGridData.Tax3Visible = "Visible";
                                                        }
                                                    }
                                                    // Amounts fill their own three slots in the same
                                                    // order as the rates, so rate and amount stay
                                                    // paired.
                                                    if (String.IsNullOrEmpty(objGridData.Tax1Amount))
                                                    {
                                                        objGridData.Tax1Amount = tax.TaxAmt.ToString("0.00");
                                                    }
                                                    else if (String.IsNullOrEmpty(objGridData.Tax2Amount))
                                                    {
                                                        objGridData.Tax2Amount = tax.TaxAmt.ToString("0.00");
                                                    }
                                                    else if (String.IsNullOrEmpty(objGridData.Tax3Amount))
                                                    {
                                                        objGridData.Tax3Amount = tax.TaxAmt.ToString("0.00");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Only rows with a non-zero net amount are added.
                                    objHSNsummary.Add(objGridData);
                                }
                            }
                            lsthsn.ItemsSource = objHSNsummary;


                            // Totals row: the discount total shows only with an item discount, and
                            // the taxable total shows NetAmount when it is non-zero.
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



                            // Each type 1 tax with a non-zero amount fills the next empty total
                            // slot in objTax order, the same order used for the headings, so each
                            // total sits under its own heading.
                            foreach (var tax in objBill.objTax)
                            {
                                if (tax.taxType == 1 && tax.taxAmt != 0)
                                {
                                    if (String.IsNullOrEmpty(txttax1total.Text))
                                    {
                                        txttax1total.Text = tax.taxAmt.ToString("0.00");
                                        brdtaxval1.Visibility = Visibility.Visible;
                                    }
                                    else if (String.IsNullOrEmpty(txttax2total.Text))
                                    {
                                        txttax2total.Text = tax.taxAmt.ToString("0.00");
                                        brdtaxval2.Visibility = Visibility.Visible;
                                    }
                                    else if (String.IsNullOrEmpty(txttax3total.Text))
                                    {
                                        txttax3total.Text = tax.taxAmt.ToString("0.00");
                                        brdtaxval3.Visibility = Visibility.Visible;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // No rows means the HSN header, list and totals are all collapsed, whichever condition
            // above stopped the build.
            if (objHSNsummary.Count == 0)
            {
                grdhsn.Visibility = Visibility.Collapsed;
                lsthsn.Visibility = Visibility.Collapsed;
                grdtotaltax.Visibility = Visibility.Collapsed;
            }

        }
    }
}
