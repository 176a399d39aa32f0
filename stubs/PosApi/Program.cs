// STAND-IN for the vendor's web API (WindowPOSApi), for development and tests only; it is not the vendor's server.
// Serves every endpoint VellaZa calls, computed from data.json beside it and the bills posted to generateOrder (kept in memory).
// CheckLoginPOSN always answers LoginIntStatus 2 (no licence). Start: dotnet run --project stubs/PosApi -- --urls http://127.0.0.1:5080
// Beside the web API an FTP server takes the day-end uploads, on the port of data.json's FtpUrl, into the folder dayend/ beside this stand-in.
using System.Globalization;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using FubarDev.FtpServer;
using FubarDev.FtpServer.AccountManagement;
using FubarDev.FtpServer.FileSystem.DotNet;

// Answers the client's /WindowPOSApi calls from data.json, read once at start, and from the bills
// posted to generateOrder, all held only in memory, so a restart drops every bill, OTP, day-end
// flag and buyer added since. The middleware's one-slot semaphore lets one HTTP request run at a
// time, so no handler reads the shared lists while another changes them. Most handlers first match
// Userid and Tokenkey against data.json's users and answer empty or failure text otherwise. Stock
// is worked out on each call: opening stock minus sold quantities plus returned and purchased
// ones. The FTP host is started before app.Run, which blocks.
var CI = CultureInfo.InvariantCulture;
var jo = new JsonSerializerOptions { PropertyNamingPolicy = null, IncludeFields = true };
var db = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), jo);
var bills = new List<Bill>();
var otps = new Dictionary<string, string>();
var dayEnded = new HashSet<string>();
var gate = new SemaphoreSlim(1);
int[] saleTypes = { 0, 3, 6, 8 }, returnTypes = { 18, 29 };

var ftpUri = new Uri(db.outlet.ftp.FtpUrl);
var dayendDir = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "dayend")).FullName;
var builder = WebApplication.CreateBuilder(args);
builder.Services.AddFtpServer(f => f.UseDotNetFileSystem());
builder.Services.Configure<FtpServerOptions>(o => { o.ServerAddress = ftpUri.Host; o.Port = ftpUri.Port; });
builder.Services.Configure<DotNetFileSystemOptions>(o => o.RootPath = dayendDir);
builder.Services.AddSingleton<IMembershipProvider>(new FtpLogin(db.outlet.ftp));
var app = builder.Build();
app.Use(async (ctx, next) => { await gate.WaitAsync(); try { await next(); } finally { gate.Release(); } });
var api = app.MapGroup("/WindowPOSApi");

string Q(HttpRequest r, string k) => r.Query[k].ToString().Trim();
User Auth(HttpRequest r) => db.users.FirstOrDefault(u => u.Userid == Q(r, "Userid") && u.Tokenkey == Q(r, "Tokenkey"));
IResult J(object o) => Results.Json(o, jo);
IResult T(string s) => Results.Text(s);
IResult Denied() => T("");
IResult DeniedText() => T("Failed! Invalid user or token.");
decimal Dec(string s) => decimal.TryParse(s, NumberStyles.Any, CI, out var d) ? d : 0;
DateTime? Day(string s) => DateTime.TryParse(s, CI, DateTimeStyles.None, out var d) ? d : null;
bool Has(string s, string q) => q == "" || (s ?? "").Contains(q, StringComparison.OrdinalIgnoreCase);
DateTime Today() => DateTime.Now.Date;

IEnumerable<Bill> Range(HttpRequest r)
{
    var f = Day(Q(r, "fromDate"))?.Date ?? DateTime.MinValue;
    var t = Day(Q(r, "toDate"))?.Date ?? DateTime.MaxValue.Date;
    return bills.Where(b => b.billDate.Date >= f && b.billDate.Date <= t);
}
bool Sale(Bill b) => saleTypes.Contains(b.billType);
bool Ret(Bill b) => returnTypes.Contains(b.billType);
// A purchase (12) brings its lines in, as a return does; it counts in no sale or return report.
bool Pur(Bill b) => b.billType == 12;
bool In(Bill b) => Ret(b) || Pur(b);
decimal Moved(Func<Bill, bool> which, Func<Line, bool> line) =>
    bills.Where(which).Sum(b => (Sale(b) ? 1 : In(b) ? -1 : 0) * b.lines.Where(line).Sum(l => l.qty));
decimal Stock(Prod p, DateTime? upTo = null) => p.openingStock - Moved(b => upTo == null || b.billDate < upTo, l => l.productID == p.ProdID);
decimal TagLeft(Tag t) => t.qty - Moved(_ => true, l => l.stkRefSr == t.tagNumber);
DateTime? Since(HttpRequest r) => Day(Q(r, "LastSyncDate"));

// The payments of a bill by mode: the split list when pType is 22, else one payment of paidAmt.
List<(short pType, decimal amount)> Pays(Bill b) => b.pType == 22 ? b.pays.Select(p => (p.pType, p.amount)).ToList() : new() { (b.pType, b.N("paidAmt")) };
string Mode(short p) => p == 1 ? "cash" : p is 6 or 9 ? "card" : p == 21 ? "wallet" : p == 28 ? "icici" : p == 29 ? "credit" : p is 0 or 24 or 25 or 27 ? "" : "bank";
decimal ByMode(IEnumerable<Bill> bs, string mode) => bs.SelectMany(Pays).Where(p => Mode(p.pType) == mode).Sum(p => p.amount);

object ProductRow(Prod p)
{
    string Tax(string n) => (p.taxes.FirstOrDefault(t => t.taxName == n)?.taxPercent ?? 0).ToString(CI);
    return new
    {
        p.ProdID, p.ProductName, p.ProductCode, p.HsnSac, p.UnitType, MRP = p.MRP.ToString(CI), NetAmt = p.NetAmt.ToString(CI),
        availableStock = (int)Stock(p), p.ItemType, Narration = "", Cgst = Tax("CGST"), Sgst = Tax("SGST"), Igst = Tax("IGST"), p.category, p.subCategory,
        objPrdTax = p.taxes.Select(t => new { productID = p.ProdID.ToString(), t.taxName, t.taxPercent, t.taxFor, p.HsnSac, p.UnitType })
    };
}
object TagRow(Prod p, Tag t) => new
{
    t.sr, productID = p.ProdID, productName = p.ProductName, t.tagNumber, tagNumberCount = (int)TagLeft(t), t.sellRate, t.buyRate, t.narration,
    t.isNotApproved, t.grossWeight, t.grossWeightUnit, t.netWeight, t.netWeightUnit
};
IEnumerable<object> Tags(IEnumerable<Prod> ps, string q = "") => ps.SelectMany(p => p.tags.Where(t => TagLeft(t) > 0 && Has(t.tagNumber, q)).Select(t => TagRow(p, t)));
object AddressRow(Addr a)
{
    var c = db.customers.FirstOrDefault(c => db.refs.Any(x => x.BuyerCompanyShipmentTBSr == a.sr && x.customerSr == c.CUSTOMERTBSr));
    return new { a.sr, a.outletName, a.shipmentAddress, a.cityName, a.stateName, a.pincode, a.fieldValueTxt, a.category, CustName = c?.name, CustMobile = c?.Mobile, CustEmail = c?.EmailID };
}
object ContactRow(Cust c) => new { c.CUSTOMERTBSr, c.Mobile, c.name, c.EmailID };
object EmpRow(Emp e) => new { e.UserID, e.Name, e.Mobile, e.LoginID, e.designation, e.Password };

object Sync(HttpRequest r, bool products, bool buyers, bool emps)
{
    var s = Since(r);
    bool New(DateTime m) => s == null || m >= s;
    var ps = products ? db.products.Where(p => New(p.modified)).ToList() : new();
    var adr = buyers ? db.addresses.Where(a => New(a.modified)).ToList() : new();
    var cs = buyers ? db.customers.Where(c => New(c.modified)).ToList() : new();
    return new
    {
        ojbStorLst = ps.Select(ProductRow), objTaglist = Tags(ps), objAddress = adr.Select(AddressRow), objcontact = cs.Select(ContactRow),
        objRef = db.refs.Where(x => adr.Any(a => a.sr == x.BuyerCompanyShipmentTBSr) || cs.Any(c => c.CUSTOMERTBSr == x.customerSr)),
        objEmp = emps ? db.employees.Where(e => New(e.modified)).Select(EmpRow) : Enumerable.Empty<object>()
    };
}

string Csv<TRow>(IEnumerable<TRow> rows)
{
    var props = (rows.FirstOrDefault()?.GetType() ?? typeof(TRow)).GetProperties();
    var sb = new StringBuilder(string.Join(",", props.Select(p => p.Name))).Append('\n');
    foreach (var row in rows)
        sb.Append(string.Join(",", props.Select(p => Convert.ToString(p.GetValue(row) is DateTime d ? d.ToString("dd-MMM-yyyy HH:mm", CI) : p.GetValue(row), CI)?.Replace(",", " ")))).Append('\n');
    return sb.ToString();
}
IResult Report<TRow>(HttpRequest r, List<TRow> rows, object reply) => Q(r, "cmd") == "Download" ? T(Csv(rows)) : J(reply);
List<TRow> Sort<TRow>(string sortBy, List<TRow> rows, Func<TRow, decimal> amt, Func<TRow, decimal> cnt) => sortBy switch
{
    "2" => rows.OrderBy(amt).ToList(), "3" => rows.OrderByDescending(cnt).ToList(), "4" => rows.OrderBy(cnt).ToList(), _ => rows.OrderByDescending(amt).ToList()
};
string Buyer(Bill b) => b.S("keyCmpName") != "" ? b.S("keyCmpName") : b.S("customerName");
string EmpName(string id) => db.employees.FirstOrDefault(e => e.UserID.ToString() == id)?.Name ?? id;

// Top lists: rows of (name, qty, amount) from the sold (or returned) lines in range.
IResult TopLines(HttpRequest r, Func<Bill, bool> which, Func<Line, string> key)
{
    var q = Q(r, "buyerTxt");
    var rows = Range(r).Where(which).SelectMany(b => b.lines).Where(l => Has(key(l), q)).GroupBy(key)
        .Select(g => new { name = g.Key, ttQty = g.Sum(l => l.qty), ttAmt = g.Sum(l => l.amt - l.disAmt + l.ttTxAmt) }).ToList();
    rows = Sort(Q(r, "SortBy"), rows, x => x.ttAmt, x => x.ttQty);
    return Report(r, rows, new { objtopsellingproduct = rows.Select(x => new { x.name, x.ttQty, x.ttAmt }), totalQuantity = rows.Sum(x => x.ttQty), totalAmount = rows.Sum(x => x.ttAmt) });
}
string Category(int id) => db.products.FirstOrDefault(p => p.ProdID == id)?.category ?? "";

object BillHead(Bill b) => new
{
    b.sr, b.billDate, b.billType, invoiceNumber = b.S("InVoiceNo"), cmpName = db.outlet.outletName, storeName = db.outlet.outletName,
    customerName = b.S("customerName"), keyCmpName = b.S("keyCmpName"), mobile = b.S("customerMobile"), paidAmt = b.N("paidAmt"), tdsAmt = b.N("tdsAmt"),
    ttBilAmt = b.N("ttBilAmt"), balnceAmt = b.N("ttBilAmt") - b.N("paidAmt") - b.N("tdsAmt"), proQuant = b.lines.Sum(l => l.qty), ConfirmedQty = 0m, notConfirmedQty = 0m,
    // The party buys from the outlet, except on a purchase, where the party is the seller.
    keyCmpShipmentSr = Pur(b) ? db.outlet.sr : b.shp, BuyerCompanyShipmentTBSr = Pur(b) ? b.shp : db.outlet.sr
};
IEnumerable<Bill> InvoiceFilter(HttpRequest r)
{
    var q = Q(r, "buyerTxt"); var t = Q(r, "Billtype");
    return Range(r).Where(b => (t == "" || b.billType.ToString() == t) && (Has(Buyer(b), q) || Has(b.S("customerMobile"), q) || Has(b.S("InVoiceNo"), q))).OrderByDescending(b => b.billDate);
}
IResult Outstanding(HttpRequest r, bool issuedByUs)
{
    var q = Q(r, "buyerTxt");
    // What is owed to the outlet (its unpaid sales), or what it owes (its unpaid purchases), by party and date, or as SortBy asks.
    var bs = Range(r).Where(b => (issuedByUs ? Sale(b) : Pur(b)) && b.N("ttBilAmt") - b.N("paidAmt") - b.N("tdsAmt") > 0 && Has(Buyer(b), q))
        .OrderBy(b => b.shp).ThenBy(b => b.billDate).ToList();
    if (Q(r, "SortBy") != "") bs = Sort(Q(r, "SortBy"), bs, b => b.N("ttBilAmt"), b => b.lines.Sum(l => l.qty));
    var rows = bs.Select(BillHead).ToList();
    return Report(r, rows, new { objBillLst = rows });
}

object DayEnd(string user, DateTime day)
{
    var o = db.outlet;
    var bs = bills.Where(b => b.billDate.Date == day && b.S("cBy") == user).ToList();
    var sales = bs.Where(Sale).ToList(); var rets = bs.Where(Ret).ToList();
    var outs = db.cash.Where(c => c.CashType == 2 && c.CreateDt.Date == day).ToList();
    object Dep(Cash c) => new { c.AccountNo, c.accountName, c.DepositAmount };
    var cashIn = CashRows(user).Where(c => c.CreateDt < day.AddDays(1)).Sum(c => c.CashType is 1 or 3 ? c.DepositAmount : -c.DepositAmount);
    var sum = new
    {
        date = day, totalbill = (decimal)sales.Count, totalbillQty = sales.Sum(b => b.lines.Sum(l => l.qty)), ttBilAmt = sales.Sum(b => b.N("ttBilAmt")),
        cash = ByMode(sales, "cash"), Card = ByMode(sales, "card"), Wallet = ByMode(sales, "wallet"), Banktransfer = ByMode(sales, "bank"), ICICIPay = ByMode(sales, "icici"),
        totalbillOut = (decimal)rets.Count, totalbillQtyOut = rets.Sum(b => b.lines.Sum(l => l.qty)), ttBilAmtOut = rets.Sum(b => b.N("ttBilAmt")),
        CashReturn = ByMode(rets, "cash"), CardVoid = ByMode(rets, "card"), WalletRefund = ByMode(rets, "wallet"), BankRefund = ByMode(rets, "bank"),
        DepositCount = (decimal)outs.Count, DepositAmt = outs.Sum(c => c.DepositAmount), CashInhand = o.openingCash + cashIn
    };
    return new
    {
        o.outletName, o.shippingAddress, o.location, o.cityName, o.stateName, o.pincode, o.OutletLogo,
        sum.totalbill, sum.totalbillQty, sum.ttBilAmt, sum.cash, sum.Card, sum.Wallet, sum.Banktransfer, sum.ICICIPay, sum.totalbillOut, sum.totalbillQtyOut, sum.ttBilAmtOut,
        sum.CashReturn, sum.CardVoid, sum.WalletRefund, sum.BankRefund, sum.DepositCount, sum.DepositAmt, sum.CashInhand,
        objBankDepositlst = outs.Where(c => c.kind == "bank").Select(Dep), objpersonlst = outs.Where(c => c.kind == "person").Select(Dep), objExpenselst = outs.Where(c => c.kind == "expense").Select(Dep),
        o.ftp.isFtpOn, o.ftp.FtpUrl, o.ftp.UserName, o.ftp.Password, FileName = $"DayEnd_{user}_{day:yyyyMMdd}.csv", ReportStr = Csv(new[] { sum })
    };
}
// Cash movements: the data file's cash entries and the cash part of every sale (in) and return (out).
List<Cash> CashRows(string user) => db.cash.Concat(bills.Where(b => b.S("cBy") == user && (Sale(b) || Ret(b))).Select(b => new Cash
{
    sr = b.sr, CashType = Sale(b) ? 3 : 4, billType = b.billType.ToString(), DepositAmount = Pays(b).Where(p => Mode(p.pType) == "cash").Sum(p => p.amount),
    outletName = Buyer(b), payMode = "Cash", remarks = b.S("InVoiceNo"), CreateDt = b.billDate
}).Where(c => c.DepositAmount != 0)).OrderBy(c => c.CreateDt).ToList();

// The amount in words, as the program's own offline view writes it under the currency name: "One Thousand Fifty ".
string Words(long n) => n < 20 ? new[] { "", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" }[n]
    : n < 100 ? new[] { "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" }[n / 10 - 2] + " " + Words(n % 10) : n < 1000 ? Words(n / 100) + " Hundred " + Words(n % 100)
    : n < 100000 ? Words(n / 1000) + " Thousand " + Words(n % 1000) : n < 10000000 ? Words(n / 100000) + " Lakh " + Words(n % 100000) : Words(n / 10000000) + " Crore " + Words(n % 10000000);
string InWords(decimal d) => string.Concat(Words((long)Math.Round(Math.Abs(d))).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(w => w + " "));

object InvoiceView(Bill b)
{
    var o = db.outlet;
    var prds = b.lines.Select((l, i) =>
    {
        var gross = Math.Round(l.rat + (l.disPer > 0 ? l.rat * l.ttTxPer / 100 : l.qty == 0 ? 0 : l.ttTxAmt / l.qty));
        return new
        {
            sr = i + 1, l.productID, name = l.productName, HsnSac = l.hsnSac, l.narration, netRate = l.rat, l.qty, netAmt = l.amt, l.disAmt, l.disPer, ttTaxAmt = l.ttTxAmt,
            ttTaxPer = l.ttTxPer, l.unit, ProductCode = l.stkRefSr != "" ? l.stkRefSr : l.ProductCode, tagNumber = l.stkRefSr, grossAmt = gross,
            MRPdisAmt = l.disPer > 0 ? gross * l.qty * l.disPer / 100 : 0, isOthChrgs = 0, isComboPrd = false, itemCode = l.ProductCode, PromoDiscount = l.PromoPer, ImgUrl = "", expQty = l.qty, ttQty = l.qty
        };
    }).ToList();
    JsonArray Arr(string k) { try { return JsonNode.Parse(b.S(k))?["json"]?.AsArray() ?? new(); } catch { return new(); } }
    string V(JsonNode n, string k) => n?[k]?.ToString() ?? "";
    var ship = db.addresses.FirstOrDefault(a => a.sr == b.shp);
    // The outlet's state code (the first two characters of its GSTIN), which the invoice views print as "State Code -" on the seller's line.
    var stateCode = o.fieldValueTxt.Length > 2 ? o.fieldValueTxt[..2] : "";
    var bill = new
    {
        b.sr, invoiceNumber = b.S("InVoiceNo"), PosReceiptId = b.S("InVoiceNo"), b.billDate, cDt = b.received, dueDate = b.billDate, paymentDate = b.billDate, b.billType, b.pType,
        customerName = b.S("customerName"), mobile = b.S("customerMobile"), email = b.S("customerEmail"), countryCode = b.S("countryCode"), keyCmpName = b.S("keyCmpName"), gstNo = stateCode,
        keyCmpShipmentSr = b.shp, BuyerCompanyShipmentTBSr = o.sr, keyCmpCategory = ship?.category ?? "POS Individual",
        cmpName = o.outletName, cmpAddress = o.shippingAddress, cmpLocation = o.location, cmpCity = o.cityName, cmpState = o.stateName, cmpPinCode = o.pincode,
        cmpContactNo = o.helpLineNo, cmpEmail = o.billingEmailID, MycmpLogo = o.OutletLogo, termsNConditions = o.termsNConditions,
        grossAmt = b.N("grossAmt"), ttBilAmt = b.N("ttBilAmt"), payAmt = b.N("payAmt"), taxPercent = b.N("taxPercent"), taxAmt = b.N("taxAmt"), othChargesAmt = b.N("othChargesAmt"),
        paidAmt = b.N("paidAmt"), tdsAmt = b.N("tdsAmt"), tdsPer = b.N("tdsPer"), netAmt = b.N("netAmt"), NetAmount = b.N("netAmt"), raoundOffAmt = b.N("raoundOffAmt"),
        balnceAmt = b.N("ttBilAmt") - b.N("paidAmt") - b.N("tdsAmt"), reverseAmt = 0m, billRemarks = b.S("billRemarks"), payRemarks = b.S("PaymentRemarks"),
        issuedByName = EmpName(b.S("cBy")), assignTo = int.TryParse(b.S("sBy"), out var s) ? s : 0, assignToName = EmpName(b.S("sBy")),
        assignToMobile = db.employees.FirstOrDefault(e => e.UserID.ToString() == b.S("sBy"))?.Mobile ?? "", assignToLoginID = db.employees.FirstOrDefault(e => e.UserID.ToString() == b.S("sBy"))?.LoginID ?? "",
        WordAmt = InWords(b.N("ttBilAmt")), CURRENCYNAME = "INDIAN RUPEE", CURRENCYSYMBOL = "₹", EwayBillNo = "", buyerOrderNo = "", hideInvcProdHsnTaxLst = false, stateCode
    };
    var adr = new List<object> { new { billAdrsType = 1, name = b.S("keyCmpName") != "" ? b.S("keyCmpName") : b.S("customerName"), address1 = b.S("keyCmpAdress"), location = b.S("keyCmpLocation"), city = b.S("keyCmpCity"), state = b.S("keyCmpState"), pinCode = b.S("keyCmpPincode"), gstNo = b.S("gstNo") } };
    if (b.S("DelAddress") != "") adr.Add(new { billAdrsType = 2, name = b.S("customerName"), address1 = b.S("DelAddress"), location = "", city = b.S("DelCity"), state = b.S("DelState"), pinCode = b.S("DelPincode"), gstNo = "" });
    return new
    {
        invoiceName = "", o.showContactInfoType, TTPrdDisAmt = prds.Sum(p => p.disAmt), TTPrdDisAmtMRP = prds.Sum(p => p.MRPdisAmt),
        objBill = new
        {
            objBill = bill, objPrds = prds,
            objPrdTxs = Arr("prodtTaxJsn").Select(n => new { productID = (int)Dec(V(n, "productID")), productNm = V(n, "productName"), HsnSac = V(n, "hsnSac"), taxName = V(n, "taxName"), taxPer = Dec(V(n, "taxPer")), taxAmt = Dec(V(n, "taxAmt")), netRate = Dec(V(n, "netRate")), qty = Dec(V(n, "qty")), disPer = Dec(V(n, "disPer")) }),
            objTax = Arr("allTaxJsn").Select(n => new { taxName = V(n, "taxName"), taxPercent = Dec(V(n, "taxPer")), taxAmt = Dec(V(n, "taxAmt")), taxType = (short)Dec(V(n, "taxType")) }),
            objShpAdr = adr,
            objrcpt = b.N("paidAmt") == 0 ? new List<object>() : new List<object> { new { RcpNo = b.sr, billType = (short)2, b.pType, PaidAmt = b.N("paidAmt"), TDSAmt = b.N("tdsAmt"), cdt = b.billDate } },
            objrcptPayMod = Pays(b).Select(p => new { p.pType, Amount = p.amount, PaymentMode = b.pays.FirstOrDefault(x => x.pType == p.pType)?.name ?? "", ReferenceNo = b.pays.FirstOrDefault(x => x.pType == p.pType)?.reference ?? "" }),
            objTxNumbers = o.objTax.Select(t => new { taxname = t.fieldName, taxNumber = t.fieldValueTxt }),
            // The buyer's tax numbers, which InvoiceDetails lists under the buyer: the bill's GSTIN.
            objBranchTaxNum = b.S("gstNo") == "" ? new List<object>() : new List<object> { new { fieldName = "GST No", fieldValue = b.S("gstNo"), taxNumFor = 1 } },
            objDispatch = new { dispatchByType = 0, ewayNo = "" },
            objRvrseBillLst = bills.Where(x => Ret(x) && x.S("DraftInvoiceSr") == b.sr.ToString()).Select(BillHead)
        }
    };
}

// Login and licence: the licence check always refuses.
api.MapGet("CheckLoginPOSN", (HttpRequest r) =>
{
    var e = db.employees.FirstOrDefault(x => x.LoginID.Equals(Uri.UnescapeDataString(Q(r, "EmailId")), StringComparison.OrdinalIgnoreCase) && x.Password == Uri.UnescapeDataString(Q(r, "Password")));
    return J(new { LoginIntStatus = 2, LoginSuccess = false, isIPAddresLogin = true, Userid = e?.UserID ?? 0, Name = e?.Name ?? "", LoginID = e?.LoginID ?? "", Mobile = e?.Mobile ?? "" });
});
api.MapGet("SendOTP", (HttpRequest r) =>
{
    var u = db.users.FirstOrDefault(x => x.Userid == Q(r, "UserId"));
    if (u == null) return T("Failed! Unknown user.");
    otps[u.Userid] = Random.Shared.Next(100000, 1000000).ToString();
    Console.WriteLine($"OTP for user {u.Userid}: {otps[u.Userid]}");
    return T($"OTP sent to {u.Mobile}");
});
api.MapGet("SubmitOTP", (HttpRequest r) =>
{
    var id = Q(r, "UserId");
    if (!otps.TryGetValue(id, out var otp) || otp != Q(r, "OTP")) return T("Failed! Invalid OTP.");
    otps.Remove(id);
    return T("Success!");
});
// The update: AppUrl on the host the request came to, and a file at that path for Login's update popup to download.
api.MapGet("GetAppversion", (HttpRequest r) => J(new { db.app.versionCode, db.app.updateType, AppUrl = $"{r.Scheme}://{r.Host}{db.app.AppUrl}" }));
app.MapGet(db.app.AppUrl, () => Results.File(Encoding.UTF8.GetBytes("Stand-in update file of stubs/PosApi: it installs nothing.\n"), "application/octet-stream", Path.GetFileName(db.app.AppUrl)));

// Master data and sync.
api.MapGet("viaGetOutletDetails", (HttpRequest r) =>
{
    var u = Auth(r); if (u == null) return Denied();
    var o = db.outlet;
    return J(new { o.sr, o.outletName, o.shippingAddress, o.location, o.cityName, o.stateName, o.pincode, o.fieldValueTxt, o.helpLineNo, o.billingEmailID, o.termsNConditions, o.OutletLogo, o.isEditRate, isDayEnded = dayEnded.Contains(u.Userid), TodayDate = DateTime.Now, o.objDeduc, o.objTax });
});
api.MapGet("viasyncProductCount", (HttpRequest r) =>
{
    if (Auth(r) == null) return Denied();
    var s = Since(r);
    return J(new { Product = db.products.Count, Employee = db.employees.Count, buyerCount = db.addresses.Count, availableStock = (int)db.products.Sum(p => Stock(p)), isSyncRequired = db.products.Any(p => s == null || p.modified >= s) });
});
api.MapGet("viasyncProductInd", (HttpRequest r) => Auth(r) == null ? Denied() : J(Sync(r, true, false, false)));
api.MapGet("viasyncEmployee", (HttpRequest r) => Auth(r) == null ? Denied() : J(Sync(r, false, false, true)));
api.MapGet("viasyncBuyer", (HttpRequest r) => Auth(r) == null ? Denied() : J(Sync(r, false, true, false)));
api.MapGet("viasyncProductAll", (HttpRequest r) => Auth(r) == null ? Denied() : J(Sync(r, true, true, true)));
api.MapGet("viasyncProduct", (HttpRequest r) => Auth(r) == null ? Denied() : J(new { ojbStorLst = db.products.Where(p => Has(p.ProductName, Q(r, "Search")) || Has(p.ProductCode, Q(r, "Search"))).Select(ProductRow) }));
api.MapGet("viaSyncProductBatchSerialLst", (HttpRequest r) => Auth(r) == null ? Denied()
    : J(Tags(db.products.Where(p => p.ProdID.ToString() == Q(r, "productID")), Q(r, "searchTxt"))));
api.MapGet("viaGetProductByBarCode", (HttpRequest r) =>
{
    if (Auth(r) == null) return Denied();
    var p = db.products.FirstOrDefault(p => p.ProductCode == Q(r, "barCode") || p.tags.Any(t => t.tagNumber == Q(r, "barCode")));
    return p == null ? T("") : J(ProductRow(p));
});
api.MapGet("vaiGetAutoFillAddress", (HttpRequest r) =>
{
    if (Auth(r) == null) return Denied();
    var q = Q(r, "txt");
    bool Of(Addr a) => Has(a.outletName, q) || db.customers.Any(c => db.refs.Any(x => x.BuyerCompanyShipmentTBSr == a.sr && x.customerSr == c.CUSTOMERTBSr) && (Has(c.name, q) || Has(c.Mobile, q)));
    return J(db.addresses.Where(Of).Select(AddressRow));
});
api.MapGet("vaiGetAutoFillUsers", (HttpRequest r) => Auth(r) == null ? Denied()
    : J(db.employees.Where(e => Has(e.Name, Q(r, "txt")) || Has(e.Mobile, Q(r, "txt"))).Select(e => new { e.UserID, e.Name, e.Mobile, e.LoginID, e.designation })));
api.MapGet("viaGetCustomerDiscount", (HttpRequest r) =>
{
    if (Auth(r) == null) return DeniedText();
    var c = db.customers.FirstOrDefault(c => c.Mobile == Q(r, "mobile") && c.discount > 0);
    return T(c == null ? "" : c.discount.ToString(CI));
});
api.MapGet("viaGetStoreCredit", (HttpRequest r) =>
{
    if (Auth(r) == null) return DeniedText();
    var c = db.customers.FirstOrDefault(c => c.Mobile == Q(r, "Mobile"));
    if (c == null) return T("");
    var mine = bills.Where(b => b.S("customerMobile") == c.Mobile).ToList();
    return T((c.storeCredit + ByMode(mine.Where(Ret), "credit") - ByMode(mine.Where(Sale), "credit")).ToString(CI));
});

// Bills.
api.MapPost("generateOrder", async (HttpRequest r) =>
{
    var f = (await r.ReadFormAsync()).ToDictionary(x => x.Key, x => x.Value.ToString(), StringComparer.OrdinalIgnoreCase);
    string F(string k) => f.GetValueOrDefault(k) ?? "";
    if (!db.users.Any(u => u.Userid == F("cBy") && u.Tokenkey == F("tokenKey"))) return DeniedText();
    if (F("InVoiceNo") == "") return T("Failed! Invoice number is required.");
    if (bills.Any(b => b.S("InVoiceNo") == F("InVoiceNo"))) return T("Failed! Invoice number already exists.");
    var b = new Bill
    {
        sr = bills.Count == 0 ? 1001 : bills.Max(x => x.sr) + 1, f = f, received = DateTime.Now, billDate = Day(F("billDt")) ?? DateTime.Now,
        billType = (short)Dec(F("billType")), pType = (short)Dec(F("pType")), shp = (int)Dec(F("keyCmpShpSr"))
    };
    JsonArray Arr(string k) { try { return JsonNode.Parse(F(k))?["json"]?.AsArray() ?? new(); } catch { return new(); } }
    string V(JsonNode n, string k) => n?[k]?.ToString() ?? "";
    b.lines = Arr("prodtJsn").Select(n => new Line
    {
        productID = (int)Dec(V(n, "productID")), productName = V(n, "productName"), hsnSac = V(n, "hsnSac"), narration = V(n, "narration"), unit = V(n, "unit"), stkRefSr = V(n, "stkRefSr"),
        ProductCode = V(n, "ProductCode"), rat = Dec(V(n, "rat")), qty = Dec(V(n, "qty")), amt = Dec(V(n, "amt")), disAmt = Dec(V(n, "disAmt")), disPer = Dec(V(n, "disPer")), ttTxAmt = Dec(V(n, "ttTxAmt")), ttTxPer = Dec(V(n, "ttTxPer")), PromoPer = Dec(V(n, "PromoPer"))
    }).ToList();
    b.pays = Arr("billPayModJsn").Select(n => new Pay { pType = (short)Dec(V(n, "pType")), amount = Dec(V(n, "amount")), name = V(n, "name"), reference = V(n, "reference") }).ToList();
    // A bill for a buyer the server does not know yet adds that buyer, as the next sync will bring it; a walk-in bill (mobile "Cash", as SubmitOrder sends it) adds none.
    var mobile = F("customerMobile");
    if (b.shp == 0 && mobile != "" && mobile != "Cash")
    {
        var c = db.customers.FirstOrDefault(c => c.Mobile == mobile);
        if (c == null) db.customers.Add(c = new Cust { CUSTOMERTBSr = db.customers.Max(x => x.CUSTOMERTBSr) + 1, name = F("customerName"), Mobile = mobile, EmailID = F("customerEmail"), altEmailID = "", modified = b.received });
        var a = db.addresses.FirstOrDefault(a => db.refs.Any(x => x.customerSr == c.CUSTOMERTBSr && x.BuyerCompanyShipmentTBSr == a.sr) && a.outletName == F("keyCmpName"));
        if (a == null)
        {
            db.addresses.Add(a = new Addr { sr = db.addresses.Max(x => x.sr) + 1, outletName = F("keyCmpName"), shipmentAddress = F("keyCmpAdress"), cityName = F("keyCmpCity"), stateName = F("keyCmpState"), pincode = F("keyCmpPincode"), fieldValueTxt = F("gstNo"), category = F("keyCmpName") == "" ? "POS Individual" : "Company", modified = b.received });
            db.refs.Add(new Ref { BuyerCompanyShipmentTBSr = a.sr, customerSr = c.CUSTOMERTBSr });
        }
        b.shp = a.sr;
    }
    if (int.TryParse(F("DraftInvoiceSr"), out var draft)) bills.RemoveAll(x => x.sr == draft && x.billType == 31);
    bills.Add(b);
    foreach (var p in db.products.Where(p => b.lines.Any(l => l.productID == p.ProdID))) p.modified = b.received;
    return T("Success!");
});
api.MapGet("viaGetInvoiceList", (HttpRequest r) => Auth(r) == null ? Denied() : J(new { objBillLst = InvoiceFilter(r).Select(BillHead) }));
api.MapGet("viaGetInvoiceExport", (HttpRequest r) =>
{
    if (Auth(r) == null) return DeniedText();
    var bs = InvoiceFilter(r).ToList();
    return T(Q(r, "cmd") == "ProdTxLst"
        ? Csv(bs.SelectMany(b => b.lines.Select(l => new { invoiceNumber = b.S("InVoiceNo"), b.billDate, l.productName, l.hsnSac, l.qty, l.rat, l.disAmt, taxable = l.amt - l.disAmt, l.ttTxPer, l.ttTxAmt })))
        : Csv(bs.Select(b => new { invoiceNumber = b.S("InVoiceNo"), b.billDate, type = b.billType, buyer = Buyer(b), mobile = b.S("customerMobile"), netAmt = b.N("netAmt"), taxAmt = b.N("taxAmt"), ttBilAmt = b.N("ttBilAmt"), paidAmt = b.N("paidAmt") })));
});
api.MapGet("viaGetInvoiceDetails", (HttpRequest r) =>
{
    if (Auth(r) == null) return Denied();
    var b = bills.FirstOrDefault(b => b.sr.ToString() == Q(r, "billID"));
    return b == null ? T("") : J(InvoiceView(b));
});
api.MapGet("viaCmpKeyEmailLst", (HttpRequest r) => Auth(r) == null ? Denied()
    : J(db.customers.Where(c => db.refs.Any(x => x.customerSr == c.CUSTOMERTBSr && x.BuyerCompanyShipmentTBSr.ToString() == Q(r, "shpcmp"))).Select(c => new { sr = c.CUSTOMERTBSr, c.name, mobile = c.Mobile, c.EmailID, c.altEmailID })));
api.MapGet("SendGstMsgMobileN", (HttpRequest r) =>
{
    if (Auth(r) == null) return DeniedText();
    var b = bills.FirstOrDefault(b => b.sr.ToString() == Q(r, "Sr"));
    var to = Q(r, "Email").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    if (b == null) return T("Failed! Invoice not found.");
    if (to.Length == 0 || to.Any(m => !m.Contains('@'))) return T("Failed! Enter a valid e-mail address.");
    Console.WriteLine($"Invoice {b.S("InVoiceNo")} e-mailed to {string.Join(", ", to)}");
    return T("1");
});
api.MapGet("viaDelCustomerInvoice", (HttpRequest r) =>
{
    if (Auth(r) == null) return DeniedText();
    var b = bills.FirstOrDefault(b => b.sr.ToString() == Q(r, "bl"));
    if (b == null || b.billType != 31) return T("Failed! Only a draft can be deleted.");
    bills.Remove(b);
    return T("Success");
});

// Day start and day end.
api.MapGet("viaGetDayStart", (HttpRequest r) =>
{
    var u = Auth(r); if (u == null) return DeniedText();
    dayEnded.Remove(u.Userid);
    return T("1");
});
api.MapGet("viaGetDayEndReport", (HttpRequest r) =>
{
    var u = Auth(r); if (u == null) return Denied();
    var day = Day(Q(r, "fromDate"))?.Date ?? Today();
    if (day == Today()) dayEnded.Add(u.Userid);
    return J(DayEnd(u.Userid, day));
});

// Stock, tags and cash.
api.MapGet("viaGetMyStock", (HttpRequest r) =>
{
    if (Auth(r) == null) return Denied();
    var f = Day(Q(r, "fromDate"))?.Date ?? DateTime.MinValue; var t = (Day(Q(r, "toDate"))?.Date ?? Today()).AddDays(1);
    decimal Qty(Prod p, Func<Bill, bool> k) => bills.Where(b => k(b) && b.billDate >= f && b.billDate < t).Sum(b => b.lines.Where(l => l.productID == p.ProdID).Sum(l => l.qty));
    var rows = db.products.Where(p => p.ItemType == 0 && (Has(p.ProductName, Q(r, "searchTxt")) || Has(p.ProductCode, Q(r, "searchTxt"))) && Has(p.category, Q(r, "Catgory"))).Select(p =>
    {
        decimal open = Stock(p, f), inQ = Qty(p, In), outQ = Qty(p, Sale), bal = open + inQ - outQ;
        return new { p.ProductName, CategoryName = p.category, openSALEQTY = open, openSALEAMT = open * p.NetAmt, PURQTY = inQ, PURAMT = inQ * p.NetAmt, SALEQTY = outQ, SALEAMT = outQ * p.NetAmt, balQty = bal, balAmt = bal * p.NetAmt };
    }).ToList();
    int index = Math.Max(1, (int)Dec(Q(r, "index"))), size = Math.Max(1, (int)Dec(Q(r, "pgSize")));
    if (Q(r, "isDownload") == "1") return T(Csv(rows));
    return J(new { objList = rows.Skip((index - 1) * size).Take(size), openSALEQTYN = rows.Sum(x => x.openSALEQTY), PURQTY = rows.Sum(x => x.PURQTY), PURAMT = rows.Sum(x => x.PURAMT), SALEQTY = rows.Sum(x => x.SALEQTY), SALEAMT = rows.Sum(x => x.SALEAMT), ttBalQty = rows.Sum(x => x.balQty) });
});
api.MapGet("GetProductWithTags", (HttpRequest r) =>
{
    if (Auth(r) == null) return Denied();
    var f = Day(Q(r, "fromDate"))?.Date ?? DateTime.MinValue; var t = Day(Q(r, "toDate"))?.Date ?? DateTime.MaxValue.Date;
    var q = Q(r, "searchTxt");
    var tags = db.products.SelectMany(p => p.tags.Select(g => (p, g))).Where(x => x.g.created.Date >= f && x.g.created.Date <= t && (Has(x.p.ProductName, q) || Has(x.g.tagNumber, q))).ToList();
    return J(new { objTagsLst = tags.Select(x => TagRow(x.p, x.g)), objBomUnit = tags.SelectMany(x => x.g.bom.Select(m => new { x.g.tagNumber, m.qty, m.altUnitName, m.altUnitValue, m.altUnitValType })) });
});
api.MapGet("viaGetCashinHand", (HttpRequest r) =>
{
    var u = Auth(r); if (u == null) return Denied();
    var f = Day(Q(r, "fromDate"))?.Date ?? DateTime.MinValue; var t = (Day(Q(r, "toDate"))?.Date ?? Today()).AddDays(1);
    var all = CashRows(u.Userid);
    decimal Net(IEnumerable<Cash> cs) => cs.Sum(c => c.CashType is 1 or 3 ? c.DepositAmount : -c.DepositAmount);
    var rows = all.Where(c => c.CreateDt >= f && c.CreateDt < t).ToList();
    return J(new { objDeposit = rows, ttOpeningAMT = db.outlet.openingCash + Net(all.Where(c => c.CreateDt < f)), ttinAMT = rows.Where(c => c.CashType is 1 or 3).Sum(c => c.DepositAmount), ttOutAMT = rows.Where(c => c.CashType is not (1 or 3)).Sum(c => c.DepositAmount) });
});

// Reports: sums over the stored bills between fromDate and toDate.
api.MapGet("viaGetDateWiseSale", (HttpRequest r) =>
{
    if (Auth(r) == null) return Denied();
    var bs = Range(r).Where(b => (Sale(b) || Ret(b)) && Has(Buyer(b), Q(r, "buyerTxt"))).ToList();
    var rows = bs.GroupBy(b => b.billDate.Date).Select(g =>
    {
        var s = g.Where(Sale).ToList(); var t = g.Where(Ret).ToList();
        return new
        {
            billDate = g.Key, ttBill = s.Count, ttQty = s.Sum(b => b.lines.Sum(l => l.qty)),
            saleAmtCash = ByMode(s, "cash"), saleAmtCard = ByMode(s, "card"), saleAmtWallet = ByMode(s, "wallet"), saleAmtBank = ByMode(s, "bank"),
            saleRtAmtCash = ByMode(t, "cash"), saleRtAmtCard = ByMode(t, "card"), saleRtAmtWallet = ByMode(t, "wallet"), saleRtAmtBank = ByMode(t, "bank")
        };
    }).OrderBy(x => x.billDate).ToList();
    if (Q(r, "SortBy") != "") rows = Sort(Q(r, "SortBy"), rows, x => x.saleAmtCash + x.saleAmtCard + x.saleAmtWallet + x.saleAmtBank, x => x.ttBill);
    return Report(r, rows, new { obkDateWise = rows });
});
api.MapGet("viaGetSkuWiseSale", (HttpRequest r) =>
{
    if (Auth(r) == null) return Denied();
    var rows = Range(r).Where(Sale).SelectMany(b => b.lines).Where(l => Has(l.productName, Q(r, "buyerTxt"))).GroupBy(l => l.productID).Select(g =>
    {
        var p = db.products.FirstOrDefault(p => p.ProdID == g.Key);
        return new { productName = g.First().productName, prdCategory = p?.category ?? "", prdSubCategory = p?.subCategory ?? "", MRP = p?.MRP ?? 0, qty = g.Sum(l => l.qty), netAmt = g.Sum(l => l.amt - l.disAmt) };
    }).ToList();
    rows = Sort(Q(r, "SortBy"), rows, x => x.netAmt, x => x.qty);
    return Report(r, rows, new { objSkuWise = rows, productCount = (decimal)rows.Count, qtySum = rows.Sum(x => x.qty), netAmtSum = rows.Sum(x => x.netAmt) });
});
api.MapGet("viaGetTopSellingProduct", (HttpRequest r) => Auth(r) == null ? Denied() : TopLines(r, Sale, l => l.productName));
api.MapGet("viaGetTopSellingCategory", (HttpRequest r) => Auth(r) == null ? Denied() : TopLines(r, Sale, l => Category(l.productID)));
api.MapGet("viaGetTopSaleReturnProduct", (HttpRequest r) => Auth(r) == null ? Denied() : TopLines(r, Ret, l => l.productName));
api.MapGet("viaGetTopBuyer", (HttpRequest r) =>
{
    if (Auth(r) == null) return Denied();
    var rows = Range(r).Where(b => Sale(b) && Has(Buyer(b), Q(r, "buyerTxt"))).GroupBy(Buyer)
        .Select(g => new { name = g.Key, ttQty = g.Sum(b => b.lines.Sum(l => l.qty)), ttAmt = g.Sum(b => b.N("ttBilAmt")) }).ToList();
    rows = Sort(Q(r, "SortBy"), rows, x => x.ttAmt, x => x.ttQty);
    return Report(r, rows, new { objtopsellingproduct = rows, totalQuantity = rows.Sum(x => x.ttQty), totalAmount = rows.Sum(x => x.ttAmt) });
});
api.MapGet("viaGetTopStocks", (HttpRequest r) =>
{
    if (Auth(r) == null) return Denied();
    var upTo = (Day(Q(r, "toDate"))?.Date ?? Today()).AddDays(1);
    var rows = db.products.Where(p => p.ItemType == 0 && Has(p.ProductName, Q(r, "buyerTxt"))).Select(p => new { name = p.ProductName, ttQty = Stock(p, upTo), ttAmt = Stock(p, upTo) * p.NetAmt }).ToList();
    rows = Q(r, "SortBy") == "1" ? rows.OrderBy(x => x.ttQty).ToList() : rows.OrderByDescending(x => x.ttQty).ToList();
    return Report(r, rows, new { objtopsellingproduct = rows, totalQuantity = rows.Sum(x => x.ttQty), totalAmount = rows.Sum(x => x.ttAmt) });
});
IResult ByEmployee(HttpRequest r, Func<Bill, decimal> amount)
{
    var rows = Range(r).Where(Sale).GroupBy(b => EmpName(b.S("sBy") != "" ? b.S("sBy") : b.S("cBy"))).Where(g => Has(g.Key, Q(r, "buyerTxt")))
        .Select(g => new { name = g.Key, bills = (decimal)g.Count(), saleAmount = g.Sum(amount) }).ToList();
    rows = Sort(Q(r, "SortBy"), rows, x => x.saleAmount, x => x.bills);
    return Report(r, rows, new { objtopPartyEmp = rows, totalQuantity = rows.Sum(x => x.bills), totalAmount = rows.Sum(x => x.saleAmount) });
}
api.MapGet("viaGetPartyReceiptEmpWise", (HttpRequest r) => Auth(r) == null ? Denied() : ByEmployee(r, b => b.N("paidAmt")));
api.MapGet("viaGetPartySaleEmpWise", (HttpRequest r) => Auth(r) == null ? Denied() : ByEmployee(r, b => b.N("ttBilAmt")));
api.MapGet("viaGetCategoryWiseSale", (HttpRequest r) =>
{
    if (Auth(r) == null) return Denied();
    var rows = Range(r).Where(Sale).SelectMany(b => b.lines).GroupBy(l => Category(l.productID)).Where(g => Has(g.Key, Q(r, "buyerTxt")))
        .Select(g => new { prdCategory = g.Key, qty = g.Sum(l => l.qty), netAmt = g.Sum(l => l.amt - l.disAmt) }).ToList();
    rows = Sort(Q(r, "SortBy"), rows, x => x.netAmt, x => x.qty);
    return Report(r, rows, new { objSkuWise = rows, productCount = (decimal)rows.Count, qtySum = rows.Sum(x => x.qty), netAmtSum = rows.Sum(x => x.netAmt) });
});
api.MapGet("viaGetOutstandingReport", (HttpRequest r) => Auth(r) == null ? Denied() : Outstanding(r, true));
api.MapGet("viaGetOutstandingPaymentReport", (HttpRequest r) => Auth(r) == null ? Denied() : Outstanding(r, false));

await app.Services.GetRequiredService<IFtpServerHost>().StartAsync(CancellationToken.None);
app.Run();

class Data { public AppVer app; public Outlet outlet; public List<User> users; public List<Emp> employees; public List<Prod> products; public List<Addr> addresses; public List<Cust> customers; public List<Ref> refs; public List<Cash> cash; }
class AppVer { public decimal versionCode, updateType; public string AppUrl; }
class Outlet
{
    public int sr; public string outletName, shippingAddress, location, cityName, stateName, pincode, fieldValueTxt, helpLineNo, billingEmailID, termsNConditions, OutletLogo;
    public bool isEditRate; public int showContactInfoType; public decimal openingCash; public Ftp ftp; public List<Deduc> objDeduc; public List<OutletTax> objTax;
}
class Ftp { public bool isFtpOn; public string FtpUrl, UserName, Password; }
// The FTP login: the user and password of data.json's ftp.
class FtpLogin : IMembershipProvider
{
    readonly Ftp ftp;
    public FtpLogin(Ftp ftp) => this.ftp = ftp;
    public Task<MemberValidationResult> ValidateUserAsync(string user, string password) => Task.FromResult(user == ftp.UserName && password == ftp.Password
        ? new MemberValidationResult(MemberValidationStatus.AuthenticatedUser, new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, user) }, "data.json")))
        : new MemberValidationResult(MemberValidationStatus.InvalidLogin));
}
class Deduc { public string taxName; public decimal taxValue; public int valueType; }
class OutletTax { public string fieldName, fieldValueTxt; }
class User { public string Userid, Tokenkey, LoginID, Password, Name, Mobile; }
class Emp { public int UserID; public string Name, Mobile, LoginID, Password, designation; public DateTime modified; }
class Prod
{
    public int ProdID, ItemType; public string ProductName, ProductCode, HsnSac, UnitType, category, subCategory;
    public decimal MRP, NetAmt, buyRate, openingStock; public DateTime modified; public List<PTax> taxes; public List<Tag> tags;
}
class PTax { public string taxName; public decimal taxPercent; public int taxFor; }
class Tag { public int sr; public string tagNumber, narration, grossWeight, grossWeightUnit, netWeight, netWeightUnit; public decimal qty, sellRate, buyRate; public bool isNotApproved; public DateTime created; public List<Bom> bom = new(); }
class Bom { public decimal qty, altUnitValue; public string altUnitName; public int altUnitValType; }
class Addr { public int sr; public string outletName, shipmentAddress, cityName, stateName, pincode, fieldValueTxt, category; public DateTime modified; }
class Cust { public int CUSTOMERTBSr; public string name, Mobile, EmailID, altEmailID; public decimal discount, storeCredit; public DateTime modified; }
class Ref { public int BuyerCompanyShipmentTBSr, customerSr; }
class Cash { public int sr, CashType; public string kind, accountName, AccountNo, billType = "1", outletName, payMode, remarks; public decimal DepositAmount; public DateTime CreateDt; }
class Bill
{
    public int sr, shp; public short billType, pType; public DateTime billDate, received; public Dictionary<string, string> f; public List<Line> lines; public List<Pay> pays;
    public string S(string k) => f.GetValueOrDefault(k) ?? "";
    public decimal N(string k) => decimal.TryParse(S(k), NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? d : 0;
}
class Line { public int productID; public string productName, hsnSac, narration, unit, stkRefSr, ProductCode; public decimal rat, qty, amt, disAmt, disPer, ttTxAmt, ttTxPer, PromoPer; }
class Pay { public short pType; public decimal amount; public string name, reference; }
