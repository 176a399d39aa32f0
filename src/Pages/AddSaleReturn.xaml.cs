using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using WindowPosPL;

namespace VellaZa.Pages
{
    /// <summary>
    /// Makes a new bill from an invoice loaded in InvoiceDetails: type 1 a sale return (bill type
    /// 29), type 2 a purchase return (18), type 3 the purchase that confirms an inward stock
    /// transfer (12). The user enters a quantity per line, at most the billed one; the bill goes
    /// to generateOrder with the original bill's sr as DraftInvoiceSr, as Exchange does.
    /// </summary>
    public partial class AddSaleReturn : Window
    {
        ViewInvoicePL objresult;
        short billType;
        List<User> mData = new List<User>();
        BackgroundWorker backgroundWorkerSave;

        public AddSaleReturn(ViewInvoicePL objresult, int type)
        {
            InitializeComponent();
            this.objresult = objresult;
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            billType = 29;
            if (type == 2)
            {
                billType = 18;
                Title = txtpageName.Text = "Purchase Return";
            }
            else if (type == 3)
            {
                billType = 12;
                Title = txtpageName.Text = "Confirm Stock";
                colqty.Header = "Received Qty";
            }
            backgroundWorkerSave = new BackgroundWorker();
            backgroundWorkerSave.DoWork += BackgroundWorkerSave_DoWork;
            backgroundWorkerSave.RunWorkerCompleted += BackgroundWorkerSave_RunWorkerCompleted;
            // InvoiceDetails can hand over its empty invoice when a button is pressed before the
            // load has finished.
            if (objresult == null || objresult.objBill == null || objresult.objBill.objBill == null)
            {
                btnsave.IsEnabled = false;
                txtmsg.Text = "The invoice is not loaded yet.";
                return;
            }
            billingNTBPL bill = objresult.objBill.objBill;
            txtinvoiceno.Text = string.IsNullOrEmpty(bill.invoiceNumber) ? bill.sr.ToString() : bill.invoiceNumber;
            txtparty.Text = string.IsNullOrEmpty(bill.keyCmpName) ? bill.customerName : bill.keyCmpName;
            // Only goods lines are offered; other-charge lines are left out. A received stock
            // transfer starts with its full quantities, a return with none. The line's disPer is
            // its discount and promotion together (billing adds PromoPer into it), so
            // PromoDiscount, the promotion alone, is not taken again.
            foreach (billingProductNTB p in (objresult.objBill.objPrds ?? new List<billingProductNTB>()).Where(p => p.isOthChrgs == 0))
            {
                mData.Add(new User
                {
                    Sr = mData.Count + 1, ProdId = p.productID + "", ItemName = p.name, HSNSac = p.HsnSac,
                    ttQuantity = p.qty.ToString("G29"), Quantity = type == 3 ? p.qty.ToString("G29") : "0",
                    Rate = p.netRate.ToString("G29"), Disccount = p.disPer.ToString("G29"), Unittype = p.unit, ProductCode = p.ProductCode,
                    stkRefSr = p.tagNumber, stkRefRefSr = "", Narration = p.narration
                });
            }
            lstproduct.ItemsSource = mData;
            txttotal.Text = billAmount(mData).ToString("0.00");
        }

        /// <summary>The entered quantity, capped at the billed one; text that is no number is 0.</summary>
        static decimal lineQty(User u)
        {
            decimal qty, billed;
            decimal.TryParse(u.Quantity, out qty);
            decimal.TryParse(u.ttQuantity, out billed);
            return Math.Max(0, Math.Min(qty, billed));
        }

        /// <summary>The taxes of a product as the original bill charged them, one per tax name.</summary>
        List<billingProductTaxsNTB> lineTaxes(User u)
        {
            return (objresult.objBill.objPrdTxs ?? new List<billingProductTaxsNTB>())
                .Where(t => t.productID + "" == u.ProdId).GroupBy(t => t.taxName).Select(g => g.First()).ToList();
        }

        /// <summary>
        /// What the bill charged for the entered quantity before tax, as billing prices a line:
        /// rate x qty less the discount, e.g. 1000 less 10 % gives 900 (1062 with 18 % tax).
        /// </summary>
        static decimal lineAmount(User u)
        {
            decimal amt = lineQty(u) * Convert.ToDecimal(u.Rate);
            return amt - amt * Convert.ToDecimal(u.Disccount) / 100;
        }

        decimal billAmount(List<User> lines)
        {
            decimal total = 0;
            foreach (User u in lines)
            {
                decimal amt = lineAmount(u);
                total += amt + lineTaxes(u).Sum(t => amt * t.taxPer / 100);
            }
            return total;
        }

        private void changeQty(object sender, TextChangedEventArgs e)
        {
            TextBox box = (TextBox)sender;
            ((User)box.DataContext).Quantity = box.Text;
            txttotal.Text = billAmount(mData).ToString("0.00");
        }

        /// <summary>
        /// Builds the generateOrder fields from the lines with a quantity: the party of the original
        /// bill, line amounts at the billed rate with the billed discount, their taxes at the billed
        /// percentages on what is left, paid in cash in full.
        /// </summary>
        private void Button_Click_Save(object sender, RoutedEventArgs e)
        {
            List<User> lines = mData.FindAll(u => lineQty(u) > 0);
            if (lines.Count == 0)
            {
                txtmsg.Text = "Enter a quantity.";
                return;
            }
            billingNTBPL bill = objresult.objBill.objBill;
            var prodt = new prodtJsn { json = new List<billingProductJsonGstCls>() };
            var prodtTax = new prodtTaxJsn { json = new List<billingProductTaxsJsonGstCls>() };
            decimal grossAmt = 0, taxable = 0, taxAmt = 0;
            foreach (User u in lines)
            {
                decimal qty = lineQty(u);
                decimal gross = qty * Convert.ToDecimal(u.Rate);
                decimal amt = lineAmount(u);
                decimal lineTax = 0, linePer = 0;
                foreach (billingProductTaxsNTB t in lineTaxes(u))
                {
                    decimal tAmt = amt * t.taxPer / 100;
                    lineTax += tAmt;
                    linePer += t.taxPer;
                    prodtTax.json.Add(new billingProductTaxsJsonGstCls
                    {
                        productName = u.ItemName, productID = u.ProdId, hsnSac = u.HSNSac, taxName = t.taxName,
                        taxPer = t.taxPer.ToString("0.00"), taxAmt = tAmt.ToString("0.00"), qty = qty.ToString("G29"),
                        netRate = u.Rate, disPer = u.Disccount
                    });
                }
                prodt.json.Add(new billingProductJsonGstCls
                {
                    productName = u.ItemName, productID = u.ProdId, hsnSac = u.HSNSac, narration = u.Narration,
                    rat = u.Rate, qty = qty.ToString("G29"), disAmt = (gross - amt).ToString("G29"), PromoAmt = "0", amt = gross.ToString("G29"),
                    stkRefSr = u.stkRefSr, stkRefRefSr = u.stkRefRefSr, PromoPer = "0", disPer = u.Disccount,
                    ttTxPer = linePer.ToString("0.00"), ttTxAmt = lineTax.ToString("0.00"), unit = u.Unittype,
                    ProductCode = u.ProductCode
                });
                grossAmt += gross;
                taxable += amt;
                taxAmt += lineTax;
            }
            var allTax = new allTaxJsn { json = new List<billingTaxesJsonCls>() };
            foreach (var g in prodtTax.json.GroupBy(t => new { t.taxName, t.taxPer }))
            {
                allTax.json.Add(new billingTaxesJsonCls
                {
                    taxName = g.Key.taxName, taxPer = g.Key.taxPer,
                    taxAmt = g.Sum(t => Convert.ToDecimal(t.taxAmt)).ToString("0.00"), taxType = "1"
                });
            }
            string netAmt = (taxable + taxAmt).ToString("0.00");
            string Userid = Properties.Settings.Default.Userid;
            var data = new NameValueCollection();
            data["billPayModJsn"] = "";
            data["customerName"] = bill.customerName;
            data["countryCode"] = bill.countryCode;
            data["customerMobile"] = bill.mobile;
            data["customerEmail"] = bill.email;
            data["keyCmpName"] = bill.keyCmpName;
            data["keyCmpAdress"] = "";
            data["keyCmpLocation"] = "";
            data["keyCmpCity"] = "";
            data["keyCmpState"] = "";
            data["keyCmpCountry"] = "India";
            data["keyCmpPincode"] = "";
            // objBill.gstNo is the seller's state code; the party's GSTIN is on the billing address.
            data["gstNo"] = objresult.objBill.objShpAdr?.FirstOrDefault(a => a.billAdrsType == 1)?.gstNo ?? "";
            data["grossAmt"] = grossAmt.ToString("0.00");
            data["ttBilAmt"] = netAmt;
            data["payAmt"] = netAmt;
            data["taxPercent"] = (taxable == 0 ? 0 : taxAmt * 100 / taxable).ToString("0.00");
            data["taxAmt"] = taxAmt.ToString("0.00");
            data["othChargesAmt"] = "0";
            data["paidAmt"] = netAmt;
            data["billRemarks"] = "";
            data["tdsAmt"] = "0";
            data["tdsPer"] = "0";
            data["netAmt"] = netAmt;
            data["InVoiceNo"] = string.Format("{0:yyyyMMddHHmmssFFF}", DateTime.Now);
            data["raoundOffAmt"] = "0";
            data["billedToType"] = "2";
            data["billType"] = billType.ToString();
            data["cBy"] = Userid;
            data["sBy"] = Userid;
            data["DraftInvoiceSr"] = bill.sr + "";
            data["pType"] = "1";
            data["tokenKey"] = Properties.Settings.Default.Loginkey;
            data["prodtJsn"] = JsonConvert.SerializeObject(prodt);
            data["prodtTaxJsn"] = JsonConvert.SerializeObject(prodtTax);
            data["allTaxJsn"] = JsonConvert.SerializeObject(allTax);
            data["keyCmpShpSr"] = bill.keyCmpShipmentSr == 0 ? "" : bill.keyCmpShipmentSr.ToString();
            data["DelAddress"] = "";
            data["DelCity"] = "";
            data["DelState"] = "";
            data["DelPincode"] = "";
            data["billDt"] = string.Format("{0:dd-MMM-yyyy HH:mm:ss}", DateTime.Now);
            data["PaymentRemarks"] = "";
            btnsave.IsEnabled = false;
            pgrsave.Visibility = Visibility.Visible;
            txtmsg.Text = "";
            backgroundWorkerSave.RunWorkerAsync(data);
        }

        private void BackgroundWorkerSave_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                using (WebClient wb = new WebClient())
                {
                    var response = wb.UploadValues(CommonFunction.BASE_URL + "generateOrder", "POST", (NameValueCollection)e.Argument);
                    e.Result = System.Text.Encoding.UTF8.GetString(response);
                }
            }
            catch (Exception ex)
            {
                e.Result = ex.Message;
            }
        }

        /// <summary>On "Success!" the list of the new bill's type opens; otherwise the reply is shown.</summary>
        private void BackgroundWorkerSave_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            pgrsave.Visibility = Visibility.Hidden;
            string result = Convert.ToString(e.Result);
            if (result.Contains("Success!"))
            {
                MessageBox.Show(txtpageName.Text + " saved.");
                StockTransferInwards list = new StockTransferInwards(billType.ToString());
                list.Show();
                this.Close();
            }
            else
            {
                btnsave.IsEnabled = true;
                txtmsg.Text = result;
            }
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = new MainWindow(null, 0);
            mainWindow.Show();
            this.Close();
        }
        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger o = new Ledger();
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards o = new StockTransferInwards("31");
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            StockTransferInwards o = new StockTransferInwards("10");
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            MyStock o = new MyStock();
            o.Show();
            this.Close();
        }
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            PerformanceReport o = new PerformanceReport();
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            CashLedger o = new CashLedger();
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings o = new Settings();
            o.Show();
            this.Close();
        }
    }
}
