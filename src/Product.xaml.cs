/*
 * Loads a product list from the server's viasyncProduct endpoint on a BackgroundWorker, sending
 * the saved user id, login key and the current search text. The completed handler deserializes the
 * reply into Productcls, binds its ojbStorLst to lstdata, and restarts the worker if the search
 * text changed during the request. Picking a row raises ChildUpdated with that product and closes
 * the window. InsertProduct posts each bill stored in the local SQLite table to generateOrder,
 * deletes the rows the server accepted, and then starts SyncProduct.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Media;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using Newtonsoft.Json;
using System.Net;
using System.Collections.Specialized;
using System.Windows.Threading;
using System.Printing;
using WindowPosPL;
using System.Data.SQLite;
using System.Windows.Markup;

namespace VellaZa
{
    // CLASS TO SHOW PRODUCT LIST
    public partial class Product: Window
    {
        /// <summary>
        /// One worker serves the first load, every search and each restart, so RunWorkerAsync is
        /// only called when it is not busy.
        /// </summary>
        private BackgroundWorker backgroundWorker1;
        /// <summary>
        /// A MainWindow is constructed along with each Product window.
        /// </summary>
        public MainWindow Mainwin = new MainWindow(null, 0);
        /// <summary>
        /// Raised with the chosen product; a caller must subscribe before the user picks a row to
        /// receive it.
        /// </summary>
        public event Action<ProductPL> ChildUpdated;
        /// <summary>
        /// Latest text typed by the user, updated on every keystroke even while a request is
        /// running.
        /// </summary>
        private string Search = ""; // STRING TO STORE SEARCH VALUE
        /// <summary>
        /// Search text that the running request actually sent; comparing it with Search shows
        /// whether the reply is stale, e.g. Search "ab" against sentSearch "a" triggers another
        /// request.
        /// </summary>
        private string sentSearch = "";
        /// <summary>
        /// Last deserialized reply; selection indexes into its ojbStorLst, which is also the
        /// ItemsSource of lstdata, so row indices line up.
        /// </summary>
        private Productcls objpl;
        public Product()
        {
            InitializeComponent();
            // Starts the first request at once with an empty search, so the window opens showing
            // the unfiltered list.
            BackgroundWorkerForm();
        }
        #region "BACKGROUND WORKER"
        // BACKGROUND WORKER TO PERFORM TASK IN BACKGROUD
        private void BackgroundWorkerForm()
        {
            this.backgroundWorker1 = new BackgroundWorker();
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker1_RunWorkerCompleted);
            this.backgroundWorker1.RunWorkerAsync();
        }

        // BACKGROUND WORKER DO WORK
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // TO SHOW PROGRESS BAR
            this.Dispatcher.Invoke(new Action(() => { prgsubmit.Visibility = Visibility.Visible; }));
            // Credentials come from application settings and travel as query string parameters
            // alongside the search text.
            string Userid = Properties.Settings.Default.Userid;
            string LoginKey = Properties.Settings.Default.Loginkey;
            WebClient wc = new WebClient();
            wc.QueryString.Add("Userid", Userid);
            wc.QueryString.Add("Tokenkey", LoginKey);
            // Copied here, at request start, so the completed handler can tell whether Search
            // moved on while this request ran.
            sentSearch = Search;
            wc.QueryString.Add("Search", sentSearch);
            // Runs on a worker thread, so only the progress bar change above goes through the
            // Dispatcher. A failed download ends here, and reading e.Result in the completed
            // handler then throws into its catch, which shows a message.
            string xmldata1 = wc.DownloadString(CommonFunction.BASE_URL + "viasyncProduct");
            // The raw reply string is handed to RunWorkerCompleted, which runs on the UI thread
            // and can touch the controls.
            e.Result = xmldata1;
        }
        // BACKGROUND WORKER COMPLETED
        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // TO HIDE TEXT MESSAGE AND PROGRESSBAR
                txtmsg.Visibility = Visibility.Hidden;
                prgsubmit.Visibility = Visibility.Hidden;
                // Reading e.Result rethrows any exception from DoWork, so every download failure
                // lands in the catch below.
                string Result = e.Result.ToString();
                // Replies of 10 characters or fewer are treated as "no products" without being
                // deserialized.
                if (Result.Length > 10)
                {
                    // If the reply lacks ojbStorLst, the list is null, the Count check throws, and
                    // the catch shows the load message.
                    objpl = JsonConvert.DeserializeObject<Productcls>(Result);
                    lstdata.ItemsSource = objpl.ojbStorLst;
                    if (objpl.ojbStorLst.Count == 0)
                    {
                        txtmsg.Text = "No Product Found";
                        txtmsg.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    txtmsg.Text = "No Product Found";
                    txtmsg.Visibility = Visibility.Visible;
                }
            }
            catch (Exception WebException)
            {
                txtmsg.Text = "Unable to load products";
                txtmsg.Visibility = Visibility.Visible;
            }
            // Runs after both the success and failure paths; inside RunWorkerCompleted the worker
            // is no longer busy, so starting it again is allowed.
            if (Search != sentSearch)
                this.backgroundWorker1.RunWorkerAsync();
        }
        #endregion
        // HANDLER TO SHOW PRODUCT IN GRID
        private void lvItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, for example when a new reply
            // replaces ItemsSource.
            int currentRowIndex = lstdata.SelectedIndex;
            if (currentRowIndex < 0)
                return;
            // Subscribers receive the product before the window closes; with no subscriber the
            // pick is dropped and the window still closes.
            ChildUpdated?.Invoke(objpl.ojbStorLst[currentRowIndex]);
            this.Close();
        }
        // HANDLER TO SEARCH VALUE WHEN USER TYPES
        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Search is read by DoWork when it starts; text typed while a request runs updates
            // Search, and the completed handler sends it once that request ends.
            Search = txtsearch.Text.ToString(); // STRING TO STORE SEARCH VALUE
            // Without this guard a second RunWorkerAsync on a running worker throws
            // InvalidOperationException; the completed handler picks up the newer text instead.
            if (!this.backgroundWorker1.IsBusy)
                this.backgroundWorker1.RunWorkerAsync();
        }
    }

    #region "Class"
    /// <summary>
    /// Reply shape shared by the search endpoint and the full product sync; the search window reads
    /// only ojbStorLst, while SyncProduct stores every list that is present.
    /// </summary>
    public class Productcls
    {
        public List<ProductPL> ojbStorLst { get; set; }
        public List<productWithTagsTBPL> objTaglist { get; set; }
        public List<BuyerCompanyShipmentTBPL> objAddress { get; set; }
        public List<KeyContact> objcontact { get; set; }
        public List<RefShippingNCmpAdressTBcls> objRef { get; set; }
        public List<AutoFillUserInfoCls> objEmp { get; set; }
    }

    /// <summary>
    /// Customer contact row from objcontact, written locally by AddCUSTOMERTB.
    /// </summary>
    public class KeyContact
    {
        public int CUSTOMERTBSr { get; set; }
        public string Mobile { get; set; }
        public string name { get; set; }
        public string EmailID { get; set; }
    }

    /// <summary>
    /// Links a shipment address number to a customer number; rows come from objRef.
    /// </summary>
    public class RefShippingNCmpAdressTBcls
    {
        public int BuyerCompanyShipmentTBSr { get; set; }
        public int customerSr { get; set; }
    }

    #endregion

    #region "Otlet"
    /// <summary>
    /// Static job that pushes offline bills to the server and cleans up the ones it accepted.
    /// </summary>
    public class InsertProduct
    {
        /// <summary>
        /// Static field: each BackgroundWorkerForm call replaces it, while an earlier worker may
        /// still be running.
        /// </summary>
        private static BackgroundWorker backgroundWorker1;
        // FUNCTION TO CALL BACKGROUND WORKER
        public static void BackgroundWorkerForm()
        {
            // The try covers only creating and starting the worker; exceptions inside DoWork are
            // handled there.
            try
            {
                // DECLARING BACKGROUD  
                backgroundWorker1 = new BackgroundWorker();
                backgroundWorker1.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWork);
                backgroundWorker1.RunWorkerAsync();
            }
            catch (Exception ex)
            {
            }
        }

        #region BACKGROUNDWORKERS
        // FUNCTION TO PERFORM TASK ON BACKGROUD
        public static void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            SQLiteConnection objConnection;
            // Supplies the SQLite path of the offline bill table and performs the local deletes
            // afterwards.
            DbConnection objbl = new DbConnection(0);
            string dbPath = objbl.getOfflineBillingnTB();
            objConnection = new SQLiteConnection(dbPath);
            List<string> InvoiceList = new List<string>();
            List<string> AddressList = new List<string>();
            try
            {
                string resultda = "";
                // TO OPEN SQLITE CONNECTION 
                objConnection.Open();
                // Rows are read and posted in ascending sr order.
                string query = "select * from billingNTB order by sr asc";
                SQLiteCommand cmd = objConnection.CreateCommand();
                cmd.CommandText = query;
                SQLiteDataReader dReader = cmd.ExecuteReader();
                // TO READ DATA ROW BY ROW IN TABLE
                while (dReader.Read())
                {
                    // Holds this row's keyCmpName, used later to delete its shipping address
                    // locally.
                    string key = "";
                    // One WebClient per row, disposed after that row's upload.
                    using (WebClient wb = new WebClient())
                    {
                        var data = new NameValueCollection();
                        // Each column is sent as a form field of the same name; BillDate is the
                        // one exception, sent as billDt.
                        data["billPayModJsn"] = dReader["billPayModJsn"].ToString();
                        data["customerName"] = dReader["customerName"].ToString();
                        data["countryCode"] = dReader["countryCode"].ToString();
                        data["customerMobile"] = dReader["customerMobile"].ToString();
                        data["customerEmail"] = dReader["customerEmail"].ToString();
                        data["keyCmpName"] = dReader["keyCmpName"].ToString();
                        key = dReader["keyCmpName"].ToString();
                        data["keyCmpAdress"] = dReader["keyCmpAdress"].ToString();

                        data["keyCmpLocation"] = dReader["keyCmpLocation"].ToString();
                        data["keyCmpCity"] = dReader["keyCmpCity"].ToString();
                        data["keyCmpState"] = dReader["keyCmpState"].ToString();
                        data["keyCmpCountry"] = dReader["keyCmpCountry"].ToString();
                        data["keyCmpPincode"] = dReader["keyCmpPincode"].ToString();

                        data["gstNo"] = dReader["gstNo"].ToString();
                        data["grossAmt"] = dReader["grossAmt"].ToString();
                        data["ttBilAmt"] = dReader["ttBilAmt"].ToString();
                        data["payAmt"] = dReader["payAmt"].ToString();
                        data["taxPercent"] = dReader["taxPercent"].ToString();

                        data["taxAmt"] = dReader["taxAmt"].ToString();
                        data["othChargesAmt"] = dReader["othChargesAmt"].ToString();
                        data["paidAmt"] = dReader["paidAmt"].ToString();
                        data["billRemarks"] = dReader["billRemarks"].ToString();
                        data["tdsAmt"] = dReader["tdsAmt"].ToString();

                        data["tdsPer"] = dReader["tdsPer"].ToString();
                        data["netAmt"] = dReader["netAmt"].ToString();
                        // Kept apart so the row can be deleted locally if the server accepts it.
                        string Invoic = dReader["InVoiceNo"].ToString();
                        data["InVoiceNo"] = Invoic;
                        data["raoundOffAmt"] = dReader["raoundOffAmt"].ToString();

                        data["billedToType"] = dReader["billedToType"].ToString();
                        data["billType"] = dReader["billType"].ToString();
                        data["cBy"] = dReader["cBy"].ToString();
                        data["sBy"] = dReader["sBy"].ToString();
                        data["DraftInvoiceSr"] = dReader["DraftInvoiceSr"].ToString();

                        data["pType"] = dReader["pType"].ToString();
                        data["tokenKey"] = dReader["tokenKey"].ToString();
                        data["prodtJsn"] = dReader["prodtJsn"].ToString();
                        data["prodtTaxJsn"] = dReader["prodtTaxJsn"].ToString();
                        data["allTaxJsn"] = dReader["allTaxJsn"].ToString();

                        data["keyCmpShpSr"] = dReader["keyCmpShpSr"].ToString();
                        data["DelAddress"] = dReader["DelAddress"].ToString();
                        data["DelCity"] = dReader["DelCity"].ToString();
                        data["DelState"] = dReader["DelState"].ToString();
                        data["DelPincode"] = dReader["DelPincode"].ToString();
                        data["billDt"] = dReader["BillDate"].ToString();
                        data["PaymentRemarks"] = dReader["PaymentRemarks"].ToString();

                        // A synchronous form POST; if it throws, the loop stops, but rows accepted
                        // so far are still deleted in finally.
                        var response = wb.UploadValues(CommonFunction.BASE_URL + "generateOrder", "POST", data);
                        resultda = System.Text.Encoding.UTF8.GetString(response);
                        // A duplicate-invoice reply also counts as stored on the server, so that
                        // row is removed locally too; any other reply keeps the row for the next
                        // run.
                        if (resultda.Contains("Success!") || resultda.Contains("Failed! Invoice number already exists."))
                        {
                            InvoiceList.Add(Invoic);
                            AddressList.Add(key);
                        }
                    }
                }
                // Only the last row's reply ends up here, and no completed handler is attached to
                // read it.
                e.Result = resultda;
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Closed in finally so the reader's connection is released on both the success and
                // failure paths before the deletes run.
                if (objConnection != null)
                    objConnection.Close();
                // Example: three rows with two accepted gives two invoice numbers and two company
                // names to delete, then a product sync.
                if (InvoiceList.Count > 0)
                {
                    objbl.DeleteInvoice(InvoiceList);
                }
                if (AddressList.Count > 0)
                {
                    objbl.BulkDeleteShipingAddress(AddressList);
                }
                if (InvoiceList.Count > 0)
                {
                    // The product sync starts only when at least one invoice was accepted in this
                    // run.
                    SyncProduct.BackgroundWorkerForm();
                }
            }
        }
        #endregion
    }
    #endregion
}
