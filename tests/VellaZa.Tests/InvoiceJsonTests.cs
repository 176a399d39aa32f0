/*
 * Checks that invoice rows saved as JSON strings come back with their values when they are read by
 * key, the way the offline invoice view reads them. Each test builds a wrapper object and passes
 * it through ReadBack. It then keeps or checks rows with CommonFunction.IsDecimal and IsNumber,
 * converts the string fields to numbers and compares them. The tests share no state.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using VellaZa;
using WindowPosPL;
using Xunit;

namespace VellaZa.Tests
{
    // Billing stores these strings with JsonConvert (MainWindow.GenerateOrder, Exchange.GenerateOrder); InvoiceViewOffline
    // reads them back with JavaScriptSerializer as dynamic, by key, behind the same IsDecimal/IsNumber
    // filters. Its readers live inside the window, so the reading is repeated here as it is written there.
    public class InvoiceJsonTests
    {
        /// <summary>
        /// Passes the object through both serializers and returns what sits under the "json" key,
        /// so every wrapper passed in must expose its rows as a property named json.
        /// </summary>
        private static dynamic ReadBack(object saved)
        {
            return new JavaScriptSerializer().Deserialize<dynamic>(JsonConvert.SerializeObject(saved))["json"];
        }

        [Fact]
        public void ProductLinesAndTheirTaxesReadBackWithTheirValues()
        {
            // The Tea row fills every field the view reads, and its tax of 36 is 18 percent of its
            // amount of 200.
            var prodt = new prodtJsn { json = new List<billingProductJsonGstCls> {
                new billingProductJsonGstCls { productName = "Tea", productID = "5", hsnSac = "0902", rat = "100", qty = "2", amt = "200",
                    disAmt = "0", disPer = "0", PromoAmt = "0", PromoPer = "0", ttTxPer = "18", ttTxAmt = "36", unit = "Pcs", stkRefSr = "TG01", ProductCode = "P5" },
                // A row whose quantity cell is not a number is saved as it is and skipped by the view.
                new billingProductJsonGstCls { productName = "Blank", productID = "6", rat = "10", qty = "", amt = "10" } } };
            // A row is kept only if it passes all four numeric checks, as in the view's filter.
            var kept = new List<dynamic>();
            foreach (var item in ReadBack(prodt))
            {
                if (CommonFunction.IsDecimal(item["productID"]) && CommonFunction.IsDecimal(item["rat"]) && CommonFunction.IsDecimal(item["amt"]) && CommonFunction.IsDecimal(item["qty"]))
                    kept.Add(item);
            }
            // The Blank row drops out because its empty qty fails IsDecimal, which leaves the Tea
            // row alone.
            Assert.Single(kept);
            // Each field comes back as a string, so numeric comparisons go through Convert.
            Assert.Equal(5, Convert.ToInt32(kept[0]["productID"]));
            Assert.Equal(2m, Convert.ToDecimal(kept[0]["qty"]));
            Assert.Equal(36m, Convert.ToDecimal(kept[0]["ttTxAmt"]));
            Assert.Equal(18m, Convert.ToDecimal(kept[0]["ttTxPer"]));
            Assert.Equal(0m, Convert.ToDecimal(kept[0]["disPer"]));
            Assert.Equal("TG01", (string)kept[0]["stkRefSr"]);
            Assert.Equal("Tea|0902|Pcs|P5", kept[0]["productName"] + "|" + kept[0]["hsnSac"] + "|" + kept[0]["unit"] + "|" + kept[0]["ProductCode"]);
            Assert.Equal(0m, Convert.ToDecimal(kept[0]["disAmt"]));
            // narration was never set on the Tea row, so it is saved as null and reads back as
            // null.
            Assert.Null(kept[0]["narration"]);

            var prdTax = new prodtTaxJsn { json = new List<billingProductTaxsJsonGstCls> {
                new billingProductTaxsJsonGstCls { productName = "Tea", productID = "5", hsnSac = "0902", taxName = "CGST", taxPer = "9", taxAmt = "18", qty = "2", netRate = "100", disPer = "0" } } };
            foreach (var item1 in ReadBack(prdTax))
            {
                // Each tax row must pass the same numeric checks, and with a single CGST row the
                // loop runs once.
                Assert.True(CommonFunction.IsDecimal(item1["productID"]) && CommonFunction.IsDecimal(item1["netRate"]) && CommonFunction.IsDecimal(item1["taxAmt"]) && CommonFunction.IsDecimal(item1["qty"]));
                Assert.Equal("Tea 0902", item1["productName"] + " " + item1["hsnSac"]);
                Assert.Equal("CGST", (string)item1["taxName"]);
                Assert.Equal(9m, Convert.ToDecimal(item1["taxPer"]));
                Assert.Equal(0m, Convert.ToDecimal(item1["disPer"]));
            }
        }

        [Fact]
        public void BillTaxesAndPaymentModesReadBackWithTheirValues()
        {
            // These are the two halves of the product tax: CGST and SGST at 9 percent each, 18
            // apiece.
            var taxes = new allTaxJsn { json = new List<billingTaxesJsonCls> {
                new billingTaxesJsonCls { taxName = "CGST", taxPer = "9", taxAmt = "18", taxType = "1" },
                new billingTaxesJsonCls { taxName = "SGST", taxPer = "9", taxAmt = "18", taxType = "1" } } };
            decimal taxTotal = 0;
            foreach (var item in ReadBack(taxes))
            {
                Assert.True(!string.IsNullOrEmpty(item["taxName"]) && CommonFunction.IsDecimal(item["taxPer"]) && CommonFunction.IsDecimal(item["taxAmt"]));
                Assert.Equal((short)1, Convert.ToInt16(item["taxType"]));
                taxTotal += Convert.ToDecimal(item["taxAmt"]);
            }
            // 18 plus 18 gives 36, the same as the Tea row's ttTxAmt.
            Assert.Equal(36m, taxTotal);

            var modes = new billingPaymentModeJson { json = new List<billingPaymentModeJsonCls> {
                new billingPaymentModeJsonCls { name = "Card", amount = "150.50", reference = "R77", pType = "6" } } };
            foreach (var item in ReadBack(modes))
            {
                // pType is checked with IsNumber rather than IsDecimal, since it is read as a
                // whole number.
                Assert.True(!string.IsNullOrEmpty(item["name"]) && CommonFunction.IsNumber(item["pType"]) && CommonFunction.IsDecimal(item["amount"]));
                Assert.Equal((short)6, Convert.ToInt16(item["pType"]));
                // The saved text 150.50 parses to a decimal equal to 150.50m.
                Assert.Equal(150.50m, Convert.ToDecimal(item["amount"]));
                Assert.Equal("R77", (string)item["reference"]);
            }
        }
    }
}
