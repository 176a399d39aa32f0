/*
 * Defines the data shapes for a billed invoice. ViewInvoicePL wraps a billingPdfCls, which groups
 * one billingNTBPL header and one dispatch record with lists of product lines, per-product taxes,
 * bill taxes, receipts, payment modes, addresses, reversed bills and tax numbers. The typed
 * classes carry decimals, DateTimes and numeric codes, while billingNTB stores most bill values as
 * strings. No class here has logic or initialises its lists, so every list member stays null until
 * a caller assigns it.
 */
using System;
using System.Collections.Generic;

namespace WindowPosPL
{
    /// <summary>
    /// Pairs a name and a contact display code with the full billingPdfCls bundle and two decimal
    /// discount figures.
    /// </summary>
    public class ViewInvoicePL
    {
        public string invoiceName { get; set; }
        /// <summary>
        /// This objBill is a billingPdfCls, which has its own objBill of type billingNTBPL, so the
        /// header is reached as objBill.objBill.
        /// </summary>
        public billingPdfCls objBill { get; set; }
        public int showContactInfoType { get; set; }
        /// <summary>
        /// Same names and decimal type as the pair on billingNTB, so these values copy across
        /// without any parsing.
        /// </summary>
        public decimal TTPrdDisAmt { get; set; }
        public decimal TTPrdDisAmtMRP { get; set; }
    }

    /// <summary>
    /// Holds two single objects (objBill and objDispatch) and nine lists; any of them may be null
    /// when a caller leaves it unset.
    /// </summary>
    public class billingPdfCls
    {
        public billingNTBPL objBill { get; set; }
        public List<billingBranchTaxNTB> objBranchTaxNum { get; set; }
        public billingDispatchNTB objDispatch { get; set; }
        /// <summary>
        /// Product lines and their tax rows come as two separate lists; both row types carry an int
        /// productID, so a tax row can be matched to its line by that value.
        /// </summary>
        public List<billingProductNTB> objPrds { get; set; }
        public List<billingProductTaxsNTB> objPrdTxs { get; set; }
        public List<Receiptdetails> objrcpt { get; set; }
        public List<ReceiptPaymentModeDetails> objrcptPayMod { get; set; }
        /// <summary>
        /// Reuses billingNTBPL, the header type, so each reversed bill entry carries the full
        /// header member set.
        /// </summary>
        public List<billingNTBPL> objRvrseBillLst { get; set; }
        public List<billingAdressesNTB> objShpAdr { get; set; }
        public List<billingTaxesNTB> objTax { get; set; }
        public List<myCompanyTaxNumbersTB> objTxNumbers { get; set; }
    }

    /// <summary>
    /// Its ewayNo is separate from billingNTBPL.EwayBillNo; filling one does not fill the other.
    /// </summary>
    public class billingDispatchNTB
    {
        public int dispatchByType { get; set; }
        public string ewayNo { get; set; }
    }

    /// <summary>An invoice header; also a bill row of the report and voucher lists.</summary>
    public class billingNTBPL
    {
        public int assignTo { get; set; }
        public string assignToLoginID { get; set; }
        public string assignToMobile { get; set; }
        public string assignToName { get; set; }
        public int Autoprint { get; set; }
        /// <summary>
        /// Several amounts sit side by side as independent decimals (balnceAmt, paidAmt, payAmt,
        /// netAmt, NetAmount, ttBilAmt); nothing here keeps them consistent with each other.
        /// </summary>
        public decimal balnceAmt { get; set; }
        /// <summary>
        /// DateTime members are not nullable, so an unset date reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime billDate { get; set; }
        public string billRemarks { get; set; }
        /// <summary>
        /// billType and pType are short here, the same type as on Receiptdetails, so values compare
        /// between the two without conversion.
        /// </summary>
        public short billType { get; set; }
        public int BuyerCompanyShipmentTBSr { get; set; }
        public string buyerOrderNo { get; set; }
        public DateTime cDt { get; set; }
        public string cmpAddress { get; set; }
        public string cmpCity { get; set; }
        public string cmpContactNo { get; set; }
        public string cmpEmail { get; set; }
        public string cmpLocation { get; set; }
        public string cmpName { get; set; }
        public string cmpPinCode { get; set; }
        public string cmpState { get; set; }
        public decimal ConfirmedQty { get; set; }
        public string countryCode { get; set; }
        public string CURRENCYNAME { get; set; }
        public string CURRENCYSYMBOL { get; set; }
        public string customerName { get; set; }
        public DateTime dueDate { get; set; }
        public string email { get; set; }
        public string EwayBillNo { get; set; }
        public decimal grossAmt { get; set; }
        public string gstNo { get; set; }
        public bool hideInvcProdHsnTaxLst { get; set; }
        public string invoiceNumber { get; set; }
        public string issuedByName { get; set; }
        /// <summary>
        /// A string rather than a bool, so callers test its text content, not true or false.
        /// </summary>
        public string isVisibleTotal { get; set; }
        public string keyCmpCategory { get; set; }
        public string keyCmpName { get; set; }
        public int keyCmpShipmentSr { get; set; }
        public string mobile { get; set; }
        public string MycmpLogo { get; set; }
        public decimal NetAmount { get; set; }
        public decimal netAmt { get; set; }
        public decimal notConfirmedQty { get; set; }
        public decimal othChargesAmt { get; set; }
        public decimal paidAmt { get; set; }
        public decimal payAmt { get; set; }
        public DateTime paymentDate { get; set; }
        public string payRemarks { get; set; }
        public string PosReceiptId { get; set; }
        public decimal proQuant { get; set; }
        public short pType { get; set; }
        public decimal raoundOffAmt { get; set; }
        public decimal reverseAmt { get; set; }
        public int Serial { get; set; }
        public int sr { get; set; }
        public string stateCode { get; set; }
        public string storeName { get; set; }
        /// <summary>
        /// The str* members hold text forms of amounts and dates next to the decimal and DateTime
        /// members; they are set independently and are not derived from them.
        /// </summary>
        public string strbillamt { get; set; }
        public string strBilldate { get; set; }
        public string strDays { get; set; }
        public string strPaidAmt { get; set; }
        public string strPendingamt { get; set; }
        public string strTotalbillamt { get; set; }
        public string strTotalPaidAmt { get; set; }
        public string strTotalPendingamt { get; set; }
        public decimal taxAmt { get; set; }
        public decimal taxPercent { get; set; }
        public decimal tdsAmt { get; set; }
        public decimal tdsPer { get; set; }
        public decimal TendorAmt { get; set; }
        public string termsNConditions { get; set; }
        public decimal ttBilAmt { get; set; }
        public string WordAmt { get; set; }
    }

    public class billingProductNTB
    {
        /// <summary>
        /// bounceQty, othBounceQty and ttQty are nullable, so null means no value, while the other
        /// quantities default to 0.
        /// </summary>
        public decimal? bounceQty { get; set; }
        public decimal disAmt { get; set; }
        public decimal disPer { get; set; }
        public decimal ExchangeQty { get; set; }
        public decimal expQty { get; set; }
        public decimal grossAmt { get; set; }
        public string HsnSac { get; set; }
        public string ImgUrl { get; set; }
        public bool isComboPrd { get; set; }
        /// <summary>
        /// An int, not a bool, so any non-zero value is possible here.
        /// </summary>
        public int isOthChrgs { get; set; }
        public string itemCode { get; set; }
        public decimal MRPdisAmt { get; set; }
        public string name { get; set; }
        public string narration { get; set; }
        public decimal netAmt { get; set; }
        public decimal netRate { get; set; }
        public decimal? othBounceQty { get; set; }
        public string ProductCode { get; set; }
        public int productID { get; set; }
        public decimal PromoDiscount { get; set; }
        public decimal qty { get; set; }
        public int sr { get; set; }
        public string tagNumber { get; set; }
        public decimal? ttQty { get; set; }
        public decimal ttTaxAmt { get; set; }
        public decimal ttTaxPer { get; set; }
        public string unit { get; set; }
    }

    /// <summary>
    /// One row per product and tax name, repeating the product's HsnSac, qty, netRate and disPer on
    /// each row.
    /// </summary>
    public class billingProductTaxsNTB
    {
        public decimal disPer { get; set; }
        public string HsnSac { get; set; }
        public decimal netRate { get; set; }
        public int productID { get; set; }
        public string productNm { get; set; }
        public decimal qty { get; set; }
        public decimal taxAmt { get; set; }
        public string taxName { get; set; }
        public decimal taxPer { get; set; }
    }

    public class billingTaxesNTB
    {
        public decimal taxAmt { get; set; }
        public string taxName { get; set; }
        public decimal taxPercent { get; set; }
        /// <summary>
        /// A short code; the matching JSON row (billingTaxesJsonCls.taxType) holds it as text.
        /// </summary>
        public short taxType { get; set; }
    }

    public class billingAdressesNTB
    {
        public string address1 { get; set; }
        public int billAdrsType { get; set; }
        public string city { get; set; }
        public string gstNo { get; set; }
        public string location { get; set; }
        public string name { get; set; }
        public string pinCode { get; set; }
        public string state { get; set; }
    }

    public class billingBranchTaxNTB
    {
        public string fieldName { get; set; }
        public string fieldValue { get; set; }
        public int taxNumFor { get; set; }
    }

    public class Receiptdetails
    {
        public short billType { get; set; }
        public DateTime cdt { get; set; }
        public decimal PaidAmt { get; set; }
        public string PaymendMode { get; set; }
        public short pType { get; set; }
        /// <summary>
        /// Nullable, so a receipt row can exist without a receipt number.
        /// </summary>
        public int? RcpNo { get; set; }
        public decimal TDSAmt { get; set; }
    }

    /// <summary>
    /// PaymendMode and PaymentMode are two distinct properties; a value set on one is not visible
    /// through the other.
    /// </summary>
    public class ReceiptPaymentModeDetails
    {
        public decimal Amount { get; set; }
        public string PaymendMode { get; set; }
        public string PaymentMode { get; set; }
        /// <summary>
        /// An int here, whereas Receiptdetails.pType is a short.
        /// </summary>
        public int pType { get; set; }
        public string ReferenceNo { get; set; }
        public string strReceiptSr { get; set; }
    }

    public class myCompanyTaxNumbersTB
    {
        public string taxname { get; set; }
        public string taxNumber { get; set; }
    }

    /// <summary>
    /// Carries two email members, EmailID and altEmailID, plus a mobile and a serial.
    /// </summary>
    public class RefBuyerNCmpAdressCls
    {
        public string altEmailID { get; set; }
        public string EmailID { get; set; }
        public string mobile { get; set; }
        public string name { get; set; }
        public int sr { get; set; }
    }

    /// <summary>A row of the local offline bill table billingNTB; every column is text.</summary>
    public class billingNTB
    {
        /// <summary>
        /// allTaxJsn, billPayModJsn, prodtJsn and prodtTaxJsn hold JSON text whose shapes are the
        /// classes in JsonPL.cs.
        /// </summary>
        public string allTaxJsn { get; set; }
        public int Autoprint { get; set; }
        public string BillDate { get; set; }
        public string billedToType { get; set; }
        public string billPayModJsn { get; set; }
        public string billRemarks { get; set; }
        public string billType { get; set; }
        public string cBy { get; set; }
        public string countryCode { get; set; }
        public string customerEmail { get; set; }
        public string customerMobile { get; set; }
        public string customerName { get; set; }
        public string DelAddress { get; set; }
        public string DelCity { get; set; }
        public string DelPincode { get; set; }
        public string DelState { get; set; }
        public string DraftInvoiceSr { get; set; }
        /// <summary>
        /// A string here but a decimal on billingNTBPL, so a copy between them needs parsing;
        /// decimal.Parse uses the current culture, so "120.50" reads as 120.50 only where "." is
        /// the decimal separator.
        /// </summary>
        public string grossAmt { get; set; }
        public string gstNo { get; set; }
        /// <summary>
        /// Named InVoiceNo here and invoiceNumber on billingNTBPL; the two do not map to each other
        /// by name.
        /// </summary>
        public string InVoiceNo { get; set; }
        public string keyCmpAdress { get; set; }
        public string keyCmpCity { get; set; }
        public string keyCmpCountry { get; set; }
        public string keyCmpLocation { get; set; }
        public string keyCmpName { get; set; }
        public string keyCmpPincode { get; set; }
        /// <summary>
        /// keyCmpShpSr is text here, while billingNTBPL.keyCmpShipmentSr is an int.
        /// </summary>
        public string keyCmpShpSr { get; set; }
        public string keyCmpState { get; set; }
        /// <summary>
        /// NetAmount, TendorAmt, TTPrdDisAmt and TTPrdDisAmtMRP are decimals and Autoprint is an
        /// int; the other members are strings.
        /// </summary>
        public decimal NetAmount { get; set; }
        public string netAmt { get; set; }
        public string othChargesAmt { get; set; }
        public string paidAmt { get; set; }
        public string payAmt { get; set; }
        public string prodtJsn { get; set; }
        public string prodtTaxJsn { get; set; }
        public string pType { get; set; }
        public string raoundOffAmt { get; set; }
        public string sBy { get; set; }
        public string taxAmt { get; set; }
        public string taxPercent { get; set; }
        public string tdsAmt { get; set; }
        public string tdsPer { get; set; }
        public decimal TendorAmt { get; set; }
        public string tokenKey { get; set; }
        public string ttBilAmt { get; set; }
        public decimal TTPrdDisAmt { get; set; }
        public decimal TTPrdDisAmtMRP { get; set; }
    }
}
