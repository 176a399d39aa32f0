/*
 * Loads a saved bill back into the main billing window for editing. It also fills a fixed state
 * list, puts up blocking popups for day-end and product sync, routes keyboard commands to submit
 * or open actions, and moves a highlight border between input controls. FilleditData reads the
 * bill held in objresult and builds one row per product into mData. It binds those rows to
 * lstdata, then hands the same bill to FilladdressCustomer and finally calls calculatePrice, so
 * totals are worked out only after the rows exist. Customer and tax values land both in text boxes
 * and in shared fields such as Gstin, Mobile and BusinessName, which later code can read. The two
 * highlight methods always call clearBorder first, so only one control shows the blue focus border
 * at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using static VellaZa.CommonFunction;
using VellaZa.Pages;

namespace VellaZa
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Rebuilds lstStateList from scratch with 36 state and territory names in this fixed
        /// order. A fresh StateLstPL is created before each Add; if one instance were reused, every
        /// entry would be the same object and would all read the last name assigned.
        /// </summary>
        void Fillstate()
        {
            // Assigning a new list rather than clearing means repeated calls never duplicate
            // entries, but anything still holding the old list keeps the old one.
            lstStateList = new List<WindowPosPL.StateLstPL>();
            WindowPosPL.StateLstPL obj = new WindowPosPL.StateLstPL();
            obj.State = "Andhra Pradesh";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Andaman and Nicobar Islands";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Arunachal Pradesh";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Assam";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Bihar";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Chandigarh";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Chhattisgarh";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Dadar and Nagar Haveli";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Daman and Diu";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Delhi";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Goa";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Gujarat";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Haryana";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Himachal Pradesh";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Jammu and Kashmir";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Jharkhand";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Karnataka";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Kerala";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Lakshadweep";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Madhya Pradesh";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Maharashtra";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Manipur";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Meghalaya";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Mizoram";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Nagaland";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Orissa";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Pondicherry";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Punjab";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Rajasthan";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Sikkim";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Tamil Nadu";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Telangana";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Tripura";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Uttarakhand";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "Uttar Pradesh";
            lstStateList.Add(obj);
            obj = new WindowPosPL.StateLstPL();
            obj.State = "West Bengal";
            lstStateList.Add(obj);
        }
        /// <summary>
        /// Shows the day-end popup only when the saved day-end status is false, the sync popup is
        /// closed and no product sync is flagged. A pending sync therefore takes priority and
        /// suppresses this prompt.
        /// </summary>
        private void OpenDayEnd()
        {
            if (VellaZa.Properties.Settings.Default.DayEndStatus == false && popSyncProduct.IsOpen == false && issyncProduct == false)
            {
                // Turning off hit testing and dimming the window makes the popup modal in effect:
                // the window behind ignores mouse input until something restores these values.
                this.IsHitTestVisible = false;
                this.Opacity = 0.5;
                PopEndDayreport.IsOpen = true;
                this.stkpalce.Visibility = Visibility.Hidden;
                this.grdbtn.Visibility = Visibility.Hidden;
                // The heading embeds the stored day-end date, formatted as a two-digit day,
                // abbreviated month name and four-digit year.
                txtdayendheading.Text = "You didn't end your day. Please end your day (" + string.Format("{0:dd-MMM-yyyy}", VellaZa.Properties.Settings.Default.DayEndDate) + ").";
                btnEndday.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Opens the sync popup only on page type 1 and only if it is not already open, so a second
        /// call while it is open adds nothing.
        /// </summary>
        private void OpenSyncProducts()
        {
            if (PageType == 1 && popSyncProduct.IsOpen == false)
            {
                // Setting issyncProduct here is what makes OpenDayEnd hold back its popup; nothing
                // in this method clears the flag again.
                issyncProduct = true;
                this.IsHitTestVisible = false;
                this.Opacity = 0.5;
                popSyncProduct.IsOpen = true;
                TabItem tbItem;
                // Each call adds a new tab holding a new sync control to MainTab; the Refresh call
                // makes the tab control re-read its item list.
                UserControlSyncProduct userControlSyncProduct = new UserControlSyncProduct();
                tbItem = new TabItem { Content = userControlSyncProduct };
                MainTab.Items.Add(tbItem);
                MainTab.Items.Refresh();
            }
        }

        #region fill all Data
        /// <summary>
        /// Rebuilds the line-item grid from the bill in objresult. objresult must already hold the
        /// bill, because its objBill and product list are read at once.
        /// </summary>
        private void FilleditData()
        {
            // Clearing first keeps a reload from appending to rows left over from an earlier bill.
            mData.Clear();
            WindowPosPL.billingPdfCls tab = objresult.objBill;
            // The bill's serial is kept as a string in DraftInvoiceSr, so later submit code can
            // refer back to this bill.
            DraftInvoiceSr = objresult.objBill.objBill.sr.ToString();
            // The grid always has at least 15 rows. With 4 products it gets 15 rows: 4 filled and
            // 11 blank rows that carry only Sr, width and narration visibility. With 20 products
            // it gets exactly 20.
            int Maxcount = 15;
            if (tab.objPrds.Count > 15)
            {
                Maxcount = tab.objPrds.Count();
            }
            for (int i = 0; i < Maxcount; i++)
            {
                User Mydata = new User();
                Mydata.objPrdtaxt = new List<WindowPosPL.ProductTaxPL>();
                Mydata.Sr = i;
                Mydata.width = crntwidth.ToString();
                // Narationvisible holds the names of WPF Visibility values as strings, and the row
                // template reads them to show or collapse the narration field.
                if (isNarationAllowed == false)
                {
                    Mydata.Narationvisible = "Collapsed";
                }
                else
                {
                    Mydata.Narationvisible = "Visible";
                }
                if (tab.objPrds != null)
                {
                    if (tab.objPrds.Count > i)
                    {
                        decimal index = 0; decimal indexsgst = 0; decimal indexcgst = 0;
                        WindowPosPL.billingProductNTB Product = tab.objPrds[i];
                        WindowPosPL.ProductTaxPL meData = new WindowPosPL.ProductTaxPL();
                        // Takes the first SGST tax row for this product. If there is none the
                        // result is null, that tax is skipped, and its percent and amount stay
                        // zero.
                        var sgst = tab.objPrdTxs.Where<WindowPosPL.billingProductTaxsNTB>(c => c.productID.Equals(Product.productID) && c.taxName.Equals("SGST")).FirstOrDefault();
                        if (sgst != null)
                        {
                            meData.HsnSac = sgst.HsnSac;
                            meData.UnitType = Product.unit;
                            meData.productID = sgst.productID.ToString();
                            meData.taxName = sgst.taxName;
                            meData.taxPercent = sgst.taxPer;
                            indexsgst = sgst.taxPer;
                            // The percent is rounded to two places, and G29 formatting drops
                            // trailing zeros, so 9.00 is shown as "9" and 2.50 as "2.5".
                            Mydata.SGST = Math.Round(sgst.taxPer, 2).ToString("G29");
                            meData.taxFor = 2;
                            // The tax amount is rate times quantity, less the discount percent,
                            // times the tax percent. For example, netRate 100, qty 2, disPer 10
                            // and taxPer 9 give 200 × 90/100 = 180, then 180 × 9/100 = 16.2,
                            // stored as "16.2".
                            meData.taxAmt = (Product.netRate * Product.qty * (100 - Product.disPer) / 100 * sgst.taxPer / 100).ToString("G29");
                            Mydata.objPrdtaxt.Add(meData);
                        }
                        // The same lookup variable is reused for CGST. meData is replaced with a
                        // new instance, so the SGST entry already added to objPrdtaxt is not
                        // overwritten.
                        sgst = tab.objPrdTxs.Where<WindowPosPL.billingProductTaxsNTB>(c => c.productID.Equals(Product.productID) && c.taxName.Equals("CGST")).FirstOrDefault();
                        if (sgst != null)
                        {
                            meData = new WindowPosPL.ProductTaxPL();
                            meData.HsnSac = sgst.HsnSac;
                            meData.UnitType = Product.unit;
                            meData.productID = sgst.productID.ToString();
                            meData.taxName = sgst.taxName;
                            meData.taxPercent = sgst.taxPer;
                            indexcgst = sgst.taxPer;
                            Mydata.CGST = Math.Round(sgst.taxPer, 2).ToString("G29");
                            meData.taxFor = 2;
                            meData.taxAmt = (Product.netRate * Product.qty * (100 - Product.disPer) / 100 * sgst.taxPer / 100).ToString("G29");
                            Mydata.objPrdtaxt.Add(meData);
                        }
                        // IGST follows the same pattern. A product can end up with any mix of the
                        // three taxes, and each one found adds its own entry to objPrdtaxt.
                        sgst = tab.objPrdTxs.Where<WindowPosPL.billingProductTaxsNTB>(c => c.productID.Equals(Product.productID) && c.taxName.Equals("IGST")).FirstOrDefault();
                        if (sgst != null)
                        {
                            meData = new WindowPosPL.ProductTaxPL();
                            meData.HsnSac = sgst.HsnSac;
                            meData.UnitType = Product.unit;
                            meData.productID = sgst.productID.ToString();
                            meData.taxName = sgst.taxName;
                            meData.taxPercent = sgst.taxPer;
                            index = sgst.taxPer;
                            Mydata.IGST = Math.Round(sgst.taxPer, 2).ToString("G29");
                            meData.taxFor = 2;
                            meData.taxAmt = (Product.netRate * Product.qty * (100 - Product.disPer) / 100 * sgst.taxPer / 100).ToString("G29");
                            Mydata.objPrdtaxt.Add(meData);
                        }
                        Mydata.ProductSr = Product.sr;
                        Mydata.ProdId = Product.productID.ToString();
                        Mydata.ItemName = Product.name;
                        Mydata.ttQuantity = Product.qty.ToString("G29");
                        Mydata.Quantity = Product.qty.ToString("G29");
                        Mydata.Narration = Product.narration;
                        Mydata.Unittype = Product.unit;
                        Mydata.ProductCode = Product.ProductCode;
                        Mydata.Promotion = RoundDecimal(Product.PromoDiscount);
                        Mydata.stkRefRefSr = "";
                        // The available stock is the bill quantity rounded to a whole number.
                        // decimal Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5
                        // becomes 4.
                        Mydata.availableStock = Convert.ToInt32(Math.Round(Product.qty, 0));
                        Mydata.Rate = Product.netRate.ToString("G29");
                        // A non-empty tag number replaces the product code and also becomes the
                        // stock reference; without one, the reference is set to empty.
                        if (!string.IsNullOrEmpty(Product.tagNumber))
                        {
                            Mydata.stkRefSr = Product.tagNumber;
                            Mydata.ProductCode = Product.tagNumber;
                        }
                        else
                        {
                            Mydata.stkRefSr = string.Empty;
                        }

                        Mydata.HSNSac = Product.HsnSac;
                        Mydata.Disccount = Product.disPer.ToString("G29");
                        decimal Rate = 0;
                        decimal igstRate = 0;
                        decimal Sgst = 0;
                        decimal Cgst = 0;
                        decimal Qty = 0;
                        decimal Discount = 0; decimal price = 0;
                        // The row strings written above are parsed back into numbers. IsDecimal
                        // leaves a value at zero when its string is not numeric, for example GST
                        // fields left unset when the product has no such tax row.
                        if (IsDecimal(Mydata.Quantity))
                        {
                            Qty = Convert.ToDecimal(Mydata.Quantity);
                        }

                        if (IsDecimal(Mydata.Rate))
                        {
                            Rate = Convert.ToDecimal(Mydata.Rate);
                        }

                        if (IsDecimal(Mydata.Disccount))
                        {
                            Discount = Convert.ToDecimal(Mydata.Disccount);
                        }

                        // Re-reading the percents from the rounded strings means row totals use
                        // the two-decimal percent, while taxAmt in objPrdtaxt used the unrounded
                        // one.
                        if (IsDecimal(Mydata.IGST))
                        {
                            index = Convert.ToDecimal(Mydata.IGST);
                        }

                        if (IsDecimal(Mydata.SGST))
                        {
                            indexsgst = Convert.ToDecimal(Mydata.SGST);
                        }

                        if (IsDecimal(Mydata.CGST))
                        {
                            indexcgst = Convert.ToDecimal(Mydata.CGST);
                        }

                        // Worked example: Rate 100, Qty 2 and Discount 10 give price 200, then 180
                        // after the discount, shown as "180.00". With SGST 9 and CGST 9, each adds
                        // 16.2, and BillAmt is 212.4 before RoundDecimal.
                        price = Rate * Qty;


                        if (Discount > 0)
                        {
                            price = price - (price * Discount / 100);
                        }

                        Mydata.Price = price.ToString("0.00");
                        // Each tax is charged only when both the discounted price and that percent
                        // are positive, so zero or negative prices get no tax.
                        if (price > 0 && index > 0)
                        {
                            igstRate = price * index / 100;
                        }

                        if (price > 0 && indexsgst > 0)
                        {
                            Sgst = price * indexsgst / 100;
                        }

                        if (price > 0 && indexcgst > 0)
                        {
                            Cgst = price * indexcgst / 100;
                        }

                        // The price is reused here as the tax-inclusive line total. Mydata.Price
                        // already holds the pre-tax value, so the two stay separate.
                        price = price + igstRate + Sgst + Cgst;
                        Mydata.IgstAmt = RoundDecimal(igstRate);
                        Mydata.CgstAmt = RoundDecimal(Cgst);
                        Mydata.SgstAmt = RoundDecimal(Sgst);
                        Mydata.BillAmt = RoundDecimal(price);
                    }
                }

                mData.Add(Mydata);
            }
            // Setting ItemsSource to null first forces the list to rebind. Assigning the same
            // mData instance again would not refresh the rows on its own.
            lstdata.ItemsSource = null;
            lstdata.ItemsSource = mData;
            txtsaleperson.Text = tab.objBill.assignToName;
            // The customer fields are filled before calculatePrice runs, so the totals step sees
            // both the bound rows and the customer details.
            FilladdressCustomer(objresult, tab);
            calculatePrice();
        }
        #endregion
        #region fill Address
        /// <summary>
        /// Walks the bill's shipping addresses and stops at the first one whose type is 1 or 3.
        /// Header values such as name, mobile, email and sales user are copied on every pass, so
        /// Gstin picks up the gstNo of each address visited until the loop stops. If no address of
        /// type 1 or 3 exists, the fallback after the loop fills what it can from the bill header.
        /// </summary>
        private void FilladdressCustomer(WindowPosPL.ViewInvoicePL objresult, WindowPosPL.billingPdfCls objBill)
        {
            string gstNo = string.Empty;
            bool iscustomerfilled = false;
            foreach (WindowPosPL.billingAdressesNTB objAdrs in objBill.objShpAdr)
            {
                txtName.Text = objBill.objBill.customerName;
                PersonName = objBill.objBill.customerName;
                this.txtpersonname.Text = PersonName;
                CountryCode = objBill.objBill.countryCode;
                personEmail = objBill.objBill.email;
                Mobile = objBill.objBill.mobile;
                Gstin = objAdrs.gstNo;
                SalesUserId = objBill.objBill.assignTo.ToString();
                if (objAdrs.billAdrsType == 1)
                {
                    iscustomerfilled = true;
                    gstNo = objAdrs.gstNo;
                    // For bill types 11 and 18 the business name comes from the address. Otherwise
                    // the key company name is used when it is set, with the customer name as the
                    // fallback.
                    if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                    {
                        txtBusinesName.Text = objAdrs.name;
                        BusinessName = objAdrs.name;
                    }
                    else
                    {

                        txtBusinesName.Text = (!string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName);
                        BusinessName = (!string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName);
                    }
                    // An empty first address line hides the address box; the text is still
                    // assigned on the next line.
                    if (string.IsNullOrEmpty(objAdrs.address1))
                    {
                        txtaddress.Visibility = Visibility.Hidden;
                    }
                    txtaddress.Text = objAdrs.address1;
                    Address = objAdrs.address1;
                    // City, state, pincode and GST boxes are written only when the value is
                    // non-empty, so existing text stays when the address lacks them. The City and
                    // Pincode fields are assigned either way.
                    if (!string.IsNullOrEmpty(objAdrs.city))
                    {
                        txtcity.Text = objAdrs.city;
                    }

                    City = objAdrs.city;
                    if (!string.IsNullOrEmpty(objAdrs.state))
                    {
                        txtsate.Text = objAdrs.state;
                    }

                    if (!string.IsNullOrEmpty(objAdrs.pinCode))
                    {
                        txtpincode.Text = objAdrs.pinCode;
                    }

                    if (!string.IsNullOrEmpty(gstNo))
                    {
                        txtgstNo.Text = gstNo;
                    }
                    Pincode = objAdrs.pinCode;
                    // A mobile value of "Cash" marks a cash sale; the mobile box is left as it is
                    // instead of showing that word.
                    if (objBill.objBill.mobile == "Cash")
                    {
                        ischasSelected = true;
                    }
                    else
                    {
                        txtMobile.Text = objBill.objBill.mobile;
                    }

                    if (!string.IsNullOrEmpty(objBill.objBill.email))
                    {
                        txtemail.Text = objBill.objBill.email;
                    }

                    // For bill types 27, 9, 1 and 5, or any invoiced bill that is not type 8,
                    // branch tax numbers can override Gstin. Only entries named "GST No" with
                    // taxNumFor 1 or 3 and a non-empty value count, and the last such entry wins.
                    if (objBill.objBill.billType == 27 || objBill.objBill.billType == 9 || objBill.objBill.billType == 1 || objBill.objBill.billType == 5 || (!string.IsNullOrEmpty(objBill.objBill.invoiceNumber) && objBill.objBill.billType != 8))
                    {
                        foreach (WindowPosPL.billingBranchTaxNTB objBranchtax in objBill.objBranchTaxNum)
                        {
                            if (!string.IsNullOrEmpty(objBranchtax.fieldValue))
                            {
                                if (objBranchtax.taxNumFor == 1 || objBranchtax.taxNumFor == 3)
                                {
                                    if (objBranchtax.fieldName == "GST No")
                                    {
                                        Gstin = objBranchtax.fieldValue;
                                    }
                                }
                            }
                        }
                    }

                    // Stopping here keeps later addresses from overwriting the values taken from
                    // this one.
                    break;
                }
                else if (objAdrs.billAdrsType == 3)
                {
                    iscustomerfilled = true;
                    gstNo = objAdrs.gstNo;
                    if (!string.IsNullOrEmpty(objAdrs.name))
                    {
                        if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                        {
                            BusinessName = objAdrs.name;
                            txtBusinesName.Text = objAdrs.name;
                        }
                        else
                        {
                            txtBusinesName.Text = (!string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName);
                            BusinessName = (!string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName);
                        }
                    }
                    Address = objAdrs.address1;
                    txtaddress.Text = objAdrs.address1;
                    City = objAdrs.city;
                    txtcity.Text = objAdrs.city;
                    txtsate.Text = objAdrs.state;
                    txtpincode.Text = objAdrs.pinCode;
                    Pincode = objAdrs.pinCode;
                    if (!string.IsNullOrEmpty(gstNo))
                    {
                        txtgstNo.Text = gstNo;
                    }

                    if (objBill.objBill.mobile == "Cash")
                    {
                        ischasSelected = true;
                    }
                    else
                    {
                        txtMobile.Text = objBill.objBill.mobile;
                    }

                    if (!string.IsNullOrEmpty(objBill.objBill.email))
                    {
                        txtemail.Text = objBill.objBill.email;
                    }

                    if (objBill.objBill.billType == 27 || objBill.objBill.billType == 9 || objBill.objBill.billType == 1 || objBill.objBill.billType == 5 || (!string.IsNullOrEmpty(objBill.objBill.invoiceNumber) && objBill.objBill.billType != 8))
                    {
                        foreach (WindowPosPL.billingBranchTaxNTB objBranchtax in objBill.objBranchTaxNum)
                        {
                            if (!string.IsNullOrEmpty(objBranchtax.fieldValue))
                            {
                                if (objBranchtax.taxNumFor == 1 || objBranchtax.taxNumFor == 3)
                                {
                                    if (objBranchtax.fieldName == "GST No")
                                    {
                                        Gstin = objBranchtax.fieldValue;
                                    }
                                }
                            }
                        }
                    }

                    break;
                }
            }
            // The fallback runs only when no type 1 or 3 address was found, and only for non-cash
            // bills. Business name, mobile and email then come from the bill header; for cash
            // bills nothing further is filled.
            if (!iscustomerfilled)
            {
                if ((objBill.objBill.mobile != "Cash"))
                {
                    txtBusinesName.Text = (!string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName);
                    BusinessName = (!string.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName);
                    Mobile = objBill.objBill.mobile;
                    txtMobile.Text = objBill.objBill.mobile;
                    if (!string.IsNullOrEmpty(objBill.objBill.email))
                    {
                        txtemail.Text = objBill.objBill.email;
                    }
                }
            }
            // Writing Gstin last lets the branch GST number or a header-derived value replace
            // whatever address GST number was shown earlier.
            if (!string.IsNullOrEmpty(Gstin))
            {
                txtgstNo.Text = Gstin;
            }
        }
        #endregion
        #region MY Command
        /// <summary>
        /// isDraft is shared state, so it must be set before SubmitOrder runs; this command saves
        /// as a draft and MyCommandSubmit clears the flag for a normal submit.
        /// </summary>
        private void MyCommandSubmitDraft(object sender, ExecutedRoutedEventArgs e)
        {
            isDraft = true;
            SubmitOrder();
        }

        private void MyCommandOpenEmployee(object sender, ExecutedRoutedEventArgs e)
        {
            // OpenPostion is set to -2 before OpenSalePerson runs, so the employee picker opens
            // with that position value in place.
            OpenPostion = -2;
            OpenSalePerson();
        }

        private void MyCommandSubmit(object sender, ExecutedRoutedEventArgs e)
        {
            isDraft = false;
            SubmitOrder();
        }
        private void MyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            OpenAddProduct();
        }

        #endregion
        #region Border Color
        /// <summary>
        /// Returns every payment box, product-entry border and submit button to its resting look.
        /// Text boxes and cell borders get a thin light grey edge, and buttons get zero thickness
        /// with a green brush. Both highlight methods call this first so that no earlier highlight
        /// remains.
        /// </summary>
        private void clearBorder()
        {

            txtcashamt.BorderThickness = new Thickness(1, 1, 1, 1);
            txtcashamt.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d7d7d7"));
            txtcardamt.BorderThickness = new Thickness(1, 1, 1, 1);
            txtcardamt.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d7d7d7"));
            txtcardreference.BorderThickness = new Thickness(1, 1, 1, 1);
            txtcardreference.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d7d7d7"));
            txtwalletamt.BorderThickness = new Thickness(1, 1, 1, 1);
            txtwalletamt.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d7d7d7"));
            txtBankamt.BorderThickness = new Thickness(1, 1, 1, 1);
            txtBankamt.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d7d7d7"));
            txtbankAmtreference.BorderThickness = new Thickness(1, 1, 1, 1);
            txtbankAmtreference.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d7d7d7"));
            txtstorecredit.BorderThickness = new Thickness(1, 1, 1, 1);
            txtstorecredit.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d7d7d7"));
            txtwalletrefernce.BorderThickness = new Thickness(1, 1, 1, 1);
            txtwalletrefernce.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d7d7d7"));
            txtpaymentremarks.BorderThickness = new Thickness(1, 1, 1, 1.0);
            txtpaymentremarks.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d7d7d7"));
            btnaddproduct.BorderThickness = new Thickness(0);
            btnaddproduct.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00a652"));
            // The grid cell borders use right and bottom edges only, so adjacent cells share a
            // single divider line.
            brdrate.BorderThickness = new Thickness(0, 0, 1, 1);
            brdrate.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d7d7d7"));
            brdqty.BorderThickness = new Thickness(0, 0, 1, 1);
            brdqty.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d7d7d7"));
            britmecode.BorderThickness = new Thickness(0, 0, 1, 1);
            britmecode.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d7d7d7"));
            brddisscount.BorderThickness = new Thickness(0, 0, 1, 1);
            brddisscount.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d7d7d7"));
            brdtenderamt.BorderThickness = new Thickness(1, 1, 1, 1);
            brdtenderamt.BorderBrush = Brushes.Gray;
            btnsubmit.BorderThickness = new Thickness(0);
            btnsubmit.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00a652"));
            btsubmit.BorderThickness = new Thickness(0);
            btsubmit.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00a652"));
            btnsplitbillsubmit.BorderThickness = new Thickness(0);
            btnsplitbillsubmit.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00a652"));
            brdpayment.BorderThickness = new Thickness(1, 1, 1, 1);
            brdpayment.BorderBrush = Brushes.Gray;

        }
        /// <summary>
        /// Highlights one text box with a 2-pixel blue border after clearing all the others. The
        /// caret is moved to the end so typing appends to any existing value.
        /// </summary>
        private void SetFocusBorderColourTextbox(TextBox txt)
        {
            clearBorder();
            txt.BorderThickness = new Thickness(2, 2, 2, 2);
            txt.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#07C"));
            if (txt.Text.Length > 0)
            {
                txt.CaretIndex = txt.Text.Length;
            }
            txt.Focus();
            // The highlighted box is stored in txtboxspltbill, so other code can tell which
            // payment field currently has focus.
            txtboxspltbill = txt;
        }
        /// <summary>
        /// Highlights a button or, when no button is given, a border. If both are passed only the
        /// button is used; if both are null the call just clears all highlights.
        /// </summary>
        private void SetFocusBorderColour(Button btn, Border brd = null)
        {
            clearBorder();
            if (btn != null)
            {
                btn.BorderThickness = new Thickness(2, 2, 2, 2);
                btn.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#07C"));
                btn.Focus();
            }
            else if (brd != null)
            {
                brd.BorderThickness = new Thickness(2, 2, 2, 2);
                brd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#07C"));
                // In WPF, Focus on a Border takes effect only if that border is focusable; the
                // blue edge is applied either way.
                brd.Focus();
            }
            return;

        }
        #endregion
    }
}
