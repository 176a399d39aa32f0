/*
 * Keeps the exchange grid (mData, shown in lstdata) in step with a product returned from the
 * product popup, and reprices the selected line when its quantity, rate or discount text changes.
 * ChildWindows_ChildUpdated picks one target for the incoming product: the row at ClickedPos when
 * editing, a matching row to merge into, the first empty row, or a new appended row. The pricing
 * methods share objSelected and the txtprice/txtbillamt boxes, and all use the same order: gross,
 * promotion, discount, then GST on the discounted price. RoundDecimal truncates every displayed
 * amount to two decimals, and Button_Click logs the user out.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using WindowPosPL;

namespace VellaZa
{
    /// <summary>
    /// Interaction logic for Exchange.xaml
    /// </summary>
    public partial class Exchange : Window
    {
        /// <summary>
        /// Applies a product from the child window to mData, then refreshes the grid and calls
        /// calculatePrice. isAlreadyAdded chooses between editing an existing row and adding. Any
        /// exception is swallowed, so a failure part way leaves the rows partly written and
        /// calculatePrice uncalled.
        /// </summary>
        private void ChildWindows_ChildUpdated(ProductPL obj)
        {
            try
            {
                // Holds the available-stock text. It stays empty unless one of the branches below
                // sets it.
                string msg = "";
                txtBarcode.Text = "";
                // Stays false when no existing row took the product. In that case a new row is
                // appended below, and this includes an edit whose ClickedPos is out of range.
                bool isSuccesss = false;
                // Edit mode overwrites the clicked row in place. This path does no merging and
                // shows no success message.
                if (isAlreadyAdded)
                {
                    // With an out-of-range ClickedPos nothing is edited here, and the product is
                    // appended as a new row instead.
                    if (ClickedPos < mData.Count())
                    {
                        mData[ClickedPos].ProdId = obj.ProdID.ToString();
                        mData[ClickedPos].ItemName = obj.ProductName;
                        mData[ClickedPos].Quantity = obj.Quantity;
                        mData[ClickedPos].Unittype = obj.UnitType;

                        // strRate is the display rate, truncated to two decimals when numeric and
                        // copied unchanged otherwise. Rate below always keeps the raw NetAmt text.
                        if (CommonFunction.IsDecimal(obj.NetAmt))
                        {
                            mData[ClickedPos].strRate = RoundDecimal(Convert.ToDecimal(obj.NetAmt));
                        }
                        else
                        {
                            mData[ClickedPos].strRate = obj.NetAmt;
                        }

                        mData[ClickedPos].Rate = obj.NetAmt;
                        // A TotalPrice that does not parse becomes "0" rather than being kept as
                        // text.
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
                        // The edit and merge paths format Promotion with "0.00", which rounds. The
                        // fill and append paths use RoundDecimal, which truncates, so 2.349 shows
                        // as 2.35 here but 2.34 there.
                        mData[ClickedPos].Promotion = obj.PromoDiscount.ToString("0.00");
                        msg = " | Available Qty: " + obj.availableStock.ToString();

                        // Setting ItemsSource to the same list again would not change the
                        // property, so it is cleared first to make the list rebuild its rows from
                        // mData.
                        lstdata.ItemsSource = null;
                        lstdata.ItemsSource = mData;
                        isSuccesss = true;
                        
                        // Enabling Main Form before Closing 
                        this.IsHitTestVisible = true;
                        this.Opacity = 1.0;
                        popadd.IsOpen = false;
                        OpenPostion = 7;
                        chkptype.Focus();

                        // applying border to selected element
                        clearBorder();
                        chkptype.BorderThickness = new Thickness(2, 2, 2, 2);
                        chkptype.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#07C"));
                    }
                }
                else
                {
                    // Only lines with no stock reference ("0" or empty stkRefSr) are merged. A
                    // product tied to a stock reference always gets a row of its own.
                    int duplicate = -1;
                    if (obj.stkRefSr == "0" || string.IsNullOrEmpty(obj.stkRefSr))
                    {
                        // Matches the first row for the same product that also has no stock
                        // reference, so the same product on a referenced row is never merged into.
                        duplicate = mData.FindIndex(a => a.ProdId == obj.ProdID.ToString() && (a.stkRefSr == "0" || string.IsNullOrEmpty(a.stkRefSr)));
                    }

                    if (duplicate >= 0 && mData.Count > duplicate)
                    {
                        // A quantity that does not parse, on either side, counts as 0 in the sum.
                        if (!CommonFunction.IsDecimal(obj.Quantity))
                        {
                            obj.Quantity = "0";
                        }
                        if (!CommonFunction.IsDecimal(mData[duplicate].Quantity))
                        {
                            mData[duplicate].Quantity = "0";
                        }

                        // The quantities are added before repricing. For example, 2 already on the
                        // row plus 3 incoming gives 5, and GenrateNeprdLst then computes price,
                        // taxes and bill for 5 units.
                        obj.Quantity = ((Convert.ToDecimal(mData[duplicate].Quantity) + Convert.ToDecimal(obj.Quantity)).ToString());
                        // GenrateNeprdLst returns the same object with TotalPrice, tax amounts and
                        // BillAmt rewritten, and it also updates txtprice and txtbillamt.
                        obj = GenrateNeprdLst(obj);

                        mData[duplicate].ProdId = obj.ProdID.ToString();
                        mData[duplicate].ItemName = obj.ProductName;
                        mData[duplicate].Quantity = obj.Quantity;
                        mData[duplicate].Narration = obj.Narration;
                        mData[duplicate].Unittype = obj.UnitType;
                        mData[duplicate].Rate = obj.NetAmt;

                        if (CommonFunction.IsDecimal(obj.NetAmt))
                        {
                            mData[duplicate].strRate = RoundDecimal(Convert.ToDecimal(obj.NetAmt));
                        }
                        else
                        {
                            mData[duplicate].strRate = obj.NetAmt;
                        }

                        if (CommonFunction.IsDecimal(obj.TotalPrice))
                        {
                            mData[duplicate].Price = RoundDecimal(Convert.ToDecimal(obj.TotalPrice));
                        }
                        else
                        {
                            mData[duplicate].Price = "0";
                        }
                        mData[duplicate].CGST = obj.Cgst;
                        mData[duplicate].SGST = obj.Sgst;
                        mData[duplicate].stkRefSr = obj.stkRefSr;
                        mData[duplicate].stkRefRefSr = obj.stkRefRefSr;
                        mData[duplicate].IGST = obj.Igst;
                        mData[duplicate].CgstAmt = obj.CgstAmt;
                        mData[duplicate].SgstAmt = obj.SgstAmt;
                        mData[duplicate].IgstAmt = obj.IgstAmt;
                        mData[duplicate].ProductCode = obj.ProductCode;
                        mData[duplicate].Disccount = obj.Discount;
                        mData[duplicate].HSNSac = obj.HsnSac;
                        mData[duplicate].BillAmt = obj.BillAmt;
                        mData[duplicate].objPrdtaxt = obj.objPrdTax;
                        mData[duplicate].availableStock = obj.availableStock;
                        mData[duplicate].Promotion = obj.PromoDiscount.ToString("0.00");
                        msg = " | Available Qty: " + obj.availableStock.ToString();

                        lstdata.ItemsSource = null;
                        lstdata.ItemsSource = mData;
                        isSuccesss = true;
                    }
                    else
                    {
                        // Reuses the first row with no ItemName, so blank placeholder rows fill
                        // before the list grows. Only that one row is filled.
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
                                // Promotion here goes through RoundDecimal, so it is truncated and
                                // not rounded.
                                mData[i].Promotion = RoundDecimal(obj.PromoDiscount);
                                msg = " | Available Qty: " + obj.availableStock.ToString();

                                lstdata.ItemsSource = null;
                                lstdata.ItemsSource = mData;
                                isSuccesss = true;
                                break;
                            }
                        }
                    }

                    // Runs on every add path before an unmatched product is appended further down.
                    OpenAddProduct();

                    txtavailableqty.Text = msg;
                    // This success text is shown whether the product was merged, filled into a
                    // row, or is about to be appended.
                    txtmsgProduct.Text = obj.ProductCode + ", " + obj.ProductName + " successfully Added";
                    txtmsgProduct.Foreground = Brushes.Green;
                    txtmsgProduct.Visibility = Visibility.Visible;
                }

                // Appends a new row when nothing above placed the product.
                if (!isSuccesss)
                {
                    User objnew = new User();
                    // Sr numbers rows from 1 after the current count, so with 4 rows the new one
                    // gets 5.
                    objnew.Sr = mData.Count + 1;
                    objnew.ProdId = obj.ProdID.ToString();
                    objnew.ItemName = obj.ProductName;
                    objnew.Quantity = obj.Quantity;
                    objnew.Narration = obj.Narration;
                    objnew.Unittype = obj.UnitType;
                    objnew.Rate = obj.NetAmt;

                    if (CommonFunction.IsDecimal(obj.NetAmt))
                    {
                        objnew.strRate = RoundDecimal(Convert.ToDecimal(obj.NetAmt));
                    }
                    else
                    {
                        objnew.strRate = obj.NetAmt;
                    }

                    if (CommonFunction.IsDecimal(obj.TotalPrice))
                    {
                        objnew.Price = RoundDecimal(Convert.ToDecimal(obj.TotalPrice));
                    }
                    else
                    {
                        objnew.Price = "0";
                    }
                    objnew.CGST = obj.Cgst;
                    objnew.ProductCode = obj.ProductCode;
                    objnew.SGST = obj.Sgst;
                    objnew.IGST = obj.Igst;
                    objnew.CgstAmt = obj.CgstAmt;
                    objnew.SgstAmt = obj.SgstAmt;
                    objnew.IgstAmt = obj.IgstAmt;
                    objnew.stkRefRefSr = obj.stkRefRefSr;
                    objnew.stkRefSr = obj.stkRefSr;
                    objnew.Disccount = obj.Discount;
                    objnew.BillAmt = obj.BillAmt;
                    objnew.HSNSac = obj.HsnSac;
                    objnew.objPrdtaxt = obj.objPrdTax;
                    // Each new row takes the current column width, kept as a string.
                    objnew.width = crntwidth.ToString();
                    // These strings match WPF Visibility names and set whether the narration field
                    // shows for the row.
                    if (isNarationAllowed)
                        objnew.Narationvisible = "Visible";
                    else
                        objnew.Narationvisible = "Collapsed";
                    objnew.availableStock = obj.availableStock;
                    objnew.Promotion = RoundDecimal(obj.PromoDiscount);
                    msg = " | Available Qty: " + obj.availableStock.ToString();

                    // The row is added before the rebind so the list shows it.
                    mData.Add(objnew);
                    lstdata.ItemsSource = null;
                    lstdata.ItemsSource = mData;
                }

                // Hides the progress indicator and shows the buttons again on every non-exception
                // path.
                stkprogress.Visibility = Visibility.Hidden;
                stkbtn.Visibility = Visibility.Visible;
                // calculatePrice is called after every branch, including an edit that changed
                // nothing.
                calculatePrice();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reprices a product after its quantity changes, writing TotalPrice, the tax amounts and
        /// BillAmt onto obj and updating txtprice and txtbillamt. It returns the same instance. On
        /// an exception obj is returned as it stands, for instance with only Quantity rewritten if
        /// objSelected is null.
        /// </summary>
        private ProductPL GenrateNeprdLst(ProductPL obj)
        {
            try
            {
                if (obj != null)
                {
                    decimal rate = 00;
                    // A quantity that does not parse counts as 1 unit, while a rate that does not
                    // parse counts as 0.
                    decimal qty = 1;
                    string strqty = obj.Quantity;
                    if (CommonFunction.IsDecimal(strqty))
                        qty = Convert.ToDecimal(strqty);
                    if (CommonFunction.IsDecimal(obj.NetAmt))
                        rate = Convert.ToDecimal(obj.NetAmt);
                    // G29 drops trailing zeros, so 5.000 is stored as "5".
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

                    // Gross price before any reduction. For example, rate 100 and quantity 2 give
                    // 200.
                    tPrice = rate * qty;
                    // The promotion percentage comes from objSelected and not from obj. It is
                    // taken from the gross price before the line discount, so 5% of 200 is 10.
                    promoDis = objSelected.PromoDiscount;
                    if (promoDis > 0)
                    {
                        promoDis = (tPrice * promoDis) / 100;
                    }

                    // The line discount is a percentage of the gross, so 10% turns 200 into 180.
                    // After the promotion is subtracted the price becomes 170.
                    if (discount > 0)
                        tPrice = tPrice - ((tPrice * discount) / 100);
                    tPrice = tPrice - promoDis;
                    // TotalPrice is stored truncated to two decimals, but tax below is computed on
                    // the untruncated tPrice.
                    txtprice.Text = RoundDecimal(tPrice);
                    obj.TotalPrice = RoundDecimal(tPrice);
                    // Tax is computed only for a positive price or a line with ProductSr above 0.
                    // A return line with a negative price therefore still gets negative tax, while
                    // an ordinary line at 0 or below gets none.
                    if (tPrice > 0 || obj.ProductSr > 0)
                    {
                        if (igst > 0)
                            igstAmt = (tPrice * igst) / 100;
                    }
                    if (tPrice > 0 || obj.ProductSr > 0)
                    {
                        if (sgst > 0)
                            sgstAmt = (tPrice * sgst) / 100;
                    }
                    if (tPrice > 0 || obj.ProductSr > 0)
                    {
                        if (cgst > 0)
                            cgstAmt = (tPrice * cgst) / 100;
                    }

                    // The bill is the discounted price plus all three taxes. At 9% CGST and 9%
                    // SGST on 170, each tax is 15.3 and the bill is 200.6.
                    tPrice = tPrice + igstAmt + sgstAmt + cgstAmt;
                    // Tax amounts are stored to four decimals, while prices and bill are truncated
                    // to two.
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
            // Returns the same instance that was passed in, so callers may keep using either
            // reference.
            return obj;
        }

        /// <summary>
        /// Recomputes the selected line when the discount box changes and stores the parsed
        /// discount back on objSelected. Unlike changeQty and changeRate, it does not negate the
        /// quantity for return lines, so it uses whatever sign Quantity already has.
        /// </summary>
        private void changeDiscount(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (objSelected != null)
                {
                    decimal rate = 00;
                    decimal qty = 1;
                    decimal discount = 00;
                    decimal promoDis = 00;
                    // Non-numeric discount text counts as 0%, and the normalised value is written
                    // back into objSelected.Discount.
                    if (CommonFunction.IsDecimal(txtdisscount.Text))
                        discount = Convert.ToDecimal(txtdisscount.Text);
                    if (CommonFunction.IsDecimal(objSelected.Quantity))
                        qty = Convert.ToDecimal(objSelected.Quantity);
                    if (CommonFunction.IsDecimal(objSelected.NetAmt))
                        rate = Convert.ToDecimal(objSelected.NetAmt);
                    objSelected.Quantity = qty.ToString("G29");
                    objSelected.Discount = discount.ToString("G29");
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

                    // Promotion is a percentage taken from the gross price before the line
                    // discount, as in GenrateNeprdLst.
                    promoDis = Convert.ToDecimal(objSelected.PromoDiscount);
                    if (promoDis > 0)
                    {
                        promoDis = (tPrice * promoDis) / 100;
                    }

                    if (discount > 0)
                        tPrice = tPrice - ((tPrice * discount) / 100);
                    tPrice = tPrice - promoDis;
                    txtprice.Text = RoundDecimal(tPrice);
                    // TotalPrice is stored here in full precision with G29, while txtprice shows
                    // the truncated value. changeQty and changeRate store the truncated value
                    // instead.
                    objSelected.TotalPrice = tPrice.ToString("G29");
                    if (tPrice > 0 || objSelected.ProductSr > 0)
                    {
                        if (igst > 0)
                            igstAmt = (tPrice * igst) / 100;
                    }
                    if (tPrice > 0 || objSelected.ProductSr > 0)
                    {
                        if (sgst > 0)
                            sgstAmt = (tPrice * sgst) / 100;
                    }
                    if (tPrice > 0 || objSelected.ProductSr > 0)
                    {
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
        /// Runs the same computation as changeDiscount from the current txtdisscount and
        /// objSelected values, without needing a text-change event.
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
                    if (CommonFunction.IsDecimal(txtdisscount.Text))
                        discount = Convert.ToDecimal(txtdisscount.Text);
                    if (CommonFunction.IsDecimal(objSelected.Quantity))
                        qty = Convert.ToDecimal(objSelected.Quantity);
                    if (CommonFunction.IsDecimal(objSelected.NetAmt))
                        rate = Convert.ToDecimal(objSelected.NetAmt);
                    objSelected.Quantity = qty.ToString("G29");
                    objSelected.Discount = discount.ToString("G29");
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
                    objSelected.TotalPrice = tPrice.ToString("G29");
                    if (tPrice > 0 || objSelected.ProductSr > 0)
                    {
                        if (igst > 0)
                            igstAmt = (tPrice * igst) / 100;
                    }
                    if (tPrice > 0 || objSelected.ProductSr > 0)
                    {
                        if (sgst > 0)
                            sgstAmt = (tPrice * sgst) / 100;
                    }
                    if (tPrice > 0 || objSelected.ProductSr > 0)
                    {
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
        /// Truncates toward negative infinity to two decimals and does not round. For example,
        /// 12.349 gives 12.34 and -12.345 gives -12.35.
        /// </summary>
        private string RoundDecimal(decimal n)
        {
            // Multiplying by 100, flooring and dividing by 100 removes everything past the second
            // decimal. For example, 200.6789 becomes 20067.89, then 20067, then 200.67.
            string nRet = (Math.Floor(n * 100) / 100).ToString();
            return nRet;
        }

        /// <summary>
        /// Recomputes the selected line from the quantity box. Lines with ProductSr above 0 cannot
        /// exceed TtQty and are stored with a negative quantity. A quantity over the limit changes
        /// nothing and shows a message.
        /// </summary>
        private void changeQty(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (objSelected != null)
                {
                    decimal rate = 00;
                    string sqty = txtprdqty.Text.ToString();
                    decimal qty = 1;
                    // TtQty that does not parse counts as 1, so a referenced line then accepts
                    // only quantities up to 1.
                    decimal ttQty = 1;

                    if (CommonFunction.IsDecimal(sqty))
                        qty = Convert.ToDecimal(sqty);
                    if (CommonFunction.IsDecimal(objSelected.NetAmt))
                        rate = Convert.ToDecimal(objSelected.NetAmt);
                    if (CommonFunction.IsDecimal(objSelected.TtQty))
                        ttQty = Convert.ToDecimal(objSelected.TtQty);

                    // Lines with ProductSr of 0 skip the limit. For referenced lines the entered
                    // quantity must not exceed TtQty, so 3 against 5 passes and 6 fails.
                    if (ttQty >= qty || objSelected.ProductSr == 0)
                    {
                    if (objSelected.ProductSr > 0)
                        qty = -qty;
                    objSelected.Quantity = qty.ToString("G29");
                    decimal discount = 00;
                    decimal promoDis = 00;
                    if (CommonFunction.IsDecimal(objSelected.Discount))
                        discount = Convert.ToDecimal(objSelected.Discount);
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

                    // With the quantity negated, a return of 3 at rate 100 gives -300. Promotion
                    // and discount percentages then shrink its size, and tax comes out negative
                    // too.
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
                    objSelected.TotalPrice = RoundDecimal(tPrice);
                    // The ProductSr check lets negative return prices still produce negative tax
                    // amounts.
                    if (tPrice > 0 || objSelected.ProductSr > 0)
                    {
                        if (igst > 0)
                            igstAmt = (tPrice * igst) / 100;
                    }
                    if (tPrice > 0 || objSelected.ProductSr > 0)
                    {
                        if (sgst > 0)
                            sgstAmt = (tPrice * sgst) / 100;
                    }
                    if (tPrice > 0 || objSelected.ProductSr > 0)
                    {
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
                    else
                    {
                        // Shown when the referenced quantity exceeds TtQty. objSelected is left as
                        // it was.
                        txtmsgProduct.Visibility = Visibility.Visible;
                        txtmsgProduct.Text = "Enter qty less than total quantity ordered.";
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Recomputes the selected line from both the rate and quantity boxes and stores the new
        /// rate in NetAmt. It runs only when rate editing is enabled in settings and isRateClick is
        /// not set.
        /// </summary>
        private void changeRate(object sender, TextChangedEventArgs e)
        {
            try
            {
                // isRateClick suppresses exactly one recalculation. It is cleared after this check
                // whether or not the work ran.
                if (objSelected != null && Properties.Settings.Default.isEditRate && !isRateClick)
                {
                    decimal rate = 00;
                    // TtQty defaults to 0 here, not 1 as in changeQty. A referenced line with
                    // unparseable TtQty and quantity 1 therefore fails the check and is left
                    // unchanged, with no message.
                    decimal ttQty = 0;
                    decimal qty = 1;
                    string sqty = txtprdqty.Text.ToString();
                    string srate = txtrate.Text.ToString();

                    if (CommonFunction.IsDecimal(sqty))
                        qty = Convert.ToDecimal(sqty);
                    if (CommonFunction.IsDecimal(srate))
                        rate = Convert.ToDecimal(srate);
                    if (CommonFunction.IsDecimal(objSelected.TtQty))
                        ttQty = Convert.ToDecimal(objSelected.TtQty);

                    if (ttQty >= qty || objSelected.ProductSr == 0)
                    {
                        // NetAmt is updated only once the quantity check passes, so a rejected
                        // edit keeps the old rate.
                        objSelected.NetAmt = rate.ToString();
                        // As in changeQty, a return line's quantity is negated so it reduces the bill.
                        if (objSelected.ProductSr > 0)
                            qty = -qty;
                        objSelected.Quantity = qty.ToString("G29");
                        decimal discount = 00;
                        decimal promoDis = 00;
                        if (CommonFunction.IsDecimal(objSelected.Discount))
                            discount = Convert.ToDecimal(objSelected.Discount);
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
                        objSelected.TotalPrice = RoundDecimal(tPrice);
                        if (tPrice > 0 || objSelected.ProductSr > 0)
                        {
                            if (igst > 0)
                                igstAmt = (tPrice * igst) / 100;
                        }
                        if (tPrice > 0 || objSelected.ProductSr > 0)
                        {
                            if (sgst > 0)
                                sgstAmt = (tPrice * sgst) / 100;
                        }
                        if (tPrice > 0 || objSelected.ProductSr > 0)
                        {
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
                // Reached whether or not the guard passed, but skipped if an exception is thrown
                // above, which leaves isRateClick set.
                isRateClick = false;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Asks for confirmation, then clears the stored login fields, saves the settings, shows
        /// the Login window and closes this one. Choosing No leaves everything unchanged.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult Result = MessageBox.Show("Are you sure to Logout?", "Logout Confirmation", MessageBoxButton.YesNo);
            if (Result == MessageBoxResult.Yes)
            {
                // The login key and user identity settings are all cleared, so the next start
                // finds no saved session.
                Properties.Settings.Default.Loginkey = "";
                Properties.Settings.Default.Name = "";
                Properties.Settings.Default.Mobile = "";
                Properties.Settings.Default.LoginID = "";
                Properties.Settings.Default.Userid = "";
                // Save persists the cleared values. Without it the cleared values would not
                // outlast the process.
                Properties.Settings.Default.Save();
                // Login is shown before this window closes. Under WPF's default shutdown mode,
                // closing the last open window first would end the application.
                Login objlog = new Login();
                objlog.Show();
                this.Close();
            }
        }
    }
}
