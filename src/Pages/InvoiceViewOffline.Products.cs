/*
 * Builds the product grid of an offline invoice view from the JSON product list held in
 * objlst.prodtJsn. FillProduct first parses each JSON entry into a billingProductNTB, deriving a
 * rounded gross unit price and an MRP-based discount, and stores the discount sums back on objlst.
 * It then turns each parsed product into a display row of preformatted strings, binds those rows
 * to lstproduct and writes the quantity and amount totals into the subtotal boxes. The isShowMRPOn
 * setting decides whether the Rate and Amount columns use gross or net figures.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Printing;
using System.Security.Cryptography.X509Certificates;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using WindowPosPL;

namespace VellaZa.Pages
{
	/// <summary>
	/// Interaction logic for InvoiceViewOffline.xaml
	/// </summary>
	public partial class InvoiceViewOffline : Window
	{
		private void FillProduct()
		{
			objPrdLst = new List<billingProductNTB>();
			billingProductNTB prd = null;
			JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
			// The payload must have a top-level "json" key holding the list of product entries.
			var prodListJsn = jsSerializer.Deserialize<dynamic>(objlst.prodtJsn);
			foreach (var item in prodListJsn["json"])
			{
				// Entries whose id, rate, amount or quantity fail the decimal check are dropped
				// without notice; the discount and tax fields below are converted without that
				// check.
				if (CommonFunction.IsDecimal(item["productID"]) && CommonFunction.IsDecimal(item["rat"]) && CommonFunction.IsDecimal(item["amt"]) && CommonFunction.IsDecimal(item["qty"]))
				{
					prd = new billingProductNTB();
					prd.name = item["productName"];
					prd.productID = Convert.ToInt32(item["productID"]);
					prd.HsnSac = item["hsnSac"];
					prd.narration = item["narration"];

					prd.netRate = Convert.ToDecimal(item["rat"]);
					prd.qty = Convert.ToDecimal(item["qty"]);
					prd.netAmt = Convert.ToDecimal(item["amt"]);
					prd.disAmt = Convert.ToDecimal(item["disAmt"]);
					prd.disPer = Convert.ToDecimal(item["disPer"]);
					prd.ttTaxPer = Convert.ToDecimal(item["ttTxPer"]);
					prd.ttTaxAmt = Convert.ToDecimal(item["ttTxAmt"]);
					prd.unit = item["unit"];
					// A non-empty stock reference takes precedence over the entry's own
					// ProductCode.
					if (!string.IsNullOrEmpty(item["stkRefSr"]))
					{
						prd.ProductCode = item["stkRefSr"];
					}
					else
					{
						prd.ProductCode = item["ProductCode"];
					}
					// With a percentage discount, gross price comes from the tax percent, e.g.
					// rate 100 at 18% gives 118. Math.Round rounds halves to even, so 118.5
					// becomes 118.
					if (prd.disPer > 0)
					{
						decimal ttTax = 0;
						if (prd.ttTaxPer > 0)
						{
							ttTax = (prd.netRate * prd.ttTaxPer) / 100;
						}
						prd.grossAmt = prd.netRate + ttTax;
						prd.grossAmt = Math.Round(prd.grossAmt);
					}
					else
					{
						// Without a percentage discount, gross price is net rate plus tax per
						// unit, e.g. rate 100, tax amount 36 on qty 2 gives 118. A zero qty
						// adds no per-unit tax.
						prd.grossAmt = prd.netRate + (prd.qty != 0 ? prd.ttTaxAmt / prd.qty : 0);
						prd.grossAmt = Math.Round(prd.grossAmt);
					}
					// The MRP discount applies the percent to the gross line total, e.g. gross
					// 118, qty 2, 10% gives 23.6.
					if (prd.disPer > 0)
					{
						var amtt = prd.grossAmt * prd.qty;
						prd.MRPdisAmt = (amtt * prd.disPer) / 100;
					}
					objPrdLst.Add(prd);
				}
			}
			// These totals include every parsed product, other-charge rows among them.
			objlst.TTPrdDisAmt = objPrdLst.Sum(d => d.disAmt);

			objlst.TTPrdDisAmtMRP = objPrdLst.Sum(d => d.MRPdisAmt);

			bool isOthChrgsTaxExc = false;
			decimal dblqty = 0, dblexpqty = 0, nettot = 0;
			if (objPrdLst != null)
			{
				decimal _convQty;
				isOthChrgsTaxExc = false;
				List<VieewInvoiceProductPL> lst = new List<VieewInvoiceProductPL>();
				foreach (var item in objPrdLst)
				{
					_convQty = 0;
					VieewInvoiceProductPL prod = new VieewInvoiceProductPL();
					prod.ttQty = item.ttQty;
					prod.bounceQty = item.bounceQty;
					prod.othBounceQty = item.othBounceQty;
					prod.sr = item.sr;
					prod.narrationStatus = "Collapsed";
					prod.ImgUrl = item.ImgUrl;
					if (!string.IsNullOrEmpty(prod.ImgUrl))
						prod.ShowImage = "Visible";
					else
						prod.ShowImage = "Collapsed";

					// The item code comes from itemCode first, then the product code's digits,
					// then the product id; the id is used only for rows that are not other
					// charges.
					if (!string.IsNullOrEmpty(item.itemCode))
					{
						prod.ItemCode = item.itemCode;
					}
					else if (!string.IsNullOrEmpty(item.ProductCode))
					{
						prod.ItemCode = CommonFunction.getProdutCodeDigit(item.ProductCode);
					}
					else if (item.productID > 0 && item.isOthChrgs == 0)
					{
						prod.ItemCode = item.productID.ToString();
					}

					if (item.isOthChrgs == 1)
					{
						if (!isOthChrgsTaxExc)
						{
							isOthChrgsTaxExc = true;
						}
						// Other charges show rate and quantity inline, e.g. "Freight", rate 5.00,
						// qty 2 gives "Freight 5x 2 %"; G29 drops trailing zeros.
						if (item.qty > 0)
						{
							prod.ProductName = item.name + " " + item.netRate.ToString("G29") + "x " + item.qty.ToString("G29") + " %";
						}
						else
						{
							prod.ProductName = item.name;
						}
					}
					else
					{
						prod.ProductName = item.name;
					}
					if (item.isComboPrd)
					{
						prod.ProductName = prod.ProductName + " (Combo)";
					}

					if (!string.IsNullOrEmpty(item.narration))
					{
						prod.narration = item.narration;
						prod.narrationStatus = "Visible";
					}

					if (item.isOthChrgs == 1 && !isOthChrgsTaxExc)
					{
						isOthChrgsTaxExc = true;
					}

					if (item.isComboPrd)
					{
						prod.HSNSAC = "";
					}
					else
					{
						prod.HSNSAC = item.HsnSac;
					}


					if (item.isOthChrgs == 1 && !isOthChrgsTaxExc)
					{
						isOthChrgsTaxExc = true;
					}
					if (item.isComboPrd)
					{
						prod.Tax = "";
					}
					else if (item.ttTaxPer > 0)
					{
						prod.Tax = item.ttTaxPer.ToString("G29") + "%";
					}

					// For bill type "21", the quantity total still sums qty, but a product row
					// ends up displaying expQty because the second assignment overwrites the
					// first.
					if (objlst.billType == "21")
					{
						dblqty += item.qty;
						if (item.isOthChrgs == 1 && !isOthChrgsTaxExc)
						{
							isOthChrgsTaxExc = true;
						}
						else if (item.isOthChrgs == 0)
						{
							prod.Quantity = item.qty.ToString("G29") + " " + item.unit;

							_convQty = item.qty;
						}


						dblexpqty += item.expQty;
						if (item.isOthChrgs == 1 && !isOthChrgsTaxExc)
						{
							isOthChrgsTaxExc = true;
						}
						else if (item.isOthChrgs == 0)
						{
							_convQty = item.expQty;
							prod.Quantity = item.expQty.ToString("G29") + " " + item.unit;
						}
					}
					else
					{
						dblqty += item.qty;
						if (item.isOthChrgs == 1 && !isOthChrgsTaxExc)
						{
							isOthChrgsTaxExc = true;
						}
						else if (item.isOthChrgs == 0)
						{
							_convQty = item.qty;
							prod.Quantity = item.qty.ToString("G29") + " " + item.unit;
						}
					}

					// Other-charge rows never receive a Rate value.
					if (item.isOthChrgs == 1)
					{
						if (!isOthChrgsTaxExc)
						{
							isOthChrgsTaxExc = true;
						}
					}
					else if (item.isComboPrd)
					{
						prod.Rate = "";
					}
					else if (Properties.Settings.Default.isShowMRPOn)
					{
						prod.Rate = item.grossAmt.ToString("0.00");
					}
					else
					{
						prod.Rate = item.netRate.ToString("0.00");
					}

					// Once the flag is set, other-charge rows skip this branch and reach the
					// amount branches, so their amounts add to nettot.
					if (item.isOthChrgs == 1 && !isOthChrgsTaxExc)
					{
						isOthChrgsTaxExc = true;
					}
					else if (item.isComboPrd)
					{
						prod.Amount = "";
					}
					else if (Properties.Settings.Default.isShowMRPOn)
					{
						// With MRP display, the amount is the gross line total minus the MRP
						// discount, e.g. 118 × 2 − 23.6 = 212.40.
						decimal _amt2 = (item.grossAmt * item.qty) - item.MRPdisAmt;
						nettot += _amt2;
						prod.Amount = _amt2.ToString("0.00");
					}
					else
					{
						nettot += item.netAmt;
						prod.Amount = item.netAmt.ToString("0.00");
					}

					// The discount percent is shown for every row, combos included.
					prod.DisPer = item.disPer.ToString("G29") + "%";

					lst.Add(prod);
				}

				lstproduct.ItemsSource = lst;
				// The quantity subtotal sums qty over all rows, including other charges, whatever
				// the row displays.
				txtsubtotalQty.Text = dblqty.ToString("G29");
				txtsubtotal.Text = nettot.ToString("0.00");
			}
		}
	}
}
