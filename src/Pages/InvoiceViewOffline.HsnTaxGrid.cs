/*
 * Builds the HSN-wise tax summary grid for an offline invoice view. It first parses the
 * per-product tax JSON in objlst.prodtTaxJsn into the objPrdTxs field. Then, if objTax has a
 * positive total of taxType 1 amounts, it sizes the columns, adds one row per HSN code of the
 * non-combo products in objPrdLst, and fills in the totals line. Tax headings, per-row rates and
 * amounts, and totals each fill up to three fixed slots, always taking the first empty slot in
 * iteration order. If no row is produced, the header, the list and the totals grid are hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WindowPosPL;

namespace VellaZa.Pages
{
    public partial class InvoiceViewOffline
    {
        /// <summary>
        /// Reads objlst, objTax and objPrdLst, replaces objPrdTxs, and writes straight into the
        /// named grid controls, so it must run after those fields are loaded and the page's
        /// controls exist.
        /// </summary>
        private void FillGridTaxwithHSN()
        {
            System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
            // objPrdTxs is rebuilt from scratch on each call, so entries never carry over from an
            // earlier invoice.
            objPrdTxs = new List<billingProductTaxsNTB>();
            // The JSON is read as an untyped dictionary, and its top-level "json" key must hold
            // the array of product tax rows.
            dynamic obj = js.Deserialize<object>(objlst.prodtTaxJsn);

            foreach (var item1 in obj["json"])
            {
                // A row is kept only if productID, netRate, taxAmt and qty all pass the decimal
                // check. Any other row is skipped without an error. taxPer and disPer are
                // converted without that check.
                if (CommonFunction.IsDecimal(item1["productID"]) && CommonFunction.IsDecimal(item1["netRate"]) && CommonFunction.IsDecimal(item1["taxAmt"]) && CommonFunction.IsDecimal(item1["qty"]))
                {
                    billingProductTaxsNTB pt = new billingProductTaxsNTB();
                    pt.productNm = item1["productName"];
                    pt.productID = Convert.ToInt32(item1["productID"]);
                    pt.HsnSac = item1["hsnSac"];
                    pt.taxName = item1["taxName"];
                    pt.taxPer = Convert.ToDecimal(item1["taxPer"]);
                    pt.taxAmt = Convert.ToDecimal(item1["taxAmt"]);
                    pt.qty = Convert.ToDecimal(item1["qty"]);
                    pt.netRate = Convert.ToDecimal(item1["netRate"]);
                    pt.disPer = Convert.ToDecimal(item1["disPer"]);
                    objPrdTxs.Add(pt);
                }
            }
            ViewInvoiceHSNTaxDetails objnew;
            List<ViewInvoiceHSNTaxDetails> lstview = new List<ViewInvoiceHSNTaxDetails>();
            // The whole grid is built only when objTax is non-empty and its taxType 1 amounts add
            // up to more than zero. Otherwise lstview stays empty and the final check hides the
            // grid.
            if (objTax != null && objTax.Count > 0 && objTax.Where(j => j.taxType == 1).Sum(j => j.taxAmt) > 0)
            {
                string discountvis = "Collapsed";
                // totalcol counts visible columns, starting at 1 for the HSN column. Later steps
                // add the discount, taxable-value and tax columns to it.
                int totalcol = 1;

                // Combo products are left out. The rest are grouped by HSN/SAC code, with
                // discount, MRP discount, net amount and net rate summed per code. The query is
                // lazy and runs when the data-row loop reads it, and it is null when objPrdLst is
                // null.
                var groupByHSN = objPrdLst?.Where(j => !j.isComboPrd).GroupBy(j => new { j.HsnSac }).Select(j => new { j.Key.HsnSac, disAmt = j.Sum(s => s.disAmt), MRPdisAmt = j.Sum(s => s.MRPdisAmt), netAmt = j.Sum(s => s.netAmt), netRate = j.Sum(s => s.netRate) });
                /*discount*/
                if (objlst.TTPrdDisAmt > 0)
                {
                    // With a discount, both the discount column and the taxable-value column are
                    // counted. Without one, only the taxable-value column is counted and the
                    // discount header is collapsed.
                    totalcol += 2;
                    discountvis = "Visible";
                }
                else
                {
                    totalcol += 1;
                    brddiscount.Visibility = Visibility.Collapsed;
                }
                /*taxes*/
                if (objTax != null)
                {
                    int i = 0;

                    // Only non-zero taxType 1 entries get a heading. The counter i makes no
                    // difference, because both branches place the tax in the first of the three
                    // heading boxes whose text is still empty. A fourth such tax gets no column.
                    foreach (var objt in objTax)
                    {
                        if (objt.taxAmt != 0)
                        {
                            if (objt.taxType == 1)
                            {
                                i++;
                                if (i > 1)
                                {
                                    // This test treats any heading that already has text as taken,
                                    // so it relies on the heading boxes being empty when the
                                    // method starts.
                                    if (string.IsNullOrEmpty(txttax1heading.Text))
                                    {
                                        txttax1heading.Text = objt.taxName;
                                        totalcol++;
                                        brdtax1.Visibility = Visibility.Visible;
                                    }
                                    else if (string.IsNullOrEmpty(txttax2heading.Text))
                                    {
                                        txttax2heading.Text = objt.taxName;
                                        totalcol++;
                                        brdtax2.Visibility = Visibility.Visible;
                                    }
                                    else if (string.IsNullOrEmpty(txttax3heading.Text))
                                    {
                                        txttax3heading.Text = objt.taxName;
                                        totalcol++;
                                        brdtax3.Visibility = Visibility.Visible;
                                    }
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(txttax1heading.Text))
                                    {
                                        txttax1heading.Text = objt.taxName;
                                        totalcol++;
                                        brdtax1.Visibility = Visibility.Visible;
                                    }
                                    else if (string.IsNullOrEmpty(txttax2heading.Text))
                                    {
                                        txttax2heading.Text = objt.taxName;
                                        totalcol++;
                                        brdtax2.Visibility = Visibility.Visible;
                                    }
                                    else if (string.IsNullOrEmpty(txttax3heading.Text))
                                    {
                                        txttax3heading.Text = objt.taxName;
                                        totalcol++;
                                        brdtax3.Visibility = Visibility.Visible;
                                    }
                                }
                            }
                        }
                    }
                }
                // Integer division splits a fixed 700 across the columns. For example, a discount
                // plus two taxes gives 1 + 2 + 2 = 5 columns of 140. No discount and one tax gives
                // 3 columns of 233, with the remainder dropped.
                var colmwidth = 700 / totalcol;
                // Header, row-template and total cells all get the same width, so the three bands
                // stay aligned. Columns that are collapsed still get the width.
                brdhsn.Width = colmwidth;
                brddiscount.Width = colmwidth;
                brdtaxval.Width = colmwidth;
                brdtax1.Width = colmwidth;
                grdtax1.Width = colmwidth;
                brdtax2.Width = colmwidth;
                grdtax2.Width = colmwidth;
                brdtax3.Width = colmwidth;
                grdtax3.Width = colmwidth;
                brdtotal.Width = colmwidth;
                brddiscounttotal.Width = colmwidth;
                brdtaxtotal.Width = colmwidth;
                brdtaxval1.Width = colmwidth;
                brdtaxval2.Width = colmwidth;
                brdtaxval3.Width = colmwidth;
                grdtaxtotal1.Width = colmwidth;
                grdtaxtotal2.Width = colmwidth;
                grdtaxtotal3.Width = colmwidth;

                /*data rows*/
                if (objPrdLst != null)
                {
                    foreach (var objhsn in groupByHSN)
                    {
                        objnew = new ViewInvoiceHSNTaxDetails();
                        // An HSN group whose summed net amount is exactly zero produces no row.
                        if (objhsn.netAmt != 0)
                        {
                            objnew.discountVisible = discountvis;
                            // Tax slots start collapsed, and each one is made visible only when a
                            // rate is placed in it below.
                            objnew.Tax1Visible = "Collapsed";
                            objnew.Tax2Visible = "Collapsed";
                            objnew.Tax3Visible = "Collapsed";
                            objnew.ColmnWidth = colmwidth;
                            objnew.HSNSEC = objhsn.HsnSac;
                            if (objlst.TTPrdDisAmt > 0)
                            {
                                // The discount column shows the MRP-based discount when the
                                // isShowMRPOn setting is on. The taxable value below always
                                // subtracts the plain discount either way.
                                if (Properties.Settings.Default.isShowMRPOn)
                                {
                                    objnew.Disscount = objhsn.MRPdisAmt.ToString("0.00");
                                }
                                else
                                {
                                    objnew.Disscount = objhsn.disAmt.ToString("0.00");
                                }
                                // If netAmt is above 1, the taxable value is net minus discount,
                                // for example 500 - 50 gives "450.00". At 1 or below, the net
                                // amount is shown unchanged.
                                objnew.Taxvalue = objhsn.netAmt > 1 ? (objhsn.netAmt - objhsn.disAmt).ToString("0.00") : objhsn.netAmt.ToString("0.00");
                            }
                            else
                            {
                                objnew.Taxvalue = objhsn.netAmt > 1 ? objhsn.netAmt.ToString("0.00") : objhsn.netAmt.ToString("0.00");
                            }
                            string tn = string.Empty;
                            int cn = 0;
                            // The JSON tax rows are grouped by HSN code and tax name. Net rate and
                            // tax amount are summed, and the percentage comes from the first row
                            // of each group. The grouping does not depend on the current HSN
                            // group.
                            var filteredobjPrdTxs = objPrdTxs.GroupBy(j => new
                            {
                                j.HsnSac,
                                j.taxName
                            }).Select(j => new
                            {
                                j.Key.HsnSac,
                                j.Key.taxName,
                                netRate = j.Sum(s => s.netRate),
                                taxAmt = j.Sum(s => s.taxAmt),
                                taxPer = j.First().taxPer
                            });
                            foreach (var itemgroup in filteredobjPrdTxs)
                            {
                                if (objhsn.HsnSac == itemgroup.HsnSac)
                                {
                                    // A tax group fits this row when its summed net rate exactly
                                    // equals the HSN group's summed net rate, or when its net rate
                                    // is zero. Any other difference, even in decimals, drops the
                                    // tax from the row.
                                    if ((objhsn.netRate == itemgroup.netRate) || (itemgroup.netRate == 0))
                                    {
                                        // tn holds the comma-joined tax names already placed for
                                        // this row, so a given tax name lands in only one slot.
                                        if (!tn.Contains(itemgroup.taxName))
                                        {
                                            cn++;
                                            tn = tn + "," + itemgroup.taxName;
                                            // Both branches do the same thing, putting the rate in
                                            // the first empty rate slot and showing it. "G29"
                                            // drops trailing zeros, so 9.00 becomes "9 %".
                                            if (cn > 1)
                                            {
                                                if (string.IsNullOrEmpty(objnew.Tax1Rate))
                                                {
                                                    objnew.Tax1Rate = itemgroup.taxPer.ToString("G29") + " %";
                                                    objnew.Tax1Visible = "Visible";
                                                }
                                                else if (string.IsNullOrEmpty(objnew.Tax2Rate))
                                                {
                                                    objnew.Tax2Rate = itemgroup.taxPer.ToString("G29") + " %";
                                                    objnew.Tax2Visible = "Visible";
                                                }
                                                else if (string.IsNullOrEmpty(objnew.Tax3Rate))
                                                {
                                                    objnew.Tax3Rate = itemgroup.taxPer.ToString("G29") + " %";
                                                    objnew.Tax3Visible = "Visible";
                                                }
                                            }
                                            else
                                            {
                                                if (string.IsNullOrEmpty(objnew.Tax1Rate))
                                                {
                                                    objnew.Tax1Rate = itemgroup.taxPer.ToString("G29") + " %";
                                                    objnew.Tax1Visible = "Visible";
                                                }
                                                else if (string.IsNullOrEmpty(objnew.Tax2Rate))
                                                {
                                                    objnew.Tax2Rate = itemgroup.taxPer.ToString("G29") + " %";
                                                    objnew.Tax2Visible = "Visible";
                                                }
                                                else if (string.IsNullOrEmpty(objnew.Tax3Rate))
                                                {
                                                    objnew.Tax3Rate = itemgroup.taxPer.ToString("G29") + " %";
                                                    objnew.Tax3Visible = "Visible";
                                                }
                                            }
                                            // The amount goes in the first empty amount slot,
                                            // filled separately from the rates. Since both are
                                            // filled once per new tax name, rate slot n and amount
                                            // slot n belong to the same tax.
                                            if (string.IsNullOrEmpty(objnew.Tax1Amount))
                                            {
                                                objnew.Tax1Amount = itemgroup.taxAmt.ToString("0.00");
                                            }
                                            else if (string.IsNullOrEmpty(objnew.Tax2Amount))
                                            {
                                                objnew.Tax2Amount = itemgroup.taxAmt.ToString("0.00");
                                            }
                                            else if (string.IsNullOrEmpty(objnew.Tax3Amount))
                                            {
                                                objnew.Tax3Amount = itemgroup.taxAmt.ToString("0.00");
                                            }
                                        }
                                    }
                                }
                            }

                            lstview.Add(objnew);
                        }
                    }
                    // The built rows are bound to the list, including an empty list if every HSN
                    // group was skipped.
                    lsthsn.ItemsSource = lstview;

                    /*All Totals */
                    if (objlst.TTPrdDisAmt > 0)
                    {
                        if (Properties.Settings.Default.isShowMRPOn)
                        {
                            // The discount total follows the same MRP setting as the row
                            // discounts, so the column and its total use the same basis.
                            txtdiscount.Text = objlst.TTPrdDisAmtMRP.ToString("0.00");
                        }
                        else
                        {
                            txtdiscount.Text = objlst.TTPrdDisAmt.ToString("0.00");
                        }
                        brddiscounttotal.Visibility = Visibility.Visible;
                        // The total taxable value is shown only when NetAmount is non-zero,
                        // whether or not a discount exists. When it is zero the box keeps whatever
                        // text it had.
                        if (objlst.NetAmount != 0)
                        {
                            txttaxtotal.Text = objlst.NetAmount.ToString("0.00");
                        }
                    }
                    else
                    {
                        if (objlst.NetAmount != 0)
                        {
                            txttaxtotal.Text = objlst.NetAmount.ToString("0.00");
                        }
                    }
                    // Totals use the same filter and the same objTax order as the headings, so tax
                    // total n sits under heading n. Like the headings, a box that already has text
                    // is treated as filled.
                    foreach (var objt in objTax)
                    {
                        if (objt.taxType == 1)
                        {
                            if (objt.taxAmt != 0)
                            {
                                if (string.IsNullOrEmpty(txttax1total.Text))
                                {
                                    txttax1total.Text = objt.taxAmt.ToString("0.00");
                                    brdtaxval1.Visibility = Visibility.Visible;
                                }
                                else if (string.IsNullOrEmpty(txttax2total.Text))
                                {
                                    txttax2total.Text = objt.taxAmt.ToString("0.00");
                                    brdtaxval2.Visibility = Visibility.Visible;
                                }
                                else if (string.IsNullOrEmpty(txttax3total.Text))
                                {
                                    txttax3total.Text = objt.taxAmt.ToString("0.00");
                                    brdtaxval3.Visibility = Visibility.Visible;
                                }
                            }
                        }
                    }
                }
            }

            // This also covers the case where the tax check failed or objPrdLst was null. The
            // header row, the item list and the totals grid are hidden together.
            if (lstview.Count == 0)
            {
                grdhsn.Visibility = Visibility.Collapsed;
                lsthsn.Visibility = Visibility.Collapsed;
                grdtotaltax.Visibility = Visibility.Collapsed;
            }
        }
    }
}
