/*
 * Part of the main billing window, this file turns the cart into a stored bill and handles the
 * sales-person, day-start, serial-tag and tender-change interactions around it. The generate-order
 * worker reads window fields on its own thread and UI controls through the Dispatcher. It builds
 * three JSON payloads (product rows, per-product taxes and bill-level taxes) and stores the bill
 * through objSql.AddBillingTB. On success it fills objlst, and the completion handler resets the
 * cart and opens InvoiceViewOffline with the invoice number and objlst. Popups share one modal
 * pattern: opening sets IsHitTestVisible false and Opacity to 0.5, and each cancel handler
 * restores both.
 */
namespace VellaZa {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.ComponentModel;
    using System.Net;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using System.Linq;
    using WindowPosPL;
    using System.Printing;
    using VellaZa.Pages;

    public partial class MainWindow : Window {

        // background worker for generate order
        private void BackgroundWorker1_DoWorkGerateOrder(object sender, DoWorkEventArgs e) {
            // Runs on the worker thread, so control values are read only inside Dispatcher.Invoke.
            // The outcome goes back through e.Result as "Success!" plus the invoice number, an
            // empty string when the store call reports nothing, or an exception message.
            try {
                String result = "";
                // The invoice number is the current local time as two-digit year through seconds,
                // followed by fractional milliseconds. FFF drops trailing zeros, so the number is
                // not always the same length.
                String InvoiceNo = String.Format("{0:yyMMddHHmmssFFF}", DateTime.Now);
                string isMultiPaymentMode;
                // A non-empty split-bill list is wrapped and serialized to JSON. An empty string
                // stands for a single payment mode, and the same value is stored and copied into
                // objlst.
                if (lstsplitbill.Count > 0) {
                    billingPaymentModeJson objbill = new billingPaymentModeJson();
                    objbill.json = lstsplitbill;
                    isMultiPaymentMode = JsonConvert.SerializeObject(objbill);
                } else {
                    isMultiPaymentMode = "";
                }

                // Each product row with an item name becomes one JSON entry. A failure inside
                // GetprodtJsn yields an empty string rather than an exception.
                string prodtJsn = "";
                prodtJsn = GetprodtJsn();

                // The user id and login key come from the saved application settings. They are
                // stored with the bill as its creator and token.
                string userid = Properties.Settings.Default.Userid;
                string tokenkey = Properties.Settings.Default.Loginkey;
                string DelAddress = "";
                string DelCity = "";
                string DelState = "";
                string DelPincode = "";
                string PaymentRemarks = "";
                bool deliveryMissing = false;
                using (WebClient client = new WebClient()) {
                    // The collection holds every bill field under its request key name. The same
                    // values are passed positionally to AddBillingTB and copied again into objlst,
                    // so any field change must be made in all three places.
                    var data = new NameValueCollection();
                    data["billPayModJsn"] = isMultiPaymentMode;
                    data["customerName"] = PersonName;

                    data["countryCode"] = CountryCode;
                    data["customerMobile"] = Mobile;
                    data["customerEmail"] = personEmail;
                    data["keyCmpName"] = BusinessName;
                    data["keyCmpAdress"] = Address;
                    data["keyCmpLocation"] = "";
                    data["keyCmpCity"] = City;
                    data["keyCmpState"] = State;
                    data["keyCmpCountry"] = "India";
                    data["keyCmpPincode"] = Pincode;
                    data["gstNo"] = Gstin;

                    // Amounts go through RoundDecimal and the tax percent through the "0.00"
                    // format. These are the same conversions used in the AddBillingTB call and in
                    // objlst.
                    data["grossAmt"] = RoundDecimal(grossAmt);
                    data["ttBilAmt"] = RoundDecimal(ttBilAmt);
                    data["payAmt"] = RoundDecimal(payAmt);
                    data["taxPercent"] = taxPercent.ToString("0.00");
                    data["taxAmt"] = RoundDecimal(taxAmt);
                    data["othChargesAmt"] = "0";
                    data["paidAmt"] = RoundDecimal(paidAmt);
                    data["billRemarks"] = "";
                    data["tdsAmt"] = "0";
                    data["tdsPer"] = "0";
                    data["netAmt"] = RoundDecimal(netAmt);
                    data["InVoiceNo"] = InvoiceNo; ;
                    data["raoundOffAmt"] = rounoffAmt.ToString();
                    // The billed-to type is always "2" and the country is always "India" for bills
                    // made here.
                    data["billedToType"] = "2";
                    data["billType"] = billType.ToString();
                    data["cBy"] = userid;
                    data["sBy"] = SalesUserId;
                    data["DraftInvoiceSr"] = DraftInvoiceSr;
                    data["pType"] = pType.ToString();
                    data["tokenKey"] = tokenkey;
                    data["prodtJsn"] = prodtJsn;
                    string prodtTaxJsn = GetprodtTaxJsn();
                    data["prodtTaxJsn"] = prodtTaxJsn;
                    string allTaxJsn = GetallTaxJsn();
                    data["allTaxJsn"] = allTaxJsn;
                    string keyCmpShpSr = "";
                    // A shipment serial of 0 means no shipment address was chosen and is stored as
                    // an empty string; any other value is stored as its number text.
                    if (BuyerCompanyShipmentTBSr == 0) {
                        keyCmpShpSr = "";
                        data["keyCmpShpSr"] = "";
                    } else {
                        keyCmpShpSr = BuyerCompanyShipmentTBSr.ToString();
                        data["keyCmpShpSr"] = BuyerCompanyShipmentTBSr.ToString();
                    }

                    // The delivery fields and payment remarks are read on the UI thread. A return
                    // inside this lambda only leaves the lambda, so the deliveryMissing flag
                    // carries the failure back out to the worker.
                    this.Dispatcher.Invoke(() => {
                        PaymentRemarks = txtpaymentremarks.Text;
                        if (chkadddelivery.IsChecked == true) {
                            // Despite its name, valid becomes true when any required delivery
                            // field is missing. Every missing field shows its own message before
                            // the popup opens.
                            bool valid = false;
                            if (string.IsNullOrEmpty(txtDeladdress.Text)) {
                                txtDeladdressValidation.Text = "Enter Delivery Address";
                                txtDeladdressValidation.Visibility = Visibility.Visible;
                                valid = true;
                            }
                            if (string.IsNullOrEmpty(txtDelCity.Text)) {
                                txtDelCityValidation.Text = "Enter Delivery City";
                                txtDelCityValidation.Visibility = Visibility.Visible;
                                valid = true;
                            }
                            // The state box's placeholder text "Select State" counts the same as
                            // an empty state.
                            if (string.IsNullOrEmpty(chkDelState.Text) || chkDelState.Text == "Select State") {
                                txtDelstateValidation.Text = "Enter Delivery State";
                                txtDelstateValidation.Visibility = Visibility.Visible;
                                valid = true;
                            }
                            if (string.IsNullOrEmpty(txtDelPincode.Text)) {
                                txtDelPincodeValidation.Text = "Enter Delivery Pin Code";
                                txtDelPincodeValidation.Visibility = Visibility.Visible;
                                valid = true;
                            }
                            // When anything is missing, the window is dimmed and made
                            // non-clickable and the address popup is opened. No bill is stored in
                            // that case.
                            if (valid) {
                                this.IsHitTestVisible = false;
                                this.Opacity = .5;
                                popaddress.IsOpen = true;
                                deliveryMissing = true;
                                return;
                            }
                            data["DelAddress"] = txtDeladdress.Text;
                            data["DelCity"] = txtDelCity.Text;
                            data["DelState"] = chkDelState.Text;
                            data["DelPincode"] = txtDelPincode.Text;
                            DelAddress = txtDeladdress.Text;
                            DelCity = txtDelCity.Text;
                            DelState = chkDelState.Text;
                            DelPincode = txtDelPincode.Text;
                        }
                    });
                    // This exits before e.Result is set, so the worker's result stays null. The
                    // completion handler then re-shows the submit button and opens no invoice.
                    if (deliveryMissing) {
                        return;
                    }
                    // The bill date is stamped after validation in day-month-name-year form with a
                    // 24-hour time. It is taken separately from the invoice number's timestamp.
                    String BillDate = string.Format("{0:dd-MMM-yyyy HH:mm:ss}", DateTime.Now);

                    // A return value above zero is treated as a stored bill. Zero or less leaves
                    // result empty, so the completion handler shows an empty message box.
                    int d = objSql.AddBillingTB(isMultiPaymentMode, PersonName, CountryCode, Mobile, personEmail, BusinessName, Address, "", City, State, "India", Pincode, Gstin
                                  , RoundDecimal(grossAmt), RoundDecimal(ttBilAmt), RoundDecimal(payAmt), taxPercent.ToString("0.00"), RoundDecimal(taxAmt), "0", RoundDecimal(paidAmt), "", "0", "0",
                                  RoundDecimal(netAmt), InvoiceNo, rounoffAmt.ToString(), "2", billType.ToString(), userid, SalesUserId, DraftInvoiceSr, pType.ToString(), tokenkey, prodtJsn, prodtTaxJsn, allTaxJsn, keyCmpShpSr, DelAddress, DelCity, DelState, DelPincode, BillDate, PaymentRemarks);

                    if (d > 0) {
                        InsertProduct.BackgroundWorkerForm();
                        // The completion handler detects success by the "Success!" text and strips
                        // it to recover the invoice number.
                        result = "Success!" + InvoiceNo;
                        // objlst carries everything the invoice view needs without re-reading the
                        // store. It holds the stored fields plus the tender amount and the
                        // auto-print choice.
                        objlst.billPayModJsn = isMultiPaymentMode;
                        objlst.customerName = PersonName;
                        objlst.countryCode = CountryCode;
                        objlst.customerMobile = Mobile;
                        objlst.customerEmail = personEmail;
                        objlst.keyCmpName = BusinessName;
                        objlst.keyCmpAdress = Address;
                        objlst.keyCmpLocation = "";
                        objlst.keyCmpCity = City;
                        objlst.keyCmpState = State;
                        objlst.keyCmpCountry = "India";
                        objlst.keyCmpPincode = Pincode;
                        objlst.gstNo = Gstin;
                        objlst.grossAmt = RoundDecimal(grossAmt);
                        objlst.ttBilAmt = RoundDecimal(ttBilAmt);
                        objlst.payAmt = RoundDecimal(payAmt);
                        objlst.taxPercent = taxPercent.ToString("0.00");
                        objlst.taxAmt = RoundDecimal(taxAmt);
                        objlst.othChargesAmt = "0";
                        objlst.paidAmt = RoundDecimal(paidAmt);
                        objlst.billRemarks = "";
                        objlst.tdsAmt = "0";
                        objlst.tdsPer = "0";
                        objlst.netAmt = RoundDecimal(netAmt);
                        objlst.InVoiceNo = InvoiceNo; ;
                        objlst.raoundOffAmt = rounoffAmt.ToString();
                        objlst.billedToType = "2";
                        objlst.billType = billType.ToString();
                        objlst.cBy = userid;
                        objlst.sBy = SalesUserId;
                        objlst.DraftInvoiceSr = DraftInvoiceSr;
                        objlst.pType = pType.ToString();
                        objlst.tokenKey = tokenkey;
                        objlst.prodtJsn = prodtJsn;
                        objlst.prodtTaxJsn = prodtTaxJsn;
                        objlst.allTaxJsn = allTaxJsn;
                        objlst.keyCmpShpSr = keyCmpShpSr;
                        objlst.DelAddress = DelAddress;
                        objlst.DelCity = DelCity;
                        objlst.DelState = DelState;
                        objlst.DelPincode = DelPincode;
                        objlst.BillDate = BillDate;
                        objlst.TendorAmt = TendorAmt;
                        // Bill type "31" always turns auto print off. Every other type takes the
                        // window's AutoPrint setting.
                        if (objlst.billType == "31") {
                            objlst.Autoprint = 0;
                        } else {
                            objlst.Autoprint = AutoPrint;
                        }
                    }
                }
                e.Result = result;
            } catch (Exception ex) {
                // Any exception's message becomes the result and is shown to the user by the
                // completion handler.
                e.Result = ex.Message;
            }
        }

        /// <summary>
        /// Percent-escapes a fixed set of characters. The order matters: "%" is escaped first so
        /// the escapes added afterwards are not escaped again, and "a&amp;b" becomes "a%26b" rather
        /// than "a%2526b".
        /// </summary>
        public string EncodeData(string data) {
            try {
                data = data.Replace("%", "%25");
                data = data.Replace("&", "%26");
                data = data.Replace("+", "%2B");
                data = data.Replace("#", "%23");
                data = data.Replace("=", "%3D");
                data = data.Replace("^", "%5E");
                data = data.Replace("~", "%7E");
                data = data.Replace(" ", "%20");
                // "</br>" has to become a newline before the lone "<" and ">" are stripped, or it
                // would be left as "/br". For example, "x</br>y" becomes "x", a newline, then "y".
                data = data.Replace("</br>", "\n");
                data = data.Replace("<", "");
                data = data.Replace(">", "");
            } catch (Exception ex) {
            }
            // If data is null, the first Replace throws into the empty catch and null is returned
            // unchanged.
            return data;
        }

        // complete of generate order
        private void BackgroundWorker1_RunWorkerCompletedGenrateOrder(object sender, RunWorkerCompletedEventArgs e) {
            // The submit button and progress bar are restored first. This happens even when
            // e.Result is null and the ToString call below throws into the empty catch.
            try {
                this.Dispatcher.Invoke(() => {
                    btsubmit.Visibility = Visibility.Visible;
                    pgrsubmit.Visibility = Visibility.Hidden;
                });

                String result;
                result = e.Result.ToString();
                if (result.Contains("Success!")) {
                    // Removing the marker leaves only the invoice number built by the worker, for
                    // example "Success!" plus that number gives back the number alone.
                    String InvoceNumber = result.Replace("Success!", "");
                    InvoceNumber = InvoceNumber.Trim();
                    String[] stA = result.Split('!');
                    // clear data
                    txtpersonname.Text = "";
                    txtMobile.Text = "";
                    txtBusinesName.Text = "";
                    txtaddress.Text = "";
                    txtcity.Text = "";
                    txtsate.Text = "";
                    txtpincode.Text = "";
                    txtgstNo.Text = "";
                    txtigst.Text = "";
                    txtqty.Text = "0";
                    txtnetamt.Text = "0";
                    txtamtpayble.Text = "0";
                    txttotalamt.Text = "0";
                    txtreturncharge.Text = "0";
                    txttendorAmt.Text = "0";
                    // The cart is rebuilt as exactly 15 blank rows numbered 1 to 15. Each row uses
                    // the current column width and shows its narration column only when narration
                    // is allowed.
                    mData.Clear();
                    for (var i = 1; i <= 15; i++) {
                        User UserObjects = new User();
                        UserObjects.Sr = i;
                        UserObjects.width = crntwidth.ToString();
                        if (isNarationAllowed) {
                            UserObjects.Narationvisible = "Visible";
                        } else {
                            UserObjects.Narationvisible = "Collapsed";
                        }
                        mData.Add(UserObjects);
                    }
                    // Setting ItemsSource to null before reassigning the same collection makes the
                    // list view rebind to the fresh rows.
                    lstdata.ItemsSource = null;
                    lstdata.ItemsSource = mData;
                    // The invoice view receives the invoice number and the objlst filled by the
                    // worker, then this window closes.
                    VellaZa.Pages.InvoiceViewOffline win = new VellaZa.Pages.InvoiceViewOffline(InvoceNumber, objlst);
                    win.Show();
                    Close();
                } else {
                    // Failure text from the worker is shown as is, including the empty string when
                    // the store call returned zero or less.
                    MessageBox.Show(result);
                }
            } catch (Exception ex) {
            }
        }

        // product json
        public string GetprodtJsn() {
            // Returns an empty string if anything throws, because result is only assigned after
            // the whole list has been built.
            string result = "";
            try {
                prodtJsn objprodt = new prodtJsn();
                objprodt.json = new List<billingProductJsonGstCls>();
                for (var i = 0; i < mData.Count; i++) {
                    // Rows without an item name are the blank cart slots and are skipped.
                    if (!string.IsNullOrEmpty(mData[i].ItemName)) {
                        decimal promotionper = 0;
                        // Quantity defaults to 1 while discount, promotion and price default to 0
                        // when their text is not a decimal. objprod.qty still keeps the raw
                        // quantity text.
                        decimal quantity = 1;
                        decimal discount = 0;
                        decimal price = 0;
                        decimal ttwTax = 0;
                        decimal tottax = 0;
                        billingProductJsonGstCls objprod = new billingProductJsonGstCls();
                        objprod.productName = mData[i].ItemName;
                        objprod.productID = mData[i].ProdId;
                        objprod.hsnSac = mData[i].HSNSac;
                        objprod.narration = mData[i].Narration;
                        objprod.rat = mData[i].Rate;
                        objprod.qty = mData[i].Quantity;
                        if (CommonFunction.IsDecimal(mData[i].Disccount)) {
                            discount = Convert.ToDecimal(mData[i].Disccount);
                        }
                        if (CommonFunction.IsDecimal(mData[i].Promotion)) {
                            promotionper = Convert.ToDecimal(mData[i].Promotion);
                        }
                        if (CommonFunction.IsDecimal(mData[i].Quantity)) {
                            quantity = Convert.ToDecimal(mData[i].Quantity);
                        }
                        if (CommonFunction.IsDecimal(mData[i].Rate)) {
                            price = Convert.ToDecimal(mData[i].Rate);
                        }
                        objprod.disAmt = "0";
                        // Amounts are percentages of price times quantity. With rate 200, quantity
                        // 3 and discount 10, the discount amount is 60; a promotion of 5 adds a
                        // promotion amount of 30.
                        if (discount > 0) {
                            objprod.disAmt = ((price * quantity * discount) / 100).ToString("G29");
                        }
                        objprod.PromoAmt = "0";
                        if (promotionper > 0) {
                            objprod.PromoAmt = ((price * quantity * promotionper) / 100).ToString("G29");
                        }

                        // G29 prints the decimal without trailing zeros, so 200 times 3 becomes
                        // "600".
                        objprod.amt = (price * quantity).ToString("G29");
                      
                        objprod.stkRefSr = mData[i].stkRefSr;
                        objprod.stkRefRefSr = mData[i].stkRefRefSr;
                        objprod.PromoPer = "0";
                        if (CommonFunction.IsDecimal(mData[i].Promotion)) {
                            objprod.PromoPer = mData[i].Promotion;
                        }

                        objprod.disPer = "0";
                        if (CommonFunction.IsDecimal(mData[i].Disccount)) {
                            objprod.disPer = mData[i].Disccount;
                        }
                        // The promotion is folded into the discount. In the example above, disAmt
                        // becomes 60 + 30 = 90 and disPer becomes 10 + 5 = 15, while PromoAmt and
                        // PromoPer are still sent separately.
                        if (CommonFunction.IsDecimal(objprod.disAmt) && CommonFunction.IsDecimal(objprod.PromoAmt)) {
                            objprod.disAmt = (Convert.ToDecimal(objprod.disAmt) + Convert.ToDecimal(objprod.PromoAmt)).ToString("G29");
                        }
                        if (CommonFunction.IsDecimal(objprod.disPer) && CommonFunction.IsDecimal(objprod.PromoPer)) {
                            objprod.disPer = (Convert.ToDecimal(objprod.disPer) + Convert.ToDecimal(objprod.PromoPer)).ToString("G29");
                        }
                        // The row's total tax is the sum of whichever of its CGST, SGST and IGST
                        // amounts parse as decimals.
                        if (CommonFunction.IsDecimal(mData[i].CgstAmt)) {
                            tottax += Convert.ToDecimal(mData[i].CgstAmt);
                        }
                        if (CommonFunction.IsDecimal(mData[i].SgstAmt)) {
                            tottax += Convert.ToDecimal(mData[i].SgstAmt);
                        }
                        if (CommonFunction.IsDecimal(mData[i].IgstAmt)) {
                            tottax += Convert.ToDecimal(mData[i].IgstAmt);
                        }

                        if (CommonFunction.IsDecimal(mData[i].Price)) {
                            ttwTax = Convert.ToDecimal(mData[i].Price);
                        }
                        objprod.ttTxPer = "0";
                        // The tax percent is total tax over the row's Price field. For example, 54
                        // of tax on 600 gives 9 before RoundDecimal. A zero or non-numeric Price
                        // sends "0" and avoids dividing by zero.
                        if (ttwTax > 0) {
                            objprod.ttTxPer = RoundDecimal((tottax * 100) / ttwTax) ;
                        }
                        objprod.ttTxAmt = RoundDecimal(tottax);
                        objprod.unit = mData[i].Unittype;
                        objprod.ProductCode = mData[i].ProductCode;
                        objprodt.json.Add(objprod);
                    }
                }
                result = JsonConvert.SerializeObject(objprodt);
            } catch (Exception ex) {
            }
            return result;
        }
        // product tax json
        public string GetprodtTaxJsn() {
            // Like GetprodtJsn, this returns an empty string when anything throws.
            string result = "";
            try {
                prodtTaxJsn objprodt = new prodtTaxJsn();
                objprodt.json = new List<billingProductTaxsJsonGstCls>();
                for (var i = 0; i < mData.Count; i++) {

                    if (!string.IsNullOrEmpty(mData[i].ItemName)) {
                        billingProductTaxsJsonGstCls objprod;
                        // Each named row adds one entry per tax in its objPrdtaxt list, so a row
                        // with an empty list adds nothing. A null list throws and makes the whole
                        // result empty.
                        foreach (var objtaxs in mData[i].objPrdtaxt) {
                            objprod = new billingProductTaxsJsonGstCls();
                            objprod.productName = mData[i].ItemName;
                            objprod.productID = mData[i].ProdId;
                            objprod.hsnSac = mData[i].HSNSac;
                            objprod.taxName = objtaxs.taxName;
                            objprod.taxPer = RoundDecimal(objtaxs.taxPercent);
                            // The amount is matched to the row's own CGST, SGST or IGST column by
                            // tax name. Any other tax name gets "0".
                            if (objtaxs.taxName == "CGST") {
                                objprod.taxAmt = mData[i].CgstAmt;
                            } else if (objtaxs.taxName == "SGST") {
                                objprod.taxAmt = mData[i].SgstAmt;
                            } else if (objtaxs.taxName == "IGST") {
                                objprod.taxAmt = mData[i].IgstAmt;
                            } else {
                                objprod.taxAmt = "0";
                            }
                            objprod.qty = mData[i].Quantity;
                            objprod.netRate = mData[i].Rate;
                            objprod.disPer = mData[i].Disccount;
                            objprodt.json.Add(objprod);
                        }
                    }
                }
                result = JsonConvert.SerializeObject(objprodt);
            } catch (Exception ex) {
            }
            return result;
        }

        /// <summary>
        /// Reads the total and deduction text boxes, so all of the work runs inside
        /// Dispatcher.Invoke. Because the call is synchronous, result is already set when the
        /// method returns to the worker thread.
        /// </summary>
        public string GetallTaxJsn() {
            string result = "";
            try {
                this.Dispatcher.Invoke(() => {
                    allTaxJsn objprodt = new allTaxJsn();
                    objprodt.json = new List<billingTaxesJsonCls>();
                    billingTaxesJsonCls objprod = new billingTaxesJsonCls();
                    // CGST, SGST and IGST entries are always present, in that order, with taxType
                    // "1". Their amounts are the total boxes' text exactly as shown.
                    objprod.taxName = "CGST";
                    objprod.taxPer = RoundDecimal(cgstAmtPer);
                    objprod.taxAmt = txtcgstamtotal.Text;
                    objprod.taxType = "1";
                    objprodt.json.Add(objprod);
                    objprod = new billingTaxesJsonCls();
                    objprod.taxName = "SGST";
                    objprod.taxPer = RoundDecimal(sgstAmtPer);
                    objprod.taxAmt = txtsgstamtotal.Text;
                    objprod.taxType = "1";
                    objprodt.json.Add(objprod);
                    objprod = new billingTaxesJsonCls();
                    objprod.taxName = "IGST";
                    objprod.taxPer = RoundDecimal(igstAmtPer);
                    objprod.taxAmt = txtigstamtotal.Text;
                    objprod.taxType = "1";
                    objprodt.json.Add(objprod);

                    // Up to two deductions are added from the first two items of objDeduc, each
                    // with taxType "3". A percent that is not a decimal is sent as "0", and valid
                    // ones are formatted "0.00", so "5" becomes "5.00".
                    if (objPrdTax.objDeduc != null && objPrdTax.objDeduc.Count > 0) {
                        objprod = new billingTaxesJsonCls();
                        objprod.taxName = objPrdTax.objDeduc[0].taxName;
                        if (CommonFunction.IsDecimal(txtdeduction1per.Text)) {
                            objprod.taxPer = Convert.ToDecimal(txtdeduction1per.Text).ToString("0.00");
                        } else {
                            objprod.taxPer = "0";
                        }
                        if (CommonFunction.IsDecimal(txtdeduction1value.Text)) {
                            objprod.taxAmt = txtdeduction1value.Text;
                        } else {
                            objprod.taxAmt = "0";
                        }
                        objprod.taxType = "3";
                        objprodt.json.Add(objprod);
                        if (objPrdTax.objDeduc.Count > 1) {
                            objprod = new billingTaxesJsonCls();
                            objprod.taxName = objPrdTax.objDeduc[1].taxName;
                            if (CommonFunction.IsDecimal(txtdeduction2per.Text)) {
                                objprod.taxPer = Convert.ToDecimal(txtdeduction2per.Text).ToString("0.00");
                            } else {
                                objprod.taxPer = "0";
                            }
                            if (CommonFunction.IsDecimal(txtdeduction2value.Text)) {
                                objprod.taxAmt = txtdeduction2value.Text;
                            } else {
                                objprod.taxAmt = "0";
                            }
                            objprod.taxType = "3";
                            objprodt.json.Add(objprod);
                        }
                    }

                    // A coupon discount is added as a third kind of "3" entry only when the
                    // customer discount is on, using the same parse-or-"0" rules as the
                    // deductions.
                    if (isCustomerDiscount) {
                        objprod = new billingTaxesJsonCls();
                        objprod.taxName = "Coupon Discount";
                        if (CommonFunction.IsDecimal(txtCouponDiscountper.Text)) {
                            objprod.taxPer = Convert.ToDecimal(txtCouponDiscountper.Text).ToString("0.00");
                        } else {
                            objprod.taxPer = "0";
                        }
                        if (CommonFunction.IsDecimal(txtCouponDiscountvalue.Text)) {
                            objprod.taxAmt = txtCouponDiscountvalue.Text;
                        } else {
                            objprod.taxAmt = "0";
                        }
                        objprod.taxType = "3";
                        objprodt.json.Add(objprod);
                    }
                    result = JsonConvert.SerializeObject(objprodt);
                });
            } catch (Exception ex) {
            }
            return result;
        }

        //sales person code

        // open search sales person
        private void OpenSalePerson() {
            try {
                // OpenPostion -1 is set while the popup is open. SlectSalesPerson sets it to -2
                // and then to 0 once a person has been picked.
                OpenPostion = -1;
                this.IsHitTestVisible = false;
                this.Opacity = .5;
                popSaleperson.IsOpen = true;
                txtsearchsale.Focus();
                // The popup is filled from the local employee list through FillEmployee, not from
                // the web search worker.
                FillEmployee();
            } catch (Exception ex) {
            }
        }

        // textbox getfocus sales person
        private void textbox1_MouseLeftButtonDownSalePerson(object sender, MouseButtonEventArgs e) {
            OpenSalePerson();
        }

        // cancel sales person search
        private void Button_Click_CancelSalesperson(object sender, RoutedEventArgs e) {
            try {
                // Restores the click-through and full opacity that were turned off when the popup
                // opened.
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popSaleperson.IsOpen = false;
            } catch (Exception ex) {

            }
        }

        // cancel split bill
        private void Button_Click_Cancelsplitbill(object sender, RoutedEventArgs e) {
            try {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popsplitbill.IsOpen = false;
            } catch (Exception ex) {
            }
        }

        // Cancel day end search
        private void Button_Click_Canceldayend(object sender, RoutedEventArgs e) {
            try {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                PopEndDayreport.IsOpen = false;
            } catch (Exception ex) {

            }
        }

        // cancel product sync
        private void Button_Click_CancelSyncProduct(object sender, RoutedEventArgs e) {
            try {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popSyncProduct.IsOpen = false;
                // Clearing issyncProduct before OpenDayEnd lets the day-end flow run without the
                // product sync.
                issyncProduct = false;
                OpenDayEnd();
            } catch (Exception ex) {
            }
        }

        // open performance report
        private void Button_Click_startEndday(object sender, RoutedEventArgs e) {
            try {
                // Opens the performance report as a separate window and closes this one.
                VellaZa.Pages.PerformanceReport report = new VellaZa.Pages.PerformanceReport();
                report.Show();
                Close();
            } catch (Exception ex) {
            }
        }

        // start day
        private void Button_Click_startYourDay(object sender, RoutedEventArgs e) {
            try {
                // Needs BackgroundWorkerFormDayEnd to have created the worker first. A second
                // click while the worker is busy makes RunWorkerAsync throw, and the empty catch
                // ignores it.
                backgroundWorkerDayEnd.RunWorkerAsync();
            } catch (Exception ex) {
            }
        }

        private void BackgroundWorkerFormDayEnd() {
            try {
                // Each call replaces the field with a new worker wired to the day-start handlers.
                backgroundWorkerDayEnd = new BackgroundWorker();
                backgroundWorkerDayEnd.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWorkDayend);
                backgroundWorkerDayEnd.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorkerOutlet_RunWorkerCompletedDayEnd);
            } catch (Exception ex) {
            }
        }

        // start day end background operation
        private void BackgroundWorker1_DoWorkDayend(object sender, DoWorkEventArgs e) {
            try {
                // The start button is swapped for the progress bar on the UI thread before the
                // request is sent.
                this.Dispatcher.Invoke(() => {
                    btnstartday.Visibility = Visibility.Collapsed;
                    pgrdaystart.Visibility = Visibility.Visible;
                });
                String userid = Properties.Settings.Default.Userid;
                string tokenkey = Properties.Settings.Default.Loginkey;
                WebClient client = new WebClient();

                client.QueryString.Add("Userid", userid);
                client.QueryString.Add("Tokenkey", tokenkey);
                string result = "";
                // Sends a GET request with the user id and login key as query parameters. The
                // response text becomes the result, and on an exception the result stays null.
                result = client.DownloadString(CommonFunction.BASE_URL + "viaGetDayStart");
                e.Result = result;
            } catch (Exception ex) {
            }
        }

        private void BackgroundWorkerOutlet_RunWorkerCompletedDayEnd(object sender, RunWorkerCompletedEventArgs e) {
            pgrdaystart.Visibility = Visibility.Collapsed;
            String result;
            // Convert.ToString turns a null result into an empty string, so a failed request takes
            // the else branch.
            result = Convert.ToString(e.Result);

            // Only the exact response "1" counts as a started day. It marks the day as not ended,
            // closes the day popup, restores the window and shows the billing panels.
            if (result == "1") {

                Properties.Settings.Default.isDayEnded = false;

                this.IsHitTestVisible = true;
                this.Opacity = 1;
                PopEndDayreport.IsOpen = false;
                stkpalce.Visibility = Visibility.Visible;
                grdbtn.Visibility = Visibility.Visible;
            } else {
                // Any other response, including an empty one, brings the start button back so the
                // user can try again.
                btnstartday.Visibility = Visibility.Visible;
            }
        }

        // cancel address
        private void Button_Click_CancelAddress(object sender, RoutedEventArgs e) {
            try {

                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popAddressList.IsOpen = false;
            } catch (Exception ex) {

            }
        }

        private void BackgroundWorkerFormSales() {
            try {
                // Same pattern as the day-start worker, wired to the web search for sales people.
                backgroundWorkerSaleperson = new BackgroundWorker();
                backgroundWorkerSaleperson.DoWork += new DoWorkEventHandler(BackgroundWorkerSales_DoWork);
                backgroundWorkerSaleperson.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorkersales_RunWorkerCompleted);
            } catch (Exception ex) {
            }
        }

        // sales person search
        private void BackgroundWorkerSales_DoWork(object sender, DoWorkEventArgs e) {
            try {
                this.Dispatcher.Invoke(() => {
                    txtmsgsale.Visibility = Visibility.Hidden;
                    prgsubmitsale.Visibility = Visibility.Visible;
                    lstsaleperson.ItemsSource = null;
                });
                String userid = Properties.Settings.Default.Userid;
                string tokenkey = Properties.Settings.Default.Loginkey;

                WebClient client = new WebClient();

                client.QueryString.Add("UserId", userid);
                client.QueryString.Add("Tokenkey", tokenkey);
                // The current search text is sent as the "txt" parameter together with the user id
                // and login key.
                client.QueryString.Add("txt", SearchTextSales);
                string result = "";
                result = client.DownloadString(CommonFunction.BASE_URL + "vaiGetAutoFillUsers");
                e.Result = result;

            } catch (Exception ex) {
            }
        }

        private void FillEmployee() {
            objSaleslst = new List<AutoFillUserInfoCls>();
            // The local list's display name gets the mobile number appended. That combined text is
            // what SlectSalesPerson later copies into the sales-person box.
            objSaleslst = objSql.getEmpLoyeeLst(SearchTextSales);
            for (var x = 0; x < objSaleslst.Count; x++) {
                objSaleslst[x].Name = objSaleslst[x].Name + " " + objSaleslst[x].Mobile;
            }
            lstsaleperson.ItemsSource = null;
            lstsaleperson.ItemsSource = objSaleslst;
            // The "No Sales Person Found" message is shown only when the list is empty. Clicksales
            // is set true after every fill.
            if (objSaleslst.Count == 0) {
                txtmsgsale.Text = "No Sales Person Found";
                txtmsgsale.Visibility = Visibility.Visible;
            }
            Clicksales = true;
        }

        // complete sales person data
        private void BackgroundWorkersales_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            try {
                objSaleslst = new List<AutoFillUserInfoCls>();
                // The message and progress bar are hidden first, so they are cleared even when a
                // null result makes the ToString call throw.
                txtmsgsale.Visibility = Visibility.Hidden;
                prgsubmitsale.Visibility = Visibility.Hidden;
                String result;
                result = e.Result.ToString();
                // Responses of 10 characters or fewer are treated as no matches without being
                // parsed. Longer text must deserialize into a list of AutoFillUserInfoCls.
                if (result.Length > 10) {
                    objSaleslst = JsonConvert.DeserializeObject<List<AutoFillUserInfoCls>>(result);
                    for (var x = 0; x < objSaleslst.Count; x++) {
                        // The web results show name, designation and mobile together, unlike the
                        // local list, which shows only name and mobile.
                        objSaleslst[x].Name = objSaleslst[x].Name + " " + objSaleslst[x].designation + " " + objSaleslst[x].Mobile;
                    }
                    lstsaleperson.ItemsSource = null;
                    lstsaleperson.ItemsSource = objSaleslst;
                    if (objSaleslst.Count == 0) {
                        txtmsgsale.Text = "No Sales Person Found";
                        txtmsgsale.Visibility = Visibility.Visible;
                    }

                    Clicksales = true;
                    // Focus moves to the list only when the search box is empty, so typing a
                    // search is not interrupted.
                    if (objSaleslst.Count > 0 && string.IsNullOrEmpty(txtsearchsale.Text)) {
                        lstsaleperson.Focus();
                    }
                } else {
                    txtmsgsale.Text = "No Sales Person Found";
                    txtmsgsale.Visibility = Visibility.Visible;
                }
            } catch (Exception ex) {
            }
        }

        // search sales person by mouse click item
        private void lvItems_SelectionChangedSales(object sender, MouseButtonEventArgs e) {
            SlectSalesPerson();
        }

        /// <summary>
        /// Closes the popup and restores the window even when nothing valid is selected. Only a
        /// selected index inside objSaleslst sets the name, the SalesUserId later stored as sBy,
        /// and the focus border on the add-product button.
        /// </summary>
        private void SlectSalesPerson() {
            try {
                OpenPostion = -2;
                Clicksales = false;
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popSaleperson.IsOpen = false;
                int nm = lstsaleperson.SelectedIndex;
                if (nm >= 0 && objSaleslst.Count > nm) {
                    txtsaleperson.Text = objSaleslst[nm].Name;
                    SalesUserId = objSaleslst[nm].UserID.ToString();
                    OpenPostion = 0;
                    SetFocusBorderColour(btnaddproduct, null);
                }


            } catch (Exception ex) {
            }
        }

        // search sales person
        private void textBox_TextChangedSales(object sender, TextChangedEventArgs e) {

            // SearchTextSales has to be set before FillEmployee because that method filters by it.
            // Clicksales is then reset to false after FillEmployee has set it true.
            SearchTextSales = txtsearchsale.Text.ToString();
            try {

                FillEmployee();
                Clicksales = false;
            } catch (Exception ex) {
            }

        }

        private void textBox_TextChangedDeduction(object sender, TextChangedEventArgs e) {
            // Any change to a deduction box recalculates the bill totals.
            calculatePrice();
        }

        // discount textbox
        private void textBox_TextChangedDeductionDiscount(object sender, TextChangedEventArgs e) {
            // Keeps the coupon discount percent between its numeric input and couponDiscountAmt.
            // Setting tb.Text inside this handler raises TextChanged again with the corrected
            // value, which passes both checks.
            TextBox tb = (TextBox)sender;
            string v1 = tb.Text;

            // Text that is not a decimal, including an empty box, is replaced with the maximum.
            // The box therefore cannot be left blank.
            if (!CommonFunction.IsDecimal(v1)) {
                v1 = couponDiscountAmt.ToString();
                tb.Text = v1;
            } else if (Convert.ToDecimal(v1) > couponDiscountAmt) {
                v1 = couponDiscountAmt.ToString();
                tb.Text = v1;
                MessageBox.Show("You cann't enter discount %  greater then " + couponDiscountAmt.ToString() + "%");
            }
            calculatePrice();
        }

        private void textBox_TextChangedTendor(object sender, TextChangedEventArgs e) {
            // Text that is not a decimal counts as 0 for both the amount payable and the tender.
            decimal tendorAmt = 0;
            decimal amountPayble = 0;
            try {
                if (CommonFunction.IsDecimal(txtamtpayble.Text)) {
                    amountPayble = Convert.ToDecimal(txtamtpayble.Text);
                }
                if (CommonFunction.IsDecimal(txttendorAmt.Text)) {
                    tendorAmt = Convert.ToDecimal(txttendorAmt.Text);
                }
                // Change is the tender minus the amount payable when the tender covers it. A
                // tender of 500 on 450 payable gives "50"; a smaller tender shows "0".
                if (amountPayble <= tendorAmt) {
                    txtreturncharge.Text = (tendorAmt - amountPayble).ToString("G29");
                } else {
                    txtreturncharge.Text =  "0";
                }
            } catch (Exception ex) {

            }
        }

        private void SelectTagList() {
            try {
                // Acts only while ClickSerial is set, and clears it first. A second event for the
                // same click therefore does nothing.
                if (ClickSerial) {
                    ClickSerial = false;
                    popSerialNumber.IsOpen = false;
                    int nm = lstSerialno.SelectedIndex;
                    // Both the selected serial index and ProductPos must be inside their lists
                    // before the stored product is changed.
                    if (nm >= 0 && objSerialLst.Count > nm && ojbStorLst.Count > ProductPos) {
                        // The serial's sell rate, narration and tag number replace the product's
                        // amount, narration and code. Its tag number also becomes the stock
                        // reference, with an empty string when it is null.
                        ojbStorLst[ProductPos].NetAmt = objSerialLst[nm].sellRate.ToString("G29");
                        ojbStorLst[ProductPos].Narration = objSerialLst[nm].narration;
                        ojbStorLst[ProductPos].ProductCode = objSerialLst[nm].tagNumber;
                        ojbStorLst[ProductPos].productBatchTBSr = objSerialLst[nm].sr;
                        ojbStorLst[ProductPos].stkRefRefSr = "";
                        ojbStorLst[ProductPos].stkRefSr = objSerialLst[nm].tagNumber ?? "";
                        // isBarcode is set before FillProducttocart adds the updated product at
                        // ProductPos to the cart.
                        isBarcode = true;
                        FillProducttocart(ProductPos);
                    }
                }
            } catch (Exception ex) {
            }
        }

        private void lvItems_SelectionChangedSerial(object sender, MouseButtonEventArgs e) {
            // A mouse click on a serial item goes through the same path as other selections, so
            // the ClickSerial check still applies.
            SelectTagList();
        }

    }
}
