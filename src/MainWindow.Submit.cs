using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Printing;
using System.Threading;
using System.Windows.Media.TextFormatting;
using System.Data.SQLite;
using MaterialDesignThemes;

namespace VellaZa
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IComponentConnector, IStyleConnector
    {
        #region submit
        /// <summary>
        /// Validates the bill, fills the shared billing fields and payment list, then starts
        /// backgroundGenrateOrder. Each step reads the text boxes and fields set by the steps
        /// before it. A failed check shows a message, moves focus or reopens a popup, then returns
        /// before the worker starts. The user has to submit again after correcting the input.
        /// </summary>
        private void SubmitOrder()
        {
            // An exception from any step below ends the method without a message and without
            // starting the order worker, so the submit button stays as it was.
            try
            {
                //checking whether details are entered or "Cash" is there in mobile
                #region  Validation
                BankAmt = "0";
                // All payment amounts and references are reset on each call, so values from an
                // earlier submission cannot reach the new bill if a later step never assigns them.
                CashAmt = "0";
                CardAmt = "0";
                WalletAmt = "0";
                CardAmtRefernce = "";
                WalletRefernce = "";
                Bankrefernce = "";
                GiftVoucher = "0";
 
                // Customer and location fields start empty. They are refilled either from the
                // customer text boxes or from the objPrdTax fallbacks further down.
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
                // Amounts stay zero until the billing amount region reads them from the totals and
                // text boxes.
                grossAmt = 0;
                ttBilAmt = 0;
                payAmt = 0;
                paidAmt = 0;
                netAmt = 0;
                pType = 1;//cash

                string selectionType = txtpaymentmode.Text;//Payment mode type
                // The numeric pType decides every payment branch below. The entries built later
                // show the codes the code relies on: 1 cash, 6 card, 21 wallet, 26 bank and 22
                // split.
                pType = CommonFunction.billPTypeStr(selectionType);//convert the mode type Cash,Card,Split into numerica value  
                // Provisional value only. The bill type region below always assigns billType
                // again, or keeps this 8 when no radio button is checked.
                billType = 8;//Sales to caption & type 
                InvoiceType = 0;

                if (mData.Count == 0)
                {
                    MessageBox.Show("Add atleast one product");
                    return;
                }
                // A non-empty mData is not enough, because Button_Click_Remove refills an emptied
                // list with 15 blank rows. The first row's ItemName shows whether a real product
                // was added.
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
                // InvoiceType becomes 3 as soon as any one of the five customer fields has text.
                // If all five are empty it stays 1, and the sale is recorded as a walk-in with
                // "Cash" placeholders.
                InvoiceType = 1;

                if (!string.IsNullOrEmpty(Mobile) || !string.IsNullOrEmpty(PersonName) ||
                    !string.IsNullOrEmpty(BusinessName) || !string.IsNullOrEmpty(personEmail) || !string.IsNullOrEmpty(Address))
                {
                    InvoiceType = 3;
                }
                 
                if (InvoiceType == 2 || InvoiceType == 3)//when cusotmer presents
                {
                    // The country code is fixed to "91" only when customer details are present. On
                    // the walk-in path it stays empty.
                    CountryCode = "91";
                    // The mobile number is mandatory for a customer bill. Both the empty check and
                    // the numeric check below show the same message.
                    if (string.IsNullOrEmpty(Mobile))//mobile validation
                    {
                        MessageBox.Show("Enter Person Mobile");
                        txtMobile.Focus();
                        return;
                    }

                    if (!CommonFunction.IsNumber(Mobile))
                    {
                        MessageBox.Show("Enter Person Mobile");
                        txtMobile.Focus();
                        return;
                    }
                    // Person name is required once any customer field is filled. For example,
                    // typing only an email still forces a name and a mobile number.
                    if (string.IsNullOrEmpty(PersonName))
                    {
                        MessageBox.Show("Enter Person Name");
                        txtpersonname.Focus();
                        return;
                    }
                    // Email is optional, but a non-empty value must pass EmailIsValid.
                    if (!string.IsNullOrEmpty(personEmail) && !CommonFunction.EmailIsValid(personEmail))
                    {
                        MessageBox.Show("Enter Valid Email");
                        txtemail.Focus();
                        return;
                    }

                    // A business name is required only when a GSTIN is typed. A customer with no
                    // GSTIN can leave it blank.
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
                    // Address, state, city and pin code are mandatory only when a business name is
                    // present. A bill with just a person name and mobile skips all four checks.
                    if (string.IsNullOrEmpty(Address) && !string.IsNullOrEmpty(BusinessName))
                    {
                        MessageBox.Show("Enter Address");
                        txtaddress.Focus();
                        return;
                    }
                    State = txtsate.Text;
                    // The combo's "Select State" prompt counts as no state, the same as empty
                    // text.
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

                    Pincode = txtpincode.Text;

                    // The GSTIN is checked only when one was typed. Its format must pass
                    // GSTIsValid, and its state prefix must match the chosen state.
                    if (!string.IsNullOrEmpty(Gstin) && InvoiceType == 3)
                    {
                        if (!CommonFunction.GSTIsValid(Gstin))
                        {
                            MessageBox.Show("Enter Valid GST No.");
                            return;
                        }

                        // GetStateCode maps the selected state name to the code that the GSTIN's
                        // first two characters are compared with.
                        string stateCode = CommonFunction.GetStateCode(State);
                        string enteredGstCode = Gstin.Substring(0, 2);
                        // For Andhra Pradesh, a GSTIN starting with 37 is accepted by replacing
                        // the looked-up code with 37. Any other prefix is still compared with
                        // GetStateCode's value.
                        if (State == "Andhra Pradesh" && enteredGstCode == "37")
                        {
                            stateCode = "37";
                        }
                        if (stateCode != enteredGstCode)
                        {
                            MessageBox.Show("Enter Valid GST No.");
                            return;
                        }
                    }
                    else
                    {
                        // An unused GSTIN is blanked so the order worker never receives a partial
                        // or stale number.
                        Gstin = "";
                    }

                    // Delivery fields are checked only when the separate delivery address box is
                    // ticked. All four checks run before returning, so every missing field shows
                    // its message at once.
                    if (chkadddelivery.IsChecked == true)
                    {
                        bool isValidate = false;

                        // Earlier messages are hidden first, so a field the user has since filled
                        // loses its old error.
                        txtDeladdressValidation.Visibility = Visibility.Collapsed;
                        txtDelCityValidation.Visibility = Visibility.Collapsed;
                        txtDelstateValidation.Visibility = Visibility.Collapsed;
                        txtDelPincodeValidation.Visibility = Visibility.Collapsed;

                        if (string.IsNullOrEmpty(txtDeladdress.Text))
                        {
                            txtDeladdressValidation.Text = "Enter Delivery Address";
                            txtDeladdressValidation.Visibility = Visibility.Visible;
                            isValidate = true;
                        }
                        if (string.IsNullOrEmpty(txtDelCity.Text))
                        {
                            txtDelCityValidation.Text = "Enter Delivery City";
                            txtDelCityValidation.Visibility = Visibility.Visible;
                            isValidate = true;
                        }
                        if (string.IsNullOrEmpty(chkDelState.Text) || chkDelState.Text == "Select State")
                        {
                            txtDelstateValidation.Text = "Enter Delivery State";
                            txtDelstateValidation.Visibility = Visibility.Visible;
                            isValidate = true;
                        }
                        if (string.IsNullOrEmpty(txtDelPincode.Text))
                        {
                            txtDelPincodeValidation.Text = "Enter Delivery Pin Code";
                            txtDelPincodeValidation.Visibility = Visibility.Visible;
                            isValidate = true;
                        }

                        if (isValidate)
                        {
                            // The window is dimmed and blocked while the address popup is open,
                            // the same pattern OpensplitBill and the add popup use.
                            this.IsHitTestVisible = false;
                            this.Opacity = 0.5;
                            popaddress.IsOpen = true;
                            return;
                        }
                    }
                     
                    
                }
                else//no customer inserted
                {
                    // A walk-in sale records "Cash" as both name and mobile. OpensplitBill's store
                    // credit lookup skips this value because it is not numeric.
                    PersonName = "Cash";
                    Mobile = "Cash";
                    // Location for a walk-in comes from objPrdTax. The inner try lets submission
                    // continue with blank location if reading it throws.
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
                // An id shorter than two characters opens the salesperson picker and stops this
                // submission.
                if (SalesUserId.Length < 2)//sales person Id
                {
                    OpenSalePerson();
                    return;
                }
                // This runs on both paths. A missing state falls back to objPrdTax.stateName, or
                // to "" so the "Select State" prompt text never reaches the order.
                if (string.IsNullOrEmpty(State) || State == "Select State")
                {
                    if (!string.IsNullOrEmpty(objPrdTax.stateName))
                    {
                        State = objPrdTax.stateName;
                    } else
                    {
                        State = "";
                    }
                }
                // City falls back to objPrdTax.cityName only when empty. Pin code has no second
                // fallback here.
                if (string.IsNullOrEmpty(City))
                {
                    if (!string.IsNullOrEmpty(objPrdTax.cityName))
                    {
                        City = objPrdTax.cityName;
                    }
                }
                #endregion

                #region billtype assigning 
                // A draft always gets bill type 31, whatever the radio buttons show, and its
                // paidAmt is forced to 0 near the end.
                if (isDraft)
                {
                    billType = 31;
                }
                else
                {
                    // A tax invoice uses 8 unless UserBillType is 18, 29 or 12, in which case that
                    // value is used. For example, UserBillType 18 gives billType 18, and the
                    // tender checks tied to billType 8 are then skipped.
                    if (rdoinvoice.IsChecked == true)
                    {
                        billType = 8;//sales to caption:tax invoice 
                        if (UserBillType == 18)
                        {
                            billType = 18;
                        }
                        else if (UserBillType == 29)
                        {
                            billType = 29;
                        }
                        else if (UserBillType == 12)
                        {
                            billType = 12;
                        }

                    }
                    else if (rdoorder.IsChecked == true)
                    {
                        billType = 10;//sales to caption:Purchase Order 
                    }
                    else if (rdoperforma.IsChecked == true)
                    {
                        billType = 5;//sales to caption:Purchase Quotation
                    }
                }
                #endregion

                // Tender is required only for a plain tax invoice (billType 8) when credit sale is
                // off. Orders, quotations, drafts and the UserBillType variants can be submitted
                // without it.
                if (string.IsNullOrEmpty(txttendorAmt.Text) || !CommonFunction.IsDecimal(txttendorAmt.Text))
                {
                    if (billType == 8 && !VellaZa.Properties.Settings.Default.isCreditSale)
                    {
                        MessageBox.Show("Enter Tender Charge");
                        return;
                    }
                }
                #region billing amount marking
                // The text box only gates the update. The value stored is the NetAmtD field, not
                // the parsed text.
                if (CommonFunction.IsDecimal(txtnetamt.Text))
                {
                    netAmt = NetAmtD;
                }
                grossAmt = TotalGrosAmt;
                // Bill, payable and paid amounts all come from the same payable box. Any that
                // cannot be parsed stay at the zero set earlier.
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

                // Reset so a non-numeric tender counts as 0 in the comparisons that follow.
                TendorAmt = 0;
                if (CommonFunction.IsDecimal(txttendorAmt.Text))
                {
                    TendorAmt = Convert.ToDecimal(txttendorAmt.Text);
                }
                #endregion



                //checking wheteher bill amount payble is less rhen tender amt or vice verse
                if (TendorAmt < payAmt && billType == 8 && !VellaZa.Properties.Settings.Default.isCreditSale)
                {
                    // Underpayment is refused only for billType 8 without credit sale. For
                    // example, payable 500 and tender 450 stops here and returns focus to the
                    // tender box with OpenPostion 11.
                    MessageBox.Show("Sorry you have to pay full bill amount");
                    txttendorAmt.CaretIndex = txttendorAmt.Text.Length;
                    txttendorAmt.Focus();
                    OpenPostion = 11;
                    SetFocusBorderColour(null, brdtenderamt);
                    return;
                }
                 
                // Running total of the split parts. It is compared exactly with payAmt below.
                decimal enteredsplitamt = 0;
                // Code to splt Total paid amt into parts
                lstsplitbill = new List<WindowPosPL.billingPaymentModeJsonCls>();
                // Amounts and references are read for every mode, not only the selected one. The
                // checks below decide which of them matter.
                CashAmt = txtcashamt.Text;
                CardAmt = txtcardamt.Text;
                BankAmt = txtBankamt.Text;
                WalletAmt = txtwalletamt.Text;
                GiftVoucher = txtstorecredit.Text;
                CardAmtRefernce = txtcardreference.Text;
                WalletRefernce = txtwalletrefernce.Text;
                Bankrefernce = txtbankAmtreference.Text;


                // In split mode, each part that does not parse as a decimal is rewritten to "0".
                // The later Convert.ToDecimal calls therefore cannot fail. For example, cash 300,
                // card 200 and the rest blank gives enteredsplitamt 500.
                if (pType == 22)//split payment mode
                {
                    if (CommonFunction.IsDecimal(CashAmt))
                    {
                        enteredsplitamt = Convert.ToDecimal(CashAmt);
                    }
                    else
                    {
                        CashAmt = "0";
                    }

                    if (CommonFunction.IsDecimal(CardAmt))
                    {
                        enteredsplitamt = enteredsplitamt + Convert.ToDecimal(CardAmt);
                    }
                    else
                    {
                        CardAmt = "0";
                    }

                    if (CommonFunction.IsDecimal(WalletAmt))
                    {
                        enteredsplitamt = enteredsplitamt + Convert.ToDecimal(WalletAmt);
                    }
                    else
                    {
                        WalletAmt = "0";
                    }

                    if (CommonFunction.IsDecimal(BankAmt))
                    {
                        enteredsplitamt = enteredsplitamt + Convert.ToDecimal(BankAmt);
                    }
                    else
                    {
                        BankAmt = "0";
                    }

                    if (CommonFunction.IsDecimal(GiftVoucher))
                    {
                        enteredsplitamt = enteredsplitamt + Convert.ToDecimal(GiftVoucher);
                    }
                    else
                    {
                        GiftVoucher = "0";
                    }

                    //mismatching the amount 

                    if (enteredsplitamt != payAmt)
                    {
                        // The parts must add up to exactly the payable amount. Cash 300 plus card
                        // 150 against payable 500 reopens the split popup instead of submitting.
                        OpensplitBill("Split");
                        return;
                    }
                    // Card, wallet and bank parts each need a reference whenever their amount is
                    // above zero. Cash and store credit need none.
                    if (Convert.ToDecimal(CardAmt) > 0 && string.IsNullOrEmpty(CardAmtRefernce))
                    {
                        OpensplitBill("Split");
                        return;
                    }
                    if (Convert.ToDecimal(WalletAmt) > 0 && string.IsNullOrEmpty(WalletRefernce))
                    {
                        OpensplitBill("Split");
                        return;
                    }
                    if (Convert.ToDecimal(BankAmt) > 0 && string.IsNullOrEmpty(Bankrefernce))
                    {
                        OpensplitBill("Split");
                        return;
                    }
                    if (Convert.ToDecimal(GiftVoucher) > 0)
                    { 
                        // Available store credit is read from txtgiftvoucher, which OpensplitBill
                        // resets to 0 when it opens the split popup. Non-numeric text counts as 0.
                        decimal avlStoreCredit = 0;
                        if (CommonFunction.IsDecimal(txtgiftvoucher.Text))
                        {
                            avlStoreCredit = Convert.ToDecimal(txtgiftvoucher.Text);
                        }

                        // Asking for more store credit than is available keeps the popup open and
                        // shows the message.
                        if (Convert.ToDecimal(GiftVoucher) > avlStoreCredit)
                        {
                            txtsplitbillmsg.Visibility = Visibility.Visible;
                            txtsplitbillmsg.Text = "You don't have insufficient Store Credit";
                            OpensplitBill("Split");
                            return;

                        }
                    }
                     
                    //payment mode building 
                    WindowPosPL.billingPaymentModeJsonCls objbill = new WindowPosPL.billingPaymentModeJsonCls();
                    // Each mode with a positive amount adds one entry, in the order cash, card,
                    // wallet, bank, store credit. Store credit uses code 29. A fresh object is
                    // created before each check, so no two entries share an instance.
                    if (Convert.ToDecimal(CashAmt) > 0)
                    {
                        objbill.name = "Cash";
                        objbill.amount = CashAmt;
                        objbill.reference = "";
                        objbill.pType = "1";
                        lstsplitbill.Add(objbill);
                    }
                    objbill = new WindowPosPL.billingPaymentModeJsonCls();
                    if (Convert.ToDecimal(CardAmt) > 0)
                    {
                        objbill.name = "Card";
                        objbill.amount = CardAmt;
                        objbill.pType = "6";
                        objbill.reference = CardAmtRefernce;
                        lstsplitbill.Add(objbill);
                    }
                    objbill = new WindowPosPL.billingPaymentModeJsonCls();
                    if (Convert.ToDecimal(WalletAmt) > 0)
                    {
                        objbill.name = "Wallet";
                        objbill.amount = WalletAmt;
                        objbill.pType = "21";
                        objbill.reference = WalletRefernce;
                        lstsplitbill.Add(objbill);
                    }
                    objbill = new WindowPosPL.billingPaymentModeJsonCls();
                    if (Convert.ToDecimal(BankAmt) > 0)
                    {
                        objbill.name = "Bank";
                        objbill.amount = BankAmt;
                        objbill.pType = "26";
                        objbill.reference = Bankrefernce;
                        lstsplitbill.Add(objbill);
                    }
                    objbill = new WindowPosPL.billingPaymentModeJsonCls();
                    if (Convert.ToDecimal(GiftVoucher) > 0)
                    {
                        objbill.name = "Store Credit";
                        objbill.amount = GiftVoucher;
                        objbill.pType = "29";
                        objbill.reference = "";
                        lstsplitbill.Add(objbill);
                    }
                }
                //Code to splt Total paid amt into parts
                if (pType == 6 && string.IsNullOrEmpty(CardAmtRefernce))
                {
                    // In a single non-cash mode, a missing reference reopens the popup for that
                    // mode only.
                    OpensplitBill("Card");
                    return;
                }
                if (pType == 21 && string.IsNullOrEmpty(WalletRefernce))
                {
                    OpensplitBill("Wallet");
                    return;
                }
                if (pType == 26 && string.IsNullOrEmpty(Bankrefernce))
                {
                    OpensplitBill("Bank");
                    return;
                }

                // Single-mode payments add exactly one entry. Split mode (22) matches none of
                // these branches, so its list is the one built above.
                if (pType == 1)
                {
                    WindowPosPL.billingPaymentModeJsonCls objbill = new WindowPosPL.billingPaymentModeJsonCls();
                    objbill.name = "Cash";
                    objbill.amount = CashAmt;
                    objbill.reference = "";
                    objbill.pType = "1";
                    lstsplitbill.Add(objbill);
                }
                else if (pType == 6)
                {
                    WindowPosPL.billingPaymentModeJsonCls objbill = new WindowPosPL.billingPaymentModeJsonCls();
                    objbill.name = "Card";
                    objbill.amount = CardAmt;
                    objbill.pType = "6";
                    objbill.reference = CardAmtRefernce;
                    lstsplitbill.Add(objbill);
                }
                else if (pType == 21)
                {
                    WindowPosPL.billingPaymentModeJsonCls objbill = new WindowPosPL.billingPaymentModeJsonCls();
                    objbill.name = "Wallet";
                    objbill.amount = WalletAmt;
                    objbill.pType = "21";
                    objbill.reference = WalletRefernce;
                    lstsplitbill.Add(objbill);
                }
                else if (pType == 26)
                {
                    WindowPosPL.billingPaymentModeJsonCls objbill = new WindowPosPL.billingPaymentModeJsonCls();
                    objbill.name = "Bank";
                    objbill.amount = BankAmt;
                    objbill.pType = "26";
                    objbill.reference = Bankrefernce;
                    lstsplitbill.Add(objbill);
                }
                // The tender can be below payable only when the earlier check was skipped, such as
                // on a credit sale. For example, payable 500 and tender 200 gives paidAmt 200,
                // rounded to two decimals.
                if (TendorAmt < payAmt)
                {
                    paidAmt = Math.Round(TendorAmt,2);
                }
                // The single-mode amount is rewritten from paidAmt, and the entry already added to
                // lstsplitbill is updated to that same amount.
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
                else if (pType == 26)
                {
                    BankAmt = paidAmt.ToString();
                }
                // In these modes the list holds only the one entry added above, so the last index
                // is always that entry.
                if (pType == 1 || pType == 6 || pType == 21 || pType == 26)
                {
                    lstsplitbill[lstsplitbill.Count - 1].amount = paidAmt.ToString();
                }
                // The draft's paid amount is cleared after the payment entry was written, so the
                // entry keeps the amount computed above.
                if (billType == 31)
                {
                    paidAmt = 0;
                }
                // backgroundGenrateOrder must already exist from BackgroundWorkerFormGenrate. If
                // the worker is still busy, RunWorkerAsync throws, and the outer catch returns
                // with the submit button still visible.
                backgroundGenrateOrder.RunWorkerAsync();
                // The submit button is swapped for a progress indicator while the order worker
                // runs.
                btsubmit.Visibility = Visibility.Collapsed;
                pgrsubmit.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        /// <summary>
        /// Handles a change of payment mode by clearing cash, card, wallet and store credit amounts
        /// and references. For card, wallet, bank or split it then opens the split popup. Cash
        /// opens nothing. A selection that is not a ComboBoxItem, or a null sender, ends in the
        /// empty catch.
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
                txtstorecredit.Text = "";
                //getting selection value
                ComboBoxItem cmbItem = (sender as ComboBox).SelectedItem as ComboBoxItem;
                string SelectedValue = cmbItem.Content as string;
                // If selction value is Card, Wallet, Split, opening a window to get detailed values
                if (SelectedValue == "Card" || SelectedValue == "Wallet" || SelectedValue == "Split" || SelectedValue == "Bank")
                {
                    OpensplitBill(SelectedValue);
                } 
            }
            catch
            {

            }
        }
        #region 'Splitbill'

        /// <summary>
        /// Resets the split popup to all panels hidden and editable, then copies the payable amount
        /// into the tender and popup fields. It opens the popup over a dimmed, blocked window and
        /// shows the panel or panels for the chosen mode. Finally it starts backgroundWorkerPaymode
        /// to move focus after a delay. An exception here, such as a busy worker, reaches the
        /// caller's catch.
        /// </summary>
        private void OpensplitBill(string SelectedValue)
        {
            stkcash.Visibility = Visibility.Collapsed;
            stkcard.Visibility = Visibility.Collapsed;
            stkwallet.Visibility = Visibility.Collapsed;
            stkbank.Visibility = Visibility.Collapsed;
            stkstorecredit.Visibility = Visibility.Collapsed;

            txtcardamt.Visibility = Visibility.Collapsed;
            txtwalletamt.Visibility = Visibility.Collapsed;
            txtBankamt.Visibility = Visibility.Collapsed;
            
            // Prefilling the tender with the payable amount means a single-mode payment passes the
            // underpayment check in SubmitOrder without extra typing.
            txttendorAmt.Text = txtamtpayble.Text;
            txtcardamt.IsReadOnly = false;
            txtwalletamt.IsReadOnly = false;
            txtBankamt.IsReadOnly = false;
            txtstorecredit.IsReadOnly = false;
           
            this.IsHitTestVisible = false;
            this.Opacity = 0.5;
            popsplitbill.IsOpen = true;
            txtpaybleamt.Text = txtamtpayble.Text;

            // In single modes, the amount box is filled with the full payable and locked. Only the
            // reference box is left for the user, and it gets the highlight.
            if (SelectedValue == "Card")
            {
                OpenPostion = 17;
                txtcardamt.Text = txtamtpayble.Text;
                txtcardamt.IsReadOnly = true;
                stkcard.Visibility = Visibility.Visible;
                SetFocusBorderColourTextbox(txtcardreference);
            }
            else if (SelectedValue == "Bank")
            {
                OpenPostion = -19;
                txtBankamt.Text = txtamtpayble.Text;
                txtBankamt.IsReadOnly = true;
                stkbank.Visibility = Visibility.Visible;
                SetFocusBorderColourTextbox(txtbankAmtreference);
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
                // Split shows every panel with editable amounts and starts with the cash box
                // highlighted.
                OpenPostion = 15;
                txtcardamt.Visibility = Visibility.Visible;
                txtwalletamt.Visibility = Visibility.Visible;
                txtBankamt.Visibility = Visibility.Visible;

                stkcash.Visibility = Visibility.Visible;
                stkcard.Visibility = Visibility.Visible;
                stkwallet.Visibility = Visibility.Visible;
                stkbank.Visibility = Visibility.Visible;
                stkstorecredit.Visibility = Visibility.Visible;
                 
                SetFocusBorderColourTextbox(txtcashamt);
                txtgiftvoucher.Text = "0";
                GiftMobile = txtMobile.Text;
                // The store credit lookup starts only for a numeric mobile longer than five
                // characters. "Cash" or a short number leaves the available credit at 0.
                if (CommonFunction.IsNumber( GiftMobile) && GiftMobile.Length > 5)
                {
                    backgroundWorkerStoreCredit.RunWorkerAsync();
                }
            }
            // This runs for every mode. It throws if the previous run, which sleeps 500 ms, has
            // not finished, for example when the popup is reopened within that time.
            backgroundWorkerPaymode.RunWorkerAsync();
        }
        #endregion
        #region remove the item
        /// <summary>
        /// Removes the clicked row when ClickedPos is within mData and isAlreadyAdded is set. An
        /// emptied list is refilled with 15 blank rows so the grid keeps its layout. The rows are
        /// rebound and the totals recalculated. Whether or not a row was removed, the add popup
        /// closes and the window is restored.
        /// </summary>
        private void Button_Click_Remove(object sender, RoutedEventArgs e)
        {
            try
            {
                if (mData.Count > ClickedPos && isAlreadyAdded)
                {
                    mData.Remove(mData[ClickedPos]);
                    if (mData.Count <= 0)
                    {
                        // Rows are numbered 1 to 15 through Sr, with the current column width and
                        // narration visibility copied into each. For example, removing the last
                        // real product leaves 15 empty rows.
                        for (int i = 1; i <= 15; i++)
                        {
                            VellaZa.User objAddNew = new VellaZa.User();
                            objAddNew.Sr = i;
                            objAddNew.width = crntwidth.ToString();
                            if (isNarationAllowed)
                            {
                                objAddNew.Narationvisible = "Visible";
                            }
                            else
                            {
                                objAddNew.Narationvisible = "Collapsed";
                            }
                            mData.Add(objAddNew);
                        }
                    }
                    // ItemsSource is cleared first because setting a dependency property to the
                    // same collection raises no change, so the list would not redraw.
                    lstdata.ItemsSource = null;
                    lstdata.ItemsSource = mData;
                    // Totals are recalculated after the row list changes, so the payable amount no
                    // longer includes the removed row.
                    calculatePrice();
                }
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popadd.IsOpen = false;
            }
            catch (Exception ex)
            {

            }
        }
        #endregion


        #region 'backgroundworker For Paymode'
        /// <summary>
        /// Creates backgroundWorkerPaymode and wires its handlers. This must run once before
        /// OpensplitBill starts the worker.
        /// </summary>
        private void BackgroundWorkerFormPaymode()
        {
            try
            {

                backgroundWorkerPaymode = new BackgroundWorker();
                backgroundWorkerPaymode.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWorkpayMode);
                backgroundWorkerPaymode.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker1_RunWorkerCompletedPaymode);
            }
            catch (Exception ex)
            {

            }
        }
        private void BackgroundWorker1_DoWorkpayMode(object sender, DoWorkEventArgs e)
        {

            try
            {
                // The 500 ms wait off the UI thread gives the just-opened popup time to render
                // before focus is moved in the completion handler.
                System.Threading.Thread.Sleep(500);
                e.Result = "";
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// RunWorkerCompleted is raised on the thread that started the worker when that thread has
        /// a synchronization context, as the WPF UI thread does, so focusing here is allowed.
        /// Nothing is focused if txtboxspltbill is null.
        /// </summary>
        private void BackgroundWorker1_RunWorkerCompletedPaymode(object sender, RunWorkerCompletedEventArgs e)
        {
            if (txtboxspltbill != null)
            {
                txtboxspltbill.Focus();
            }

        }
        #endregion
        #region 'backgroundworker For fetching tax'
        /// <summary>
        /// Creates backgroundProductTax and wires its handlers. This must run once before the
        /// worker is started.
        /// </summary>
        private void BackgroundWorkerFormProductTax()
        {
            try
            {

                backgroundProductTax = new BackgroundWorker();
                backgroundProductTax.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWorkProductTax);
                backgroundProductTax.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker1_RunWorkerCompletedProductTax);
            }
            catch (Exception ex)
            {

            }
        }
        private void BackgroundWorker1_DoWorkProductTax(object sender, DoWorkEventArgs e)
        {

            try
            {
                // The background step only returns "1". The tax lookup and all calculations run in
                // the completion handler on the UI thread.
                e.Result = "1";
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Loads SGST, CGST and IGST rates for objSelected from the outlet and customer states,
        /// then writes the rates into the text boxes and the item. It then works out the taxable
        /// line total, the per-tax amounts and the bill amount, and runs PromotionCal. The finally
        /// block always restores the buttons and may continue an add started from a barcode.
        /// </summary>
        private void BackgroundWorker1_RunWorkerCompletedProductTax(object sender, RunWorkerCompletedEventArgs e)
        {

            try
            {
                string result = e.Result.ToString();

                if (result.Length > 0)
                {
                    decimal _CGST = 0;
                    decimal _SGST = 0;
                    decimal _IGST = 0;

                    // The "Select State" prompt is sent as an empty customer state, so the lookup
                    // sees no customer state rather than the prompt text.
                    string _CusotmState = txtsate.Text;
                    if (_CusotmState == "Select State")
                    {
                        _CusotmState = "";
                    }
                    List<WindowPosPL.ProductTaxPL> lstPrdTax = new List<WindowPosPL.ProductTaxPL>();
                    lstPrdTax = objSql.getProductTax(objSelected.ProdID, OutletState, _CusotmState);

                    // If the lookup returns a tax name more than once, the last matching entry's
                    // percent is kept.
                    foreach (WindowPosPL.ProductTaxPL item in lstPrdTax)
                    {
                        if (item.taxName == "SGST")
                        {
                            _SGST = item.taxPercent;
                        }
                        if (item.taxName == "CGST")
                        {
                            _CGST = item.taxPercent;
                        }
                        if (item.taxName == "IGST")
                        {
                            _IGST = item.taxPercent;
                        }
                    }

                    txtcgst.Text = RoundDecimal(_CGST);
                    txtsgst.Text = RoundDecimal(_SGST);
                    txtigst.Text = RoundDecimal(_IGST);

                    objSelected.Sgst = RoundDecimal(_SGST);
                    objSelected.Igst = RoundDecimal(_IGST);
                    objSelected.Cgst = RoundDecimal(_CGST);


                    decimal igstamt = 0;
                    decimal cgstamt = 0;
                    decimal sgstamt = 0;
                    decimal amtBeforetax = 0;
                    decimal Qty = 0;
                    decimal totalAmt = 0;

                    if (objSelected.ItemType == 0)
                    {
                        if (CommonFunction.IsDecimal(objSelected.MRP))
                        {
                            try
                            {
                                // For item type 0, the MRP is treated as tax-inclusive and the
                                // pre-tax price is taken out of it. For example, MRP 118 with CGST
                                // 9 and SGST 9 gives 118 × 100 / 118 = 100 as NetAmt.
                                decimal freetAmt = Convert.ToDecimal(objSelected.MRP) * 100 / (100 + _CGST + _SGST + _IGST);
                                objSelected.NetAmt = freetAmt.ToString();
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                    }

                    if (CommonFunction.IsDecimal(objSelected.NetAmt))
                    {
                        amtBeforetax = Convert.ToDecimal(objSelected.NetAmt);
                    }
                    if (CommonFunction.IsDecimal(objSelected.Quantity))
                    {
                        Qty = Convert.ToDecimal(objSelected.Quantity);
                    }

                    // If quantity or net amount does not parse, it stays 0 and the line total is
                    // 0. Continuing the example, quantity 2 gives a total of 200.
                    totalAmt = amtBeforetax * Qty;

                    objSelected.TotalPrice = RoundDecimal(totalAmt);
                    txtprice.Text = RoundDecimal(totalAmt);

                    // Each tax amount is a percent of the pre-tax total. With 200 at CGST 9 and
                    // SGST 9, each is 18, giving a bill amount of 236.
                    if (totalAmt > 0 && _IGST > 0)
                    {
                        igstamt = totalAmt * _IGST / 100;

                    }
                    if (totalAmt > 0 && _SGST > 0)
                    {
                        sgstamt = totalAmt * _SGST / 100;
                    }
                    if (totalAmt > 0 && _CGST > 0)
                    {
                        cgstamt = totalAmt * _CGST / 100;
                    }
                    totalAmt = totalAmt + igstamt + sgstamt + cgstamt;
                    // Tax amounts are stored to four decimals, while the bill amount below is
                    // rounded to two.
                    objSelected.IgstAmt = igstamt.ToString("0.0000");
                    objSelected.CgstAmt = cgstamt.ToString("0.0000");
                    objSelected.SgstAmt = sgstamt.ToString("0.0000");

                    objSelected.BillAmt = Math.Round(totalAmt, 2).ToString();
                    txtbillamt.Text = Math.Round(totalAmt, 2).ToString();
                    // The full rate list is kept on the item, alongside the computed amounts.
                    objSelected.objPrdTax = lstPrdTax;

                    PromotionCal();
                }
                // The finally block still runs after these returns, so the progress indicator is
                // cleared on both success and failure.
                return;
            }
            catch (Exception ex)
            {

                return;
            }
            finally
            {
                // Progress is hidden and the buttons return whether or not the tax lookup
                // succeeded.
                stkprogress.Visibility = Visibility.Collapsed;
                stkbtn.Visibility = Visibility.Visible;

                if (barcodesearchAdd)
                {
                    // The flag is cleared before SubmitToliSt, so one barcode add leads to one
                    // list submission.
                    barcodesearchAdd = false;
                    SubmitToliSt();
                }
            }

        }
        /// <summary>
        /// Creates backgroundGenrateOrder and wires its handlers. SubmitOrder can only start the
        /// order worker after this has run.
        /// </summary>
        private void BackgroundWorkerFormGenrate()
        {
            try
            {

                backgroundGenrateOrder = new BackgroundWorker();
                backgroundGenrateOrder.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWorkGerateOrder);
                backgroundGenrateOrder.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker1_RunWorkerCompletedGenrateOrder);
            }
            catch (Exception ex)
            {

            }
        }


        #endregion
    }
}
