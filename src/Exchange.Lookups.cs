/*
 * Looks up serial numbers, barcodes, outlet settings and saved customer addresses for this window,
 * and moves keyboard focus between its search boxes, popups and form fields. Remote lookups run as
 * BackgroundWorker pairs. The DoWork half sends the saved user id and login key as query
 * parameters to a web endpoint and returns the raw JSON string. The RunWorkerCompleted half
 * deserializes that string and binds the results to a list or to the deduction fields. Address
 * search also runs against a local store through objSql, driven by text changes in the mobile and
 * business-name boxes; both address popups share objAddresslst, SearchTextAddress and the
 * ClickAddressLst gate, while the isselectedAddress flags stop a chosen address from starting a
 * new search when it is written into the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;
using System.Threading;
using WindowPosPL;
using System.Net.NetworkInformation;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Web.Script.Serialization;
using System.ComponentModel;
using System.Data;

namespace VellaZa
{
    public partial class Exchange : Window, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Turns the serial-number worker's raw result into the rows shown in lstSerialno, dropping
        /// rows already present in mData and numbering the rest.
        /// </summary>
        private void BackgroundWorkerSerialNumber_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // objSerialLst is replaced rather than cleared, so every outcome below, including
                // an exception, leaves an empty list instead of the previous results.
                objSerialLst = new List<WindowPosPL.productWithTagsTBPL>();
                txtmsgSerialno.Visibility = Visibility.Collapsed;
                prgsubmitSerial.Visibility = Visibility.Collapsed;
                var result = e.Result.ToString();
                // A result of 10 characters or fewer counts as no data. An empty JSON array "[]"
                // is 2 characters long, so it goes straight to the "No Serial Number Found"
                // message below.
                if (result.Length > 10)
                {
                    List<productWithTagsTBPL> objSerialLstdumy = new List<productWithTagsTBPL>();
                    objSerialLstdumy = JsonConvert.DeserializeObject<List<productWithTagsTBPL>>(result);
                    for (int i = 0; i < objSerialLstdumy.Count; i++)
                    {
                        // Skips any serial whose tagNumber already appears as a ProductCode in
                        // mData. Example: the server returns tags A, B and C, and mData already
                        // holds a row with ProductCode B, so only A and C are kept.
                        if (mData.Where(d => d.ProductCode == objSerialLstdumy[i].tagNumber).Count() == 0)
                        {
                            objSerialLst.Add(objSerialLstdumy[i]);
                        }
                    }

                    // Numbers the kept rows from 1 in list order, so in the example above A gets
                    // Serial 1 and C gets Serial 2.
                    for (int i = 0; i < objSerialLst.Count; i++)
                    {
                        objSerialLst[i].Serial = i + 1;
                        // Round-trips sellRate through the G29 format, which drops trailing zeros.
                        // For example, 250.500m prints as "250.5" and is parsed back as 250.5, so
                        // bound views show the shorter form.
                        objSerialLst[i].sellRate = Convert.ToDecimal(objSerialLst[i].sellRate.ToString("G29"));

                    }


                    lstSerialno.ItemsSource = null;
                    lstSerialno.ItemsSource = objSerialLst;
                    lstSerialno.Focus();
                    // Every returned serial may already be in mData, which leaves an empty list.
                    // The message is then shown even though the response itself held data.
                    if (objSerialLst.Count == 0)
                    {
                        txtmsgSerialno.Text = "No Serial Number Found";
                        txtmsgSerialno.Visibility = Visibility.Visible;
                    }
                    // ClickSerial is set only on this path. textBox_TextChangedProductTag clears
                    // it again whenever the serial search text changes.
                    ClickSerial = true;
                    return;
                }
                // Reached for responses of 10 characters or fewer. The list was already unbound by
                // the barcode worker or left empty by the fresh objSerialLst.
                txtmsgSerialno.Text = "No Serial Number Found";
                txtmsgSerialno.Visibility = Visibility.Visible;
                return;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Only creates and wires the barcode worker; it does not start it, so RunWorkerAsync must
        /// be called elsewhere. Each call replaces backgroundWorkerBarcode with a new instance.
        /// </summary>
        private void BackgroundWorkerFormBarcode()
        {
            try
            {
                backgroundWorkerBarcode = new BackgroundWorker();
                backgroundWorkerBarcode.DoWork += new DoWorkEventHandler(BackgroundWorkerBarCode_DoWork);
                backgroundWorkerBarcode.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorkerBarCode_RunWorkerCompleted);
            }
            catch (Exception)
            {

            }
        }
        private void BackgroundWorkerBarCode_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // SearchBarcode is emptied first, so if the dispatcher call below fails, an empty
                // barCode is sent instead of a stale one.
                SearchBarcode = "";
                // Waits two seconds on the worker thread before reading the item code, so text
                // typed during that pause is included in the lookup.
                Thread.Sleep(2000);
                // Dispatcher.Invoke runs synchronously on the UI thread, which WPF requires for
                // touching controls. SearchBarcode therefore holds txtitemcode's text before the
                // query string is built below.
                base.Dispatcher.Invoke(delegate
                {
                    txtmsgSerialno.Visibility = Visibility.Collapsed;
                    prgsubmitSerial.Visibility = Visibility.Visible;
                    lstSerialno.ItemsSource = null;
                    SearchBarcode = txtitemcode.Text;
                });
                // The user id and login key are read from saved settings on every request, so a
                // new login is picked up without rebuilding the worker.
                var userName = Properties.Settings.Default.Userid;
                var TokenKey = Properties.Settings.Default.Loginkey;

                var webClient = new WebClient();
                webClient.QueryString.Add("userID", userName);
                webClient.QueryString.Add("TokenKey", TokenKey);
                webClient.QueryString.Add("barCode", SearchBarcode);


                // DownloadString blocks this worker thread until the response arrives. The raw
                // string becomes e.Result for the completed handler; no parsing happens on this
                // thread.
                var result = webClient.DownloadString(CommonFunction.BASE_URL + "viaGetProductByBarCode");
                e.Result = result;
            }
            catch (Exception)
            {
            }
        }
        private void BackgroundWorkerBarCode_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }
        /// <summary>
        /// Unlike the barcode and address setups, this one starts its worker immediately, so
        /// calling it begins the outlet fetch.
        /// </summary>
        private void BackgroundWorkerFormOutlet()
        {
            try
            {
                backgroundWorkerOutlet = new BackgroundWorker();
                backgroundWorkerOutlet.DoWork += new DoWorkEventHandler(BackgroundWorkerOutlet_DoWork);
                backgroundWorkerOutlet.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorkerOutlet_RunWorkerCompleted);
                backgroundWorkerOutlet.RunWorkerAsync();
            }
            catch (Exception)
            {
            }
        }
        private void BackgroundWorkerOutlet_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Same credential pair as the other lookups, sent under the UserId and Tokenkey
                // parameter names.
                var userName = Properties.Settings.Default.Userid;
                var TokenKey = Properties.Settings.Default.Loginkey;

                var webClient = new WebClient();
                webClient.QueryString.Add("UserId", userName);
                webClient.QueryString.Add("Tokenkey", TokenKey);

                // The whole outlet response is passed on unparsed;
                // BackgroundWorkerOutlet_RunWorkerCompleted deserializes it.
                var result = webClient.DownloadString(CommonFunction.BASE_URL + "viaGetOutletDetails");
                e.Result = result;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Applies the outlet details in order: a clock check against the server's TodayDate, the
        /// outlet state, the edit-rate setting, and up to two deduction rows.
        /// </summary>
        private void BackgroundWorkerOutlet_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                var result = e.Result.ToString();
                // Same short-response rule as the serial lookup. When the rule fails, nothing in
                // this handler runs, so pgrdeduction stays visible and grdplace stays as it was.
                if (result.Length > 10)
                {
                    pgrdeduction.Visibility = Visibility.Collapsed;
                    grdplace.Visibility = Visibility.Visible;
                    // objPrdTax is a field, so the deserialized outlet data stays available to the
                    // rest of the window after this handler returns.
                    objPrdTax = JsonConvert.DeserializeObject<BuyerCompanyShipmentTBPLWinow>(result);
                    TimeSpan span;
                    // Takes the absolute difference, so a local clock running ahead of TodayDate
                    // is treated the same as one running behind it.
                    if (objPrdTax.TodayDate > DateTime.Now)
                    {
                        span = objPrdTax.TodayDate - DateTime.Now;
                    }
                    else
                    {
                        span = DateTime.Now - objPrdTax.TodayDate;
                    }
                    // TotalHours counts whole days as well, so any gap of one hour or more,
                    // including 1 day 0 hours 30 minutes, blocks it.
                    int hours = (int)span.TotalHours;
                    // The warning hides stkpalce and grdbtn, but the handler keeps going, so the
                    // state, the edit-rate setting and the deductions are still loaded.
                    if (hours > 0)
                    {
                        stkpalce.Visibility = Visibility.Collapsed;
                        grdbtn.Visibility = Visibility.Collapsed;
                        MessageBox.Show("Your System DateTime is incorrect. Please correct Datetime");
                    }
                    // An empty or null stateName keeps whatever OutletState already held.
                    if (!string.IsNullOrEmpty(objPrdTax.stateName))
                    {
                        OutletState = objPrdTax.stateName;
                    }
                    // Save persists isEditRate to the user settings, so the value outlasts this
                    // window until the next outlet fetch overwrites it.
                    Properties.Settings.Default.isEditRate = objPrdTax.isEditRate;
                    Properties.Settings.Default.Save();
                    // Only the first two entries of objDeduc are displayed; any further entries
                    // are ignored. With no entries, both deduction rows keep their earlier
                    // visibility.
                    if (objPrdTax.objDeduc != null && objPrdTax.objDeduc.Count > 0)
                    {
                        // valueType 0 is laid out as a rate: taxValue goes into the percentage
                        // box, the heading reads "%: Rs.", and the amount box becomes read-only
                        // with a tinted background.
                        if (objPrdTax.objDeduc[0].valueType == 0)
                        {
                            txtdeduction1heading.Text = objPrdTax.objDeduc[0].taxName;
                            // G29 drops trailing zeros, so a rate stored as 18.00 is shown as
                            // "18".
                            txtdeduction1per.Text = objPrdTax.objDeduc[0].taxValue.ToString("G29");
                            txtdeduction1per.Visibility = Visibility.Visible;
                            txtdeduction1headingper.Text = "%: Rs.";
                            txtdeduction1value.IsReadOnly = true;
                            txtdeduction1value.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e6ebee"));
                        }
                        else
                        {
                            // Any other valueType puts taxValue straight into the editable amount
                            // box with a white background and hides the percentage box.
                            txtdeduction1heading.Text = objPrdTax.objDeduc[0].taxName;
                            txtdeduction1value.Text = objPrdTax.objDeduc[0].taxValue.ToString("G29");
                            txtdeduction1per.Visibility = Visibility.Collapsed;
                            txtdeduction1headingper.Text = ": Rs.";
                            txtdeduction1value.IsReadOnly = false;
                            txtdeduction1value.Background = Brushes.White;
                        }
                        stkdeduction1.Visibility = Visibility.Visible;
                        grddeduction.Visibility = Visibility.Visible;


                        // The second row repeats the same two layouts for objDeduc[1].
                        // stkdeduction2 is made visible only here, so with a single entry it keeps
                        // its earlier visibility.
                        if (objPrdTax.objDeduc.Count > 1)
                        {
                            stkdeduction2.Visibility = Visibility.Visible;
                            if (objPrdTax.objDeduc[1].valueType == 0)
                            {
                                txtdeduction2heading.Text = objPrdTax.objDeduc[1].taxName;
                                txtdeduction2per.Text = objPrdTax.objDeduc[1].taxValue.ToString("G29");
                                txtdeduction2per.Visibility = Visibility.Visible;
                                txtdeduction2headingper.Text = "%: Rs.";
                                txtdeduction2value.IsReadOnly = true;
                                txtdeduction2value.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e6ebee"));
                            }
                            else
                            {
                                txtdeduction2heading.Text = objPrdTax.objDeduc[1].taxName;
                                txtdeduction2value.Text = objPrdTax.objDeduc[1].taxValue.ToString("G29");
                                txtdeduction2per.Visibility = Visibility.Collapsed;
                                txtdeduction2headingper.Text = ": Rs.";
                                txtdeduction2value.IsReadOnly = false;
                                txtdeduction2value.Background = Brushes.White;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Wires the address worker without starting it. The worker reads SearchTextAddress, so
        /// that field must be set before RunWorkerAsync is called.
        /// </summary>
        private void BackgroundWorkerFormAddress()
        {
            try
            {
                backgroundWorkerAddress = new BackgroundWorker();
                backgroundWorkerAddress.DoWork += new DoWorkEventHandler(BackgroundWorkerAddress_DoWork);
                backgroundWorkerAddress.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorkerAddress_RunWorkerCompleted);
            }
            catch (Exception)
            {
            }
        }
        private void BackgroundWorkerAddress_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs synchronously on the UI thread: the progress indicator shows and the old
                // results are unbound before the request starts.
                base.Dispatcher.Invoke(delegate
                {
                    prgsubmitAddress.Visibility = Visibility.Visible;
                    lstAddresslst.ItemsSource = null;
                });
                // The one-second pause runs after the indicator is shown, so the indicator stays
                // up for at least that long.
                Thread.Sleep(1000);
                var userName = Properties.Settings.Default.Userid;
                var TokenKey = Properties.Settings.Default.Loginkey;
                var webClient = new WebClient();
                webClient.QueryString.Add("UserId", userName);
                webClient.QueryString.Add("Tokenkey", TokenKey);
                // SearchTextAddress is read after the pause, so any text set by the address text
                // handlers during that second is what gets sent.
                webClient.QueryString.Add("txt", SearchTextAddress);

                var result = webClient.DownloadString(CommonFunction.BASE_URL + "vaiGetAutoFillAddress");
                e.Result = result;
            }
            catch (Exception)
            {
            }
        }
        private void BackgroundWorkerAddress_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // objAddresslst is replaced at the start. Because both popups share it, this also
                // discards whatever the business-name search had loaded.
                objAddresslst = new List<BuyerCompanyShipmentTBPL>();
                prgsubmitAddress.Visibility = Visibility.Collapsed;
                var result = e.Result.ToString();
                // On a short response only the progress indicator is hidden; the list stays empty
                // because the worker already unbound it.
                if (result.Length > 10)
                {
                    objAddresslst = JsonConvert.DeserializeObject<List<BuyerCompanyShipmentTBPL>>(result);
                    for (int i = 0; i < objAddresslst.Count; i++)
                    {
                        // DisplayName joins customer name, mobile, outlet, address, state and city
                        // with ", ". A null field becomes an empty string in the join, so a record
                        // with no outletName shows two separators side by side.
                        objAddresslst[i].DisplayName = objAddresslst[i].CustName + ", " + objAddresslst[i].CustMobile + ", " + objAddresslst[i].outletName + ", " + objAddresslst[i].shipmentAddress + ", " + objAddresslst[i].stateName + ", " + objAddresslst[i].cityName;
                        // Order matters here. A non-empty fieldValueTxt wins, so a record whose
                        // category is "POS Individual" but carries fieldValueTxt is labelled "GST
                        // Address", and any other category without fieldValueTxt becomes "Company
                        // Address".
                        if (!string.IsNullOrEmpty(objAddresslst[i].fieldValueTxt))
                        {
                            objAddresslst[i].category = "GST Address";
                        }
                        else if (objAddresslst[i].category == "POS Individual")
                        {
                            objAddresslst[i].category = "Individual Address";
                        }
                        else
                        {
                            objAddresslst[i].category = "Company Address";
                        }
                    }
                    lstAddresslst.ItemsSource = null;
                    lstAddresslst.ItemsSource = objAddresslst;
                    // ClickAddressLst arms SelectAddress and SelectAddresscmp; it is set only
                    // after a list has been bound.
                    ClickAddressLst = true;

                    return;
                }
            }
            catch (Exception)
            {
            }
        }
        private void Button_Click_OpenState(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenStatePopUp();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Undoes OpenStatePopUp: restores hit testing and full opacity on the window and closes
        /// the popup.
        /// </summary>
        private void Button_Click_CancelStateList(object sender, RoutedEventArgs e)
        {
            try
            {
                base.IsHitTestVisible = true;
                Opacity = 1.0;
                popState.IsOpen = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Dims the window and turns off its hit testing while the state popup is open.
        /// isselectedState is reset to false on each opening, and the list is filled before focus
        /// moves to the search box.
        /// </summary>
        private void OpenStatePopUp()
        {
            base.IsHitTestVisible = false;
            Opacity = 0.5;
            popState.IsOpen = true;
            isselectedState = false;
            FillStateList();
            txtsearchdstate.Focus();
        }
        /// <summary>
        /// Filters states by a case-insensitive substring match on txtsearchdstate. An empty search
        /// matches every state.
        /// </summary>
        private void FillStateList()
        {
            var searchstring = txtsearchdstate.Text;
            lststatelst.ItemsSource = null;
            // Each call filters whatever Fillstate has just left in lstStateList. The Where below
            // then overwrites that field with the narrowed copy.
            Fillstate();
            lstStateList = lstStateList.Where(d => d.State.ToLower().Contains(searchstring.ToLower())).ToList();
            lststatelst.ItemsSource = lstStateList;
        }
        /// <summary>
        /// Copies the chosen address from the mobile-number popup into the customer form.
        /// </summary>
        private void SelectAddress()
        {
            try
            {
                if (ClickAddressLst)
                {
                    // The gate is cleared before anything else, so a second click on the same list
                    // does nothing until a fill method sets ClickAddressLst again.
                    ClickAddressLst = false;
                    var i = lstAddresslst.SelectedIndex;
                    // SelectedIndex is -1 when nothing is selected. The count check covers
                    // objAddresslst having been refilled with fewer rows than the list shows.
                    if (i >= 0 && objAddresslst.Count > i)
                    {
                        base.IsHitTestVisible = true;
                        Opacity = 1.0;
                        popAddressList.IsOpen = false;
                        // Both flags are set so the TextChanged handlers fired by writing
                        // txtMobile and txtBusinesName below skip their search and only reset the
                        // flag.
                        isselectedAddress = true;
                        isselectedAddresscmp = true;
                        txtMobile.Text = objAddresslst[i].CustMobile;
                        // Keeps the record's sr. Either address text handler resets
                        // BuyerCompanyShipmentTBSr to 0 once the user edits the text.
                        BuyerCompanyShipmentTBSr = objAddresslst[i].sr;
                        txtaddress.Text = objAddresslst[i].shipmentAddress;
                        txtcity.Text = objAddresslst[i].cityName;
                        txtBusinesName.Text = objAddresslst[i].outletName;
                        txtpincode.Text = objAddresslst[i].pincode;
                        txtpersonname.Text = objAddresslst[i].CustName;
                        txtemail.Text = objAddresslst[i].CustEmail;
                        txtgstNo.Text = objAddresslst[i].fieldValueTxt;
                        // A blank stateName leaves txtsate as it was.
                        if (!string.IsNullOrEmpty(objAddresslst[i].stateName))
                        {
                            txtsate.Text = objAddresslst[i].stateName;
                        }
                    }
                    // The list is unbound even when the index was invalid, so the popup stays open
                    // but empty until the next fill.
                    lstAddresslst.ItemsSource = null;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Same steps as SelectAddress for the business-name popup. It also indexes objAddresslst,
        /// which both popups share, so it relies on FilladressOfflineCMP having filled that list
        /// last.
        /// </summary>
        private void SelectAddresscmp()
        {
            try
            {
                if (ClickAddressLst)
                {
                    ClickAddressLst = false;
                    var i = lstAddresslstcmp.SelectedIndex;
                    if (i >= 0 && objAddresslst.Count > i)
                    {
                        base.IsHitTestVisible = true;
                        Opacity = 1.0;
                        popAddressListcmp.IsOpen = false;
                        isselectedAddress = true;
                        isselectedAddresscmp = true;
                        txtBusinesName.Text = objAddresslst[i].outletName;
                        txtMobile.Text = objAddresslst[i].CustMobile;
                        BuyerCompanyShipmentTBSr = objAddresslst[i].sr;
                        txtaddress.Text = objAddresslst[i].shipmentAddress;
                        txtcity.Text = objAddresslst[i].cityName;
                        txtpincode.Text = objAddresslst[i].pincode;
                        txtpersonname.Text = objAddresslst[i].CustName;
                        txtemail.Text = objAddresslst[i].CustEmail;
                        txtgstNo.Text = objAddresslst[i].fieldValueTxt;
                        if (!string.IsNullOrEmpty(objAddresslst[i].stateName))
                        {
                            txtsate.Text = objAddresslst[i].stateName;
                        }
                    }
                    lstAddresslstcmp.ItemsSource = null;
                }
            }
            catch (Exception)
            {
            }
        }
        private void lvItems_SelectionChangedAddresslst(object sender, MouseButtonEventArgs e)
        {
            SelectAddress();
        }
        private void lvItems_SelectionChangedAddresslstcmp(object sender, MouseButtonEventArgs e)
        {
            SelectAddresscmp();
        }
        /// <summary>
        /// Searches the local store by SearchTextAddress and binds the result to the business-name
        /// popup. It matches FilladressOffline except for the target list and leaving
        /// prgsubmitAddress untouched.
        /// </summary>
        private void FilladressOfflineCMP()
        {
            try
            {
                objAddresslst = new List<BuyerCompanyShipmentTBPL>();

                var info = "1";
                if (info == "1")
                {

                    // Keyed on SearchTextAddress, which the text handlers set from txtMobile or
                    // txtBusinesName. The focus handlers call this without updating it, so they
                    // reuse the last text typed in either box.
                    objAddresslst = objSql.getBuyerCompanyShipmentTB(SearchTextAddress);
                    for (int i = 0; i < objAddresslst.Count; i++)
                    {
                        // Same DisplayName and category rules as the online address handler, so
                        // rows look the same whichever source filled them.
                        objAddresslst[i].DisplayName = objAddresslst[i].CustName + ", " + objAddresslst[i].CustMobile + ", " + objAddresslst[i].outletName + ", " + objAddresslst[i].shipmentAddress + ", " + objAddresslst[i].stateName + ", " + objAddresslst[i].cityName;
                        if (!string.IsNullOrEmpty(objAddresslst[i].fieldValueTxt))
                        {
                            objAddresslst[i].category = "GST Address";
                        }
                        else if (objAddresslst[i].category == "POS Individual")
                        {
                            objAddresslst[i].category = "Individual Address";
                        }
                        else
                        {
                            objAddresslst[i].category = "Company Address";
                        }
                    }
                    lstAddresslstcmp.ItemsSource = null;
                    lstAddresslstcmp.ItemsSource = objAddresslst;
                    // Arms the selection gate for SelectAddresscmp, since lstAddresslstcmp now has
                    // rows.
                    ClickAddressLst = true;

                    return;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Local-store counterpart of the address worker for the mobile-number popup. It also hides
        /// prgsubmitAddress in case the worker had shown it.
        /// </summary>
        private void FilladressOffline()
        {
            try
            {
                objAddresslst = new List<BuyerCompanyShipmentTBPL>();

                prgsubmitAddress.Visibility = Visibility.Collapsed;
                var info = "1";
                if (info == "1")
                {

                    // Runs synchronously on the UI thread, so each keystroke in txtMobile waits
                    // for this query.
                    objAddresslst = objSql.getBuyerCompanyShipmentTB(SearchTextAddress);
                    for (int i = 0; i < objAddresslst.Count; i++)
                    {
                        objAddresslst[i].DisplayName = objAddresslst[i].CustName + ", " + objAddresslst[i].CustMobile + ", " + objAddresslst[i].outletName + ", " + objAddresslst[i].shipmentAddress + ", " + objAddresslst[i].stateName + ", " + objAddresslst[i].cityName;
                        if (!string.IsNullOrEmpty(objAddresslst[i].fieldValueTxt))
                        {
                            objAddresslst[i].category = "GST Address";
                        }
                        else if (objAddresslst[i].category == "POS Individual")
                        {
                            objAddresslst[i].category = "Individual Address";
                        }
                        else
                        {
                            objAddresslst[i].category = "Company Address";
                        }
                    }
                    lstAddresslst.ItemsSource = null;
                    lstAddresslst.ItemsSource = objAddresslst;
                    ClickAddressLst = true;

                    return;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Each edit of txtMobile starts a search and opens the popup, unless the change came from
        /// a selection. In that case the flag is only cleared.
        /// </summary>
        private void textBox_TextChangedAddress(object sender, TextChangedEventArgs e)
        {
            SearchTextAddress = txtMobile.Text.ToString();
            try
            {
                if (!isselectedAddress)
                {
                    // Resetting the stored sr detaches the form from the address chosen earlier
                    // once the user types.
                    BuyerCompanyShipmentTBSr = 0;
                    if (!popAddressList.IsOpen)
                    {
                        popAddressList.IsOpen = true;
                    }
                    FilladressOffline();
                }
                // Reset on every change, so only the first change after a selection is skipped.
                isselectedAddress = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Same flow as the mobile handler for txtBusinesName, driving the business-name popup and
        /// its own isselectedAddresscmp flag.
        /// </summary>
        private void textBox_TextChangedAddressCmp(object sender, TextChangedEventArgs e)
        {
            SearchTextAddress = txtBusinesName.Text.ToString();
            try
            {
                if (!isselectedAddresscmp)
                {
                    BuyerCompanyShipmentTBSr = 0;
                    if (!popAddressListcmp.IsOpen)
                    {
                        popAddressListcmp.IsOpen = true;
                    }
                    FilladressOfflineCMP();
                }
                isselectedAddresscmp = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Each navigation handler opens another window first and then closes this one, so the
        /// application keeps an open window throughout.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                var MainWindow = new VellaZa.Pages.PerformanceReport();
                MainWindow.Show();
                Close();
            }
            catch (Exception)
            {
            }
        }
        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            var MainWindow = new VellaZa.Pages.Ledger();
            MainWindow.Show();
            Close();
        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            var MainWindow = new VellaZa.Pages.Settings();
            MainWindow.Show();
            Close();
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            // StockTransferInwards is opened with a different string argument by each of the
            // order, proforma history, order history and purchase buttons.
            var MainWindow = new VellaZa.Pages.StockTransferInwards("10");
            MainWindow.Show();
            Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            var MainWindow = new VellaZa.Pages.StockTransferInwards("31");
            MainWindow.Show();
            Close();
        }
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow MainWindow = new MainWindow(null, 0);
            MainWindow.Show();
            Close();
        }
        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            var MainWindow = new VellaZa.Pages.StockTransferInwards("8");
            MainWindow.Show();
            Close();
        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                var MainWindow = new VellaZa.Pages.MyStock();
                MainWindow.Show();
                Close();
            }
            catch (Exception)
            {
            }
        }
        private void Button_Click_OpenMyPurchase(object sender, RoutedEventArgs e)
        {
            try
            {
                var MainWindow = new VellaZa.Pages.StockTransferInwards("12");
                MainWindow.Show();
                Close();
            }
            catch (Exception)
            {
            }
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                var MainWindow = new VellaZa.Pages.CashLedger();
                MainWindow.Show();
                Close();
            }
            catch (Exception)
            {
            }
        }
        private void Button_Click_ProductTags(object sender, RoutedEventArgs e)
        {
            try
            {
                var MainWindow = new VellaZa.Pages.ProductTags();
                MainWindow.Show();
                Close();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Down moves from the product search box into the results with the first row selected.
        /// With an empty list, the key is left to the box.
        /// </summary>
        private void txtbxProduct_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down && lstproductdata.Items.Count > 0)
            {
                lstproductdata.SelectedIndex = 0;
                lstproductdata.Focus();
            }
        }
        /// <summary>
        /// The product list is refilled every time the box gains focus.
        /// </summary>
        private void OnGotKeyboardFocusProduct(object sender, EventArgs e)
        {
            FillProductListOffline();
        }
        /// <summary>
        /// Arrow keys and Return stay in the list; any other key sends focus back to txtsearch so
        /// typing continues there. Up on the first row also returns to the box, which pairs with
        /// txtbxProduct_KeyDown.
        /// </summary>
        private void ListViewItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Down && e.Key != Key.Up && e.Key != Key.Return && e.Key != Key.Left && e.Key != Key.Right)
            {
                txtsearch.Focus();
                return;
            }
            if (lstproductdata.SelectedIndex == 0 && e.Key == Key.Up)
            {
                txtsearch.Focus();
            }
        }

        /// <summary>
        /// Same rule for the serial list, with txtsearchSerialnumber as the box focus returns to.
        /// </summary>
        private void ListViewItem_PreviewKeyDownTagItem(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Down && e.Key != Key.Up && e.Key != Key.Return && e.Key != Key.Left && e.Key != Key.Right)
            {
                txtsearchSerialnumber.Focus();
                return;
            }
            if (lstSerialno.SelectedIndex == 0 && e.Key == Key.Up)
            {
                txtsearchSerialnumber.Focus();
            }
        }

        private void OnGotKeyboardFocusTagProduct(object sender, EventArgs e)
        {
            FillTagList();
        }
        private void txtbxTagProduct_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down && lstSerialno.Items.Count > 0)
            {
                lstSerialno.SelectedIndex = 0;
                lstSerialno.Focus();
            }
        }
        /// <summary>
        /// ClickSerial is cleared on every edit; BackgroundWorkerSerialNumber_RunWorkerCompleted
        /// sets it back once results are bound.
        /// </summary>
        private void textBox_TextChangedProductTag(object sender, TextChangedEventArgs e)
        {
            try
            {
                ClickSerial = false;
                SearchTextSerialNumber = txtsearchSerialnumber.Text;
                FillTagList();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Same list-to-box rule for the business-name popup and txtBusinesName.
        /// </summary>
        private void ListViewItem_PreviewKeyDownSearchAddresscmp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Down && e.Key != Key.Up && e.Key != Key.Return && e.Key != Key.Left && e.Key != Key.Right)
            {
                txtBusinesName.Focus();
                return;
            }
            if (lstAddresslstcmp.SelectedIndex == 0 && e.Key == Key.Up)
            {
                txtBusinesName.Focus();
            }
        }
        /// <summary>
        /// Same list-to-box rule for the mobile-number popup and txtMobile.
        /// </summary>
        private void ListViewItem_PreviewKeyDownSearchAddress(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Down && e.Key != Key.Up && e.Key != Key.Return && e.Key != Key.Left && e.Key != Key.Right)
            {
                txtMobile.Focus();
                return;
            }
            if (lstAddresslst.SelectedIndex == 0 && e.Key == Key.Up)
            {
                txtMobile.Focus();
            }
        }
        /// <summary>
        /// Refilling on focus uses the stored SearchTextAddress rather than the box's current text.
        /// </summary>
        private void OnGotKeyboardFocusAddressSearch(object sender, EventArgs e)
        {
            FilladressOffline();
        }
        private void OnGotKeyboardFocusAddressSearchCmp(object sender, EventArgs e)
        {
            FilladressOfflineCMP();
        }
        /// <summary>
        /// Closes both address popups, whichever field this handler is attached to gains focus.
        /// </summary>
        private void OnGotKeyboardFocusAlltextBox(object sender, EventArgs e)
        {
            popAddressList.IsOpen = false;
            popAddressListcmp.IsOpen = false;
        }
        /// <summary>
        /// Down enters the popup list only when the popup is open and has rows; otherwise it closes
        /// the popup and moves on to txtpersonname. Up closes it and goes back to txtcountrycode,
        /// and Tab only closes it, leaving normal tab navigation.
        /// </summary>
        private void txtbx_KeyDownAddressSearch(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                if (lstAddresslst.Items.Count > 0 && popAddressList.IsOpen)
                {
                    lstAddresslst.SelectedIndex = 0;
                    lstAddresslst.Focus();
                    return;
                }
                popAddressList.IsOpen = false;
                txtpersonname.Focus();
                return;
            }
            else if (e.Key == Key.Up)
            {
                popAddressList.IsOpen = false;
                txtcountrycode.Focus();
                return;
            }
            else if (e.Key == Key.Tab)
            {
                popAddressList.IsOpen = false;
            }
        }
        /// <summary>
        /// Business-name counterpart: Down goes into the list or on to txtaddress, and Up goes back
        /// to txtemail.
        /// </summary>
        private void txtbx_KeyDownAddressSearchCMP(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                if (lstAddresslstcmp.Items.Count > 0 && popAddressListcmp.IsOpen)
                {
                    lstAddresslstcmp.SelectedIndex = 0;
                    lstAddresslstcmp.Focus();
                    return;
                }
                popAddressListcmp.IsOpen = false;
                txtaddress.Focus();
                return;
            }
            else if (e.Key == Key.Up)
            {
                popAddressListcmp.IsOpen = false;
                txtemail.Focus();
                return;
            }
            else if (e.Key == Key.Tab)
            {
                popAddressListcmp.IsOpen = false;
            }
        }
        /// <summary>
        /// Arrow-key order for the form fields. With the two address-search handlers, Down walks
        /// txtcountrycode, txtMobile, txtpersonname, txtemail, txtBusinesName, txtaddress, txtcity,
        /// txtsate, txtpincode, txtgstNo, and Up walks back the same way. txtgstNo has no Down step
        /// and txtcountrycode no Up step.
        /// </summary>
        private void txtbx_KeyDownAlltextbox(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                if (txtcountrycode.IsFocused)
                {
                    txtMobile.Focus();
                    return;
                }
                if (txtpersonname.IsFocused)
                {
                    txtemail.Focus();
                    return;
                }
                if (txtemail.IsFocused)
                {
                    txtBusinesName.Focus();
                    return;
                }
                if (txtaddress.IsFocused)
                {
                    txtcity.Focus();
                    return;
                }
                if (txtcity.IsFocused)
                {
                    txtsate.Focus();
                    return;
                }
                if (txtsate.IsFocused)
                {
                    txtpincode.Focus();
                    return;
                }
                if (txtpincode.IsFocused)
                {
                    txtgstNo.Focus();
                    return;
                }
            }
            else if (e.Key == Key.Up)
            {
                if (txtpersonname.IsFocused)
                {
                    txtMobile.Focus();
                    return;
                }
                if (txtemail.IsFocused)
                {
                    txtpersonname.Focus();
                    return;
                }
                if (txtaddress.IsFocused)
                {
                    txtBusinesName.Focus();
                    return;
                }
                if (txtcity.IsFocused)
                {
                    txtaddress.Focus();
                    return;
                }
                if (txtsate.IsFocused)
                {
                    txtcity.Focus();
                    return;
                }
                if (txtpincode.IsFocused)
                {
                    txtsate.Focus();
                    return;
                }
                if (txtgstNo.IsFocused)
                {
                    txtpincode.Focus();
                    return;
                }
            }
        }
        /// <summary>
        /// Refills the salesperson list and clears Clicksales each time the search box gains focus.
        /// </summary>
        private void OnGotKeyboardFocusEmployeeSearch(object sender, EventArgs e)
        {
            FillEmployee();
            Clicksales = false;
        }
        /// <summary>
        /// Down selects the first salesperson when there is one; otherwise the key is left to the
        /// box.
        /// </summary>
        private void txtbx_KeyDownEmployeeSearch(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                if (lstsaleperson.Items.Count > 0)
                {
                    lstsaleperson.SelectedIndex = 0;
                    lstsaleperson.Focus();
                    return;
                }

            }
        }
        private void ListViewItem_PreviewKeyDownSearchEmployee(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Down && e.Key != Key.Up && e.Key != Key.Return && e.Key != Key.Left && e.Key != Key.Right)
            {
                txtsearchsale.Focus();
                return;
            }
            if (lstsaleperson.SelectedIndex == 0 && e.Key == Key.Up)
            {
                txtsearchsale.Focus();
            }
        }

        /// <summary>
        /// Unlike the other list handlers, Down is not in the kept set, so Down and any
        /// non-navigation key send focus back to txtMobile. Only Up, Return, Left and Right stay in
        /// the list.
        /// </summary>
        private void ListViewItem_PreviewKeyDownAddress(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Up && e.Key != Key.Return && e.Key != Key.Left && e.Key != Key.Right)
            {
                txtMobile.Focus();
            }
        }
        /// <summary>
        /// Re-runs the state filter each time the state search box gains focus.
        /// </summary>
        private void OnGotKeyboardFocusState(object sender, EventArgs e)
        {
            FillStateList();
        }
    }
}
