/*
 * Shows a window that lists the receipts and the reverse-bill rows of the ViewInvoicePL it is
 * given, and offers buttons to move to other windows. The constructor turns objBill.objrcpt and
 * objBill.objRvrseBillLst into display rows, binds them to lstrcpt and lstsalertn, and collapses
 * stkreturn when there are no reverse-bill rows. Picking a reverse-bill row opens InvoiceDetails
 * for that row's sr. Every handler follows one pattern: show the new window, then close this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Documents.Serialization;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using VellaZa;

using WindowPosPL;
using VellaZa.Properties;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for AllVouchers.xaml
    /// </summary>
    public partial class AllVouchers : Window
    {
        /// <summary>
        /// Invoice data passed in by the caller; only the constructor reads it.
        /// </summary>
        ViewInvoicePL objresult;
        /// <summary>
        /// Receipt rows bound to lstrcpt, built once in the constructor.
        /// </summary>
        List<recptcls> mData;
        /// <summary>
        /// Reverse-bill rows bound to lstsalertn, kept in the same order as that list so its
        /// SelectedIndex can pick a row here.
        /// </summary>
        List<salereturncls> salemData;
        public AllVouchers(ViewInvoicePL objresult)
        {
            InitializeComponent();
            this.objresult = objresult;
            // The header text comes from the saved user settings, not from the invoice data.
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            this.mData = new List<recptcls>();
            this.salemData = new List<salereturncls>();
            // Running 1-based serial that counts only receipts that pass the filter. For example,
            // if the second of three receipts has billType 29, the serials are 1 and 2.
            int i = 0;
            foreach (var item in objresult.objBill.objrcpt.Where(r => r.billType != 29))
            {
                i += 1;
                recptcls nrcpt = new recptcls();
                nrcpt.Serial = i;
                // The "hh" specifier is a 12-hour clock with no AM/PM marker, so 14:05 on 3 March
                // 2024 shows as "03-Mar-2024 02:05".
                nrcpt.cDt = string.Format("{0:dd-MMM-yyyy hh:mm}", item.cdt);
                nrcpt.ReceiptType = CommonFunction.saleInvoiceType(item.billType);
                nrcpt.ReceiptNumber = item.RcpNo.ToString();
                // "G29" prints the amount without trailing zeros, so 150.50 shows as "150.5".
                nrcpt.ReceiptAmount = item.PaidAmt.ToString("G29");
                nrcpt.TDSAmount = item.TDSAmt.ToString("G29");
                if (item.billType == 28)
                {//bounceorder
                    nrcpt.PaymentMode = "Bounce Order";
                }
                else if (item.billType == 29)
                {//salereturn
                    nrcpt.PaymentMode = "Sale Return";
                }
                else if (item.billType == 24)
                {//Credit Note
                    nrcpt.PaymentMode = "Credit Note";
                }
                else
                {
                    // The payment label comes from pType. When that label is "Unpaid", the invoice
                    // type label is shown instead.
                    string billPT = CommonFunction.billPType(item.pType);
                    if (billPT == "Unpaid")
                    {
                        nrcpt.PaymentMode = CommonFunction.saleInvoiceType(item.billType);
                    }
                    else
                    {
                        nrcpt.PaymentMode = CommonFunction.billPType(item.pType);
                    }

                }
                mData.Add(nrcpt);
            }

            lstrcpt.ItemsSource = mData;

            //sale return
            i = 0;
            foreach (var item in objresult.objBill.objRvrseBillLst)
            {

                i += 1;
                salereturncls nsale = new salereturncls();
                nsale.sr = item.sr;
                nsale.Serial = i;
                nsale.cDt = string.Format("{0:dd-MMM-yyyy hh:mm}", item.billDate);
                nsale.Type = CommonFunction.saleInvoiceType(item.billType);
                // Rows with no invoice number show their sr instead.
                if (string.IsNullOrEmpty(item.invoiceNumber))
                {
                    nsale.InvoiceNumber = item.sr.ToString();
                }
                else
                {
                    nsale.InvoiceNumber = item.invoiceNumber.ToString();
                }
                nsale.BillQt = CommonFunction.AmountToShort(item.proQuant);
                // The amount column depends on billType: type 2 shows the paid amount, type 4
                // shows the TDS amount, and type 11 shows the total bill amount with a minus sign.
                // Every other type shows the total bill amount.
                if (item.billType == 2)
                {//hack for deposit credit
                    nsale.BillAmt = CommonFunction.AmountToShort(item.paidAmt);
                }
                else if (item.billType == 4)
                {//hack for TDS credit
                    nsale.BillAmt = CommonFunction.AmountToShort(item.tdsAmt);
                }
                else if (item.billType == 11)
                {//hack for SaleReturn
                    nsale.BillAmt = "-" + CommonFunction.AmountToShort(item.ttBilAmt);
                }
                else
                {
                    nsale.BillAmt = CommonFunction.AmountToShort(item.ttBilAmt);
                }

                // For type 11 the TDS and paid columns also get a leading "-". This keeps all
                // three amount columns of such a row negated alike. The sign is added as text,
                // after AmountToShort has formatted the value.
                if (item.billType == 11)
                {
                    nsale.TDS = "-" + CommonFunction.AmountToShort(item.tdsAmt);
                }
                else
                {
                    nsale.TDS = CommonFunction.AmountToShort(item.tdsAmt);
                }

                if (item.billType == 11)
                {
                    nsale.PaidAmt = "-" + CommonFunction.AmountToShort(item.paidAmt);
                }
                else
                {
                    nsale.PaidAmt = CommonFunction.AmountToShort(item.paidAmt);
                }
                salemData.Add(nsale);
            }
            lstsalertn.ItemsSource = salemData;
            // With no reverse-bill rows, the whole return section is hidden rather than shown
            // empty.
            if (salemData.Count == 0)
            {
                stkreturn.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Opens InvoiceDetails for the selected row's sr with an empty second argument, then
        /// closes this window. If anything throws, the catch discards it and this window stays
        /// open.
        /// </summary>
        private void lvItems_SelectionChangedSales(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                int index = lstsalertn.SelectedIndex;
                // The check only compares the index against the row count from above.
                if (salemData.Count > index)
                {
                    InvoiceDetails invoiceDetails = new InvoiceDetails(salemData[index].sr.ToString(), string.Empty);
                    invoiceDetails.Show();
                    Close();
                }
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Shows the performance report and closes this window. An exception inside the try leaves
        /// this window open.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                PerformanceReport performanceReport = new PerformanceReport();
                performanceReport.Show();
                this.Close();
            }
            catch (Exception ex)
            {


            }
        }
        /// <summary>
        /// Opens the ledger window and closes this one. There is no try here, so an exception in
        /// the Ledger constructor reaches the caller.
        /// </summary>
        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger performanceReport = new Ledger();
            performanceReport.Show();
            this.Close();
        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings performanceReport = new Settings();
            performanceReport.Show();
            this.Close();
        }

        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger performanceReport = new CashLedger();
                performanceReport.Show();
                this.Close();
            }
            catch (Exception ex)
            {


            }
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            // StockTransferInwards is opened with the code "10". The handlers below reuse the same
            // window with the codes "31", "8" and "12".
            StockTransferInwards orderHistory = new StockTransferInwards("10");
            orderHistory.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards orderHistory = new StockTransferInwards("31");
            orderHistory.Show();
            this.Close();
        }
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            // Returns to MainWindow, built with null and 0, and closes this window.
            MainWindow mainWindow = new MainWindow(null, 0);
            mainWindow.Show();
            this.Close();
        }
        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards orderHistory = new StockTransferInwards("8");
            orderHistory.Show();
            this.Close();
        }
        /// <summary>
        /// Opens MyStock. As with the other guarded handlers, a failure leaves this window open.
        /// </summary>
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock mystock = new MyStock();
                mystock.Show();
                this.Close();
            }
            catch (Exception ex)
            {


            }
        }
        private void Button_Click_OpenMyPurchase(object sender, RoutedEventArgs e)
        {
            try
            {
                StockTransferInwards mystock = new StockTransferInwards("12");
                mystock.Show();
                this.Close();

            }
            catch (Exception ex)
            {


            }
        }
    }
}
