/*
 * Parses the invoice's stored tax JSON into the shared objTax list, then builds the rows of the
 * invoice's tax summary. The rows are an item-discount row, one row per nonzero tax of a known
 * type, and a round-off row. When the isShowMRPOn setting is on, the discount and exclusive taxes
 * go to the lstprdtaxmrp list, while other taxes and round-off go to lstprdtax. Otherwise every
 * row goes to a single list bound to lstprdtax. A list's border is shown only when that list has
 * rows; borders are never hidden here.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WindowPosPL;
using System.Web.Script.Serialization;
using Label = System.Windows.Controls.Label;
using System.Data.OleDb;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for InvoiceViewOffline.xaml
    /// </summary>
    public partial class InvoiceViewOffline : Window
    {
        #region Grid Product Tax
        private void ShowProdcutTaxes()
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            // Expects a "json" key holding entries that carry taxName, taxPer, taxAmt and taxType
            // values.
            dynamic obj = js.Deserialize<dynamic>(objlst.allTaxJsn);
            objTax = new List<billingTaxesNTB>();
            foreach (var item in obj["json"])
            {
                // Entries with an empty name or a non-numeric percent or amount are skipped
                // silently; taxType is not checked before conversion.
                if (!string.IsNullOrEmpty(item["taxName"]) && CommonFunction.IsDecimal(item["taxPer"]) && CommonFunction.IsDecimal(item["taxAmt"]))
                {
                    billingTaxesNTB billingTaxes = new billingTaxesNTB();
                    billingTaxes.taxName = (string)item["taxName"];
                    billingTaxes.taxPercent = (decimal)Convert.ToDecimal(item["taxPer"]);
                    billingTaxes.taxAmt = (decimal)Convert.ToDecimal(item["taxAmt"]);
                    billingTaxes.taxType = Convert.ToInt16(item["taxType"]);
                    objTax.Add(billingTaxes);
                }
            }

            // Becomes true only when some parsed tax has a nonzero amount and one of the three
            // known tax types; zero amounts and other types are ignored.
            bool isTaxAvbl = false;
            if (objTax != null)
            {
                foreach (var v in objTax)
                {
                    if (v.taxAmt != 0)
                    {
                        if (v.taxType == (Int16)TaxType.Excludetax)
                        {
                            isTaxAvbl = true;
                        }
                        else if (v.taxType == (Int16)TaxType.IncludeTax)
                        {
                            isTaxAvbl = true;
                        }
                        else if (v.taxType == (Int16)TaxType.Lesstax)
                        {
                            isTaxAvbl = true;
                        }
                    }
                }
            }
            // Non-numeric round-off text is replaced with "0" so that the string comparisons
            // against "0" below treat it as absent.
            if (!CommonFunction.IsDecimal(objlst.raoundOffAmt))
            {
                objlst.raoundOffAmt = "0";
            }

            // When there is no qualifying tax, no positive item discount and no round-off, nothing
            // is bound and both borders keep their current visibility.
            if (isTaxAvbl || objlst.TTPrdDisAmt > 0 || objlst.raoundOffAmt != "0")
            {
                if (objTax != null)
                {
                    #region Difine LPOS

                    bool mStatus12 = false;
                    List<ViewInvoiceTax> lstSc = new List<ViewInvoiceTax>();



                    List<ViewInvoiceTax> lstSc1 = new List<ViewInvoiceTax>();
                    List<ViewInvoiceTax> lstSc2 = new List<ViewInvoiceTax>();
                    ViewInvoiceTax objSC = new ViewInvoiceTax();

                    #endregion

                    #region Pro=duct level Discount
                    if (objlst.TTPrdDisAmt > 0)
                    {
                        objSC.TaxName = "Discount On Items";
                        // Shown as a negative two-decimal string, for example 12.5 becomes
                        // "-12.50"; with MRP display on, the MRP-based discount total is used
                        // instead.
                        objSC.TaxAmt = (Properties.Settings.Default.isShowMRPOn) ? "-" + objlst.TTPrdDisAmtMRP.ToString("0.00") : "-" + objlst.TTPrdDisAmt.ToString("0.00");
                    }

                    if (!string.IsNullOrEmpty(objSC.TaxName)) { lstSc.Add(objSC); }

                    // With MRP display on, the discount row is also placed first in lstSc1, so it
                    // heads the MRP list.
                    if (Properties.Settings.Default.isShowMRPOn)
                    {
                        if (!string.IsNullOrEmpty(objSC.TaxName)) { lstSc1.Add(objSC); }
                    }

                   

                    foreach (var vlp in objTax)
                    {
                        // A fresh row per tax keeps list entries from sharing one instance; a
                        // skipped tax leaves its row unused.
                        objSC = new ViewInvoiceTax();

                        if (vlp.taxAmt != 0)
                        {

                            // Exclusive taxes keep their bare name, inclusive ones get "Add: " and
                            // less-type ones "Less: ". Any other type leaves TaxName empty, so the
                            // row is dropped at the name check below.
                            if (vlp.taxType == (Int16)TaxType.Excludetax)
                            {
                                objSC.TaxName = vlp.taxName;
                            }
                            else if (vlp.taxType == (Int16)TaxType.IncludeTax)
                            {
                                if (!mStatus12)
                                {

                                    mStatus12 = true;

                                }
                                objSC.TaxName = "Add: " + vlp.taxName;
                            }
                            else if (vlp.taxType == (Int16)TaxType.Lesstax)
                            {
                                objSC.TaxName = "Less: " + vlp.taxName;

                            }
                            // The percent suffix is added only for less-type and inclusive taxes;
                            // "G29" drops trailing zeros, so 5.00 gives "(5%)" and 2.50 gives
                            // "(2.5%)".
                            if (vlp.taxPercent > 0)
                            {
                                if (vlp.taxType == (Int16)TaxType.Lesstax || vlp.taxType == (Int16)TaxType.IncludeTax)
                                {
                                    objSC.TaxName = objSC.TaxName + "(" + vlp.taxPercent.ToString("G29") + "%)";
                                }
                            }
                            // Less-type amounts are shown negative, for example 3.5 becomes
                            // "-3.50"; all other amounts keep their stored sign.
                            if (vlp.taxType == Convert.ToInt16(TaxType.Lesstax))
                            {
                                objSC.TaxAmt = "-" + vlp.taxAmt.ToString("0.00");
                            }
                            else
                            {
                                objSC.TaxAmt = vlp.taxAmt.ToString("0.00");
                            }
                            if (!string.IsNullOrEmpty(objSC.TaxName))
                            {
                                // Under MRP display, exclusive taxes join the discount row in
                                // lstSc1, and inclusive and less-type taxes go to lstSc2.
                                if (Properties.Settings.Default.isShowMRPOn)
                                {
                                    if (vlp.taxType == (Int16)TaxType.Excludetax)
                                    {
                                        lstSc1.Add(objSC);
                                    }
                                    else
                                    {
                                        lstSc2.Add(objSC);
                                    }
                                }
                                else
                                {
                                    lstSc.Add(objSC);
                                }
                            }
                        }
                    }
                    // The round-off row keeps the sign of the stored value and is formatted to two
                    // decimals.
                    objSC = new ViewInvoiceTax();
                    if (objlst.raoundOffAmt != "0")
                    {
                        if (CommonFunction.IsDecimal(objlst.raoundOffAmt))
                        {
                            objSC.TaxName = "Round Off";
                            objSC.TaxAmt = Convert.ToDecimal(objlst.raoundOffAmt).ToString("0.00");
                        }
                    }
                    // Round-off is always the last row of lstSc and, under MRP display, also the
                    // last row of lstSc2.
                    if (!string.IsNullOrEmpty(objSC.TaxName)) { lstSc.Add(objSC); }
                    if (Properties.Settings.Default.isShowMRPOn)
                    {

                        if (!string.IsNullOrEmpty(objSC.TaxName)) { lstSc2.Add(objSC); }
                    }
                    // Only the lists for the active mode are bound. In MRP mode lstSc is built but
                    // not shown, and in the other mode lstprdtaxmrp is not touched.
                    if (Properties.Settings.Default.isShowMRPOn)
                    {
                        this.lstprdtax.ItemsSource = lstSc2;
                        if (lstSc2.Count > 0)
                        {
                            brdtax.Visibility = Visibility.Visible;
                        }
                        this.lstprdtaxmrp.ItemsSource = lstSc1;
                        if (lstSc1.Count > 0)
                        {
                            brdtaxmrp.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        this.lstprdtax.ItemsSource = lstSc;
                        if (lstSc.Count > 0)
                        {
                            brdtax.Visibility = Visibility.Visible;
                        }

                    }
                }

                #endregion
            }




        }
        #endregion
    }
}
