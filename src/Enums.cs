namespace VellaZa
{
    // Bill types (CommonFunction.saleInvoiceType codes), settled from InvoiceDetails, which tests
    // the same branches as Print88MM with literals: "Invoice No." heading 0/3/8 (0 alone left out
    // of the tax-number list), quotation 9, order 10, debit note 11/18, expiry quantity 21; the
    // tax-number list's other types 5, 27, 29 (which name takes which of 3/8 and 5/27/29 changes nothing).
    public enum BillType
    {
        CashSale = 0,
        SaleReturn = 3,
        PurchaseReturn = 8,
        TaxSale = 5,
        Quotation = 9,
        Orders = 10,
        DebitToSupplier = 11,
        DebitToSuuplierWithPayTax = 18,
        CloseOrder = 21,
        TaxPurchase = 27,
        TaxCreditNote = 29
    }

    // Bill tax line types (allTaxJsn taxType): 1 tax shown as is, 2 "Add:", 3 "Less:" (deductions
    // are saved as "3"), as InvoiceDetails and MultiPrint80MM test with literals.
    public enum TaxType
    {
        Tax = 1,
        Excludetax = 1,
        Exclusive = 1,
        Surcharge = 2,
        IncludeTax = 2,
        Other_Charges = 2,
        Discount = 3,
        Lesstax = 3
    }

    // billAdrsType: Print88MM tests Bill where InvoiceDetails tests 3, and SHIP where it tests 1.
    public enum AdrresType
    {
        SHIP = 1,
        Bill = 3
    }

    // billAdrsType: 1 billing address, 3 the bill's outlet address (Multiprint vs MultiPrint80MM).
    public enum AddressType
    {
        BillingAdrress = 1,
        OutletAddress = 3
    }

    // Payment types (CommonFunction.billPType codes).
    public enum paymentModes
    {
        Cash = 1
    }
}
