/*
 * Builds the payment-mode summary shown in the invoice window's lstpaymentmode list from the
 * loaded objlst record. FillPaymentMode first wraps the record's own payment type and paid amount
 * in a one-row receipt list (objrcpt), then parses the stored payment-mode JSON into
 * objrcptPayMod. The two lists are totalled into per-category buckets, and each non-zero bucket
 * becomes a labelled row bound to the list. Both objrcpt and objrcptPayMod are replaced on every
 * call, so they reflect only the latest fill.
 */
namespace VellaZa.Pages
{
    public partial class InvoiceViewOffline : System.Windows.Window
    {
        private void FillPaymentMode()
        {
            objrcpt = new System.Collections.Generic.List<WindowPosPL.Receiptdetails>();
            WindowPosPL.Receiptdetails r1 = new WindowPosPL.Receiptdetails();
            // A non-numeric payment type is written back to objlst as "0", so the record's pType
            // stays "0" for the comparisons further down and Convert.ToInt16 gets a parsable
            // value.
            if (!CommonFunction.IsNumber(objlst.pType))
            {
                objlst.pType = "0";
            }
            r1.pType = System.Convert.ToInt16(objlst.pType);
            r1.PaidAmt = System.Convert.ToDecimal(objlst.paidAmt);
            // The header row is always tagged billType 2, so in the receipt loop below only the
            // billType 2 branches can match it.
            r1.billType = (short)2;
            objrcpt.Add(r1);
            objrcptPayMod = new System.Collections.Generic.List<WindowPosPL.ReceiptPaymentModeDetails>();
            System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
            // The stored JSON has a top-level "json" collection whose entries carry name, pType,
            // amount and reference; billing stores "" (read as null) when it made no entry.
            dynamic result = js.Deserialize<dynamic>(objlst.billPayModJsn);
            foreach (var item in result == null ? new object[0] : result["json"])
            {
                // Entries missing a name or holding a non-numeric pType or amount are dropped
                // silently rather than failing the whole parse.
                if (!string.IsNullOrEmpty(item["name"]) && CommonFunction.IsNumber(item["pType"]) && CommonFunction.IsDecimal(item["amount"]))
                {
                    WindowPosPL.ReceiptPaymentModeDetails r = new WindowPosPL.ReceiptPaymentModeDetails();
                    r.PaymentMode = item["name"];
                    r.Amount = System.Convert.ToDecimal(item["amount"]);
                    r.ReferenceNo = item["reference"];
                    r.pType = System.Convert.ToInt16(item["pType"]);
                    objrcptPayMod.Add(r);
                }
            }

            System.Collections.Generic.List<WindowPosPL.ReceiptPaymentModeDetails> summary = new System.Collections.Generic.List<WindowPosPL.ReceiptPaymentModeDetails>();
            // For bill types 29, 11, 18 and 24 no totals are built, so the list is bound to an
            // empty summary.
            if (objlst.billType != "29" && objlst.billType != "11" && objlst.billType != "18" && objlst.billType != "24")
            {
                decimal cashamt = 0, camt = 0, bamt = 0, wamt = 0, srtamt = 0, scamt = 0;
                foreach (WindowPosPL.ReceiptPaymentModeDetails row in objrcptPayMod)
                {
                    // JSON split rows are counted only when the bill's own type is "22"; for any
                    // other type the header row alone supplies the totals. With type "22" and
                    // entries cash (pType 1, amount 40) and card (pType 6, amount 60), the result
                    // is Cash 40.00 and Card 60.00.
                    if (row.pType == 1 && objlst.pType == "22")
                        cashamt += row.Amount;
                    else if (row.pType == 21 && objlst.pType == "22")
                        wamt += row.Amount;
                    else if (row.pType == 6 && objlst.pType == "22")
                        camt += row.Amount;
                    else if (row.pType == 26 && objlst.pType == "22")
                        bamt += row.Amount;
                    else if (row.pType == 29 && objlst.pType == "22")
                        scamt += row.Amount;
                }
                foreach (WindowPosPL.Receiptdetails row in objrcpt)
                {
                    // Type 22 is in none of the billType 2 lists, so a "22" header adds nothing
                    // here and does not double-count its split. For a type "1" bill with paidAmt
                    // 100, only cashamt gets 100 and the rows read Cash: 100.00.
                    if (row.billType == 2 && row.pType == 1)
                        cashamt += row.PaidAmt;
                    else if (row.billType == 30 && (row.pType == 1 || row.pType == 24))
                        cashamt -= row.PaidAmt;
                    else if (row.billType == 2 && (row.pType == 2 || row.pType == 3 || row.pType == 4 || row.pType == 5 || row.pType == 7 || row.pType == 8 || row.pType == 10 || row.pType == 11 || row.pType == 12 || row.pType == 16 || row.pType == 26))
                        bamt += row.PaidAmt;
                    else if (row.billType == 2 && (row.pType == 6 || row.pType == 9))
                        camt += row.PaidAmt;
                    else if (row.billType == 30 && (row.pType == 2 || row.pType == 3 || row.pType == 4 || row.pType == 5 || row.pType == 7 || row.pType == 8 || row.pType == 10 || row.pType == 11 || row.pType == 12 || row.pType == 16 || row.pType == 26 || row.pType == 28 || row.pType == 26))
                        bamt -= row.PaidAmt;
                    else if (row.billType == 30 && (row.pType == 6 || row.pType == 9 || row.pType == 24 || row.pType == 29))
                        camt -= row.PaidAmt;
                    else if (row.billType == 2 && row.pType == 21)
                        wamt += row.PaidAmt;
                    else if (row.billType == 30 && (row.pType == 21 || row.pType == 27))
                        wamt -= row.PaidAmt;
                    else if (row.billType == 29)
                        srtamt += row.PaidAmt;
                }
                // Rows are added in a fixed order: Cash, Card, Bank, Store Credit, Wallet, Sale
                // Return. Each block creates a new object so every summary row is distinct.
                WindowPosPL.ReceiptPaymentModeDetails r = new WindowPosPL.ReceiptPaymentModeDetails();
                // Only zero totals are skipped; a negative total still produces a row, shown with
                // a minus sign.
                if (cashamt != 0)
                {
                    r = new WindowPosPL.ReceiptPaymentModeDetails();
                    r.strReceiptSr = "Cash: ";
                    // The formatted total goes in PaymendMode and the label in strReceiptSr; the
                    // list's template must bind those two properties.
                    r.PaymendMode = cashamt.ToString("0.00");
                    summary.Add(r);
                }
                if (camt != 0)
                {
                    r = new WindowPosPL.ReceiptPaymentModeDetails();
                    r.strReceiptSr = "Card: ";
                    r.PaymendMode = camt.ToString("0.00");
                    summary.Add(r);
                }
                if (bamt != 0)
                {
                    r = new WindowPosPL.ReceiptPaymentModeDetails();
                    r.strReceiptSr = "Bank: ";
                    r.PaymendMode = bamt.ToString("0.00");
                    summary.Add(r);
                }
                if (scamt != 0)
                {
                    r = new WindowPosPL.ReceiptPaymentModeDetails();
                    r.strReceiptSr = "Store Credit: ";
                    r.PaymendMode = scamt.ToString("0.00");
                    summary.Add(r);
                }
                if (wamt != 0)
                {
                    r = new WindowPosPL.ReceiptPaymentModeDetails();
                    r.strReceiptSr = "Wallet: ";
                    r.PaymendMode = wamt.ToString("0.00");
                    summary.Add(r);
                }
                if (srtamt != 0)
                {
                    r = new WindowPosPL.ReceiptPaymentModeDetails();
                    r.strReceiptSr = "Sale Return: ";
                    r.PaymendMode = srtamt.ToString("0.00");
                    summary.Add(r);
                }
            }
            // The summary is assigned even when it is empty, which clears any rows left from an
            // earlier fill.
            lstpaymentmode.ItemsSource = summary;
        }
    }
}
