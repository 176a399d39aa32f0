/*
 * Builds an 80 mm receipt window from a ViewInvoicePL and prints it. The constructor takes the
 * bill data in objresult.objBill and fills the header, the payment-mode breakdown and the totals
 * itself. It then hands the same two objects to four helpers, which fill the outlet address,
 * product rows, tax summary and customer block; each helper only writes to XAML controls. The
 * constructor loads the KOTPrint setting, which decides whether the second flowDocumentKOT copy is
 * shown and printed. Print reads that field and the Autoprint flag, so it has to run after the
 * settings load; the constructor calls it for auto-print bills and the print button calls it by
 * hand.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using WindowPosPL;
using VellaZa;
using System.Collections.Generic;
using System.Windows.Media.Animation;

namespace VellaZa.Pages
{
    public partial class MultiPrint80MM : System.Windows.Window
    {
        /// <summary>
        /// The whole build runs inside one try block. Any exception stops at that step, so later
        /// controls keep their XAML defaults, and construction still finishes. The objresult
        /// argument is the only input, and its objBill property is the bill that every section
        /// reads from.
        /// </summary>
        public MultiPrint80MM(ViewInvoicePL objresult)
        {
            // This is stored before anything else because Print reads
            // objresult.objBill.objBill.Autoprint to decide whether to close the window, and Print
            // can be reached from this constructor.
            this.objresult = objresult;
            InitializeComponent();
            try
            {
                // Collapses pgrinvoice and shows stkinvoice before any data is filled in.
                pgrinvoice.Visibility = Visibility.Collapsed;
                stkinvoice.Visibility = Visibility.Visible;
                var objBill = objresult.objBill;


                // The logo is shown only when MycmpLogo has text. A file in the user's Pictures
                // folder, named by whatever CommonFunction.getFilename returns for that value, is
                // used first. Otherwise MycmpLogo itself is loaded as an absolute URI.
                if (!string.IsNullOrEmpty(objBill.objBill.MycmpLogo))
                {
                    string printersPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                    string filename = CommonFunction.getFilename(objBill.objBill.MycmpLogo);
                    string myfilepath = printersPath + "/" + filename;
                    if (System.IO.File.Exists(myfilepath))
                    {
                        imglogo.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(myfilepath));
                    }
                    else
                    {
                        // MycmpLogo must be an absolute URI here; a relative value makes the Uri
                        // constructor throw UriFormatException. The outer catch then takes over
                        // and every section after the logo is left unfilled.
                        imglogo.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(objBill.objBill.MycmpLogo, UriKind.Absolute));
                    }
                    imglogo.Visibility = Visibility.Visible;
                }

                // The remarks/terms panel appears when either text is present. Each of its two
                // text blocks is made visible only for its own non-empty value, so a bill with
                // remarks but no terms shows just the remarks line.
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

                // A non-empty invoiceName from the caller wins over the heading that
                // CommonFunction.saleInvoiceType derives from billType.
                if (!string.IsNullOrEmpty(objresult.invoiceName))
                {
                    txtsaletype.Text = objresult.invoiceName;
                }
                else
                {
                    txtsaletype.Text = CommonFunction.saleInvoiceType(objBill.objBill.billType);
                }

                // The list is always bound at the end, even when it is empty. For the excluded
                // bill types, or when there are no receipts, the payment-mode list therefore shows
                // no rows.
                var ReceiptPaymentModeDetailsLst = new List<ReceiptPaymentModeDetails>();

                // Bills with billType 29, 11, 18 or 24 get no payment-mode breakdown at all.
                if (objBill.objBill.billType != 29 && objBill.objBill.billType != 11 && objBill.objBill.billType != 18 && objBill.objBill.billType != 24)
                {
                    // The breakdown needs at least one entry in objrcpt. With none, the list stays
                    // empty and the objrcptPayMod pass below is skipped as well.
                    if (objBill.objrcpt.Count > 0 && objBill.objrcpt.Count > 0)
                    {
                        // The six running totals are per payment mode. Receipt entries with
                        // billType 30 subtract from them, so any total can end up negative.
                        decimal cashAmt = 0;
                        decimal bankAmt = 0;
                        decimal cardAmt = 0;
                        decimal walletAmt = 0;
                        decimal retAmt = 0;

                        decimal storeAmt = 0;
                        // This first pass counts objrcptPayMod entries only when the bill's own
                        // pType is 22. Item pType 1 goes to cash, 21 to wallet, 6 to card, 26 to
                        // bank and 29 to store credit. Any other pType, or any other bill pType,
                        // adds nothing.
                        foreach (var item in objBill.objrcptPayMod)
                        {
                            if (item.pType == 1 && objBill.objBill.pType == 22)
                            {
                                cashAmt += (decimal)item.Amount;
                            }
                            else if (item.pType == 21 && objBill.objBill.pType == 22)
                            {
                                walletAmt += (decimal)item.Amount;
                            }
                            else if (item.pType == 6 && objBill.objBill.pType == 22)
                            {
                                cardAmt += (decimal)item.Amount;
                            }
                            else if (item.pType == 26 && objBill.objBill.pType == 22)
                            {
                                bankAmt += (decimal)item.Amount;
                            }
                            else if (item.pType == 29 && objBill.objBill.pType == 22)
                            {
                                storeAmt += (decimal)item.Amount;
                            }
                        }
                        // This second pass runs over receipt entries: billType 2 adds to a mode,
                        // billType 30 subtracts from it, and billType 29 adds to the sale-return
                        // total whatever its pType. The first matching branch wins. For example, a
                        // billType 30 entry with pType 24 subtracts from cash and never reaches
                        // the card branch. Receipts (2, pType 1, 500), (2, pType 6, 300) and (30,
                        // pType 1, 50) give cash 450 and card 300.
                        foreach (var item in objBill.objrcpt)
                        {
                            if (item.billType == 2 && item.pType == 1)
                            {
                                cashAmt += (decimal)item.PaidAmt;
                            }
                            else if (item.billType == 30 && (item.pType == 1 || item.pType == 24))
                            {
                                cashAmt -= (decimal)item.PaidAmt;
                            }
                            else if (item.billType == 2 && (item.pType == 2 || item.pType == 3 || item.pType == 4 || item.pType == 5 || item.pType == 7 || item.pType == 8 || item.pType == 10 || item.pType == 11 || item.pType == 12 || item.pType == 16 || item.pType == 26))
                            {
                                bankAmt += item.PaidAmt;
                            }
                            else if (item.billType == 2 && (item.pType == 6 || item.pType == 9))
                            {
                                cardAmt += item.PaidAmt;
                            }
                            else if (item.billType == 30 && (item.pType == 2 || item.pType == 3 || item.pType == 4 || item.pType == 5 || item.pType == 7 || item.pType == 8 || item.pType == 10 || item.pType == 11 || item.pType == 12 || item.pType == 16 || item.pType == 26 || item.pType == 28 || item.pType == 26))
                            {
                                bankAmt -= item.PaidAmt;
                            }
                            else if (item.billType == 30 && (item.pType == 6 || item.pType == 9 || item.pType == 24 || item.pType == 29))
                            {
                                cardAmt -= item.PaidAmt;
                            }
                            else if (item.billType == 2 && (item.pType == 21))
                            {
                                walletAmt += item.PaidAmt;
                            }
                            else if (item.billType == 30 && (item.pType == 21 || item.pType == 27))
                            {
                                walletAmt -= item.PaidAmt;
                            }
                            else if (item.billType == 29)
                            {
                                retAmt += item.PaidAmt;
                            }
                        }
                        // Rows are added in a fixed order: Cash, Card, Bank, Wallet, Sale Return,
                        // Store Credit. A total of exactly zero leaves its row out, while a
                        // negative total is shown with its sign, for example "-50.00". The object
                        // created on this line is replaced before any row is added.
                        var PaymnetMObj = new ReceiptPaymentModeDetails();
                        if (cashAmt != 0)
                        {
                            PaymnetMObj = new ReceiptPaymentModeDetails();
                            PaymnetMObj.strReceiptSr = "Cash: ";
                            // The "0.00" format always gives two decimals, and it uses the current
                            // culture's decimal separator.
                            PaymnetMObj.PaymendMode = cashAmt.ToString("0.00");
                            ReceiptPaymentModeDetailsLst.Add(PaymnetMObj);
                        }
                        if (cardAmt != 0)
                        {
                            PaymnetMObj = new ReceiptPaymentModeDetails();
                            PaymnetMObj.strReceiptSr = "Card: ";
                            PaymnetMObj.PaymendMode = cardAmt.ToString("0.00");
                            ReceiptPaymentModeDetailsLst.Add(PaymnetMObj);
                        }
                        if (bankAmt != 0)
                        {
                            PaymnetMObj = new ReceiptPaymentModeDetails();
                            PaymnetMObj.strReceiptSr = "Bank: ";
                            PaymnetMObj.PaymendMode = bankAmt.ToString("0.00");
                            ReceiptPaymentModeDetailsLst.Add(PaymnetMObj);
                        }
                        if (walletAmt != 0)
                        {
                            PaymnetMObj = new ReceiptPaymentModeDetails();
                            PaymnetMObj.strReceiptSr = "Wallet: ";
                            PaymnetMObj.PaymendMode = walletAmt.ToString("0.00");
                            ReceiptPaymentModeDetailsLst.Add(PaymnetMObj);
                        }

                        if (retAmt != 0)
                        {
                            PaymnetMObj = new ReceiptPaymentModeDetails();
                            PaymnetMObj.strReceiptSr = "Sale Return: ";
                            PaymnetMObj.PaymendMode = retAmt.ToString("0.00");
                            ReceiptPaymentModeDetailsLst.Add(PaymnetMObj);
                        }
                        if (storeAmt != 0)
                        {
                            PaymnetMObj = new ReceiptPaymentModeDetails();
                            PaymnetMObj.strReceiptSr = "Store Credit: ";
                            PaymnetMObj.PaymendMode = storeAmt.ToString("0.00");
                            ReceiptPaymentModeDetailsLst.Add(PaymnetMObj);
                        }
                    }
                }
                // Binding a new list replaces any rows the XAML may have declared.
                this.lstpaymentmode.ItemsSource = ReceiptPaymentModeDetailsLst;

                // The four helpers write to separate controls, so they do not overwrite each
                // other. Because they run in this order, though, an exception in one leaves every
                // later section unfilled.
                Filladdress(objresult, objBill);
                FillProduct(objresult, objBill);
                ShowProdcutTaxes(objresult, objBill);
                FilladdressCustomer(objresult, objBill);

                // A zero total prints as "0" rather than "0.00", unlike the other amounts.
                if (objBill.objBill.ttBilAmt != 0)
                {
                    txtpaybleAmt.Text = objBill.objBill.ttBilAmt.ToString("0.00");
                }
                else
                {
                    txtpaybleAmt.Text = "0";
                }
                // The amount in words, the currency name and " Only" are joined with no separator
                // between the first two.
                txtamtword.Text = objBill.objBill.WordAmt + objBill.objBill.CURRENCYNAME + " Only";
                // The balance is ttBilAmt minus paidAmt: 1000 billed and 600 paid prints "Balance
                // Due: 400.00". Overpaying gives a negative figure, so 1000 and 1200 print
                // "-200.00". An exact match prints the fixed text "0.00".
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
                    // Tender and return lines appear only when the bill's pType is 1. Return
                    // change is the tendered amount minus the paid amount when the tendered amount
                    // is larger, so tendered 500 and paid 430 gives 70; otherwise it is "0". Both
                    // lines use plain ToString rather than the "0.00" format used elsewhere.
                    if (objBill.objBill.pType == 1)
                    {
                        txttenderamt.Visibility = Visibility.Visible;
                        txtreturnamt.Visibility = Visibility.Visible;
                        txttenderamt.Text = "Tender Change: " + objBill.objBill.TendorAmt.ToString();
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
                    // With nothing paid (paidAmt zero or below), the balance is the full bill
                    // total, formatted to two decimals when it is not zero.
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

                // The receipt copy and the KOT copy carry the same cashier and attendant line.
                txtcashiername.Text = "Cashier Name: " + objBill.objBill.issuedByName + ", Attended By: " + objBill.objBill.assignToName;
                txtcashiernameKOT.Text = "Cashier Name: " + objBill.objBill.issuedByName + ", Attended By: " + objBill.objBill.assignToName;

                // getSettingsTB from DbConnection(0) fills the KOTPrint field through its last out
                // parameter. Print reads that field later, so this call must stay before the
                // Autoprint check below.
                int itemPRate = 0;
                int itemPRateInt = 0;
                int itemPDecNo = 0;
                DbConnection dbCon = new DbConnection(0);
                dbCon.getSettingsTB(out itemPRate, out itemPRateInt, out itemPDecNo, out KOTPrint);

                // The KOT copy is shown only when the setting equals exactly 1. Print uses the
                // same test to decide whether to print the copy.
                if (KOTPrint == 1)
                {
                    kotBorder.Visibility = Visibility.Visible;
                }
                else
                {
                    kotBorder.Visibility = Visibility.Collapsed;
                }
                // Auto-print bills are printed from inside the constructor. In that case Print
                // also closes the window once printing finishes.
                if (objBill.objBill.Autoprint == 1)
                {
                    Print();
                }
            }
            catch (Exception ex)
            {
                // The exception text goes into a local variable only. Nothing is shown to the
                // user, and the window keeps whatever was filled before the failure.
                string exm = ex.ToString();
            }
        }
        /// <summary>
        /// Kept so that Print can read the Autoprint flag.
        /// </summary>
        private WindowPosPL.ViewInvoicePL objresult;
        /// <summary>
        /// Set from the settings table in the constructor; a value of 1 shows and prints the KOT
        /// copy.
        /// </summary>
        private int KOTPrint;

        /// <summary>
        /// Fills the outlet name, address, contact lines, tax-number list, document heading, number
        /// and date on the receipt, plus the matching KOT fields. The address comes from the
        /// billAdrsType 3 entry when exactly one exists, and from the company fields otherwise.
        /// </summary>
        private void Filladdress(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            // The count must be exactly one. Zero, two or more type-3 entries all fall through to
            // the company address below.
            if (objBill.objShpAdr.Count(j => j.billAdrsType == 3) == 1)//Shippingadress Count

            {
                if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                {
                    // The outlet line on both copies is the company name.
                    txtoutlet.Text = objBill.objBill.cmpName;
                    txtoutletKOT.Text = objBill.objBill.cmpName;

                }
                else
                {
                    txtoutlet.Text = objBill.objBill.cmpName;
                    txtoutletKOT.Text = objBill.objBill.cmpName;
                }
                // Every type-3 entry is written in turn. Since exactly one exists on this path,
                // the address lines come from that single entry.
                foreach (var item in objBill.objShpAdr)
                {
                    if (item.billAdrsType == 3)
                    {
                        txtaddress1.Text = item.address1;
                        // Line two is "location, city". Line three is "state -pin", followed by ",
                        // State Code -" and the entry's gstNo when that is present.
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
                // When showContactInfoType is 1, the helpline and e-mail lines use the assigned
                // person's mobile and login ID; otherwise they use the company contact number and
                // e-mail. Each line becomes visible only for a non-empty value and otherwise keeps
                // its XAML visibility.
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
                // Tax numbers are listed for billTypes 27, 9, 10, 1 and 5, or for any bill that
                // already has an invoiceNumber. Only entries with a taxNumber are kept, and each
                // is turned into one "name: number" text in taxname.
                if (objBill.objBill.billType == 27 || objBill.objBill.billType == 9 || objBill.objBill.billType == 10 || objBill.objBill.billType == 1 || objBill.objBill.billType == 5 || !string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
                {
                    List<myCompanyTaxNumbersTB> taxNoLst = new List<myCompanyTaxNumbersTB>();
                    foreach (var item in objBill.objTxNumbers)
                    {
                        if (!string.IsNullOrEmpty(item.taxNumber))
                        {
                            myCompanyTaxNumbersTB tax = new myCompanyTaxNumbersTB();
                            tax.taxname = item.taxname + ": " + item.taxNumber;
                            taxNoLst.Add(tax);
                        }
                    }
                    // ItemsSource is cleared first and then set to the new list.
                    lsttax.ItemsSource = null;
                    lsttax.ItemsSource = taxNoLst;
                }
            }
            else
            {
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
                // On this path the address comes from the bill's company fields instead of a
                // shipping entry.
                txtaddress1.Text = objBill.objBill.cmpAddress;
                if (!string.IsNullOrEmpty(objBill.objBill.cmpCity))
                {
                    // Line two is written only when cmpCity has text. The location and its comma
                    // are dropped only when cmpLocation equals string.Empty.
                    txtaddress2.Text = (objBill.objBill.cmpLocation == string.Empty ? "" : objBill.objBill.cmpLocation + ", ") + objBill.objBill.cmpCity;
                }
                // Line three needs a non-empty cmpState. When gstNo is present, the state code is
                // appended to it.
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
                // This uses the same contact choice as the shipping path, driven by
                // showContactInfoType.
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

                // On the company-address path, billTypes 3 and 8 also show tax numbers, in
                // addition to the types listed on the shipping path.
                if (objBill.objBill.billType == 27 || objBill.objBill.billType == 9 || objBill.objBill.billType == 10 || objBill.objBill.billType == 3 || objBill.objBill.billType == 8 || objBill.objBill.billType == 1 || objBill.objBill.billType == 5 || !string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
                {
                    List<myCompanyTaxNumbersTB> taxNoLst = new List<myCompanyTaxNumbersTB>();
                    foreach (var item in objBill.objTxNumbers)
                    {
                        if (!string.IsNullOrEmpty(item.taxNumber))
                        {
                            myCompanyTaxNumbersTB tax = new myCompanyTaxNumbersTB();
                            tax.taxname = item.taxname + ": " + item.taxNumber;
                            taxNoLst.Add(tax);
                        }
                    }
                    lsttax.ItemsSource = null;
                    lsttax.ItemsSource = taxNoLst;
                }
            }


            // The heading follows billType: 0, 3 and 8 give "Invoice No."; 9 gives "Quotation
            // No."; 10 gives "Order No."; 11 and 18 give "Debit Note No."; every other value gives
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
            // A non-empty invoiceNumber is shown on both copies. When it is empty, each remaining
            // branch shows the serial number sr instead.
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
            // The date uses a day, abbreviated month, four-digit year and 24-hour time pattern,
            // and both branches produce the same text on both copies.
            if (objBill.objBill.billType != 10)
            {
                txtdate.Text = String.Format("{0:dd-MMM-yyyy HH:mm}", objBill.objBill.billDate);
                txtdateKOT.Text = String.Format("{0:dd-MMM-yyyy HH:mm}", objBill.objBill.billDate);
            }
            else
            {
                txtdate.Text = String.Format("{0:dd-MMM-yyyy HH:mm}", objBill.objBill.billDate);
                txtdateKOT.Text = String.Format("{0:dd-MMM-yyyy HH:mm}", objBill.objBill.billDate);
            }


        }
        /// <summary>
        /// Turns each entry in objPrds into one display row. The same list is bound to both the
        /// receipt and the KOT product lists, and the quantity and amount subtotals are summed
        /// along the way. The isShowMRPOn setting switches the rate and amount columns from net
        /// values to gross/MRP values.
        /// </summary>
        private void FillProduct(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            // The rate column header changes to "MRP" only when the setting is on; otherwise it
            // keeps its XAML text.
            if (Properties.Settings.Default.isShowMRPOn)
            {
                txtrtheading.Text = "MRP";
            }

            bool isOtherCharges = false;

            decimal subTotalQty = 0;
            decimal subTotalExQty = 0;
            decimal subTotal = 0;

            // With no product collection, both lists and both subtotal texts keep their XAML
            // defaults.
            if (objBill.objPrds != null)
            {
                decimal chgsQty = 0;

                isOtherCharges = false;
                List<VieewInvoiceProductPL> objprodLst = new List<VieewInvoiceProductPL>();
                foreach (var item in objBill.objPrds)
                {
                    VieewInvoiceProductPL objProdPL = new VieewInvoiceProductPL();
                    objProdPL.narrationStatus = "Collapsed";
                    objProdPL.ImgUrl = item.ImgUrl;
                    if (!string.IsNullOrEmpty(objProdPL.ImgUrl))
                    {
                        objProdPL.ShowImage = "Visible";
                    }
                    else
                    {
                        objProdPL.ShowImage = "Collapsed";
                    }
                    // The item code is chosen in this order: itemCode, then the digits
                    // CommonFunction.getProdutCodeDigit takes from ProductCode, then productID for
                    // non-charge rows with an id above zero. If none applies, ItemCode is left
                    // unset.
                    if (!string.IsNullOrEmpty(item.itemCode))
                    {
                        objProdPL.ItemCode = item.itemCode;
                    }
                    else if (!string.IsNullOrEmpty(item.ProductCode))
                    {
                        objProdPL.ItemCode = CommonFunction.getProdutCodeDigit(item.ProductCode);
                    }
                    else if (item.productID > 0 && item.isOthChrgs == 0)
                        objProdPL.ItemCode = item.productID.ToString();

                    // An other-charge row with a quantity gets its rate and quantity in the name.
                    // G29 drops trailing zeros, so netRate 5.50 and qty 2 give "name 5.5x 2 %".
                    if (item.isOthChrgs == 1)
                    {
                        if (!isOtherCharges)
                            isOtherCharges = true;
                        if (item.qty > 0)
                        {
                            objProdPL.ProductName = item.name + " " + item.netRate.ToString("G29") + "x " + item.qty.ToString("G29") + " %";
                        }
                        else
                        {
                            objProdPL.ProductName = item.name;
                        }
                    }
                    else
                    {
                        objProdPL.ProductName = item.name;
                    }
                    // Combo rows get a " (Combo)" suffix, and further down they also get blank
                    // HSN, tax, rate and amount texts.
                    if (item.isComboPrd)
                    {
                        objProdPL.ProductName = objProdPL.ProductName + " (Combo)";
                    }
                    if (!string.IsNullOrEmpty(item.narration))
                    {
                        objProdPL.narration = item.narration;
                        objProdPL.narrationStatus = "Visible";
                    }

                    if (item.isOthChrgs == 1)
                    {
                        if (!isOtherCharges)
                            isOtherCharges = true;
                    }
                    // For combo rows the HSN text is emptied but hsnVisible is not set. A
                    // non-empty HsnSac shows "HSN/SAC: " plus the code; otherwise the HSN line is
                    // collapsed.
                    if (item.isComboPrd)
                    {
                        objProdPL.HSNSAC = "";
                    }
                    else if (!string.IsNullOrEmpty(item.HsnSac))
                    {
                        objProdPL.HSNSAC = "HSN/SAC: " + item.HsnSac;
                        objProdPL.hsnVisible = "Visible";
                    }
                    else
                    {
                        objProdPL.hsnVisible = "Collapsed";
                    }
                    if (item.isOthChrgs == 1)
                    {
                        if (!isOtherCharges)
                            isOtherCharges = true;
                    }
                    if (item.isComboPrd)
                    {
                        objProdPL.Tax = "";
                    }
                    else if (item.ttTaxPer > 0)
                        objProdPL.Tax = item.ttTaxPer.ToString("G29") + "%";
                    // For billType 21, subTotalQty still adds qty and subTotalExQty adds expQty.
                    // The Quantity text for non-charge rows is then overwritten with expQty, so
                    // the row shows expQty while txtsubtotalQty shows the sum of qty.
                    if (objBill.objBill.billType == 21)
                    {
                        subTotalQty = subTotalQty + item.qty;
                        if (item.isOthChrgs == 1)
                        {
                            if (!isOtherCharges)
                                isOtherCharges = true;
                        }
                        else if (item.isOthChrgs == 0)
                        {
                            chgsQty = item.qty;
                            objProdPL.Quantity = item.qty.ToString("G29") + " " + item.unit;
                        }
                        subTotalExQty = subTotalExQty + item.expQty;
                        if (item.isOthChrgs == 1)
                        {
                            if (!isOtherCharges)
                                isOtherCharges = true;
                        }
                        else if (item.isOthChrgs == 0)
                        {
                            chgsQty = item.expQty;
                            objProdPL.Quantity = item.expQty.ToString("G29") + " " + item.unit;
                        }
                    }
                    else
                    {
                        // For other bill types, the quantity is shown with its unit and G29
                        // formatting, so 2.500 kg becomes "2.5 kg". Charge rows get no Quantity
                        // text but their qty still counts: rows of 2 and 3 plus a charge of 5 give
                        // a subtotal of 10.
                        subTotalQty = subTotalQty + item.qty;
                        if (item.isOthChrgs == 1)
                        {
                            if (!isOtherCharges)
                                isOtherCharges = true;
                        }
                        else if (item.isOthChrgs == 0)
                        {
                            chgsQty = item.qty;
                            objProdPL.Quantity = item.qty.ToString("G29") + " " + item.unit;
                        }
                    }

                    if (item.isOthChrgs == 1)
                    {
                        if (!isOtherCharges)
                            isOtherCharges = true;
                    }
                    else
                    {
                        // Rates are shown to two decimals unless that text runs past 8 characters,
                        // in which case the value is rounded to a whole number. For example,
                        // 123456.78 (9 characters) becomes "123457". Math.Round on a decimal
                        // rounds midpoints to even, so 100000.50 becomes "100000".
                        if (item.isComboPrd)
                        {
                            objProdPL.Rate = "";
                        }
                        else if (Properties.Settings.Default.isShowMRPOn)
                        {
                            if (item.grossAmt.ToString("0.00").Length > 8)
                            {
                                objProdPL.Rate = Math.Round(item.grossAmt).ToString();
                            }
                            else
                            {
                                objProdPL.Rate = item.grossAmt.ToString("0.00");
                            }
                        }
                        else
                        {
                            if (item.netRate.ToString("0.00").Length > 8)
                            {
                                objProdPL.Rate = Math.Round(item.netRate).ToString();
                            }
                            else
                            {
                                objProdPL.Rate = item.netRate.ToString("0.00");
                            }
                        }
                    }
                    // Charge rows have already set isOtherCharges earlier in the same pass, so
                    // this condition is false for them. They go to the else branch, get an Amount
                    // and add to the subtotal like any product.
                    if (item.isOthChrgs == 1 && !isOtherCharges)
                    {
                        isOtherCharges = true;
                    }
                    else
                    {
                        if (item.isComboPrd)
                        {
                            objProdPL.Amount = "";
                        }
                        else if (Properties.Settings.Default.isShowMRPOn)
                        {
                            // In MRP mode, the amount is gross times quantity less the MRP
                            // discount, so 100 × 3 − 20 gives 280.00. That value, not netAmt, goes
                            // into the subtotal.
                            decimal amt = (decimal)(item.grossAmt * item.qty - item.MRPdisAmt);
                            subTotal = subTotal + amt;
                            if (amt.ToString("0.00").Length > 8)
                            {
                                objProdPL.Amount = Math.Round(amt).ToString();
                            }
                            else
                            {
                                objProdPL.Amount = amt.ToString("0.00");
                            }
                        }
                        else
                        {
                            // Without MRP mode, the row's netAmt is both the displayed amount and
                            // the subtotal contribution, with the same 8-character rounding rule.
                            subTotal = subTotal + item.netAmt;
                            if (item.netAmt.ToString("0.00").Length > 8)
                            {
                                objProdPL.Amount = Math.Round(item.netAmt).ToString();
                            }
                            else
                            {
                                objProdPL.Amount = item.netAmt.ToString("0.00");
                            }
                        }
                    }
                    // The discount percent is always filled with G29 formatting, so 10.00 becomes
                    // "10%" and zero becomes "0%".
                    objProdPL.DisPer = item.disPer.ToString("G29") + "%";
                    objprodLst.Add(objProdPL);
                }

                // Both product lists share one list instance. The quantity subtotal uses G29 and
                // the amount subtotal uses two decimals.
                lstproduct.ItemsSource = objprodLst;
                lstproductKOT.ItemsSource = objprodLst;
                txtsubtotalQty.Text = subTotalQty.ToString("G29");
                txtsubtotal.Text = subTotal.ToString("0.00");
            }
        }

        /// <summary>
        /// Builds the summary rows under the product list: item discount, taxable value, each tax
        /// and round-off. With isShowMRPOn, the discount, taxable value and type-1 tax rows go to
        /// the MRP list, while type-2/3 taxes and round-off go to the label list. Without it, every
        /// row goes into one list in the order discount, taxable value, taxes, round-off.
        /// </summary>
        private void ShowProdcutTaxes(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            bool isTax = false;
            // This first pass only checks whether any tax of type 1, 2 or 3 has a non-zero amount.
            if (objBill.objTax != null)
            {
                foreach (var item in objBill.objTax)
                {
                    if (item.taxAmt != 0)
                    {
                        if (item.taxType == 1)
                        {
                            isTax = true;
                        }
                        else if (item.taxType == 2)
                        {
                            isTax = true;
                        }
                        else if (item.taxType == 3)
                        {
                            isTax = true;
                        }
                    }
                }
            }
            // The summary is built when there is such a tax, an item discount, or a round-off
            // amount, and only when objTax is present.
            if (isTax || objresult.TTPrdDisAmt > 0 || objBill.objBill.raoundOffAmt != 0)
            {
                if (objBill.objTax != null)
                {
                    bool isShowAdd = false;
                    List<ViewInvoiceTax> objTaxLst = new List<ViewInvoiceTax>();
                    List<ViewInvoiceTax> objMRPLst = new List<ViewInvoiceTax>();
                    List<ViewInvoiceTax> objLblLst = new List<ViewInvoiceTax>();
                    ViewInvoiceTax objproductList = new ViewInvoiceTax();
                    // The discount row is built only when TTPrdDisAmt is above zero, even in MRP
                    // mode, where the amount printed is TTPrdDisAmtMRP instead. The amount carries
                    // a leading minus sign.
                    if (objresult.TTPrdDisAmt > 0)
                    {
                        objproductList.TaxName = "Discount on Items";
                        if (Properties.Settings.Default.isShowMRPOn)
                        {
                            objproductList.TaxAmt = "-" + objresult.TTPrdDisAmtMRP.ToString("0.00");
                        }
                        else
                        {
                            objproductList.TaxAmt = "-" + objresult.TTPrdDisAmt.ToString("0.00");
                        }
                    }
                    if (Properties.Settings.Default.isShowMRPOn)
                    {
                        // An empty TaxName means no discount row was built, so nothing is added.
                        if (!string.IsNullOrEmpty(objproductList.TaxName))
                        {
                            objMRPLst.Add(objproductList);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(objproductList.TaxName))
                        {
                            objTaxLst.Add(objproductList);
                        }
                    }

                    // The taxable value is the sum of netAmt over all products, charge and combo
                    // rows included, minus the sum of disAmt. For example, 1000 net and 100
                    // discount give "900.00". The row is added only when the bill's NetAmount is
                    // not zero.
                    if (objBill.objBill.NetAmount != 0)
                    {
                        objproductList = new ViewInvoiceTax();
                        decimal ProductAmt = (decimal)objBill.objPrds.Sum(d => d.netAmt);
                        decimal discAmt = (decimal)objBill.objPrds.Sum(d => d.disAmt);
                        objproductList.TaxName = "Taxable Value";
                        objproductList.TaxAmt = (ProductAmt - discAmt).ToString("0.00");
                        if (Properties.Settings.Default.isShowMRPOn)
                        {
                            if (!string.IsNullOrEmpty(objproductList.TaxName))
                            {
                                objMRPLst.Add(objproductList);
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(objproductList.TaxName))
                            {
                                objTaxLst.Add(objproductList);
                            }
                        }
                    }

                    foreach (var item in objBill.objTax)
                    {
                        objproductList = new ViewInvoiceTax();
                        // Zero-amount taxes are skipped. Type 1 uses the plain tax name, type 2 is
                        // prefixed "Add: " and type 3 "Less: ". Types 2 and 3 also get their
                        // percent, as in "Less: name(5%)". A non-zero tax of any other type keeps
                        // a null TaxName and is dropped at the check below.
                        if (item.taxAmt != 0)
                        {
                            if (item.taxType == 1)
                            {
                                objproductList.TaxName = item.taxName;
                            }
                            else if (item.taxType == 2)
                            {
                                if (!isShowAdd)
                                    isShowAdd = true;
                                objproductList.TaxName = "Add: " + item.taxName;
                            }
                            else if (item.taxType == 3)
                            {
                                objproductList.TaxName = "Less: " + item.taxName;
                            }
                            if (item.taxPercent > 0)
                                if (item.taxType == 3 || item.taxType == 2)
                                {
                                    objproductList.TaxName = objproductList.TaxName + "(" + item.taxPercent.ToString("G29") + "%)";
                                }
                            // Only type-3 amounts are shown negated, as "-" followed by the
                            // two-decimal amount.
                            if (item.taxType == 3)
                            {
                                objproductList.TaxAmt = "-" + item.taxAmt.ToString("0.00");
                            }
                            else
                            {

                                objproductList.TaxAmt = item.taxAmt.ToString("0.00");
                            }
                            if (!string.IsNullOrEmpty(objproductList.TaxName))
                            {
                                if (Properties.Settings.Default.isShowMRPOn)
                                {
                                    if (item.taxType == 1)
                                    {
                                        objMRPLst.Add(objproductList);
                                    }
                                    else
                                    {
                                        objLblLst.Add(objproductList);
                                    }
                                }
                                else
                                {
                                    objTaxLst.Add(objproductList);
                                }
                            }
                        }
                    }
                    // A fresh row is created so that an empty TaxName means no round-off. The
                    // round-off amount is printed with its own sign.
                    objproductList = new ViewInvoiceTax();
                    if (objBill.objBill.raoundOffAmt != 0)
                    {
                        objproductList.TaxName = "Round Off";
                        objproductList.TaxAmt = objBill.objBill.raoundOffAmt.ToString("0.00");
                    }
                    if (Properties.Settings.Default.isShowMRPOn)
                    {
                        if (!string.IsNullOrEmpty(objproductList.TaxName))
                        {
                            objLblLst.Add(objproductList);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(objproductList.TaxName))
                        {
                            objTaxLst.Add(objproductList);
                        }
                    }

                    // In MRP mode, each list and its border appear only when the list has rows.
                    // The tax border is never collapsed here, so it keeps its earlier visibility
                    // when the label list is empty.
                    if (Properties.Settings.Default.isShowMRPOn)
                    {
                        lstprdtax.ItemsSource = objLblLst;
                        if (objLblLst.Count > 0)
                        {
                            lstprdtax.Visibility = Visibility.Visible;
                            brdtax.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            lstprdtax.Visibility = Visibility.Collapsed;
                        }
                        lstprdtaxmrp.ItemsSource = objMRPLst;
                        if (objMRPLst.Count > 0)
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
                        // Without MRP mode, the single list is shown first and collapsed again if
                        // it turned out empty. Its border is shown only when rows exist.
                        lstprdtax.ItemsSource = objTaxLst;
                        lstprdtax.Visibility = Visibility.Visible;
                        if (objTaxLst.Count > 0)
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
        /// Fills the customer name and mobile on both copies. It uses the first objShpAdr entry of
        /// billAdrsType 1 or 3, whichever comes first, and falls back to the bill's own fields when
        /// neither exists.
        /// </summary>
        private void FilladdressCustomer(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            string gstNo = string.Empty;
            bool isShippingAddLoaded = false;
            foreach (var item in objBill.objShpAdr)
            {
                // For a type-1 entry, debit-note bills (11 and 18) use the entry's name. Other
                // bills use keyCmpName when present, else customerName. The loop stops at this
                // entry.
                if (item.billAdrsType == 1)
                {
                    isShippingAddLoaded = true;

                    gstNo = item.gstNo;
                    if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                    {
                        txtcustname.Text = item.name;
                        txtcustnameKOT.Text = item.name;

                    }
                    else
                    {
                        txtcustname.Text = !string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                        txtcustnameKOT.Text = !string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;

                    }

                    // The literal mobile value "Cash" hides both mobile rows. Otherwise the
                    // country code and a hyphen are put before the number, unless the code equals
                    // string.Empty.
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
                else if (item.billAdrsType == 3)
                {
                    isShippingAddLoaded = true;
                    gstNo = item.gstNo;
                    if (!string.IsNullOrEmpty(item.name))
                    {
                        if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                        {
                            txtcustname.Text = item.name;
                            txtcustnameKOT.Text = item.name;

                        }
                        else
                        {
                            txtcustname.Text = !string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                            txtcustnameKOT.Text = !string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;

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

            // When neither address type is present, the company or customer name and the mobile
            // are filled directly from the bill.
            if (!isShippingAddLoaded)
            {
                txtcustname.Text = !string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                txtcustnameKOT.Text = !string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                if (objBill.objBill.mobile == "Cash")
                {
                    stkmobile.Visibility = Visibility.Collapsed;
                    stkmobileKOT.Visibility = Visibility.Collapsed;
                }
                else
                {
                    txtcustMobileKOT.Text = (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                    txtcustMobile.Text = (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                }
            }
        }
        /// <summary>
        /// The manual print button runs the same routine as auto-print, including the Autoprint
        /// close at the end.
        /// </summary>
        private void PrintSimpleTextButton_Click(object sender, RoutedEventArgs e)
        {
            Print();
        }
        /// <summary>
        /// Prints the receipt and, when KOTPrint is 1, the KOT copy. Each goes through a new
        /// PrintDialog that is never shown, so both jobs go to that dialog's default print queue.
        /// Any failure ends the routine silently; the window is then not closed, even for
        /// auto-print bills.
        /// </summary>
        private void Print()
        {
            try
            {
                PrintDialog printDialog = new PrintDialog();
                // Each page is sized to the printer's printable area, so the flow document's width
                // follows the paper roll and is not fixed in the XAML.
                flowDocument.PageHeight = printDialog.PrintableAreaHeight;
                flowDocument.PageWidth = printDialog.PrintableAreaWidth;
                // A FlowDocument implements IDocumentPaginatorSource, so the cast gives the
                // paginator that PrintDocument needs.
                IDocumentPaginatorSource idocument = flowDocument as IDocumentPaginatorSource;
                printDialog.PrintDocument(idocument.DocumentPaginator, "Printing Invoice...");

                if (KOTPrint == 1)
                {
                    // A second dialog is created for the KOT copy, and that copy is resized the
                    // same way before printing.
                    printDialog = new PrintDialog();
                    flowDocumentKOT.PageHeight = printDialog.PrintableAreaHeight;
                    flowDocumentKOT.PageWidth = printDialog.PrintableAreaWidth;
                    idocument = flowDocumentKOT as IDocumentPaginatorSource;
                    printDialog.PrintDocument(idocument.DocumentPaginator, "Printing Invoice...");
                }
                // The window closes itself only for auto-print bills and only after both print
                // jobs are submitted. Manual prints of other bills leave it open.
                if (objresult.objBill.objBill.Autoprint == 1)
                {
                    Close();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
