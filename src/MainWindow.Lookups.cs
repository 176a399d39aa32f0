/*
 * Runs the window's lookups for serial numbers, barcodes, outlet settings, customer discounts and
 * customer addresses, and also handles several popups and page navigation. Each network lookup
 * uses the same BackgroundWorker pattern. A Form method creates the worker and wires its handlers.
 * DoWork builds a WebClient query from the saved Userid and Loginkey and downloads a string from
 * CommonFunction.BASE_URL plus an endpoint name. RunWorkerCompleted then parses that string on the
 * UI thread into controls and fields. Serial-number and address lists also have offline variants
 * that read through objSql, and flags such as ClickSerial, ClickAddressLst, isselectedAddress and
 * isCustomerDiscount carry state between the text-change handlers, the list fillers and the
 * selection handlers.
 */
using VellaZa.Pages;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net;
using System.Printing;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using WindowPosPL;

namespace VellaZa
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Serial Number

        /// <summary>
        /// Closes the serial-number popup after clearing the stored click position; unlike the
        /// state and payment-mode cancel handlers, it does not touch the window's hit-testing or
        /// opacity.
        /// </summary>
        private void Button_Click_CancelSerialNumber(object sender, RoutedEventArgs e)
        {
            ClearClickPosition();
            popSerialNumber.IsOpen = false;
        }
        /// <summary>
        /// Only creates the serial-number worker and attaches its two handlers; the worker is not
        /// started here, and each call replaces the worker object held in
        /// backgroundWorkerSerialNumber.
        /// </summary>
        private void BackgroundWorkerFormSerialNumber()
        {
            try
            {
                backgroundWorkerSerialNumber = new System.ComponentModel.BackgroundWorker();
                backgroundWorkerSerialNumber.DoWork += BackgroundWorkerSerialNumber_DoWork;
                backgroundWorkerSerialNumber.RunWorkerCompleted += BackgroundWorkerSerialNumber_RunWorkerCompleted;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Runs on a worker thread, so the spinner, message and list are touched only through
        /// Dispatcher.Invoke, which blocks until the UI thread has applied them. The query sends
        /// strproductID and SearchTextSerialNumber as they are at this moment. If anything throws,
        /// the catch leaves e.Result null.
        /// </summary>
        private void BackgroundWorkerSerialNumber_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    txtmsgSerialno.Visibility = Visibility.Hidden;
                    prgsubmitSerial.Visibility = Visibility.Visible;
                    lstSerialno.ItemsSource = null;
                });
                string userid = VellaZa.Properties.Settings.Default.Userid;
                string Loginkey = VellaZa.Properties.Settings.Default.Loginkey;

                WebClient wc = new WebClient();
                wc.QueryString.Add("Userid", userid);
                wc.QueryString.Add("Tokenkey", Loginkey);
                wc.QueryString.Add("productID", strproductID);
                wc.QueryString.Add("searchTxt", SearchTextSerialNumber);

                // The raw response string becomes e.Result and is parsed back on the UI thread by
                // BackgroundWorkerSerialNumber_RunWorkerCompleted.
                string result = wc.DownloadString(CommonFunction.BASE_URL + "viaSyncProductBatchSerialLst");
                e.Result = result;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Offline counterpart of the serial-number lookup: reads tags for strproductID matching
        /// SearchTextSerialNumber from objSql and fills lstSerialno with the same filtering and
        /// numbering as the completed handler. It has no try block, so a strproductID that
        /// Convert.ToInt32 cannot parse throws to the caller. ClickSerial is set true whether or
        /// not any tags were found.
        /// </summary>
        private void FillTagList()
        {

            objSerialLst = new List<productWithTagsTBPL>();
            txtmsgSerialno.Visibility = Visibility.Hidden;
            prgsubmitSerial.Visibility = Visibility.Hidden;
            List<productWithTagsTBPL> objSerialLstdumy = new List<productWithTagsTBPL>();
            objSerialLstdumy = objSql.getProductTagList(Convert.ToInt32(strproductID), SearchTextSerialNumber);
            lstSerialno.ItemsSource = null;
            if (objSerialLstdumy.Count == 0)
            {
                txtmsgSerialno.Text = "No Serial Number Found";
                txtmsgSerialno.Visibility = Visibility.Visible;

            }
            else
            {
                for (int i = 0; i < objSerialLstdumy.Count; i++)
                {
                    // A tag is dropped when any row in mData already has that tag number as its
                    // ProductCode, so tags already in mData are not offered again; for example,
                    // three fetched tags with one already in mData leave two in objSerialLst.
                    if (mData.Where(d => d.ProductCode == objSerialLstdumy[i].tagNumber).Count() == 0)
                    {
                        objSerialLst.Add(objSerialLstdumy[i]);
                    }
                }

                // Numbers are assigned after filtering, so they run 1, 2, 3 with no gaps for
                // dropped tags. The G29 round trip keeps the value but drops the decimal's stored
                // scale, so a sellRate of 125.5000 becomes 125.5.
                for (int i = 0; i < objSerialLst.Count; i++)
                {
                    objSerialLst[i].Serial = i + 1;
                    // To remove the trailing zeroes
                    objSerialLst[i].sellRate = Convert.ToDecimal(objSerialLst[i].sellRate.ToString("G29"));
                }
                lstSerialno.ItemsSource = objSerialLst;
                // Every fetched tag can be filtered out even when the source list was not empty,
                // so the empty message is checked again after filtering.
                if (objSerialLst.Count == 0)
                {
                    txtmsgSerialno.Text = "No Serial Number Found";
                    txtmsgSerialno.Visibility = Visibility.Visible;

                }
                this.txtsearchSerialnumber.Focus();
            }
            ClickSerial = true;
        }

        /// <summary>
        /// Runs on the UI thread, so controls are set directly. If the download failed, e.Result is
        /// null, ToString throws and the catch ends the handler; by then the spinner and message
        /// are hidden and the list is still empty from DoWork.
        /// </summary>
        private void BackgroundWorkerSerialNumber_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // objSerialLst is replaced before the response is read, so a short or failed
                // response leaves it empty, and ClickSerial keeps its earlier value in those
                // cases.
                objSerialLst = new List<productWithTagsTBPL>();
                txtmsgSerialno.Visibility = Visibility.Hidden;
                prgsubmitSerial.Visibility = Visibility.Hidden;
                string result = e.Result.ToString();
                // Responses of 10 characters or fewer count as no data and only show the message.
                // Longer ones are parsed as a JSON array of productWithTagsTBPL.
                if (result.Length > 10)
                {
                    List<productWithTagsTBPL> objSerialLstdumy = new List<productWithTagsTBPL>();
                    objSerialLstdumy = JsonConvert.DeserializeObject<List<productWithTagsTBPL>>(result);

                    for (int i = 0; i < objSerialLstdumy.Count; i++)
                    {
                        if (mData.Where(d => d.ProductCode == objSerialLstdumy[i].tagNumber).Count() == 0)
                        {
                            objSerialLst.Add(objSerialLstdumy[i]);
                        }
                    }

                    for (int i = 0; i < objSerialLst.Count; i++)
                    {
                        objSerialLst[i].Serial = i + 1;
                        // To remove the trailing zeroes
                        objSerialLst[i].sellRate = Convert.ToDecimal(objSerialLst[i].sellRate.ToString("G29"));
                    }
                    lstSerialno.ItemsSource = null;
                    lstSerialno.ItemsSource = objSerialLst;
                    // Focus moves to the list after binding, so the arrow keys move through the
                    // serials straight away.
                    lstSerialno.Focus();
                    if (objSerialLst.Count == 0)
                    {
                        txtmsgSerialno.Text = "No Serial Number Found";
                        txtmsgSerialno.Visibility = Visibility.Visible;

                    }
                    ClickSerial = true;
                }
                else
                {
                    txtmsgSerialno.Text = "No Serial Number Found";
                    txtmsgSerialno.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        #region BarCode

        /// <summary>
        /// Creates and wires the barcode worker without starting it.
        /// </summary>
        private void BackgroundWorkerFormBarcode()
        {
            try
            {
                backgroundWorkerBarcode = new System.ComponentModel.BackgroundWorker();
                backgroundWorkerBarcode.DoWork += BackgroundWorkerBarCode_DoWork;
                backgroundWorkerBarcode.RunWorkerCompleted += BackgroundWorkerBarCode_RunWorkerCompleted;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Clears SearchBarcode, waits two seconds on the worker thread, then reads txtitemcode on
        /// the UI thread. The query therefore carries whatever the item-code box holds after the
        /// pause, not what it held when the worker started.
        /// </summary>
        private void BackgroundWorkerBarCode_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                SearchBarcode = "";
                Thread.Sleep(2000);
                this.Dispatcher.Invoke(() =>
                {
                    txtmsgSerialno.Visibility = Visibility.Hidden;
                    prgsubmitSerial.Visibility = Visibility.Visible;
                    lstSerialno.ItemsSource = null;
                    SearchBarcode = txtitemcode.Text;
                });
                string userid = VellaZa.Properties.Settings.Default.Userid;
                string Loginkey = VellaZa.Properties.Settings.Default.Loginkey;

                WebClient wc = new WebClient();
                wc.QueryString.Add("userID", userid);
                wc.QueryString.Add("TokenKey", Loginkey);
                wc.QueryString.Add("barCode", SearchBarcode);


                // The response is stored in e.Result; if the download throws, e.Result stays null.
                string result = wc.DownloadString(CommonFunction.BASE_URL + "viaGetProductByBarCode");
                e.Result = result;
            }
            catch (Exception ex)
            {
            }
        }


        private void BackgroundWorkerBarCode_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        #endregion
        #region Outlet Details

        /// <summary>
        /// Unlike the other Form methods in this file, this one also starts its worker at once.
        /// Calling it again while an earlier worker is running creates a second, independent worker
        /// instead of throwing.
        /// </summary>
        private void BackgroundWorkerFormOutlet()
        {
            try
            {
                backgroundWorkerOutlet = new System.ComponentModel.BackgroundWorker();
                backgroundWorkerOutlet.DoWork += BackgroundWorkerOutlet_DoWork;
                backgroundWorkerOutlet.RunWorkerCompleted += BackgroundWorkerOutlet_RunWorkerCompleted;
                backgroundWorkerOutlet.RunWorkerAsync();

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Sends only the user id and login key. No UI state is read, so no dispatcher call is
        /// needed.
        /// </summary>
        private void BackgroundWorkerOutlet_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string userid = VellaZa.Properties.Settings.Default.Userid;
                string Loginkey = VellaZa.Properties.Settings.Default.Loginkey;

                WebClient wc = new WebClient();
                wc.QueryString.Add("UserId", userid);
                wc.QueryString.Add("Tokenkey", Loginkey);

                string result = wc.DownloadString(CommonFunction.BASE_URL + "viaGetOutletDetails");
                e.Result = result;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Applies the outlet response on the UI thread. It reveals the place grid, checks the
        /// local clock, handles a day-ended outlet, saves two settings and lays out up to two
        /// deduction rows. Responses of 10 characters or fewer, or a null result from a failed
        /// download, leave the screen unchanged.
        /// </summary>
        private void BackgroundWorkerOutlet_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                string result = e.Result.ToString();
                if (result.Length > 10)
                {
                    pgrdeduction.Visibility = Visibility.Hidden;
                    grdplace.Visibility = Visibility.Visible;

                    objPrdTax = JsonConvert.DeserializeObject<BuyerCompanyShipmentTBPLWinow>(result);

                    // The span is the absolute gap between the server's TodayDate and the local
                    // clock. Casting TotalHours to int truncates, so a 59-minute gap gives 0 and
                    // passes. A gap of 1 hour 30 minutes gives 1, which hides the place panel and
                    // buttons and shows the warning.
                    TimeSpan span;
                    if (objPrdTax.TodayDate > DateTime.Now)
                    {
                        span = objPrdTax.TodayDate - DateTime.Now;
                    }
                    else
                    {
                        span = DateTime.Now - objPrdTax.TodayDate;
                    }
                    int hourdifference = (int)span.TotalHours;
                    if (hourdifference > 0)
                    {
                        stkpalce.Visibility = Visibility.Hidden;
                        grdbtn.Visibility = Visibility.Hidden;

                        MessageBox.Show("Your System DateTime is incorrect. Please correct Datetime");
                    }
                    // isDayEnded is reset to false first, so a true value from an earlier run is
                    // overwritten. Both it and isEditRate are persisted by the Save call below.
                    Properties.Settings.Default.isDayEnded = false;
                    // For a day-ended outlet, the window's hit-testing is turned off and it is
                    // dimmed to half opacity. The end-of-day popup opens with its start-day button
                    // visible, and the product sync popup is closed.
                    if (objPrdTax.isDayEnded)
                    {
                        Properties.Settings.Default.isDayEnded = true;
                        this.IsHitTestVisible = false;
                        this.Opacity = 0.5;
                        PopEndDayreport.IsOpen = true;
                        stkpalce.Visibility = Visibility.Hidden;
                        grdbtn.Visibility = Visibility.Hidden;
                        txtdayendheading.Text = "Day has ended. Please start your day.";
                        btnstartday.Visibility = Visibility.Visible;
                        popSyncProduct.IsOpen = false;
                    }

                    // An empty or null stateName keeps whatever OutletState already held.
                    if (!string.IsNullOrEmpty(objPrdTax.stateName))
                    {
                        OutletState = objPrdTax.stateName;
                    }
                    Properties.Settings.Default.isEditRate = objPrdTax.isEditRate;
                    Properties.Settings.Default.Save();


                    // Only the first two entries of objDeduc are laid out; any further entries are
                    // not shown.
                    if (objPrdTax.objDeduc != null && objPrdTax.objDeduc.Count > 0)
                    {
                        // valueType 0 is shown as a percentage: the rate goes into the per box,
                        // and the amount box is made read-only with a fixed background colour. Any
                        // other valueType is a fixed amount written straight into the editable
                        // white amount box, with the per box hidden. G29 drops trailing zeros, so
                        // a value of 18.00 shows as 18.
                        if (objPrdTax.objDeduc[0].valueType == 0)
                        {
                            txtdeduction1heading.Text = objPrdTax.objDeduc[0].taxName;
                            txtdeduction1per.Text = objPrdTax.objDeduc[0].taxValue.ToString("G29");
                            txtdeduction1per.Visibility = Visibility.Visible;
                            txtdeduction1headingper.Text = "%: Rs.";
                            txtdeduction1value.IsReadOnly = true;
                            txtdeduction1value.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e6ebee"));

                        }
                        else
                        {
                            txtdeduction1heading.Text = objPrdTax.objDeduc[0].taxName;
                            txtdeduction1value.Text = objPrdTax.objDeduc[0].taxValue.ToString("G29");
                            txtdeduction1per.Visibility = Visibility.Hidden;
                            txtdeduction1headingper.Text = ": Rs.";
                            txtdeduction1value.IsReadOnly = false;
                            txtdeduction1value.Background = Brushes.White;
                        }
                        stkdeduction1.Visibility = Visibility.Visible;
                        grddeduction.Visibility = Visibility.Visible;

                        // The second row follows the same percentage-or-amount rule using
                        // objDeduc[1].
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
                                txtdeduction2per.Visibility = Visibility.Hidden;
                                txtdeduction2headingper.Text = ": Rs.";
                                txtdeduction2value.IsReadOnly = false;
                                txtdeduction2value.Background = Brushes.White;
                            }
                        }
                    }

                }

            }
            catch (Exception ex)
            {

            }
        }
        #endregion
        #region discountCoupon

        /// <summary>
        /// Creates the coupon worker with cancellation enabled, so textBox_TextChangedAddress can
        /// abandon a lookup for an outdated mobile number; the worker is not started here.
        /// </summary>
        private void BackgroundWorkerFormDiscountCoupon()
        {
            try
            {
                backgroundWorkerDiscountCoupon = new System.ComponentModel.BackgroundWorker();
                backgroundWorkerDiscountCoupon.WorkerSupportsCancellation = true;
                backgroundWorkerDiscountCoupon.DoWork += BackgroundWorkerDiscountCoupon_DoWork;
                backgroundWorkerDiscountCoupon.RunWorkerCompleted += BackgroundWorkerDiscountCoupon_RunWorkerCompleted;

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Shows the deduction spinner and copies the trimmed mobile number on the UI thread before
        /// querying. Cancellation is checked only after DownloadString returns, so a cancelled
        /// lookup still finishes its request, but its result is discarded through e.Cancel.
        /// </summary>
        private void BackgroundWorkerDiscountCoupon_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                String mobile = "";

                this.Dispatcher.Invoke(() =>
                {
                    pgrdeduction.Visibility = Visibility.Visible;
                    mobile = txtMobile.Text.Trim();
                });
                string userid = VellaZa.Properties.Settings.Default.Userid;
                string Loginkey = VellaZa.Properties.Settings.Default.Loginkey;

                WebClient wc = new WebClient();
                wc.QueryString.Add("UserId", userid);
                wc.QueryString.Add("Tokenkey", Loginkey);
                wc.QueryString.Add("mobile", mobile);

                string result = wc.DownloadString(CommonFunction.BASE_URL + "viaGetCustomerDiscount");
                if (((BackgroundWorker)sender).CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                e.Result = result;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// The spinner is hidden before the try, so it is cleared on every completion, including
        /// cancelled and failed ones.
        /// </summary>
        private void BackgroundWorkerDiscountCoupon_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            pgrdeduction.Visibility = Visibility.Hidden;
            try
            {
                // On cancellation, e.Result must not be read, because RunWorkerCompletedEventArgs
                // throws when Result is accessed on a cancelled operation. If the box now holds 10
                // or 11 characters, the lookup restarts for the current number; otherwise nothing
                // is applied.
                if (e.Cancelled)
                {
                    if (txtMobile.Text.Length > 9 && txtMobile.Text.Length < 12)
                    {
                        backgroundWorkerDiscountCoupon.RunWorkerAsync();
                    }
                    return;
                }
                string result = e.Result.ToString();

                // Only a response that CommonFunction.IsDecimal accepts is applied. It becomes
                // couponDiscountAmt, the coupon row shows the raw text, and calculatePrice
                // reprices. Any other response leaves the discount as it was.
                if (CommonFunction.IsDecimal(result))
                {
                    couponDiscountAmt = Convert.ToDecimal(result);
                    isCustomerDiscount = true;
                    grddeduction.Visibility = Visibility.Visible;

                    stkCouponDiscount.Visibility = Visibility.Visible;
                    txtCouponDiscountper.Text = result;
                    calculatePrice();
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
        #region Auto Fill Address

        /// <summary>
        /// Creates and wires the address worker without starting it.
        /// </summary>
        private void BackgroundWorkerFormAddress()
        {
            try
            {
                backgroundWorkerAddress = new System.ComponentModel.BackgroundWorker();
                backgroundWorkerAddress.DoWork += BackgroundWorkerAddress_DoWork;
                backgroundWorkerAddress.RunWorkerCompleted += BackgroundWorkerAddress_RunWorkerCompleted;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the address spinner and clears the list on the UI thread, then waits one second.
        /// The query uses SearchTextAddress as it stands after that pause.
        /// </summary>
        private void BackgroundWorkerAddress_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    prgsubmitAddress.Visibility = Visibility.Visible;
                    lstAddresslst.ItemsSource = null;

                });
                System.Threading.Thread.Sleep(1000);
                string userid = VellaZa.Properties.Settings.Default.Userid;
                string Loginkey = VellaZa.Properties.Settings.Default.Loginkey;

                WebClient wc = new WebClient();
                wc.QueryString.Add("UserId", userid);
                wc.QueryString.Add("Tokenkey", Loginkey);
                wc.QueryString.Add("txt", SearchTextAddress);


                string result = wc.DownloadString(CommonFunction.BASE_URL + "vaiGetAutoFillAddress");
                e.Result = result;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Parses the response as a JSON array of BuyerCompanyShipmentTBPL and prepares each entry
        /// for display. Responses of 10 characters or fewer leave objAddresslst as a new empty list
        /// and the list control as DoWork left it.
        /// </summary>
        private void BackgroundWorkerAddress_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                objAddresslst = new List<BuyerCompanyShipmentTBPL>();
                prgsubmitAddress.Visibility = Visibility.Hidden;
                string result = e.Result.ToString();
                if (result.Length > 10)
                {
                    objAddresslst = JsonConvert.DeserializeObject<List<BuyerCompanyShipmentTBPL>>(result);
                    for (int i = 0; i < objAddresslst.Count; i++)
                    {
                        // DisplayName joins six fields with ", " in a fixed order: name, mobile,
                        // outlet, address, state, city. A null field becomes an empty string
                        // between commas.
                        objAddresslst[i].DisplayName = objAddresslst[i].CustName + ", " + objAddresslst[i].CustMobile + ", " + objAddresslst[i].outletName + ", " + objAddresslst[i].shipmentAddress + ", " + objAddresslst[i].stateName + ", " + objAddresslst[i].cityName;
                        // Category is rewritten in priority order. Any non-empty fieldValueTxt
                        // makes it "GST Address", whatever its original category. Otherwise an
                        // original "POS Individual" becomes "Individual Address", and everything
                        // else becomes "Company Address".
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
                    // ClickAddressLst marks that the list holds fresh entries, which SelectAddress
                    // requires before it accepts a pick.
                    ClickAddressLst = true;

                }

            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        /// <summary>
        /// Dims the window and turns off its hit-testing while the payment-mode popup is open, then
        /// fills the popup. OpenPostion is set to -7 before opening, and
        /// Button_Click_CancelPaymentMode restores hit-testing and opacity.
        /// </summary>
        private void Button_Click_OpenPaymentMode(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenPostion = -7;
                this.IsHitTestVisible = false;
                this.Opacity = 0.5;
                PaymentMode.IsOpen = true;
                Fillpaymode();
            }
            catch (Exception ex)
            {

            }
        }
        private void Button_Click_OpenState(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenStatePopUp();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Restores the hit-testing and full opacity that OpenStatePopUp turned off, then closes
        /// the state popup.
        /// </summary>
        private void Button_Click_CancelStateList(object sender, RoutedEventArgs e)
        {
            try
            {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popState.IsOpen = false;
            }
            catch (Exception ex)
            {

            }
        }
        private void Button_Click_CancelPaymentMode(object sender, RoutedEventArgs e)
        {
            try
            {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                PaymentMode.IsOpen = false;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Dims and disables the window, opens the state popup and clears isselectedState. It then
        /// fills the list from the current search text and puts the caret in the search box.
        /// </summary>
        private void OpenStatePopUp()
        {
            this.IsHitTestVisible = false;
            this.Opacity = 0.5;
            popState.IsOpen = true;
            isselectedState = false;
            FillStateList();
            txtsearchdstate.Focus();
        }
        /// <summary>
        /// Calls Fillstate, then keeps only states whose name contains the search text, ignoring
        /// case; the filtered copy replaces lstStateList. An empty search keeps every state,
        /// because every string contains "".
        /// </summary>
        private void FillStateList()
        {
            var strsearch = txtsearchdstate.Text;
            lststatelst.ItemsSource = null;
            Fillstate();
            lstStateList = lstStateList.Where(d => d.State.ToLower().Contains(strsearch.ToLower())).ToList();
            lststatelst.ItemsSource = lstStateList;
        }
        /// <summary>
        /// Copies the chosen address into the customer form. ClickAddressLst is set only when a
        /// list is filled and is cleared here first, so a second click before the next fill does
        /// nothing.
        /// </summary>
        private void SelectAddress()
        {
            try
            {
                if (ClickAddressLst)
                {
                    ClickAddressLst = false;
                    int rowIndex = lstAddresslst.SelectedIndex;
                    // SelectedIndex is -1 when nothing is selected. The bounds check also covers
                    // the list control and objAddresslst being out of step.
                    if (rowIndex >= 0 && objAddresslst.Count > rowIndex)
                    {
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popAddressList.IsOpen = false;
                        // textBox_TextChangedAddress and textBox_TextChangedAddressCmp skip their
                        // popup and offline search while these flags are true, then clear them.
                        // Setting both flags before the boxes are written lets those handlers pass
                        // over the text written below.
                        isselectedAddress = true;
                        isselectedAddresscmp = true;

                        txtMobile.Text = objAddresslst[rowIndex].CustMobile;
                        BuyerCompanyShipmentTBSr = objAddresslst[rowIndex].sr;
                        txtaddress.Text = objAddresslst[rowIndex].shipmentAddress;
                        txtcity.Text = objAddresslst[rowIndex].cityName;
                        txtBusinesName.Text = objAddresslst[rowIndex].outletName;
                        txtpincode.Text = objAddresslst[rowIndex].pincode;
                        txtpersonname.Text = objAddresslst[rowIndex].CustName;
                        txtemail.Text = objAddresslst[rowIndex].CustEmail;
                        // The GST box takes fieldValueTxt, the same field that gave the entry the
                        // "GST Address" category.
                        txtgstNo.Text = objAddresslst[rowIndex].fieldValueTxt;
                        // An empty stateName leaves the state box as it was.
                        if (!string.IsNullOrEmpty(objAddresslst[rowIndex].stateName))
                        {
                            txtsate.Text = objAddresslst[rowIndex].stateName;
                        }
                    }
                    // The list is cleared after a pick, so the next selection needs a fresh fill,
                    // which also sets ClickAddressLst again.
                    lstAddresslst.ItemsSource = null;
                }

            }
            catch (Exception ex)
            {
            }

        }
        /// <summary>
        /// Works like SelectAddress but reads the selected row from lstAddresslstcmp and closes the
        /// company popup. Both pickers share objAddresslst and ClickAddressLst, so the rows come
        /// from whichever list was filled last.
        /// </summary>
        private void SelectAddresscmp()
        {
            try
            {
                if (ClickAddressLst)
                {
                    ClickAddressLst = false;
                    int rowIndex = lstAddresslstcmp.SelectedIndex;
                    if (rowIndex >= 0 && objAddresslst.Count > rowIndex)
                    {
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popAddressListcmp.IsOpen = false;
                        isselectedAddress = true;
                        isselectedAddresscmp = true;
                        txtBusinesName.Text = objAddresslst[rowIndex].outletName;
                        txtMobile.Text = objAddresslst[rowIndex].CustMobile;
                        BuyerCompanyShipmentTBSr = objAddresslst[rowIndex].sr;
                        txtaddress.Text = objAddresslst[rowIndex].shipmentAddress;
                        txtcity.Text = objAddresslst[rowIndex].cityName;
                        txtpincode.Text = objAddresslst[rowIndex].pincode;
                        txtpersonname.Text = objAddresslst[rowIndex].CustName;
                        txtemail.Text = objAddresslst[rowIndex].CustEmail;
                        txtgstNo.Text = objAddresslst[rowIndex].fieldValueTxt;
                        if (!string.IsNullOrEmpty(objAddresslst[rowIndex].stateName))
                        {
                            txtsate.Text = objAddresslst[rowIndex].stateName;
                        }
                    }
                    lstAddresslstcmp.ItemsSource = null;
                }

            }
            catch (Exception ex)
            {
            }

        }
        /// <summary>
        /// Takes mouse-button event args rather than selection args, so it runs on the mouse event
        /// it is wired to; the selected row is read inside SelectAddress.
        /// </summary>
        private void lvItems_SelectionChangedAddresslst(object sender, MouseButtonEventArgs e)
        {
            SelectAddress();

        }
        private void lvItems_SelectionChangedAddresslstcmp(object sender, MouseButtonEventArgs e)
        {
            SelectAddresscmp();

        }
        /// <summary>
        /// Offline address search for the company-name picker. It reads matches for
        /// SearchTextAddress from objSql, builds DisplayName and category the same way as the
        /// online handler, and binds them to lstAddresslstcmp.
        /// </summary>
        private void FilladressOfflineCMP()
        {
            try
            {
                objAddresslst = new List<BuyerCompanyShipmentTBPL>();
                string autoFill = "1";
                if (autoFill == "1")
                {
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
                    lstAddresslstcmp.ItemsSource = null;
                    lstAddresslstcmp.ItemsSource = objAddresslst;
                    ClickAddressLst = true;
                }

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Offline search for the mobile-number picker. It follows the same steps as
        /// FilladressOfflineCMP but binds to lstAddresslst and also hides the online spinner.
        /// </summary>
        private void FilladressOffline()
        {
            try
            {
                objAddresslst = new List<BuyerCompanyShipmentTBPL>();
                prgsubmitAddress.Visibility = Visibility.Hidden;
                string autoFill = "1";
                if (autoFill == "1")
                {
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
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Handles edits of the mobile box. SearchTextAddress is captured before the try, so the
        /// offline search and the address worker read the new number.
        /// </summary>
        private void textBox_TextChangedAddress(object sender, TextChangedEventArgs e)
        {
            SearchTextAddress = txtMobile.Text.ToString();
            try
            {
                // A discount applied for the previous number is dropped, and prices are
                // recalculated before anything else. The coupon row stays hidden until a new
                // lookup succeeds.
                if (isCustomerDiscount)
                {
                    isCustomerDiscount = false;
                    calculatePrice();
                }
                stkCouponDiscount.Visibility = Visibility.Hidden;

                // For typed changes, BuyerCompanyShipmentTBSr is reset to 0, which drops the link
                // to a stored record, and the popup opens with offline matches. Right after a pick
                // from the list, the flag makes this step skip once.
                if (isselectedAddress == false)
                {
                    BuyerCompanyShipmentTBSr = 0;
                    if (popAddressList.IsOpen != true)
                    {
                        popAddressList.IsOpen = true;
                    }
                    FilladressOffline();
                }
                isselectedAddress = false;


                // Only lengths 10 and 11 start the online discount lookup; for example, typing a
                // tenth digit starts one, while a twelfth digit starts none.
                if (SearchTextAddress.Length > 9 && SearchTextAddress.Length < 12)
                {
                    // CancelAsync only requests cancellation. If the worker is still busy,
                    // RunWorkerAsync throws InvalidOperationException, and the catch swallows it;
                    // the cancelled lookup starts a new one for the current number when it completes.
                    if (backgroundWorkerDiscountCoupon.IsBusy)
                    {
                        backgroundWorkerDiscountCoupon.CancelAsync();
                    }
                    backgroundWorkerDiscountCoupon.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Company-name counterpart of the mobile handler. SearchTextAddress takes the business
        /// name here, so both boxes share one search field and the last edited box wins. No
        /// discount logic runs here.
        /// </summary>
        private void textBox_TextChangedAddressCmp(object sender, TextChangedEventArgs e)
        {
            SearchTextAddress = txtBusinesName.Text.ToString();
            try
            {

                if (isselectedAddresscmp == false)
                {
                    BuyerCompanyShipmentTBSr = 0;
                    if (popAddressListcmp.IsOpen != true)
                    {
                        popAddressListcmp.IsOpen = true;
                    }
                    FilladressOfflineCMP();
                }
                isselectedAddresscmp = false;

            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Opens the performance report window and closes this one. The navigation handlers below
        /// follow the same pattern, and exceptions are swallowed only where a try block is present.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                Pages.PerformanceReport ware = new Pages.PerformanceReport();
                ware.Show();
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }
        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Pages.Ledger ware = new Pages.Ledger();
            ware.Show();
            this.Close();
        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Pages.Settings ware = new Pages.Settings();
            ware.Show();
            this.Close();
        }
        /// <summary>
        /// The order, proforma history, order history and purchase buttons all open
        /// StockTransferInwards, each passing a different string argument.
        /// </summary>
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            Pages.StockTransferInwards ware = new Pages.StockTransferInwards("10");
            ware.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            Pages.StockTransferInwards ware = new Pages.StockTransferInwards("31");
            ware.Show();
            this.Close();
        }

        /// <summary>
        /// Constructs a new MainWindow with null and 0 and closes this one, so the screen restarts
        /// from a fresh instance rather than restoring earlier state.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow ware = new MainWindow(null, 0);
            ware.Show();
            this.Close();
        }
        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            Pages.StockTransferInwards ware = new Pages.StockTransferInwards("8");
            ware.Show();
            this.Close();
        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                Pages.MyStock ware = new Pages.MyStock();
                ware.Show();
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
                Pages.StockTransferInwards mypurchase = new Pages.StockTransferInwards("12");
                mypurchase.Show();
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                Pages.CashLedger cash = new Pages.CashLedger();
                cash.Show();
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }
        private void Button_Click_ProductTags(object sender, RoutedEventArgs e)
        {
            try
            {
                Pages.ProductTags obj = new Pages.ProductTags();
                obj.Show();
                this.Close();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// The Down arrow in the product box selects the first suggestion and moves focus to the
        /// list, so further arrow keys move through it. With an empty list the key does nothing
        /// here.
        /// </summary>
        private void txtbxProduct_KeyDown(object sender, KeyEventArgs e)
        {
            #region Navigattion

            if (e.Key == Key.Down)
            {
                if (lstproductdata.Items.Count > 0)
                {
                    lstproductdata.SelectedIndex = 0;
                    lstproductdata.Focus();


                }
            }
            #endregion
        }

        /// <summary>
        /// Refills the offline product list every time the product box gains keyboard focus.
        /// </summary>
        private void OnGotKeyboardFocusProduct(object sender, EventArgs e)
        {
            FillProductListOffline();
        }
    }
}
