/*
 * Builds a read-only invoice window from a bill record passed in by the caller and from the local
 * outlet data, and can print it. The constructor stores the bill, applies user settings, then
 * calls Filladdress for the seller side and FillAllList for the buyer side, headings, amounts and
 * line items. FillAllList ends with fillredirectData, which packs everything into objresult. Print
 * and the generate-invoice button both hand objresult to other windows. Filladdress has to run
 * first, because fillredirectData reads the objoutlet and gstNo values it sets.
 */
using VellaZa.Properties;
using WindowPosPL;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;

namespace VellaZa.Pages
{
    public partial class InvoiceViewOffline : Window
    {
        /**********DECLARATION SECTION***********************************************************/
        //Global Var
        private string BillId = "";
        /// <summary>
        /// Copied from the settings in the constructor.
        /// </summary>
        private int buyerCompanyShipmentTBSr;
        /// <summary>
        /// Set in FillAllList from the bill's keyCmpShpSr, as text.
        /// </summary>
        private string shpcmpSr = "";
        /// <summary>
        /// Created in the constructor with argument 0, and used for the outlet lookup, the outlet
        /// tax fields and the user-name lookups.
        /// </summary>
        private DbConnection objSql;
        /// <summary>
        /// Created here, so Print and the generate-invoice button always have an object to pass;
        /// fillredirectData fills its objBill and discount totals.
        /// </summary>
        private ViewInvoicePL objresult = new ViewInvoicePL();

        /// <summary>
        /// The bill being shown. FillAllList rewrites its ttBilAmt, paidAmt and payAmt to "0" when
        /// they are not decimals, and it also sets NetAmount.
        /// </summary>
        private billingNTB objlst;
        /// <summary>
        /// Loaded by Filladdress; it stays null if getMyOutlet throws there, and fillredirectData
        /// then fails when it reads it.
        /// </summary>
        private BuyerCompanyShipmentTBPLWinow objoutlet;
        private List<billingProductNTB> objPrdLst;
        private List<billingTaxesNTB> objTax;
        private List<billingProductTaxsNTB> objPrdTxs;
        private List<Receiptdetails> objrcpt;
        private List<ReceiptPaymentModeDetails> objrcptPayMod;
        /// <summary>
        /// First two characters of the outlet GST number, set by Filladdress only when that number
        /// is longer than two characters; fillredirectData uses it as both stateCode and gstNo.
        /// </summary>
        private String gstNo = "";
        /// <summary>
        /// Outlet tax numbers with the name and the number kept in separate fields, for objresult;
        /// the on-screen list joins them into one label instead.
        /// </summary>
        private List<myCompanyTaxNumbersTB> objTxNumbersNew = new List<myCompanyTaxNumbersTB>();
        /**********DESIGN CONSTRUCTOR*************************************************************/
        public InvoiceViewOffline(string BillId, billingNTB objlst)
        {
            // Any exception from loading or printing is shown in a message box and the constructor
            // still returns, leaving the window partly filled.
            try
            {
                this.BillId = BillId;
                this.objlst = objlst;
                // Must come before any named control such as txtName is touched, since those
                // controls are created here.
                InitializeComponent();
                /**********LOAD MASTER********************************************************************/
                objSql = new DbConnection(0);
                txtName.Text = Properties.Settings.Default.Name;
                txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
                buyerCompanyShipmentTBSr = Properties.Settings.Default.buyerCompanyShipmentTBSr;
                // A numeric PrintMargin sets only the top margin of the print grid; for example
                // "20" gives Thickness(40, 20, 10, 40).
                if (!string.IsNullOrEmpty(Properties.Settings.Default.PrintMargin) && CommonFunction.IsNumber(Properties.Settings.Default.PrintMargin))
                {
                    grdprint.Margin = new Thickness(40, Convert.ToInt32(Properties.Settings.Default.PrintMargin), 10, 40);
                }

                // With MRP display on, the rate column heading reads MRP.
                if (Properties.Settings.Default.isShowMRPOn)
                {
                    txtrateheading.Text = "MRP";
                }

                /**********FILL PRINT**************************************************************/
                Filladdress();
                // FillAllList ends by building objresult, so the auto-print check below sees
                // complete data.
                FillAllList();
                // An Autoprint value of 1 prints straight away, with no click needed.
                if (objlst.Autoprint == 1)
                {
                    Print();
                }
            }
            catch (System.Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// <summary>
        /// The button is made visible only for bill type 31 in FillAllList. It opens MainWindow
        /// with the collected invoice data and closes this window.
        /// </summary>
        private void Button_Click_genrateinvoice(object sender, RoutedEventArgs e)
        {
            MainWindow newWindow = new MainWindow(objresult, 0);
            newWindow.Show();
            this.Close();
        }

        private void Print()
        {
            // A4 is the default when the PaperSize setting is empty. Each check below is an exact,
            // case-sensitive string match.
            string PrintType = "A4";
            if (!string.IsNullOrEmpty(Properties.Settings.Default.PaperSize))
            {
                PrintType = Properties.Settings.Default.PaperSize;
            }
            if (PrintType == "80MM")
            {
                // 80MM and 72MM each open their own print window with objresult.
                var log = new MultiPrint80MM(objresult);
                try { log.Show(); } catch (InvalidOperationException) { } // an auto-printed window has closed itself
            }
            else if (PrintType == "72MM")
            {
                var log = new Multiprint(objresult);
                try { log.Show(); } catch (InvalidOperationException) { }
            }
            else if (PrintType == "768CM")
            {
                // ShowDialog is never called, so the grid visual is sent to the dialog's default
                // print queue without asking the user.
                var dlg = new System.Windows.Controls.PrintDialog();
                dlg.PrintVisual(grdprint, "Grid Printing.");
            }
            else
            {
                // Any PaperSize not matched above, A4 included, uses the detailed print window.
                var log = new InvoiceDetailsPrint(objresult);
                log.Show();
            }
        }

        /***********PRINT INVOICE**********************************************************************/
        private void PrintSimpleTextButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Print();
        }

        private void FillAllList()
        {
            // Local copy of the field reference; changes made through it below change the stored
            // bill.
            billingNTB objlst = this.objlst;
            // Bill type codes 8, 9, 10 and 18 each get a specific heading, and every other code is
            // shown as a proforma invoice.
            if (objlst.billType == "8")
            {
                this.txtinvoiceheading.Text = "INVOICE NO";
            }
            else if (objlst.billType == "9")
            {
                this.txtinvoiceheading.Text = "QUOTATION NO";
            }
            else if (objlst.billType == "10")
            {
                this.txtinvoiceheading.Text = "ORDER NO";
            }
            else if (objlst.billType == "18")
            {
                this.txtinvoiceheading.Text = "DEBIT NOTE No.";
            }
            else
            {
                this.txtinvoiceheading.Text = "PROFORMA INVOICE";
            }

            if (!string.IsNullOrEmpty(objlst.InVoiceNo))
            {
                this.txtinoiveno.Text = objlst.InVoiceNo;
            }


            // Due date and invoice date both show the bill date, as day, short month and year.
            if (!string.IsNullOrEmpty(objlst.BillDate))
            {
                this.txtduedate.Text = string.Format("{0:dd-MMM-yyyy}", Convert.ToDateTime(objlst.BillDate));
                this.txtdate.Text = string.Format("{0:dd-MMM-yyyy}", Convert.ToDateTime(objlst.BillDate));
            }

            // "#,#" adds thousands separators and drops decimals, so 1234.75 shows as "1,235"; a
            // zero amount gives an empty string.
            if (CommonFunction.IsDecimal(objlst.ttBilAmt))
            {
                this.txtdueamt.Text = string.Format("{0:#,#}", Convert.ToDecimal(objlst.ttBilAmt));
            }



            txtbuyertype.Text = "Bill to";
            // A customer mobile of "Cash" marks a walk-in sale: only the name "Cash" is set, and
            // the address, email and GST lines are skipped.
            if (objlst.customerMobile == "Cash")
            {
                txtbuyername.Text = "Cash";
                txtbuyermobile.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // The company name wins over the personal customer name when both are present.
                if (!string.IsNullOrEmpty(objlst.keyCmpName))
                {
                    this.txtbuyername.Text = objlst.keyCmpName;
                }
                else
                {
                    this.txtbuyername.Text = objlst.customerName;
                }


                // The line is hidden when empty, but its text is still assigned below.
                if (string.IsNullOrEmpty(objlst.keyCmpAdress))
                {
                    txtbuyeraddress1.Visibility = System.Windows.Visibility.Collapsed;
                }

                txtbuyeraddress1.Text = objlst.keyCmpAdress;


                if (!string.IsNullOrEmpty(objlst.keyCmpCity))
                {
                    // The location and a comma come first when the location is not an empty
                    // string; for location "L" and city "C" the line reads "L, C".
                    this.txtbuyeraddress2.Text = (objlst.keyCmpLocation == string.Empty ? "" : objlst.keyCmpLocation + ", ") + objlst.keyCmpCity;
                }
                else
                {
                    txtbuyeraddress2.Visibility = System.Windows.Visibility.Collapsed;
                }

                // When the buyer GST number is longer than two characters, its first two
                // characters are added as the state code, following the GSTIN layout.
                if (!string.IsNullOrEmpty(objlst.keyCmpState))
                {
                    this.txtbuyeraddress3.Text = objlst.keyCmpState + " - " + objlst.keyCmpPincode;
                    if (!string.IsNullOrEmpty(objlst.gstNo) && objlst.gstNo.Length > 2)
                    {
                        string gstNo = objlst.gstNo.Substring(0, 2);
                        this.txtbuyeraddress3.Text = objlst.keyCmpState + " - " + objlst.keyCmpPincode + ", State Code -" + gstNo;
                    }
                }
                // Shows the third line again whenever it received text.
                if (!string.IsNullOrEmpty(txtbuyeraddress3.Text))
                {
                    txtbuyeraddress3.Visibility = System.Windows.Visibility.Visible;
                }
                // The country code and a hyphen prefix the number only when the code is not an
                // empty string; code "91" with mobile "M" gives "Mobile : 91-M".
                this.txtbuyermobile.Text = "Mobile : " + (objlst.countryCode == string.Empty ? "" : objlst.countryCode + "-") + objlst.customerMobile;
                if (!string.IsNullOrEmpty(objlst.customerEmail))
                {
                    this.txtbuyeremail.Text = "E - Mail : " + objlst.customerEmail;
                }
                else
                {
                    txtbuyeremail.Visibility = System.Windows.Visibility.Collapsed;
                }
                // The buyer GST number is shown as a one-item list; ItemsSource is cleared first
                // so the list rebinds to the new items.
                if (!string.IsNullOrEmpty(objlst.gstNo))
                {

                    List<myCompanyTaxNumbersTB> lsttax = new List<myCompanyTaxNumbersTB>();
                    myCompanyTaxNumbersTB objtax = new myCompanyTaxNumbersTB();
                    objtax.taxname = "GST No:" + objlst.gstNo;
                    lsttax.Add(objtax);
                    lstbuyertax.ItemsSource = null;
                    lstbuyertax.ItemsSource = lsttax;

                }

            }
            // Runs after the buyer fields are set, so only lines still empty at this point get
            // collapsed.
            FilladdressCustomer();
            // Types 29, 18 and 12 get fixed labels. Type 12 borrows type 8's sale label and swaps
            // the party captions, overwriting the "Seller Billing Address" caption that
            // Filladdress set earlier.
            if (CommonFunction.IsNumber(objlst.billType))
            {
                if (objlst.billType == "29")
                {
                    this.txtsaletype.Text = "Purchase Return";
                }
                else if (objlst.billType == "18")
                {
                    this.txtsaletype.Text = "Sale Return";
                }
                else if (objlst.billType == "12")
                {
                    this.txtaddresstype.Text = "Bill To";
                    this.txtsaletype.Text = CommonFunction.saleInvoiceType(8);
                    this.txtbuyertype.Text = "Seller";
                }
                else
                {
                    txtsaletype.Text = CommonFunction.saleInvoiceType(Convert.ToInt16(objlst.billType));
                }
            }
            shpcmpSr = objlst.keyCmpShpSr.ToString();

            // Only bill type 31 offers the generate-invoice button.
            if (objlst.billType == "31")
            {
                brdgenrateinvoice.Visibility = System.Windows.Visibility.Visible;
            }
            this.txtposid.Text = "POS Order Id : " + objlst.InVoiceNo;
            this.txttime.Text = "Time : " + string.Format("{0:HH:mm}", Convert.ToDateTime(objlst.BillDate));

            // A non-decimal total is replaced by "0" in the bill itself, so the later
            // Convert.ToDecimal calls here and in fillredirectData do not throw.
            if (CommonFunction.IsDecimal(objlst.ttBilAmt))
            {
                txtpaybleAmt.Text = Convert.ToDecimal(objlst.ttBilAmt).ToString("0.00");

                CommonFunction.ConvertMyDecimalword(Convert.ToDecimal(objlst.ttBilAmt));
            }
            else
            {
                txtpaybleAmt.Text = "0";
                objlst.ttBilAmt = "0";
            }

            txtamtword.Text = CommonFunction.ConvertMyDecimalword(Convert.ToDecimal(objlst.ttBilAmt)) + " INDIAN RUPEE Only";

            // paidAmt and payAmt get the same zero fallback before any arithmetic on them.
            if (!CommonFunction.IsDecimal(objlst.paidAmt))
            {
                objlst.paidAmt = "0";
            }
            if (!CommonFunction.IsDecimal(objlst.payAmt))
            {
                objlst.payAmt = "0";
            }
            // Types other than 29, 11, 18 and 24 show only the balance and hide the paid line. For
            // example, total 500 and paid 200 give "Balance Due: 300.00".
            if (objlst.billType != "29" && objlst.billType != "11" && objlst.billType != "18" && objlst.billType != "24")
            {
                if (Convert.ToDecimal(objlst.ttBilAmt) - Convert.ToDecimal(objlst.paidAmt) == 0)
                {
                    txtblanceamt.Text = "Balance Due: 0.00";
                }
                else
                {
                    this.txtblanceamt.Text = "Balance Due: " + (Convert.ToDecimal(objlst.ttBilAmt) - Convert.ToDecimal(objlst.paidAmt)).ToString("0.00");
                }
                txtpaidAmt.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // For the four listed types, a paid line is shown too; with nothing paid, the
                // balance is the full total.
                if (Convert.ToDecimal(objlst.paidAmt) > 0)
                {
                    txtpaidAmt.Text = "Paid Amount: " + Convert.ToDecimal(objlst.paidAmt).ToString("0.00");
                    if (Convert.ToDecimal(objlst.ttBilAmt) - Convert.ToDecimal(objlst.paidAmt) == 0)
                    {
                        txtblanceamt.Text = "Balance Due: 0.00";
                    }
                    else
                    {
                        this.txtblanceamt.Text = "Balance Due: " + (Convert.ToDecimal(objlst.ttBilAmt) - Convert.ToDecimal(objlst.paidAmt)).ToString("0.00");
                    }
                }
                else
                {
                    txtpaidAmt.Text = "Paid Amount: 0.00";
                    if (Convert.ToDecimal(objlst.ttBilAmt) == 0)
                    {
                        txtblanceamt.Text = "Balance Due: 0.00";
                    }
                    else
                    {
                        txtblanceamt.Text = "Balance Due: " + Convert.ToDecimal(objlst.ttBilAmt).ToString("0.00");
                    }
                }
            }
            // A positive payAmt is shown as payable; otherwise the bill total is shown.
            if (Convert.ToDecimal(objlst.payAmt) > 0)
            {
                this.txtamtpayble.Text = "Amount Payable : " + Convert.ToDecimal(objlst.payAmt).ToString("0.00");
            }
            else
            {
                this.txtamtpayble.Text = "Amount Payable : " + Convert.ToDecimal(objlst.ttBilAmt).ToString("0.00");
            }

            if (CommonFunction.IsNumber(objlst.cBy))
            {
                txtraisedby.Text = "Entered By : " + objSql.getUserName(Convert.ToInt32(objlst.cBy));
            }
            // When a numeric sales person id is also present, the line is rebuilt to name both
            // users.
            if (CommonFunction.IsNumber(objlst.sBy))
            {
                txtraisedby.Text = "Entered By : " + objSql.getUserName(Convert.ToInt32(objlst.cBy)) + ", Sales Person : " + objSql.getUserName(Convert.ToInt32(objlst.sBy));
            }

            // Convert.ToDecimal turns a null netAmt into 0.
            objlst.NetAmount = Convert.ToDecimal(objlst.netAmt);
            FillProduct();
            // Reads objPrdLst right after FillProduct, so the item count follows that call's list.
            txtnoofitem.Text = "No of Items : " + objPrdLst.Count.ToString();
            ShowProdcutTaxes();
            FillGridTaxwithHSN();
            FillPaymentMode();
            // Runs last, so the product, tax and payment lists it copies have already been filled.
            fillredirectData();
        }

        private void fillredirectData()
        {
            // Gathers the bill into typed values (dates, decimals, short codes) for the print
            // windows and MainWindow, reading objoutlet, gstNo and the line-item lists.
            var objBill = new billingPdfCls();

            objBill.objBill = new billingNTBPL();

            objBill.objBill.termsNConditions = objoutlet.termsNConditions;
            objBill.objBill.invoiceNumber = objlst.InVoiceNo;
            objBill.objBill.countryCode = objlst.countryCode;
            objBill.objBill.mobile = objlst.customerMobile;
            objBill.objBill.email = objlst.customerEmail;
            objBill.objBill.customerName = objlst.customerName;
            objBill.objBill.cDt = Convert.ToDateTime(objlst.BillDate);
            // The shipment serial is set only when numeric; otherwise it keeps the new object's
            // default.
            if (CommonFunction.IsNumber(objlst.keyCmpShpSr))
            {
                objBill.objBill.keyCmpShipmentSr = Convert.ToInt32(objlst.keyCmpShpSr);
            }
            objBill.objBill.cmpName = objoutlet.outletName;
            objBill.objBill.cmpAddress = objoutlet.shippingAddress;
            objBill.objBill.cmpLocation = objoutlet.location;
            objBill.objBill.cmpCity = objoutlet.cityName;
            objBill.objBill.cmpState = objoutlet.stateName;
            objBill.objBill.cmpPinCode = objoutlet.pincode;
            // Contact number and email start empty here and are overwritten further down with the
            // outlet helpline and billing email.
            objBill.objBill.cmpContactNo = string.Empty;
            objBill.objBill.MycmpLogo = objoutlet.OutletLogo;
            objBill.objBill.cmpEmail = string.Empty;
            objBill.objBill.billDate = Convert.ToDateTime(objlst.BillDate);
            objBill.objBill.dueDate = Convert.ToDateTime(objlst.BillDate);
            objBill.objBill.paymentDate = Convert.ToDateTime(objlst.BillDate);
            objBill.objBill.billRemarks = "";
            objBill.objBill.payRemarks = "";
            objBill.objBill.billType = Convert.ToInt16(objlst.billType);
            objBill.objBill.pType = Convert.ToInt16(objlst.pType);
            objBill.objBill.paidAmt = Convert.ToDecimal(objlst.paidAmt);
            objBill.objBill.taxPercent = Convert.ToDecimal(objlst.taxPercent);
            objBill.objBill.taxAmt = Convert.ToDecimal(objlst.taxAmt);
            objBill.objBill.netAmt = Convert.ToDecimal(objlst.netAmt);
            objBill.objBill.grossAmt = Convert.ToDecimal(objlst.grossAmt);
            objBill.objBill.raoundOffAmt = Convert.ToDecimal(objlst.raoundOffAmt);
            objBill.objBill.ttBilAmt = Convert.ToDecimal(objlst.ttBilAmt);
            objBill.objBill.payAmt = Convert.ToDecimal(objlst.payAmt);
            objBill.objBill.othChargesAmt = Convert.ToDecimal(objlst.othChargesAmt);
            // TDS is fixed at zero, so reverseAmt becomes the unpaid part: total 500 and paid 200
            // give 500 - (0 + 200 + 0) = 300. payAmt then becomes 500 - 0 = 500, replacing the
            // value copied from the bill above.
            objBill.objBill.tdsAmt = 0;
            objBill.objBill.tdsPer = 0;
            objBill.objBill.reverseAmt = 0;
            objBill.objBill.reverseAmt = objBill.objBill.ttBilAmt - (objBill.objBill.tdsAmt + objBill.objBill.paidAmt + objBill.objBill.reverseAmt);
            objBill.objBill.payAmt = objBill.objBill.ttBilAmt - objBill.objBill.tdsAmt;
            objBill.objBill.NetAmount = objlst.NetAmount;
            objBill.objBill.keyCmpName = objlst.keyCmpName;
            // Both fields hold the outlet's two-character state prefix, not the full GST number.
            objBill.objBill.stateCode = gstNo;
            objBill.objBill.gstNo = gstNo;
            objBill.objBill.assignToName = objSql.getUserName(Convert.ToInt32(objlst.sBy));
            objBill.objBill.issuedByName = objSql.getUserName(Convert.ToInt32(objlst.cBy));
            objBill.objBill.CURRENCYNAME = "INDIAN RUPEE";
            // Falls back to the rupee sign when the new object holds no symbol.
            if (string.IsNullOrEmpty(objBill.objBill.CURRENCYSYMBOL))
            {
                objBill.objBill.CURRENCYSYMBOL = "₹";
            }
            objBill.objBill.WordAmt = CommonFunction.ConvertMyDecimalword(Convert.ToDecimal(objlst.ttBilAmt));
            objBill.objBill.PosReceiptId = objlst.InVoiceNo;
            objBill.objBill.TendorAmt = objlst.TendorAmt;
            objBill.objBill.Autoprint = objlst.Autoprint;
            objBill.objBill.EwayBillNo = "";

            objBill.objBill.cmpContactNo = objoutlet.helpLineNo;
            objBill.objBill.cmpEmail = objoutlet.billingEmailID;

            // Each list is replaced by the window's own list, so objBill shares those same
            // instances with this window.
            objBill.objPrds = new List<billingProductNTB>();
            objBill.objPrds = objPrdLst;
            objBill.objTax = new List<billingTaxesNTB>();
            objBill.objTax = objTax;
            objBill.objPrdTxs = new List<billingProductTaxsNTB>();
            objBill.objPrdTxs = objPrdTxs;
            objBill.objrcpt = new List<Receiptdetails>();
            objBill.objrcpt = objrcpt;
            objBill.objrcptPayMod = new List<ReceiptPaymentModeDetails>();
            objBill.objrcptPayMod = objrcptPayMod;
            // The shipping address list is left empty.
            objBill.objShpAdr = new List<billingAdressesNTB>();
            objBill.objTxNumbers = new List<myCompanyTaxNumbersTB>();
            objBill.objTxNumbers = objTxNumbersNew;

            // objresult is complete from here, and both Print and the generate-invoice button pass
            // it on.
            objresult.objBill = objBill;
            objresult.TTPrdDisAmt = objlst.TTPrdDisAmt;
            objresult.TTPrdDisAmtMRP = objlst.TTPrdDisAmtMRP;
        }

        private void Filladdress()
        {
            // Any failure here is swallowed and filling stops at that point, so later seller
            // fields keep their designer values.
            try
            {
                objoutlet = objSql.getMyOutlet();
                txtaddresstype.Text = "Seller Billing Address";
                this.txtoutlet.Text = objoutlet.outletName;
                this.txtaddress1.Text = objoutlet.shippingAddress;
                this.txtaddress2.Text = objoutlet.location + ", " + objoutlet.cityName;
                // fieldValueTxt holds the outlet GST number. A value of one or two characters sets
                // neither gstNo nor the third address line.
                if (!string.IsNullOrEmpty(objoutlet.fieldValueTxt))
                {
                    if (objoutlet.fieldValueTxt.Length > 2)
                    {
                        gstNo = objoutlet.fieldValueTxt.Substring(0, 2);
                        this.txtaddress3.Text = objoutlet.stateName + " -" + objoutlet.pincode + ", State Code -" + gstNo;
                    }
                }
                else
                {
                    this.txtaddress3.Text = objoutlet.stateName + " -" + objoutlet.pincode;
                }

                // lsttax is the on-screen list, where each label joins name and number, while
                // objTxNumbersNew keeps them apart for objresult.
                List<myCompanyTaxNumbersTB> lsttax = new List<myCompanyTaxNumbersTB>();
                if (!string.IsNullOrEmpty(objoutlet.fieldValueTxt) && !string.IsNullOrEmpty(objoutlet.fieldValueTxt))
                {
                    myCompanyTaxNumbersTB objtax = new myCompanyTaxNumbersTB();
                    objtax.taxname = "GST No";
                    objtax.taxNumber = objoutlet.fieldValueTxt;
                    objTxNumbersNew.Add(objtax);
                    lsttax.Add(new myCompanyTaxNumbersTB { taxname = "GST No:" + objoutlet.fieldValueTxt, taxNumber = objoutlet.fieldValueTxt });
                }

                // Other outlet tax fields are added, skipping any named "GST No" so the number
                // added above is not listed twice.
                List<GSTtaxPL> objGstno = objSql.getOutletTax(objoutlet.sr);
                foreach (var itm in objGstno)
                {
                    if (!string.IsNullOrEmpty(itm.fieldValueTxt) && itm.fieldName != "GST No")
                    {
                        myCompanyTaxNumbersTB objtax = new myCompanyTaxNumbersTB();
                        objtax.taxname = itm.fieldName;
                        objtax.taxNumber = itm.fieldValueTxt;
                        objTxNumbersNew.Add(objtax);
                        lsttax.Add(new myCompanyTaxNumbersTB { taxname = itm.fieldName + ":" + itm.fieldValueTxt, taxNumber = itm.fieldValueTxt });
                    }
                }
                // The bound list is replaced only when at least one number exists.
                if (lsttax.Count > 0)
                {
                    this.lsttax.ItemsSource = null;
                    this.lsttax.ItemsSource = lsttax;
                }

                if (!string.IsNullOrEmpty(objoutlet.helpLineNo))
                {
                    txtMobile.Text = "Mobile : " + objoutlet.helpLineNo;
                    txtMobile.Visibility = Visibility.Visible;
                }
                if (!string.IsNullOrEmpty(objoutlet.billingEmailID))
                {
                    txtemail.Text = "E - Mail : " + objoutlet.billingEmailID;
                    txtemail.Visibility = Visibility.Visible;
                }

                // The logo is loaded from a file in the user's Pictures folder named after the
                // logo address's file name, and from the address itself when no such file exists.
                // A non-absolute address throws, and the catch then skips the terms and the footer
                // name.
                if (!string.IsNullOrEmpty(objoutlet.OutletLogo))
                {
                    string downloads = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                    string filname = CommonFunction.getFilename(objoutlet.OutletLogo);
                    string LocalFilePath = downloads + @"/" + filname;
                    if (System.IO.File.Exists(LocalFilePath))
                    {
                        imglogo.Source = new BitmapImage(new Uri(LocalFilePath));
                    }
                    else
                    {
                        imglogo.Source = new BitmapImage(new Uri(objoutlet.OutletLogo, UriKind.Absolute));
                    }
                    imglogo.Visibility = Visibility.Visible;
                }
                // The terms border and its text are shown only when the outlet has terms.
                if (!string.IsNullOrEmpty(objoutlet.termsNConditions))
                {
                    this.brdterandcondition.Visibility = System.Windows.Visibility.Visible;
                    if (!string.IsNullOrEmpty(objoutlet.termsNConditions))
                    {
                        this.txttermandcondition.Visibility = System.Windows.Visibility.Visible;
                        txttermandcondition.Text = objoutlet.termsNConditions;
                    }
                }
                txtcmpname.Text = objoutlet.outletName;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Collapses each buyer and shipping text line that is still empty, so blank lines take no
        /// space in the printed layout. Calling it before the buyer fields are set would hide lines
        /// that later receive text.
        /// </summary>
        private void FilladdressCustomer()
        {
            if (string.IsNullOrEmpty(txtbuyeraddress1.Text))
            {
                txtbuyeraddress1.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (string.IsNullOrEmpty(txtbuyeraddress2.Text))
            {
                txtbuyeraddress2.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (string.IsNullOrEmpty(txtbuyeraddress3.Text))
            {
                txtbuyeraddress3.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (string.IsNullOrEmpty(txtbuyermobile.Text))
            {
                txtbuyermobile.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (string.IsNullOrEmpty(txtbuyeremail.Text))
            {
                txtbuyeremail.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (string.IsNullOrEmpty(txtshipaddress1.Text))
            {
                txtshipaddress1.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (string.IsNullOrEmpty(txtshipaddress2.Text))
            {
                txtshipaddress2.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (string.IsNullOrEmpty(txtshipaddress3.Text))
            {
                txtshipaddress3.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (string.IsNullOrEmpty(txtshipMobile.Text))
            {
                txtshipMobile.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (string.IsNullOrEmpty(txtshipEmail.Text))
            {
                txtshipEmail.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
