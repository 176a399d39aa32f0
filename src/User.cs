/*
 * A bill-grid row that holds its numbers as display strings — prices, rates, tax percentages and
 * amounts, discount and quantities — ready for binding, with only stock and the two serials kept
 * as integers. The per-product tax details travel with the row as a list.
 */
using System.Collections.Generic;
using WindowPosPL;

namespace VellaZa
{
    /// <summary>One line of the bill grid; amounts are kept as formatted text.</summary>
    public class User
    {
        /// <summary>
        /// Stock available for the product, kept as a number unlike the amounts.
        /// </summary>
        public int availableStock { get; set; }
        public string BillAmt { get; set; }
        public string CGST { get; set; }
        public string CgstAmt { get; set; }
        public string Disccount { get; set; }
        public string HSNSac { get; set; }
        public string IGST { get; set; }
        public string IgstAmt { get; set; }
        public string ItemName { get; set; }
        public string Narationvisible { get; set; }
        public string Narration { get; set; }
        /// <summary>
        /// Tax entries for the product on this line.
        /// </summary>
        public List<ProductTaxPL> objPrdtaxt { get; set; }
        public string Price { get; set; }
        public string ProdId { get; set; }
        public string ProductCode { get; set; }
        public int ProductSr { get; set; }
        public string Promotion { get; set; }
        public string Quantity { get; set; }
        public string Rate { get; set; }
        public string SGST { get; set; }
        public string SgstAmt { get; set; }
        public int Sr { get; set; }
        public string stkRefRefSr { get; set; }
        public string stkRefSr { get; set; }
        public string strRate { get; set; }
        public string ttQuantity { get; set; }
        public string Unittype { get; set; }
        public string width { get; set; }
    }
}
