/*
 * Sends one export request for a voucher type and date range and shows the server's reply in a
 * message box. The two links differ only in the cmd value they pass to a shared export method.
 * That method fixes the command and copies the bill type and dates from the UI before starting the
 * BackgroundWorker. The worker makes the GET and turns any failure into its result text, so the
 * completion handler has a single path: hide the progress bar and show the text. Dates are picked
 * from a popup calendar as on the report pages.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VellaZa.Pages
{
    /// <summary>
    /// Tally export (PerformanceReport tile): for a voucher type (sale 8, sale return 29, purchase
    /// 12, purchase return 18) and a date range it asks viaGetInvoiceExport for the voucher list
    /// (cmd=Download) or its product lines (cmd=ProdTxLst), as StockTransferInwards' export links
    /// do, and shows the server's reply.
    /// </summary>
    public partial class TallyExport : Window
    {
        BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Command for the next request, set by export before the worker starts and read by DoWork.
        /// </summary>
        string cmd = "";
        /// <summary>
        /// 0 when the calendar fills the from date, 1 for the to date.
        /// </summary>
        int DateClicktype = 0;
        /// <summary>
        /// Stops the calendar handler from acting twice when it clears its own selection.
        /// </summary>
        bool checkSelect = false;

        public TallyExport()
        {
            InitializeComponent();
            txtName.Text = Properties.Settings.Default.Name;
            txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;
            // Literal 01 in the pattern: the range defaults to the first of the current month
            // through today.
            txtfromdate.Text = String.Format("{0:01-MMM-yyyy}", DateTime.Now);
            txttodate.Text = String.Format("{0:dd-MMM-yyyy}", DateTime.Now);
            backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.DoWork += BackgroundWorker1_DoWork;
            // Unlike the report pages, nothing is requested until one of the export links is
            // clicked.
            backgroundWorker1.RunWorkerCompleted += BackgroundWorker1_RunWorkerCompleted;
        }

        private void textbox1_MouseLeftButtonDownLadInvoice(object sender, MouseButtonEventArgs e)
        {
            export("Download");
        }

        private void textbox1_MouseLeftButtonDownLadProduct(object sender, MouseButtonEventArgs e)
        {
            export("ProdTxLst");
        }

        /// <summary>
        /// A click while a request runs is ignored. The bill type Tag and both dates are read here
        /// on the UI thread and passed as the worker argument, so DoWork never touches the
        /// controls.
        /// </summary>
        void export(string command)
        {
            if (backgroundWorker1.IsBusy)
                return;
            cmd = command;
            pgrinvoicedwn.Visibility = Visibility.Visible;
            backgroundWorker1.RunWorkerAsync(new string[] { ((ComboBoxItem)chkbilltype.SelectedItem).Tag.ToString(), txtfromdate.Text, txttodate.Text });
        }

        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Argument order, as built in export: bill type, from date, to date.
            string[] q = (string[])e.Argument;
            try
            {
                // The saved user id and login key go with every request, along with an empty
                // buyerTxt.
                using (WebClient client = new WebClient())
                {
                    client.QueryString.Add("Userid", Properties.Settings.Default.Userid);
                    client.QueryString.Add("Tokenkey", Properties.Settings.Default.Loginkey);
                    client.QueryString.Add("buyerTxt", "");
                    client.QueryString.Add("Billtype", q[0]);
                    client.QueryString.Add("fromDate", q[1]);
                    client.QueryString.Add("toDate", q[2]);
                    client.QueryString.Add("cmd", cmd);
                    e.Result = client.DownloadString(CommonFunction.BASE_URL + "viaGetInvoiceExport");
                }
            }
            catch (Exception ex)
            {
                // Any failure becomes the message text in e.Result, so e.Error stays null and the
                // completion handler shows errors and replies alike.
                e.Result = ex.Message;
            }
        }

        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            pgrinvoicedwn.Visibility = Visibility.Hidden;
            // Convert.ToString covers both the reply string and the error message stored in
            // DoWork.
            MessageBox.Show(Convert.ToString(e.Result));
        }

        private void textbox1_MouseLeftButtonDownfDt(object sender, MouseButtonEventArgs e)
        {
            openDate(0);
        }

        private void textbox1_MouseLeftButtonDowntDt(object sender, MouseButtonEventArgs e)
        {
            openDate(1);
        }

        /// <summary>
        /// Opens the date popup for the from box (0) or the to box (1) and disables the window
        /// behind it.
        /// </summary>
        void openDate(int type)
        {
            checkSelect = false;
            DateClicktype = type;
            this.IsHitTestVisible = false;
            this.Opacity = 0.5;
            popDate.IsOpen = true;
        }

        private void MonthlyCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (checkSelect == false)
            {
                checkSelect = true;
                string dt = String.Format("{0:dd-MMM-yyyy}", Convert.ToDateTime(cldate.SelectedDate));
                if (DateClicktype == 0)
                    txtfromdate.Text = dt;
                else
                    txttodate.Text = dt;
                // Removing the pick raises this event again, and checkSelect makes that second
                // call do nothing; it also lets the same date be picked next time.
                cldate.SelectedDates.Remove(cldate.SelectedDates[0]);
                Button_Click_CancelDate(sender, null);
            }
        }

        private void Button_Click_CancelDate(object sender, RoutedEventArgs e)
        {
            this.IsHitTestVisible = true;
            this.Opacity = 1;
            popDate.IsOpen = false;
        }

        /// <summary>
        /// Navigation handlers: each opens another page and closes this one.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow o = new MainWindow(null, 0);
            o.Show();
            this.Close();
        }
        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Ledger o = new Ledger();
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            // Given "31" here and "10" by the order button.
            StockTransferInwards o = new StockTransferInwards("31");
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            StockTransferInwards o = new StockTransferInwards("10");
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            MyStock o = new MyStock();
            o.Show();
            this.Close();
        }
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            PerformanceReport o = new PerformanceReport();
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            CashLedger o = new CashLedger();
            o.Show();
            this.Close();
        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Settings o = new Settings();
            o.Show();
            this.Close();
        }
    }
}
