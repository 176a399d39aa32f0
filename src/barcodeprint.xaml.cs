/*
 * Fills up to eight fixed label slots in a WPF window from a product list and prints the label
 * area on request. Products are matched to slots by position, and items past the eighth are not
 * shown. The other buttons open another window and close this one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WindowPosPL;

namespace VellaZa
{
    public partial class BarcodePrint : Window
    {
        private List<productWithTagsCls> mDataPrint;
        private List<BarCodeListPL> mData;
        public string batchStockNumber = "";

        public BarcodePrint(List<productWithTagsCls> mDataPrint)
        {
            InitializeComponent();
            this.mDataPrint = mDataPrint;

            // Parallel arrays over the eight XAML slots, so index n reaches every control of slot
            // n. All five arrays must keep the same length and order.
            StackPanel[] panels = { stkmain0, stkmain1, stkmain2, stkmain3, stkmain4, stkmain5, stkmain6, stkmain7 };
            TextBlock[] grossWeights = { txtgrossWeight0, txtgrossWeight1, txtgrossWeight2, txtgrossWeight3, txtgrossWeight4, txtgrossWeight5, txtgrossWeight6, txtgrossWeight7 };
            TextBlock[] netWeights = { txtnetWeight0, txtnetWeight1, txtnetWeight2, txtnetWeight3, txtnetWeight4, txtnetWeight5, txtnetWeight6, txtnetWeight7 };
            TextBlock[] productNames = { txtPrdName0, txtPrdName1, txtPrdName2, txtPrdName3, txtPrdName4, txtPrdName5, txtPrdName6, txtPrdName7 };
            Barcode[] barcodes = { txtbarcode0, txtbarcode1, txtbarcode2, txtbarcode3, txtbarcode4, txtbarcode5, txtbarcode6, txtbarcode7 };

            // Stops at the shorter of the list and the slot count. Slots with no item keep the
            // visibility set in XAML.
            for (int index = 0; index < mDataPrint.Count && index < panels.Length; index++)
            {
                productWithTagsCls item = mDataPrint[index];
                panels[index].Visibility = Visibility.Visible;
                // Joins value and unit with " / ", so a grossWeight of 10.5 with unit "g" shows
                // "G.W. 10.5 / g".
                grossWeights[index].Text = "G.W. " + item.grossWeight + " / " + item.grossWeightUnit;
                netWeights[index].Text = "N.W. " + item.netWeight + " / " + item.netWeightUnit;
                productNames[index].Text = item.productName;
                barcodes[index].Code = item.tagNumber;
            }
        }

        private void PrintSimpleTextButton_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            // Because ShowDialog is not called, PrintVisual sends the sktprint element straight to
            // the default printer. "Printing." is the job description.
            printDialog.PrintVisual(sktprint, "Printing.");
        }

        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            // Each navigation handler shows the new window before closing this one.
            Pages.StockTransferInwards orderHistory = new Pages.StockTransferInwards("10");
            orderHistory.Show();
            Close();
        }

        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            Pages.StockTransferInwards orderHistory = new Pages.StockTransferInwards("5");
            orderHistory.Show();
            Close();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = new MainWindow(null, 0);
            mainWindow.Show();
            Close();
        }

        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            Pages.StockTransferInwards orderHistory = new Pages.StockTransferInwards("8");
            orderHistory.Show();
            Close();
        }

        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            // If opening the stock window throws, the exception is swallowed and this window stays
            // open.
            try
            {
                Pages.MyStock myStock = new Pages.MyStock();
                myStock.Show();
                Close();
            }
            catch (Exception)
            {
            }
        }

        private void Button_Click_OpenMyPurchase(object sender, RoutedEventArgs e)
        {
            // As with the stock window, a failure here is swallowed and this window stays open.
            try
            {
                Pages.StockTransferInwards purchase = new Pages.StockTransferInwards("12");
                purchase.Show();
                Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
