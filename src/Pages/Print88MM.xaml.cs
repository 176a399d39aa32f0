/*
 * Fills an invoice window from a ViewInvoicePL and offers several ways to print it. The
 * constructor keeps the ViewInvoicePL, builds the controls, pulls the bill out of it and passes
 * both to four fill methods in turn: seller address and invoice header, product rows with
 * subtotals, tax and adjustment rows, and the customer block. After those calls it writes the
 * payable, paid, balance and cashier lines itself. The fill methods share no variables and only
 * write to the window's named controls. Two print methods serialize a visual into an XPS package
 * and send its first fixed document through a print dialog that allows page ranges. A third
 * handler opens a Multiprint window with the stored ViewInvoicePL, and one helper moves stkp onto
 * a letter-sized FixedPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using WindowPosPL;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for Print88MM.xaml
    /// </summary>
    public partial class Print88MM : Window
    {
        /// <summary>
        /// Kept so the Multiprint button can pass the same invoice data on; inside the constructor
        /// the parameter of the same name shadows it.
        /// </summary>
        ViewInvoicePL objresult;
        public Print88MM(ViewInvoicePL objresult)
        {
            this.objresult = objresult;
            // InitializeComponent must run before the try block, because every named control
            // written below is created by it.
            InitializeComponent();
            // Any exception in the filling steps is caught and dropped, so the window still opens
            // and shows whatever fields were set before the failure.
            try
            {
                pgrinvoice.Visibility = Visibility.Collapsed;
                stkinvoice.Visibility = Visibility.Visible;
                var a = objresult.objBill;
                // A non-empty invoiceName overrides the title that saleInvoiceType works out from
                // the bill type.
                if (!string.IsNullOrEmpty(objresult.invoiceName))
                {
                    txtsaletype.Text = objresult.invoiceName;
                }
                else
                {
                    txtsaletype.Text = CommonFunction.saleInvoiceType(a.objBill.billType);
                }
                // Only receipts with billType 2 are labelled and listed. Each label is the mode
                // name from billPType, a colon and the amount. G29 drops trailing decimal zeros,
                // so a PaidAmt of 150.00 prints as 150.
                foreach (var item in objresult.objBill.objrcpt.Where(d => d.billType == 2))
                {
                    item.PaymendMode = CommonFunction.billPType(item.pType) + ": " + item.PaidAmt.ToString("G29");
                }
                // The list is bound to the same filtered query, so it shows the very receipt
                // objects whose PaymendMode was just set. The query is evaluated again each time
                // the list enumerates it.
                lstpaymentmode.ItemsSource = objresult.objBill.objrcpt.Where(d => d.billType == 2);
                // These four calls write to separate controls and share no state. They do share
                // one try block, so an exception in one skips all later steps and the totals
                // below.
                Filladdress(objresult, a);
                FillProduct(objresult, a);
                ShowProdcutTaxes(objresult, a);
                FilladdressCustomer(objresult, a);
                // A zero bill total prints as the plain text 0.
                if (a.objBill.ttBilAmt != 0)
                {
                    txtpaybleAmt.Text = a.objBill.ttBilAmt.ToString("G29");
                }
                else
                {
                    txtpaybleAmt.Text = "0";
                }
                // WordAmt and CURRENCYNAME are joined with no separator added here, and " Only" is
                // appended.
                txtamtword.Text = a.objBill.WordAmt + a.objBill.CURRENCYNAME + " Only";
                // Worked case: ttBilAmt 500 and paidAmt 200 give "Paid Amount: 200" and "Balance
                // Due: 300". A paid amount above the total gives a negative balance.
                if (a.objBill.paidAmt > 0)
                {
                    txtpaidAmt.Text = "Paid Amount: " + a.objBill.paidAmt.ToString("G29");
                    if (a.objBill.ttBilAmt - a.objBill.paidAmt == 0)
                    {
                        txtblanceamt.Text = "Balance Due: 0";
                    }
                    else
                    {
                        txtblanceamt.Text = "Balance Due: " + (a.objBill.ttBilAmt - a.objBill.paidAmt).ToString("G29");
                    }
                }
                else
                {
                    txtpaidAmt.Text = "Paid Amount: 0";
                    if (a.objBill.ttBilAmt != 0)
                    {
                        txtblanceamt.Text = "Balance Due: " + a.objBill.ttBilAmt.ToString("G29");
                    }
                    else
                    {
                        txtblanceamt.Text = "Balance Due: 0";
                    }
                }
                // The cashier line always shows both names, even when either one is empty.
                txtcashiername.Text = "Cashier Name: " + a.objBill.issuedByName + ", Attended By: " + a.objBill.assignToName;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Fills the seller block, the number heading, the number and the date. When objShpAdr
        /// holds exactly one Bill-type address, that address supplies the address lines. With zero
        /// or several, the company fields on the bill are used instead. In both cases the outlet
        /// name is cmpName.
        /// </summary>
        private void Filladdress(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            if (objBill.objShpAdr.Count(j => j.billAdrsType == (int)AdrresType.Bill) == 1)
            {
                if (objBill.objBill.billType == (int)BillType.DebitToSupplier || objBill.objBill.billType == (int)BillType.DebitToSuuplierWithPayTax)
                {
                    txtoutlet.Text =  objBill.objBill.cmpName;
                }
                else
                {
                    txtoutlet.Text =  objBill.objBill.cmpName;
                }
                // Exactly one entry matches, so the three address lines are written once.
                foreach (var item in objBill.objShpAdr)
                {
                    if (item.billAdrsType == (int)AdrresType.Bill)
                    {
                        txtaddress1.Text = item.address1;
                        txtaddress2.Text = item.location + ", " + item.city;
                        // The gstNo is appended as the state code only when it is present. For
                        // example, state S, pin 123456 and gstNo G give "S -123456, State Code
                        // -G".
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
                // A showContactInfoType of 1 shows the assigned staff member's mobile and login
                // ID. Any other value shows the company's contact number and email. A line whose
                // source is empty keeps its XAML text and visibility.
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
                // Company tax numbers are listed for these bill types, or for any bill that has an
                // invoice number. Unlike the list in the company-address branch, this one leaves
                // out sale and purchase returns.
                if (objBill.objBill.billType == (int)BillType.TaxCreditNote ||
                   objBill.objBill.billType == (int)BillType.Quotation ||
                   objBill.objBill.billType == (int)BillType.Orders ||
                   objBill.objBill.billType == (int)BillType.TaxSale ||
                     objBill.objBill.billType == (int)BillType.TaxPurchase ||
                     !string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
                {
                    List<myCompanyTaxNumbersTB> obj1 = new List<myCompanyTaxNumbersTB>();
                    // Entries with an empty tax number are skipped. The rest become "name: number"
                    // rows in new objects, so objTxNumbers itself is left unchanged.
                    foreach (var item in objBill.objTxNumbers)
                    {
                        if (!string.IsNullOrEmpty(item.taxNumber))
                        {
                            myCompanyTaxNumbersTB objj = new myCompanyTaxNumbersTB();
                            objj.taxname = item.taxname + ": " + item.taxNumber;
                            obj1.Add(objj);
                        }
                    }
                    lsttax.ItemsSource = null;
                    lsttax.ItemsSource = obj1;
                }

            }
            else
            {
                if (objBill.objBill.billType == (int)BillType.DebitToSupplier || objBill.objBill.billType == (int)BillType.DebitToSuuplierWithPayTax)
                {
                    txtoutlet.Text =  objBill.objBill.cmpName;
                }
                else
                {
                    txtoutlet.Text =  objBill.objBill.cmpName;
                }
                txtaddress1.Text = objBill.objBill.cmpAddress;
                // In the company-address branch, the city and state lines are written only when
                // their source field is non-empty; otherwise the control keeps its XAML text.
                if (!string.IsNullOrEmpty(objBill.objBill.cmpCity))
                {
                    // An empty location drops the leading part. For example, an empty location and
                    // city C give "C", while location L gives "L, C".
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
                if (objBill.objBill.billType == (int)BillType.TaxCreditNote ||
                    objBill.objBill.billType == (int)BillType.Quotation ||
                    objBill.objBill.billType == (int)BillType.Orders ||
                    objBill.objBill.billType == (int)BillType.SaleReturn ||
                     objBill.objBill.billType == (int)BillType.PurchaseReturn ||
                    objBill.objBill.billType == (int)BillType.TaxSale ||
                     objBill.objBill.billType == (int)BillType.TaxPurchase ||
                     !string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
                {
                    List<myCompanyTaxNumbersTB> obj1 = new List<myCompanyTaxNumbersTB>();
                    foreach (var item in objBill.objTxNumbers)
                    {
                        if (!string.IsNullOrEmpty(item.taxNumber))
                        {
                            myCompanyTaxNumbersTB objj = new myCompanyTaxNumbersTB();
                            objj.taxname = item.taxname + ": " + item.taxNumber;
                            obj1.Add(objj);
                        }
                    }
                    lsttax.ItemsSource = null;
                    lsttax.ItemsSource = obj1;
                }

            }
            // The heading depends only on the bill type. Any type not named here, tax sales
            // included, is headed "Proforma Invoice".
            if (objBill.objBill.billType == (int)BillType.CashSale || objBill.objBill.billType == (int)BillType.SaleReturn || objBill.objBill.billType == (int)BillType.PurchaseReturn)
            {
                txtinvoiceheading.Text = "Invoice No.";
            }
            else if (objBill.objBill.billType == (int)BillType.Quotation)
            {
                txtinvoiceheading.Text = "Quotation No.";
            }
            else if (objBill.objBill.billType == (int)BillType.Orders)
            {
                txtinvoiceheading.Text = "Order No.";
            }
            else if (objBill.objBill.billType == (int)BillType.DebitToSupplier || objBill.objBill.billType == (int)BillType.DebitToSuuplierWithPayTax)
            {
                txtinvoiceheading.Text = "Debit Note No.";
            }
            else
            {
                txtinvoiceheading.Text = "Proforma Invoice";
            }
            // A non-empty invoiceNumber always wins. When there is none, every remaining branch
            // prints the sr value.
            if (!string.IsNullOrEmpty(objBill.objBill.invoiceNumber))
            {
                txtinoiveno.Text = objBill.objBill.invoiceNumber;
            }
            else if (objBill.objBill.billType == (int)BillType.DebitToSupplier || objBill.objBill.billType == (int)BillType.DebitToSuuplierWithPayTax)
            {
                txtinoiveno.Text = objBill.objBill.sr.ToString();
            }
            else if (objBill.objBill.billType == (int)BillType.Orders)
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
            else if (objBill.objBill.billType == (int)BillType.DebitToSupplier || objBill.objBill.billType == (int)BillType.DebitToSuuplierWithPayTax)
            {
                txtinoiveno.Text = objBill.objBill.sr.ToString();
            }
            else
            {
                txtinoiveno.Text = objBill.objBill.sr.ToString();
            }
            // Only orders show the time of day, in 24-hour form. Every other bill type shows the
            // day, the short month name and a four-digit year.
            if (objBill.objBill.billType != (int)BillType.Orders)
            {
                txtdate.Text = string.Format("{0:dd-MMM-yyyy}", objBill.objBill.billDate);
            }
            else
            {
                txtdate.Text = string.Format("{0:dd-MMM-yyyy HH:mm}", objBill.objBill.billDate);
            }
        }
        /// <summary>
        /// Builds one display row per entry in objPrds, binds the product list, and writes the
        /// total quantity and amount. Visibility flags on each row are stored as the strings
        /// "Visible" or "Collapsed". When objPrds is null nothing is written, and the subtotal
        /// fields keep their XAML text.
        /// </summary>
        private void FillProduct(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            // isOthCharge becomes true at the first other-charge row and stays true for the rest
            // of the loop, because it is never reset per row.
            bool isOthCharge = false;
            decimal totalQty = 0;
            decimal expQty = 0;
            decimal totalAmt = 0;
            if (objBill.objPrds != null)
            {
                isOthCharge = false;
                List<VieewInvoiceProductPL> objproduct = new List<VieewInvoiceProductPL>();
                foreach (var item in objBill.objPrds)
                {
                    VieewInvoiceProductPL objProduct = new VieewInvoiceProductPL();
                    objProduct.narrationStatus = "Collapsed";
                    objProduct.ImgUrl = item.ImgUrl;
                    if (!string.IsNullOrEmpty(objProduct.ImgUrl))
                    {
                        objProduct.ShowImage = "Visible";
                    }
                    else
                    {
                        objProduct.ShowImage = "Collapsed";
                    }
                    // Item code precedence is itemCode first, then what getProdutCodeDigit returns
                    // for ProductCode, then productID for non-charge rows with a positive ID. If
                    // none applies, ItemCode stays unset.
                    if (!string.IsNullOrEmpty(item.itemCode))
                    {
                        objProduct.ItemCode = item.itemCode;
                    }
                    else if (!string.IsNullOrEmpty(item.ProductCode))
                    {
                        objProduct.ItemCode = CommonFunction.getProdutCodeDigit(item.ProductCode);
                    }
                    else if (item.productID > 0 && item.isOthChrgs == 0)
                    {
                        objProduct.ItemCode = item.productID.ToString();
                    }
                    //OTH Charge
                    if (item.isOthChrgs == 1)
                    {
                        if (!isOthCharge)
                        {
                            isOthCharge = true;
                        }
                        // A charge with a positive qty shows its rate and qty in the name. For
                        // example, name N, netRate 10.50 and qty 2 give "N 10.5x 2 %".
                        if (item.qty > 0)
                        {
                            objProduct.ProductName = item.name + " " + item.netRate.ToString("G29") + "x " + item.qty.ToString("G29") + " %";
                        }
                        else
                        {
                            objProduct.ProductName = item.name;
                        }
                    }
                    else
                    {
                        objProduct.ProductName = item.name;
                    }
                    // The combo suffix is added after the charge naming, so it applies to charge
                    // rows as well.
                    if (item.isComboPrd)
                    {
                        objProduct.ProductName = objProduct.ProductName + " (Combo)";
                    }
                    if (!string.IsNullOrEmpty(item.narration))
                    {
                        objProduct.narration = item.narration;
                        objProduct.narrationStatus = "Visible";
                    }
                    //HSn Code
                    if (item.isOthChrgs == 1 && !isOthCharge)
                    {
                        isOthCharge = true;
                    }
                    // Combo rows get blank HSN, tax, rate and amount columns.
                    if (item.isComboPrd)
                    {
                        objProduct.HSNSAC = "";
                    }
                    else
                    {
                        objProduct.HSNSAC = item.HsnSac;
                    }
                    //tax
                    if (item.isOthChrgs == 1 && !isOthCharge)
                    {
                        isOthCharge = true;
                    }
                    if (item.isComboPrd)
                    {
                        objProduct.Tax = "";
                    }
                    else
                    {
                        // A tax percent of zero or less leaves Tax unset instead of showing 0%.
                        if (item.ttTaxPer > 0)
                        {
                            objProduct.Tax = item.ttTaxPer.ToString("G29") + "%";
                        }
                    }

                    //quantity
                    if (objBill.objBill.billType == (int)BillType.CloseOrder)
                    {
                        totalQty = totalQty + item.qty;
                        //othch
                        if (item.isOthChrgs == 1 && !isOthCharge)
                        {
                            isOthCharge = true;
                        }
                        else if (item.isOthChrgs == 0)
                        {
                            objProduct.Quantity = item.qty.ToString("G29") + " " + item.unit;
                        }
                        //expiry
                        expQty = expQty + item.expQty;
                        if (item.isOthChrgs == 1 && !isOthCharge)
                        {
                            isOthCharge = true;
                        }
                        else if (item.isOthChrgs == 0)
                        {
                            // For a CloseOrder bill this second assignment replaces the first. A
                            // non-charge row with qty 3, expQty 1 and unit U therefore shows "1
                            // U", while totalQty still grows by 3.
                            objProduct.Quantity = item.expQty.ToString("G29") + " " + item.unit;
                        }
                    }
                    else
                    {
                        totalQty = totalQty + item.qty;
                        if (item.isOthChrgs == 1 && !isOthCharge)
                        {
                            isOthCharge = true;
                        }
                        else if (item.isOthChrgs == 0)
                        {
                            objProduct.Quantity = item.qty.ToString("G29") + " " + item.unit;
                        }
                    }
                    // Charge rows get no Rate. Other non-combo rows show netRate.
                    if (item.isOthChrgs == 1)
                    {
                        if (!isOthCharge)
                        {
                            isOthCharge = true;
                        }
                    }
                    else
                    {
                        if (item.isComboPrd)
                        {
                            objProduct.Rate = "";
                        }
                        else
                        {
                            objProduct.Rate = item.netRate.ToString("G29");
                        }
                    }
                    // isOthCharge is already true by the time any charge row reaches this point,
                    // so charge rows take the else branch. Their netAmt is shown and added to the
                    // subtotal, while combo rows show a blank amount and are left out of totalAmt.
                    if (item.isOthChrgs == 1 && !isOthCharge)
                    {
                        isOthCharge = true;
                    }
                    else
                    {
                        if (item.isComboPrd)
                        {
                            objProduct.Amount = "";
                        }
                        else
                        {
                            totalAmt = totalAmt + item.netAmt;
                            objProduct.Amount = item.netAmt.ToString("G29");
                        }
                    }
                    // The discount percent is set on every row, combo and charge rows included; a
                    // zero shows as "0%".
                    objProduct.DisPer = item.disPer.ToString("G29") + "%";
                    objproduct.Add(objProduct);
                }
                lstproduct.ItemsSource = objproduct;
                txtsubtotalQty.Text = totalQty.ToString("G29");
                txtsubtotal.Text = totalAmt.ToString("G29");
            }
        }
        /// <summary>
        /// Builds the tax and adjustment rows shown under the products, and makes their border
        /// visible when at least one row is produced.
        /// </summary>
        private void ShowProdcutTaxes(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            // istax becomes true only when objTax has a nonzero entry of type Tax, Surcharge or
            // Discount. Entries of any other type never set it.
            var istax = false;
            if (objBill.objTax != null)
            {
                foreach (var item in objBill.objTax)
                {
                    if (item.taxAmt != 0)
                    {
                        if (item.taxType == (int)TaxType.Tax)
                        {
                            istax = true;
                        }
                        else if (item.taxType == (int)TaxType.Surcharge)
                        {
                            istax = true;
                        }
                        else if (item.taxType == (int)TaxType.Discount)
                        {
                            istax = true;
                        }
                    }
                }
            }
            // The section is built for any such tax entry, a product discount above zero, or a
            // nonzero round off. When objTax is null nothing is built, even if one of the other
            // two conditions holds.
            if (istax || objresult.TTPrdDisAmt > 0 || objBill.objBill.raoundOffAmt != 0)
            {
                if (objBill.objTax != null)
                {
                    bool isa = false;
                    List<ViewInvoiceTax> objtax = new List<ViewInvoiceTax>();
                    ViewInvoiceTax objtaxnew = new ViewInvoiceTax();
                    // The product discount row comes first and is printed with a leading minus; a
                    // TTPrdDisAmt of 12.50 gives "-12.5". It is added only when its name was set.
                    if (objresult.TTPrdDisAmt > 0)
                    {
                        objtaxnew.TaxName = "Discount";
                        objtaxnew.TaxAmt = "-" + objresult.TTPrdDisAmt.ToString("G29");
                    }
                    if (!string.IsNullOrEmpty(objtaxnew.TaxName))
                    {
                        objtax.Add(objtaxnew);
                    }
                    // Each nonzero entry of the three known types gets a labelled row. Entries of
                    // other types keep an empty name and are skipped by the Add check.
                    foreach (var item in objBill.objTax)
                    {

                        objtaxnew = new ViewInvoiceTax();
                        if (item.taxAmt != 0)
                        {
                            if (item.taxType == (int)TaxType.Tax)
                            {
                                objtaxnew.TaxName = item.taxName;
                            }
                            //sur
                            else if (item.taxType == (int)TaxType.Surcharge)
                            {
                                if (!isa)
                                {
                                    isa = true;
                                }
                                objtaxnew.TaxName = "Add: " + item.taxName;
                            }
                            else if (item.taxType == (int)TaxType.Discount)
                            {
                                objtaxnew.TaxName = "Less: " + item.taxName;
                            }
                            // A positive percent is appended; a surcharge named S at 2 percent
                            // gives "Add: S(2%)". The amount prints as stored, so for a Discount
                            // entry only the label marks the deduction.
                            if (item.taxPercent > 0)
                            {
                                objtaxnew.TaxName = objtaxnew.TaxName + "(" + item.taxPercent.ToString("G29") + "%)";
                            }
                            objtaxnew.TaxAmt = item.taxAmt.ToString("G29");
                            if (!string.IsNullOrEmpty(objtaxnew.TaxName))
                            {
                                objtax.Add(objtaxnew);
                            }
                        }
                    }
                    // Round off comes last and always gets a leading minus added; a raoundOffAmt
                    // of 0.40 gives "-0.4".
                    objtaxnew = new ViewInvoiceTax();
                    if (objBill.objBill.raoundOffAmt != 0)
                    {
                        objtaxnew.TaxName = "Round Off";
                        objtaxnew.TaxAmt = "-" + objBill.objBill.raoundOffAmt.ToString("G29");
                    }
                    if (!string.IsNullOrEmpty(objtaxnew.TaxName))
                    {
                        objtax.Add(objtaxnew);
                    }
                    lstprdtax.ItemsSource = objtax;
                    // brdtax is only ever made visible here. When no rows are produced it keeps
                    // its XAML visibility.
                    if (objtax.Count > 0)
                    {
                        brdtax.Visibility = Visibility.Visible;
                    }
                }

            }
        }
        /// <summary>
        /// Fills the customer name and mobile from the first SHIP or Bill entry in objShpAdr. When
        /// neither type is present, it uses the bill's own fields instead.
        /// </summary>
        private void FilladdressCustomer(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            string gstNum = string.Empty;
            bool isCmp = false;
            // The break in each branch ends the scan at the first match. A Bill entry listed
            // before a SHIP entry is therefore the one used.
            foreach (var shpItem in objBill.objShpAdr)
            {
                if (shpItem.billAdrsType == (int)AdrresType.SHIP)
                {
                    isCmp = true;
                    gstNum = shpItem.gstNo;
                    // Debit notes to a supplier take the name from the address entry. Other bills
                    // prefer keyCmpName and fall back to customerName.
                    if (objBill.objBill.billType == (int)BillType.DebitToSupplier ||
                            objBill.objBill.billType == (int)BillType.DebitToSuuplierWithPayTax)
                    {
                        txtcustname.Text = shpItem.name;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(objBill.objBill.keyCmpName))
                        {
                            txtcustname.Text = objBill.objBill.customerName;
                        }
                        else
                        {
                            txtcustname.Text = objBill.objBill.keyCmpName;
                        }
                    }
                    // A mobile of exactly "Cash" hides the mobile panel. Otherwise the country
                    // code is prefixed with a dash: code 44 and mobile 7000 give "44-7000", and an
                    // empty code gives just the mobile.
                    if (objBill.objBill.mobile == "Cash")
                    {
                        stkmobile.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        txtcustMobile.Text = (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                    }
                    break;
                }
                else if (shpItem.billAdrsType == (int)AdrresType.Bill)
                {
                    isCmp = true;
                    gstNum = shpItem.gstNo;
                    // For a Bill entry the name is written only when the entry has one; otherwise
                    // txtcustname keeps its XAML text.
                    if (!string.IsNullOrEmpty(shpItem.name))
                    {
                        if (objBill.objBill.billType == (int)BillType.DebitToSupplier ||
                            objBill.objBill.billType == (int)BillType.DebitToSuuplierWithPayTax)
                        {
                            txtcustname.Text = shpItem.name;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(objBill.objBill.keyCmpName))
                            {
                                txtcustname.Text = objBill.objBill.customerName;
                            }
                            else
                            {
                                txtcustname.Text = objBill.objBill.keyCmpName;
                            }
                        }

                    }
                    if (objBill.objBill.mobile == "Cash")
                    {
                        stkmobile.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        txtcustMobile.Text = (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                    }
                    break;
                }
            }
            // This fallback runs only when no SHIP or Bill entry was found. It applies the same
            // name and mobile rules using the bill's fields alone.
            if (!isCmp)
            {
                if (string.IsNullOrEmpty(objBill.objBill.keyCmpName))
                {
                    txtcustname.Text = objBill.objBill.customerName;
                }
                else
                {
                    txtcustname.Text = objBill.objBill.keyCmpName;
                }
                if (objBill.objBill.mobile == "Cash")
                {
                    stkmobile.Visibility = Visibility.Collapsed;
                }
                else
                {
                    txtcustMobile.Text = (objBill.objBill.countryCode == string.Empty ? "" : objBill.objBill.countryCode + "-") + objBill.objBill.mobile;
                }
            }
        }

        /// <summary>
        /// Serializes grdprint into an in-memory XPS package, then prints its first fixed document
        /// through a print dialog that allows page ranges.
        /// </summary>
        private void PrintSimpleTextButton_ClickN(object sender, RoutedEventArgs e)
        {
            var pd = new PrintDialog();
            var stream = new System.IO.MemoryStream();
            var packageName = @"pack://temp.xps";
            var uri = new Uri(packageName);
            XpsDocument xpsDoc;
            var documentViewer = new DocumentViewer();
            var window = new Window();
            // The package lives in a MemoryStream. It is registered in PackageStore under the pack
            // URI so that the XpsDocument opened with that URI can resolve its parts.
            var package = System.IO.Packaging.Package.Open(stream,
                System.IO.FileMode.Create);
            try
            {
                System.IO.Packaging.PackageStore.AddPackage(uri, package);
                using (xpsDoc = new XpsDocument(package,
                       System.IO.Packaging.CompressionOption.Fast, packageName))
                {

                    XpsSerializationManager rsm =
                        new XpsSerializationManager(new XpsPackagingPolicy(xpsDoc),
                        false);
                    // SaveAsXaml writes the grid into the package, and Commit must follow before
                    // the fixed document sequence can be read back.
                    rsm.SaveAsXaml(grdprint);
                    rsm.Commit();
                    FixedDocumentSequence fds = xpsDoc.GetFixedDocumentSequence();
                    // Only the first referenced document is printed. Passing false to GetDocument
                    // returns it without forcing a reload.
                    FixedDocument fdoc = fds.References[0].GetDocument(false);
                    PrintDialog printDialog = new PrintDialog();
                    printDialog.UserPageRangeEnabled = true;
                    var _result = printDialog.ShowDialog();
                    if (_result == true)
                    {
                        DocumentPaginator paginator = fdoc.DocumentPaginator;
                        // When the user chose specific pages, the paginator is replaced by a
                        // PageRangeDocumentPaginator built over the dialog's PageRange; otherwise
                        // every page prints.
                        if (printDialog.PageRangeSelection == PageRangeSelection.UserPages)
                            paginator = new PageRangeDocumentPaginator(fdoc.DocumentPaginator, printDialog.PageRange);
                        // The second argument is the print job description shown in the print
                        // queue.
                        printDialog.PrintDocument(paginator, "Yes, it works");
                    }
                }
                // The URI is unregistered after the document is disposed, because
                // PackageStore.AddPackage throws if the same URI is still present on the next
                // click.
                System.IO.Packaging.PackageStore.RemovePackage(uri);
            }
            finally
            {
                package?.Close();
            }

        }
        /// <summary>
        /// Hands the stored ViewInvoicePL to a new Multiprint window and shows it without blocking
        /// this one.
        /// </summary>
        private void PrintSimpleTextButton_Click(object sender, RoutedEventArgs e)
        {
            Multiprint objmultiprin = new Multiprint(objresult);
            objmultiprin.Show();
        }

        /// <summary>
        /// Moves the stkp element onto a new letter-sized FixedPage at its top-left corner, and
        /// returns that page wrapped in a PageContent.
        /// </summary>
        private PageContent CreateFifthPageContent()
        {
            var objPageContent = new PageContent();
            var fixedPage = new FixedPage();

            var element = stkp as UIElement; 
            FixedPage.SetLeft(element, 0);
            FixedPage.SetTop(element, 0);

            double width8_5Inch = 816; // 8.5 inch * 96 pixels per inch
            double height11Inch = 1056; // 11 inch * 96 pixels per inch
            fixedPage.Width = width8_5Inch;
            fixedPage.Height = height11Inch;

            // Allow the element to be added again to the FixedPage
            RemoveLogicalChild(element);
            // A UIElement can belong to only one parent at a time, so the detach above must come
            // before this Add.
            fixedPage.Children.Add(element);

            // Preparing page for printing
            var pageSize = new Size(width8_5Inch, height11Inch);
            // Measure and Arrange at the full page size give the page and its child a laid-out
            // size and position before the page is handed out.
            fixedPage.Measure(pageSize);
            fixedPage.Arrange(new Rect(new Point(), pageSize));
            fixedPage.UpdateLayout();

            objPageContent.Child = fixedPage;

            return objPageContent;
        }

        /// <summary>
        /// Writes grdprint to an XPS file in the temp folder, which File.Create creates or
        /// overwrites. It then offers the first document to the print dialog.
        /// </summary>
        public void PrintDynamic()
        {

            //1. Create a stream, which will be the place you are storing the XPS
            using (System.IO.FileStream outStream = System.IO.File.Create(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Test3.xps")))
            {
                // 3. Open a Package from the stream just opened
                System.IO.Packaging.Package package = System.IO.Packaging.Package.Open(outStream, System.IO.FileMode.Create);

                // 4. Get an XPS document out of teh just created package
                XpsDocument xpsDocument = new XpsDocument(package);

                // 5. Create a XPSDocument Writer and allow it to write your XPS file
                XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(xpsDocument);

                // Write with a visual puts grdprint into the package as a single fixed page inside
                // one document.
                writer.Write(grdprint);
                FixedDocumentSequence fds = xpsDocument.GetFixedDocumentSequence();

                // 4. Get the FixedDocument
                FixedDocument fdoc = fds.References[0].GetDocument(false);

                // 5. Allow user to select printer
                System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
                // Enabling the user page range lets the dialog offer a page span. The code below
                // applies it through PageRangeDocumentPaginator.
                printDialog.UserPageRangeEnabled = true;
                var _result = printDialog.ShowDialog();
                // 6. Print
                if (_result == true)
                {
                    System.Windows.Documents.DocumentPaginator paginator = fdoc.DocumentPaginator;
                    if (printDialog.PageRangeSelection == PageRangeSelection.UserPages)
                        paginator = new PageRangeDocumentPaginator(fdoc.DocumentPaginator, printDialog.PageRange);
                    printDialog.PrintDocument(paginator, "Yes, it works");
                }
                // The document is closed before the package, and both close before the using block
                // disposes the file stream, so the file is fully written.
                xpsDocument.Close();
                package.Close();
            }
        }
    }

}
