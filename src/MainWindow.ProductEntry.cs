/*
 * Runs product entry on the billing window. A product comes from a text search of local products,
 * from an item code or tag number typed in the add-product popup, or from scanner keys. Each
 * lookup runs on a BackgroundWorker whose completion fills the popup through FillProducttocart,
 * which sends tagged products to the serial list or fills the fields and starts the tax lookup.
 * SubmitToliSt checks quantity and rate, reprices through GenrateNeprdLst and hands the line on,
 * and calculatePrice totals the named bill lines. objSelected holds the product across these steps
 * and OpenPostion holds the current entry step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WindowPosPL;

namespace VellaZa
{
    /// <summary>
    /// Product entry of the billing screen: find a product in the local products (by code, by tag
    /// number or from the list), fill the add-product popup, price it, add the line to the bill and
    /// total the bill.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow() : this(null, 0)
        {
        }

        #region product search
        /// <summary>
        /// Creates the worker for the product-list search once; FillProductListOffline reuses it
        /// and starts it only when it is idle.
        /// </summary>
        private void BackgroundWorkerForm()
        {
            try
            {
                backgroundWorker1 = new BackgroundWorker();
                backgroundWorker1.WorkerSupportsCancellation = true;
                backgroundWorker1.DoWork += BackgroundWorker1_DoWorkProductList;
                backgroundWorker1.RunWorkerCompleted += BackgroundWorker1_RunWorkerCompletedProductList;
            }
            catch (Exception ex)
            {
            }
        }

        private void BackgroundWorker1_DoWorkProductList(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread, so the search text comes in as the argument rather than
            // being read from txtsearch here.
            e.Result = objSql.getProductLst((string)e.Argument);
        }

        private void BackgroundWorker1_RunWorkerCompletedProductList(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // On cancel or error the list keeps its previous results and checkProductclick is
                // left as it was.
                if (e.Cancelled || e.Error != null)
                {
                    return;
                }
                ojbStorLst = (List<ProductPL>)e.Result;
                // Clearing ItemsSource first makes the list rebind even when the same list object
                // comes back.
                lstproductdata.ItemsSource = null;
                lstproductdata.ItemsSource = ojbStorLst;
                txtmsg.Visibility = ojbStorLst.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
                // A pick is accepted only after a result has arrived; SelectProductLst clears this
                // flag again after one pick.
                checkProductclick = true;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>Lists the local products whose code or name holds the search text.</summary>
        private void FillProductListOffline()
        {
            // Search is updated even when the worker is busy; in that case no run starts for this
            // text.
            Search = txtsearch.Text;
            if (!backgroundWorker1.IsBusy)
            {
                backgroundWorker1.RunWorkerAsync(Search);
            }
        }

        private void OpenProductList()
        {
            // Step 2 is the product-list step; the current item code becomes the starting search
            // text.
            OpenPostion = 2;
            popproduct.IsOpen = true;
            txtsearch.Text = txtitemcode.Text;
            txtsearch.Focus();
        }

        private void SelectProductLst()
        {
            // SelectedIndex is -1 when nothing is selected; the bounds check keeps
            // FillProducttocart from indexing past ojbStorLst.
            int index = lstproductdata.SelectedIndex;
            if (checkProductclick && index >= 0 && ojbStorLst != null && ojbStorLst.Count > index)
            {
                checkProductclick = false;
                popproduct.IsOpen = false;
                ProductPos = index;
                // A list pick never has a tag chosen yet, so FillProducttocart checks the product
                // for serial tags.
                isBarcode = false;
                FillProducttocart(ProductPos);
            }
        }

        /// <summary>
        /// Builds the item-code search: Enter in the item code box, or a code read by the scanner,
        /// is looked up as a product code and then as a tag (serial) number.
        /// </summary>
        private void BackgroundWorkerFormSeaqrchText()
        {
            try
            {
                // Created once; the scanner handler starts it only when it is not busy.
                backgroundWorkerSearch = new BackgroundWorker();
                backgroundWorkerSearch.WorkerSupportsCancellation = true;
                backgroundWorkerSearch.DoWork += BackgroundWorkerSearch_DoWork;
                backgroundWorkerSearch.RunWorkerCompleted += BackgroundWorkerSearch_RunWorkerCompleted;
            }
            catch (Exception ex)
            {
            }
        }

        private void BackgroundWorkerSearch_DoWork(object sender, DoWorkEventArgs e)
        {
            // A scanner search carries its code in SearchBarcode; otherwise the item code box is
            // read through Dispatcher.Invoke, since WPF controls can only be read on the UI thread
            // and this runs on a worker thread.
            string code = SearchBarcode;
            if (!BarcodeSearch)
            {
                this.Dispatcher.Invoke(() => { code = txtitemcode.Text.Trim(); });
            }
            e.Result = objSql.getProductByCode(code);
        }

        private void BackgroundWorkerSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Cleared first so that even a failed or cancelled run leaves the next search
                // reading the item code box.
                BarcodeSearch = false;
                if (e.Cancelled || e.Error != null)
                {
                    return;
                }
                List<ProductPL> found = (List<ProductPL>)e.Result;
                // A scanner hit can arrive with the popup closed, so it is opened before filling.
                if (!popadd.IsOpen)
                {
                    OpenAddProduct();
                }
                string message = "Product not found";
                // Only the first match is used. A match with productBatchTBSr above zero is
                // refused when its product code is already on the bill; a match without it may be
                // added again as another line.
                if (found.Count > 0 && !(found[0].productBatchTBSr > 0 && mData.Any(d => d.ProductCode == found[0].ProductCode)))
                {
                    ojbStorLst = found;
                    ProductPos = 0;
                    // True tells FillProducttocart the tag is already chosen, so the serial list
                    // is skipped.
                    isBarcode = found[0].productBatchTBSr > 0;
                    barcodesearchAdd = Properties.Settings.Default.BarcodeScan;
                    FillProducttocart(ProductPos);
                    return;
                }
                if (found.Count > 0)
                {
                    message = found[0].ProductCode + " is already on the bill";
                }
                // Enter in the item-code box leaves the step at 0 (OpenEnterKey's fallback); the
                // box goes back to the item-code step for the next code.
                OpenPostion = 1;
                txtmsgProduct.Text = message;
                txtmsgProduct.Foreground = Brushes.Red;
                txtmsgProduct.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reads the scanner when barcode scanning is on and the keys do not go into a text box: the
        /// characters up to Enter are searched like an item code, and the product found is added
        /// at once.
        /// </summary>
        private void labelBarCode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys typed into a text box, or pressed with Ctrl or Alt held, are not scanner input;
            // they also drop any partly collected code.
            if (!Properties.Settings.Default.BarcodeScan || e.OriginalSource is TextBox || (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Alt)) != 0)
            {
                OldBarcode = "";
                return;
            }
            if (e.Key == Key.Return)
            {
                // A code is searched only when characters were collected and no item-code search
                // is running; a code ending while one runs is dropped, because the buffer is
                // cleared below either way. Handled stops this Enter from reaching other key
                // handlers.
                if (OldBarcode.Length > 0 && !backgroundWorkerSearch.IsBusy)
                {
                    SearchBarcode = OldBarcode;
                    BarcodeSearch = true;
                    backgroundWorkerSearch.RunWorkerAsync();
                    e.Handled = true;
                }
                OldBarcode = "";
            }
            else if (e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                // Top-row and keypad digits both map to '0' to '9': D4, then NumPad2, then Return
                // searches "42".
                OldBarcode += (char)('0' + (e.Key - Key.D0));
            }
            else if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                OldBarcode += (char)('0' + (e.Key - Key.NumPad0));
            }
            else if (e.Key >= Key.A && e.Key <= Key.Z)
            {
                // Letters are always collected upper case, as Shift is not read.
                OldBarcode += (char)('A' + (e.Key - Key.A));
            }
            else if (e.Key == Key.OemMinus || e.Key == Key.Subtract)
            {
                OldBarcode += "-";
            }
            else if (e.Key != Key.LeftShift && e.Key != Key.RightShift)
            {
                // Shift alone is skipped so it does not reset the code; any other key starts the
                // code over.
                OldBarcode = "";
            }
        }

        #endregion

        #region product entry
        private void OpenAddProduct()
        {
            try
            {
                // The state box's placeholder text counts as no state.
                StateName = txtsate.Text;
                if (StateName == "Select State")
                {
                    StateName = "";
                }
                SetFocusBorderColour(null, britmecode);
                OpenPostion = 1;
                if (txtitemcode.Text.Length > 0)
                {
                    isclicked = true;
                }
                // Each opening starts a new entry with no product chosen and no existing line
                // being edited; callers that edit a line set these again afterwards.
                objSelected = null;
                isAlreadyAdded = false;
                txtprdqty.Text = "";
                txtitemcode.Text = "";
                txtitemname.Text = "";
                txtunit.Text = "";
                txtrate.Text = "";
                txtcgst.Text = "0";
                txtsgst.Text = "0";
                txtigst.Text = "0";
                txtprice.Text = "";
                txtbillamt.Text = "";
                txtBarcode.Text = "";
                txtdisscount.Text = "0";
                txtavailableqty.Text = "";
                txtpromotion.Text = "0";
                txtnarration.Text = "";
                // The window is dimmed and stops taking clicks while the popup is open; the
                // closing steps set IsHitTestVisible and Opacity back.
                this.IsHitTestVisible = false;
                this.Opacity = 0.5;
                popadd.IsOpen = true;
                txtitemcode.Focus();
                if (Properties.Settings.Default.isEditRate)
                {
                    // This only unlocks the rate box; nothing here locks it when the setting is
                    // off.
                    txtrate.IsReadOnly = false;
                }
                txtmsgProduct.Visibility = Visibility.Hidden;
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Puts product ProductPos of ojbStorLst into the add-product popup and starts the tax
        /// lookup. A product with serial tags is first sent to the serial list, unless isBarcode
        /// says its tag is already chosen.
        /// </summary>
        private void FillProducttocart(int productPos)
        {
            try
            {
                // Opened only if closed, since OpenAddProduct clears the fields and objSelected.
                if (!popadd.IsOpen)
                {
                    OpenAddProduct();
                }
                // An index outside ojbStorLst throws here and the catch swallows it, so nothing
                // below runs.
                objSelected = ojbStorLst[productPos];
                // Products with serial tags go to the serial list (step 3) first, unless the hit
                // was already a tag.
                if (!isBarcode && objSql.getProductTagList(objSelected.ProdID, "").Count > 0)
                {
                    strproductID = objSelected.ProdID.ToString();
                    SearchTextSerialNumber = "";
                    txtsearchSerialnumber.Text = "";
                    OpenPostion = 3;
                    popSerialNumber.IsOpen = true;
                    FillTagList();
                    return;
                }
                // Reset so the next product is checked for tags again.
                isBarcode = false;
                // A new line starts at quantity 1 with no discount.
                objSelected.Quantity = "1";
                objSelected.Discount = "0";
                txtitemcode.Text = objSelected.ProductCode;
                txtitemname.Text = objSelected.ProductName;
                txtunit.Text = objSelected.UnitType;
                txtnarration.Text = objSelected.Narration;
                txtrate.Text = objSelected.NetAmt;
                txtprdqty.Text = "1";
                txtdisscount.Text = "0";
                txtpromotion.Text = objSelected.PromoDiscount.ToString("G29");
                txtavailableqty.Text = " | Available Qty: " + objSelected.availableStock.ToString();
                txtmsgProduct.Visibility = Visibility.Hidden;
                // The progress row replaces the buttons until the tax lookup finishes;
                // SubmitToliSt refuses to add while it runs.
                stkprogress.Visibility = Visibility.Visible;
                stkbtn.Visibility = Visibility.Collapsed;
                backgroundProductTax.RunWorkerAsync();
                // Step 4 is the quantity step.
                OpenPostion = 4;
                txtprdqty.Focus();
                SetFocusBorderColour(null, brdqty);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// A click on a bill line opens it in the add-product popup, to be changed (SubmitToliSt
        /// writes it back at ClickedPos) or removed (Button_Click_Remove).
        /// </summary>
        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                User row = ((ListViewItem)sender).DataContext as User;
                // A row not in mData gives -1 and is ignored, as are rows without an item name.
                int pos = mData.IndexOf(row);
                if (pos < 0 || string.IsNullOrEmpty(row.ItemName))
                {
                    return;
                }
                // OpenAddProduct clears objSelected and isAlreadyAdded, so it must run before they
                // are set for this line.
                OpenAddProduct();
                ClickedPos = pos;
                isAlreadyAdded = true;
                // The product is rebuilt from the row with its tax rates and promotion, so
                // repricing needs no new tax lookup. A non-numeric ProdId makes Convert.ToInt32
                // throw, and the catch leaves the cleared popup open.
                objSelected = new ProductPL
                {
                    ProdID = Convert.ToInt32(row.ProdId), ProductName = row.ItemName, ProductCode = row.ProductCode, HsnSac = row.HSNSac,
                    UnitType = row.Unittype, NetAmt = row.Rate, Quantity = row.Quantity, Discount = row.Disccount, Narration = row.Narration,
                    Cgst = row.CGST, Sgst = row.SGST, Igst = row.IGST, PromoDiscount = Amount(row.Promotion), stkRefSr = row.stkRefSr,
                    stkRefRefSr = row.stkRefRefSr, availableStock = row.availableStock, objPrdTax = row.objPrdtaxt
                };
                txtitemcode.Text = row.ProductCode;
                txtitemname.Text = row.ItemName;
                txtunit.Text = row.Unittype;
                txtnarration.Text = row.Narration;
                // Shown cut to two places. SubmitToliSt compares the box with the same cut form,
                // so an untouched rate of 10.125 stays 10.125 instead of becoming 10.12.
                txtrate.Text = RoundDecimal(Amount(row.Rate));
                txtprdqty.Text = row.Quantity;
                txtdisscount.Text = row.Disccount;
                txtpromotion.Text = row.Promotion;
                txtcgst.Text = row.CGST;
                txtsgst.Text = row.SGST;
                txtigst.Text = row.IGST;
                txtprice.Text = row.Price;
                txtbillamt.Text = row.BillAmt;
                OpenPostion = 4;
                txtprdqty.Focus();
                // Stops the click going on to select the list item.
                e.Handled = true;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Takes the quantity, discount, rate (when rate editing is on) and narration typed in the
        /// popup, prices the line and adds it to the bill.
        /// </summary>
        private void SubmitToliSt()
        {
            try
            {
                // Nothing is added without a product, or while the tax lookup is still writing its
                // rates into objSelected.
                if (objSelected == null || backgroundProductTax.IsBusy)
                {
                    return;
                }
                decimal qty = 0;
                if (CommonFunction.IsDecimal(txtprdqty.Text))
                {
                    // Text that is not a number counts as 0 and is refused below.
                    qty = Convert.ToDecimal(txtprdqty.Text);
                }
                if (qty <= 0)
                {
                    txtmsgProduct.Text = "Enter Quantity";
                    txtmsgProduct.Foreground = Brushes.Red;
                    txtmsgProduct.Visibility = Visibility.Visible;
                    txtprdqty.Focus();
                    return;
                }
                objSelected.Quantity = qty.ToString("G29");
                // A non-numeric discount becomes 0.
                objSelected.Discount = CommonFunction.IsDecimal(txtdisscount.Text) ? txtdisscount.Text : "0";
                string shownRate = CommonFunction.IsDecimal(objSelected.NetAmt) ? RoundDecimal(Convert.ToDecimal(objSelected.NetAmt)) : "";
                // The typed rate replaces the stored one only when rate editing is on and the box
                // differs from the cut form shown: a stored 45.678 shown as 45.67 stays 45.678 if
                // untouched, and typing 45 makes it 45.
                if (Properties.Settings.Default.isEditRate && CommonFunction.IsDecimal(txtrate.Text) && txtrate.Text != shownRate)
                {
                    objSelected.NetAmt = txtrate.Text;
                }
                objSelected.Narration = txtnarration.Text;
                ChildWindows_ChildUpdated(GenrateNeprdLst(objSelected));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Recomputes TotalPrice, the three GST amounts and BillAmt for obj from its rate, quantity,
        /// discount and tax rates, the promotion of objSelected included.
        /// </summary>
        private ProductPL GenrateNeprdLst(ProductPL obj)
        {
            try
            {
                if (obj != null)
                {
                    decimal rate = 00;
                    decimal qty = 1;
                    string strqty = obj.Quantity;
                    // A missing or non-numeric quantity is taken as 1 and written back in that
                    // form.
                    if (CommonFunction.IsDecimal(strqty))
                        qty = Convert.ToDecimal(strqty);
                    if (CommonFunction.IsDecimal(obj.NetAmt))
                        rate = Convert.ToDecimal(obj.NetAmt);
                    obj.Quantity = qty.ToString("G29");
                    decimal discount = 00;
                    decimal promoDis = 00;
                    if (CommonFunction.IsDecimal(obj.Discount))
                        discount = Convert.ToDecimal(obj.Discount);
                    decimal igst = 00, igstAmt = 00;
                    decimal sgst = 00, sgstAmt = 00;
                    decimal cgst = 00, cgstAmt = 00;
                    decimal tPrice = 00;
                    if (CommonFunction.IsDecimal(obj.Igst))
                        igst = Convert.ToDecimal(obj.Igst);
                    if (CommonFunction.IsDecimal(obj.Sgst))
                        sgst = Convert.ToDecimal(obj.Sgst);
                    if (CommonFunction.IsDecimal(obj.Cgst))
                        cgst = Convert.ToDecimal(obj.Cgst);

                    tPrice = rate * qty;
                    // The promotion percentage is read from objSelected, not obj; SubmitToliSt
                    // passes objSelected, so they are the same product.
                    promoDis = objSelected.PromoDiscount;
                    if (promoDis > 0)
                    {
                        // Worked on the gross amount, before the discount is taken.
                        promoDis = (tPrice * promoDis) / 100;
                    }

                    if (discount > 0)
                        tPrice = tPrice - ((tPrice * discount) / 100);
                    // Promotion and discount both apply to the gross amount: rate 200, qty 2,
                    // discount 10, promotion 5 gives 400 - 40 - 20 = 340.
                    tPrice = tPrice - promoDis;
                    // The popup boxes get the new price as well as obj.
                    txtprice.Text = RoundDecimal(tPrice);
                    // The taxable value is stored cut to two places.
                    obj.TotalPrice = RoundDecimal(tPrice);
                    // GST is charged only on a positive taxable value, or on any line with
                    // ProductSr above zero.
                    if (tPrice > 0 || obj.ProductSr > 0)
                    {
                        if (igst > 0)
                            igstAmt = (tPrice * igst) / 100;
                        if (sgst > 0)
                            sgstAmt = (tPrice * sgst) / 100;
                        if (cgst > 0)
                            cgstAmt = (tPrice * cgst) / 100;
                    }

                    // GST is added on the net price: 340 with CGST 9 and SGST 9 gives 401.20.
                    tPrice = tPrice + igstAmt + sgstAmt + cgstAmt;
                    // Tax amounts are kept to four places; calculatePrice sums them for the bill.
                    obj.IgstAmt = igstAmt.ToString("0.0000");
                    obj.CgstAmt = cgstAmt.ToString("0.0000");
                    obj.SgstAmt = sgstAmt.ToString("0.0000");
                    txtbillamt.Text = RoundDecimal(tPrice);
                    obj.BillAmt = RoundDecimal(tPrice);
                }
            }
            catch (Exception ex)
            {
            }
            return obj;
        }

        /// <summary>
        /// Prices objSelected once its taxes are known (end of the tax lookup): quantity, the typed
        /// discount and the product's promotion percentage.
        /// </summary>
        private void PromotionCal()
        {
            try
            {
                if (objSelected != null)
                {
                    decimal rate = 00;
                    decimal qty = 1;
                    decimal discount = 00;
                    decimal promoDis = 00;
                    // The discount comes from the popup box, and the quantity and rate from
                    // objSelected as the tax lookup left them. Non-numeric values give a discount
                    // of 0, a quantity of 1 and a rate of 0.
                    if (CommonFunction.IsDecimal(txtdisscount.Text))
                        discount = Convert.ToDecimal(txtdisscount.Text);
                    if (CommonFunction.IsDecimal(objSelected.Quantity))
                        qty = Convert.ToDecimal(objSelected.Quantity);
                    if (CommonFunction.IsDecimal(objSelected.NetAmt))
                        rate = Convert.ToDecimal(objSelected.NetAmt);
                    objSelected.Quantity = qty.ToString("G29");
                    objSelected.Discount = discount.ToString("G29");
                    // The rate may have been worked back from the MRP by the tax lookup.
                    txtrate.Text = RoundDecimal(rate);
                    decimal igst = 00, igstAmt = 00;
                    decimal sgst = 00, sgstAmt = 00;
                    decimal cgst = 00, cgstAmt = 00;
                    decimal tPrice = 00;
                    if (CommonFunction.IsDecimal(objSelected.Igst))
                        igst = Convert.ToDecimal(objSelected.Igst);
                    if (CommonFunction.IsDecimal(objSelected.Sgst))
                        sgst = Convert.ToDecimal(objSelected.Sgst);
                    if (CommonFunction.IsDecimal(objSelected.Cgst))
                        cgst = Convert.ToDecimal(objSelected.Cgst);
                    tPrice = rate * qty;

                    promoDis = Convert.ToDecimal(objSelected.PromoDiscount);
                    if (promoDis > 0)
                    {
                        promoDis = (tPrice * promoDis) / 100;
                    }

                    if (discount > 0)
                        tPrice = tPrice - ((tPrice * discount) / 100);
                    tPrice = tPrice - promoDis;
                    txtprice.Text = RoundDecimal(tPrice);
                    // Unlike GenrateNeprdLst, the taxable value is stored at full precision here;
                    // only the box shows it cut.
                    objSelected.TotalPrice = tPrice.ToString("G29");
                    // Same tax rule as GenrateNeprdLst: there is no GST on a taxable value of zero
                    // or less unless ProductSr is above zero.
                    if (tPrice > 0 || objSelected.ProductSr > 0)
                    {
                        if (igst > 0)
                            igstAmt = (tPrice * igst) / 100;
                        if (sgst > 0)
                            sgstAmt = (tPrice * sgst) / 100;
                        if (cgst > 0)
                            cgstAmt = (tPrice * cgst) / 100;
                    }

                    tPrice = tPrice + igstAmt + sgstAmt + cgstAmt;

                    objSelected.IgstAmt = igstAmt.ToString("0.0000");
                    objSelected.CgstAmt = cgstAmt.ToString("0.0000");
                    objSelected.SgstAmt = sgstAmt.ToString("0.0000");
                    txtbillamt.Text = RoundDecimal(tPrice);
                    objSelected.BillAmt = RoundDecimal(tPrice);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Cuts to two places toward negative infinity: 12.349 gives "12.34", -12.341 gives "-12.35".
        /// </summary>
        private string RoundDecimal(decimal n)
        {
            // The text uses the current culture's decimal separator.
            string nRet = (Math.Floor(n * 100) / 100).ToString();
            return nRet;
        }
        #endregion

        // The add, line-submit, split and order-submit buttons: Enter on a focused button clicks it,
        // so each does what the Enter flow does at that step.
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            OpenAddProduct();
        }

        private void Button_Click_Update(object sender, RoutedEventArgs e)
        {
            SubmitToliSt();
        }

        private void Button_Click_updateSplitbill(object sender, RoutedEventArgs e)
        {
            // Makes the window clickable and opaque again as the split popup closes. Step 12 is
            // the order submit step, shown by highlighting the submit button.
            this.IsHitTestVisible = true;
            this.Opacity = 1;
            popsplitbill.IsOpen = false;
            OpenPostion = 12;
            SetFocusBorderColour(btsubmit);
        }

        private void Button_Click_PlaceOrder(object sender, RoutedEventArgs e)
        {
            // Marks the order as final rather than a draft before SubmitOrder runs.
            isDraft = false;
            SubmitOrder();
        }

        #region bill totals
        /// <summary>
        /// Totals the bill lines: quantity, gross (rate x qty), taxable value (line prices), GST,
        /// line amounts; then takes off the outlet deductions and the coupon discount, both on the
        /// line amounts, and rounds the amount payable to the rupee (the difference is the round-off).
        /// </summary>
        private void calculatePrice()
        {
            try
            {
                decimal qty = 0, gross = 0, net = 0, cgst = 0, sgst = 0, igst = 0, total = 0;
                // Rows without an item name are skipped.
                foreach (User row in mData.Where(d => !string.IsNullOrEmpty(d.ItemName)))
                {
                    decimal rowQty = Amount(row.Quantity);
                    qty += rowQty;
                    // Gross is rate times quantity before discount and promotion; net sums the
                    // stored taxable line prices.
                    gross += rowQty * Amount(row.Rate);
                    net += Amount(row.Price);
                    cgst += Amount(row.CgstAmt);
                    sgst += Amount(row.SgstAmt);
                    igst += Amount(row.IgstAmt);
                    total += Amount(row.BillAmt);
                }
                TotalGrosAmt = gross;
                // Keeps the taxable total at full precision, while the box below shows it cut.
                NetAmtD = net;
                taxAmt = cgst + sgst + igst;
                // Effective rates over the taxable total, or 0 when that total is zero or less:
                // net 340 with CGST 30.60 gives 9.
                cgstAmtPer = net > 0 ? cgst * 100 / net : 0;
                sgstAmtPer = net > 0 ? sgst * 100 / net : 0;
                igstAmtPer = net > 0 ? igst * 100 / net : 0;
                taxPercent = net > 0 ? taxAmt * 100 / net : 0;

                decimal deduction = 0;
                // Only the first two outlet deductions are applied, each with its own pair of
                // boxes, and both are worked on the line amounts after tax.
                if (objPrdTax.objDeduc != null)
                {
                    if (objPrdTax.objDeduc.Count > 0)
                        deduction += Deduction(objPrdTax.objDeduc[0].valueType, txtdeduction1per, txtdeduction1value, total);
                    if (objPrdTax.objDeduc.Count > 1)
                        deduction += Deduction(objPrdTax.objDeduc[1].valueType, txtdeduction2per, txtdeduction2value, total);
                }
                if (isCustomerDiscount)
                {
                    // The coupon is a percentage of the line amounts. The shown value is cut to
                    // two places and read back, so the deduction equals what is shown: 401.20 at 5
                    // gives 20.06.
                    decimal coupon = total * Amount(txtCouponDiscountper.Text) / 100;
                    txtCouponDiscountvalue.Text = RoundDecimal(coupon);
                    deduction += Amount(txtCouponDiscountvalue.Text);
                }

                decimal payable = total - deduction;
                // Rounded to the rupee with halves away from zero: 380.50 gives 381 with a
                // round-off of 0.50, and 381.14 gives 381 with -0.14.
                decimal rounded = Math.Round(payable, 0, MidpointRounding.AwayFromZero);
                rounoffAmt = rounded - payable;

                // The quantity is shown in its shortest form, money totals are cut to two places,
                // and the payable amount always has two decimals.
                txtqty.Text = qty.ToString("G29");
                txtnetamt.Text = RoundDecimal(net);
                txtcgstamtotal.Text = RoundDecimal(cgst);
                txtsgstamtotal.Text = RoundDecimal(sgst);
                txtigstamtotal.Text = RoundDecimal(igst);
                txttotalamt.Text = RoundDecimal(total);
                txtamtpayble.Text = rounded.ToString("0.00");
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>A percentage deduction (valueType 0) is worked out on the amount and shown; any other is the amount typed.</summary>
        private decimal Deduction(int valueType, TextBox per, TextBox value, decimal amount)
        {
            // A percentage deduction is written into its value box only when the text changes,
            // then read back like a typed amount, so both kinds return what the value box shows.
            if (valueType == 0)
            {
                string text = RoundDecimal(amount * Amount(per.Text) / 100);
                if (value.Text != text)
                {
                    value.Text = text;
                }
            }
            return Amount(value.Text);
        }

        private static decimal Amount(string text)
        {
            // Empty or non-numeric text counts as 0, so blank boxes never throw here.
            return CommonFunction.IsDecimal(text) ? Convert.ToDecimal(text) : 0;
        }
        #endregion
    }
}
