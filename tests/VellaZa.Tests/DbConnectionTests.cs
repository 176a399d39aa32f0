/*
 * Tests DbConnection against a fresh SQLite file under a per-test folder. The upload tests run
 * InsertProduct's worker against an in-process HttpListener that records each request's path and
 * decoded form fields. BASE_URL and the two environment variables are process-wide, so they are
 * saved at construction and restored in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using WindowPosPL;
using Xunit;

namespace VellaZa.Tests
{
    /// <summary>Each test gets its own application-data folder, so DbConnection(1) starts a fresh database file.</summary>
    public class DbConnectionTests : IDisposable
    {
        /// <summary>
        /// A new folder for each test instance keeps the database files apart.
        /// </summary>
        private readonly string home = Path.Combine(Path.GetTempPath(), "vellaza-db-" + Guid.NewGuid().ToString("N"));
        private readonly string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string oldAppData = Environment.GetEnvironmentVariable("APPDATA");
        /// <summary>
        /// Saved because Upload points BASE_URL at the listener.
        /// </summary>
        private readonly string oldBaseUrl = CommonFunction.BASE_URL;
        private readonly DbConnection db;

        public DbConnectionTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Environment.SetEnvironmentVariable("APPDATA", home);
            // Stops the test before a database could be created in the real application-data
            // folder if the runtime ignored the variables.
            Assert.StartsWith(home, Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            db = new DbConnection(1);
        }

        public void Dispose()
        {
            CommonFunction.BASE_URL = oldBaseUrl;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            Environment.SetEnvironmentVariable("APPDATA", oldAppData);
            try { Directory.Delete(home, true); } catch (IOException) { }
        }

        /// <summary>
        /// Builds 43 strings with value(i) and passes them positionally to AddBillingTB by
        /// reflection. For example, i =&gt; "value " + i gives "value 0" … "value 42". The same
        /// array is returned so it can be compared with what gets posted.
        /// </summary>
        private static string[] SaveBill(DbConnection db, Func<int, string> value)
        {
            string[] values = Enumerable.Range(0, 43).Select(value).ToArray();
            int sr = (int)typeof(DbConnection).GetMethod("AddBillingTB").Invoke(db, values);
            Assert.True(sr > 0);
            return values;
        }

        /// <summary>
        /// Serves one loopback port: answers each request with reply(path) and returns every
        /// request's path and form fields. Runs the upload worker of InsertProduct against it.
        /// </summary>
        private static List<KeyValuePair<string, Dictionary<string, string>>> Upload(Func<string, string> reply, int requests)
        {
            // Binding port 0 picks a free port, and stopping the listener at once lets the
            // HttpListener take it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var seen = new List<KeyValuePair<string, Dictionary<string, string>>>();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // Serves exactly `requests` requests and then ends. If fewer arrive, the 20 s Wait
                // fails with a message that gives the count seen.
                Task server = Task.Run(() =>
                {
                    for (int i = 0; i < requests; i++)
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                        // '+' becomes a space before percent-decoding, as form encoding requires.
                        // ToDictionary throws on a repeated field name.
                        var form = body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('='))
                            .ToDictionary(p => Uri.UnescapeDataString(p[0].Replace('+', ' ')), p => Uri.UnescapeDataString(p[1].Replace('+', ' ')));
                        // Locked because the server task adds entries while the test thread can
                        // read the count for the failure message.
                        lock (seen) seen.Add(new KeyValuePair<string, Dictionary<string, string>>(ctx.Request.Url.AbsolutePath, form));
                        // The reply depends only on the request path and is sent as the UTF-8
                        // body.
                        byte[] answer = Encoding.UTF8.GetBytes(reply(ctx.Request.Url.AbsolutePath));
                        ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                        ctx.Response.Close();
                    }
                });
                // The listener's prefix is the root, so it catches the /WindowPOSApi/ paths the
                // worker builds from BASE_URL.
                CommonFunction.BASE_URL = "http://127.0.0.1:" + port + "/WindowPOSApi/";
                // Runs synchronously. The requests that follow an accepted bill are still counted,
                // because the server task is awaited afterwards.
                InsertProduct.BackgroundWorker1_DoWork(null, new DoWorkEventArgs(null));
                Assert.True(server.Wait(TimeSpan.FromSeconds(20)), "expected " + requests + " request(s), got " + seen.Count);
            }
            return seen;
        }

        [Fact]
        public void SavedBillIsPendingAndUploadedColumnForColumn()
        {
            // Each value contains " & é", so the check covers form escaping of '&' and non-ASCII
            // text.
            string[] values = SaveBill(db, i => "value " + i + " & é");
            Assert.Equal(1, db.getPendingOrdersCount());

            // Only one request is expected, because a failed reply triggers no follow-up sync.
            var posted = Upload(path => "Failed! Try again.", 1);

            Assert.Equal("/WindowPOSApi/generateOrder", posted[0].Key);
            // The posted field names are AddBillingTB's parameter names, except BillDate, which is
            // posted as billDt. The name sets are compared first, then each value by position.
            string[] names = typeof(DbConnection).GetMethod("AddBillingTB").GetParameters().Select(p => p.Name == "BillDate" ? "billDt" : p.Name).ToArray();
            Assert.Equal(names.OrderBy(n => n), posted[0].Value.Keys.OrderBy(n => n));
            for (int i = 0; i < names.Length; i++)
                Assert.Equal(values[i], posted[0].Value[names[i]]);
            // A reply other than success leaves the bill for the next run.
            Assert.Equal(1, db.getPendingOrdersCount());
        }

        [Fact]
        public void AcceptedBillAndItsOfflineCustomerAreDeleted()
        {
            // Two offline customers with distinct shop names, one for each bill.
            db.InsertBuyerCompanyShipmentOfflineTB("Shop One", "1 Road", "India", "Goa", "Panaji", "", "", "403001", "", "Asha", "9800000001", "a@shop.in");
            db.InsertBuyerCompanyShipmentOfflineTB("Shop Two", "2 Road", "India", "Goa", "Panaji", "", "", "403001", "", "Ravi", "9800000002", "r@shop.in");
            // Index 5 carries the shop name that ties each bill to an offline customer, and index
            // 24 the invoice number.
            SaveBill(db, i => i == 5 ? "Shop One" : i == 24 ? "INV-1" : "x");
            SaveBill(db, i => i == 5 ? "Shop Two" : i == 24 ? "INV-2" : "x");

            // The first bill is accepted, the second refused; an accepted bill then starts a product sync.
            int bills = 0;
            // The first generateOrder gets "Success!" and the second "Failed!". The follow-up sync
            // request gets an empty body, which makes three requests in all.
            var posted = Upload(path => path.EndsWith("generateOrder") ? (bills++ == 0 ? "Success!" : "Failed!") : "", 3);

            Assert.Equal(new[] { "/WindowPOSApi/generateOrder", "/WindowPOSApi/generateOrder", "/WindowPOSApi/viasyncProductAll" }, posted.Select(p => p.Key));
            // Only the refused bill stays pending, and only its offline customer remains.
            Assert.Equal(1, db.getPendingOrdersCount());
            Assert.Equal(new[] { "Shop Two" }, db.getBuyerCompanyShipmentTB("Shop").Select(a => a.outletName));
        }

        [Fact]
        public void OfflineLoginAcceptsASyncedEmployeesPasswordOnly()
        {
            // Two synced employees with different passwords, so a password valid for one login
            // cannot open the other.
            db.AddEmployeeTB(new List<AutoFillUserInfoCls>
            {
                new AutoFillUserInfoCls { UserID = 7, Name = "Asha", Mobile = "9800000001", LoginID = "asha@shop.in", Password = "s3cret" },
                new AutoFillUserInfoCls { UserID = 8, Name = "Ravi", Mobile = "9800000002", LoginID = "ravi@shop.in", Password = "other" }
            });

            AutoFillUserInfoCls ok = db.getEmpLoyeeCalid("asha@shop.in", "s3cret");
            Assert.Equal(7, ok.UserID);
            Assert.Equal("Asha", ok.Name);
            Assert.Equal("asha@shop.in", ok.LoginID);
            // A wrong password or an unknown login still returns an object, with UserID 0, rather
            // than null.
            Assert.Equal(0, db.getEmpLoyeeCalid("asha@shop.in", "other").UserID);
            Assert.Equal(0, db.getEmpLoyeeCalid("nobody@shop.in", "s3cret").UserID);
        }

        [Fact]
        public void SyncCountersRoundTripAndKeepTheSyncDates()
        {
            // Before any sync the date is an empty string and the counters are 0.
            ProductSyncCountPL before = db.getSyncTB();
            Assert.Equal("", before.LastSyncDate);
            Assert.Equal(0, before.Product);

            db.UpdateLastSync("2026-12-14 07:00");
            // From the assertions below, 120, 4, 55 and 9 land in Product, Employee,
            // availableStock and buyerCount.
            db.InsertSyncTb(3, 120, 4, 55, 9);
            db.AddEmployeeTB(new List<AutoFillUserInfoCls> { new AutoFillUserInfoCls { UserID = 1, Name = "A" } });

            ProductSyncCountPL pl = db.getSyncTB();
            Assert.Equal(120, pl.Product);
            Assert.Equal(4, pl.Employee);
            Assert.Equal(55, pl.availableStock);
            Assert.Equal(9, pl.buyerCount);
            // The sync date written earlier survives InsertSyncTb. TotalEmpCount counts the stored
            // employee rows (1), and ProductOnPos counts product rows (0).
            Assert.Equal("2026-12-14 07:00", pl.LastSyncDate);
            Assert.Equal("", pl.LastSyncDateParty);
            Assert.Equal(1, pl.TotalEmpCount);
            Assert.Equal(0, pl.ProductOnPos);
        }

        [Fact]
        public void LoginPrinterAndOtherSettingsKeepEachOthersValues()
        {
            // Each call changes only its own columns. The last call replaces the billing-number
            // list "8,18" with "8" while keeping the bill type 2 and the print flags written in
            // between.
            db.InsertSettingsTBAll(1, "8,18");
            db.InsertPrintSettingsTB(1, 1);
            db.InsertSettingsTB(2, 0);
            db.InsertSettingsTBAll(1, "8");

            int billType, salePerson, autoPrint, kotPrint;
            db.getSettingsTB(out billType, out salePerson, out autoPrint, out kotPrint);
            Assert.Equal(new[] { 2, 1, 1, 1 }, new[] { billType, salePerson, autoPrint, kotPrint });
            Assert.Equal("8", db.getSettingsTBAll().allowPOSBillingNumbers);
        }

        [Fact]
        public void ProductTaxIsChosenByOutletAndCustomerState()
        {
            // One product carries both the intra-state pair and IGST, so the state comparison
            // decides which taxes come back.
            var taxes = new List<ProductTaxPL>
            {
                new ProductTaxPL { taxName = "CGST", taxPercent = 9m },
                new ProductTaxPL { taxName = "SGST", taxPercent = 9m },
                new ProductTaxPL { taxName = "IGST", taxPercent = 18m }
            };
            db.AddUsers(new List<ProductPL>
            {
                new ProductPL { ProdID = 11, ProductName = "Tea", HsnSac = "0902", objPrdTax = taxes },
                new ProductPL { ProdID = 12, ProductName = "Salt", objPrdTax = new List<ProductTaxPL> { new ProductTaxPL { taxName = "IGST", taxPercent = 5.5m } } }
            }, 1);

            // Same state, or an empty customer state, gives CGST + SGST. A different customer
            // state gives IGST alone, with the product's HSN/SAC attached.
            Assert.Equal(new[] { "CGST 9", "SGST 9" }, db.getProductTax(11, "Goa", "Goa").Select(t => t.taxName + " " + t.taxPercent.ToString("G29")).OrderBy(s => s));
            Assert.Equal(new[] { "CGST 9", "SGST 9" }, db.getProductTax(11, "Goa", "").Select(t => t.taxName + " " + t.taxPercent.ToString("G29")).OrderBy(s => s));
            Assert.Equal(new[] { "IGST 18" }, db.getProductTax(11, "Goa", "Kerala").Select(t => t.taxName + " " + t.taxPercent.ToString("G29")));
            Assert.Equal("0902", db.getProductTax(11, "Goa", "Kerala")[0].HsnSac);
            // A product that has only IGST gets it for an inter-state sale, with its fractional
            // rate kept.
            Assert.Equal(5.5m, db.getProductTax(12, "Goa", "Kerala")[0].taxPercent);
        }

        [Fact]
        public void BillingProductSearchFindsByNameCodeOrTag()
        {
            db.AddUsers(new List<ProductPL>
            {
                new ProductPL { ProdID = 21, ProductName = "Green Tea", ProductCode = "GT01", NetAmt = "120", MRP = "150" },
                new ProductPL { ProdID = 22, ProductName = "Ring", ProductCode = "RG01", NetAmt = "900", MRP = "1000" }
            }, 1);
            db.AddProductTags(new List<productWithTagsTBPL> { new productWithTagsTBPL { sr = 5, productID = 22, tagNumber = "RG01-0007", sellRate = 950m, narration = "size 7" } });

            // Name search ignores case, an empty search returns every product, and code lookup
            // ignores case too.
            Assert.Equal(new[] { "Green Tea" }, db.getProductLst("tea").Select(p => p.ProductName));
            Assert.Equal(2, db.getProductLst("").Count);
            Assert.Equal("120", db.getProductByCode("gt01").Single().NetAmt);
            // A tag number finds its product with the tag's values: the tag number as stkRefSr,
            // the tag's sell rate as NetAmt, its narration, and the tag sr as productBatchTBSr. An
            // unknown tag gives an empty list.
            ProductPL tagged = db.getProductByCode("RG01-0007").Single();
            Assert.Equal(new object[] { 22, "RG01-0007", "950", "size 7", 5 }, new object[] { tagged.ProdID, tagged.stkRefSr, tagged.NetAmt, tagged.Narration, tagged.productBatchTBSr });
            Assert.Empty(db.getProductByCode("RG01-0008"));
        }
    }
}
