/*
 * Stores the point-of-sale data in one SQLite file: bills waiting for upload, synced products with
 * their taxes and tags, customers and addresses, employees, the outlet, sync counters and
 * settings. Methods that touch the file open their own connection through Open. Command binds the
 * values, and the work then goes through Execute for single statements, Query to read rows into
 * objects, or Batch to write a list in one transaction. Str, Int and Dec turn NULL into "", 0 or
 * 0, so read objects never hold DBNull. The tables exist only after the constructor has run once
 * with create = 1. SyncTB and SettingsTB each keep a single row with id 1, created on its first
 * write with insert or ignore.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using WindowPosPL;

namespace VellaZa
{
    /// <summary>
    /// The local store: one SQLite file, VellaZa\VellaZa.db in the user's application-data folder.
    /// Every method opens and closes its own connection.
    /// </summary>
    public class DbConnection
    {
        // Column order of billingNTB = AddBillingTB's parameter order = what InsertProduct reads back.
        private static readonly string[] BillColumns = { "billPayModJsn", "customerName", "countryCode", "customerMobile", "customerEmail",
            "keyCmpName", "keyCmpAdress", "keyCmpLocation", "keyCmpCity", "keyCmpState", "keyCmpCountry", "keyCmpPincode", "gstNo",
            "grossAmt", "ttBilAmt", "payAmt", "taxPercent", "taxAmt", "othChargesAmt", "paidAmt", "billRemarks", "tdsAmt", "tdsPer",
            "netAmt", "InVoiceNo", "raoundOffAmt", "billedToType", "billType", "cBy", "sBy", "DraftInvoiceSr", "pType", "tokenKey",
            "prodtJsn", "prodtTaxJsn", "allTaxJsn", "keyCmpShpSr", "DelAddress", "DelCity", "DelState", "DelPincode", "BillDate", "PaymentRemarks" };

        /// <summary>
        /// billingNTB gets an autoincrement sr followed by every BillColumns name as text. A bill
        /// field therefore has to sit at the same position in BillColumns and in AddBillingTB's
        /// values. Because of "if not exists", a table already in the file keeps its old columns.
        /// </summary>
        private static readonly string Schema =
            "create table if not exists billingNTB (sr integer primary key autoincrement, " + string.Join(" text, ", BillColumns) + " text);" +
            "create table if not exists ProductTB (ProdID integer primary key, ProductName text, ProductCode text, HsnSac text, UnitType text, MRP text, NetAmt text, ItemType integer, availableStock integer, PromoDiscount numeric);" +
            "create table if not exists ProductTaxTB (ProdID integer, taxName text, taxPercent numeric, HsnSac text);" +
            "create table if not exists productWithTagsTB (sr integer primary key, productID integer, tagNumber text, sellRate numeric, narration text);" +
            "create table if not exists BuyerCompanyShipmentTB (sr integer primary key, outletName text, shipmentAddress text, cityName text, stateName text, pincode text, fieldValueTxt text, category text, CustName text, CustMobile text, CustEmail text);" +
            "create table if not exists BuyerCompanyShipmentOfflineTB (BusinessName text, Address text, Country text, State text, City text, Narration text, ShipImageUrl text, Pincode text, Gstin text, PersonName text, Mobile text, Email text);" +
            "create table if not exists CUSTOMERTB (CUSTOMERTBSr integer primary key, Mobile text, name text, EmailID text);" +
            "create table if not exists RefShippingNCmpAdressTB (BuyerCompanyShipmentTBSr integer, customerSr integer, primary key (BuyerCompanyShipmentTBSr, customerSr));" +
            "create table if not exists EmployeeTB (UserID integer primary key, Name text, Mobile text, LoginID text, designation text, Password text);" +
            "create table if not exists UserTB (UserID integer);" +
            "create table if not exists myPartyTB (sr integer primary key, outletName text, shippingAddress text, location text, cityName text, stateName text, pincode text, fieldValueTxt text, helpLineNo text, billingEmailID text, OutletLogo text, termsNConditions text);" +
            "create table if not exists myCompanyDeductionTB (taxName text, taxValue numeric, valueType integer);" +
            "create table if not exists ShippingNCmpAdressTBTaxes (outletSr integer, fieldName text, fieldValueTxt text);" +
            "create table if not exists SyncTB (id integer primary key, Userid integer, Product integer default 0, Employee integer default 0, availableStock integer, buyerCount integer default 0, LastSyncDate text default '', LastSyncDateTeam text default '', LastSyncDateParty text default '');" +
            "create table if not exists SettingsTB (id integer primary key, DefaultBillType integer default 0, SalePerson integer default 0, AutoPrint integer default 0, KOTPrint integer default 0, allowPOSBillingNumbers text);";

        /// <summary>
        /// Fixed in the constructor; getOfflineBillingnTB hands it out as it is.
        /// </summary>
        private readonly string connectionString;

        /// <summary>
        /// Opens the existing file without creating the folder or the tables.
        /// </summary>
        public DbConnection() : this(0)
        {
        }

        /// <summary>1 (at start-up) creates the folder, the file and any missing table; 0 opens the file as it is.</summary>
        public DbConnection(int create)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VellaZa");
            // WAL lets a bill be saved while InsertProduct still reads billingNTB during an upload.
            connectionString = "Data Source=" + Path.Combine(folder, "VellaZa.db") + ";Journal Mode=Wal;";
            // Only 1 builds the schema; any other value behaves like 0.
            if (create == 1)
            {
                // Directory.CreateDirectory does nothing when the folder already exists. It must
                // come first, because opening the file needs its folder.
                Directory.CreateDirectory(folder);
                // The whole schema runs as one multi-statement command on a single connection.
                Execute(Schema);
            }
        }

        #region helpers
        // Values are bound in order as @p0, @p1, ...
        private static SQLiteCommand Command(SQLiteConnection con, string sql, object[] values)
        {
            // The command belongs to the caller's connection and is used only while that
            // connection is open.
            SQLiteCommand cmd = con.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            return cmd;
        }

        /// <summary>
        /// Returns an open connection; the caller owns it and must dispose it.
        /// </summary>
        private SQLiteConnection Open()
        {
            SQLiteConnection con = new SQLiteConnection(connectionString);
            con.Open();
            return con;
        }

        private int Execute(string sql, params object[] values)
        {
            using (SQLiteConnection con = Open())
                return Command(con, sql, values).ExecuteNonQuery();
        }

        /// <summary>
        /// Every row is copied into the list before the reader and connection close, so the row
        /// delegate must copy values out of the reader. No rows give an empty list.
        /// </summary>
        private List<T> Query<T>(string sql, Func<SQLiteDataReader, T> row, params object[] values)
        {
            List<T> list = new List<T>();
            using (SQLiteConnection con = Open())
            using (SQLiteDataReader dr = Command(con, sql, values).ExecuteReader())
                while (dr.Read())
                    list.Add(row(dr));
            return list;
        }

        /// <summary>In one transaction: runs clear (when given), then sql once per row of values.</summary>
        private void Batch<T>(string clear, string sql, IEnumerable<T> items, Func<T, object[]> values)
        {
            using (SQLiteConnection con = Open())
            using (SQLiteTransaction tr = con.BeginTransaction())
            {
                if (clear != null)
                    Command(con, clear, new object[0]).ExecuteNonQuery();
                foreach (T item in items)
                    Command(con, sql, values(item)).ExecuteNonQuery();
                tr.Commit();
            }
        }

        private static string Str(SQLiteDataReader dr, string col)
        {
            // Numbers stored in the column come back as their text.
            return dr[col] == DBNull.Value ? "" : dr[col].ToString();
        }

        private static int Int(SQLiteDataReader dr, string col)
        {
            // Uses the invariant culture, so text such as "12" reads as 12 whatever the machine's
            // regional settings.
            return dr[col] == DBNull.Value ? 0 : Convert.ToInt32(dr[col], CultureInfo.InvariantCulture);
        }

        private static decimal Dec(SQLiteDataReader dr, string col)
        {
            // Uses the invariant culture, so "12.50" reads as 12.50 even where the local decimal
            // separator is a comma.
            return dr[col] == DBNull.Value ? 0 : Convert.ToDecimal(dr[col], CultureInfo.InvariantCulture);
        }

        private static string Params(int count)
        {
            // Params(3) gives "@p0, @p1, @p2", the names Command binds.
            return string.Join(", ", Enumerable.Range(0, count).Select(i => "@p" + i));
        }
        #endregion

        #region offline bills
        /// <summary>Saves a bill for upload; returns its row number (sr).</summary>
        public int AddBillingTB(string billPayModJsn, string customerName, string countryCode, string customerMobile, string customerEmail,
            string keyCmpName, string keyCmpAdress, string keyCmpLocation, string keyCmpCity, string keyCmpState, string keyCmpCountry,
            string keyCmpPincode, string gstNo, string grossAmt, string ttBilAmt, string payAmt, string taxPercent, string taxAmt,
            string othChargesAmt, string paidAmt, string billRemarks, string tdsAmt, string tdsPer, string netAmt, string InVoiceNo,
            string raoundOffAmt, string billedToType, string billType, string cBy, string sBy, string DraftInvoiceSr, string pType,
            string tokenKey, string prodtJsn, string prodtTaxJsn, string allTaxJsn, string keyCmpShpSr, string DelAddress, string DelCity,
            string DelState, string DelPincode, string BillDate, string PaymentRemarks)
        {
            // The values must keep the same order as BillColumns, because the insert pairs them
            // position by position.
            object[] values = { billPayModJsn, customerName, countryCode, customerMobile, customerEmail, keyCmpName, keyCmpAdress,
                keyCmpLocation, keyCmpCity, keyCmpState, keyCmpCountry, keyCmpPincode, gstNo, grossAmt, ttBilAmt, payAmt, taxPercent, taxAmt,
                othChargesAmt, paidAmt, billRemarks, tdsAmt, tdsPer, netAmt, InVoiceNo, raoundOffAmt, billedToType, billType, cBy, sBy,
                DraftInvoiceSr, pType, tokenKey, prodtJsn, prodtTaxJsn, allTaxJsn, keyCmpShpSr, DelAddress, DelCity, DelState, DelPincode,
                BillDate, PaymentRemarks };
            using (SQLiteConnection con = Open())
            {
                // Params(values.Length) makes one placeholder for each value.
                Command(con, "insert into billingNTB (" + string.Join(", ", BillColumns) + ") values (" + Params(values.Length) + ")", values).ExecuteNonQuery();
                // LastInsertRowId is read on the same connection that did the insert, so it is
                // this bill's sr.
                return (int)con.LastInsertRowId;
            }
        }

        /// <summary>The connection string of the file that holds billingNTB.</summary>
        public string getOfflineBillingnTB()
        {
            // Callers that open their own connection to billingNTB use this string and get the
            // same file and journal mode.
            return connectionString;
        }

        public int getPendingOrdersCount()
        {
            // count(*) yields exactly one row, so index 0 exists even when no bills are pending.
            return Query("select count(*) as n from billingNTB", dr => Int(dr, "n"))[0];
        }

        public void DeleteInvoice(List<string> invoiceNos)
        {
            // Each number deletes every bill row carrying it, all in one transaction; a number
            // that is not stored deletes nothing.
            Batch(null, "delete from billingNTB where InVoiceNo = @p0", invoiceNos, n => new object[] { n });
        }
        #endregion

        #region products and tags
        /// <summary>Stores products and their taxes; SyncType 1 (full sync) replaces every product first.</summary>
        public void AddUsers(List<ProductPL> products, int SyncType)
        {
            // One transaction covers the optional wipe and every product, so a failed sync leaves
            // the previous products in place.
            using (SQLiteConnection con = Open())
            using (SQLiteTransaction tr = con.BeginTransaction())
            {
                // Any SyncType other than 1 updates or adds the listed products and keeps the
                // rest.
                if (SyncType == 1)
                    Command(con, "delete from ProductTB; delete from ProductTaxTB;", new object[0]).ExecuteNonQuery();
                foreach (ProductPL p in products)
                {
                    // "insert or replace" is keyed on ProdID, so a product sent again overwrites
                    // its row.
                    Command(con, "insert or replace into ProductTB (ProdID, ProductName, ProductCode, HsnSac, UnitType, MRP, NetAmt, ItemType, availableStock, PromoDiscount) values (" + Params(10) + ")",
                        new object[] { p.ProdID, p.ProductName, p.ProductCode, p.HsnSac, p.UnitType, p.MRP, p.NetAmt, p.ItemType, p.availableStock, p.PromoDiscount }).ExecuteNonQuery();
                    // Its old taxes are removed first, so a re-sent product's tax list replaces
                    // the stored one instead of adding to it.
                    Command(con, "delete from ProductTaxTB where ProdID = @p0", new object[] { p.ProdID }).ExecuteNonQuery();
                    // A null tax list stores no taxes; a tax without its own HsnSac takes the
                    // product's.
                    foreach (ProductTaxPL t in p.objPrdTax ?? new List<ProductTaxPL>())
                        Command(con, "insert into ProductTaxTB (ProdID, taxName, taxPercent, HsnSac) values (@p0, @p1, @p2, @p3)",
                            new object[] { p.ProdID, t.taxName, t.taxPercent, t.HsnSac ?? p.HsnSac }).ExecuteNonQuery();
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// The product's taxes for a sale from outletState to customerState: within one state (or no
        /// customer state) every tax but IGST, between states every tax but CGST and SGST.
        /// </summary>
        public List<ProductTaxPL> getProductTax(int prodId, string outletState, string customerState)
        {
            // Both states are trimmed and compared ignoring case. An outlet in "State A" selling
            // to " state a " is within one state, while a customer in "State B" makes the sale
            // inter-state.
            bool interState = !string.IsNullOrEmpty(customerState) && !string.Equals(customerState.Trim(), (outletState ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
            // Only one of these two fixed conditions is appended to the query; the product id is
            // bound as a parameter.
            string skip = interState ? "taxName not in ('CGST', 'SGST')" : "taxName <> 'IGST'";
            // The left join still returns a tax whose product row is gone, with UnitType "".
            // productID is filled from the argument, not from the row.
            return Query("select t.taxName, t.taxPercent, t.HsnSac, p.UnitType from ProductTaxTB t left join ProductTB p on p.ProdID = t.ProdID where t.ProdID = @p0 and " + skip,
                dr => new ProductTaxPL { productID = prodId.ToString(), taxName = Str(dr, "taxName"), taxPercent = Dec(dr, "taxPercent"), HsnSac = Str(dr, "HsnSac"), UnitType = Str(dr, "UnitType") },
                prodId);
        }

        public void AddProductTags(List<productWithTagsTBPL> tags)
        {
            // Tags are upserted by sr; tags that are stored but absent from the list stay.
            Batch(null, "insert or replace into productWithTagsTB (sr, productID, tagNumber, sellRate, narration) values (@p0, @p1, @p2, @p3, @p4)",
                tags, t => new object[] { t.sr, t.productID, t.tagNumber, t.sellRate, t.narration });
        }

        public List<productWithTagsTBPL> getProductTagList(int productId, string search)
        {
            // The search matches any part of the tag number, and an empty search matches every tag
            // of the product. Ordering is by text, so "10" comes before "9".
            return Query("select * from productWithTagsTB where productID = @p0 and tagNumber like '%' || @p1 || '%' order by tagNumber",
                dr => new productWithTagsTBPL { sr = Int(dr, "sr"), productID = Int(dr, "productID"), tagNumber = Str(dr, "tagNumber"), sellRate = Dec(dr, "sellRate"), narration = Str(dr, "narration") },
                productId, search ?? "");
        }

        /// <summary>The billing screens' product list: local products whose code or name holds the search text.</summary>
        public List<ProductPL> getProductLst(string search)
        {
            // The one bound value serves both @p0 uses. At most 200 products come back, and an
            // empty search gives the first 200 by name.
            return Products("ProductCode like '%' || @p0 || '%' or ProductName like '%' || @p0 || '%' order by ProductName limit 200", search);
        }

        /// <summary>
        /// The item-code search: the product of that code, else the product holding a tag (serial) of that
        /// number, carrying the tag's rate, narration and number.
        /// </summary>
        public List<ProductPL> getProductByCode(string code)
        {
            // Matches the whole code, ignoring case.
            List<ProductPL> found = Products("ProductCode = @p0 collate nocase", code);
            if (found.Count > 0)
                return found;
            // Only runs when no product has that code; it finds products with a tag whose number
            // equals the code.
            found = Products("ProdID in (select productID from productWithTagsTB where tagNumber = @p0 collate nocase)", code);
            // getProductTagList matches by substring, so this filter keeps only whole-number
            // matches. Searching "A1" also fetches tag "A10" there, and this filter drops it.
            foreach (productWithTagsTBPL tag in found.SelectMany(p => getProductTagList(p.ProdID, code)).Where(t => string.Equals(t.tagNumber, code, StringComparison.OrdinalIgnoreCase)))
            {
                // A tag kept here belongs to one of the found products, so First finds it.
                ProductPL p = found.First(x => x.ProdID == tag.productID);
                // "G29" drops trailing zeros, so a rate of 150.50 is stored as "150.5".
                p.NetAmt = tag.sellRate.ToString("G29");
                p.Narration = tag.narration;
                p.ProductCode = tag.tagNumber;
                p.productBatchTBSr = tag.sr;
                // If two tags of one product match ignoring case, the later one in tag order
                // overwrites the earlier.
                p.stkRefSr = tag.tagNumber ?? "";
            }
            return found;
        }

        private List<ProductPL> Products(string where, string value)
        {
            // The where text comes from the callers in this class; the search value is bound as
            // @p0, and null is bound as "".
            return Query("select * from ProductTB where " + where,
                dr => new ProductPL
                {
                    ProdID = Int(dr, "ProdID"), ProductName = Str(dr, "ProductName"), ProductCode = Str(dr, "ProductCode"), HsnSac = Str(dr, "HsnSac"),
                    UnitType = Str(dr, "UnitType"), MRP = Str(dr, "MRP"), NetAmt = Str(dr, "NetAmt"), ItemType = Int(dr, "ItemType"),
                    availableStock = Int(dr, "availableStock"), PromoDiscount = Dec(dr, "PromoDiscount"), stkRefSr = "", stkRefRefSr = ""
                },
                value ?? "");
        }

        /// <summary>
        /// Products stored by a first sync that never completed (no LastSyncDate yet) are dropped at
        /// start-up, so the next product sync downloads the whole list again.
        /// </summary>
        public void DeletePendingProduct()
        {
            // Deletes every product when SyncTB has no row with a non-empty LastSyncDate, and none
            // otherwise. The second statement then removes taxes whose product is gone.
            Execute("delete from ProductTB where not exists (select 1 from SyncTB where LastSyncDate <> '');" +
                "delete from ProductTaxTB where ProdID not in (select ProdID from ProductTB)");
        }
        #endregion

        #region customers
        public void AddBuyerCompanyShipmentTB(List<BuyerCompanyShipmentTBPL> addresses, int SyncType)
        {
            // SyncType 1 empties the table in the same transaction before inserting; otherwise
            // rows are upserted by sr.
            Batch(SyncType == 1 ? "delete from BuyerCompanyShipmentTB" : null,
                "insert or replace into BuyerCompanyShipmentTB (sr, outletName, shipmentAddress, cityName, stateName, pincode, fieldValueTxt, category, CustName, CustMobile, CustEmail) values (" + Params(11) + ")",
                addresses, a => new object[] { a.sr, a.outletName, a.shipmentAddress, a.cityName, a.stateName, a.pincode, a.fieldValueTxt, a.category, a.CustName, a.CustMobile, a.CustEmail });
        }

        public void AddCUSTOMERTB(List<KeyContact> contacts, int SyncType)
        {
            // The same pattern keyed on CUSTOMERTBSr: 1 replaces all contacts, anything else
            // updates or adds.
            Batch(SyncType == 1 ? "delete from CUSTOMERTB" : null, "insert or replace into CUSTOMERTB (CUSTOMERTBSr, Mobile, name, EmailID) values (@p0, @p1, @p2, @p3)",
                contacts, c => new object[] { c.CUSTOMERTBSr, c.Mobile, c.name, c.EmailID });
        }

        public void AddRefShippingNCmpAdressTB(List<RefShippingNCmpAdressTBcls> refs, int SyncType)
        {
            // The composite primary key makes a link sent twice replace itself rather than appear
            // twice.
            Batch(SyncType == 1 ? "delete from RefShippingNCmpAdressTB" : null, "insert or replace into RefShippingNCmpAdressTB (BuyerCompanyShipmentTBSr, customerSr) values (@p0, @p1)",
                refs, r => new object[] { r.BuyerCompanyShipmentTBSr, r.customerSr });
        }

        /// <summary>A customer added on this device; sent with its bill and deleted once that bill is accepted.</summary>
        public void InsertBuyerCompanyShipmentOfflineTB(string BusinessName, string Address, string Country, string State, string City, string Narration,
            string ShipImageUrl, string Pincode, string Gstin, string PersonName, string Mobile, string Email)
        {
            // The table has no key, so saving the same business twice stores two rows.
            Execute("insert into BuyerCompanyShipmentOfflineTB (BusinessName, Address, Country, State, City, Narration, ShipImageUrl, Pincode, Gstin, PersonName, Mobile, Email) values (" + Params(12) + ")",
                BusinessName, Address, Country, State, City, Narration, ShipImageUrl, Pincode, Gstin, PersonName, Mobile, Email);
        }

        public void BulkDeleteShipingAddress(List<string> businessNames)
        {
            // Each name removes every offline row with that business name, in one transaction.
            Batch(null, "delete from BuyerCompanyShipmentOfflineTB where BusinessName = @p0", businessNames, n => new object[] { n });
        }

        /// <summary>Synced addresses (one row per linked contact) and those added offline (sr 0) whose person, mobile or business matches.</summary>
        public List<BuyerCompanyShipmentTBPL> getBuyerCompanyShipmentTB(string search)
        {
            // An address with no linked contact yields one row with its own customer fields,
            // through coalesce. An address with two linked contacts yields two rows.
            string sql = "select * from (select a.sr, a.outletName, a.shipmentAddress, a.cityName, a.stateName, a.pincode, a.fieldValueTxt, a.category," +
                " coalesce(c.name, a.CustName) as CustName, coalesce(c.Mobile, a.CustMobile) as CustMobile, coalesce(c.EmailID, a.CustEmail) as CustEmail" +
                " from BuyerCompanyShipmentTB a left join RefShippingNCmpAdressTB r on r.BuyerCompanyShipmentTBSr = a.sr left join CUSTOMERTB c on c.CUSTOMERTBSr = r.customerSr" +
                " union all select 0, BusinessName, Address, City, State, Pincode, Gstin, '', PersonName, Mobile, Email from BuyerCompanyShipmentOfflineTB)" +
                " where CustName like '%' || @p0 || '%' or CustMobile like '%' || @p0 || '%' or outletName like '%' || @p0 || '%'";
            return Query(sql, dr => new BuyerCompanyShipmentTBPL
            {
                sr = Int(dr, "sr"), outletName = Str(dr, "outletName"), shipmentAddress = Str(dr, "shipmentAddress"), cityName = Str(dr, "cityName"),
                stateName = Str(dr, "stateName"), pincode = Str(dr, "pincode"), fieldValueTxt = Str(dr, "fieldValueTxt"), category = Str(dr, "category"),
                CustName = Str(dr, "CustName"), CustMobile = Str(dr, "CustMobile"), CustEmail = Str(dr, "CustEmail")
            }, search ?? "");
        }
        #endregion

        #region employees and user
        /// <summary>Employees are stored or updated by UserID.</summary>
        public void AddEmployeeTB(List<AutoFillUserInfoCls> employees)
        {
            // Rows are upserted by UserID, and the password is stored as given.
            Batch(null, "insert or replace into EmployeeTB (UserID, Name, Mobile, LoginID, designation, Password) values (" + Params(6) + ")",
                employees, u => new object[] { u.UserID, u.Name, u.Mobile, u.LoginID, u.designation, u.Password });
        }

        private static AutoFillUserInfoCls Employee(SQLiteDataReader dr)
        {
            // Password is not read, so employees returned by these queries carry none.
            return new AutoFillUserInfoCls { UserID = Int(dr, "UserID"), Name = Str(dr, "Name"), Mobile = Str(dr, "Mobile"), LoginID = Str(dr, "LoginID"), designation = Str(dr, "designation") };
        }

        public List<AutoFillUserInfoCls> getEmpLoyeeLst(string search)
        {
            return Query("select * from EmployeeTB where Name like '%' || @p0 || '%' or Mobile like '%' || @p0 || '%' order by Name", Employee, search ?? "");
        }

        /// <summary>Offline login: the synced employee with this login id and password, or one with UserID 0.</summary>
        public AutoFillUserInfoCls getEmpLoyeeCalid(string userName, string password)
        {
            // The login id is compared ignoring case and the password exactly. No match gives an
            // empty employee object.
            return Query("select * from EmployeeTB where LoginID = @p0 collate nocase and Password = @p1", Employee, userName, password)
                .FirstOrDefault() ?? new AutoFillUserInfoCls();
        }

        public string getUserName(int userId)
        {
            // An unknown id gives "".
            return Query("select Name from EmployeeTB where UserID = @p0", dr => Str(dr, "Name"), userId).FirstOrDefault() ?? "";
        }

        /// <summary>Records the user logged in on this device.</summary>
        public void InsertUserTb(int userId)
        {
            // The delete and insert run in one call, so UserTB holds only the last user recorded.
            Execute("delete from UserTB; insert into UserTB (UserID) values (@p0)", userId);
        }
        #endregion

        #region outlet
        public void AddMyPartyTB(BuyerCompanyShipmentTBPLWinow o)
        {
            // Clearing first keeps a single outlet row.
            Execute("delete from myPartyTB; insert into myPartyTB (sr, outletName, shippingAddress, location, cityName, stateName, pincode, fieldValueTxt, helpLineNo, billingEmailID, OutletLogo, termsNConditions) values (" + Params(12) + ")",
                o.sr, o.outletName, o.shippingAddress, o.location, o.cityName, o.stateName, o.pincode, o.fieldValueTxt, o.helpLineNo, o.billingEmailID, o.OutletLogo, o.termsNConditions);
        }

        public BuyerCompanyShipmentTBPLWinow getMyOutlet()
        {
            // With no outlet stored, an empty object comes back rather than null.
            return Query("select * from myPartyTB", dr => new BuyerCompanyShipmentTBPLWinow
            {
                sr = Int(dr, "sr"), outletName = Str(dr, "outletName"), shippingAddress = Str(dr, "shippingAddress"), location = Str(dr, "location"),
                cityName = Str(dr, "cityName"), stateName = Str(dr, "stateName"), pincode = Str(dr, "pincode"), fieldValueTxt = Str(dr, "fieldValueTxt"),
                helpLineNo = Str(dr, "helpLineNo"), billingEmailID = Str(dr, "billingEmailID"), OutletLogo = Str(dr, "OutletLogo"), termsNConditions = Str(dr, "termsNConditions")
            }).FirstOrDefault() ?? new BuyerCompanyShipmentTBPLWinow();
        }

        public void AddmyCompanyDeductionTB(List<myCompanyDeductionTB> deductions)
        {
            // Always cleared first, so the list given replaces every stored deduction.
            Batch("delete from myCompanyDeductionTB", "insert into myCompanyDeductionTB (taxName, taxValue, valueType) values (@p0, @p1, @p2)",
                deductions, d => new object[] { d.taxName, d.taxValue, d.valueType });
        }

        /// <summary>The outlet's tax numbers, kept under the stored outlet's sr; 1 replaces those stored before.</summary>
        public void AddShippingNCmpAdressTBTaxes(List<GSTtaxPL> taxes, int SyncType)
        {
            // outletSr is the largest sr in myPartyTB at insert time, or 0 with no outlet.
            // AddMyPartyTB has to run first for these taxes to sit under the outlet that
            // getMyOutlet returns.
            Batch(SyncType == 1 ? "delete from ShippingNCmpAdressTBTaxes" : null,
                "insert into ShippingNCmpAdressTBTaxes (outletSr, fieldName, fieldValueTxt) values ((select coalesce(max(sr), 0) from myPartyTB), @p0, @p1)",
                taxes, t => new object[] { t.fieldName, t.fieldValueTxt });
        }

        public List<GSTtaxPL> getOutletTax(int outletSr)
        {
            return Query("select fieldName, fieldValueTxt from ShippingNCmpAdressTBTaxes where outletSr = @p0",
                dr => new GSTtaxPL { fieldName = Str(dr, "fieldName"), fieldValueTxt = Str(dr, "fieldValueTxt") }, outletSr);
        }
        #endregion

        #region sync counters and dates
        /// <summary>The server counts and sync dates of the one SyncTB row (0 and "" before any sync) with the local counts.</summary>
        public ProductSyncCountPL getSyncTB()
        {
            // Left-joining SyncTB onto "select 1" yields exactly one row even when SyncTB is
            // empty. Its columns are then NULL and read as 0 and "", which makes index 0 exist.
            // The three counts come from the local tables.
            return Query("select s.*, (select count(*) from ProductTB) as ProductOnPos, (select count(*) from EmployeeTB) as TotalEmpCount," +
                " (select count(*) from BuyerCompanyShipmentTB) as TotalBuyerCountOffline from (select 1) left join SyncTB s on s.id = 1",
                dr => new ProductSyncCountPL
                {
                    Product = Int(dr, "Product"), Employee = Int(dr, "Employee"), buyerCount = Int(dr, "buyerCount"),
                    availableStock = dr["availableStock"] == DBNull.Value ? (int?)null : Int(dr, "availableStock"),
                    LastSyncDate = Str(dr, "LastSyncDate"), LastSyncDateTeam = Str(dr, "LastSyncDateTeam"), LastSyncDateParty = Str(dr, "LastSyncDateParty"),
                    ProductOnPos = Int(dr, "ProductOnPos"), TotalEmpCount = Int(dr, "TotalEmpCount"), TotalBuyerCountOffline = Int(dr, "TotalBuyerCountOffline")
                })[0];
        }

        /// <summary>Saves the server counts; the sync dates are kept.</summary>
        public void InsertSyncTb(int userId, int product, int employee, int? availableStock, int buyerCount)
        {
            // "insert or ignore" makes sure row 1 exists with its defaults before the update. The
            // three sync-date columns are not touched.
            Execute("insert or ignore into SyncTB (id) values (1); update SyncTB set Userid = @p0, Product = @p1, Employee = @p2, availableStock = @p3, buyerCount = @p4 where id = 1",
                userId, product, employee, availableStock, buyerCount);
        }

        public void UpdateLastSync(string date)
        {
            // The date is stored as the text given. DeletePendingProduct treats an empty
            // LastSyncDate as an unfinished sync, so saving "" here makes the next start-up drop
            // the products.
            Execute("insert or ignore into SyncTB (id) values (1); update SyncTB set LastSyncDate = @p0 where id = 1", date);
        }

        public void UpdateLastSyncTeam(string date)
        {
            Execute("insert or ignore into SyncTB (id) values (1); update SyncTB set LastSyncDateTeam = @p0 where id = 1", date);
        }

        public void UpdateLastSyncParty(string date)
        {
            Execute("insert or ignore into SyncTB (id) values (1); update SyncTB set LastSyncDateParty = @p0 where id = 1", date);
        }
        #endregion

        #region settings
        /// <summary>
        /// The four settings, in order: default bill type (0 cash, 2 business), sales person (1 = the
        /// logged-in user), auto print (1 = print each bill when saved; PrinterSettings shows it as its
        /// QR print switch), KOT print (1 = print a kitchen ticket). 0 until set.
        /// </summary>
        public void getSettingsTB(out int DefaultBillType, out int SalePerson, out int AutoPrint, out int KOTPrint)
        {
            // With no settings row, new int[4] supplies zero for all four. The array positions
            // match the out parameters in order.
            int[] s = Query("select * from SettingsTB where id = 1",
                dr => new[] { Int(dr, "DefaultBillType"), Int(dr, "SalePerson"), Int(dr, "AutoPrint"), Int(dr, "KOTPrint") }).FirstOrDefault() ?? new int[4];
            DefaultBillType = s[0];
            SalePerson = s[1];
            AutoPrint = s[2];
            KOTPrint = s[3];
        }

        public SettingsTBPL getSettingsTBAll()
        {
            // KOTPrint is not among the fields filled here.
            return Query("select * from SettingsTB where id = 1", dr => new SettingsTBPL
            {
                DefaultBillType = Int(dr, "DefaultBillType"), SalePerson = Int(dr, "SalePerson"), AutoPrint = Int(dr, "AutoPrint"), allowPOSBillingNumbers = Str(dr, "allowPOSBillingNumbers")
            }).FirstOrDefault() ?? new SettingsTBPL();
        }

        /// <summary>The settings a login brings.</summary>
        public void InsertSettingsTBAll(int isSalePersonLogin, string allowPOSBillingNumbers)
        {
            // Only these two columns are written; the bill type and print settings keep their
            // values.
            Execute("insert or ignore into SettingsTB (id) values (1); update SettingsTB set SalePerson = @p0, allowPOSBillingNumbers = @p1 where id = 1",
                isSalePersonLogin, allowPOSBillingNumbers);
        }

        /// <summary>The billing mode and salesperson choice of OtherSettings.</summary>
        public void InsertSettingsTB(int DefaultBillType, int SalePerson)
        {
            // Each settings writer updates its own columns, so this one leaves the print settings
            // and login settings as they were.
            Execute("insert or ignore into SettingsTB (id) values (1); update SettingsTB set DefaultBillType = @p0, SalePerson = @p1 where id = 1", DefaultBillType, SalePerson);
        }

        public void InsertPrintSettingsTB(int AutoPrint, int KOTPrint)
        {
            Execute("insert or ignore into SettingsTB (id) values (1); update SettingsTB set AutoPrint = @p0, KOTPrint = @p1 where id = 1", AutoPrint, KOTPrint);
        }
        #endregion
    }
}
