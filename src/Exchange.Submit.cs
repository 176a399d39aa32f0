/*
 * Handles the add-product popup, the delivery-address and new-buyer popups, the split-payment
 * popup and the final checks before an order is generated. SubmitOrder reads the customer fields
 * and checks them. It then picks the bill type and payment mode, fills the shared amount fields
 * and lstsplitbill, and starts backgroundGenrateOrder. Two BackgroundWorkers are built by the
 * BackgroundWorkerForm methods. The pay-mode worker sleeps and then focuses txtboxspltbill. The
 * product-tax worker's completion handler looks up tax rows and computes objSelected's amounts.
 * Each popup dims the window and turns off hit testing, and each successful close restores both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WindowPosPL;
using static VellaZa.CommonFunction;

namespace VellaZa
{
    /// <summary>
    /// Interaction logic for Exchange.xaml
    /// </summary>
    public partial class Exchange : Window
    {
        #region **********OpenAddProduct**********
        private void OpenAddProduct()
        {
            try
            {
                Int32 SelectFocus = 0;

                // The combo's placeholder text "Select State" is treated the same as no state
                // chosen.
                StateName = txtsate.Text;
                if (StateName == "Select State")
                {
                    StateName = "";
                }
                if (SelectFocus == 3 && StateName.Length == 0 && !string.IsNullOrEmpty(txtBusinesName.Text))
                {
                    MessageBox.Show("Select State");
                    return;
                }
                // OpenPostion records which input is active; this method uses 1 for the
                // add-product popup, and the other values set in this code are 11 (tender), 15
                // (split), 17 (card) and 19 (wallet).
                SetFocusBorderColour(null, britmecode);
                OpenPostion = 1;
                if (txtitemcode.Text.Length > 0)
                {
                    isclicked = true;
                }
                // Clearing objSelected and isAlreadyAdded puts the popup in add mode;
                // Button_Click_Remove only deletes a row when isAlreadyAdded is true, so a fresh
                // product can never remove an existing row.
                objSelected = null;
                isAlreadyAdded = false;
                txtprdqty.Text = "";
                txtitemcode.Text = "";
                txtitemname.Text = "";
                txtunit.Text = "";
                txtrate.Text = "";
                // Tax, discount and promotion boxes reset to "0" rather than empty, while text and
                // amount boxes are cleared.
                txtcgst.Text = "0";
                txtsgst.Text = "0";
                txtigst.Text = "0";
                txtprice.Text = "";
                txtbillamt.Text = "";
                txtBarcode.Text = "";
                txtdisscount.Text = "0";
                txtavailableqty.Text = "";
                txtpromotion.Text = "0";
                // Dims the main window and stops clicks on it while the popup is open;
                // Button_Click_Remove restores both when the popup closes.
                this.IsHitTestVisible = false;
                this.Opacity = 0.5;

                popadd.IsOpen = true;
                grdaddproduct.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#18a15f"));
                txtaddproductheading.Foreground = (Brushes.White);
                icncrs.Foreground = (Brushes.White);
                txtesc.Foreground = (Brushes.White);
                txtaddproductheading.Text = "Add Product";
                txtitemcode.Focus();
                // The rate box becomes editable only when the isEditRate setting is on; this
                // method never sets it read-only.
                if (Properties.Settings.Default.isEditRate)
                {
                    txtrate.IsReadOnly = false;
                }

                // The remove button is hidden because a product being added has no row in mData to
                // remove yet.
                txtmsgProduct.Visibility = Visibility.Hidden;
                btnremove.Visibility = Visibility.Hidden;
                txtnarration.Text = "";
                // In add mode the quantity box spans two grid columns and the second quantity
                // column and its heading are hidden.
                brdqty.SetValue(Grid.ColumnSpanProperty, 2);
                brdttqty.Visibility = Visibility.Hidden;
                brdqtyheading.SetValue(Grid.ColumnSpanProperty, 2);
                brdttqtyheading.Visibility = Visibility.Hidden;
                txtqtyheading.Text = "Qty";
            }
            catch (Exception e)
            {
            }
        }

        #endregion

        /// <summary>
        /// Opens the add-product popup in its reset, add-only state.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            OpenAddProduct();
        }

        /// <summary>
        /// Checks all four delivery fields and shows a message beside each empty one, so several
        /// errors can show at once. isValid becomes true when any field is missing, and the popup
        /// closes and the window is restored only when it stays false.
        /// </summary>
        private void Button_Click_SubmitDelivery(object sender, RoutedEventArgs e)
        {
            try
            {
                Boolean isValid = false;
                // Earlier messages are hidden first, so a field corrected since the last attempt
                // no longer shows its error.
                txtDeladdressValidation.Visibility = Visibility.Hidden;
                txtDelCityValidation.Visibility = Visibility.Hidden;
                txtDelstateValidation.Visibility = Visibility.Hidden;
                txtDelPincodeValidation.Visibility = Visibility.Hidden;

                if (string.IsNullOrEmpty(txtDeladdress.Text))
                {
                    txtDeladdressValidation.Text = "Enter Delivery Address";
                    txtDeladdressValidation.Visibility = Visibility.Visible;
                    isValid = true;
                }

                if (string.IsNullOrEmpty(txtDelCity.Text))
                {
                    txtDelCityValidation.Text = "Enter Delivery City";
                    txtDelCityValidation.Visibility = Visibility.Visible;
                    isValid = true;
                }

                // The state combo counts as empty when it still shows the "Select State"
                // placeholder.
                if (string.IsNullOrEmpty(chkDelState.Text) || chkDelState.Text == "Select State")
                {
                    txtDelstateValidation.Text = "Enter Delivery State";
                    txtDelstateValidation.Visibility = Visibility.Visible;
                    isValid = true;
                }

                if (string.IsNullOrEmpty(txtDelPincode.Text))
                {
                    txtDelPincodeValidation.Text = "Enter Delivery Pin Code";
                    txtDelPincodeValidation.Visibility = Visibility.Visible;
                    isValid = true;
                }

                if (!isValid)
                {
                    this.IsHitTestVisible = true;
                    this.Opacity = 1;
                    popaddress.IsOpen = false;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Checks the new-buyer form in a fixed order and stops at the first failure, showing that
        /// field's message and focusing it. Only when every check passes is the buyer stored
        /// through objSql, after which the address list popup opens.
        /// </summary>
        private void Button_Click_SubmitAddAddress(object sender, RoutedEventArgs e)
        {
            try
            {

                // All messages are hidden up front, because each check returns early and would
                // otherwise leave an older message visible.
                txtNameNewValidation.Visibility = Visibility.Hidden;
                txtMobileNewValidation.Visibility = Visibility.Hidden;
                txtEmailNewValidation.Visibility = Visibility.Hidden;
                txtcompnayNameValidation.Visibility = Visibility.Hidden;
                txtaddressNewValidationNew.Visibility = Visibility.Hidden;
                txtCityValidationNew.Visibility = Visibility.Hidden;
                txtstatevalidation.Visibility = Visibility.Hidden;
                txtgstValidationNew.Visibility = Visibility.Hidden;

                // Field values are read before validation; the country is always "India", and
                // narration and ship image URL are always empty.
                string BusinessName = txtcompnayName.Text;
                string bAddress = txtaddressNew.Text;
                string bCountry = "India";
                string bState = txtstate.Text;
                string bCity = txtCityNew.Text;
                string bNarration = "";
                string bShipImageUrl = "";
                string bPincode = txtPincodeNew.Text;
                string Gstin = txtGst.Text;
                string PersonName = txtNameNew.Text;
                string Mobile = txtMobileNew.Text;
                string personEmail = txtEmailNew.Text;
                if (string.IsNullOrEmpty(txtNameNew.Text))
                {
                    txtNameNewValidation.Text = "Enter Name";
                    txtNameNewValidation.Visibility = Visibility.Visible;
                    txtNameNew.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(txtMobileNew.Text))
                {
                    txtMobileNewValidation.Text = "Enter Mobile";
                    txtMobileNewValidation.Visibility = Visibility.Visible;
                    txtMobileNew.Focus();
                    return;
                }

                // Email is optional and is checked with EmailIsValid only when something was
                // typed.
                if (!string.IsNullOrEmpty(txtEmailNew.Text) && !CommonFunction.EmailIsValid(txtEmailNew.Text))
                {
                    txtEmailNewValidation.Text = "Enter valid Email";
                    txtEmailNewValidation.Visibility = Visibility.Visible;
                    txtEmailNew.Focus();
                    return;
                }

                string gstNo = txtGst.Text;
                // A company name is required only when a GST number is entered.
                if (string.IsNullOrEmpty(txtcompnayName.Text) && !string.IsNullOrEmpty(gstNo))
                {
                    txtcompnayNameValidation.Text = "Enter Company Name";
                    txtcompnayNameValidation.Visibility = Visibility.Visible;
                    txtcompnayName.Focus();
                    return;
                }

                if (string.IsNullOrEmpty(txtaddressNew.Text))
                {
                    txtaddressNewValidationNew.Text = "Enter Address";
                    txtaddressNewValidationNew.Visibility = Visibility.Visible;
                    txtaddressNew.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(txtCityNew.Text))
                {
                    txtCityValidationNew.Text = "Enter City";
                    txtCityValidationNew.Visibility = Visibility.Visible;
                    txtCityNew.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(txtstate.Text))
                {
                    txtstatevalidation.Text = "Enter State";
                    txtstatevalidation.Visibility = Visibility.Visible;
                    txtstate.Focus();
                    return;
                }
                // The GST format check runs last, after the address fields, so the address errors
                // are shown first.
                if (!string.IsNullOrEmpty(gstNo) && !CommonFunction.GSTIsValid(gstNo))
                {
                    txtgstValidationNew.Text = "Enter Valid GST No.";
                    txtgstValidationNew.Visibility = Visibility.Visible;
                    txtGst.Focus();
                    return;
                }
                objSql.InsertBuyerCompanyShipmentOfflineTB(BusinessName, bAddress, bCountry, bState, bCity, bNarration, bShipImageUrl, bPincode, Gstin, PersonName, Mobile, personEmail);

                popaddressNew.IsOpen = false;
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popaddressNew.IsOpen = false;
                // After saving, the address list popup opens and focus moves to the mobile box on
                // the main form.
                popAddressList.IsOpen = true;
                txtMobile.Focus();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Clearing isDraft makes SubmitOrder take the bill type from the invoice, order and
        /// proforma radio buttons instead of the draft type 31.
        /// </summary>
        private void Button_Click_PlaceOrder(object sender, RoutedEventArgs e)
        {
            isDraft = false;
            SubmitOrder();
        }

        /// <summary>
        /// Keeps the remaining amount in the split popup current as any amount box changes. Text
        /// that is not a decimal counts as 0. Example: payable 500, cash 200, card 150, wallet
        /// blank gives 500 - 350 = 150; overpaying gives a negative figure.
        /// </summary>
        private void changeBarcodeAmt(object sender, TextChangedEventArgs e)
        {
            decimal Cash = 0;
            decimal Card = 0;
            decimal Wallet = 0;
            decimal payble = 0;
            if (CommonFunction.IsDecimal(txtcashamt.Text))
            {
                Cash = Convert.ToDecimal(txtcashamt.Text);
            }
            if (CommonFunction.IsDecimal(txtcardamt.Text))
            {
                Card = Convert.ToDecimal(txtcardamt.Text);
            }
            if (CommonFunction.IsDecimal(txtwalletamt.Text))
            {
                Wallet = Convert.ToDecimal(txtwalletamt.Text);
            }
            if (CommonFunction.IsDecimal(txtpaybleamt.Text))
            {
                payble = Convert.ToDecimal(txtpaybleamt.Text);
            }

            txtremainingAmt.Text = (payble - (Cash + Card + Wallet)).ToString();
        }

        #region ****************submit Order*******************
        /// <summary>
        /// Submit Order
        /// </summary>
        private void SubmitOrder()
        {
            try
            {
                // Every field shared with the order worker is reset first, so values from an
                // earlier attempt that stopped early cannot leak into this one.
                CashAmt = "0";
                CardAmt = "0";
                WalletAmt = "0";
                CardAmtRefernce = "";
                WalletRefernce = "";

                personEmail = "";
                PersonName = "";
                CountryCode = "";
                Mobile = "";
                BusinessName = "";
                Address = "";
                State = "";
                City = "";
                Pincode = "";
                Gstin = "";

                grossAmt = 0;
                ttBilAmt = 0;
                payAmt = 0;
                paidAmt = 0;
                netAmt = 0;
                pType = 1;
                string PaymentMode = chkptype.Text;
                // billPTypeStr maps the payment combo text to a code; this method handles 1
                // (cash), 6 (card), 21 (wallet) and 22 (split), matching the names and codes
                // written into lstsplitbill below.
                pType = CommonFunction.billPTypeStr(PaymentMode);

                billType = 8;

                InvoiceType = 0;

                // Check if product added or not
                if (mData.Count == 0)
                {
                    MessageBox.Show("Add atleast one product");
                    return;
                }
                // A list whose first row has no item name counts as having no product.
                if (string.IsNullOrEmpty(mData[0].ItemName))
                {
                    MessageBox.Show("Add atleast one product");
                    return;
                }

                BusinessName = txtBusinesName.Text;
                PersonName = txtpersonname.Text;
                Mobile = txtMobile.Text;
                personEmail = txtemail.Text;
                Address = txtaddress.Text;
                InvoiceType = 1;
                if (!string.IsNullOrEmpty(Mobile) || !string.IsNullOrEmpty(PersonName) || !string.IsNullOrEmpty(BusinessName) || !string.IsNullOrEmpty(personEmail) || !string.IsNullOrEmpty(Address))
                {
                    InvoiceType = 3;
                }

                if (InvoiceType == 2 || InvoiceType == 3)
                {
                    // Country code 91 is fixed for every customer with details.
                    CountryCode = "91";
                    if (string.IsNullOrEmpty(Mobile))
                    {
                        MessageBox.Show("Enter Person Mobile");
                        txtMobile.Focus();
                        return;
                    }
                    // The mobile must be present and numeric; both failures show the same message.
                    if (!CommonFunction.IsNumber(Mobile))
                    {
                        MessageBox.Show("Enter Person Mobile");
                        txtMobile.Focus();
                        return;
                    }
                    if (string.IsNullOrEmpty(PersonName))
                    {
                        MessageBox.Show("Enter Person Name");
                        txtpersonname.Focus();
                        return;
                    }
                    if (!string.IsNullOrEmpty(personEmail) && !CommonFunction.EmailIsValid(personEmail))
                    {
                        MessageBox.Show("Enter Valid Email");
                        txtemail.Focus();
                        return;
                    }

                    // GSTIN is read here because the business-name rule on the next line depends
                    // on it.
                    Gstin = txtgstNo.Text;
                    if (string.IsNullOrEmpty(BusinessName) && InvoiceType == 3 && !string.IsNullOrEmpty(Gstin))
                    {
                        MessageBox.Show("Enter Business Name");
                        txtBusinesName.Focus();
                        return;
                    }
                    if (InvoiceType != 3)
                    {
                        BusinessName = "";
                    }

                    // Address, state, city and pin code are required only when a business name is
                    // present; a personal customer needs just mobile and name.
                    if (string.IsNullOrEmpty(Address) && !string.IsNullOrEmpty(BusinessName))
                    {
                        MessageBox.Show("Enter Address");
                        txtaddress.Focus();
                        return;
                    }


                    State = txtsate.Text;
                    if (string.IsNullOrEmpty(State) || State == "Select State")
                    {
                        if (!string.IsNullOrEmpty(BusinessName))
                        {
                            MessageBox.Show("Select State");
                            txtsate.Focus();
                            return;
                        }
                    }

                    City = txtcity.Text;
                    if (string.IsNullOrEmpty(City) && !string.IsNullOrEmpty(BusinessName))
                    {
                        MessageBox.Show("Enter City");
                        txtcity.Focus();
                        return;
                    }

                    Pincode = txtpincode.Text;
                    if (string.IsNullOrEmpty(Pincode) && !string.IsNullOrEmpty(BusinessName))
                    {
                        MessageBox.Show("Enter Pin Code");
                        txtpincode.Focus();
                        return;
                    }

                    // A GSTIN must pass GSTIsValid, and its first two characters must equal the
                    // state code GetStateCode returns for the chosen state. Example: State "Andhra
                    // Pradesh" with a GSTIN starting "37" forces scodeAsPerState to "37", so that
                    // pair passes whatever GetStateCode returned.
                    Pincode = txtpincode.Text;
                    if (!string.IsNullOrEmpty(Gstin) && InvoiceType == 3)
                    {
                        if (!CommonFunction.GSTIsValid(Gstin))
                        {
                            MessageBox.Show("Enter Valid GST No.");
                            return;
                        }
                        string scodeAsPerState = CommonFunction.GetStateCode(State);
                        string stateCodeGST = Gstin.Substring(0, 2);
                        if (State == "Andhra Pradesh" && stateCodeGST == "37")
                        {
                            scodeAsPerState = "37";
                        }
                        if (scodeAsPerState != stateCodeGST)
                        {
                            MessageBox.Show("Enter Valid GST No.");
                            return;
                        }
                    }
                    else
                    {
                        // Without a GSTIN the value is cleared, so the order never carries an
                        // unchecked number.
                        Gstin = "";
                    }

                    // ship detail validation
                    if (chkadddelivery.IsChecked == true)
                    {
                        Boolean isValid = false;
                        txtDeladdressValidation.Visibility = Visibility.Hidden;
                        txtDelCityValidation.Visibility = Visibility.Hidden;
                        txtDelstateValidation.Visibility = Visibility.Hidden;
                        txtDelPincodeValidation.Visibility = Visibility.Hidden;

                        if (string.IsNullOrEmpty(txtDeladdress.Text))
                        {
                            txtDeladdressValidation.Text = "Enter Delivery Address";
                            txtDeladdressValidation.Visibility = Visibility.Visible;
                            isValid = true;
                        }

                        if (string.IsNullOrEmpty(txtDelCity.Text))
                        {
                            txtDelCityValidation.Text = "Enter Delivery City";
                            txtDelCityValidation.Visibility = Visibility.Visible;
                            isValid = true;
                        }

                        if (string.IsNullOrEmpty(chkDelState.Text) || chkDelState.Text == "Select State")
                        {
                            txtDelstateValidation.Text = "Enter Delivery State";
                            txtDelstateValidation.Visibility = Visibility.Visible;
                            isValid = true;
                        }

                        if (string.IsNullOrEmpty(txtDelPincode.Text))
                        {
                            txtDelPincodeValidation.Text = "Enter Delivery Pin Code";
                            txtDelPincodeValidation.Visibility = Visibility.Visible;
                            isValid = true;
                        }

                        if (isValid)
                        {
                            this.IsHitTestVisible = false;
                            this.Opacity = 0.5;
                            popaddress.IsOpen = true;
                            return;
                        }
                    }


                }
                else
                {
                    // Walk-in sale: name and mobile are set to "Cash", and city, pin and state are
                    // taken from objPrdTax when they are not empty. The inner try lets a failure
                    // here fall through without stopping the order.
                    PersonName = "Cash";
                    Mobile = "Cash";
                    try
                    {
                        if (!string.IsNullOrEmpty(objPrdTax.cityName))
                        {
                            City = objPrdTax.cityName;
                        }
                        if (!string.IsNullOrEmpty(objPrdTax.pincode))
                        {
                            Pincode = objPrdTax.pincode;
                        }
                        if (!string.IsNullOrEmpty(objPrdTax.stateName))
                        {
                            State = objPrdTax.stateName;
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }

                // Select Sales man if not selected - showing Sales man by default
                if (SalesUserId.Length < 2)
                {
                    // With no salesperson chosen (SalesUserId shorter than 2 characters), the
                    // picker opens and submission stops, so the order must be submitted again.
                    OpenSalePerson();
                    return;
                }

                // state 
                if (string.IsNullOrEmpty(State) || State == "Select State")
                {
                    if (!string.IsNullOrEmpty(objPrdTax.stateName))
                    {
                        State = objPrdTax.stateName;
                    }
                    else
                    {
                        State = "";
                    }
                }

                // city 
                if (string.IsNullOrEmpty(City) && !string.IsNullOrEmpty(objPrdTax.cityName))
                {
                    City = objPrdTax.cityName;
                }


                if (isDraft)
                {
                    billType = 31;
                }
                else
                {
                    if (rdoinvoice.IsChecked == true)
                    {
                        billType = 8;
                    }
                    else if (rdoorder.IsChecked == true)
                    {
                        billType = 10;
                    }
                    else if (rdoperforma.IsChecked == true)
                    {
                        billType = 5;
                    }
                }

                // A tender amount is required only for an invoice (8) when credit sale is switched
                // off.
                if (string.IsNullOrEmpty(txttendorAmt.Text) || !CommonFunction.IsDecimal(txttendorAmt.Text))
                {
                    if (billType == 8 && !Properties.Settings.Default.isCreditSale)
                    {
                        MessageBox.Show("Enter Tender Charge");
                        return;
                    }
                }

                if (CommonFunction.IsDecimal(txtnetamt.Text))
                {
                    netAmt = Convert.ToDecimal(txtnetamt.Text);
                }

                // ttBilAmt, payAmt and paidAmt all start from the same payable box; each stays 0
                // if that text is not a decimal.
                grossAmt = TotalGrosAmt;
                if (CommonFunction.IsDecimal(txtamtpayble.Text))
                {
                    ttBilAmt = Convert.ToDecimal(txtamtpayble.Text);
                }

                if (CommonFunction.IsDecimal(txtamtpayble.Text))
                {
                    payAmt = Convert.ToDecimal(txtamtpayble.Text);
                }

                if (CommonFunction.IsDecimal(txtamtpayble.Text))
                {
                    paidAmt = Convert.ToDecimal(txtamtpayble.Text);
                }

                if (ttBilAmt < 0)
                {
                    MessageBox.Show("Bill Amount can't be negative");
                    return;
                }

                TendorAmt = 0;
                if (CommonFunction.IsDecimal(txttendorAmt.Text))
                {
                    TendorAmt = Convert.ToDecimal(txttendorAmt.Text);
                }

                // For an invoice without credit sale, a tender below the bill is refused. Focus
                // goes to the tender box with the caret at its end, and OpenPostion becomes 11 to
                // match the highlighted tender border.
                if (TendorAmt < payAmt && billType == 8 && !Properties.Settings.Default.isCreditSale)
                {
                    MessageBox.Show("Sorry you have to pay full bill amount");
                    txttendorAmt.CaretIndex = txttendorAmt.Text.Length;
                    txttendorAmt.Focus();
                    OpenPostion = 11;
                    SetFocusBorderColour(null, brdtenderamt);
                    return;
                }

                decimal totalpaymentamt = 0;

                // A new list is made on each attempt, so payment rows never pile up across
                // retries.
                lstsplitbill = new List<billingPaymentModeJsonCls>();
                CashAmt = txtcashamt.Text;
                CardAmt = txtcardamt.Text;
                WalletAmt = txtwalletamt.Text;
                CardAmtRefernce = txtcardreference.Text;
                WalletRefernce = txtwalletrefernce.Text;

                // Split payment: each amount that is not a decimal is set to "0" so the Convert
                // calls below cannot fail. The sum must equal payAmt exactly, and any card or
                // wallet amount above 0 needs a reference. Otherwise the split popup reopens.
                if (pType == 22)
                {
                    if (CommonFunction.IsDecimal(CashAmt))
                    {
                        totalpaymentamt = Convert.ToDecimal(CashAmt);
                    }
                    else
                    {
                        CashAmt = "0";
                    }
                    if (CommonFunction.IsDecimal(CardAmt))
                    {
                        totalpaymentamt += Convert.ToDecimal(CardAmt);
                    }
                    else
                    {
                        CardAmt = "0";
                    }
                    if (CommonFunction.IsDecimal(WalletAmt))
                    {
                        totalpaymentamt += Convert.ToDecimal(WalletAmt);
                    }
                    else
                    {
                        WalletAmt = "0";
                    }
                    if (totalpaymentamt != payAmt)
                    {
                        OpensplitBill("Split");
                        return;
                    }
                    else if (Convert.ToDecimal(CardAmt) > 0 && string.IsNullOrEmpty(CardAmtRefernce))
                    {
                        OpensplitBill("Split");
                        return;
                    }
                    else if (Convert.ToDecimal(WalletAmt) > 0 && string.IsNullOrEmpty(WalletRefernce))
                    {
                        OpensplitBill("Split");
                        return;
                    }
                    else
                    {
                        // Only amounts above 0 become rows, each in a new object. Example: payAmt
                        // 1000, cash 400, card 600 with a reference, wallet blank gives rows Cash
                        // 400 and Card 600.
                        billingPaymentModeJsonCls payobj = new billingPaymentModeJsonCls();
                        if (Convert.ToDecimal(CashAmt) > 0)
                        {
                            payobj.name = "Cash";
                            payobj.amount = CashAmt;
                            payobj.reference = "";
                            payobj.pType = "1";
                            lstsplitbill.Add(payobj);
                        }
                        payobj = new billingPaymentModeJsonCls();
                        if (Convert.ToDecimal(CardAmt) > 0)
                        {
                            payobj.name = "Card";
                            payobj.amount = CardAmt;
                            payobj.pType = "6";
                            payobj.reference = CardAmtRefernce;
                            lstsplitbill.Add(payobj);
                        }
                        payobj = new billingPaymentModeJsonCls();
                        if (Convert.ToDecimal(WalletAmt) > 0)
                        {
                            payobj.name = "Wallet";
                            payobj.amount = WalletAmt;
                            payobj.pType = "21";
                            payobj.reference = WalletRefernce;
                            lstsplitbill.Add(payobj);
                        }
                    }
                }

                // A single card or wallet payment without a reference reopens the popup for that
                // mode only.
                if (pType == 6 && string.IsNullOrEmpty(CardAmtRefernce))
                {
                    OpensplitBill("Card");
                    return;
                }
                else if (pType == 21 && string.IsNullOrEmpty(WalletRefernce))
                {
                    OpensplitBill("Wallet");
                    return;
                }

                if (pType == 1)
                {
                    billingPaymentModeJsonCls payobj = new billingPaymentModeJsonCls();
                    payobj.name = "Cash";
                    payobj.amount = CashAmt;
                    payobj.reference = "";
                    payobj.pType = "1";
                    lstsplitbill.Add(payobj);
                }
                else if (pType == 6)
                {
                    billingPaymentModeJsonCls payobj = new billingPaymentModeJsonCls();
                    payobj.name = "Card";
                    payobj.amount = CardAmt;
                    payobj.pType = "6";
                    payobj.reference = CardAmtRefernce;
                    lstsplitbill.Add(payobj);
                }
                else if (pType == 21)
                {
                    billingPaymentModeJsonCls payobj = new billingPaymentModeJsonCls();
                    payobj.name = "Wallet";
                    payobj.amount = WalletAmt;
                    payobj.pType = "21";
                    payobj.reference = WalletRefernce;
                    lstsplitbill.Add(payobj);
                }

                // With a short tender (possible only when credit sale is allowed or the bill is
                // not an invoice), paidAmt is cut to the tender rounded to 2 places. The single
                // payment mode's amount is then overwritten with it, and so is the entry already
                // added to lstsplitbill.
                if (TendorAmt < payAmt)
                {
                    paidAmt = Math.Round(TendorAmt, 2);
                }
                if (pType == 6)
                {
                    CardAmt = paidAmt.ToString();
                }
                else if (pType == 21)
                {
                    WalletAmt = paidAmt.ToString();
                }
                else if (pType == 1)
                {
                    CashAmt = paidAmt.ToString();
                }
                if (pType == 1 || pType == 6 || pType == 21)
                {
                    lstsplitbill[lstsplitbill.Count - 1].amount = paidAmt.ToString();
                }

                // A draft records nothing as paid, though lstsplitbill is still built.
                if (billType == 31)
                {
                    paidAmt = 0;
                }

                // The order is generated on the worker from the fields set above; the submit
                // button is hidden and a progress bar shown in its place.
                backgroundGenrateOrder.RunWorkerAsync();
                btsubmit.Visibility = Visibility.Hidden;
                pgrsubmit.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        /// <summary>
        /// Any change of payment mode clears all amount and reference boxes. Card, Wallet and Split
        /// open the split popup; Cash does not. A selection that is not a ComboBoxItem with string
        /// content makes the cast fail, and the catch absorbs it.
        /// </summary>
        private void PaymentModeChangeListner(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                txtcardamt.Text = "";
                txtcashamt.Text = "";
                txtcardreference.Text = "";
                txtwalletrefernce.Text = "";
                txtwalletamt.Text = "";
                string chkselectedPaymentName = ((sender as ComboBox).SelectedItem as ComboBoxItem).Content as string;
                if (chkselectedPaymentName == "Card" || chkselectedPaymentName == "Wallet" || chkselectedPaymentName == "Split")
                {
                    OpensplitBill(chkselectedPaymentName);
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Hides every section and then shows only those for SelectedValue. Card and Wallet lock
        /// their amount to the full payable, while Split shows all three editable. The last step
        /// starts backgroundWorkerPaymode, which must already have been built by
        /// BackgroundWorkerFormPaymode.
        /// </summary>
        void OpensplitBill(string SelectedValue)
        {
            stkcash.Visibility = Visibility.Hidden;
            stkcard.Visibility = Visibility.Hidden;
            stkwallet.Visibility = Visibility.Hidden;
            txtcardamt.Visibility = Visibility.Hidden;
            txtwalletamt.Visibility = Visibility.Hidden;
            // Tender is set to the payable amount, so an invoice is not refused as short-paid on
            // the next submit.
            txttendorAmt.Text = txtamtpayble.Text;
            // Both amount boxes are made editable first, undoing an earlier Card or Wallet opening
            // before a Split opening.
            txtcardamt.IsReadOnly = false;
            txtwalletamt.IsReadOnly = false;
            this.IsHitTestVisible = false;
            this.Opacity = 0.5;
            popsplitbill.IsOpen = true;
            txtpaybleamt.Text = txtamtpayble.Text;
            if (SelectedValue == "Card")
            {
                OpenPostion = 17;
                txtcardamt.Text = txtamtpayble.Text;
                txtcardamt.IsReadOnly = true;
                stkcard.Visibility = Visibility.Visible;
                SetFocusBorderColourTextbox(txtcardreference);
            }
            else if (SelectedValue == "Wallet")
            {
                OpenPostion = 19;
                txtwalletamt.Text = txtamtpayble.Text;
                txtwalletamt.IsReadOnly = true;
                stkwallet.Visibility = Visibility.Visible;
                SetFocusBorderColourTextbox(txtwalletrefernce);
            }
            else if (SelectedValue == "Split")
            {
                OpenPostion = 15;
                txtcardamt.Visibility = Visibility.Visible;
                txtwalletamt.Visibility = Visibility.Visible;
                stkcash.Visibility = Visibility.Visible;
                stkcard.Visibility = Visibility.Visible;
                stkwallet.Visibility = Visibility.Visible;
                SetFocusBorderColourTextbox(txtcashamt);
            }
            backgroundWorkerPaymode.RunWorkerAsync();
        }

        private void Button_Click_Remove(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removes only when a row is being edited (isAlreadyAdded) and ClickedPos is below
                // the row count. Setting ItemsSource to null and back makes the list re-read mData
                // before calculatePrice runs.
                if (mData.Count > ClickedPos && isAlreadyAdded == true)
                {
                    mData.Remove(mData[ClickedPos]);
                    lstdata.ItemsSource = null;
                    lstdata.ItemsSource = mData;
                    calculatePrice();
                }
                // The popup always closes and the window is restored, whether or not a row was
                // removed.
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popadd.IsOpen = false;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Builds the pay-mode worker and wires its handlers; it must run before OpensplitBill
        /// starts the worker. Each call replaces the worker with a new one.
        /// </summary>
        private void BackgroundWorkerFormPaymode()
        {
            try
            {
                backgroundWorkerPaymode = new System.ComponentModel.BackgroundWorker();
                backgroundWorkerPaymode.DoWork += new System.ComponentModel.DoWorkEventHandler(BackgroundWorker1_DoWorkpayMode);
                backgroundWorkerPaymode.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(BackgroundWorker1_RunWorkerCompletedPaymode);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Waits 500 ms on a background thread and returns an empty result; the completed handler
        /// then does the focusing.
        /// </summary>
        private void BackgroundWorker1_DoWorkpayMode(object sender, DoWorkEventArgs e)
        {
            try
            {
                System.Threading.Thread.Sleep(500);
                e.Result = "";
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// The focus is delayed until after OpensplitBill returns. It is skipped when
        /// txtboxspltbill is null.
        /// </summary>
        private void BackgroundWorker1_RunWorkerCompletedPaymode(object sender, RunWorkerCompletedEventArgs e)
        {
            if (txtboxspltbill != null)
            {

                txtboxspltbill.Focus();
            }
        }

        /// <summary>
        /// Builds the product-tax worker and wires its handlers; nothing here starts it.
        /// </summary>
        private void BackgroundWorkerFormProductTax()
        {
            try
            {
                backgroundProductTax = new System.ComponentModel.BackgroundWorker();
                backgroundProductTax.DoWork += new System.ComponentModel.DoWorkEventHandler(BackgroundWorker1_DoWorkProductTax);
                backgroundProductTax.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(BackgroundWorker1_RunWorkerCompletedProductTax);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// DoWork only returns "1" at once, so all tax work happens in the completed handler.
        /// </summary>
        private void BackgroundWorker1_DoWorkProductTax(object sender, DoWorkEventArgs e)
        {
            try
            {
                e.Result = "1";
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Fetches the selected product's tax rows for the outlet state and customer state. It sets
        /// objSelected's tax percents, unit net amount, total, tax amounts and bill amount, mirrors
        /// them in the popup boxes, and then applies the promotion. It needs objSelected to be set;
        /// the finally block always restores the buttons.
        /// </summary>
        private void BackgroundWorker1_RunWorkerCompletedProductTax(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                string result = e.Result.ToString();
                if (result.Length > 0)
                {
                    decimal IGSTper = 0;
                    decimal CGSTper = 0;
                    decimal SGSTper = 0;
                    // The customer state placeholder is passed as an empty string, the same rule
                    // SubmitOrder uses.
                    string State_ = txtsate.Text;
                    if (State_ == "Select State")
                    {
                        State_ = "";
                    }
                    List<ProductTaxPL> tempobjPrdTax = new List<ProductTaxPL>();
                    tempobjPrdTax = objSql.getProductTax(objSelected.ProdID, OutletState, State_);
                    // A tax name not in the rows stays 0; if a name appears more than once, the
                    // last row wins.
                    foreach (ProductTaxPL taxobj in tempobjPrdTax)
                    {
                        if (taxobj.taxName == "SGST")
                        {
                            SGSTper = taxobj.taxPercent;
                        }
                        if (taxobj.taxName == "CGST")
                        {
                            CGSTper = taxobj.taxPercent;
                        }
                        if (taxobj.taxName == "IGST")
                        {
                            IGSTper = taxobj.taxPercent;
                        }
                    }

                    txtcgst.Text = RoundDecimal(CGSTper);
                    txtsgst.Text = RoundDecimal(SGSTper);
                    txtigst.Text = RoundDecimal(IGSTper);

                    objSelected.Sgst = RoundDecimal(SGSTper);
                    objSelected.Igst = RoundDecimal(IGSTper);
                    objSelected.Cgst = RoundDecimal(CGSTper);

                    decimal IGSTAmt = 0;
                    decimal CGSTAmt = 0;
                    decimal SGSTAmt = 0;
                    decimal Unitrate = 0;
                    decimal qtyint = 0;
                    decimal totalprice = 0;

                    // For item type 0 with a numeric MRP, the MRP is taken as tax-inclusive and
                    // the net unit rate is backed out. Example: MRP 118 with CGST 9, SGST 9, IGST
                    // 0 gives 11800 / 118 = 100, so NetAmt becomes "100".
                    if (objSelected.ItemType == 0 && CommonFunction.IsDecimal(objSelected.MRP))
                    {
                        //taxable Amt = 100 X MRP / 100 + IGST% + CGST% + SGST%
                        try
                        {
                            decimal taxableAmt = (Convert.ToDecimal(objSelected.MRP) * 100) / (100 + IGSTper + CGSTper + SGSTper);
                            objSelected.NetAmt = taxableAmt.ToString();
                        }
                        catch (Exception ex)
                        {

                        }
                    }


                    // Net amount or quantity text that is not a decimal counts as 0, which makes
                    // the total 0.
                    if (CommonFunction.IsDecimal(objSelected.NetAmt))
                    {
                        Unitrate = Convert.ToDecimal(objSelected.NetAmt);
                    }
                    if (CommonFunction.IsDecimal(objSelected.Quantity))
                    {
                        qtyint = Convert.ToDecimal(objSelected.Quantity);
                    }

                    //TotalAmt = UnitRate * QTY
                    totalprice = Unitrate * qtyint;


                    objSelected.TotalPrice = RoundDecimal(totalprice);
                    txtprice.Text = RoundDecimal(totalprice);

                    // Each tax is computed only for a positive total or a ProductSr above 0, and
                    // only for a percent above 0. Example: total 300 with CGST 9 and SGST 9 gives
                    // 27 each, and the bill becomes 354.
                    if (totalprice > 0 || objSelected.ProductSr > 0)
                    {
                        if (IGSTper > 0)
                        {
                            //IGST Amt =  TotalAmt *  IGST % /100
                            IGSTAmt = (totalprice * IGSTper) / 100;
                        }
                    }

                    if (totalprice > 0 || objSelected.ProductSr > 0)
                    {
                        if (SGSTper > 0)
                        {
                            //SGST Amt =  TotalAmt *  SGST % /100
                            SGSTAmt = (totalprice * SGSTper) / 100;
                        }
                    }
                    if (totalprice > 0 || objSelected.ProductSr > 0)
                    {
                        if (CGSTper > 0)
                        {
                            //CGST Amt =  TotalAmt *  CGST % /100
                            CGSTAmt = (totalprice * CGSTper) / 100;
                        }
                    }

                    //TotalAmt = TotalAmt + IGSTAmt + SGSTAmt + CGSTAmt;
                    totalprice = totalprice + IGSTAmt + SGSTAmt + CGSTAmt;

                    // Tax amounts are kept as strings with four decimals, while totals and bill
                    // amounts go through RoundDecimal.
                    objSelected.IgstAmt = IGSTAmt.ToString("0.0000");
                    objSelected.CgstAmt = CGSTAmt.ToString("0.0000");
                    objSelected.SgstAmt = SGSTAmt.ToString("0.0000");

                    objSelected.BillAmt = RoundDecimal(totalprice);
                    txtbillamt.Text = RoundDecimal(totalprice);

                    // The raw tax rows are kept on the item, so each product holds its own
                    // breakdown.
                    objSelected.objPrdTax = tempobjPrdTax;

                    // PromotionCal runs only after BillAmt and txtbillamt hold the taxed amount.
                    PromotionCal();
                }
                return;
            }
            catch (Exception ex)
            {
                return;
            }
            finally
            {
                // The finally block runs even on the early returns and on exceptions, so the
                // progress bar always goes away and the buttons return.
                stkprogress.Visibility = Visibility.Hidden;
                stkbtn.Visibility = Visibility.Visible;

                // The flag is cleared before SubmitToliSt runs, so a barcode add is passed on to
                // the list only once.
                if (barcodesearchAdd)
                {
                    barcodesearchAdd = false;
                    SubmitToliSt();
                }


            }
        }
    }
}
