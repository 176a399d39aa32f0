/*
 * Fills a WPF invoice layout and a second KOT layout from the ViewInvoicePL passed to the
 * constructor, then sends them to the printer. The constructor sets the logo, remarks, sale type
 * and a per-payment-mode summary. It then calls Filladdress, FillProduct, ShowProdcutTaxes and
 * FilladdressCustomer, which write straight into named controls, and finishes with the payable,
 * paid and balance lines. Next it reads the KOT flag from the settings table into a field that
 * Print depends on, so that read must happen before Print runs. When the bill's Autoprint is 1,
 * Print runs from the constructor and closes the window afterwards.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using WindowPosPL;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for Multiprint.xaml
    /// </summary>
    public partial class Multiprint : Window
    {
        /// <summary>
        /// Kept so Print can read the bill's Autoprint flag after the constructor has finished. It
        /// is the same object whose objBill feeds every fill method.
        /// </summary>
        ViewInvoicePL objresult;
        /// <summary>
        /// Copy of the settings value read in the constructor; it stays 0 until getSettingsTB fills
        /// it. A value of 1 makes the KOT border visible and makes Print send flowDocumentKOT as a
        /// second job.
        /// </summary>
        int KOTPrint = 0;
        /// <summary>
        /// Builds every visible part of the invoice in one pass. An exception inside the try block
        /// is shown in a message box and the steps after the failing one are skipped. For example,
        /// a bad logo URI leaves the rest of the layout unfilled and no auto-print happens.
        /// </summary>
        public Multiprint(ViewInvoicePL objresult)
        {
            this.objresult = objresult;
            // The field is set before InitializeComponent, and all control access comes after it,
            // because the named control fields are assigned when the XAML is loaded.
            InitializeComponent();
            try
            {
                pgrinvoice.Visibility = Visibility.Collapsed;
                stkinvoice.Visibility = Visibility.Visible;

                WindowPosPL.billingPdfCls objBill = objresult.objBill;
                // The logo is first looked up by file name in the current user's My Pictures
                // folder. Only when no such file exists is MycmpLogo itself loaded as an absolute
                // URI. With no logo value, imglogo keeps its XAML visibility.
                if (!string.IsNullOrEmpty(objBill.objBill.MycmpLogo))
                {
                    string logooffline = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                    string filename = CommonFunction.getFilename(objBill.objBill.MycmpLogo);
                    string offlinelogo = logooffline + @"/" + filename;
                    if (File.Exists(offlinelogo))
                    {
                        imglogo.Source = new BitmapImage(new Uri(offlinelogo));
                    }
                    else
                    {
                        // UriKind.Absolute makes a relative or malformed MycmpLogo throw here, and
                        // that exception lands in the outer catch.
                        imglogo.Source = new BitmapImage(new Uri(objBill.objBill.MycmpLogo, UriKind.Absolute));
                    }


                    imglogo.Visibility = Visibility.Visible;
                }

                // The terms panel is shown when either text exists, while each of the two text
                // blocks is shown only for its own non-empty value.
                if (!string.IsNullOrEmpty(objBill.objBill.billRemarks) || !string.IsNullOrEmpty(objBill.objBill.termsNConditions))
                {
                    pgrtemandcondition.Visibility = Visibility.Visible;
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
                // A non-empty invoiceName from the caller overrides the heading that
                // CommonFunction.saleInvoiceType derives from billType.
                if (!string.IsNullOrEmpty(objresult.invoiceName))
                {
                    txtsaletype.Text = objresult.invoiceName;
                }
                else
                {
                    txtsaletype.Text = CommonFunction.saleInvoiceType(objBill.objBill.billType);
                }
                // Starts empty, so the payment-mode list is still bound, with no rows, for bill
                // types 29, 11, 18 and 24 or when there are no receipts.
                List<ReceiptPaymentModeDetails> objRcptPrint = new List<ReceiptPaymentModeDetails>();
                if (objBill.objBill.billType != 29 && objBill.objBill.billType != 11 && objBill.objBill.billType != 18 && objBill.objBill.billType != 24 && objBill.objrcpt.Count > 0)
                {

                    if (objBill.objrcpt.Count > 0)
                    {
                        // Each running total is a signed sum: receipts with billType 2 add to
                        // their mode and those with billType 30 subtract, so a category can end at
                        // zero or below. Example with bill pType 22: a pay-mode line of pType 1
                        // for 500, a receipt billType 2 pType 1 for 200 and a receipt billType 30
                        // pType 1 for 50 give cash 650. A pay-mode line of pType 6 for 300 gives
                        // card 300.
                        decimal cash = 0, bank = 0, card = 0, wallet = 0, spend = 0, storecredit = 0;
                        // Lines from objrcptPayMod count only when the bill's own pType is 22; for
                        // any other bill pType this loop adds nothing. pType 1, 21, 6, 26 and 29
                        // go to cash, wallet, card, bank and store credit, and other codes are
                        // ignored.
                        foreach (ReceiptPaymentModeDetails item in objBill.objrcptPayMod)
                        {
                            if (item.pType == 1 && objBill.objBill.pType == 22)
                            {
                                cash += item.Amount;
                            }
                            else if (item.pType == 21 && objBill.objBill.pType == 22)
                            {
                                wallet += item.Amount;
                            }
                            else if (item.pType == 6 && objBill.objBill.pType == 22)
                            {
                                card += item.Amount;
                            }
                            else if (item.pType == 26 && objBill.objBill.pType == 22)
                            {
                                bank += item.Amount;
                            }
                            else if (item.pType == 29 && objBill.objBill.pType == 22)
                            {
                                storecredit += item.Amount;
                            }
                        }
                        // Branches are tested in order and the first match wins. With billType 30,
                        // pType 24 reaches the cash branch first, so it is subtracted from cash
                        // and never from card. Any billType 29 receipt goes to spend whatever its
                        // pType, and receipts of other billTypes are ignored.
                        foreach (Receiptdetails obj in objBill.objrcpt)
                        {
                            if (obj.billType == 2 && obj.pType == 1)
                            {
                                cash += obj.PaidAmt;
                            }

                            else if (obj.billType == 30 && (obj.pType == 1 || obj.pType == 24))
                            {
                                cash -= obj.PaidAmt;
                            }
                            else if (obj.billType == 2 && (obj.pType == 2 || obj.pType == 3 || obj.pType == 4 || obj.pType == 5 || obj.pType == 7 || obj.pType == 8 || obj.pType == 10 || obj.pType == 11 || obj.pType == 12 || obj.pType == 16 || obj.pType == 26))
                            {
                                bank += obj.PaidAmt;
                            }
                            else if (obj.billType == 30 && (obj.pType == 2 || obj.pType == 3 || obj.pType == 4 || obj.pType == 5 || obj.pType == 7 || obj.pType == 8 || obj.pType == 10 || obj.pType == 11 || obj.pType == 12 || obj.pType == 16 || obj.pType == 26 || obj.pType == 28))
                            {
                                bank -= obj.PaidAmt;
                            }
                            else if (obj.billType == 2 && (obj.pType == 6 || obj.pType == 9))
                            {
                                card += obj.PaidAmt;
                            }
                            else if (obj.billType == 30 && (obj.pType == 6 || obj.pType == 9 || obj.pType == 24 || obj.pType == 29))
                            {
                                card -= obj.PaidAmt;
                            }
                            else if (obj.billType == 2 && obj.pType == 21)
                            {
                                wallet += obj.PaidAmt;
                            }
                            else if (obj.billType == 30 && (obj.pType == 21 || obj.pType == 27))
                            {
                                wallet -= obj.PaidAmt;
                            }
                            else if (obj.billType == 29)
                            {
                                spend += obj.PaidAmt;
                            }
                        }

                        // Rows are added only for non-zero totals, in the fixed order Cash, Card,
                        // Bank, Wallet, Sale Return, Store Credit, each amount formatted to two
                        // decimals. A negative total still gets a row: cash of -50 prints as
                        // -50.00.
                        ReceiptPaymentModeDetails myBillPaymode = new ReceiptPaymentModeDetails();
                        if (cash != 0)
                        {
                            myBillPaymode = new ReceiptPaymentModeDetails();
                            myBillPaymode.strReceiptSr = "Cash: ";

                            myBillPaymode.PaymendMode = cash.ToString("0.00");
                            objRcptPrint.Add(myBillPaymode);
                        }
                        if (card != 0)
                        {
                            myBillPaymode = new ReceiptPaymentModeDetails();
                            myBillPaymode.strReceiptSr = "Card: ";

                            myBillPaymode.PaymendMode = card.ToString("0.00");
                            objRcptPrint.Add(myBillPaymode);
                        }
                        if (bank != 0)
                        {

                            myBillPaymode = new ReceiptPaymentModeDetails();
                            myBillPaymode.strReceiptSr = "Bank: ";

                            myBillPaymode.PaymendMode = bank.ToString("0.00");
                            objRcptPrint.Add(myBillPaymode);
                        }
                        if (wallet != 0)
                        {

                            myBillPaymode = new ReceiptPaymentModeDetails();
                            myBillPaymode.strReceiptSr = "Wallet: ";

                            myBillPaymode.PaymendMode = wallet.ToString("0.00");
                            objRcptPrint.Add(myBillPaymode);
                        }
                        if (spend != 0)
                        {

                            myBillPaymode = new ReceiptPaymentModeDetails();
                            myBillPaymode.strReceiptSr = "Sale Return: ";

                            myBillPaymode.PaymendMode = spend.ToString("0.00");
                            objRcptPrint.Add(myBillPaymode);
                        }
                        if (storecredit != 0)
                        {

                            myBillPaymode = new ReceiptPaymentModeDetails();
                            myBillPaymode.strReceiptSr = "Store Credit: ";

                            myBillPaymode.PaymendMode = storecredit.ToString("0.00");
                            objRcptPrint.Add(myBillPaymode);
                        }
                    }

                }



                // Bound even when the list is empty, so the payment-mode area shows no rows rather
                // than keeping earlier content.
                lstpaymentmode.ItemsSource = objRcptPrint;


                // The four fill steps below write separate sets of controls and read only
                // objresult and objBill, so their order among themselves does not change the
                // result.
                Filladdress(objresult, objBill);

                FillProduct(objresult, objBill);
                ShowProdcutTaxes(objresult, objBill);

                FilladdressCustomer(objresult, objBill);

                // A zero total shows as "0" rather than "0.00". Any other value, including a
                // negative one, is formatted to two decimals.
                if (objBill.objBill.ttBilAmt != 0)
                {
                    txtpaybleAmt.Text = (objBill.objBill.ttBilAmt).ToString("0.00");
                }
                else
                {
                    txtpaybleAmt.Text = "0";
                }
                // The amount words and currency name are joined with no separator, so any spacing
                // has to come from WordAmt itself.
                txtamtword.Text = objBill.objBill.WordAmt + objBill.objBill.CURRENCYNAME + " Only";
                // Balance is ttBilAmt minus paidAmt: a bill of 1000.00 with 850.00 paid gives
                // "Balance Due: 150.00", and overpayment gives a negative balance. The tender and
                // return lines appear only for the cash payment mode.
                if (objBill.objBill.paidAmt > 0)
                {
                    txtpaidAmt.Text = "Paid Amount: " + objBill.objBill.paidAmt.ToString("0.00");
                    if (objBill.objBill.ttBilAmt - objBill.objBill.paidAmt == 0)
                    { txtblanceamt.Text = "Balance Due: 0.00"; }
                    else
                    {
                        txtblanceamt.Text = "Balance Due: " + (objBill.objBill.ttBilAmt - objBill.objBill.paidAmt).ToString("0.00");
                    }

                    if (objBill.objBill.pType == (int)paymentModes.Cash)
                    {
                        txttenderamt.Visibility = Visibility.Visible;
                        txtreturnamt.Visibility = Visibility.Visible;
                        txttenderamt.Text = "Tender Change: " + objBill.objBill.TendorAmt.ToString();
                        // Return change is tender minus paid, floored at 0: tendered 1000 and paid
                        // 850 give 150. Both amounts use plain decimal ToString, so they keep the
                        // scale the values carry instead of a fixed two decimals.
                        if (objBill.objBill.TendorAmt > objBill.objBill.paidAmt)
                        {
                            txtreturnamt.Text = "Return Change: " + (objBill.objBill.TendorAmt - objBill.objBill.paidAmt).ToString();
                        }
                        else
                        {
                            txtreturnamt.Text = "Return Change: 0";
                        }
                    }
                }
                else
                {
                    // With nothing paid, the whole bill total is the balance. Unlike the payable
                    // line, a zero total prints here as 0.00.
                    txtpaidAmt.Text = "Paid Amount: 0";
                    if (objBill.objBill.ttBilAmt != 0)
                    {
                        txtblanceamt.Text = "Balance Due: " + objBill.objBill.ttBilAmt.ToString("0.00");
                    }
                    else
                    {
                        txtblanceamt.Text = "Balance Due: 0.00";
                    }
                }

                // The same cashier and attendant text goes on both the invoice and the KOT copy.
                txtcashiername.Text = "Cashier Name: " + objBill.objBill.issuedByName + ", Attended By: " + objBill.objBill.assignToName;
                txtcashiernameKOT.Text = "Cashier Name: " + objBill.objBill.issuedByName + ", Attended By: " + objBill.objBill.assignToName;
                int unit = 0, defCur = 0, defPmode = 0;
                // A DbConnection is created here only to read the settings table. Of the four
                // values returned, only the KOT flag is stored, in the field that Print reads.
                DbConnection dbTest = new DbConnection(0);
                dbTest.getSettingsTB(out unit, out defCur, out defPmode, out KOTPrint);
                if (KOTPrint == 1)
                {
                    kotBorder.Visibility = Visibility.Visible;
                }
                else
                {
                    kotBorder.Visibility = Visibility.Collapsed;
                }
                // Printing from the constructor happens after all controls are filled and KOTPrint
                // is loaded, because Print relies on both. Print then closes the window, since
                // Autoprint is 1.
                if (objBill.objBill.Autoprint == 1)
                {
                    Print();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Fills the seller block, tax-number list, document heading, number and date. The seller
        /// address comes from objShpAdr only when it holds exactly one outlet-type entry. With none
        /// or with several, the company fields on the bill are used instead.
        /// </summary>
        private void Filladdress(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            if (objBill.objShpAdr.Count(j => j.billAdrsType == (int)AddressType.OutletAddress) == 1)
            {
                // Both arms set the company name on the invoice and the KOT copy, so the bill type
                // does not change the result here.
                if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)

                {
                    txtoutlet.Text = objBill.objBill.cmpName;
                    txtoutletKOT.Text = objBill.objBill.cmpName;
                }
                else
                {
                    txtoutlet.Text = objBill.objBill.cmpName;
                    txtoutletKOT.Text = objBill.objBill.cmpName;
                }
                // The Count check above guarantees a single outlet entry, so this loop writes the
                // address lines from it. The third line is state and pin code, with ", State Code
                // -" and the gstNo appended when gstNo is non-empty.
                foreach (billingAdressesNTB item in objBill.objShpAdr)
                {
                    if (item.billAdrsType == (int)AddressType.OutletAddress)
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
                // showContactInfoType 1 shows the assigned person's mobile and login ID, and any
                // other value shows the company number and email. Each line is made visible only
                // when its value is non-empty; otherwise it keeps its XAML state.
                if (objresult.showContactInfoType == 1)
                {
                    if (!string.IsNullOrEmpty(objBill.objBill.assignToMobile))
                    {
                        txtMobile.Text = "Helpline : " + objBill.objBill.assignToMobile;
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
                        txtMobile.Text = "Helpline : " + objBill.objBill.cmpContactNo;
                        txtMobile.Visibility = Visibility.Visible;
                    }
                    if (!string.IsNullOrEmpty(objBill.objBill.cmpEmail))
                    {
                        txtemail.Text = "E - Mail : " + objBill.objBill.cmpEmail;
                        txtemail.Visibility = Visibility.Visible;
                    }
                }
                // Tax numbers are listed only for bill types 27, 9, 10, 1 and 5, or whenever an
                // invoice number exists. Entries with an empty taxNumber are dropped and the rest
                // become "name: number" rows. When the condition fails, lsttax is left as it was.
                if (objBill.objBill.billType == 27 || objBill.objBill.billType == 9
                    || objBill.objBill.billType == 10 || objBill.objBill.billType == 1 || objBill.objBill.billType == 5 || !string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
                {
                    List<myCompanyTaxNumbersTB> objTax = new List<myCompanyTaxNumbersTB>();
                    foreach (myCompanyTaxNumbersTB item in objBill.objTxNumbers)
                    {
                        if (!string.IsNullOrEmpty(item.taxNumber))
                        {
                            myCompanyTaxNumbersTB obj = new myCompanyTaxNumbersTB();
                            obj.taxname = item.taxname + ": " + item.taxNumber;
                            objTax.Add(obj);
                        }
                    }
                    lsttax.ItemsSource = null;
                    lsttax.ItemsSource = objTax;
                }
            }
            else
            {
                if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)

                {
                    txtoutletKOT.Text = objBill.objBill.cmpName;
                    txtoutlet.Text = objBill.objBill.cmpName;
                }
                else
                {
                    txtoutletKOT.Text = objBill.objBill.cmpName;
                    txtoutlet.Text = objBill.objBill.cmpName;
                }

                // txtaddress2 is written only when the city is non-empty, and only a location that
                // is exactly empty is left out of it. txtaddress3 is written only when the state
                // is non-empty. Otherwise both keep their XAML text.
                txtaddress1.Text = objBill.objBill.cmpAddress;
                if (!string.IsNullOrEmpty(objBill.objBill.cmpCity))
                {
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
                        txtMobile.Text = "Helpline : " + objBill.objBill.assignToMobile;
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
                        txtMobile.Text = "Helpline : " + objBill.objBill.cmpContactNo;
                        txtMobile.Visibility = Visibility.Visible;
                    }
                    if (!string.IsNullOrEmpty(objBill.objBill.cmpEmail))
                    {
                        txtemail.Text = "E - Mail : " + objBill.objBill.cmpEmail;
                        txtemail.Visibility = Visibility.Visible;
                    }
                }
                // Same tax-number list as in the outlet branch, except that this branch also lists
                // bill types 3 and 8.
                if (objBill.objBill.billType == 27 || objBill.objBill.billType == 9
                    || objBill.objBill.billType == 10 || objBill.objBill.billType == 3
                    || objBill.objBill.billType == 8 || objBill.objBill.billType == 1 || objBill.objBill.billType == 5 || !string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
                {
                    List<myCompanyTaxNumbersTB> objTax = new List<myCompanyTaxNumbersTB>();
                    foreach (myCompanyTaxNumbersTB item in objBill.objTxNumbers)
                    {
                        if (!string.IsNullOrEmpty(item.taxNumber))
                        {
                            myCompanyTaxNumbersTB obj = new myCompanyTaxNumbersTB();
                            obj.taxname = item.taxname + ": " + item.taxNumber;
                            objTax.Add(obj);
                        }
                    }
                    lsttax.ItemsSource = null;
                    lsttax.ItemsSource = objTax;
                }
            }

            // Heading by billType: 0, 3 and 8 give "Invoice No.", 9 gives "Quotation No.", 10
            // gives "Order No.", 11 and 18 give "Debit Note No.", and every other value gives
            // "Proforma Invoice".
            if (objBill.objBill.billType == 0 || objBill.objBill.billType == 3 || objBill.objBill.billType == 8)
            {
                txtinvoiceheading.Text = "Invoice No.";

            }
            else if (objBill.objBill.billType == 9)
            {
                txtinvoiceheading.Text = "Quotation No.";

            }
            else if (objBill.objBill.billType == 10)
            {
                txtinvoiceheading.Text = "Order No.";

            }
            else if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
            {
                txtinvoiceheading.Text = "Debit Note No.";

            }
            else
            {
                txtinvoiceheading.Text = "Proforma Invoice";

            }
            // A non-empty invoiceNumber is shown whenever present, and every later branch falls
            // back to the serial sr. In effect the shown number is invoiceNumber or sr, and the
            // same value goes to the KOT copy.
            if (!string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
            {
                txtinoiveno.Text = objBill.objBill.invoiceNumber;
                txtinoivenoKOT.Text = objBill.objBill.invoiceNumber;
            }
            else if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
            {
                txtinoiveno.Text = objBill.objBill.sr.ToString();
                txtinoivenoKOT.Text = objBill.objBill.sr.ToString();
            }
            else if (objBill.objBill.billType == 10)
            {
                if (!string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
                {
                    txtinoiveno.Text = objBill.objBill.invoiceNumber;
                    txtinoivenoKOT.Text = objBill.objBill.invoiceNumber;
                }
                else
                {
                    txtinoiveno.Text = objBill.objBill.sr.ToString();
                    txtinoivenoKOT.Text = objBill.objBill.sr.ToString();
                }
            }
            else if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
            {
                txtinoiveno.Text = objBill.objBill.sr.ToString();
                txtinoivenoKOT.Text = objBill.objBill.sr.ToString();
            }

            else
            {
                txtinoiveno.Text = objBill.objBill.sr.ToString();
                txtinoivenoKOT.Text = objBill.objBill.sr.ToString();
            }
            // Both arms use the same dd-MMM-yyyy HH:mm format, so bill type 10 prints its date the
            // same way. The month abbreviation follows the current culture.
            if (objBill.objBill.billType != 10)
            {
                txtdate.Text = string.Format("{0:dd-MMM-yyyy HH:mm}", objBill.objBill.billDate);
                txtdateKOT.Text = string.Format("{0:dd-MMM-yyyy HH:mm}", objBill.objBill.billDate);
            }
            else
            {
                txtdate.Text = string.Format("{0:dd-MMM-yyyy HH:mm}", objBill.objBill.billDate);
                txtdateKOT.Text = string.Format("{0:dd-MMM-yyyy HH:mm}", objBill.objBill.billDate);
            }
        }



        /// <summary>
        /// Turns each billingProductNTB into a display row shared by the invoice and KOT lists, and
        /// totals quantity and amount for the subtotal line. The MRP setting switches the rate
        /// column to grossAmt and the amount to an MRP-based value; otherwise netRate and netAmt
        /// are used. With objPrds null, nothing is bound and the subtotal text keeps its XAML
        /// value.
        /// </summary>
        private void FillProduct(ViewInvoicePL objresult, billingPdfCls objBill)
        {

            if (VellaZa.Properties.Settings.Default.isShowMRPOn)
            {
                txtrtheading.Text = "MRP";
            }
            // Becomes true at the first other-charge row and stays true for the rest of the loop.
            // Of the many checks on it below, only the amount step uses it to choose a branch.
            bool isHaveOthercharges = false;

            decimal totalQty = 0, totalOriginalQty = 0, totalAmt = 0;
            if (objBill.objPrds != null)
            {
                decimal qty = 0;
                isHaveOthercharges = false;
                List<VieewInvoiceProductPL> vItems = new List<VieewInvoiceProductPL>();
                foreach (billingProductNTB obj3 in objBill.objPrds)
                {
                    VieewInvoiceProductPL objDynamic = new VieewInvoiceProductPL();
                    objDynamic.narrationStatus = "Collapsed";

                    objDynamic.ImgUrl = obj3.ImgUrl;

                    // ShowImage, narrationStatus and hsnVisible are set as the strings "Visible"
                    // or "Collapsed" for the row template.
                    if (!string.IsNullOrEmpty(objDynamic.ImgUrl))
                    {
                        objDynamic.ShowImage = "Visible";
                    }
                    else
                    {
                        objDynamic.ShowImage = "Collapsed";
                    }
                    // The item code falls back in order: itemCode, then
                    // CommonFunction.getProdutCodeDigit of ProductCode, then productID for
                    // ordinary items with an ID above 0. Other charges with neither code get none.
                    if (!string.IsNullOrEmpty(obj3.itemCode))
                    {
                        objDynamic.ItemCode = obj3.itemCode;
                    }
                    else if (!string.IsNullOrEmpty(obj3.ProductCode))
                    {
                        objDynamic.ItemCode = CommonFunction.getProdutCodeDigit(obj3.ProductCode);
                    }
                    else if (obj3.productID > 0 && obj3.isOthChrgs == 0)
                    {
                        objDynamic.ItemCode = obj3.productID.ToString();
                    }
                    // An other-charge row with a positive qty is labelled with its rate and qty.
                    // G29 drops trailing zeros, so name "Service", netRate 100.00 and qty 10.00
                    // give "Service 100x 10 %".
                    if (obj3.isOthChrgs == 1)
                    {
                        if (!isHaveOthercharges)
                        {
                            isHaveOthercharges = true;
                        }
                        if (obj3.qty > 0)
                        {
                            objDynamic.ProductName = obj3.name + " " + obj3.netRate.ToString("G29") + "x " + obj3.qty.ToString("G29") + " %";

                        }
                        else
                        {
                            objDynamic.ProductName = obj3.name;
                        }

                    }
                    else
                    {
                        objDynamic.ProductName = obj3.name;
                    }
                    // Combo products get a " (Combo)" suffix and blank HSN, tax, rate and amount
                    // cells, and their amount is not added to totalAmt.
                    if (obj3.isComboPrd)
                    {
                        objDynamic.ProductName += " (Combo)";
                    }
                    if (!string.IsNullOrEmpty(obj3.narration))
                    {
                        objDynamic.narration = obj3.narration;
                        objDynamic.narrationStatus = "Visible";
                    }
                    if (obj3.isOthChrgs == 1)
                    {
                        if (!isHaveOthercharges)
                        {
                            isHaveOthercharges = true;
                        }
                    }
                    if (obj3.isComboPrd)
                    {
                        objDynamic.HSNSAC = "";
                    }
                    else if (!string.IsNullOrEmpty(obj3.HsnSac))
                    {
                        objDynamic.HSNSAC = "HSN/SAC: " + obj3.HsnSac;
                        objDynamic.hsnVisible = "Visible";
                    }
                    else
                    {
                        objDynamic.hsnVisible = "Collapsed";
                    }
                    if (obj3.isOthChrgs == 1)
                    {
                        if (!isHaveOthercharges)
                        {
                            isHaveOthercharges = true;
                        }
                    }
                    // A tax of 0 leaves the Tax cell unset; a positive one shows 18.00 as "18%".
                    if (obj3.isComboPrd)
                    {
                        objDynamic.Tax = "";
                    }
                    else if (obj3.ttTaxPer > 0)
                    {
                        objDynamic.Tax = obj3.ttTaxPer.ToString("G29") + "%";

                    }
                    // For bill type 21, the shown quantity is expQty, because its assignment runs
                    // after the qty one and overwrites it. totalQty still sums qty, and expQty is
                    // summed separately into totalOriginalQty.
                    if (objBill.objBill.billType == 21)
                    {
                        totalQty = totalQty + obj3.qty;
                        if (obj3.isOthChrgs == 1)
                        {
                            if (!isHaveOthercharges)
                            {
                                isHaveOthercharges = true;
                            }
                        }
                        else if (obj3.isOthChrgs == 0)
                        {
                            qty = obj3.qty;
                            objDynamic.Quantity = obj3.qty.ToString("G29") + " " + obj3.unit;
                        }
                        totalOriginalQty = totalOriginalQty + obj3.expQty;
                        if (obj3.isOthChrgs == 1)
                        {
                            if (!isHaveOthercharges)
                            {
                                isHaveOthercharges = true;
                            }
                        }
                        else if (obj3.isOthChrgs == 0)
                        {
                            qty = obj3.expQty;
                            objDynamic.Quantity = obj3.expQty.ToString("G29") + " " + obj3.unit;
                        }
                    }

                    else
                    {
                        // totalQty sums qty over every row, other-charge rows included. Only
                        // ordinary rows get a Quantity cell, formatted with G29 and the unit:
                        // 2.500 with unit "kg" gives "2.5 kg".
                        totalQty = totalQty + obj3.qty;
                        if (obj3.isOthChrgs == 1)
                        {
                            if (!isHaveOthercharges)
                            {
                                isHaveOthercharges = true;
                            }


                        }
                        else if (obj3.isOthChrgs == 0)
                        {
                            qty = obj3.qty;
                            objDynamic.Quantity = obj3.qty.ToString("G29") + " " + obj3.unit;
                        }

                    }

                    // Other-charge rows get no Rate cell, because this branch only sets the flag.
                    if (obj3.isOthChrgs == 1)
                    {

                        if (!isHaveOthercharges)
                        {
                            isHaveOthercharges = true;
                        }

                    }
                    else if (obj3.isComboPrd)
                    {
                        objDynamic.Rate = "";
                    }
                    else if (VellaZa.Properties.Settings.Default.isShowMRPOn)
                    {
                        // Values whose two-decimal text is longer than 8 characters are shown as
                        // whole numbers: 12345.67 (8 characters) stays "12345.67", while 123456.78
                        // becomes "123457". Math.Round defaults to banker's rounding, so 100000.50
                        // shows as "100000".
                        if (obj3.grossAmt.ToString("0.00").Length > 8)
                        {
                            objDynamic.Rate = Math.Round(obj3.grossAmt, 0).ToString();
                        }
                        else
                        {
                            objDynamic.Rate = obj3.grossAmt.ToString("0.00");
                        }
                    }
                    else
                    {
                        if (obj3.netRate.ToString("0.00").Length > 8)
                        {
                            objDynamic.Rate = Math.Round(obj3.netRate, 0).ToString();

                        }
                        else
                        {
                            objDynamic.Rate = obj3.netRate.ToString("0.00");
                        }
                    }
                    // By this point the flag is already true for any other-charge row, so this
                    // first condition does not match. Such rows fall through to the amount
                    // branches below and add to totalAmt like ordinary rows.
                    if (obj3.isOthChrgs == 1 && !isHaveOthercharges)
                    {
                        isHaveOthercharges = true;
                    }
                    else if (obj3.isComboPrd)
                    {
                        objDynamic.Amount = "";
                    }
                    else if (VellaZa.Properties.Settings.Default.isShowMRPOn)
                    {
                        // The MRP amount is gross rate times qty, less the MRP discount: 120.00 x
                        // 3 - 20.00 = 340.00. The same 8-character width rule applies, with
                        // Math.Round to zero decimals.
                        decimal grossAmt = obj3.grossAmt * obj3.qty - obj3.MRPdisAmt;
                        totalAmt = totalAmt + grossAmt;
                        if (grossAmt.ToString("0.00").Length > 8)
                        {
                            objDynamic.Amount = Math.Round(grossAmt).ToString();

                        }
                        else
                        {
                            objDynamic.Amount = grossAmt.ToString("0.00");
                        }
                    }
                    else
                    {
                        totalAmt = totalAmt + obj3.netAmt;
                        if (obj3.netAmt.ToString("0.00").Length > 8)
                        {
                            objDynamic.Amount = Math.Round(obj3.netAmt).ToString();

                        }
                        else
                        {
                            objDynamic.Amount = obj3.netAmt.ToString("0.00");
                        }
                    }
                    // The discount percent is filled for every row, using G29: 12.50 shows as
                    // "12.5%".
                    objDynamic.DisPer = obj3.disPer.ToString("G29") + "%";
                    vItems.Add(objDynamic);
                }
                // The invoice and KOT lists are bound to the same list instance, so both copies
                // show the same rows.
                lstproduct.ItemsSource = vItems;
                lstproductKOT.ItemsSource = vItems;

                txtsubtotalQty.Text = totalQty.ToString("G29");
                txtsubtotal.Text = totalAmt.ToString("0.00");
            }
        }


        /// <summary>
        /// Builds the charge summary under the items. It runs only with a non-null objTax, and only
        /// when some non-zero tax row has taxType 1, 2 or 3, the product discount total is
        /// positive, or there is a round-off. Without the MRP setting, every row goes into one list
        /// bound to lstprdtax. With it, discount, taxable-value and exclusive-tax rows go to
        /// lstprdtaxmrp and the rest to lstprdtax.
        /// </summary>
        private void ShowProdcutTaxes(ViewInvoicePL objresult, billingPdfCls objBill)
        {


            bool isOtherCharges1 = false;

            if (objBill.objTax != null)
            {
                foreach (billingTaxesNTB obj in objBill.objTax)
                {
                    if (obj.taxAmt != 0)
                    {
                        if (obj.taxType == 1)
                        {
                            isOtherCharges1 = true;
                        }
                        else if (obj.taxType == 2)
                        {
                            isOtherCharges1 = true;
                        }
                        else if (obj.taxType == 3)
                        {
                            isOtherCharges1 = true;
                        }
                    }
                }
            }
            if (isOtherCharges1 || objresult.TTPrdDisAmt > 0 || objBill.objBill.raoundOffAmt != 0)
            {
                if (objBill.objTax != null)
                {

                    bool isOtherCharges = false;
                    List<ViewInvoiceTax> itmTax = new List<ViewInvoiceTax>();
                    List<ViewInvoiceTax> itmTax1 = new List<ViewInvoiceTax>();
                    List<ViewInvoiceTax> itmTax2 = new List<ViewInvoiceTax>();
                    ViewInvoiceTax tx = new ViewInvoiceTax();
                    // The item-discount row is gated on TTPrdDisAmt but, with MRP on, shows
                    // TTPrdDisAmtMRP, negated as text: 25.00 gives "-25.00". With no discount, tx
                    // keeps an unset name and the checks below skip it.
                    if (objresult.TTPrdDisAmt > 0)
                    {
                        tx.TaxName = "Discount on Items";
                        if (VellaZa.Properties.Settings.Default.isShowMRPOn)
                        {
                            tx.TaxAmt = "-" + objresult.TTPrdDisAmtMRP.ToString("0.00");
                        }
                        else
                        {
                            tx.TaxAmt = "-" + objresult.TTPrdDisAmt.ToString("0.00");
                        }


                    }
                    if (VellaZa.Properties.Settings.Default.isShowMRPOn)
                    {
                        if (!string.IsNullOrEmpty(tx.TaxName))
                            itmTax1.Add(tx);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(tx.TaxName))
                            itmTax.Add(tx);
                    }
                    // Taxable value is the sum of netAmt less the sum of disAmt over all products:
                    // netAmt 500 and 300 with disAmt 50 and 0 give 750.00.
                    if (objBill.objBill.NetAmount != 0)
                    {
                        tx = new ViewInvoiceTax();
                        decimal TotBillNetAmt = objBill.objPrds.Sum(d => d.netAmt);
                        decimal TotBillDisamt = objBill.objPrds.Sum(d => d.disAmt);


                        tx.TaxName = "Taxable Value";
                        tx.TaxAmt = (TotBillNetAmt - TotBillDisamt).ToString("0.00");
                        if (VellaZa.Properties.Settings.Default.isShowMRPOn)
                        {
                            if (!string.IsNullOrEmpty(tx.TaxName))
                                itmTax1.Add(tx);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(tx.TaxName))
                                itmTax.Add(tx);
                        }

                    }
                    // Zero-amount taxes are skipped. Exclusive taxes keep their name, other
                    // charges get "Add: " and discounts get "Less: ". Both of the latter get a
                    // "(5%)"-style suffix when taxPercent is positive, and discount amounts are
                    // shown negated. A tax of any other type ends with no name and is not listed.
                    foreach (billingTaxesNTB obj1 in objBill.objTax)
                    {
                        tx = new ViewInvoiceTax();
                        if (obj1.taxAmt != 0)
                        {
                            if (obj1.taxType == (int)TaxType.Exclusive)
                            {
                                tx.TaxName = obj1.taxName;
                            }
                            else if (obj1.taxType == (int)TaxType.Other_Charges)
                            {
                                if (!isOtherCharges)
                                {
                                    isOtherCharges = true;
                                }
                                tx.TaxName = "Add: " + obj1.taxName;

                            }
                            else if (obj1.taxType == (int)TaxType.Discount)
                            {
                                tx.TaxName = "Less: " + obj1.taxName;
                            }
                            if (obj1.taxPercent > 0)
                            {
                                if (obj1.taxType == (int)TaxType.Discount || obj1.taxType == (int)TaxType.Other_Charges)
                                {
                                    tx.TaxName += "(" + obj1.taxPercent.ToString("G29") + "%)";
                                }
                            }
                            if (obj1.taxType == (int)TaxType.Discount)
                            {
                                tx.TaxAmt = "-" + obj1.taxAmt.ToString("0.00");
                            }
                            else
                            {
                                tx.TaxAmt = obj1.taxAmt.ToString("0.00");
                            }
                            if (!string.IsNullOrEmpty(tx.TaxName))
                            {
                                // With MRP on, exclusive taxes join the upper list with the
                                // taxable value, while other charges and discounts go to the lower
                                // one.
                                if (VellaZa.Properties.Settings.Default.isShowMRPOn)
                                {
                                    if (obj1.taxType == (int)TaxType.Exclusive)
                                    {
                                        itmTax1.Add(tx);
                                    }
                                    else
                                    {
                                        itmTax2.Add(tx);
                                    }
                                }
                                else
                                {
                                    itmTax.Add(tx);
                                }

                            }
                        }
                    }
                    // Round off keeps its own sign, so -0.40 prints as -0.40. In MRP mode it goes
                    // to the lower list.
                    tx = new ViewInvoiceTax();
                    if (objBill.objBill.raoundOffAmt != 0)
                    {
                        tx.TaxName = "Round Off";
                        tx.TaxAmt = (objBill.objBill.raoundOffAmt).ToString("0.00");

                    }
                    if (VellaZa.Properties.Settings.Default.isShowMRPOn)
                    {
                        if (!string.IsNullOrEmpty(tx.TaxName))
                            itmTax2.Add(tx);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(tx.TaxName))
                            itmTax.Add(tx);
                    }

                    // In MRP mode each list is hidden when empty, and brdtax is only ever made
                    // visible here, never collapsed. Without MRP, lstprdtax is shown and then
                    // collapsed again if the single list is empty.
                    if (VellaZa.Properties.Settings.Default.isShowMRPOn)
                    {
                        lstprdtax.ItemsSource = itmTax2;
                        if (itmTax2.Count > 0)
                        {
                            lstprdtax.Visibility = Visibility.Visible;
                            brdtax.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            lstprdtax.Visibility = Visibility.Collapsed;
                        }
                        lstprdtaxmrp.ItemsSource = itmTax1;
                        if (itmTax1.Count > 0)
                        {
                            brdtaxmrp.Visibility = Visibility.Visible;
                            lstprdtaxmrp.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            brdtaxmrp.Visibility = Visibility.Collapsed;
                            lstprdtaxmrp.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        lstprdtax.ItemsSource = itmTax;
                        lstprdtax.Visibility = Visibility.Visible;
                        if (itmTax.Count > 0)
                        {
                            brdtax.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            lstprdtax.Visibility = Visibility.Collapsed;
                        }
                    }




                }
            }
        }


        /// <summary>
        /// Fills the customer name and mobile on both copies. The first objShpAdr entry of billing
        /// or outlet type decides the block and ends the loop. When neither type is present, the
        /// bill's own names are used.
        /// </summary>
        private void FilladdressCustomer(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            string gstNo = string.Empty;
            bool isKeyCmpName = false;
            foreach (billingAdressesNTB itm in objBill.objShpAdr)
            {
                if (itm.billAdrsType == (int)AddressType.BillingAdrress)
                {
                    isKeyCmpName = true;
                    gstNo = itm.gstNo;
                    // Bill types 11 and 18 use the address entry's name. Other bills use
                    // keyCmpName when non-empty, else customerName.
                    if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                    {
                        txtcustname.Text = itm.name;
                        txtcustnameKOT.Text = itm.name;

                    }
                    else
                    {
                        txtcustname.Text = (!string.IsNullOrEmpty(objBill.objBill.keyCmpName)) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                        txtcustnameKOT.Text = (!string.IsNullOrEmpty(objBill.objBill.keyCmpName)) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;

                    }
                    // A mobile value of exactly "Cash" hides the mobile panels. Otherwise the
                    // country code and a dash are prefixed, unless the code is exactly empty: code
                    // CC with mobile M gives "CC-M".
                    if (objBill.objBill.mobile == "Cash")
                    {
                        stkmobile.Visibility = Visibility.Collapsed;
                        stkmobileKOT.Visibility = Visibility.Collapsed;
                    }
                    else
                    {

                        txtcustMobile.Text = (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                        txtcustMobileKOT.Text = (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                    }
                    break;
                }
                if (itm.billAdrsType == (int)AddressType.OutletAddress)
                {
                    isKeyCmpName = true;
                    gstNo = itm.gstNo;
                    // An outlet entry with an empty name leaves the name text unset. Because the
                    // flag is already set, the fallback below does not fill it either.
                    if (!string.IsNullOrEmpty(itm.name))
                    {
                        if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                        {
                            txtcustname.Text = itm.name;
                            txtcustnameKOT.Text = itm.name;
                        }
                        else
                        {

                            txtcustname.Text = (!string.IsNullOrEmpty(objBill.objBill.keyCmpName)) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                            txtcustnameKOT.Text = (!string.IsNullOrEmpty(objBill.objBill.keyCmpName)) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;

                        }
                    }
                    if (objBill.objBill.mobile == "Cash")
                    {
                        stkmobile.Visibility = Visibility.Collapsed;
                        stkmobileKOT.Visibility = Visibility.Collapsed;
                    }
                    else
                    {

                        txtcustMobile.Text = (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                        txtcustMobileKOT.Text = (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                    }
                    break;
                }

            }

            // Reached only when no billing or outlet address exists. It applies the same name and
            // mobile rules as the non-11/18 case above.
            if (!isKeyCmpName)
            {
                txtcustname.Text = (!string.IsNullOrEmpty(objBill.objBill.keyCmpName)) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                txtcustnameKOT.Text = (!string.IsNullOrEmpty(objBill.objBill.keyCmpName)) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                if (objBill.objBill.mobile == "Cash")
                {
                    stkmobile.Visibility = Visibility.Collapsed;
                    stkmobileKOT.Visibility = Visibility.Collapsed;
                }
                else
                {
                    txtcustMobile.Text = (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                    txtcustMobileKOT.Text = (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                }
            }

        }

        /// <summary>
        /// Manual print button. It takes the same path as auto-print, so an Autoprint bill also
        /// closes the window here.
        /// </summary>
        private void PrintSimpleTextButton_Click(object sender, RoutedEventArgs e)
        {
            Print();
        }

        /// <summary>
        /// Prints the invoice flow document and, when KOTPrint is 1, the KOT document as a separate
        /// job. No dialog is shown, so the jobs go to the print queue the PrintDialog starts with.
        /// </summary>
        private void Print()
        {
            // An exception while printing is caught and dropped without a message, leaving the
            // window open.
            try
            {
                PrintDialog printDialog = new PrintDialog();

                // Sizing the flow document to the printable area makes it paginate to the paper
                // rather than to its on-screen width. The size is set before the paginator is
                // taken.
                flowDocument.PageHeight = printDialog.PrintableAreaHeight;
                flowDocument.PageWidth = printDialog.PrintableAreaWidth;
                IDocumentPaginatorSource idpSource = flowDocument;

                printDialog.PrintDocument(idpSource.DocumentPaginator, "Printing Invoice...");


                if (KOTPrint == 1)
                {
                    // A fresh PrintDialog is used for the KOT copy, and both jobs carry the same
                    // description text.
                    printDialog = new PrintDialog();
                    flowDocumentKOT.PageHeight = printDialog.PrintableAreaHeight;
                    flowDocumentKOT.PageWidth = printDialog.PrintableAreaWidth;
                    IDocumentPaginatorSource pageSource = flowDocumentKOT;
                    printDialog.PrintDocument(pageSource.DocumentPaginator, "Printing Invoice...");
                }
                // The window closes only for Autoprint bills, and only if both print calls
                // returned without throwing.
                if (objresult.objBill.objBill.Autoprint == 1)
                {
                    Close();
                }
            }
            catch (Exception ex)
            {



            }
        }

    }
}
