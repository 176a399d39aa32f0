/*
 * Defines three display row types for invoices: a product line, a tax name with its amount, and an
 * HSN tax summary with three fixed tax slots. Nearly every value, including the visibility
 * members, is a string, so numbers are formatted before assignment.
 */
namespace WindowPosPL
{
    // Rows built in code and bound in the invoice views' XAML.
    public class VieewInvoiceProductPL
    {
        public string Amount { get; set; }
        /// <summary>
        /// The three quantity members stay nullable decimals, while Amount, Rate, Quantity and Tax
        /// are text.
        /// </summary>
        public decimal? bounceQty { get; set; }
        public string DisPer { get; set; }
        public string HSNSAC { get; set; }
        public string hsnVisible { get; set; }
        public string ImgUrl { get; set; }
        public string ItemCode { get; set; }
        public string narration { get; set; }
        public string narrationStatus { get; set; }
        public decimal? othBounceQty { get; set; }
        public string ProductName { get; set; }
        public string Quantity { get; set; }
        public string Rate { get; set; }
        public string ShowImage { get; set; }
        public int sr { get; set; }
        public string Tax { get; set; }
        public decimal? ttQty { get; set; }
    }

    public class ViewInvoiceTax
    {
        public string TaxAmt { get; set; }
        public string TaxName { get; set; }
    }

    public class ViewInvoiceHSNTaxDetails
    {
        /// <summary>
        /// The only int in the summary row; every other member is text.
        /// </summary>
        public int ColmnWidth { get; set; }
        public string discountVisible { get; set; }
        public string Disscount { get; set; }
        public string HSNSEC { get; set; }
        /// <summary>
        /// Three fixed tax slots, each with its own Rate, Amount and Visible member, so a summary
        /// row holds at most three taxes.
        /// </summary>
        public string Tax1Amount { get; set; }
        public string Tax1Rate { get; set; }
        public string Tax1Visible { get; set; }
        public string Tax2Amount { get; set; }
        public string Tax2Rate { get; set; }
        public string Tax2Visible { get; set; }
        public string Tax3Amount { get; set; }
        public string Tax3Rate { get; set; }
        public string Tax3Visible { get; set; }
        public string Taxvalue { get; set; }
    }
}
