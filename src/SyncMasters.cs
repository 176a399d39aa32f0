/*
 * Two static background jobs pull master data from the server into the local database through
 * DbConnection, both started by BackgroundWorkerForm and both ignoring any exception.
 * SyncOutletDetails fetches the outlet record, stores it, downloads its logo into the Pictures
 * folder if no file of that name exists, and stores deductions and taxes. SyncProduct sends the
 * last sync date and writes each non-empty list of the Productcls reply; an empty last sync date
 * sets dept to 1 for several of those writes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using WindowPosPL;

namespace VellaZa
{
    #region "SyncOutletadressTB "
    public class SyncOutletDetails
    {
        /// <summary>
        /// Static field replaced on every BackgroundWorkerForm call.
        /// </summary>
        private static BackgroundWorker backgroundWorker1;
        public static void BackgroundWorkerForm()
        {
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
        // FUNCTION TO PERFORM TASK IN BACKGROUND
        public static void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                DbConnection objbl = new DbConnection(0);
                string UserId = Properties.Settings.Default.Userid;
                string Tokenkey = Properties.Settings.Default.Loginkey;
                WebClient wc = new WebClient();
                wc.QueryString.Add("UserId", UserId);
                wc.QueryString.Add("Tokenkey", Tokenkey);
                string xmldata1 = wc.DownloadString(CommonFunction.BASE_URL + "viaGetOutletDetails");
                e.Result = xmldata1;
                // Replies of 10 characters or fewer skip every local write.
                if (xmldata1.Length > 10)
                {
                    BuyerCompanyShipmentTBPLWinow Data = Newtonsoft.Json.JsonConvert.DeserializeObject<BuyerCompanyShipmentTBPLWinow>(xmldata1);
                    // The outlet record is stored first, so a failure in the logo or tax steps
                    // leaves it saved.
                    objbl.AddMyPartyTB(Data);
                    // A null OutletLogo throws here; the catch then skips the deduction and tax
                    // writes as well.
                    if (Data.OutletLogo.Length > 10)
                    {
                        string strsaveurl = Data.OutletLogo;
                        string picUrl = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                        // Takes the last path segment, e.g. a URL whose path ends in /img/logo.png
                        // gives logo.png.
                        string filename = getFilename(strsaveurl);
                        // A file of the same name already present means no download, even if the
                        // server's image changed.
                        string picSave = picUrl + "/" + filename;
                        if (!File.Exists(picSave))
                        {
                            using (WebClient wb = new WebClient())
                            {
                                // Starts the download without waiting, so the worker goes on to
                                // deductions and taxes meanwhile.
                                wb.DownloadFileAsync(new Uri(strsaveurl), picSave);
                            }
                        }
                    }
                    // objDeduc and objTax are each checked for null before use.
                    if (Data.objDeduc != null && Data.objDeduc.Count > 0)
                        objbl.AddmyCompanyDeductionTB(Data.objDeduc);
                    if (Data.objTax != null && Data.objTax.Count > 0)
                    {
                        objbl.AddShippingNCmpAdressTBTaxes(Data.objTax, 1);
                    }
                }
            }
            catch (Exception WebException)
            { 
            }
        }
        /// <summary>
        /// new Uri throws on relative or malformed strings; that exception reaches the catch in
        /// DoWork.
        /// </summary>
        private static string getFilename(string hreflink)
        {
            Uri myUri = new Uri(hreflink);
            string fileName = Path.GetFileName(myUri.LocalPath);
            return fileName;
        }
        #endregion
    }
    #endregion
    #region "SyncProductTB"
    public class SyncProduct
    {
        private static BackgroundWorker backgroundWorker1;
        // FUNCTION TO CALL BACKGROUND WORKER
        public static void BackgroundWorkerForm()
        {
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
        // FUNCTION TO PERFORM TASK IN BACKGROUND
        public static void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                DbConnection objbl = new DbConnection(0);
                // GET SYNC COUNT AND SYNC DATE TIME
                ProductSyncCountPL PL = objbl.getSyncTB();
                string LastSyncDate = PL.LastSyncDate; // CREATED STRING TO STORE SYNC DATE AND TIME
                string Userid = Properties.Settings.Default.Userid;
                string Tokenkey = Properties.Settings.Default.Loginkey;
                WebClient wc = new WebClient();
                wc.QueryString.Add("Userid", Userid);
                wc.QueryString.Add("Tokenkey", Tokenkey);
                wc.QueryString.Add("LastSyncDate", LastSyncDate);
                string xmldata1 = wc.DownloadString(CommonFunction.BASE_URL + "viasyncProductAll");
                e.Result = xmldata1;
                if (xmldata1.Length > 10)
                {
                    int dept = 0;
                    // No stored date means a first full load; dept 1 is then passed to the
                    // product, address, customer and reference writers, but not to tags or
                    // employees.
                    if (string.IsNullOrEmpty(LastSyncDate))
                    {
                        dept = 1;
                    }
                    // Each list is checked for null, so a reply missing one list skips only that list.
                    Productcls Data = Newtonsoft.Json.JsonConvert.DeserializeObject<Productcls>(xmldata1);
                    // Lists are written in fixed order; an exception in one writer skips all the
                    // lists after it.
                    if (Data.ojbStorLst != null && Data.ojbStorLst.Count > 0)
                    {
                        objbl.AddUsers(Data.ojbStorLst, dept);
                    }
                    if (Data.objTaglist != null && Data.objTaglist.Count > 0)
                    {
                        objbl.AddProductTags(Data.objTaglist);
                    }
                    if (Data.objAddress != null && Data.objAddress.Count > 0)
                    {
                        objbl.AddBuyerCompanyShipmentTB(Data.objAddress, dept);
                    }
                    if (Data.objcontact != null && Data.objcontact.Count > 0)
                    {
                        objbl.AddCUSTOMERTB(Data.objcontact, dept);
                    }
                    if (Data.objRef != null && Data.objRef.Count > 0)
                    {
                        objbl.AddRefShippingNCmpAdressTB(Data.objRef, dept);
                    }
                    if (Data.objEmp != null && Data.objEmp.Count > 0)
                    {
                        objbl.AddEmployeeTB(Data.objEmp);
                    }
                }
            }
            catch (Exception WebException)
            {
            }
        }

        #endregion
    }
    #endregion
}
