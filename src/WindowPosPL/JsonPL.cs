/*
 * Declares four wrapper classes, each holding one list named json, and the row class for each
 * list. Every row member is a string, so amounts, percentages, ids and codes travel through the
 * JSON as text and need parsing after reading.
 */
using System.Collections.Generic;

namespace WindowPosPL
{
    // The bill's JSON columns (billPayModJsn, prodtJsn, prodtTaxJsn, allTaxJsn): serialised with
    // Newtonsoft and read back by InvoiceViewOffline under "json" with these member names as keys;
    // every value is text.
    public class billingPaymentModeJson
    {
        /// <summary>
        /// When a JSON document has no "json" key, Newtonsoft leaves this list null rather than
        /// empty.
        /// </summary>
        public List<billingPaymentModeJsonCls> json { get; set; }
    }

    public class billingPaymentModeJsonCls
    {
        public string name { get; set; }
        public string amount { get; set; }
        public string reference { get; set; }
        /// <summary>
        /// Held as text, while the typed payment-mode row stores pType as an int.
        /// </summary>
        public string pType { get; set; }
    }

    public class prodtJsn
    {
        public List<billingProductJsonGstCls> json { get; set; }
    }

    public class billingProductJsonGstCls
    {
        public string productName { get; set; }
        public string productID { get; set; }
        public string hsnSac { get; set; }
        public string narration { get; set; }
        /// <summary>
        /// rat, amt, disAmt and PromoAmt are text; each needs parsing before arithmetic.
        /// </summary>
        public string rat { get; set; }
        public string qty { get; set; }
        public string disAmt { get; set; }
        public string PromoAmt { get; set; }
        public string amt { get; set; }
        /// <summary>
        /// stkRefSr and stkRefRefSr match the string members of the same names on ProductPL, so
        /// they copy across without conversion.
        /// </summary>
        public string stkRefSr { get; set; }
        public string stkRefRefSr { get; set; }
        public string PromoPer { get; set; }
        public string disPer { get; set; }
        /// <summary>
        /// Named ttTxPer and ttTxAmt here but ttTaxPer and ttTaxAmt (decimals) on
        /// billingProductNTB.
        /// </summary>
        public string ttTxPer { get; set; }
        public string ttTxAmt { get; set; }
        public string unit { get; set; }
        public string ProductCode { get; set; }
    }

    public class prodtTaxJsn
    {
        public List<billingProductTaxsJsonGstCls> json { get; set; }
    }

    public class billingProductTaxsJsonGstCls
    {
        public string productName { get; set; }
        public string productID { get; set; }
        public string hsnSac { get; set; }
        public string taxName { get; set; }
        public string taxPer { get; set; }
        public string taxAmt { get; set; }
        public string qty { get; set; }
        public string netRate { get; set; }
        public string disPer { get; set; }
    }

    public class allTaxJsn
    {
        public List<billingTaxesJsonCls> json { get; set; }
    }

    public class billingTaxesJsonCls
    {
        public string taxName { get; set; }
        public string taxPer { get; set; }
        public string taxAmt { get; set; }
        /// <summary>
        /// Text form of the short billingTaxesNTB.taxType.
        /// </summary>
        public string taxType { get; set; }
    }
}
