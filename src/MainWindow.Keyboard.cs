/*
 * Drives keyboard navigation of a sales entry window. Enter steps through customer details, item
 * lookup, line entry, payment and order submission, Backspace puts focus back in a list's search
 * box, and Escape closes popups. The integer OpenPostion works as a shared cursor: the focus
 * handlers set it when a field is clicked or tabbed into, OpenEnterKey reads it to pick the next
 * step, and ClearClickPosition moves it back one step when a popup closes. Popups dim the window
 * by turning off hit testing and setting opacity to 0.5, and closing one sets these back to true
 * and 1. ChildWindows_ChildUpdated writes a product returned from the add dialog into the line
 * list mData by editing, merging, reusing a blank row or appending, then recalculates prices.
 */
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data.SQLite;
using System.Linq;
using System.Printing;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WindowPosPL;

namespace VellaZa
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region"---------------------Keyboard Events---------------------------

        /// <summary>
        /// Window-level key handler. Enter advances the workflow through OpenEnterKey. Backspace
        /// moves focus to the search box of the list that OpenPostion points at. Escape closes one
        /// open popup. Left, Down, Up and every other key change nothing here.
        /// </summary>
        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                // Enter only acts when both settings agree: isDayEnded must be false and
                // DayEndStatus must be true. If either check fails, the key press is ignored by
                // this handler.
                if (Properties.Settings.Default.isDayEnded == false && Properties.Settings.Default.DayEndStatus == true)
                {
                    OpenEnterKey();
                }
            }
            else if(e.Key == Key.Left || e.Key == Key.Down || e.Key == Key.Up)
            {

            }
            else if(e.Key == Key.Back)
            {
                // Focus only moves when the search box doesn't already hold it. Position 2 maps to
                // the product list search, 3 to the serial number search and -1 to the sales
                // person search. Any other position leaves focus where it is.
                if (OpenPostion == 2 && txtsearch.IsFocused == false)
                {
                    txtsearch.Focus();
                }
                else if(OpenPostion == 3 && txtsearchSerialnumber.IsFocused == false)
                {
                    txtsearchSerialnumber.Focus();
                }
                else if (OpenPostion == -1 && txtsearchsale.IsFocused == false)
                {
                    txtsearchsale.Focus();
                }
            }
            else if(e.Key == Key.Escape)
            {
                // Records whether Escape found an open popup. If none is found, the window is
                // still re-enabled and brought back to full opacity after the loop, so a dimmed
                // window without a popup recovers on Escape.
                bool IsPopupOpen = false;
                // ojbPoplst is walked in its own order, and the loop breaks at the first name
                // whose popup is open. When several popups are open, each Escape closes only one
                // of them. A name must match one of the string literals below exactly, or it is
                // skipped.
                foreach (string popLst in ojbPoplst)
                {
                    if(popLst == "popState" && popState.IsOpen == true)
                    {
                        IsPopupOpen = true;
                        // Reverses the dimming applied when a popup opens (IsHitTestVisible false,
                        // Opacity 0.5), so the main window takes clicks again.
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popState.IsOpen = false;
                        // Focus goes back to the state box so the next Enter reaches the txtsate
                        // branch of OpenEnterKey, which reopens the state popup.
                        txtsate.Focus();
                        break;
                    }
                    else if(popLst == "PaymentMode" && PaymentMode.IsOpen == true)
                    {
                        IsPopupOpen = true;
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        PaymentMode.IsOpen = false;
                        // Closing the payment mode picker returns focus to the tender amount box
                        // instead of applying a mode. Only Enter at position -7 calls
                        // SelectPaymentMode.
                        txttendorAmt.Focus();
                        break;
                    }
                    else if (popLst == "popaddressNew" && popaddressNew.IsOpen == true)
                    {
                        IsPopupOpen = true;
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popaddressNew.IsOpen = false;
                        txtMobile.Focus();
                        break;
                    }
                    else if (popLst == "popSyncProduct" && popSyncProduct.IsOpen == true)
                    {
                        IsPopupOpen = true;
                        // The window stays dimmed while the day-end report popup is still open
                        // behind this one. After closing, issyncProduct is cleared and OpenDayEnd
                        // is called, so dismissing the sync popup still moves on to the day-end
                        // step.
                        if (PopEndDayreport.IsOpen == false)
                        {
                            this.IsHitTestVisible = true;
                            this.Opacity = 1;
                        }
                        popSyncProduct.IsOpen = false;
                        issyncProduct = false;
                        OpenDayEnd();
                        break;
                    }
                    else if (popLst == "popSaleperson" && popSaleperson.IsOpen == true)
                    {
                        IsPopupOpen = true;
                        // ClearClickPosition runs before the popup closes so OpenPostion steps
                        // back from the sales person list. For example, -1 becomes -2.
                        ClearClickPosition();
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popSaleperson.IsOpen = false;
                        break;
                    }
                    else if (popLst == "popaddress" && popaddress.IsOpen == true)
                    {
                        IsPopupOpen = true;
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popaddress.IsOpen = false;
                        break;
                    }
                    else if (popLst == "popAddressList" && popAddressList.IsOpen == true)
                    {
                        IsPopupOpen = true;
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popAddressList.IsOpen = false;
                        break;
                    }
                    else if (popLst == "popAddressListcmp" && popAddressListcmp.IsOpen == true)
                    {
                        IsPopupOpen = true;
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popAddressListcmp.IsOpen = false;
                        break;
                    }
                    else if (popLst == "popSerialNumber" && popSerialNumber.IsOpen == true)
                    {
                        IsPopupOpen = true;
                        // The serial number and product list branches don't touch hit testing or
                        // opacity. ClearClickPosition turns position 3 or 2 back into 1, the item
                        // code position, and highlights the item code border.
                        ClearClickPosition();
                        popSerialNumber.IsOpen = false;
                        break;
                    }
                    else if (popLst == "popproduct" && popproduct.IsOpen == true)
                    {
                        IsPopupOpen = true;
                        ClearClickPosition();
                        popproduct.IsOpen = false;
                        break;
                    }
                    else if (popLst == "popadd" && popadd.IsOpen == true)
                    {
                        IsPopupOpen = true;
                        // For the add-product popup, ClearClickPosition sends positions 0 and 1 to
                        // payment (-7) when a quantity is entered, or back to the add-product
                        // button otherwise.
                        ClearClickPosition();
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popadd.IsOpen = false;
                        break;
                    }
                    else if (popLst == "popsplitbill" && popsplitbill.IsOpen == true)
                    {
                        IsPopupOpen = true;
                        ClearClickPosition();
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popsplitbill.IsOpen = false;
                        // Closing split bill by Escape leaves the cursor on the order submit
                        // button at position 12. This is the same end state as pressing Enter at
                        // position 20.
                        OpenPostion = 12;
                        SetFocusBorderColour(btsubmit);
                        break;
                    }
                    else if (popLst == "PopEndDayreport" && PopEndDayreport.IsOpen == true)
                    {
                        IsPopupOpen = true;
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        PopEndDayreport.IsOpen = false;
                        break;
                    }
                }
                if (IsPopupOpen == false)
                {
                    this.IsHitTestVisible = true;
                    this.Opacity = 1;
                }

            }
        }

        /// <summary>
        /// Enter logic, run in two chains. The first chain checks which customer field holds focus
        /// or which popup is open, and walks the order: country code, mobile, name, email, business
        /// name, address, city, state popup, then pincode, GST, and finally add product or sales
        /// person. The second chain, from the OpenPostion == 2 test on, is a separate if. It runs
        /// on every press that doesn't return early, so one press can both move a form field and
        /// advance OpenPostion.
        /// </summary>
        private void OpenEnterKey()
        {
            if (txtcountrycode.IsFocused == true)
            {
                txtMobile.Focus();
            }
            else if (txtMobile.IsFocused == true)
            {
                // Leaving the mobile box closes the address suggestions popup whether or not a
                // number was typed.
                popAddressList.IsOpen = false;
                if (!string.IsNullOrEmpty(txtMobile.Text))
                {
                    txtpersonname.Focus();
                }else{
                    // An empty mobile number skips the customer details. A SalesUserId of zero or
                    // one character counts as no sales person chosen. When one is chosen, the
                    // recursive call comes back with OpenPostion 0 and focus on the button. Unless
                    // a popup is open, that call reaches the OpenPostion == 0 branch and opens the
                    // add-product dialog in the same key press.
                    if (SalesUserId.Length > 1)
                    {
                        OpenPostion = 0;
                        btnaddproduct.Focus();
                        OpenEnterKey();
                    }
                    else
                    {
                        OpenSalePerson();
                    }
                }
            }
            else if (txtpersonname.IsFocused == true)
            {
                txtemail.Focus();
            }
            else if (txtemail.IsFocused == true)
            {
                txtBusinesName.Focus();
            }
            else if (txtBusinesName.IsFocused == true)
            {
                // The business name suggestion popup is closed before focus moves on, the same way
                // the mobile step closes its list.
                popAddressListcmp.IsOpen = false;
                txtaddress.Focus();
            }
            else if (txtaddress.IsFocused == true)
            {
                txtcity.Focus();
            }
            else if (txtcity.IsFocused == true)
            {
                txtsate.Focus();
            }
            else if (txtsate.IsFocused == true)
            {
                // Enter on the state box opens the picker rather than moving on. The pincode box
                // is reached only through its own focus, since no branch here moves focus into it.
                OpenStatePopUp();
            }
            else if (txtpincode.IsFocused == true)
            {
                txtgstNo.Focus();
            }
            else if (txtgstNo.IsFocused == true)
            {
                // Same decision as an empty mobile number, but without the recursive call. Focus
                // lands on the add-product button and the next Enter opens the dialog.
                if(SalesUserId.Length > 1)
                {
                    OpenPostion = 0;
                    btnaddproduct.Focus();
                }
                else
                {
                    OpenSalePerson();
                }
            }
            else if(popState.IsOpen == true && lststatelst.SelectedIndex >= 0)
            {
                SelectState();
            }
            else if(popState.IsOpen == true)
            {
                txtsearchdstate.Focus();
            }else if (popaddressNew.IsOpen == true)
            {
                btnaddadrress.Focus();
            }
            else if (lstAddresslst.SelectedIndex >= 0 && popAddressList.IsOpen == true)
            {
                // An address suggestion is applied only when a row is selected. With a popup open
                // and nothing selected, the branch below only resets OpenPostion to 0 and leaves
                // the popup open.
                SelectAddress();
            }
            else if (lstAddresslstcmp.SelectedIndex >= 0 && popAddressListcmp.IsOpen == true)
            {
                SelectAddresscmp();
            }
            else if(popAddressList.IsOpen == true || popAddressListcmp.IsOpen==true)
            {
                OpenPostion = 0;
            }
            else if (lstsaleperson.SelectedIndex >= 0 && popSaleperson.IsOpen == true)
            {
                SlectSalesPerson();
            }
            else if(OpenPostion == 0)
            {
                OpenAddProduct();
            }
            else if(OpenPostion == 1)
            {
                // At the item code position, Enter opens the product list only when the add dialog
                // is open and the item code box is unfocused or empty. The early return keeps the
                // OpenPostion chain from also acting on this press. A focused, non-empty item code
                // does nothing here; OnKeyDownHandler holds Enter logic that searches on that
                // text.
                if(txtitemcode.IsFocused == false || txtitemcode.Text.Length == 0)
                {
                    if(popadd.IsOpen == true)
                   {
                        OpenProductList();
                        return;
                    }
                }
            }

            // Position numbers as this chain uses them: 2 product list, 3 serial list, 4 quantity,
            // 6 rate, 8 discount, 9 line submit, -2/-1 sales person search and list, -7 payment
            // mode, 7 and 11 tender amount, 12 order submit. The values 15 to 20, -19 and -20
            // cover the split bill fields.
            if(OpenPostion == 2)
            {
                if(txtsearch.IsFocused == true)
                {
                    // Enter inside the search box reruns the offline product filter with the typed
                    // text. Enter anywhere else at position 2 confirms the highlighted product
                    // instead.
                    Search = txtsearch.Text.ToString();
                    try
                    {
                        checkProductclick = false;
                        FillProductListOffline();
                    }
                    catch (Exception ex)
                    {

                    }
                }
                else
                {
                    SelectProductLst();
                }
            }
            else if (OpenPostion == 3)
            {
                if (txtsearchSerialnumber.IsFocused)
                {
                    // Clearing ClickSerial before the refill marks the list reload as coming from
                    // a typed search rather than a click.
                    ClickSerial = false;
                    SearchTextSerialNumber = txtsearchSerialnumber.Text;
                    FillTagList();
                }
                else
                {
                    SelectTagList();
                }
            }
            else if (OpenPostion == 4)
            {
                // From quantity, the next field is rate when the isEditRate setting allows editing
                // rates, otherwise discount. The caret goes to the end of any existing text so
                // typing appends to the value instead of inserting at the start.
                if (Properties.Settings.Default.isEditRate)
                {
                    OpenPostion = 6;
                    if (txtrate.Text.Length > 0)
                    {
                        txtrate.CaretIndex = txtrate.Text.Length;
                    }
                    txtrate.Focus();
                    SetFocusBorderColour(null, brdrate);
                }
                else
                {
                    OpenPostion = 8;
                    if (txtdisscount.Text.Length > 0)
                    {
                        txtdisscount.CaretIndex = txtdisscount.Text.Length;
                    }
                    txtdisscount.Focus();
                    SetFocusBorderColour(null, brddisscount);
                }
            }
            else if (OpenPostion == 6)
            {
                // OpenPostion isn't changed here, so it stays 6 unless a focus handler updates it.
                // TextBoxGotKeyboardFocusDisscount sets it to 8 when the discount box gains focus.
                if (txtdisscount.Text.Length > 0)
                {
                    txtdisscount.CaretIndex = txtdisscount.Text.Length;
                }
                txtdisscount.Focus();
                SetFocusBorderColour(null, brddisscount);
            }
            else if (OpenPostion == 8)
            {
                // Discount moves to the line submit button. At position 9, a further Enter adds
                // the line through SubmitToliSt.
                OpenPostion = 9;
                SetFocusBorderColour(btnsubmit);
            }
            else if (OpenPostion == 9)
            {
                SubmitToliSt();
            }
            else if (OpenPostion == -2)
            {
                // Enter in the sales person search box refilters the employee list. Enter
                // elsewhere at -2 calls OpenSalePerson instead.
                if (txtsearchsale.IsFocused == true)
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
                else
                {
                    OpenSalePerson();
                }
            }
            else if (OpenPostion == -1)
            {
                SlectSalesPerson();
            }
            else if (OpenPostion == -7 && PaymentMode.IsOpen == false)
            {
                this.IsHitTestVisible = false;
                this.Opacity = 0.5;
                PaymentMode.IsOpen = true;
                Fillpaymode();
            }
            else if (OpenPostion == -7 && PaymentMode.IsOpen == true)
            {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                PaymentMode.IsOpen = false;
                SelectPaymentMode();
            }
            else if (OpenPostion == 7)
            {
                // The tender amount step. Starting at 11, two Enter presses submit the order: the
                // first sets 12 and highlights btsubmit, and the second calls SubmitOrder.
                if (txttendorAmt.Text.Length > 0)
                {
                    txttendorAmt.CaretIndex = txttendorAmt.Text.Length;
                }
                txttendorAmt.Focus();
                OpenPostion = 11;
                SetFocusBorderColour(null, brdtenderamt);
            }
            else if (OpenPostion == 11)
            {
                OpenPostion = 12;
                SetFocusBorderColour(btsubmit);
            }

            else if (OpenPostion == 15)
            {
                // Split bill order: 15 cash goes to 16 card amount, then 17 card reference. When
                // the payment mode text is exactly "Split" (case-sensitive), it continues to 18
                // wallet amount, 19 wallet reference, -19 bank amount, bank reference and store
                // credit. Any other mode jumps from 17 straight to -20 remarks.
                OpenPostion = 16;
                SetFocusBorderColourTextbox(txtcardamt);
            }
            else if (OpenPostion == 16)
            {
                OpenPostion = 17;
                SetFocusBorderColourTextbox(txtcardreference);
            }
            else if (OpenPostion == 17)
            {
                string str = txtpaymentmode.Text;
                if (str == "Split")
                {
                    OpenPostion = 18;
                    SetFocusBorderColourTextbox(txtwalletamt);
                }
                else
                {
                    OpenPostion = -20;
                    SetFocusBorderColourTextbox(txtpaymentremarks);
                }
            }
            else if (OpenPostion == 18)
            {
                OpenPostion = 19;
                SetFocusBorderColourTextbox(txtwalletrefernce);
            }
            else if (OpenPostion == 19)
            {
                string str = txtpaymentmode.Text;
                if (str == "Split")
                {
                    OpenPostion = -19;
                    SetFocusBorderColourTextbox(txtBankamt);
                }
                else
                {
                    OpenPostion = -20;
                    SetFocusBorderColourTextbox(txtpaymentremarks);
                }
            }
            else if (OpenPostion == -19 && txtBankamt.IsFocused == true)
            {
                // Bank amount and bank reference both use -19. The next two presses are routed by
                // which box has focus (bank reference, then store credit) rather than by position.
                // Any other press at -19 goes to remarks.
                OpenPostion = -19;
                SetFocusBorderColourTextbox(txtbankAmtreference);
            }
            else if (txtbankAmtreference.IsFocused == true)
            {
                SetFocusBorderColourTextbox(txtstorecredit);
            }
            else if (OpenPostion == -19 || txtstorecredit.IsFocused == true)
            {
                OpenPostion = -20;
                SetFocusBorderColourTextbox(txtpaymentremarks);
            }
            else if (OpenPostion == -20)
            {
                // Remarks moves to the split bill submit button (20). Enter at 20 closes the
                // popup, restores the window and returns to the order submit position 12.
                OpenPostion = 20;
                SetFocusBorderColour(btnsplitbillsubmit);
            }
            else if (OpenPostion == 20)
            {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popsplitbill.IsOpen = false;
                OpenPostion = 12;
                SetFocusBorderColour(btsubmit);
            }
            else if (OpenPostion == 12)
            {
                SubmitOrder();
            }
            else
            {
                // Any position not matched above resets to 0, the add-product button. This
                // includes 0 and 1 themselves when the first chain didn't return, and any other
                // value such as 10.
                OpenPostion = 0;
            }
        }
        /// <summary>
        /// Moves OpenPostion back one step, used when a popup closes. Line entry positions 4, 6, 8,
        /// 9 and 10 return to the add-product button, list positions 2 and 3 return to item code 1,
        /// and -1 becomes -2. Positions 0 and 1 go on to payment when a quantity exists. Only that
        /// last branch re-enables and un-dims the window.
        /// </summary>
        private void ClearClickPosition()
        {
            if(OpenPostion ==4 || OpenPostion == 6|| OpenPostion == 8 || OpenPostion == 9 || OpenPostion == 10)
            {
                OpenPostion = 0;
                SetFocusBorderColour(btnaddproduct);
            } 
            else if(OpenPostion ==3 )
            {
                OpenPostion = 1;
                SetFocusBorderColour(null, britmecode);
            }
            else if( OpenPostion == 2)
            {
                OpenPostion = 1;
                SetFocusBorderColour(null, britmecode);
            }
            else if(OpenPostion == -1)
            {
                OpenPostion = -2;
            }
         
            else if(OpenPostion ==1 || OpenPostion == 0)
            {
                // Only an empty box or the exact text "0" counts as no quantity. "2" goes to
                // payment (-7), "0" goes back to the add-product button, and "0.0" also goes to
                // payment because it isn't the exact string "0".
                if (txtqty.Text.ToString().Length > 0 && txtqty.Text.ToString()!="0")
                {
                    OpenPostion = -7;
                    brdpayment.Focus();
                    // clearBorder runs before the payment border is drawn so only one field shows
                    // the highlight. The border is set directly here rather than through
                    // SetFocusBorderColour.
                    clearBorder();


                    brdpayment.BorderThickness = new Thickness(2, 2, 2, 2);
                    brdpayment.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#07C"));
                }
                else
                {
                    OpenPostion = 0;
                    SetFocusBorderColour(btnaddproduct);
                }
                this.IsHitTestVisible = true;
                this.Opacity = 1;

            }
        }

        #endregion

        #region----Enter Key-----

        /// <summary>
        /// Opens the combo box drop-down as soon as it gains keyboard focus. The sender must be a
        /// ComboBox: for any other control the as cast gives null and the next line throws.
        /// </summary>
        private void OnGotKeyboardFocus(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            cb.IsDropDownOpen = true;
        }
        /// <summary>
        /// The focus handlers below keep OpenPostion in step with fields reached by mouse or Tab.
        /// Each one sets the position that OpenEnterKey handles for that field, so Enter carries on
        /// from where the user clicked. This one is quantity (4).
        /// </summary>
        private void TextBoxGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            OpenPostion = 4;
            SetFocusBorderColour(null, brdqty);
        }

        private void TextBoxGotKeyboardFocusCash(object sender, KeyboardFocusChangedEventArgs e)
        {
            OpenPostion = 15;
            SetFocusBorderColourTextbox(txtcashamt);
        }
        private void TextBoxGotKeyboardFocusCard(object sender, KeyboardFocusChangedEventArgs e)
        {
            OpenPostion = 16;
            SetFocusBorderColourTextbox(txtcardamt);
        }
        private void TextBoxGotKeyboardFocusCardrefernce(object sender, KeyboardFocusChangedEventArgs e)
        {
            OpenPostion = 17;
            SetFocusBorderColourTextbox(txtcardreference);
        }
        private void TextBoxGotKeyboardFocuswallet(object sender, KeyboardFocusChangedEventArgs e)
        {
            OpenPostion = 18;
            SetFocusBorderColourTextbox(txtwalletamt);
        }
        private void TextBoxGotKeyboardFocusBankamt(object sender, KeyboardFocusChangedEventArgs e)
        {
            OpenPostion = -19;
            SetFocusBorderColourTextbox(txtBankamt);
        }
        /// <summary>
        /// Store credit has no position of its own and leaves OpenPostion unchanged. OpenEnterKey
        /// routes Enter from this box by its focus check.
        /// </summary>
        private void TextBoxGotKeyboardFocusStorecredit(object sender, KeyboardFocusChangedEventArgs e)
        {
            SetFocusBorderColourTextbox(txtstorecredit);
        }
        private void TextBoxGotKeyboardFocuswalletreference(object sender, KeyboardFocusChangedEventArgs e)
        {
            OpenPostion = 19;
            SetFocusBorderColourTextbox(txtwalletrefernce);
        }

        private void TextBoxGotKeyboardFocusBankreference(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Shares -19 with bank amount. OpenEnterKey tells the two apart by testing which box
            // holds focus.
            OpenPostion = -19;
            SetFocusBorderColourTextbox(txtbankAmtreference);
        }
        private void TextBoxGotKeyboardFocusPaymentremarks(object sender, KeyboardFocusChangedEventArgs e)
        {

            OpenPostion = -20;
            SetFocusBorderColourTextbox(txtpaymentremarks);
        }


        private void TextBoxGotKeyboardFocustenderamt(object sender, KeyboardFocusChangedEventArgs e)
        {
            OpenPostion = 11;
            SetFocusBorderColour(null, brdtenderamt);
        }
        private void TextBoxGotKeyboardFocusRate(object sender, KeyboardFocusChangedEventArgs e)
        {
            OpenPostion = 6;
            SetFocusBorderColour(null, brdrate);
        }
        private void TextBoxGotKeyboardFocusDisscount(object sender, KeyboardFocusChangedEventArgs e)
        {
            OpenPostion = 8;
            SetFocusBorderColour(null, brddisscount);
        }

        #endregion


        #region ---------------------------Mouse Double Click--------------------------

        /// <summary>
        /// Mouse double click event to return values to parent
        /// </summary>
        protected void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click confirms a row only while the product list is active (position 2). At
            // any other position, double-click does nothing here.
            if (OpenPostion == 2)
            {
                SelectProductLst();
            }
        }
        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    // Position 4 is excluded so Enter in the quantity box follows the line entry
                    // flow instead of starting a new item search. An empty item code also starts
                    // nothing.
                    if ((!string.IsNullOrEmpty(txtitemcode.Text)) && OpenPostion != 4)
                    {
                        // isclickentertag marks this search as started by Enter on the item code,
                        // as opposed to other search triggers.
                        isclickentertag = true;
                        // Running searches are asked to cancel before a new one starts.
                        // CancelAsync does not wait, so a busy search worker starts the new
                        // search once its current run has completed.
                        if (backgroundWorkerSearch.IsBusy == true)
                        {
                            backgroundWorkerSearch.CancelAsync();
                        }
                        if (backgroundWorker1.IsBusy == true)
                        {
                            // The other worker is also asked to cancel so two lookups don't run
                            // over each other. As with the search worker, CancelAsync only signals
                            // the worker and doesn't wait for it to stop.
                            backgroundWorker1.CancelAsync();
                        }
                        // RunWhenIdle receives the search worker together with a callback that
                        // sets checkData to true. When the callback runs relative to the search is
                        // up to CommonFunction.RunWhenIdle.
                        CommonFunction.RunWhenIdle(backgroundWorkerSearch, () => checkData = true);
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        #endregion

        #region CheckBoxCLick
        private void RadioCashButton_Checked(object sender, RoutedEventArgs e)
        {
            ShowAddress(1);
        }

        private void RadioIndiButton_Checked(object sender, RoutedEventArgs e)
        {
            ShowAddress(2);
        }

        private void RadioBusnessButton_Checked(object sender, RoutedEventArgs e)
        {
            ShowAddress(3);
        }

        private void ShowAddress(int Type)
        {
        }
        #endregion

        #region-------Number Validation Textbox -------------

        /// <summary>
        /// Rejects a typed input if it contains any non-digit character. "5" is accepted, while "."
        /// and "-" are rejected, so decimals and negative numbers can't be typed into a box using
        /// this handler.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
        #endregion

        /// <summary>
        /// Opens the address popup and dims the window on every change, checked or unchecked, since
        /// the handler doesn't read the sender's state. Button_Click_addresscancel reverses it.
        /// </summary>
        private void CheckBoxChanged(object sender, RoutedEventArgs e)
        {
            this.IsHitTestVisible = false;
            this.Opacity = 0.5;
            popaddress.IsOpen = true;
        }

        private void Button_Click_addresscancel(object sender, RoutedEventArgs e)
        {
            try
            {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popaddress.IsOpen = false;
            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Matches the Escape path for this popup, including returning focus to the mobile box.
        /// </summary>
        private void Button_Click_addressNewcancel(object sender, RoutedEventArgs e)
        {
            try
            {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popaddressNew.IsOpen = false;
                txtMobile.Focus();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Applies a product returned by the add dialog to mData. When isAlreadyAdded is set, the
        /// row at ClickedPos is overwritten. Otherwise the product merges into a matching row,
        /// fills the first blank row, or is appended. Every path that doesn't throw ends by hiding
        /// the progress panel and calling calculatePrice.
        /// </summary>
        private void ChildWindows_ChildUpdated(ProductPL obj)
        {
            
            try
            {
                string availableqty = "";
                this.txtBarcode.Text = "";
                bool isFound = false;
                if (isAlreadyAdded)
                {
                    // An out-of-range ClickedPos leaves isFound false. In that case nothing is
                    // overwritten, and the product is appended as a new row further down.
                    if (ClickedPos < mData.Count())
                    {
                        mData[ClickedPos].ProdId = obj.ProdID.ToString();
                        mData[ClickedPos].ItemName = obj.ProductName;
                        mData[ClickedPos].Quantity = obj.Quantity;
                        mData[ClickedPos].Unittype = obj.UnitType;
                        // strRate holds the rounded display value while Rate keeps the raw NetAmt.
                        // A NetAmt that isn't a decimal is copied as is. A TotalPrice that isn't a
                        // decimal becomes "0".
                        if (CommonFunction.IsDecimal(obj.NetAmt))
                        {
                            mData[ClickedPos].strRate = RoundDecimal(Convert.ToDecimal(obj.NetAmt));
                        }
                        else
                        {
                            mData[ClickedPos].strRate = obj.NetAmt;
                        }
                        mData[ClickedPos].Rate = obj.NetAmt;
                        if (CommonFunction.IsDecimal(obj.TotalPrice))
                        {
                            mData[ClickedPos].Price = RoundDecimal(Convert.ToDecimal(obj.TotalPrice));
                        }
                        else
                        {
                            mData[ClickedPos].Price = "0";
                        }
                        mData[ClickedPos].CGST = obj.Cgst;
                        mData[ClickedPos].SGST = obj.Sgst;
                        mData[ClickedPos].IGST = obj.Igst;
                        mData[ClickedPos].HSNSac = obj.HsnSac;
                        mData[ClickedPos].ProductCode = obj.ProductCode;
                        mData[ClickedPos].CgstAmt = obj.CgstAmt;
                        mData[ClickedPos].SgstAmt = obj.SgstAmt;
                        mData[ClickedPos].IgstAmt = obj.IgstAmt;
                        mData[ClickedPos].Narration = obj.Narration;
                        mData[ClickedPos].stkRefSr = obj.stkRefSr;
                        mData[ClickedPos].stkRefRefSr = obj.stkRefRefSr;
                        mData[ClickedPos].Disccount = obj.Discount;
                        mData[ClickedPos].BillAmt = obj.BillAmt;
                        mData[ClickedPos].objPrdtaxt = obj.objPrdTax;
                        mData[ClickedPos].availableStock = obj.availableStock;
                        // Formats Promotion with two decimals, so a discount of 5 is stored as
                        // "5.00".
                        mData[ClickedPos].Promotion = obj.PromoDiscount.ToString("0.00");
                        availableqty = " | Available Qty: " + obj.availableStock.ToString();
                        // Resetting ItemsSource to null first forces the list to rebind. Assigning
                        // the same mData instance again wouldn't count as a change, and the list
                        // doesn't raise change notifications itself.
                        lstdata.ItemsSource = null;
                        lstdata.ItemsSource = mData;
                        isFound = true;
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popadd.IsOpen =false;
                        // Editing an existing line ends at the payment position (-7) with the add
                        // dialog closed. The merge and blank-row paths call OpenAddProduct
                        // instead, ready for the next item.
                        OpenPostion = -7;
                        brdpayment.Focus();
                        clearBorder();
                        brdpayment.BorderThickness = new Thickness(2, 2, 2, 2);
                        brdpayment.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#07C"));
                    }
                }
                else
                {
                    int presentRow = -1;
                    // Merging is only tried for products without a stock reference (stkRefSr "0"
                    // or empty), and only against rows that also have none. A product that carries
                    // a stock reference is never merged; it fills a blank row or is appended.
                    if (obj.stkRefSr == "0" || string.IsNullOrEmpty(obj.stkRefSr))
                    {
                        presentRow = mData.FindIndex(a => a.ProdId == obj.ProdID.ToString() && (a.stkRefSr == "0" || string.IsNullOrEmpty(a.stkRefSr)));
                    }
                    if (presentRow >= 0 && mData.Count > presentRow)
                    {
                        if (CommonFunction.IsDecimal(obj.Quantity) == false)
                        {
                            obj.Quantity = "0";
                        }
                        if (CommonFunction.IsDecimal(mData[presentRow].Quantity) == false)
                        {
                            mData[presentRow].Quantity = "0";
                        }
                        // Quantities are summed as decimals. An existing "2" plus an incoming "3"
                        // gives "5", and "1.5" plus "2" gives "3.5". A value that isn't numeric is
                        // set to "0" first, so an existing "abc" leaves just the incoming
                        // quantity.
                        obj.Quantity = (Convert.ToDecimal(mData[presentRow].Quantity) + Convert.ToDecimal(obj.Quantity)).ToString();
                        // obj is replaced by what GenrateNeprdLst returns for the summed quantity,
                        // and the row takes all of its fields from that result.
                        obj = GenrateNeprdLst(obj);
                        mData[presentRow].ProdId = obj.ProdID.ToString();
                        mData[presentRow].ItemName = obj.ProductName;
                        mData[presentRow].Quantity = obj.Quantity;
                        mData[presentRow].Narration = obj.Narration;
                        mData[presentRow].Unittype = obj.UnitType;
                        mData[presentRow].Rate = obj.NetAmt;
                        if (CommonFunction.IsDecimal(obj.NetAmt))
                        {
                            mData[presentRow].strRate =  RoundDecimal(Convert.ToDecimal(obj.NetAmt));
                        }
                        else
                        {
                            mData[presentRow].strRate = obj.NetAmt;
                        }
                        if (CommonFunction.IsDecimal(obj.TotalPrice))
                        {
                            mData[presentRow].Price = RoundDecimal(Convert.ToDecimal(obj.TotalPrice));
                        }
                        else
                        {
                            mData[presentRow].Price = "0";
                        }
                        mData[presentRow].CGST = obj.Cgst;
                        mData[presentRow].SGST = obj.Sgst;
                        mData[presentRow].stkRefSr = obj.stkRefSr;
                        mData[presentRow].stkRefRefSr = obj.stkRefRefSr;
                        mData[presentRow].IGST = obj.Igst;
                        mData[presentRow].CgstAmt = obj.CgstAmt;
                        mData[presentRow].SgstAmt = obj.SgstAmt;
                        mData[presentRow].IgstAmt = obj.IgstAmt;
                        mData[presentRow].ProductCode = obj.ProductCode;
                        mData[presentRow].Disccount = obj.Discount;
                        mData[presentRow].HSNSac = obj.HsnSac;
                        mData[presentRow].BillAmt = obj.BillAmt;
                        mData[presentRow].objPrdtaxt = obj.objPrdTax;
                        mData[presentRow].availableStock = obj.availableStock;
                        mData[presentRow].Promotion = obj.PromoDiscount.ToString("0.00");
                        availableqty = " | Available Qty: " + obj.availableStock.ToString();
                        lstdata.ItemsSource = null;
                        lstdata.ItemsSource = mData;
                        isFound = true;
                    }
                    else
                    {
                        // Reuses the first row whose ItemName is empty, keeping that row's Sr. If
                        // no blank row exists, isFound stays false and a new row is appended
                        // below.
                        for (int i = 0; i < mData.Count; i++)
                        {
                            if (string.IsNullOrEmpty(mData[i].ItemName))
                            {
                                mData[i].ProdId = obj.ProdID.ToString();
                                mData[i].ItemName = obj.ProductName;
                                mData[i].Quantity = obj.Quantity;
                                mData[i].Narration = obj.Narration;
                                mData[i].Unittype = obj.UnitType;
                                mData[i].Rate = obj.NetAmt;
                                if (CommonFunction.IsDecimal(obj.NetAmt))
                                {
                                    mData[i].strRate = RoundDecimal(Convert.ToDecimal(obj.NetAmt));
                                }
                                else
                                {
                                    mData[i].strRate = obj.NetAmt;
                                }
                                if (CommonFunction.IsDecimal(obj.TotalPrice))
                                {
                                    mData[i].Price = RoundDecimal(Convert.ToDecimal(obj.TotalPrice));
                                }
                                else
                                {
                                    mData[i].Price = "0";
                                }
                                mData[i].CGST = obj.Cgst;
                                mData[i].SGST = obj.Sgst;
                                mData[i].stkRefSr = obj.stkRefSr;
                                mData[i].stkRefRefSr = obj.stkRefRefSr;
                                mData[i].IGST = obj.Igst;
                                mData[i].CgstAmt = obj.CgstAmt;
                                mData[i].SgstAmt = obj.SgstAmt;
                                mData[i].IgstAmt = obj.IgstAmt;
                                mData[i].ProductCode = obj.ProductCode;
                                mData[i].Disccount = obj.Discount;
                                mData[i].HSNSac = obj.HsnSac;
                                mData[i].BillAmt = obj.BillAmt;
                                mData[i].objPrdtaxt = obj.objPrdTax;
                                mData[i].availableStock = obj.availableStock;
                                mData[i].Promotion = RoundDecimal(obj.PromoDiscount);
                                availableqty = " | Available Qty: " + obj.availableStock.ToString();
                                lstdata.ItemsSource = null;
                                lstdata.ItemsSource = mData;
                                isFound = true;
                                break;
                            }
                        }
                    }
                    // The confirmation message and available quantity text are set here, before
                    // the append branch below runs.
                    OpenAddProduct();
                    txtavailableqty.Text = availableqty;
                    txtmsgProduct.Text = obj.ProductCode + ", " + obj.ProductName + " successfully Added";
                    txtmsgProduct.Foreground = Brushes.Green;
                    txtmsgProduct.Visibility = Visibility.Visible;

                }
                if (isFound == false)
                {
                    User objproduct = new User();
                    // Sr numbers an appended row one past the current count, so a list with 3 rows
                    // gets Sr 4.
                    objproduct.Sr = mData.Count + 1;
                    objproduct.ProdId = obj.ProdID.ToString();
                    objproduct.ItemName = obj.ProductName;
                    objproduct.Quantity = obj.Quantity;
                    objproduct.Narration = obj.Narration;
                    objproduct.Unittype = obj.UnitType;
                    objproduct.Rate = obj.NetAmt;
                    if (CommonFunction.IsDecimal(obj.NetAmt))
                    {
                        objproduct.strRate =RoundDecimal(Convert.ToDecimal(obj.NetAmt));
                    }
                    else
                    {
                        objproduct.strRate = obj.NetAmt;
                    }
                    if (CommonFunction.IsDecimal(obj.TotalPrice))
                    {
                        objproduct.Price = RoundDecimal(Convert.ToDecimal(obj.TotalPrice));
                    }
                    else
                    {
                        objproduct.Price = "0";
                    }
                    objproduct.CGST = obj.Cgst;
                    objproduct.ProductCode = obj.ProductCode;
                    objproduct.SGST = obj.Sgst;
                    objproduct.IGST = obj.Igst;
                    objproduct.CgstAmt = obj.CgstAmt;
                    objproduct.SgstAmt = obj.SgstAmt;
                    objproduct.IgstAmt = obj.IgstAmt;
                    objproduct.stkRefRefSr = obj.stkRefRefSr;
                    objproduct.stkRefSr = obj.stkRefSr;
                    objproduct.Disccount = obj.Discount;
                    objproduct.BillAmt = obj.BillAmt;
                    objproduct.HSNSac = obj.HsnSac;
                    objproduct.objPrdtaxt = obj.objPrdTax;
                    // Each new row records the current width, and its narration visibility is
                    // stored as the string "Visible" or "Collapsed" depending on
                    // isNarationAllowed.
                    objproduct.width = crntwidth.ToString();
                    if (isNarationAllowed)
                    {
                        objproduct.Narationvisible = "Visible";
                    }
                    else
                    {
                        objproduct.Narationvisible = "Collapsed";
                    }
                    objproduct.availableStock = obj.availableStock;
                    objproduct.Promotion = RoundDecimal(obj.PromoDiscount);
                    availableqty = " | Available Qty: " + obj.availableStock.ToString();
                    mData.Add(objproduct);
                    lstdata.ItemsSource = null;
                    lstdata.ItemsSource = mData;
                }

                // Restores the buttons that the progress indicator replaced. calculatePrice then
                // runs after every path, including the edit path.
                stkprogress.Visibility = Visibility.Collapsed;
                stkbtn.Visibility = Visibility.Visible;
                calculatePrice();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
