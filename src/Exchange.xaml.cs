/*
 * Fills the exchange window's customer block from a loaded bill and drives keyboard-only entry
 * through the form. FilladdressCustomer copies names, address, contact and tax number from the
 * bill into fields and text boxes. An integer step, OpenPostion, records which control is active.
 * Focus handlers, Escape and ClearClickPosition set that step, and OpenEnterKey reads it to decide
 * what Enter does and which step comes next. Every highlight change goes through clearBorder
 * first, so only one control shows the thick blue focus border at a time. Opening a popup dims the
 * window and blocks clicks, and closing it restores both.
 */
using VellaZa.Pages;
using VellaZa.Properties;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Printing;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WindowPosPL;

namespace VellaZa
{
    public partial class Exchange : Window
    {
        /// <summary>
        /// Walks objBill.objShpAdr and uses the first entry whose billAdrsType is 1 or 3, then
        /// stops at the break. Entries of other types are skipped, but each pass still copies
        /// person name, country code, email, mobile and assigned user from the bill header. An
        /// empty address list therefore leaves those fields unset. In that case only the fallback
        /// at the end fills the boxes.
        /// </summary>
        private void FilladdressCustomer(ViewInvoicePL objresult, billingPdfCls objBill)
        {
            string gstNo = string.Empty;
            bool isFillSomeData = false;
            // Entries are checked in list order. If a type 3 entry comes before a type 1 entry,
            // the type 3 entry is the one used.
            foreach (var b in objBill.objShpAdr)
            {
                PersonName = objBill.objBill.customerName;
                txtpersonname.Text = PersonName;
                CountryCode = objBill.objBill.countryCode;
                personEmail = objBill.objBill.email;
                Mobile = objBill.objBill.mobile;
                SalesUserId = objBill.objBill.assignTo.ToString();
                // Type 1 writes city, state and pin code to their text boxes only when they are
                // non-empty, so earlier box contents survive blanks. The City and Pincode fields
                // are still assigned, even when empty.
                if (b.billAdrsType == 1)
                {
                    isFillSomeData = true;
                    gstNo = b.gstNo;
                   
                    // Bill types 11 and 18 show the address entry's own name as the business name.
                    // Every other type prefers the bill's key company name and falls back to the
                    // customer name. For example, a type 2 bill with an empty keyCmpName shows
                    // customerName.
                    if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                    {
                        this.txtBusinesName.Text = b.name;
                        BusinessName = b.name;
                    }
                    else
                    {
                        this.txtBusinesName.Text = !String.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                        BusinessName = !String.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                    }
                    this.txtaddress.Text = b.address1;
                    Address = b.address1;

                    if (!string.IsNullOrEmpty(b.city))
                    {
                        this.txtcity.Text = b.city;
                    }
                    City = b.city;
                    if (!string.IsNullOrEmpty(b.state))
                    {
                        this.txtsate.Text = b.state;
                    }

                    if (!string.IsNullOrEmpty(b.pinCode))
                    {
                        this.txtpincode.Text = b.pinCode;
                    }
                    Pincode = b.pinCode;
                    // A mobile value of exactly "Cash" is never copied into the mobile box.
                    if (objBill.objBill.mobile != "Cash")
                    {
                        this.txtMobile.Text = objBill.objBill.mobile;
                    }
                    if (!string.IsNullOrEmpty(objBill.objBill.email))
                    {
                        this.txtemail.Text = objBill.objBill.email;
                    }
                    // The branch GSTIN lookup runs for bill types 27, 9, 1 and 5. It also runs for
                    // any other type that has a non-empty invoice number, except type 8. A type 8
                    // bill with an invoice number gives false || !(false || true), so it is
                    // skipped. A type 2 bill with an invoice number gives !(false || false), so
                    // the lookup runs.
                    if (objBill.objBill.billType == 27 || objBill.objBill.billType == 9 || objBill.objBill.billType == 1 || objBill.objBill.billType == 5 ||
                        !((string.IsNullOrEmpty(objBill.objBill.invoiceNumber) || objBill.objBill.billType == 8))
                        )
                    {


                        List<myCompanyTaxNumbersTB> objbfd = new List<myCompanyTaxNumbersTB>();
                        // Scans the branch tax numbers for a non-empty value that has fieldName
                        // "GST No" and taxNumFor 1 or 3. There is no break, so if several entries
                        // match, the last one sets Gstin.
                        foreach (var cp in objBill.objBranchTaxNum)
                        {
                            if (!string.IsNullOrEmpty(cp.fieldValue))
                            {
                                if (cp.taxNumFor == 1 || cp.taxNumFor == 3)
                                {
                                    if (cp.fieldName == "GST No")
                                    {
                                        Gstin = cp.fieldValue;
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
                else if (b.billAdrsType == 3)
                {
                    isFillSomeData = true;
                    gstNo = b.gstNo;
                    if (!String.IsNullOrEmpty(b.name))
                    {
                        if (objBill.objBill.billType == 11 || objBill.objBill.billType == 18)
                        {
                            BusinessName = b.name;
                            this.txtBusinesName.Text = b.name;
                        }
                        else
                        {
                            this.txtBusinesName.Text = !String.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                            BusinessName = !String.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                        }
                    }
                    Address = b.address1;
                    this.txtaddress.Text = b.address1;
                    City = b.city;
                    this.txtcity.Text = b.city;
                    this.txtsate.Text = b.state;
                    this.txtpincode.Text = b.pinCode;
                    Pincode = b.pinCode;
                    if (!string.IsNullOrEmpty(gstNo))
                    {
                        this.txtgstNo.Text = gstNo;
                    }
                    if (objBill.objBill.mobile != "Cash")
                    {
                        this.txtMobile.Text = objBill.objBill.mobile;
                    }
                    if (!string.IsNullOrEmpty(objBill.objBill.email))
                    {
                        this.txtemail.Text = objBill.objBill.email;
                    }
                    if (objBill.objBill.billType == 27 || objBill.objBill.billType == 9 || objBill.objBill.billType == 1 || objBill.objBill.billType == 5 ||
                        !((string.IsNullOrEmpty(objBill.objBill.invoiceNumber) || objBill.objBill.billType == 8))
                        )
                    {
                        List<myCompanyTaxNumbersTB> objbfd = new List<myCompanyTaxNumbersTB>();
                        foreach (var cp in objBill.objBranchTaxNum)
                        {
                            if (!string.IsNullOrEmpty(cp.fieldValue))
                            {
                                if (cp.taxNumFor == 1 || cp.taxNumFor == 3)
                                {
                                    if (cp.fieldName == "GST No")
                                    {
                                        Gstin = cp.fieldValue;
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
            }

            // Runs only when no type 1 or 3 address was found. For a "Cash" mobile, nothing is
            // filled, so the boxes keep their previous text.
            if (!isFillSomeData)
            {
                if (objBill.objBill.mobile != "Cash")
                {
                    this.txtBusinesName.Text = !String.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;
                    BusinessName = !String.IsNullOrEmpty(objBill.objBill.keyCmpName) ? objBill.objBill.keyCmpName : objBill.objBill.customerName;

                    Mobile = objBill.objBill.mobile;
                    this.txtMobile.Text = objBill.objBill.mobile;
                    this.txtpersonname.Text = objBill.objBill.customerName;
                    if (!string.IsNullOrEmpty(objBill.objBill.email))
                    {
                        this.txtemail.Text = objBill.objBill.email;
                    }
                }
            }

            // Gstin is not cleared in this method. A value set by an earlier call, or by the
            // lookup above, is written to the box and takes precedence over the address's GST
            // number.
            if (!string.IsNullOrEmpty(Gstin))
            {
                this.txtgstNo.Text = Gstin;
            }
            // Runs last, so a "POS Individual" category always ends with an empty business name
            // box. The BusinessName field keeps the value assigned above.
            if (objBill.objBill.keyCmpCategory == "POS Individual")
            {
                this.txtBusinesName.Text = "";
            }
        }

        /// <summary>
        /// Puts the form in the sales person search step (-2) before opening the sales person list.
        /// OpenEnterKey then treats Enter as a search in that list.
        /// </summary>
        private void MyCommandOpenEmployee(object sender, ExecutedRoutedEventArgs e)
        {
            OpenPostion = -2;
            OpenSalePerson();
        }
        /// <summary>
        /// isDraft is cleared before submitting, so this command always submits a final order, not
        /// a draft.
        /// </summary>
        private void MyCommandSubmit(object sender, ExecutedRoutedEventArgs e)
        {
            isDraft = false;
            SubmitOrder();
        }

        private void MyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            OpenAddProduct();
        }

        /// <summary>
        /// Resets every control that SetFocusBorderColour or SetFocusBorderColourTextbox can
        /// highlight. Payment text boxes get a thin grey frame. Product entry borders get only
        /// bottom and right lines. Buttons get no border. Any control added to the keyboard flow
        /// must be reset here, or its blue highlight will stay after focus moves.
        /// </summary>
        private void clearBorder()
        {
            txtcashamt.BorderThickness = new Thickness(1, 1, 1, 1);
            txtcashamt.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#d7d7d7");
            txtcardamt.BorderThickness = new Thickness(1, 1, 1, 1);
            txtcardamt.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#d7d7d7");
            txtcardreference.BorderThickness = new Thickness(1, 1, 1, 1);
            txtcardreference.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#d7d7d7");
            txtwalletamt.BorderThickness = new Thickness(1, 1, 1, 1);
            txtwalletamt.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#d7d7d7");
            txtwalletrefernce.BorderThickness = new Thickness(1, 1, 1, 1);
            txtwalletrefernce.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#d7d7d7");

            btnaddproduct.BorderThickness = new Thickness(0, 0, 0, 0);
            btnaddproduct.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#00a652");
            brdrate.BorderThickness = new Thickness(0, 0, 1, 1);
            brdrate.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#d7d7d7");
            brdqty.BorderThickness = new Thickness(0, 0, 1, 1);
            brdqty.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#d7d7d7");
            britmecode.BorderThickness = new Thickness(0, 0, 1, 1);
            britmecode.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#d7d7d7");
            brddisscount.BorderThickness = new Thickness(0, 0, 1, 1);
            brddisscount.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#d7d7d7");

            brdtenderamt.BorderThickness = new Thickness(1, 1, 1, 1);
            brdtenderamt.BorderBrush = Brushes.Gray;
            btnsubmit.BorderThickness = new Thickness(0, 0, 0, 0);
            btnsubmit.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#00a652");
            btsubmit.BorderThickness = new Thickness(0, 0, 0, 0);
            btsubmit.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#00a652");
            chkptype.BorderThickness = new Thickness(1, 1, 1, 1);
            chkptype.BorderBrush = Brushes.Gray;
            btnsplitbillsubmit.BorderThickness = new Thickness(0, 0, 0, 0);
            btnsplitbillsubmit.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#00a652");
        }

        /// <summary>
        /// Highlights a payment text box, puts the caret after its existing text so typing appends,
        /// and focuses it. It also stores the box in txtboxspltbill as the last highlighted split
        /// bill field.
        /// </summary>
        private void SetFocusBorderColourTextbox(TextBox txt)
        {
            clearBorder();

            txt.BorderThickness = new Thickness(2, 2, 2, 2);
            txt.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#07C");
            if (txt.Text.Length > 0)
            {
                txt.CaretIndex = txt.Text.Length;
            }
            txt.Focus();
            txtboxspltbill = txt;
        }

        /// <summary>
        /// The button wins if both arguments are given. If both are null, the call only clears all
        /// highlights.
        /// </summary>
        private void SetFocusBorderColour(Button btn, Border brd)
        {
            clearBorder();

            if (btn != null)
            {
                btn.BorderThickness = new Thickness(2, 2, 2, 2);
                btn.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#07C");
                btn.Focus();
            }
            else if (brd != null)
            {
                brd.BorderThickness = new Thickness(2, 2, 2, 2);
                brd.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#07C");
                brd.Focus();
            }
        }

        /// <summary>
        /// Window level key routing. Enter is ignored once the day is ended or the day end status
        /// flag is off. Backspace sends focus back to the search box of the list for the current
        /// step: products (2), serial numbers (3) or sales persons (-1).
        /// </summary>
        private void MainWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!Properties.Settings.Default.isDayEnded && Properties.Settings.Default.DayEndStatus)
                {
                    OpenEnterKey();
                }
            }
            else if (e.Key == Key.Back)
            {
                if (OpenPostion == 2)
                {
                    if (!txtsearch.IsFocused)
                    {
                        txtsearch.Focus();
                    }
                }
                else if (OpenPostion == 3)
                {
                    if (!txtsearchSerialnumber.IsFocused)
                    {
                        txtsearchSerialnumber.Focus();
                    }
                }
                else if(OpenPostion == -1)
                {
                    if (!txtsearchsale.IsFocused)
                    {
                        txtsearchsale.Focus();
                    }
                }
            }
            else if (e.Key == Key.Escape)
            {
                // Escape closes at most one popup: the first name in ojbPoplst whose popup is
                // open. The order of that list sets the closing priority when several popups are
                // open.
                bool isclose = false;
                foreach (string item in ojbPoplst)
                {
                    if(item == "popState" && popState.IsOpen)
                    {
                        isclose = true;
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popState.IsOpen = false;
                        txtsate.Focus();
                        break;
                    }
                    else if(item == "popaddressNew" && popaddressNew.IsOpen)
                    {
                        isclose = true;
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popaddressNew.IsOpen = false;
                        txtMobile.Focus();
                        break;
                    }
                    else if(item == "popSaleperson" && popSaleperson.IsOpen)
                    {
                        isclose = true;
                        ClearClickPosition();
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popSaleperson.IsOpen = false;
                        break;
                    }
                    else if(item == "popaddress" && popaddress.IsOpen)
                    {
                        isclose = true;
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popaddress.IsOpen = false;
                        break;
                    }
                    else if(item == "popAddressList" && popAddressList.IsOpen)
                    {
                        isclose = true;
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popAddressList.IsOpen = false;
                        break;
                    }
                    else if(item == "popAddressListcmp" && popAddressListcmp.IsOpen)
                    {
                        isclose = true;
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popAddressListcmp.IsOpen = false;
                        break;
                    }
                    else if(item == "popSerialNumber" && popSerialNumber.IsOpen)
                    {
                        isclose = true;
                        ClearClickPosition();
                        popSerialNumber.IsOpen = false;
                        break;
                    }
                    else if(item == "popproduct" && popproduct.IsOpen)
                    {
                        isclose = true;
                        ClearClickPosition();
                        popproduct.IsOpen = false;
                        break;
                    }
                    else if(item == "popadd" && popadd.IsOpen)
                    {
                        isclose = true;
                        ClearClickPosition(); 
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popadd.IsOpen = false;
                        break;
                    }
                    else if(item == "popsplitbill" && popsplitbill.IsOpen)
                    {
                        isclose = true;
                        ClearClickPosition(); 
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popsplitbill.IsOpen = false;
                        OpenPostion = 12;
                        SetFocusBorderColour(btsubmit, null);
                        break;
                    }
                }

                // Even with no popup open, Escape undims the window and re-enables clicks.
                if (!isclose)
                {
                    this.IsHitTestVisible = true;
                    this.Opacity = 1;
                }
            }
        }

        /// <summary>
        /// Enter acts as a state machine on OpenPostion. An open sales person popup with a selected
        /// row is checked first, before any step. Product entry runs 0 add product, 1 item code, 2
        /// product list, 3 serial list, 4 quantity, 6 rate, 8 discount, 9 line submit. Payment runs
        /// 7 payment type, 11 tender amount, 12 order submit. Split bill runs 15 to 20. Any
        /// unrecognised step resets to 0.
        /// </summary>
        private void OpenEnterKey()
        {
            if (lstsaleperson.SelectedIndex >= 0 && popSaleperson.IsOpen)
            {
                SlectSalesPerson();
            }
            else if (OpenPostion == 0)
            {
                OpenAddProduct();
            }
            else if (OpenPostion == 1)
            {
                // On the item code step, Enter opens the product list only when the add popup is
                // open and the item code box is either empty or not focused. Otherwise the step
                // falls back to 0.
                if (!txtitemcode.IsFocused || txtitemcode.Text.Length == 0)
                {
                    if (popadd.IsOpen)
                    {
                        OpenProductList();
                        return;
                    }
                }
                OpenPostion = 0;
            }
            else if (OpenPostion == 2)
            {
                // In the product list, Enter in the search box filters the list. Enter anywhere
                // else picks the current row. A failed offline fill is caught and ignored, so the
                // list keeps its previous contents.
                if (txtsearch.IsFocused)
                {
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
                // After quantity, the rate field is visited only when the isEditRate setting is
                // on. Otherwise the flow goes straight to discount (8).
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
                    if(txtdisscount.Text.Length > 0)
                    {
                        txtdisscount.CaretIndex = txtdisscount.Text.Length;
                    }
                    txtdisscount.Focus();
                    SetFocusBorderColour(null, brddisscount);
                }
            }
            else if (OpenPostion == 6)
            {
                if (txtdisscount.Text.Length > 0)
                {
                    txtdisscount.CaretIndex = txtdisscount.Text.Length;
                }
                txtdisscount.Focus();
                SetFocusBorderColour(null, brddisscount);
            }
            else if (OpenPostion == 8)
            {
                OpenPostion = 9;
                SetFocusBorderColour(btnsubmit, null);
            }
            else if (OpenPostion == 9)
            {
                SubmitToliSt();
            }
            else if (OpenPostion == -2)
            {
                // The employee search text is saved before FillEmployee runs. Clicksales is reset
                // only if FillEmployee does not throw.
                if (txtsearchsale.IsFocused)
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
            else if (OpenPostion == 7)
            {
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
                SetFocusBorderColour(btsubmit, null);
            }
            else if (OpenPostion == 15)
            {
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
                // Comparing against the combo's displayed text means only the exact text "Split"
                // leads to the wallet fields (18, 19). Any other payment type goes from card
                // reference straight to the split bill submit button (20).
                string ptype = chkptype.Text;
                if (ptype == "Split")
                {
                    OpenPostion = 18;
                    SetFocusBorderColourTextbox(txtwalletamt);
                }
                else
                {
                    OpenPostion = 20;
                    SetFocusBorderColour(btnsplitbillsubmit, null);
                }
            }
            else if (OpenPostion == 18)
            {
                OpenPostion = 19;
                SetFocusBorderColourTextbox(txtwalletrefernce);
            }
            else if (OpenPostion == 19)
            {
                OpenPostion = 20;
                SetFocusBorderColour(btnsplitbillsubmit, null);
            }
            else if (OpenPostion == 20)
            {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popsplitbill.IsOpen = false;
                OpenPostion = 12;
                SetFocusBorderColour(btsubmit, null);
            }
            else if (OpenPostion == 12)
            {
                SubmitOrder();
            }
            else
            {
                OpenPostion = 0;
            }
        }

        /// <summary>
        /// Steps the keyboard flow back one level. Line entry steps 4, 6, 8, 9 and 10 return to add
        /// product (0). The product and serial lists (2, 3) return to item code (1). Sales person
        /// selection (-1) returns to search (-2). Other steps, such as 7 or 12, are left unchanged.
        /// </summary>
        private void ClearClickPosition()
        {
            if (OpenPostion == 4 || OpenPostion == 6 || OpenPostion == 8 || OpenPostion == 9 || OpenPostion == 10)
            {
                OpenPostion = 0;
                SetFocusBorderColour(btnaddproduct, null);
            }
            else if (OpenPostion == 3)
            {
                OpenPostion = 1;
                SetFocusBorderColour(null, britmecode);
            }
            else if (OpenPostion == 2)
            {
                OpenPostion = 1;
                SetFocusBorderColour(null, britmecode);
            }
            else if (OpenPostion == -1)
            {
                OpenPostion = -2;
            }
            else if (OpenPostion == 1 || OpenPostion == 0)
            {
                // From add product or item code, any quantity text other than empty or "0" means a
                // line is in progress, so focus moves to the payment type combo (7). For example,
                // "3" goes to step 7 and "0" goes back to step 0.
                if (txtqty.Text.ToString().Length > 0 && txtqty.Text.ToString() != "0")
                {
                    OpenPostion = 7;
                    chkptype.Focus();
                    clearBorder();
                    chkptype.BorderThickness = new Thickness(2, 2, 2, 2);
                    chkptype.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#07C");
                }
                else
                {
                    OpenPostion = 0;
                    SetFocusBorderColour(btnaddproduct, null);
                }
                // Only the 0 and 1 branch restores the window's opacity and hit testing.
                this.IsHitTestVisible = true;
                this.Opacity = 1;
            }
        }

        /// <summary>
        /// Expects a ComboBox as sender and opens its drop-down as soon as it gets keyboard focus.
        /// </summary>
        private void OnGotKeyboardFocus(object sender, EventArgs e)
        {
            ComboBox cbox = sender as ComboBox;
            cbox.IsDropDownOpen = true;
        }

        /// <summary>
        /// Each focus handler below sets OpenPostion to match the field that was clicked or tabbed
        /// into, so the next Enter continues from that field. Without them, Enter would act on a
        /// stale step.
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

        private void TextBoxGotKeyboardFocuswalletreference(object sender, KeyboardFocusChangedEventArgs e)
        {
            OpenPostion = 19;
            SetFocusBorderColourTextbox(txtwalletrefernce);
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

        /// <summary>
        /// A double click selects a product only while the product list step (2) is active.
        /// </summary>
        protected void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (OpenPostion == 2)
            {
                SelectProductLst();
            }
        }

        /// <summary>
        /// Enter in the item code box starts a tag search, unless the box is empty or the quantity
        /// step (4) is active. Exceptions from starting the search are caught and ignored.
        /// </summary>
        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    if (!string.IsNullOrEmpty(txtitemcode.Text) && OpenPostion != 4)
                    {
                        // Records that the search came from Enter in the item code box, not from a
                        // click.
                        isclickentertag = true;
                        // Running workers are asked to cancel before a new search starts.
                        // CancelAsync does not wait, so a busy search worker starts the new
                        // search once its current run has completed.
                        if (backgroundWorkerSearch.IsBusy)
                        {
                            backgroundWorkerSearch.CancelAsync();
                        }

                        if (backgroundWorker1.IsBusy)
                        {
                            backgroundWorker1.CancelAsync();
                        }

                        // checkData is set through the action given to RunWhenIdle, tied to
                        // backgroundWorkerSearch, not set straight away here.
                        CommonFunction.RunWhenIdle(backgroundWorkerSearch, () => checkData = true);
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Blocks any typed text that contains a non-digit. For example, "5" is accepted, but "-"
        /// or "." is rejected, so only whole non-negative numbers can be typed.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Opens the address popup modally: the window is dimmed to half opacity and stops taking
        /// clicks until a cancel handler or Escape restores it.
        /// </summary>
        private void CheckBoxChanged(object sender, RoutedEventArgs e)
        {
            this.IsHitTestVisible = false;
            this.Opacity = 0.5;
            popaddress.IsOpen = true;
        }

        /// <summary>
        /// Restores the window and closes the address popup. Any exception while closing is
        /// ignored.
        /// </summary>
        private void Button_Click_addresscancel(object sender, RoutedEventArgs e)
        {
            try
            {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popaddress.IsOpen = false;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Like the address cancel, but it also returns focus to the mobile box, matching what
        /// Escape does for this popup.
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
    }
}
