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
    /// Product entry of the exchange screen, as on the billing screen (MainWindow.ProductEntry.cs): find a
    /// product in the local products, fill the add-product popup, add the line; open an invoice line
    /// to enter the quantity returned; total the bill.
    /// </summary>
    public partial class Exchange : Window
    {
        #region product search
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
            e.Result = objSql.getProductLst((string)e.Argument);
        }

        private void BackgroundWorker1_RunWorkerCompletedProductList(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled || e.Error != null)
                {
                    return;
                }
                ojbStorLst = (List<ProductPL>)e.Result;
                lstproductdata.ItemsSource = null;
                lstproductdata.ItemsSource = ojbStorLst;
                txtmsg.Text = "No Product Found";
                txtmsg.Visibility = ojbStorLst.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
                checkProductclick = true;
                // Text typed while the search ran is searched now.
                if (Search != txtsearch.Text)
                {
                    FillProductListOffline();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>Lists the local products whose code or name holds the search text.</summary>
        private void FillProductListOffline()
        {
            Search = txtsearch.Text;
            if (!backgroundWorker1.IsBusy)
            {
                backgroundWorker1.RunWorkerAsync(Search);
            }
        }

        private void OpenProductList()
        {
            OpenPostion = 2;
            popproduct.IsOpen = true;
            txtsearch.Text = txtitemcode.Text;
            txtsearch.Focus();
        }

        private void SelectProductLst()
        {
            int index = lstproductdata.SelectedIndex;
            if (checkProductclick && index >= 0 && ojbStorLst != null && ojbStorLst.Count > index)
            {
                checkProductclick = false;
                popproduct.IsOpen = false;
                ProductPos = index;
                isBarcode = false;
                FillProducttocart(ProductPos);
            }
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            checkProductclick = false;
            FillProductListOffline();
        }

        private void Button_Click_CancelPrd(object sender, MouseButtonEventArgs e)
        {
            ClearClickPosition();
            popproduct.IsOpen = false;
        }

        /// <summary>Clicking the item name picks the product from the list; a line being edited keeps its product.</summary>
        private void textbox1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!isAlreadyAdded)
            {
                OpenProductList();
            }
        }

        /// <summary>
        /// A code typed over the one of the product in the popup drops that product, so it is not
        /// added under another code. The popup's own writes (isclicked) are skipped.
        /// </summary>
        private void changeBarcode(object sender, TextChangedEventArgs e)
        {
            if (isclicked)
            {
                isclicked = false;
                return;
            }
            if (objSelected != null && !isAlreadyAdded && txtitemcode.Text != objSelected.ProductCode)
            {
                objSelected = null;
                txtitemname.Text = "";
                txtunit.Text = "";
                txtprice.Text = "";
                txtbillamt.Text = "";
                txtavailableqty.Text = "";
            }
        }

        /// <summary>
        /// Builds the item-code search: Enter in the item code box is looked up as a product code
        /// and then as a tag (serial) number.
        /// </summary>
        private void BackgroundWorkerFormSeaqrchText()
        {
            try
            {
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
            string code = "";
            this.Dispatcher.Invoke(() => { code = txtitemcode.Text.Trim(); });
            e.Result = objSql.getProductByCode(code);
        }

        private void BackgroundWorkerSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled || e.Error != null || !checkData)
                {
                    return;
                }
                checkData = false;
                List<ProductPL> found = (List<ProductPL>)e.Result;
                string message = "Product not found";
                if (found.Count > 0 && !(found[0].productBatchTBSr > 0 && mData.Any(d => d.ProductCode == found[0].ProductCode)))
                {
                    ojbStorLst = found;
                    ProductPos = 0;
                    isBarcode = found[0].productBatchTBSr > 0;
                    barcodesearchAdd = Properties.Settings.Default.BarcodeScan;
                    FillProducttocart(ProductPos);
                    return;
                }
                if (found.Count > 0)
                {
                    message = found[0].ProductCode + " is already on the bill";
                }
                txtmsgProduct.Text = message;
                txtmsgProduct.Foreground = Brushes.Red;
                txtmsgProduct.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region product entry
        /// <summary>
        /// Puts product productPos of ojbStorLst into the add-product popup and starts the tax
        /// lookup. A product with serial tags is first sent to the serial list, unless isBarcode
        /// says its tag is already chosen.
        /// </summary>
        private void FillProducttocart(int productPos)
        {
            try
            {
                if (!popadd.IsOpen)
                {
                    OpenAddProduct();
                }
                objSelected = ojbStorLst[productPos];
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
                isBarcode = false;
                objSelected.Quantity = "1";
                objSelected.Discount = "0";
                isclicked = txtitemcode.Text != objSelected.ProductCode;
                txtitemcode.Text = objSelected.ProductCode;
                txtitemname.Text = objSelected.ProductName;
                txtunit.Text = objSelected.UnitType;
                txtnarration.Text = objSelected.Narration;
                isRateClick = true;
                txtrate.Text = objSelected.NetAmt;
                isRateClick = false;
                txtprdqty.Text = "1";
                txtdisscount.Text = "0";
                txtpromotion.Text = objSelected.PromoDiscount.ToString("G29");
                txtavailableqty.Text = " | Available Qty: " + objSelected.availableStock.ToString();
                txtmsgProduct.Visibility = Visibility.Hidden;
                stkprogress.Visibility = Visibility.Visible;
                stkbtn.Visibility = Visibility.Collapsed;
                backgroundProductTax.RunWorkerAsync();
                OpenPostion = 4;
                txtprdqty.Focus();
                SetFocusBorderColour(null, brdqty);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Opens a bill line in the add-product popup to change it. For a line of the invoice being
        /// exchanged (ProductSr above zero) the quantity typed is the quantity returned, at most
        /// the total quantity shown beside it; changeQty and SubmitToliSt make it negative.
        /// </summary>
        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                User row = ((ListViewItem)sender).DataContext as User;
                if (row == null || string.IsNullOrEmpty(row.ItemName))
                {
                    return;
                }
                OpenAddProduct();
                ClickedPos = mData.IndexOf(row);
                isAlreadyAdded = true;
                decimal qty = 0;
                if (CommonFunction.IsDecimal(row.Quantity))
                {
                    qty = Math.Abs(Convert.ToDecimal(row.Quantity));
                }
                isclicked = !string.IsNullOrEmpty(row.ProductCode);
                txtitemcode.Text = row.ProductCode;
                txtitemname.Text = row.ItemName;
                txtnarration.Text = row.Narration;
                txtunit.Text = row.Unittype;
                isRateClick = true;
                txtrate.Text = row.strRate;
                isRateClick = false;
                txtprdqty.Text = qty.ToString("G29");
                txtdisscount.Text = row.Disccount;
                txtpromotion.Text = row.Promotion;
                txtcgst.Text = row.CGST;
                txtsgst.Text = row.SGST;
                txtigst.Text = row.IGST;
                txtprice.Text = row.Price;
                txtbillamt.Text = row.BillAmt;
                decimal promotion = 0;
                if (CommonFunction.IsDecimal(row.Promotion))
                {
                    promotion = Convert.ToDecimal(row.Promotion);
                }
                int prodId = 0;
                int.TryParse(row.ProdId, out prodId);
                objSelected = new ProductPL
                {
                    ProdID = prodId, ProductName = row.ItemName, ProductCode = row.ProductCode, HsnSac = row.HSNSac,
                    UnitType = row.Unittype, Narration = row.Narration, NetAmt = row.Rate, Quantity = row.Quantity,
                    TtQty = row.ttQuantity, Discount = row.Disccount, PromoDiscount = promotion, Cgst = row.CGST,
                    Sgst = row.SGST, Igst = row.IGST, CgstAmt = row.CgstAmt, SgstAmt = row.SgstAmt, IgstAmt = row.IgstAmt,
                    TotalPrice = row.Price, BillAmt = row.BillAmt, stkRefSr = row.stkRefSr, stkRefRefSr = row.stkRefRefSr,
                    objPrdTax = row.objPrdtaxt, availableStock = row.availableStock, ProductSr = row.ProductSr
                };
                txtaddproductheading.Text = "Update Product";
                btnremove.Visibility = Visibility.Visible;
                if (row.ProductSr > 0)
                {
                    // Returned quantity beside the invoiced total.
                    txtqtyheading.Text = "Return Qty";
                    txtprdqttty.Text = row.ttQuantity;
                    brdqty.SetValue(Grid.ColumnSpanProperty, 1);
                    brdqtyheading.SetValue(Grid.ColumnSpanProperty, 1);
                    brdttqty.Visibility = Visibility.Visible;
                    brdttqtyheading.Visibility = Visibility.Visible;
                }
                OpenPostion = 4;
                if (txtprdqty.Text.Length > 0)
                {
                    txtprdqty.CaretIndex = txtprdqty.Text.Length;
                }
                txtprdqty.Focus();
                SetFocusBorderColour(null, brdqty);
                e.Handled = true;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Takes the quantity, discount and narration typed in the popup (a typed rate is already in
        /// objSelected through changeRate), prices the line and puts it on the bill. A returned
        /// quantity goes in negative and may be 0 (nothing returned); a new line needs one above 0.
        /// </summary>
        private void SubmitToliSt()
        {
            try
            {
                if (objSelected == null || backgroundProductTax.IsBusy)
                {
                    return;
                }
                decimal qty = 0;
                if (CommonFunction.IsDecimal(txtprdqty.Text))
                {
                    qty = Convert.ToDecimal(txtprdqty.Text);
                }
                string message = "";
                if (objSelected.ProductSr > 0)
                {
                    decimal ttQty = 1;
                    if (CommonFunction.IsDecimal(objSelected.TtQty))
                    {
                        ttQty = Convert.ToDecimal(objSelected.TtQty);
                    }
                    if (qty < 0 || qty > ttQty)
                    {
                        message = "Enter qty less than total quantity ordered.";
                    }
                    qty = -qty;
                }
                else if (qty <= 0)
                {
                    message = "Enter Quantity";
                }
                if (message.Length > 0)
                {
                    txtmsgProduct.Text = message;
                    txtmsgProduct.Foreground = Brushes.Red;
                    txtmsgProduct.Visibility = Visibility.Visible;
                    txtprdqty.Focus();
                    return;
                }
                objSelected.Quantity = qty.ToString("G29");
                objSelected.Discount = CommonFunction.IsDecimal(txtdisscount.Text) ? txtdisscount.Text : "0";
                objSelected.Narration = txtnarration.Text;
                ChildWindows_ChildUpdated(GenrateNeprdLst(objSelected));
            }
            catch (Exception ex)
            {
            }
        }

        private void Button_Click_Update(object sender, RoutedEventArgs e)
        {
            SubmitToliSt();
        }

        /// <summary>Closes the add-product popup, as Escape does.</summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            ClearClickPosition();
            this.IsHitTestVisible = true;
            this.Opacity = 1;
            popadd.IsOpen = false;
        }

        /// <summary>Closes the split popup and moves to the order submit step, as Enter does there.</summary>
        private void Button_Click_updateSplitbill(object sender, RoutedEventArgs e)
        {
            this.IsHitTestVisible = true;
            this.Opacity = 1;
            popsplitbill.IsOpen = false;
            OpenPostion = 12;
            SetFocusBorderColour(btsubmit, null);
        }
        #endregion

        #region bill totals
        /// <summary>
        /// Totals the bill lines (returned lines count negative): quantity, gross (rate x qty),
        /// promotion and discount, taxable value (line prices), GST, line amounts; then takes off
        /// the outlet deductions, worked on the line amounts, and rounds the amount payable to the
        /// rupee (the difference is the round-off).
        /// </summary>
        private void calculatePrice()
        {
            try
            {
                decimal qty = 0, gross = 0, promo = 0, discount = 0, net = 0, cgst = 0, sgst = 0, igst = 0, total = 0;
                foreach (User row in mData.Where(d => !string.IsNullOrEmpty(d.ItemName)))
                {
                    decimal rowQty = Amount(row.Quantity);
                    decimal rowGross = rowQty * Amount(row.Rate);
                    qty += rowQty;
                    gross += rowGross;
                    promo += rowGross * Amount(row.Promotion) / 100;
                    discount += rowGross * Amount(row.Disccount) / 100;
                    net += Amount(row.Price);
                    cgst += Amount(row.CgstAmt);
                    sgst += Amount(row.SgstAmt);
                    igst += Amount(row.IgstAmt);
                    total += Amount(row.BillAmt);
                }
                TotalGrosAmt = gross;
                taxAmt = cgst + sgst + igst;
                cgstAmtPer = net > 0 ? cgst * 100 / net : 0;
                sgstAmtPer = net > 0 ? sgst * 100 / net : 0;
                igstAmtPer = net > 0 ? igst * 100 / net : 0;
                taxPercent = net > 0 ? taxAmt * 100 / net : 0;

                decimal deduction = 0;
                if (objPrdTax.objDeduc != null)
                {
                    if (objPrdTax.objDeduc.Count > 0)
                        deduction += Deduction(objPrdTax.objDeduc[0].valueType, txtdeduction1per, txtdeduction1value, total);
                    if (objPrdTax.objDeduc.Count > 1)
                        deduction += Deduction(objPrdTax.objDeduc[1].valueType, txtdeduction2per, txtdeduction2value, total);
                }

                decimal payable = total - deduction;
                decimal rounded = Math.Round(payable, 0, MidpointRounding.AwayFromZero);
                rounoffAmt = rounded - payable;

                txtqty.Text = qty.ToString("G29");
                txtnetamt.Text = RoundDecimal(net);
                txtpromoAmt.Text = RoundDecimal(promo);
                txtTotalDiscount.Text = RoundDecimal(discount);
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
            return CommonFunction.IsDecimal(text) ? Convert.ToDecimal(text) : 0;
        }
        #endregion
    }
}
