/*
 * Holds the report data shapes: ReportCls bundles five row lists and five totals, and the row
 * classes mostly pair each decimal with a str* text form and a Serial. Separate classes cover the
 * day-end report, stock (MyStockPL with INVENTORYCLS rows), cash in hand and cash ledger, order
 * history, receipts, sale returns and product tags with their BOM units. CashDesposiPL serves as
 * the row type of four different lists, and productWithTagsCls is the base of productWithTagsTBPL
 * in LoginSyncPL.cs.
 */
using System;
using System.Collections.Generic;

namespace WindowPosPL
{
    /// <summary>Reply of the report calls; each report fills the lists and totals it needs.</summary>
    public class ReportCls
    {
        /// <summary>
        /// netAmtSum, productCount and qtySum default to 0, while totalAmount and totalQuantity are
        /// nullable and stay null when unset.
        /// </summary>
        public decimal netAmtSum { get; set; }
        public List<billingNTBPL> objBillLst { get; set; }
        public List<POSSellingSKUCls> objSkuWise { get; set; }
        public List<reportPartySaleEmployeeWiseCls> objtopPartyEmp { get; set; }
        public List<sellingProductLst> objtopsellingproduct { get; set; }
        public List<POSSellingCls> obkDateWise { get; set; }
        public decimal productCount { get; set; }
        public decimal qtySum { get; set; }
        /// <summary>
        /// Reading .Value on a null total throws InvalidOperationException; totalAmount ?? 0 gives
        /// 0 instead.
        /// </summary>
        public decimal? totalAmount { get; set; }
        public decimal? totalQuantity { get; set; }
    }

    public class sellingProductLst
    {
        public int Serial { get; set; }
        public string strttAmt { get; set; }
        public string strttQty { get; set; }
        /// <summary>
        /// Both nullable, so a row can carry its text forms with no numeric value behind them.
        /// </summary>
        public decimal? ttAmt { get; set; }
        public decimal? ttQty { get; set; }
    }

    public class POSSellingCls
    {
        /// <summary>
        /// Eight decimals in two groups of four with the suffixes Bank, Card, Cash and Wallet, one
        /// group prefixed saleAmt and one saleRtAmt, each with a str* counterpart.
        /// </summary>
        public decimal saleAmtBank { get; set; }
        public decimal saleAmtCard { get; set; }
        public decimal saleAmtCash { get; set; }
        public decimal saleAmtWallet { get; set; }
        public decimal saleRtAmtBank { get; set; }
        public decimal saleRtAmtCard { get; set; }
        public decimal saleRtAmtCash { get; set; }
        public decimal saleRtAmtWallet { get; set; }
        public int Serial { get; set; }
        public string strnetAmt { get; set; }
        public string strsaleAmtBank { get; set; }
        public string strsaleAmtCard { get; set; }
        public string strsaleAmtCash { get; set; }
        public string strsaleAmtWallet { get; set; }
        public string strsaleRtAmtBank { get; set; }
        public string strsaleRtAmtCard { get; set; }
        public string strsaleRtAmtCash { get; set; }
        public string strsaleRtAmtWallet { get; set; }
        /// <summary>
        /// strtotSaleAmt and strtotSaleRtAmt have no decimal partner in this class; only their text
        /// is carried.
        /// </summary>
        public string strtotSaleAmt { get; set; }
        public string strtotSaleRtAmt { get; set; }
        public string strttQty { get; set; }
        /// <summary>
        /// An int count, unlike the decimal quantities.
        /// </summary>
        public int ttBill { get; set; }
        public decimal ttQty { get; set; }
    }

    public class POSSellingSKUCls
    {
        /// <summary>
        /// MRP, netAmt and qty are decimals, each with a str* text counterpart.
        /// </summary>
        public decimal MRP { get; set; }
        public decimal netAmt { get; set; }
        public string prdCategory { get; set; }
        public string prdSubCategory { get; set; }
        public decimal qty { get; set; }
        public int Serial { get; set; }
        public string strMRP { get; set; }
        public string strnetAmt { get; set; }
        public string strqty { get; set; }
    }

    public class reportPartySaleEmployeeWiseCls
    {
        public string name { get; set; }
        public decimal saleAmount { get; set; }
        public int Serial { get; set; }
        public string strsaleAmount { get; set; }
    }

    public class DayEndReportPL
    {
        public decimal BankRefund { get; set; }
        public decimal Banktransfer { get; set; }
        public decimal Card { get; set; }
        public decimal CardVoid { get; set; }
        public decimal cash { get; set; }
        public decimal CashInhand { get; set; }
        public decimal CashReturn { get; set; }
        public string cityName { get; set; }
        public decimal DepositAmt { get; set; }
        public decimal DepositCount { get; set; }
        public string FileName { get; set; }
        public string FtpUrl { get; set; }
        public decimal ICICIPay { get; set; }
        public bool isFtpOn { get; set; }
        public string location { get; set; }
        /// <summary>
        /// Three lists of the same CashDesposiPL type; a row's role comes only from which list
        /// holds it.
        /// </summary>
        public List<CashDesposiPL> objBankDepositlst { get; set; }
        public List<CashDesposiPL> objExpenselst { get; set; }
        public List<CashDesposiPL> objpersonlst { get; set; }
        public string OutletLogo { get; set; }
        public string outletName { get; set; }
        public string Password { get; set; }
        public string pincode { get; set; }
        /// <summary>
        /// A string carried with the report, apart from the typed totals.
        /// </summary>
        public string ReportStr { get; set; }
        public string shippingAddress { get; set; }
        public string stateName { get; set; }
        public decimal totalbill { get; set; }
        /// <summary>
        /// Each total has an *Out counterpart: totalbill with totalbillOut, totalbillQty with
        /// totalbillQtyOut and ttBilAmt with ttBilAmtOut.
        /// </summary>
        public decimal totalbillOut { get; set; }
        public decimal totalbillQty { get; set; }
        public decimal totalbillQtyOut { get; set; }
        public decimal ttBilAmt { get; set; }
        public decimal ttBilAmtOut { get; set; }
        public string UserName { get; set; }
        public decimal Wallet { get; set; }
        public decimal WalletRefund { get; set; }
    }

    public class MyStockPL
    {
        /// <summary>
        /// Not initialised; stays null until assigned, while the summary decimals default to 0.
        /// </summary>
        public List<INVENTORYCLS> objList { get; set; }
        /// <summary>
        /// openSALEQTY and openSALEQTYN are two separate decimals.
        /// </summary>
        public decimal openSALEQTY { get; set; }
        public decimal openSALEQTYN { get; set; }
        public decimal PURAMT { get; set; }
        public decimal PURQTY { get; set; }
        public decimal SALEAMT { get; set; }
        public decimal SALEQTY { get; set; }
        public decimal ttBalQty { get; set; }
    }

    public class INVENTORYCLS
    {
        /// <summary>
        /// Decimal columns sit beside string columns (In, Out, Opening, Balance and their *Amt
        /// forms); the two sets are set independently.
        /// </summary>
        public decimal balAmt { get; set; }
        public string Balance { get; set; }
        public string BalanceAmt { get; set; }
        public decimal balQty { get; set; }
        public string CategoryName { get; set; }
        public string In { get; set; }
        public string InAmt { get; set; }
        public string Opening { get; set; }
        public string OpeningAmt { get; set; }
        public decimal openSALEAMT { get; set; }
        public decimal openSALEQTY { get; set; }
        public string Out { get; set; }
        public string OutAmt { get; set; }
        public string ProductName { get; set; }
        public decimal PURAMT { get; set; }
        public decimal PURQTY { get; set; }
        public decimal SALEAMT { get; set; }
        public decimal SALEQTY { get; set; }
    }

    public class CashInHandcls
    {
        /// <summary>
        /// One list plus three decimal totals; the totals are not computed from the list here.
        /// </summary>
        public List<CashDesposiPL> objDeposit { get; set; }
        public decimal ttinAMT { get; set; }
        public decimal ttOpeningAMT { get; set; }
        public decimal ttOutAMT { get; set; }
    }

    /// <summary>A cash deposit/withdrawal; also a deposit row of the day-end report lists.</summary>
    public class CashDesposiPL
    {
        public string AccountNo { get; set; }
        public string accountName { get; set; }
        public string billType { get; set; }
        /// <summary>
        /// An int code; CashLedgerPL also carries a CashType int.
        /// </summary>
        public int CashType { get; set; }
        public DateTime CreateDt { get; set; }
        public decimal DepositAmount { get; set; }
        public string outletName { get; set; }
        public string payMode { get; set; }
        public string remarks { get; set; }
        /// <summary>
        /// Nullable, so a row can have no serial.
        /// </summary>
        public int? sr { get; set; }
        public string strData { get; set; }
        public string strDepositAmount { get; set; }
    }

    public class CashLedgerPL
    {
        public int CashType { get; set; }
        public DateTime CreateDt { get; set; }
        public string Date { get; set; }
        /// <summary>
        /// InAmt and OutAmt are text, so summing a ledger means parsing each row.
        /// </summary>
        public string InAmt { get; set; }
        public string OutAmt { get; set; }
        public string remarks { get; set; }
        public int Sr { get; set; }
        public string ToParty { get; set; }
        public string VchNo { get; set; }
        public string VchType { get; set; }
    }

    /// <summary>
    /// Wraps only a list of billingNTBPL header rows.
    /// </summary>
    public class BillingTBList
    {
        public List<billingNTBPL> objBillLst { get; set; }
    }

    /// <summary>
    /// Every member except Sr is a string, including quantities and dates.
    /// </summary>
    public class OrderHistoryPL
    {
        public string BillAmt { get; set; }
        public string BillQt { get; set; }
        public string BuyerCompany { get; set; }
        public string ConfirmedQty { get; set; }
        public string CreateDate { get; set; }
        public string InvoiceNo { get; set; }
        public string KeyContact { get; set; }
        public string notConfirmedQty { get; set; }
        public string OrderId { get; set; }
        public string SellerBranch { get; set; }
        public int Sr { get; set; }
        public string Type { get; set; }
    }

    public class recptcls
    {
        public string cDt { get; set; }
        public string PaymentMode { get; set; }
        public string ReceiptAmount { get; set; }
        public string ReceiptNumber { get; set; }
        public string ReceiptType { get; set; }
        public int Serial { get; set; }
        public string TDSAmount { get; set; }
    }

    /// <summary>
    /// Carries both Serial and sr as separate ints.
    /// </summary>
    public class salereturncls
    {
        public string BillAmt { get; set; }
        public string BillQt { get; set; }
        public string cDt { get; set; }
        public string InvoiceNumber { get; set; }
        public string PaidAmt { get; set; }
        public int Serial { get; set; }
        public int sr { get; set; }
        public string TDS { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// Two lists, one of tagged pieces and one of BOM units, both null until assigned.
    /// </summary>
    public class productTagsCls
    {
        public List<productBOMWithUnitCls> objBomUnit { get; set; }
        public List<productWithTagsCls> objTagsLst { get; set; }
    }

    public class productWithTagsCls
    {
        public decimal buyRate { get; set; }
        public string grossWeight { get; set; }
        public string grossWeightUnit { get; set; }
        /// <summary>
        /// isNotApproved is a bool and strApproved is a separate text member; setting one leaves
        /// the other unchanged.
        /// </summary>
        public bool isNotApproved { get; set; }
        public string netWeight { get; set; }
        public string netWeightUnit { get; set; }
        /// <summary>
        /// productID and tagNumberCount are nullable ints.
        /// </summary>
        public int? productID { get; set; }
        public string productName { get; set; }
        public decimal sellRate { get; set; }
        public int Serial { get; set; }
        public string strApproved { get; set; }
        public string strProduct { get; set; }
        public string strproductName { get; set; }
        public string strRate { get; set; }
        public string strtagNumber { get; set; }
        public string tagNumber { get; set; }
        public int? tagNumberCount { get; set; }
    }

    public class productBOMWithUnitCls
    {
        public string altUnitName { get; set; }
        /// <summary>
        /// An int code paired with the decimal altUnitValue and the unit name.
        /// </summary>
        public int altUnitValType { get; set; }
        public decimal altUnitValue { get; set; }
        public decimal qty { get; set; }
        public string tagNumber { get; set; }
    }
}
