/*
 * Handles order submission and several lookup popups for the Exchange window. A BackgroundWorker
 * reads the bill totals and grid rows in `mData`, turns them into JSON with `GetprodtJsn`,
 * `GetprodtTaxJsn` and `GetallTaxJsn`, and saves the bill through `objSql.AddBillingTB`. Its
 * completion handler then resets the form and opens `InvoiceViewOffline` with the shared `objlst`.
 * Salesperson and serial-number popups fill their lists from local SQL or a web endpoint.
 * Selection is accepted only while the `Clicksales` or `ClickSerial` flag is set. Opening a popup
 * dims the window through `Opacity` and `IsHitTestVisible`, and each cancel or select path
 * restores both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowPosPL;
using Newtonsoft.Json;
using System.Collections.Specialized;
using VellaZa.Properties;
using VellaZa.Pages;

namespace VellaZa
{
    /// <summary>
    /// Interaction logic for Exchange.xaml
    /// </summary>
    public partial class Exchange : Window
    {
        /// <summary>
        /// Creates the order worker in `backgroundGenrateOrder` and attaches its two handlers. This
        /// must run before that worker is started, or `RunWorkerAsync` would hit a null field. Any
        /// exception during setup is swallowed.
        /// </summary>
        private void BackgroundWorkerFormGenrate()
        {
            try
            {
                backgroundGenrateOrder = new BackgroundWorker();

                // what to do in the background thread
                backgroundGenrateOrder.DoWork +=
                    new DoWorkEventHandler(BackgroundWorker1_DoWorkGerateOrder);

                // what to do when worker completes its task (notify the user)
                backgroundGenrateOrder.RunWorkerCompleted +=
                    new RunWorkerCompletedEventHandler(
                    BackgroundWorker1_RunWorkerCompletedGenrateOrder);

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Runs on a worker thread. Any control access goes through `Dispatcher.Invoke`, while
        /// fields such as the amounts and `mData` are read directly. On success `e.Result` is
        /// "Success!" followed by the invoice number. If the save returns no positive id, it is an
        /// empty string. If an exception occurs, it is the exception message. The completion
        /// handler treats anything without "Success!" as text to show to the user.
        /// </summary>
        private void BackgroundWorker1_DoWorkGerateOrder(object sender, DoWorkEventArgs e)
        {
            // These delivery values stay empty unless the delivery checkbox is ticked and all four
            // fields pass validation. They are filled inside the dispatcher lambda and read after
            // it returns.
            string DelAddress = "";
            string DelCity = "";
            string DelState = "";
            string DelPincode = "";
            // A `return` inside the dispatcher lambda only leaves the lambda. This flag carries
            // the validation failure out so that the whole method can stop.
            bool DelInvalid = false;
            try
            {
                string strorderNo = "";

                string splitPayMentmode = "";
                // The invoice number is the local time down to milliseconds. "FFF" drops trailing
                // zeros, so 120 ms adds "12" and 0 ms adds nothing, giving 14 to 17 digits.
                string InVoiceNo = string.Format("{0:yyyyMMddHHmmssFFF}", DateTime.Now);
                // With no split payments the payment-mode JSON stays an empty string instead of an
                // empty wrapper object.
                if (lstsplitbill.Count > 0)
                {
                    billingPaymentModeJson objJSonBillPayment = new billingPaymentModeJson();
                    objJSonBillPayment.json = lstsplitbill;
                    splitPayMentmode = JsonConvert.SerializeObject(objJSonBillPayment);
                }


                string prodtJson = "";
                prodtJson = GetprodtJsn();

                string Userid = Properties.Settings.Default.Userid;
                string SecurityCode = Properties.Settings.Default.Loginkey;

                // Gathers the same bill fields under their form keys. These values, together with
                // the delivery fields added on the UI thread, match the arguments later passed to
                // `AddBillingTB`.
                var data = new NameValueCollection();
                data["billPayModJsn"] = splitPayMentmode;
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
                data["InVoiceNo"] = InVoiceNo;
                data["raoundOffAmt"] = rounoffAmt.ToString();
                data["billedToType"] = "2";
                data["billType"] = billType.ToString();
                data["cBy"] = Userid;
                data["sBy"] = SalesUserId;
                data["DraftInvoiceSr"] = DraftInvoiceSr;
                data["pType"] = pType.ToString();
                data["tokenKey"] = SecurityCode;
                data["prodtJsn"] = prodtJson;
                // `GetallTaxJsn` marshals itself onto the UI thread because it reads text boxes,
                // so it can be called from this worker thread.
                string prodtTax = GetprodtTaxJsn();
                data["prodtTaxJsn"] = prodtTax;
                string allTax = GetallTaxJsn();
                data["allTaxJsn"] = allTax;
                string KeyCmpShipSr = "";
                // A shipment serial of 0 means no shipment address was chosen, and it is sent as
                // an empty string rather than "0".
                if (BuyerCompanyShipmentTBSr == 0)
                {
                    KeyCmpShipSr = "";
                    data["keyCmpShpSr"] = "";
                }
                else
                {
                    KeyCmpShipSr = BuyerCompanyShipmentTBSr.ToString();
                    data["keyCmpShpSr"] = BuyerCompanyShipmentTBSr.ToString();
                }
                // The delivery checkbox and text boxes belong to the UI thread, so they are read
                // and validated synchronously through the dispatcher. The worker waits for this
                // block to finish.
                Dispatcher.Invoke(() =>
                {
                    if (chkadddelivery.IsChecked == true)

                    {

                        bool Validation = false;
                        string DelAdressValidationt = "Enter Delivery Address";

                        if (string.IsNullOrEmpty(txtDeladdress.Text))
                        {
                            txtDeladdressValidation.Text = DelAdressValidationt;
                            txtDeladdressValidation.Visibility = Visibility.Visible;
                            Validation = true;
                        }
                        string DelCityValidation = "Enter Delivery City";

                        if (string.IsNullOrEmpty(txtDelCity.Text))
                        {
                            txtDelCityValidation.Text = DelCityValidation;
                            txtDelCityValidation.Visibility = Visibility.Visible;
                            Validation = true;
                        }
                        string DelStateValidation = "Enter Delivery State";

                        // The placeholder "Select State" counts as empty, the same as blank text.
                        if (string.IsNullOrEmpty(chkDelState.Text) || chkDelState.Text == "Select State")
                        {
                            txtDelstateValidation.Text = DelStateValidation;
                            txtDelstateValidation.Visibility = Visibility.Visible;
                            Validation = true;
                        }
                        string DelPincodeValidation = "Enter Delivery Pin Code";

                        if (string.IsNullOrEmpty(txtDelPincode.Text))
                        {
                            txtDelPincodeValidation.Text = DelPincodeValidation;
                            txtDelPincodeValidation.Visibility = Visibility.Visible;
                            Validation = true;
                        }
                        // Any failed field shows the address popup over a dimmed, non-clickable
                        // window and stops the order. `e.Result` is then never set, which leads to
                        // the null-result path noted in the completion handler.
                        if (Validation == true)
                        {
                            IsHitTestVisible = false;
                            Opacity = 0.5;
                            popaddress.IsOpen = true;
                            DelInvalid = true;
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
                // This stops the order after validation failed inside the dispatcher block.
                // `e.Result` stays unset at this point.
                if (DelInvalid)
                {
                    return;
                }
                string BillDate = string.Format("{0:dd-MMM-yyyy HH:mm:ss}", DateTime.Now);
                // Saves the bill locally. A returned id greater than 0 means success. Any other
                // value leaves `strorderNo` empty, so the user sees an empty message box.
                int RetailTbsr = objSql.AddBillingTB(splitPayMentmode, PersonName, CountryCode, Mobile, personEmail, BusinessName, Address, "", City, State, "India",
                    Pincode, Gstin, RoundDecimal(grossAmt), RoundDecimal(ttBilAmt),
                    RoundDecimal(payAmt), taxPercent.ToString("0.00"), RoundDecimal(taxAmt),
                     "0", RoundDecimal(paidAmt), "", "0",
                    "0", RoundDecimal(netAmt), InVoiceNo, rounoffAmt.ToString(),
                                      "2", billType.ToString(), Userid, SalesUserId, DraftInvoiceSr, pType.ToString(), SecurityCode, prodtJson, prodtTax, allTax, KeyCmpShipSr, DelAddress, DelCity, DelState, DelPincode, BillDate, "");
                if (RetailTbsr > 0)
                {
                    // On success `objlst` is filled with the same values that were just saved. The
                    // completion handler passes it to the invoice view.
                    InsertProduct.BackgroundWorkerForm();
                    strorderNo = "Success!" + InVoiceNo;
                    objlst.billPayModJsn = splitPayMentmode;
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
                    objlst.InVoiceNo = InVoiceNo;
                    objlst.raoundOffAmt = rounoffAmt.ToString();
                    objlst.billedToType = "2";
                    objlst.billType = billType.ToString();
                    objlst.cBy = Userid;
                    objlst.sBy = SalesUserId;
                    objlst.DraftInvoiceSr = DraftInvoiceSr;
                    objlst.pType = pType.ToString();
                    objlst.tokenKey = SecurityCode;
                    objlst.prodtJsn = prodtJson;
                    objlst.prodtTaxJsn = prodtTax;
                    objlst.allTaxJsn = allTax;
                    objlst.keyCmpShpSr = KeyCmpShipSr;
                    objlst.DelAddress = DelAddress;
                    objlst.DelCity = DelCity;
                    objlst.DelState = DelState;
                    objlst.DelPincode = DelPincode;
                    objlst.BillDate = BillDate;
                    objlst.TendorAmt = TendorAmt;
                    // Bill type "31" always disables auto-printing. Every other type uses the
                    // `AutoPrint` setting.
                    if (objlst.billType == "31")
                    {
                        objlst.Autoprint = 0;
                    }
                    else
                    {
                        objlst.Autoprint = AutoPrint;
                    }
                }

                e.Result = strorderNo;
            }
            catch (Exception ex)
            {
                // The message becomes the result and is shown as-is in a message box by the
                // completion handler.
                e.Result = ex.Message;


            }

        }
        /// <summary>
        /// Percent-encodes a fixed set of reserved characters, turns "&lt;/br&gt;" into a newline,
        /// and strips any remaining angle brackets. For a null input, `Replace` throws, the catch
        /// swallows it, and null is returned.
        /// </summary>
        public string EncodeData(string data)
        {
            try
            {
                // "%" must be escaped first. Otherwise the "%" produced by later replacements
                // would be escaped again, so "&" would become "%2526" instead of "%26".
                data = data.Replace("%", "%25");
                data = data.Replace("&", "%26");
                data = data.Replace("+", "%2B");
                data = data.Replace("#", "%23");
                data = data.Replace("=", "%3D");
                data = data.Replace("^", "%5E");
                data = data.Replace("~", "%7E");
                data = data.Replace(" ", "%20");
                // "</br>" is replaced before "<" and ">" are removed. In the other order it would
                // be left behind as "/br".
                data = data.Replace("</br>", "\n");
                data = data.Replace("<", "");
                data = data.Replace(">", "");
            }
            catch (Exception ex)
            {

            }
            return data;

        }
        /// <summary>
        /// Completion of the order worker. It first shows the submit button again and hides the
        /// progress bar. On success it clears the form, rebuilds an empty grid, opens the invoice
        /// view and closes this window. Otherwise it shows the result text.
        /// </summary>
        private void BackgroundWorker1_RunWorkerCompletedGenrateOrder(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                Dispatcher.Invoke(() =>
                {

                    btsubmit.Visibility = Visibility.Visible;
                    pgrsubmit.Visibility = Visibility.Hidden;

                });

                // If the worker stopped without a result, Result is null. ToString then throws here, the catch
                // swallows it, and the form stays open with the submit button shown again.
                string strRetail = e.Result.ToString();
                // Success is recognised only by the "Success!" prefix from the worker. After
                // removing it and trimming, `strResponse` holds just the invoice number.
                if (strRetail.Contains("Success!"))
                {
                    string strResponse = strRetail.Replace("Success!", "");
                    strResponse = strResponse.Trim();
                    string[] SplitOrder = strRetail.Split('!');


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
                    // The grid is rebuilt with 15 blank rows numbered 1 to 15. Each row gets the
                    // current column width and narration visibility, so the next bill starts with
                    // the same layout.
                    mData.Clear();
                    for (int i = 1; i <= 15; i++)
                    {
                        User objUser = new User();
                        objUser.Sr = i;
                        objUser.width = crntwidth.ToString();
                        if (isNarationAllowed)
                        {
                            objUser.Narationvisible = "Visible";
                        }
                        else
                        {
                            objUser.Narationvisible = "Collapsed";
                        }
                        mData.Add(objUser);
                    }
                    // Setting `ItemsSource` to null and back forces the list to rebind to the
                    // refilled `mData`.
                    lstdata.ItemsSource = null;
                    lstdata.ItemsSource = mData;
                    // The invoice view receives the invoice number and the `objlst` filled by the
                    // worker. This window closes right after.
                    InvoiceViewOffline objinvoiceView = new InvoiceViewOffline(strResponse, objlst);
                    objinvoiceView.Show();
                    Close();
                }
                else
                {
                    MessageBox.Show(strRetail);
                }

            }
            catch (Exception ex)
            {

            }


        }
        /// <summary>
        /// Serializes every grid row that has an item name and a quantity other than the literal
        /// "0" into the product JSON. A value such as "0.0" still passes. If any exception occurs,
        /// the partly built list is dropped and an empty string is returned.
        /// </summary>
        public string GetprodtJsn()
        {
            string tempStr = "";
            try
            {
                prodtJsn objproJson = new prodtJsn();
                objproJson.json = new List<billingProductJsonGstCls>();
                for (int i = 0; i < mData.Count; i++)
                {
                    if (!string.IsNullOrEmpty(mData[i].ItemName) && mData[i].Quantity != "0")
                    {
                        decimal retailPrice = 0;
                        decimal tempTotalTax = 0;
                        // Quantity defaults to 1 and the other inputs to 0 when their text is not
                        // a valid decimal.
                        decimal tempQty = 1;
                        decimal tempPgstamt = 0;
                        decimal tempPromoamt = 0;
                        decimal tempIgstamt = 0;
                        billingProductJsonGstCls objItem = new billingProductJsonGstCls();
                        objItem.productName = mData[i].ItemName;
                        objItem.productID = mData[i].ProdId;
                        objItem.hsnSac = mData[i].HSNSac;
                        objItem.narration = mData[i].Narration;
                        objItem.rat = mData[i].Rate;
                        objItem.qty = mData[i].Quantity;
                        if (CommonFunction.IsDecimal(mData[i].Disccount))
                        {
                            tempPgstamt = Convert.ToDecimal(mData[i].Disccount);

                        }
                        if (CommonFunction.IsDecimal(mData[i].Promotion))
                        {
                            tempPromoamt = Convert.ToDecimal(mData[i].Promotion);

                        }
                        if (CommonFunction.IsDecimal(mData[i].Quantity))
                        {
                            tempQty = Convert.ToDecimal(mData[i].Quantity);

                        }
                        if (CommonFunction.IsDecimal(mData[i].Rate))
                        {
                            retailPrice = Convert.ToDecimal(mData[i].Rate);

                        }
                        objItem.disAmt = "0";
                        if (tempPgstamt > 0)
                        {
                            // Discount and promotion amounts are percentages of rate times
                            // quantity. With rate 200, quantity 3, discount 10 and promotion 5,
                            // this gives amt 600, disAmt 60 and PromoAmt 30.
                            objItem.disAmt = (retailPrice * (tempQty) * tempPgstamt / 100).ToString("G29");
                        }
                        objItem.PromoAmt = "0";
                        if (tempPromoamt > 0)
                        {
                            objItem.PromoAmt = (retailPrice * (tempQty) * tempPromoamt / 100).ToString("G29");
                        }
                        // "G29" prints the full decimal without trailing zeros, so 600.00 becomes
                        // "600".
                        objItem.amt = (retailPrice * (tempQty)).ToString("G29");
                        objItem.stkRefSr = mData[i].stkRefSr;
                        objItem.stkRefRefSr = mData[i].stkRefRefSr;
                        objItem.PromoPer = "0";
                        if (CommonFunction.IsDecimal(mData[i].Promotion))
                        {
                            objItem.PromoPer = mData[i].Promotion;
                        }
                        objItem.disPer = "0";
                        if (CommonFunction.IsDecimal(mData[i].Disccount))
                        {
                            objItem.disPer = mData[i].Disccount;
                        }
                        // `disAmt` and `disPer` are overwritten with discount plus promotion. In
                        // the example above they become 90 and 15, while `PromoAmt` and `PromoPer`
                        // keep the promotion part alone.
                        if (CommonFunction.IsDecimal(objItem.disAmt) && CommonFunction.IsDecimal(objItem.PromoAmt))
                        {
                            objItem.disAmt = (Convert.ToDecimal(objItem.disAmt) + Convert.ToDecimal(objItem.PromoAmt)).ToString("G29");
                        }
                        if (CommonFunction.IsDecimal(objItem.disPer) && CommonFunction.IsDecimal(objItem.PromoPer))
                        {
                            objItem.disPer = (Convert.ToDecimal(objItem.disPer) + Convert.ToDecimal(objItem.PromoPer)).ToString("G29");
                        }
                        // Total tax for the row is the sum of whichever CGST, SGST and IGST
                        // amounts parse as decimals.
                        if (CommonFunction.IsDecimal(mData[i].CgstAmt))
                        {
                            tempTotalTax = tempTotalTax + Convert.ToDecimal(mData[i].CgstAmt);

                        }
                        if (CommonFunction.IsDecimal(mData[i].SgstAmt))
                        {
                            tempTotalTax = tempTotalTax + Convert.ToDecimal(mData[i].SgstAmt);

                        }
                        if (CommonFunction.IsDecimal(mData[i].IgstAmt))
                        {
                            tempTotalTax = tempTotalTax + Convert.ToDecimal(mData[i].IgstAmt);

                        }
                        if (CommonFunction.IsDecimal(mData[i].Price))
                        {
                            tempIgstamt = Convert.ToDecimal(mData[i].Price);

                        }
                        // The tax percent is total tax over the row's `Price`, and stays "0" when
                        // `Price` is 0 to avoid dividing by zero. For example, CGST 9 plus SGST 9
                        // on a price of 100 gives 18.
                        objItem.ttTxPer = "0";
                        if (tempIgstamt != 0)
                        {
                            objItem.ttTxPer = RoundDecimal((tempTotalTax * 100) / tempIgstamt);
                        }
                        objItem.ttTxAmt = RoundDecimal(tempTotalTax);
                        objItem.unit = mData[i].Unittype;
                        objItem.ProductCode = mData[i].ProductCode;
                        objproJson.json.Add(objItem);
                    }
                }
                tempStr = JsonConvert.SerializeObject(objproJson);
            }
            catch (Exception ex)
            {


            }
            return tempStr;
        }
        /// <summary>
        /// Emits one entry for each tax in each eligible row's `objPrdtaxt`, using the same row
        /// filter as `GetprodtJsn`. The tax amount is taken from the row's matching CGST, SGST or
        /// IGST amount, and any other tax name gets "0". Here `disPer` is the raw discount text,
        /// without the promotion that `GetprodtJsn` adds in. Any exception returns an empty string.
        /// </summary>
        public string GetprodtTaxJsn()
        {
            string tempStr = "";
            try
            {
                prodtTaxJsn objproTaxJson = new prodtTaxJsn();
                objproTaxJson.json = new List<billingProductTaxsJsonGstCls>();
                for (int i = 0; i < mData.Count; i++)
                {
                    if (!string.IsNullOrEmpty(mData[i].ItemName) && mData[i].Quantity != "0")
                    {
                        foreach (ProductTaxPL taxt in mData[i].objPrdtaxt)
                        {
                            billingProductTaxsJsonGstCls objItem = new billingProductTaxsJsonGstCls();
                            objItem.productName = mData[i].ItemName;
                            objItem.productID = mData[i].ProdId;
                            objItem.hsnSac = mData[i].HSNSac;
                            objItem.taxName = taxt.taxName;
                            objItem.taxPer = RoundDecimal(taxt.taxPercent);
                            if (taxt.taxName == "CGST")
                            {
                                objItem.taxAmt = mData[i].CgstAmt;
                            }
                            else if (taxt.taxName == "SGST")
                            {
                                objItem.taxAmt = mData[i].SgstAmt;
                            }
                            else if (taxt.taxName == "IGST")
                            {
                                objItem.taxAmt = mData[i].IgstAmt;
                            }
                            else
                            {
                                objItem.taxAmt = "0";
                            }
                            objItem.qty = mData[i].Quantity;
                            objItem.netRate = mData[i].Rate;
                            objItem.disPer = mData[i].Disccount;
                            objproTaxJson.json.Add(objItem);

                        }
                    }
                }
                tempStr = JsonConvert.SerializeObject(objproTaxJson);
            }
            catch (Exception ex)
            {


            }
            return tempStr;
        }
        /// <summary>
        /// Builds bill-level tax entries. CGST, SGST and IGST are always present, with type "1",
        /// using the overall percents and the total text boxes. Up to two deductions follow with
        /// type "3", taken from the first two entries of `objPrdTax.objDeduc`. Any entries after
        /// the second are ignored.
        /// </summary>
        public string GetallTaxJsn()
        {
            string tempStr = "";
            try
            {
                // The whole build runs on the UI thread because it reads text boxes. `Invoke` is
                // synchronous, so `tempStr` is set before the method returns.
                Dispatcher.Invoke(() =>
                {
                    allTaxJsn objproTaxJson = new allTaxJsn();
                    objproTaxJson.json = new List<billingTaxesJsonCls>();
                    billingTaxesJsonCls objItem = new billingTaxesJsonCls();
                    objItem.taxName = "CGST";
                    objItem.taxPer = RoundDecimal(cgstAmtPer);
                    objItem.taxAmt = txtcgstamtotal.Text;
                    objItem.taxType = "1";
                    objproTaxJson.json.Add(objItem);
                    objItem = new billingTaxesJsonCls();
                    objItem.taxName = "SGST";
                    objItem.taxPer = RoundDecimal(sgstAmtPer);
                    objItem.taxAmt = txtsgstamtotal.Text;
                    objItem.taxType = "1";
                    objproTaxJson.json.Add(objItem);
                    objItem = new billingTaxesJsonCls();
                    objItem.taxName = "IGST";
                    objItem.taxPer = RoundDecimal(igstAmtPer);
                    objItem.taxAmt = txtigstamtotal.Text;
                    objItem.taxType = "1";
                    objproTaxJson.json.Add(objItem);
                    if (objPrdTax.objDeduc != null && objPrdTax.objDeduc.Count > 0)
                    {
                        objItem = new billingTaxesJsonCls();
                        objItem.taxName = objPrdTax.objDeduc[0].taxName;
                        if (CommonFunction.IsDecimal(txtdeduction1per.Text))
                        {
                            // A deduction percent that parses is reformatted to two decimals. A
                            // deduction amount that parses is passed on as the typed text,
                            // unchanged. Anything that does not parse becomes "0".
                            objItem.taxPer = Convert.ToDecimal(txtdeduction1per.Text).ToString("0.00");
                        }
                        else
                        {
                            objItem.taxPer = "0";
                        }
                        if (CommonFunction.IsDecimal(txtdeduction1value.Text))
                        {
                            objItem.taxAmt = txtdeduction1value.Text;
                        }
                        else
                        {
                            objItem.taxAmt = "0";
                        }
                        objItem.taxType = "3";
                        objproTaxJson.json.Add(objItem);
                        if (objPrdTax.objDeduc.Count > 1)
                        {
                            objItem = new billingTaxesJsonCls();
                            objItem.taxName = objPrdTax.objDeduc[1].taxName;
                            if (CommonFunction.IsDecimal(txtdeduction2per.Text))
                            {
                                objItem.taxPer = Convert.ToDecimal(txtdeduction2per.Text).ToString("0.00");
                            }
                            else
                            {
                                objItem.taxPer = "0";
                            }
                            if (CommonFunction.IsDecimal(txtdeduction2value.Text))
                            {
                                objItem.taxAmt = txtdeduction2value.Text;
                            }
                            else
                            {
                                objItem.taxAmt = "0";
                            }
                            objItem.taxType = "3";
                            objproTaxJson.json.Add(objItem);
                        }
                    }
                    tempStr = JsonConvert.SerializeObject(objproTaxJson);
                });

            }
            catch (Exception ex)
            {


            }
            return tempStr;
        }


        /// <summary>
        /// Opens the salesperson popup. It sets `OpenPostion` to -1 and dims and blocks the window
        /// until a cancel or a selection restores it. The list is filled synchronously from the
        /// local database.
        /// </summary>
        private void OpenSalePerson()
        {
            try
            {
                OpenPostion = -1;
                IsHitTestVisible = false;
                Opacity = 0.5;
                popSaleperson.IsOpen = true;
                txtsearchsale.Focus();
                FillEmployee();
            }
            catch (Exception ex)
            {

            }
        }

        private void textbox1_MouseLeftButtonDownSalePerson(object sender, MouseButtonEventArgs e)
        {
            OpenSalePerson();
        }

        /// <summary>
        /// Closes the salesperson popup and restores the window. `OpenPostion` and the current
        /// salesperson are left unchanged.
        /// </summary>
        private void Button_Click_CancelSalesperson(object sender, RoutedEventArgs e)
        {
            try
            {
                IsHitTestVisible = true;
                Opacity = 1;
                popSaleperson.IsOpen = false;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Closes the split-bill popup and restores the dimmed window.
        /// </summary>
        private void Button_Click_Cancelsplitbill(object sender, RoutedEventArgs e)
        {
            try
            {
                IsHitTestVisible = true;
                Opacity = 1;
                popsplitbill.IsOpen = false;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Opens the performance report window and closes this one.
        /// </summary>
        private void Button_Click_startEndday(object sender, RoutedEventArgs e)
        {
            try
            {
                PerformanceReport objReport = new PerformanceReport();
                objReport.Show();
                Close();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Closes the address-list popup and restores the dimmed window.
        /// </summary>
        private void Button_Click_CancelAddress(object sender, RoutedEventArgs e)
        {
            try
            {
                IsHitTestVisible = true;
                Opacity = 1;
                popAddressList.IsOpen = false;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Creates the salesperson worker in `backgroundWorkerSaleperson` and attaches its
        /// handlers. This must run before that worker is started.
        /// </summary>
        private void BackgroundWorkerFormSales()
        {
            try
            {
                backgroundWorkerSaleperson = new BackgroundWorker();

                // what to do in the background thread
                backgroundWorkerSaleperson.DoWork +=
                    new DoWorkEventHandler(BackgroundWorkerSales_DoWork);

                // what to do when worker completes its task (notify the user)
                backgroundWorkerSaleperson.RunWorkerCompleted +=
                    new RunWorkerCompletedEventHandler(
                    BackgroundWorkersales_RunWorkerCompleted);

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Clears the list and shows the progress bar through the dispatcher. It then fetches
        /// matching users from the `vaiGetAutoFillUsers` endpoint, using the stored user id, login
        /// key and current search text. If the request fails, the exception is swallowed and
        /// `e.Result` stays null.
        /// </summary>
        private void BackgroundWorkerSales_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Dispatcher.Invoke(() =>
                {
                    txtmsgsale.Visibility = Visibility.Collapsed;
                    prgsubmitsale.Visibility = Visibility.Visible;
                    lstsaleperson.ItemsSource = null;

                });
                string Userid = Properties.Settings.Default.Userid;
                string SecurityCode = Properties.Settings.Default.Loginkey;
                WebClient client = new WebClient();
                client.QueryString.Add("UserId", Userid);
                client.QueryString.Add("Tokenkey", SecurityCode);
                client.QueryString.Add("txt", SearchTextSales);
                string response = client.DownloadString(CommonFunction.BASE_URL + "vaiGetAutoFillUsers");
                e.Result = response;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Local lookup used by the popup and by each keystroke in its search box. It appends the
        /// mobile number to each `Name` for display. That changed `Name` is what a selection later
        /// copies into `txtsaleperson`.
        /// </summary>
        private void FillEmployee()
        {
            objSaleslst = new List<AutoFillUserInfoCls>();
            objSaleslst = objSql.getEmpLoyeeLst(SearchTextSales);
            for (int i = 0; i < objSaleslst.Count; i++)
            {
                objSaleslst[i].Name = objSaleslst[i].Name + " " + objSaleslst[i].Mobile;
            }
            lstsaleperson.ItemsSource = null;
            lstsaleperson.ItemsSource = objSaleslst;
            if (objSaleslst.Count == 0)
            {
                txtmsgsale.Text = "No Sales Person Found";
                txtmsgsale.Visibility = Visibility.Visible;
            }
            // Setting `Clicksales` marks the list as freshly filled.
            Clicksales = true;

        }
        /// <summary>
        /// Parses the web lookup result into `objSaleslst`. Progress and message are hidden first,
        /// so they stay hidden even when a null result makes `ToString` throw into the catch.
        /// </summary>
        private void BackgroundWorkersales_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                objSaleslst = new List<AutoFillUserInfoCls>();
                txtmsgsale.Visibility = Visibility.Collapsed;
                prgsubmitsale.Visibility = Visibility.Collapsed;


                string result = e.Result.ToString();
                // Anything of 10 characters or fewer counts as no data. For example, an empty JSON
                // array "[]" has length 2 and shows "No Sales Person Found".
                if (result.Length > 10)
                {
                    objSaleslst = JsonConvert.DeserializeObject<List<AutoFillUserInfoCls>>(result);

                    for (int i = 0; i < objSaleslst.Count; i++)
                    {
                        // The web list shows name, designation and mobile. The local list from
                        // `FillEmployee` shows only name and mobile.
                        objSaleslst[i].Name = objSaleslst[i].Name + " " + objSaleslst[i].designation + " " + objSaleslst[i].Mobile;
                    }
                    lstsaleperson.ItemsSource = null;
                    lstsaleperson.ItemsSource = objSaleslst;
                    if (objSaleslst.Count == 0)
                    {
                        txtmsgsale.Text = "No Sales Person Found";
                        txtmsgsale.Visibility = Visibility.Visible;
                    }
                    Clicksales = true;
                    // The list takes focus only when results exist and no search text was typed,
                    // so typing in the search box is not interrupted.
                    if (objSaleslst.Count > 0 && string.IsNullOrEmpty(txtsearchsale.Text))
                    {
                        lstsaleperson.Focus();
                    }
                }
                else
                {
                    txtmsgsale.Text = "No Sales Person Found";
                    txtmsgsale.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {

            }

        }
        private void lvItems_SelectionChangedSales(object sender, MouseButtonEventArgs e)
        {
            SlectSalesPerson();
        }
        /// <summary>
        /// Closes the popup, restores the window and, for a valid selection, stores the salesperson
        /// id. That id is sent as `sBy` when the order is saved. `OpenPostion` ends at -2 when
        /// nothing valid is selected and at 0 after a selection, which then highlights the
        /// add-product button.
        /// </summary>
        private void SlectSalesPerson()
        {
            try
            {
                OpenPostion = -2;
                Clicksales = false;
                IsHitTestVisible = true;
                Opacity = 1;
                popSaleperson.IsOpen = false;
                int SelectedIndex = lstsaleperson.SelectedIndex;
                // The selected index maps straight into `objSaleslst` because that list is the
                // `ItemsSource`. The bounds check guards against a list refilled since the click.
                if (SelectedIndex >= 0 && objSaleslst.Count > SelectedIndex)
                {
                    txtsaleperson.Text = objSaleslst[SelectedIndex].Name;
                    SalesUserId = objSaleslst[SelectedIndex].UserID.ToString();
                    OpenPostion = 0;
                    SetFocusBorderColour(btnaddproduct, null);
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Every keystroke re-queries the local database with the new text. `Clicksales` is cleared
        /// again after `FillEmployee` sets it.
        /// </summary>
        private void textBox_TextChangedSales(object sender, TextChangedEventArgs e)
        {
            SearchTextSales = txtsearchsale.Text.ToString();
            try
            {
                FillEmployee();
                Clicksales = false;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Any change to a deduction field recalculates the bill totals.
        /// </summary>
        private void textBox_TextChangedDeduction(object sender, TextChangedEventArgs e)
        {
            calculatePrice();
        }

        /// <summary>
        /// Shows the change to return, which is tendered amount minus amount payable, and "0" when
        /// the tender is short. Non-numeric text counts as 0. For example, payable 450 and tendered
        /// 500 show 50, while tendered 400 shows 0.
        /// </summary>
        private void textBox_TextChangedTendor(object sender, TextChangedEventArgs e)
        {
            decimal tendorAmt = 0;
            decimal amtPayble = 0;
            try
            {
                
                if (CommonFunction.IsDecimal(txtamtpayble.Text))
                {
                    amtPayble = Convert.ToDecimal(txtamtpayble.Text);
                }
                if (CommonFunction.IsDecimal(txttendorAmt.Text))
                {
                    tendorAmt = Convert.ToDecimal(txttendorAmt.Text);
                }
                if (amtPayble <= tendorAmt)
                {
                    txtreturncharge.Text = (tendorAmt - amtPayble).ToString("G29");

                }
                else
                {
                    txtreturncharge.Text = "0";

                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Applies the picked serial or tag to the product at `ProductPos` in `ojbStorLst` and adds
        /// it to the cart. It acts only while `ClickSerial` is set by `FillTagList`, and it clears
        /// that flag first so a repeated click does nothing until the list is filled again.
        /// </summary>
        private void SelectTagList()
        {
            try
            {
                if (ClickSerial)
                {
                    ClickSerial = false;
                    popSerialNumber.IsOpen = false;
                    int SelectedIndex = lstSerialno.SelectedIndex;
                    // This requires valid indexes into both the serial list and the stored
                    // products. If not, the popup simply closes.
                    if (SelectedIndex >= 0 && objSerialLst.Count > SelectedIndex && ojbStorLst.Count > ProductPos)
                    {
                        ojbStorLst[ProductPos].NetAmt = objSerialLst[SelectedIndex].sellRate.ToString("G29");
                        ojbStorLst[ProductPos].Narration = objSerialLst[SelectedIndex].narration;
                        ojbStorLst[ProductPos].ProductCode = objSerialLst[SelectedIndex].tagNumber;
                        ojbStorLst[ProductPos].productBatchTBSr = objSerialLst[SelectedIndex].sr;
                        ojbStorLst[ProductPos].stkRefRefSr = "";
                        // The tag number is also the stock reference, with null turned into an
                        // empty string. `isBarcode` is set before `FillProducttocart`.
                        ojbStorLst[ProductPos].stkRefSr = objSerialLst[SelectedIndex].tagNumber ?? "";
                        isBarcode = true;
                        FillProducttocart(ProductPos);
                    }
                }

            }
            catch (Exception ex)
            {

            }
        }
        private void lvItems_SelectionChangedSerial(object sender, MouseButtonEventArgs e)
        {
            SelectTagList();
        }
        /// <summary>
        /// Clears the remembered click position and closes the serial popup without changing the
        /// cart.
        /// </summary>
        private void Button_Click_CancelSerialNumber(object sender, RoutedEventArgs e)
        {
            ClearClickPosition();
            popSerialNumber.IsOpen = false;
        }
        /// <summary>
        /// Creates the serial-number worker in `backgroundWorkerSerialNumber` and attaches its
        /// handlers. This must run before that worker is started.
        /// </summary>
        private void BackgroundWorkerFormSerialNumber()
        {
            try
            {
                backgroundWorkerSerialNumber = new BackgroundWorker();

                // what to do in the background thread
                backgroundWorkerSerialNumber.DoWork +=
                    new DoWorkEventHandler(BackgroundWorkerSerialNumber_DoWork);

                // what to do when worker completes its task (notify the user)
                backgroundWorkerSerialNumber.RunWorkerCompleted +=
                    new RunWorkerCompletedEventHandler(
                    BackgroundWorkerSerialNumber_RunWorkerCompleted);

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Fetches the batch serial list for `strproductID` and the current search text from the
        /// `viaSyncProductBatchSerialLst` endpoint. This query uses the key "Userid", whereas the
        /// salesperson lookup uses "UserId". Failures are swallowed and leave `e.Result` null.
        /// </summary>
        private void BackgroundWorkerSerialNumber_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Dispatcher.Invoke(() =>
                {
                    txtmsgSerialno.Visibility = Visibility.Collapsed;
                    prgsubmitSerial.Visibility = Visibility.Visible;
                    lstSerialno.ItemsSource = null;

                });
                string Userid = Properties.Settings.Default.Userid;
                string SecurityCode = Properties.Settings.Default.Loginkey;
                WebClient client = new WebClient();
                client.QueryString.Add("Userid", Userid);
                client.QueryString.Add("Tokenkey", SecurityCode);
                client.QueryString.Add("productID", strproductID);
                client.QueryString.Add("searchTxt", SearchTextSerialNumber);
                string response = client.DownloadString(CommonFunction.BASE_URL + "viaSyncProductBatchSerialLst");
                e.Result = response;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Fills the serial popup from the local database. It has no try block, so a non-numeric
        /// `strproductID` or a database error is thrown to the caller.
        /// </summary>
        private void FillTagList()
        {
            objSerialLst = new List<productWithTagsTBPL>();
            txtmsgSerialno.Visibility = Visibility.Collapsed;
            prgsubmitSerial.Visibility = Visibility.Collapsed;
            List<productWithTagsTBPL> objSerialLstdumy = new List<productWithTagsTBPL>();
            // Before `ToInt32`, `strproductID` must be numeric text.
            objSerialLstdumy = objSql.getProductTagList(Convert.ToInt32(strproductID), SearchTextSerialNumber);
            lstSerialno.ItemsSource = null;
            if (objSerialLstdumy.Count == 0)
            {
                txtmsgSerialno.Text = "No Serial Number Found";
                txtmsgSerialno.Visibility = Visibility.Visible;
            }
            else
            {
                for (int i = 0; i < objSerialLstdumy.Count; i++)
                {
                    // Tags whose number already appears as a `ProductCode` in the grid are
                    // skipped, so a serial already in the cart cannot be picked twice. If every
                    // tag is already in the cart, the second "No Serial Number Found" message is
                    // shown.
                    if (mData.Where(d => d.ProductCode == objSerialLstdumy[i].tagNumber).Count() == 0)
                    {
                        objSerialLst.Add(objSerialLstdumy[i]);
                    }
                }
                for (int i = 0; i < objSerialLst.Count; i++)
                {
                    // Rows are numbered from 1 in display order. Round-tripping `sellRate` through
                    // "G29" drops trailing zeros, so 150.00 becomes 150.
                    objSerialLst[i].Serial = i + 1;
                    objSerialLst[i].sellRate = Convert.ToDecimal(objSerialLst[i].sellRate.ToString("G29"));
                }
                lstSerialno.ItemsSource = objSerialLst;
                if (objSerialLst.Count == 0)
                {
                    txtmsgSerialno.Text = "No Serial Number Found";
                    txtmsgSerialno.Visibility = Visibility.Visible;
                }
                txtsearchSerialnumber.Focus();
            }
            // This is set even when the list is empty. It enables the next `SelectTagList` call,
            // which is then ignored by the index checks.
            ClickSerial = true;

        }

    }
}
