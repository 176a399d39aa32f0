using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using WindowPosPL;
using Xunit;

namespace VellaZa.Tests
{
    /// <summary>
    /// The master-data sync and the bill upload against the web API stand-in. Each test has its own stand-in
    /// and its own database, and begins behind the login with a Userid/Tokenkey pair of stubs/PosApi/data.json.
    /// </summary>
    public class ApiSyncTests : IDisposable
    {
        /// <summary>
        /// Shared by the saved Loginkey setting and the direct GET queries. Tests that need a
        /// refusal use "T101-expired" instead.
        /// </summary>
        private const string Token = "T101-7f3c9a";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a distinct folder and
        /// database.
        /// </summary>
        private readonly string home = Path.Combine(Path.GetTempPath(), "vellaza-api-" + Guid.NewGuid().ToString("N"));
        private readonly string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string oldAppData = Environment.GetEnvironmentVariable("APPDATA");
        /// <summary>
        /// Formatted with the current culture. Both ends of the invoice-list date range use this
        /// value, so the query covers only bills from today.
        /// </summary>
        private readonly string today = string.Format("{0:dd-MMM-yyyy}", DateTime.Now);
        private readonly ApiFixture api;
        private readonly DbConnection db;

        public ApiSyncTests()
        {
            // Both variables must be set before DbConnection(1) runs, so the database file is
            // created under this folder and not in the real application-data folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Environment.SetEnvironmentVariable("APPDATA", home);
            db = new DbConnection(1);
            // Created after the environment change, and it remembers the BASE_URL of that moment
            // for its own Dispose.
            api = new ApiFixture();
            // Written after the fixture starts, so the handlers read the stub's user and key
            // rather than any values left by another test.
            Setting("Userid", "101");
            Setting("Loginkey", Token);
        }

        /// <summary>Sets what a login saves in Properties.Settings; by reflection, as Mono crashes compiling a test method that names the internal Settings class.</summary>
        private static void Setting(string name, string value)
        {
            // The type is looked up by name in the program assembly. Its static Default property
            // supplies the instance whose property is set.
            Type settings = typeof(DbConnection).Assembly.GetType("VellaZa.Properties.Settings");
            settings.GetProperty(name).SetValue(settings.GetProperty("Default").GetValue(null), value);
        }

        public void Dispose()
        {
            // The fixture goes first, which restores BASE_URL. A directory still locked by an open
            // file raises IOException, which is ignored.
            api.Dispose();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            Environment.SetEnvironmentVariable("APPDATA", oldAppData);
            try { Directory.Delete(home, true); } catch (IOException) { }
        }

        /// <summary>
        /// The sender is null and the argument is null. Result holds the reply text of the product
        /// sync, which the first test parses as Productcls JSON.
        /// </summary>
        private static string Sync()
        {
            DoWorkEventArgs e = new DoWorkEventArgs(null);
            SyncProduct.BackgroundWorker1_DoWork(null, e);
            return (string)e.Result;
        }

        /// <summary>
        /// Result is the server's reply string, such as "Success!" or "Failed! Invoice number
        /// already exists.".
        /// </summary>
        private static string Upload()
        {
            DoWorkEventArgs e = new DoWorkEventArgs(null);
            InsertProduct.BackgroundWorker1_DoWork(null, e);
            return (string)e.Result;
        }

        /// <summary>
        /// Each row becomes its column values joined by spaces, converted with the invariant
        /// culture, so a row reads like "Service Charge 5 0" whatever the machine's locale.
        /// </summary>
        private List<string> Rows(string sql)
        {
            List<string> rows = new List<string>();
            using (SQLiteConnection con = new SQLiteConnection(db.getOfflineBillingnTB()))
            {
                con.Open();
                using (SQLiteDataReader dr = new SQLiteCommand(sql, con).ExecuteReader())
                    while (dr.Read())
                        rows.Add(string.Join(" ", Enumerable.Range(0, dr.FieldCount).Select(i => Convert.ToString(dr[i], System.Globalization.CultureInfo.InvariantCulture))));
            }
            return rows;
        }

        /// <summary>
        /// The trailing arguments are name/value pairs, so an odd count throws
        /// IndexOutOfRangeException. For example, Get("viaGetInvoiceDetails", "billID", "7")
        /// requests ?Userid=101&amp;Tokenkey=…&amp;billID=7.
        /// </summary>
        private string Get(string endpoint, params string[] query)
        {
            WebClient wc = new WebClient();
            wc.QueryString.Add("Userid", "101");
            wc.QueryString.Add("Tokenkey", Token);
            for (int i = 0; i < query.Length; i += 2)
                wc.QueryString.Add(query[i], query[i + 1]);
            return wc.DownloadString(api.BaseUrl + endpoint);
        }

        private List<billingNTBPL> InvoiceList()
        {
            // Asks for bill type 8 with an empty buyer filter and an empty command, limited to
            // today's bills.
            return JsonConvert.DeserializeObject<BillingTBList>(Get("viaGetInvoiceList", "buyerTxt", "", "Billtype", "8", "fromDate", today, "toDate", today, "cmd", "")).objBillLst;
        }

        /// <summary>Two bags of rice from batch RB-2401, as the billing screen serialises a bill line.</summary>
        private static string RiceJson()
        {
            // The numbers agree with one another: 2 × 500 = 1000, and 5% tax on 1000 is 50.
            // stkRefSr carries the batch reference.
            return JsonConvert.SerializeObject(new prodtJsn { json = new List<billingProductJsonGstCls> { new billingProductJsonGstCls {
                productID = "502", productName = "Basmati Rice 5kg", hsnSac = "1006", narration = "", rat = "500", qty = "2", disAmt = "0", disPer = "0", PromoAmt = "0",
                PromoPer = "0", amt = "1000", ttTxPer = "5", ttTxAmt = "50", unit = "Bag", stkRefSr = "RB-2401", stkRefRefSr = "", ProductCode = "8901000000502" } } });
        }

        /// <summary>Saves a cash bill of 1050 for upload, with the argument order of the billing screen's AddBillingTB call.</summary>
        private void SaveBill(string invoiceNo, string token)
        {
            // The 5% tax is split into 2.5% CGST and 2.5% SGST, so 25 + 25 = 50 on top of the 1000
            // net gives the 1050 total.
            string taxes = JsonConvert.SerializeObject(new allTaxJsn { json = new List<billingTaxesJsonCls> {
                new billingTaxesJsonCls { taxName = "CGST", taxPer = "2.5", taxAmt = "25", taxType = "1" }, new billingTaxesJsonCls { taxName = "SGST", taxPer = "2.5", taxAmt = "25", taxType = "1" } } });
            string productTaxes = JsonConvert.SerializeObject(new prodtTaxJsn { json = new List<billingProductTaxsJsonGstCls> {
                new billingProductTaxsJsonGstCls { productID = "502", productName = "Basmati Rice 5kg", hsnSac = "1006", taxName = "CGST", taxPer = "2.5", taxAmt = "25", qty = "2", netRate = "500", disPer = "0" },
                new billingProductTaxsJsonGstCls { productID = "502", productName = "Basmati Rice 5kg", hsnSac = "1006", taxName = "SGST", taxPer = "2.5", taxAmt = "25", qty = "2", netRate = "500", disPer = "0" } } });
            // The arguments are positional: index 24 is the invoice number, and the token goes in
            // the login-key slot. The refusal test relies on that slot. A positive return is the
            // new row's sr.
            Assert.True(db.AddBillingTB("", "Neha Joshi", "91", "9000000001", "", "", "", "", "", "Maharashtra", "India", "", "", "1000", "1050", "1050", "5.00", "50", "0", "1050",
                "", "0", "0", "1000", invoiceNo, "0", "2", "8", "101", "103", "", "1", token, RiceJson(), productTaxes, taxes, "", "", "", "", "",
                string.Format("{0:dd-MMM-yyyy HH:mm:ss}", DateTime.Now), "") > 0);
        }

        /// <summary>An accepted upload starts a product sync in the background; waits for that worker and checks that it filled the products.</summary>
        private void AssertSyncFollows()
        {
            // Reads the private static worker field by reflection and waits up to 100 × 200 ms =
            // 20 s for it to stop being busy. A sync still running after that shows up as a failed
            // count check.
            BackgroundWorker sync = (BackgroundWorker)typeof(SyncProduct).GetField("backgroundWorker1", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            for (int i = 0; i < 100 && sync.IsBusy; i++)
                Thread.Sleep(200);
            Assert.Equal(4, db.getSyncTB().ProductOnPos);
        }

        [Fact]
        public void SyncProductFillsTheMastersAndASecondSyncBringsOnlyTheChange()
        {
            // Starts from empty tables. The first sync brings 4 products, 3 employees and 3
            // buyers.
            Sync();
            ProductSyncCountPL counts = db.getSyncTB();
            Assert.Equal(new[] { 4, 3, 3 }, new[] { counts.ProductOnPos, counts.TotalEmpCount, counts.TotalBuyerCountOffline });
            Assert.Equal(new[] { "SW2-0001", "SW2-0002", "SW2-0003" }, db.getProductTagList(503, "").Select(t => t.tagNumber));
            // Outlet state and customer state are the same, so the intra-state pair is returned.
            Assert.Equal(new[] { "CGST 2.5", "SGST 2.5" }, db.getProductTax(502, "Maharashtra", "Maharashtra").Select(t => t.taxName + " " + t.taxPercent.ToString("G29")));
            BuyerCompanyShipmentTBPL priya = db.getBuyerCompanyShipmentTB("Priya").Single();
            Assert.Equal("702 9890000802 18 Hill View", priya.sr + " " + priya.CustMobile + " " + priya.shipmentAddress);
            Assert.Equal(103, db.getEmpLoyeeCalid("meena@vella.example", "meena@123").UserID);
            // Stock before the other till's sale, kept as a baseline for the second sync.
            Assert.Equal(new[] { "60" }, Rows("select availableStock from ProductTB where ProdID = 502"));

            // The sync time is kept as the sync handlers keep it; then another till sells two bags of rice to a new buyer.
            db.UpdateLastSync(string.Format("{0:yyyy-MM-dd HH:mm}", DateTime.Now));
            // Posted directly to generateOrder as a form, the way a second till would send it, so
            // the server's data changes after the last sync time.
            NameValueCollection sale = new NameValueCollection { { "cBy", "101" }, { "tokenKey", Token }, { "InVoiceNo", "TILL2-0001" }, { "billType", "8" }, { "pType", "1" },
                { "billDt", string.Format("{0:dd-MMM-yyyy HH:mm:ss}", DateTime.Now) }, { "customerName", "Kiran Desai" }, { "customerMobile", "9000000009" },
                { "ttBilAmt", "1050" }, { "paidAmt", "1050" }, { "prodtJsn", RiceJson() } };
            Assert.Equal("Success!", Encoding.UTF8.GetString(new WebClient().UploadValues(api.BaseUrl + "generateOrder", "POST", sale)));

            // After UpdateLastSync, the sync returns only what changed: product 502, the new buyer
            // with one address, and no employees.
            Productcls change = JsonConvert.DeserializeObject<Productcls>(Sync());
            Assert.Equal(new[] { 502 }, change.ojbStorLst.Select(p => p.ProdID));
            Assert.Equal(new[] { "Kiran Desai" }, change.objcontact.Select(c => c.name));
            Assert.Single(change.objAddress);
            Assert.Empty(change.objEmp);
            // 60 − 2 bags sold by the other till = 58. The product row is updated, not added
            // again.
            Assert.Equal(new[] { "58" }, Rows("select availableStock from ProductTB where ProdID = 502"));
            // Products stay at 4, which shows the changed product replaced its row. Buyers go from
            // 3 to 4.
            Assert.Equal(new[] { 4, 4 }, new[] { db.getSyncTB().ProductOnPos, db.getSyncTB().TotalBuyerCountOffline });
            Assert.Equal("Kiran Desai", db.getBuyerCompanyShipmentTB("9000000009").Single().CustName);
        }

        [Fact]
        public void SyncOutletDetailsStoresTheOutletItsDeductionsAndTaxes()
        {
            // Called without reading Result; only the stored outlet, tax fields and deductions are
            // checked.
            SyncOutletDetails.BackgroundWorker1_DoWork(null, new DoWorkEventArgs(null));
            BuyerCompanyShipmentTBPLWinow outlet = db.getMyOutlet();
            Assert.Equal("Vella Store Andheri, Mumbai, Maharashtra", outlet.outletName + ", " + outlet.cityName + ", " + outlet.stateName);
            Assert.Equal(new[] { "GST No 27AAPFU0939F1ZV", "PAN No AAPFU0939F" }, db.getOutletTax(outlet.sr).Select(t => t.fieldName + " " + t.fieldValueTxt));
            // Rows come back in table order, each as name, value and valueType.
            Assert.Equal(new[] { "Service Charge 5 0", "Packing 20 1" }, Rows("select taxName, taxValue, valueType from myCompanyDeductionTB"));
        }

        [Fact]
        public void MastersAreNotStoredWhenTheServerRefusesTheToken()
        {
            Setting("Loginkey", "T101-expired");
            Sync();
            SyncOutletDetails.BackgroundWorker1_DoWork(null, new DoWorkEventArgs(null));
            // Nothing is stored: every counter stays 0 and the outlet has no name.
            Assert.Equal(new[] { 0, 0, 0 }, new[] { db.getSyncTB().ProductOnPos, db.getSyncTB().TotalEmpCount, db.getSyncTB().TotalBuyerCountOffline });
            Assert.Null(db.getMyOutlet().outletName);
        }

        [Fact]
        public void InsertProductPostsThePendingBillsAndDeletesThemLocally()
        {
            // Two bills with distinct invoice numbers, both saved with the valid key.
            SaveBill("T-0001", Token);
            SaveBill("T-0002", Token);
            Assert.Equal("Success!", Upload());
            Assert.Equal(0, db.getPendingOrdersCount());

            List<billingNTBPL> bills = InvoiceList();
            // The server's order is not assumed, so the invoice numbers are sorted before
            // comparing.
            Assert.Equal(new[] { "T-0001", "T-0002" }, bills.Select(b => b.invoiceNumber).OrderBy(n => n));
            // The bill's server sr serves as billID to fetch the full invoice.
            ViewInvoicePL invoice = JsonConvert.DeserializeObject<ViewInvoicePL>(Get("viaGetInvoiceDetails", "billID", bills[0].sr.ToString()));
            Assert.Equal(bills[0].invoiceNumber, invoice.objBill.objBill.invoiceNumber);
            Assert.Equal("Neha Joshi 1050 1050", invoice.objBill.objBill.customerName + " " + invoice.objBill.objBill.ttBilAmt.ToString("G29") + " " + invoice.objBill.objBill.paidAmt.ToString("G29"));
            // The product code the server holds is the batch reference "RB-2401", not the barcode
            // from the bill line.
            Assert.Equal("Basmati Rice 5kg 2 RB-2401", string.Join(";", invoice.objBill.objPrds.Select(p => p.name + " " + p.qty.ToString("G29") + " " + p.ProductCode)));
            Assert.Equal(new[] { "CGST 25", "SGST 25" }, invoice.objBill.objTax.Select(t => t.taxName + " " + t.taxAmt.ToString("G29")));
            // A successful upload must be followed by a product sync, and the test waits for it.
            AssertSyncFollows();
        }

        [Fact]
        public void ABillTheServerAlreadyHoldsIsTakenAsUploaded()
        {
            SaveBill("T-0003", Token);
            Assert.Equal("Success!", Upload());
            AssertSyncFollows();
            // The same invoice number is saved again. The server's reply is a failure, yet the
            // bill leaves the pending list and the server still holds one bill.
            SaveBill("T-0003", Token);
            Assert.Equal("Failed! Invoice number already exists.", Upload());
            Assert.Equal(0, db.getPendingOrdersCount());
            Assert.Single(InvoiceList());
            AssertSyncFollows();
        }

        [Fact]
        public void ABillRefusedForAWrongTokenStaysPending()
        {
            // Saved with the refused key. The upload's reply is not checked; only the outcome is:
            // the bill stays pending and the server has none.
            SaveBill("T-0004", "T101-expired");
            Upload();
            Assert.Equal(1, db.getPendingOrdersCount());
            Assert.Empty(InvoiceList());
        }
    }
}
