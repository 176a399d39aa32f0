/*
 * Keeps the device's local store of products, employees and buyers in step with a web service,
 * using one BackgroundWorker per download. On start the count worker fetches the server totals,
 * saves them and calls CheckSync, which compares them with the device totals from getSyncTB and
 * starts the product, team or party worker where they differ; the buttons start the same workers
 * by hand. Each DoWork shows its progress indicator through the Dispatcher, sends Userid, Tokenkey
 * and a LastSyncDate as query values, and deserializes a reply longer than 10 characters into
 * Productcls for the objSql save calls. Each completed handler runs on the UI thread, records a
 * last-sync time and calls filldata, which redraws the counts and reloads the LastSyncDate and
 * LastSyncDateParty fields that the next requests send.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WindowPosPL;

namespace VellaZa.Pages
{
    ///<summary>
    /// Interaction logic for UserControlSyncProduct.xaml
    /// </summary>
    public partial class UserControlSyncProduct : UserControl
    {
        /// <summary>
        /// Store used for every save and for the counts read by filldata and CheckSync; it must
        /// exist before filldata runs, which is why the constructor creates it first.
        /// </summary>
        private DbConnection objSql;
        /// <summary>
        /// When 1, the next party run passes SyncType 1 (full) to the store; the party worker sets
        /// it back to 0 once it has a usable reply.
        /// </summary>
        private int Clicktype = 0;
        private BackgroundWorker backgroundWorkerProduct;
        private BackgroundWorker backgroundWorkerTeam;
        private BackgroundWorker backgroundWorkerParty;
        private BackgroundWorker backgroundWorkerCount;
        /// <summary>
        /// LastSyncDate is sent by the product and count requests, LastSyncDateParty by the party
        /// request; an empty string asks for everything, and filldata reloads both from the store.
        /// </summary>
        private string LastSyncDate = "";
        private string LastSyncDateParty = "";
        /// <summary>
        /// Stamped in DoWork just before the request is sent and saved by the matching completed
        /// handler, so the stored time is never later than the moment the request left.
        /// </summary>
        private string productSyncStartDate = "";
        private string partySyncStartDate = "";

        public UserControlSyncProduct()
        {
            InitializeComponent();
            objSql = new DbConnection(0);
            // filldata runs before the count worker starts so that LastSyncDate already holds the
            // stored date when the count request reads it.
            filldata();
            // Only the count worker is started here; the product, team and party workers are only
            // created and wait for CheckSync or a button.
            BackgroundWorkerFormCount();
            BackgroundWorkerFormProduct();
            BackgroundWorkerFormTeam();
            BackgroundWorkerFormParty();
        }

        private void Button_Click_synProductAll(object sender, RoutedEventArgs e)
        {
            // Empty dates make the product and party requests fetch in full and pass SyncType 1 to
            // the store; Clicktype 1 keeps the party run full even if filldata reloads its date
            // first.
            LastSyncDate = "";
            LastSyncDateParty = "";
            Clicktype = 1;
            // RunWorkerAsync throws InvalidOperationException if that worker is still busy, so a
            // busy worker is left to finish its run and the others are still started.
            if (!backgroundWorkerProduct.IsBusy)
                backgroundWorkerProduct.RunWorkerAsync();
            if (!backgroundWorkerParty.IsBusy)
                backgroundWorkerParty.RunWorkerAsync();
            if (!backgroundWorkerTeam.IsBusy)
                backgroundWorkerTeam.RunWorkerAsync();
        }

        private void Button_Click_synTeam(object sender, RoutedEventArgs e)
        {
            if (!backgroundWorkerTeam.IsBusy)
                backgroundWorkerTeam.RunWorkerAsync();
        }

        private void Button_Click_synParty(object sender, RoutedEventArgs e)
        {
            if (!backgroundWorkerParty.IsBusy)
                backgroundWorkerParty.RunWorkerAsync();
        }


        private void Button_Click_synProduct(object sender, RoutedEventArgs e)
        {
            if (!backgroundWorkerProduct.IsBusy)
                backgroundWorkerProduct.RunWorkerAsync();
            // Also starts the outlet details sync, without waiting for the product worker to
            // finish.
            SyncOutletDetails.BackgroundWorkerForm();
        }

        #region Sync product

        private void BackgroundWorkerFormProduct()
        {
            try
            {

                backgroundWorkerProduct = new BackgroundWorker();
                backgroundWorkerProduct.DoWork += backgroundWorkerProduct_DoWork;
                backgroundWorkerProduct.RunWorkerCompleted += backgroundWorkerProduct_RunWorkerCompleted;


            }
            catch (Exception)
            {

            }

        }
        private void backgroundWorkerProduct_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Controls can only be changed on the UI thread; Invoke blocks this worker until
                // the indicator is shown.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    pgrproductsync.Visibility = Visibility.Visible;
                    mtsyncnow.Visibility = Visibility.Hidden;

                }));
                string Userid = Properties.Settings.Default.Userid;
                string Key = Properties.Settings.Default.Loginkey;

                using (var Client = new WebClient())
                {

                    Client.QueryString.Add("Userid", Userid);
                    Client.QueryString.Add("Tokenkey", Key);
                    Client.QueryString.Add("LastSyncDate", LastSyncDate);
                    productSyncStartDate = string.Format("{0:yyyy-MM-dd HH:mm}", DateTime.Now);
                    var Result = Client.DownloadString(CommonFunction.BASE_URL + "viasyncProductInd");
                    e.Result = Result;
                    // Replies of 10 characters or fewer, for example an empty list or a short
                    // message, are treated as having no data and nothing is saved.
                    if (Result.Length > 10)
                    {
                        int SyncType = 0;
                        // SyncType 1 marks a run whose request carried no date, so the store
                        // receives a full list; 0 marks an incremental list.
                        if (string.IsNullOrEmpty(LastSyncDate))
                        {
                            SyncType = 1;
                        }
                        Productcls PCObj = new Productcls();
                        PCObj = JsonConvert.DeserializeObject<Productcls>(Result);
                        // Each list is saved only when it has items, so an empty list leaves the
                        // stored rows untouched.
                        if (PCObj.ojbStorLst.Count > 0)
                        {
                            objSql.AddUsers(PCObj.ojbStorLst, SyncType);

                        }
                        if (PCObj.objTaglist.Count > 0)
                        {
                            objSql.AddProductTags(PCObj.objTaglist);
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                // MessageBox.Show is called here on the worker thread. e.Result is cleared, so
                // the completed handler's length test fails and the last sync time is left
                // unchanged even when the download itself succeeded.
                e.Result = null;
                MessageBox.Show(ex.ToString());
            }

        }
        /// <summary>
        /// Runs on the UI thread. The time stamped is the local time the request was sent, to the
        /// minute; for example 2:05 pm gives "yyyy-MM-dd 14:05". filldata then reloads it into
        /// LastSyncDate for the next incremental request.
        /// </summary>
        private void backgroundWorkerProduct_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Convert.ToString turns a null Result into an empty string, so a failed run skips
                // the stamp but still restores the indicators below.
                string returnString = Convert.ToString(e.Result);

                if (returnString.Length > 10)
                {
                    string LastSyncDateNow = productSyncStartDate;
                    objSql.UpdateLastSync(LastSyncDateNow);
                    filldata();
                }
                pgrproductsync.Visibility = Visibility.Hidden;
                mtsyncnow.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region Sync Team

        private void BackgroundWorkerFormTeam()
        {
            try
            {

                backgroundWorkerTeam = new BackgroundWorker();
                backgroundWorkerTeam.DoWork += BackgroundWorkerTeam_DoWork;
                backgroundWorkerTeam.RunWorkerCompleted += BackgroundWorkerTeam_RunWorkerCompleted;


            }
            catch (Exception)
            {

            }

        }
        private void BackgroundWorkerTeam_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    pgrsyncteam.Visibility = Visibility.Visible;
                    imgsyncteam.Visibility = Visibility.Hidden;

                }));
                string Userid = Properties.Settings.Default.Userid;
                string Key = Properties.Settings.Default.Loginkey;

                using (var Client = new WebClient())
                {

                    Client.QueryString.Add("Userid", Userid);
                    // The team run has no stored date of its own in this file, so its request
                    // never depends on an earlier sync.
                    Client.QueryString.Add("Tokenkey", Key);
                    // Employees are always fetched in full, as on the billing screen; the product
                    // date does not say what changed since the last team sync.
                    Client.QueryString.Add("LastSyncDate", "");
                    var Result = Client.DownloadString(CommonFunction.BASE_URL + "viasyncEmployee");
                    e.Result = Result;
                    if (Result.Length > 10)
                    {
                        Productcls PCObj = new Productcls();
                        PCObj = JsonConvert.DeserializeObject<Productcls>(Result);
                        if (PCObj.objEmp.Count > 0)
                        {
                            objSql.AddEmployeeTB(PCObj.objEmp);
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                e.Result = null;
                MessageBox.Show(ex.ToString());
            }

        }
        private void BackgroundWorkerTeam_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                string returnString = Convert.ToString(e.Result);

                if (returnString.Length > 10)
                {
                    // Unlike product and party, the team stamp is the completion time; no request
                    // in this file sends it back, so filldata only displays it.
                    string LastSyncDateNow = string.Format("{0:yyyy-MM-dd HH:mm}", DateTime.Now);
                    objSql.UpdateLastSyncTeam(LastSyncDateNow);
                    filldata();
                }
                pgrsyncteam.Visibility = Visibility.Hidden;
                imgsyncteam.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region Sync party

        private void BackgroundWorkerFormParty()
        {
            try
            {

                backgroundWorkerParty = new BackgroundWorker();
                backgroundWorkerParty.DoWork += BackgroundWorkerParty_DoWork;
                backgroundWorkerParty.RunWorkerCompleted += BackgroundWorkerParty_RunWorkerCompleted;


            }
            catch (Exception)
            {

            }

        }
        private void BackgroundWorkerParty_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    pgrsyncparty.Visibility = Visibility.Visible;
                    imgparty.Visibility = Visibility.Hidden;

                }));
                string Userid = Properties.Settings.Default.Userid;
                string Key = Properties.Settings.Default.Loginkey;

                using (var Client = new WebClient())
                {

                    Client.QueryString.Add("Userid", Userid);
                    Client.QueryString.Add("Tokenkey", Key);
                    Client.QueryString.Add("LastSyncDate", LastSyncDateParty);
                    partySyncStartDate = string.Format("{0:yyyy-MM-dd HH:mm}", DateTime.Now);
                    var Result = Client.DownloadString(CommonFunction.BASE_URL + "viasyncBuyer");
                    e.Result = Result;
                    if (Result.Length > 10)
                    {

                        int SyncType = 0;

                        // The request above has already been sent with whatever LastSyncDateParty
                        // held; here Clicktype only decides SyncType, so a full sync asked for by
                        // a button or by CheckSync still reaches the store as type 1.
                        if (Clicktype == 1)
                        {

                            LastSyncDateParty = "";


                        }
                        Clicktype = 0;
                        if (string.IsNullOrEmpty(LastSyncDateParty))
                        {
                            SyncType = 1;
                        }
                        Productcls PCObj = new Productcls();
                        PCObj = JsonConvert.DeserializeObject<Productcls>(Result);
                        // All three buyer lists are saved with the same SyncType so address,
                        // contact and reference rows follow one mode in a run.
                        if (PCObj.objAddress.Count > 0)
                        {
                            objSql.AddBuyerCompanyShipmentTB(PCObj.objAddress, SyncType);
                        }

                        if (PCObj.objcontact.Count > 0)
                        {

                            objSql.AddCUSTOMERTB(PCObj.objcontact, SyncType);
                        }
                        if (PCObj.objRef.Count > 0)
                        {
                            objSql.AddRefShippingNCmpAdressTB(PCObj.objRef, SyncType);
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                e.Result = null;
                MessageBox.Show(ex.ToString());
            }

        }
        private void BackgroundWorkerParty_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                string returnString = Convert.ToString(e.Result);

                if (returnString.Length > 10)
                {
                    string LastSyncDateNow = partySyncStartDate;
                    objSql.UpdateLastSyncParty(LastSyncDateNow);
                    filldata();
                }
                pgrsyncparty.Visibility = Visibility.Hidden;
                imgparty.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region count

        private void BackgroundWorkerFormCount()
        {
            try
            {

                backgroundWorkerCount = new BackgroundWorker();
                backgroundWorkerCount.DoWork += BackgroundWorkerCount_DoWork;
                backgroundWorkerCount.RunWorkerCompleted += BackgroundWorkerCount_RunWorkerCompleted;
                // The count request is the first network call; its completed handler decides which
                // of the other workers to start.
                backgroundWorkerCount.RunWorkerAsync();

            }
            catch (Exception)
            {

            }

        }
        private void BackgroundWorkerCount_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    pgrcount.Visibility = Visibility.Visible;
                }));
                string Userid = Properties.Settings.Default.Userid;
                string Key = Properties.Settings.Default.Loginkey;

                using (var Client = new WebClient())
                {

                    Client.QueryString.Add("Userid", Userid);
                    Client.QueryString.Add("Tokenkey", Key);

                    // Sends the product date, letting the server decide from it whether
                    // isSyncRequired is set in its reply.
                    Client.QueryString.Add("LastSyncDate", LastSyncDate);
                    var Result = Client.DownloadString(CommonFunction.BASE_URL + "viasyncProductCount");
                    e.Result = Result;

                }

            }
            catch (Exception)
            {
            }
        }

        private void BackgroundWorkerCount_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The indicator is hidden before e.Result is read, so it also disappears when the
                // request failed and Result is null.
                pgrcount.Visibility = Visibility.Hidden;
                string returnString = e.Result.ToString();
                if (returnString.Length > 10)
                {
                    ProductSyncCountPL objPL = Newtonsoft.Json.JsonConvert.DeserializeObject<ProductSyncCountPL>(returnString);
                    // Stores the server totals for this user; filldata then shows them beside the
                    // device totals that CheckSync compares against.
                    objSql.InsertSyncTb(Convert.ToInt32(Properties.Settings.Default.Userid), objPL.Product, objPL.Employee, objPL.availableStock, objPL.buyerCount);
                    filldata();

                    // When the server asks for a sync, the product worker starts here, and
                    // CheckSync's own product test is skipped because it requires isSyncRequired
                    // to be false.
                    if (objPL.isSyncRequired)
                    {
                        backgroundWorkerProduct.RunWorkerAsync();
                    }
                    CheckSync(objPL);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void filldata()
        {
            // Reads one row holding both the server totals saved by InsertSyncTb and the device
            // totals and last-sync dates.
            ProductSyncCountPL objPL = objSql.getSyncTB();
            txtproductcountserver.Text = objPL.Product.ToString();
            txttempcountserver.Text = objPL.Employee.ToString();
            txttempcountpos.Text = objPL.TotalEmpCount.ToString();
            txtserverpartycount.Text = objPL.buyerCount.ToString();
            txtdevicepartycount.Text = objPL.TotalBuyerCountOffline.ToString();
            txtproductlastsync.Text = "Last Sync: " + objPL.LastSyncDate;
            txtteamlastsync.Text = "Last Sync: " + objPL.LastSyncDateTeam;
            txtdeviceparty.Text = "Last Sync: " + objPL.LastSyncDateParty;
            // Overwrites the in-memory dates with the stored ones, so a date cleared by a button
            // is restored if filldata runs before the worker reads it.
            LastSyncDate = objPL.LastSyncDate;
            LastSyncDateParty = objPL.LastSyncDateParty;
            txtproductcountPos.Text = objPL.ProductOnPos.ToString();

        }

        public void CheckSync(ProductSyncCountPL objpl)
        {
            // objpl carries the server totals just received; objPL is reread from the store for
            // the device-side totals.
            ProductSyncCountPL objPL = objSql.getSyncTB();

            // For example, 120 server products against 118 on the device, with isSyncRequired
            // false, starts a product sync; equal counts start nothing.
            if (!objpl.isSyncRequired && objpl.Product != objPL.ProductOnPos)
            {
                backgroundWorkerProduct.RunWorkerAsync();
            }
            // Any difference in employee counts, higher or lower, starts the team sync, which
            // always downloads the full list.
            if (objpl.Employee != objPL.TotalEmpCount)
            {
                backgroundWorkerTeam.RunWorkerAsync();
            }

            // More buyers on the server than on the device gives an incremental party sync. Fewer
            // server buyers than on the device forces a full resync: the date is cleared and
            // Clicktype is set to 1.
            if (objpl.buyerCount > objPL.TotalBuyerCountOffline)
            {
                backgroundWorkerParty.RunWorkerAsync();
            }
            else if (objpl.buyerCount < objPL.TotalBuyerCountOffline)
            {
                LastSyncDateParty = "";
                Clicktype = 1;
                backgroundWorkerParty.RunWorkerAsync();
            }
        }

        #endregion
    }
}
