/*
 * Drives a report hub window. It shows the signed-in user's name, POS id and a working date taken
 * from application settings. Most handlers open one report or navigation window and close this
 * one. The date text starts as the stored day-end date or today, can be replaced through a
 * calendar popup, and is passed as text to the day-end report. The day-start flow goes from a
 * click to a BackgroundWorker that calls a web endpoint with the user id and token, then to a
 * completion handler that reads the reply and updates a settings flag and the start-day border.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowPosPL;

namespace VellaZa.Pages
{
    /// <summary>
    /// Interaction logic for PerformanceReport.xaml
    /// </summary>
    public partial class PerformanceReport : Window
    {
        /// <summary>
        /// Created once by BackgroundWorkerForm from the constructor. A second RunWorkerAsync while
        /// a run is still busy throws InvalidOperationException, which the catch in the day-start
        /// click handler absorbs.
        /// </summary>
        BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Guards the calendar handler. It is set false just before the date popup or the day-end
        /// popup opens, and set true by the first selection change, so the change raised when that
        /// handler clears the selection is ignored.
        /// </summary>
        private bool checkSelect;


        public PerformanceReport()
        {
            InitializeComponent();
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            // When DayEndStatus is false the stored DayEndDate is shown, otherwise today's date.
            // The dd-MMM-yyyy format gives a two-digit day, an abbreviated month name and a
            // four-digit year, the same format used when a date is picked from the calendar.
            if (!Properties.Settings.Default.DayEndStatus)
            {
                txtdate.Text = String.Format("{0:dd-MMM-yyyy}", Properties.Settings.Default.DayEndDate);
            }
            else
            { txtdate.Text = String.Format("{0:dd-MMM-yyyy}", DateTime.Now); }
            // Escape is handled at window level so it can close whichever popup is open.
            this.KeyDown += new KeyEventHandler(MainWindow_KeyDown);
            // The worker must exist before any day-start click, because textbox1_MouseLeftDayStart
            // calls RunWorkerAsync on this field.
            BackgroundWorkerForm();
            // The start-day border is made visible here only when isDayEnded is set; otherwise its
            // visibility is left as it is.
            if (Properties.Settings.Default.isDayEnded)
            {
                brdstartday.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// Only wires the worker's DoWork and RunWorkerCompleted handlers; it does not start the
        /// worker.
        /// </summary>
        private void BackgroundWorkerForm()
        {
            try
            {
                backgroundWorker1 = new BackgroundWorker();
                backgroundWorker1.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWork);
                backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorkerOutlet_RunWorkerCompleted);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on a worker thread, so every control change goes through Dispatcher.Invoke. The
        /// reply body becomes e.Result, which RunWorkerCompleted reads. If any step throws, the
        /// catch leaves e.Result unset.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Hides the start-day border and shows the progress indicator while the request
                // runs; the completion handler hides the indicator again.
                Dispatcher.Invoke(() =>
                {
                    brdstartday.Visibility = Visibility.Collapsed;
                    pgrdaystart.Visibility = Visibility.Visible;
                });
                string uid = Properties.Settings.Default.Userid;
                string token = Properties.Settings.Default.Loginkey;
                WebClient client = new WebClient();
                // Userid and Tokenkey are sent as query-string parameters, read from settings at
                // the moment of the call.
                client.QueryString.Add("Userid", uid);
                client.QueryString.Add("Tokenkey", token);
                String result = "";
                // DownloadString blocks this worker thread until the whole response arrives. The
                // URL is CommonFunction.BASE_URL followed by viaGetDayStart.
                result = client.DownloadString(CommonFunction.BASE_URL + "viaGetDayStart");
                e.Result = result;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Runs on the UI thread after DoWork returns. Only the exact reply text "1" counts as
        /// success: it clears isDayEnded and shows a confirmation. Any other text restores the
        /// start-day border and is shown as the message. A null result left by a failed request
        /// converts to text that does not match "1", so it takes this same branch.
        /// </summary>
        private void BackgroundWorkerOutlet_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            pgrdaystart.Visibility = Visibility.Collapsed;
            string response = Convert.ToString(e.Result);
            if (response == "1")
            {
                Properties.Settings.Default.isDayEnded = false;
                MessageBox.Show("Your Day has been started.");
            }
            else
            {
                brdstartday.Visibility = Visibility.Visible;
                MessageBox.Show(response);
            }
        }

        /// <summary>
        /// Escape closes the date popup first. Only when the date popup is closed does Escape close
        /// the day-end popup, and it then also restores the hit testing and full opacity that
        /// textbox1_MouseLeftDayEnd changed.
        /// </summary>
        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (popDate.IsOpen)
                {
                    popDate.IsOpen = false;
                }
                else if (popDayend.IsOpen)
                {
                    IsHitTestVisible = true;
                    Opacity = 1;
                    popDayend.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Undoes textbox1_MouseLeftDayEnd: it re-enables input, restores full opacity and closes
        /// the day-end popup.
        /// </summary>
        private void Button_Click_addresscancel(object sender, RoutedEventArgs e)
        {
            try
            {
                IsHitTestVisible = true;
                Opacity = 1;
                popDayend.IsOpen = false;
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Each MouseLeft handler below builds one report window, shows it and closes this one. If
        /// building or showing the new window throws, Close is never reached and this window stays
        /// open.
        /// </summary>
        private void MouseLeftTopsellingProducts(object sender, RoutedEventArgs e)
        {
            try
            {
                TopSellingProduct pos = new TopSellingProduct();
                pos.Show();
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void MouseLeftTopSalereturnProducts(object sender, RoutedEventArgs e)
        {
            try
            {
                TopSaleReturnProduct pos = new TopSaleReturnProduct();
                pos.Show();
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void MouseLeftTopBuyer(object sender, RoutedEventArgs e)
        {
            try
            {
                TopBuyer pos = new TopBuyer();
                pos.Show();
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void MouseLeftEmployeeWise(object sender, RoutedEventArgs e)
        {
            try
            {
                PartySaleEmployeeWise pos = new PartySaleEmployeeWise();
                pos.Show();
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void MouseLeftDateWiseWise(object sender, RoutedEventArgs e)
        {
            try
            {
                DateWiseSale pos = new DateWiseSale();
                pos.Show();
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void MouseLeftSkuWise(object sender, RoutedEventArgs e)
        {
            try
            {
                SKUWiseSale pos = new SKUWiseSale();
                pos.Show();
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void MouseLeftCategoryWise(object sender, RoutedEventArgs e)
        {
            try
            {
                CategoryWiseSale pos = new CategoryWiseSale();
                pos.Show();
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void MouseLeftEmployeeWiseReceipt(object sender, RoutedEventArgs e)
        {
            try
            {
                PartyRecieptEmployeeWise pos = new PartyRecieptEmployeeWise();
                pos.Show();
                this.Close();
            }
            catch (Exception)
            {
            }
        }
        private void MouseLeftOutstandingreport(object sender, RoutedEventArgs e)
        {
            try
            {
                OutstandingReport pos = new OutstandingReport();
                pos.Show();
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void MouseLeftOutstandingPaymentreport(object sender, RoutedEventArgs e)
        {
            try
            {
                OutstandingPaymentReport pos = new OutstandingPaymentReport();
                pos.Show();
                this.Close();
            }
            catch (Exception)
            {
            }
        }
        private void MouseLeftTopStock(object sender, RoutedEventArgs e)
        {
            try
            {
                TopStock pos = new TopStock();
                pos.Show();
                this.Close();
            }
            catch (Exception)
            {
            }
        }
        private void MouseLeftTallyExport(object sender, RoutedEventArgs e)
        {
            try
            {
                TallyExport pos = new TallyExport();
                pos.Show();
                this.Close();
            }
            catch (Exception)
            {
            }
        }
        private void MouseLeftTopsellingCategory(object sender, RoutedEventArgs e)
        {
            try
            {
                TopSellingCategory pos = new TopSellingCategory();
                pos.Show();
                this.Close();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Passes the date text exactly as shown, in dd-MMM-yyyy form, so the default or picked
        /// working date carries into DayEndReport.
        /// </summary>
        private void textbox1_MouseLeftDayEndSubmit(object sender, RoutedEventArgs e)
        {
            try
            {
                DayEndReport pos = new DayEndReport(txtdate.Text);
                pos.Show();
                this.Close();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Only starts the background request. DoWork and RunWorkerCompleted do the rest, including
        /// the progress display and the result message.
        /// </summary>
        private void textbox1_MouseLeftDayStart(object sender, MouseButtonEventArgs e)
        {

            try
            {
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Sets the window to half opacity and turns off hit testing while the day-end popup is
        /// open. Button_Click_addresscancel or Escape restore both.
        /// </summary>
        private void textbox1_MouseLeftDayEnd(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Re-arms the calendar guard so that a date picked while this popup is open is
                // accepted.
                checkSelect = false;
                IsHitTestVisible = false;
                Opacity = 0.5;
                popDayend.IsOpen = true;
            }
            catch (Exception)
            {
            }
        }

        private void textbox1_MouseLeftButtonDownfDt(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Re-arms the calendar guard so the next date picked is written to the date text.
                checkSelect = false;
                popDate.IsOpen = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Acts only on the first selection after the guard is re-armed. It writes the date as
        /// dd-MMM-yyyy, removes it from the calendar's selection and closes the popup. Removing the
        /// date raises SelectedDatesChanged again, and that call is skipped because checkSelect is
        /// now true.
        /// </summary>
        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!checkSelect)
            {
                checkSelect = true;
                DateTime d1 = Convert.ToDateTime(cldate.SelectedDate);
                txtdate.Text = String.Format("{0:dd-MMM-yyyy}", d1);
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);
                popDate.IsOpen = false;
            }
        }
        private void Button_Click_CancelDate(object sender, RoutedEventArgs e)
        {
            try
            {
                popDate.IsOpen = false;
            }
            catch (Exception)
            {
            }
        }
        #region Navigation
        /// <summary>
        /// Opens a fresh PerformanceReport, which reads the settings again and resets the date text
        /// to its default.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                PerformanceReport pos = new PerformanceReport();
                pos.Show();
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Unlike the handlers wrapped in try blocks, an exception from the Ledger constructor here
        /// propagates, and this window stays open.
        /// </summary>
        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger pos = new Ledger();
            pos.Show();
            this.Close();
        }


        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings pos = new Settings();
            pos.Show();
            this.Close();
        }

        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                CashLedger pos = new CashLedger();
                pos.Show();
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }

        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            // The bill list is opened with a string code that chooses the bill type. Here it is "10"
            // for Orders, "31" for Proforma and "8" for order history.
            StockTransferInwards pos = new StockTransferInwards("10");
            pos.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards pos = new StockTransferInwards("31");
            pos.Show();
            this.Close();
        }
        /// <summary>
        /// Returns by creating a new MainWindow with null and 0 as its constructor arguments.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow pos = new MainWindow(null, 0);
            pos.Show();
            this.Close();
        }

        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            StockTransferInwards pos = new StockTransferInwards("8");
            pos.Show();
            this.Close();
        }

        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                MyStock pos = new MyStock();
                pos.Show();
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
                // Uses the same StockTransferInwards window as the order handlers, here with code
                // "12".
                StockTransferInwards pos = new StockTransferInwards("12");
                pos.Show();
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
