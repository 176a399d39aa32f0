/*
 * Handles keyboard, focus and selection behaviour for the main window's search boxes, popups and
 * lists, and runs the background syncs that download products, employees, parties, server counts
 * and store credit into local storage through objSql. Search boxes rebuild their lists when they
 * gain focus or their text changes. Down moves from a box into its list, and the list-item key
 * handlers send focus back to the box. Each sync uses a BackgroundWorker: its DoWork calls the web
 * API off the UI thread, writes rows and passes the raw response as e.Result. Its completion
 * handler then records the sync date, refreshes the window and resets the progress indicators. The
 * count worker starts first and, by comparing server counts with local ones, decides which of the
 * other workers to run.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WindowPosPL;
using System.Data.SQLite;
using Newtonsoft.Json;
using System.Net;

namespace VellaZa
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Arrow keys and Return stay inside the product list so they move or confirm the
        /// selection. Up on the first item, or any other key such as a typed letter, moves focus
        /// back to txtsearch so the user can keep editing the search text.
        /// </summary>
        private void ListViewItem_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Return || e.Key == Key.Left || e.Key == Key.Right)
            {
                if (lstproductdata.SelectedIndex == 0 && e.Key == Key.Up)
                {
                    txtsearch.Focus();
                }  
            }
            else
            {
                txtsearch.Focus();
            }
           
        }
        /// <summary>
        /// Same rule as the product list, for the serial-number list and its search box
        /// txtsearchSerialnumber.
        /// </summary>
        private void ListViewItem_PreviewKeyDownTagItem(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Return || e.Key == Key.Left || e.Key == Key.Right)
            {
                if (lstSerialno.SelectedIndex == 0 && e.Key == Key.Up)
                {
                    txtsearchSerialnumber.Focus();
                }

            }
            else
            {
                txtsearchSerialnumber.Focus();
            }
        }
        /// <summary>
        /// Rebuilds the serial-number list each time its search box gains keyboard focus, before
        /// the user can move into it.
        /// </summary>
        private void OnGotKeyboardFocusTagProduct(object sender, EventArgs e)
        {
            FillTagList();
        }
        /// <summary>
        /// Down enters the serial list only when it has items, selecting index 0 so the list's own
        /// key handler starts from the first row. With an empty list the key does nothing.
        /// </summary>
        private void txtbxTagProduct_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Down)
            {
                if (lstSerialno.Items.Count > 0)
                {
                    lstSerialno.SelectedIndex = 0;
                    lstSerialno.Focus();
                }

            }

        }
        private void textBox_TextChangedProductTag(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // The flag is cleared and the text is copied into the shared field before the list
                // is rebuilt. Any exception from the refill is swallowed so typing is never
                // interrupted.
                ClickSerial = false;
                SearchTextSerialNumber = txtsearchSerialnumber.Text;
                FillTagList();


               
            }
            catch (Exception ex)
            {


            }


        }

        /// <summary>
        /// Company address list: navigation keys stay in the list, and Up on the first row or any
        /// other key returns focus to txtBusinesName.
        /// </summary>
        private void ListViewItem_PreviewKeyDownSearchAddresscmp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Return || e.Key == Key.Left || e.Key == Key.Right)
            {

                if (lstAddresslstcmp.SelectedIndex == 0 && e.Key == Key.Up)
                {
                    txtBusinesName.Focus();
                }
            }
            else
            {
                txtBusinesName.Focus();
            }
        }
        /// <summary>
        /// Party address list: same rule, returning focus to txtMobile.
        /// </summary>
        private void ListViewItem_PreviewKeyDownSearchAddress(object sender, System.Windows.Input.KeyEventArgs e)
        {

            if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Return || e.Key == Key.Left || e .Key == Key.Right)
            {

                if (lstAddresslst.SelectedIndex == 0 && e.Key == Key.Up)
                {
                    txtMobile.Focus();
                }

            }
            else
            {
                txtMobile.Focus();
            }
        }

        /// <summary>
        /// Rebuilds the party address suggestions whenever the box wired to this handler gains
        /// focus.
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
        /// Shared focus handler for ordinary fields. Entering any of them closes both address
        /// popups, so a suggestion list is never left open over a field that does not use it.
        /// </summary>
        private void OnGotKeyboardFocusAlltextBox(object sender, EventArgs e)
        {
            popAddressList.IsOpen = false;
            popAddressListcmp.IsOpen = false;
        }
        /// <summary>
        /// Down enters the suggestion list only when the popup is open and has rows; otherwise it
        /// closes the popup and continues the field chain at txtpersonname. Up always closes the
        /// popup and goes back to txtcountrycode. Tab only closes the popup and leaves focus
        /// movement to WPF.
        /// </summary>
        private void txtbx_KeyDownAddressSearch(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Down)
            {
                if (lstAddresslst.Items.Count > 0 && popAddressList.IsOpen)
                {

                    lstAddresslst.SelectedIndex = 0;
                    lstAddresslst.Focus();

                }
                else
                {
                    popAddressList.IsOpen = false;
                    txtpersonname.Focus();
                }

            }
            else if (e.Key == System.Windows.Input.Key.Up)
            {
       
                    popAddressList.IsOpen = false;
                    txtcountrycode.Focus();
                

            }else if (e.Key == System.Windows.Input.Key.Tab)
            {
                popAddressList.IsOpen = false;
            }
        }

        /// <summary>
        /// Company version of the same logic. Down enters lstAddresslstcmp or falls through to
        /// txtaddress, Up goes back to txtemail, and Tab only closes the popup.
        /// </summary>
        private void txtbx_KeyDownAddressSearchCMP(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Down)
            {
                if (lstAddresslstcmp.Items.Count > 0 && popAddressListcmp.IsOpen)
                {

                    lstAddresslstcmp.SelectedIndex = 0;
                    lstAddresslstcmp.Focus();

                }
                else
                {
                    popAddressListcmp.IsOpen = false;
                    txtaddress.Focus();
                }

            }
            else if (e.Key == System.Windows.Input.Key.Up)
            {
      
                    popAddressListcmp.IsOpen = false;
                    txtemail.Focus();
                

            }
            else if (e.Key == System.Windows.Input.Key.Tab)
            {
                popAddressListcmp.IsOpen = false;
            }
        }
        /// <summary>
        /// Arrow-key navigation between form fields, chosen by which field has focus. Together with
        /// the two address-search handlers, the Down order is txtcountrycode, txtMobile,
        /// txtpersonname, txtemail, txtBusinesName, txtaddress, txtcity, txtsate, txtpincode,
        /// txtgstNo, and Up walks it back. txtMobile and txtBusinesName are absent here because the
        /// address-search handlers supply those steps. Down on txtgstNo and Up on txtcountrycode do
        /// nothing.
        /// </summary>
        private void txtbx_KeyDownAlltextbox(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Down)
            {
                if (txtcountrycode.IsFocused == true)
                {
                    txtMobile.Focus();
                }else if(txtpersonname.IsFocused == true)
                {
                    txtemail.Focus();
                }
                else if (txtemail.IsFocused == true)
                {
                    txtBusinesName.Focus();
                }
                else if (txtaddress.IsFocused == true)
                {
                    txtcity.Focus();
                }
                else if (txtcity.IsFocused == true)
                {
                    txtsate.Focus();
                }
                else if (txtsate.IsFocused == true)
                {
                    txtpincode.Focus();
                }
                else if (txtpincode.IsFocused == true)
                {
                    txtgstNo.Focus();
                }

            }
            else if (e.Key == System.Windows.Input.Key.Up)
            {
                if (txtpersonname.IsFocused == true)
                {
                    txtMobile.Focus();
                }
                else if (txtemail.IsFocused == true)
                {
                    txtpersonname.Focus();
                }
                else if (txtaddress.IsFocused == true)
                {
                    txtBusinesName.Focus();
                }
                else if (txtcity.IsFocused == true)
                {
                    txtaddress.Focus();
                }
                else if (txtsate.IsFocused == true)
                {
                    txtcity.Focus();
                }
                else if (txtpincode.IsFocused == true)
                {
                    txtsate.Focus();
                }
                else if (txtgstNo.IsFocused == true)
                {
                    txtpincode.Focus();
                }
            }
        }

        /// <summary>
        /// Refreshes the salesperson list on focus, then clears Clicksales.
        /// </summary>
        private void OnGotKeyboardFocusEmployeeSearch(object sender, EventArgs e)
        {
            FillEmployee();
            Clicksales = false;
        }
        /// <summary>
        /// Down enters lstsaleperson at its first row, and only when it has items.
        /// </summary>
        private void txtbx_KeyDownEmployeeSearch(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Down)
            {
                if (lstsaleperson.Items.Count > 0)
                {
                    lstsaleperson.SelectedIndex = 0;
                    lstsaleperson.Focus();
                }

            }

        }
        /// <summary>
        /// Salesperson list: navigation keys stay in the list, and Up on the first row or any other
        /// key returns focus to txtsearchsale.
        /// </summary>
        private void ListViewItem_PreviewKeyDownSearchEmployee(object sender, System.Windows.Input.KeyEventArgs e)
        {

            if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Return || e.Key == Key.Left || e.Key == Key.Right)
            {
                if (lstsaleperson.SelectedIndex == 0 && e.Key == Key.Up)
                {
                    txtsearchsale.Focus(); 
                }

            }
            else
            {
                txtsearchsale.Focus();
            }
           
        }
        /// <summary>
        /// Unlike the other list handlers, Down is not among the kept keys. Up, Return, Left and
        /// Right do nothing here, while Down or any other key sends focus to txtMobile.
        /// </summary>
        private void ListViewItem_PreviewKeyDownAddress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Return || e.Key == Key.Left || e.Key == Key.Right)
            {
                
            }
            else
            {
                txtMobile.Focus();
            }
        }

        /// <summary>
        /// The state list is rebuilt whenever its search box gains focus.
        /// </summary>
        private void OnGotKeyboardFocusState(object sender, EventArgs e)
        {
            FillStateList();
        }
        /// <summary>
        /// Down enters the state list at its first row, and only when it has items.
        /// </summary>
        private void txtbx_KeyDownStateSearch(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Down)
            {
                if (lststatelst.Items.Count > 0)
                {
                    lststatelst.SelectedIndex = 0;
                    lststatelst.Focus();
                }

            }

        }
        private void textBox_TextChangedState(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {

                // SelectState sets this flag when a state is picked, and OpenStatePopUp clears
                // it, so a new search filters from its first keystroke.
                if(!isselectedState)
                    FillStateList();

                // The flag is cleared after the check, so a set flag skips at most one text change
                // and later typing filters again.
                isselectedState = false;
              

            }
            catch (Exception ex)
            {
               

            }


        }
        /// <summary>
        /// State list: navigation keys stay in the list, and Up on the first row or any other key
        /// returns focus to txtsearchdstate.
        /// </summary>
        private void ListViewItem_PreviewKeyDownSearchState(object sender, System.Windows.Input.KeyEventArgs e)
        {

            if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Return || e.Key == Key.Left || e.Key == Key.Right)
            {

                if (lststatelst.SelectedIndex == 0 && e.Key == Key.Up)
                {
                    txtsearchdstate.Focus();
                }

            }
            else
            {
                txtsearchdstate.Focus();
            }
        }

        /// <summary>
        /// Mouse handler on the payment-mode list; applies the chosen row through
        /// SelectPaymentMode.
        /// </summary>
        private void lvItems_SelectionChangedPaymentMode(object sender, MouseButtonEventArgs e)
        {

            SelectPaymentMode();
        }
        private void SelectPaymentMode()
        {
            try
            {

                // The index is checked against both zero and lstPaymentModeList.Count. No
                // selection (-1) or an index past the end leaves the fields unchanged, but the
                // list's ItemsSource is still cleared below.
                int selected = lstpaymentmode.SelectedIndex;
                if (selected >= 0)
                    if (lstPaymentModeList.Count > selected)
                    {
                        txtpaymentmode.Text = lstPaymentModeList[selected].State;
                        
                        // All amount, reference and remark fields are reset on every mode change,
                        // so values typed for a previous mode never carry over.
                        txtcardamt.Text = "";
                        txtcashamt.Text = "";
                        txtcardreference.Text = "";
                        txtwalletrefernce.Text = "";
                        txtwalletamt.Text = "";
                        txtpaymentremarks.Text = "";
                       
                        var modetype = lstPaymentModeList[selected].State;
                        // These four modes go to OpensplitBill with the tendered amount locked
                        // read-only. For example, choosing "Card" closes the mode popup and opens
                        // the split entry, while any other mode keeps the tendered field editable.
                        if (modetype == "Card" || modetype == "Wallet" || modetype == "Split" || modetype == "Bank")
                        {
                            txttendorAmt.IsReadOnly = true;
                            PaymentMode.IsOpen = false;
                            OpensplitBill(modetype);

                        }
                        else
                        {
                            txttendorAmt.IsReadOnly = false;

                            // Restores the window's hit testing and full opacity, then puts the
                            // caret after any existing amount so further typing appends to it.
                            this.IsHitTestVisible = true;
                            this.Opacity = 1;
                            PaymentMode.IsOpen = false;

                            if (txttendorAmt.Text.Length > 0)
                            {
                                txttendorAmt.CaretIndex = txttendorAmt.Text.Length;
                            }
                            
                            txttendorAmt.Focus();
                        }






                    }
                // Detaches the list's items after every selection attempt, so the list shows
                // nothing until it is filled again.
                lstpaymentmode.ItemsSource = null;


            }
            catch (Exception ex)
            {

                

            }
        }

        /// <summary>
        /// Mouse handler on the state list; applies the clicked row through SelectState.
        /// </summary>
        private void lvItems_SelectionChangedState(object sender, MouseButtonEventArgs e)
        {

            SelectState();
        }
        /// <summary>
        /// Sets the state text, closes the popup and moves on to the pin code field.
        /// </summary>
        private void SelectState()
        {
            try
            {

                // Same bounds check as for payment mode. No selection, or an index past
                // lstStateList, leaves txtsate untouched but still clears the list.
                int selected = lststatelst.SelectedIndex;
                if (selected >= 0)
                    if (lstStateList.Count > selected)
                    {
                        txtsate.Text = lstStateList[selected].State;
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popState.IsOpen = false;
                        isselectedState = true;
                        txtpincode.Focus();

                    }
                lststatelst.ItemsSource = null;


            }
            catch (Exception ex)
            {

                


            }
        }

       

        /// <summary>
        /// The IsBusy check avoids the exception RunWorkerAsync throws when a run is already in
        /// progress, so repeated clicks are ignored.
        /// </summary>
        private void Button_Click_synTeam(object sender, RoutedEventArgs e)
        {

            if (!backgroundWorkerTeam.IsBusy)
                backgroundWorkerTeam.RunWorkerAsync();
          
        }


        /// <summary>
        /// Shows the pending-upload spinner in place of its icon and count, then hands the upload
        /// to InsertProduct.BackgroundWorkerForm.
        /// </summary>
        private void Button_Click_synPendinguppload(object sender, RoutedEventArgs e)
        {
            imgpending.Visibility = Visibility.Hidden;
            pgrsyncpending.Visibility = Visibility.Visible;
            txtpendingupload.Visibility = Visibility.Hidden;
            InsertProduct.BackgroundWorkerForm();
        }


        /// <summary>
        /// Starts the party download unless it is already running, and always starts the
        /// outlet-details sync through SyncOutletDetails.
        /// </summary>
        private void Button_Click_synParty(object sender, RoutedEventArgs e)
        {


            if (!backgroundWorkerParty.IsBusy)
                backgroundWorkerParty.RunWorkerAsync();
            SyncOutletDetails.BackgroundWorkerForm();
        }


        /// <summary>
        /// Each bill-type button resets all four borders, highlights its own and sets UserBillType
        /// to the value for that bill type. Exactly one type is highlighted and selected at a time.
        /// </summary>
        private void Button_Click_Purchasereturn(object sender, RoutedEventArgs e)
        {
            clearBackground();
            brdpurchasereturn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fe8319"));
            UserBillType = 29;
        }
        private void Button_Click_Sale(object sender, RoutedEventArgs e)
        {
            clearBackground();
            brdsale.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fe8319"));
            UserBillType = 8;

        }
        private void Button_Click_purchase(object sender, RoutedEventArgs e)
        {
            clearBackground();
            brdpurchase.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fe8319"));
            UserBillType = 12;
        }

        private void Button_Click_SaleReturn(object sender, RoutedEventArgs e)
        {
            clearBackground();
            brdsalereturn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fe8319"));
            UserBillType = 18;
        }
        /// <summary>
        /// Resets the four bill-type borders to the base colour; each bill-type button calls this
        /// before highlighting its own border.
        /// </summary>
        private void clearBackground()
        {
            brdpurchasereturn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#100840"));
            brdsalereturn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#100840"));
            brdpurchase.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#100840"));
            brdsale.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#100840"));
        }


        private void Button_Click_synProduct(object sender, RoutedEventArgs e)
        {
            if (!backgroundWorkerProduct.IsBusy)
                backgroundWorkerProduct.RunWorkerAsync();
        }

        private void Button_Click_synProductAll(object sender, RoutedEventArgs e)
        {

            // The sync-all button is hidden here and shown again only in the product completion
            // handler. It returns once the product run ends, whether that run was started here or
            // earlier.
            btnsyncall.Visibility = Visibility.Hidden;
            
            // RunWorkerAsync throws if a worker is already busy, so a busy worker is left to
            // finish its run and the others are still started.
            if (!backgroundWorkerProduct.IsBusy)
                backgroundWorkerProduct.RunWorkerAsync();
            if (!backgroundWorkerParty.IsBusy)
                backgroundWorkerParty.RunWorkerAsync();
            if (!backgroundWorkerTeam.IsBusy)
                backgroundWorkerTeam.RunWorkerAsync();
        }
       

        /// <summary>
        /// Local time captured just before each download request; the completion handler stores it
        /// as the new sync mark only when the run returned data. DoWork writes it on the worker
        /// thread, and the completion handler reads it after DoWork has finished.
        /// </summary>
        private string productSyncStartDate = "";
        private string partySyncStartDate = "";

        /// <summary>
        /// Creates the product worker and wires its handlers without starting it. It must run
        /// before any RunWorkerAsync on backgroundWorkerProduct, including the calls made by
        /// CheckSync and the count completion. Calling it again replaces the worker.
        /// </summary>
        private void BackgroundWorkerFormProduct()
        {
            try
            {

                backgroundWorkerProduct = new BackgroundWorker();
                backgroundWorkerProduct.DoWork += backgroundWorkerProduct_DoWork;
                backgroundWorkerProduct.RunWorkerCompleted += backgroundWorkerProduct_RunWorkerCompleted;


            }
            catch (Exception e)
            {
            }
        }
        private void backgroundWorkerProduct_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The stored LastSyncDate limits the download to changes since the last success.
                // An empty value asks for everything and also sets updateall below.
                ProductSyncCountPL objSyncSqlite = objSql.getSyncTB();
                string LastsyncDate = objSyncSqlite.LastSyncDate;
                // DoWork runs off the UI thread, so the spinner and the sync icon are switched
                // through the Dispatcher.
                this.Dispatcher.Invoke(() =>
                {

                    pgrproductsync.Visibility = Visibility.Visible;
                    mtsyncnow.Visibility = Visibility.Hidden;

                });
                var Userid = VellaZa.Properties.Settings.Default.Userid;
                var Loginkey = VellaZa.Properties.Settings.Default.Loginkey;

                WebClient client = new WebClient();

                client.QueryString.Add("Userid", Userid);
                client.QueryString.Add("Tokenkey", Loginkey);
                client.QueryString.Add("LastSyncDate", LastsyncDate);
                productSyncStartDate = $"{DateTime.Now:yyyy-MM-dd HH:mm}";
                string Data = client.DownloadString(CommonFunction.BASE_URL + "viasyncProductInd");
                // The raw text goes to e.Result so the completion handler can decide whether to
                // advance the sync date.
                e.Result = Data;
                // Responses of ten characters or fewer are treated as no data. Nothing is parsed
                // or written, and the completion handler leaves the sync date as it was.
                if (Data.Length > 10)
                {
                    int updateall = 0;
                    // With no previous sync date this is a full download, so updateall = 1 is
                    // passed to the insert calls; a dated delta passes 0.
                    if (String.IsNullOrEmpty(LastsyncDate))
                    {
                        updateall = 1;
                    }
                    // Products and tags are written in separate calls, and each call is skipped
                    // when its list is empty.
                    Productcls objStorList = JsonConvert.DeserializeObject<Productcls>(Data);
                    if (objStorList.ojbStorLst.Count > 0)
                    {
                        objSql.AddUsers(objStorList.ojbStorLst, updateall);
                    }
                    if (objStorList.objTaglist.Count > 0)
                    {
                        objSql.AddProductTags(objStorList.objTaglist);
                    }
                
                }
            }
            catch (Exception ex)
            {
                // This handler runs on a worker thread; the failure text is shown, e.Result is
                // cleared, and the completion handler then fails on e.Result.ToString() and skips
                // the date update.
                e.Result = null;
                System.Windows.MessageBox.Show(ex.ToString());  
            }
        }
        private void backgroundWorkerProduct_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Whether the run succeeded or failed, the finally block restores the spinner, the
                // sync icon and the sync-all button.
                string result = e.Result.ToString();
                if (result.Length > 10)
                {
                    // The new sync mark is the local clock when the request was sent, to the
                    // minute, e.g. "2024-03-05 14:07"; rows changed on the server after the
                    // request fall inside the next delta window.
                    string LastSyncDate = productSyncStartDate;
                    objSql.UpdateLastSync(LastSyncDate);
                    // The window is refilled only after new rows have been stored and the sync
                    // mark advanced.
                    filldata();

                }
                

            }
            catch (Exception ex)
            {
            }
            finally
            {

                pgrproductsync.Visibility = Visibility.Hidden;
                mtsyncnow.Visibility = Visibility.Visible;
                btnsyncall.Visibility = Visibility.Visible;

            }
        }

        /// <summary>
        /// Creates the team worker and wires its handlers without starting it; it must run before
        /// any RunWorkerAsync on backgroundWorkerTeam.
        /// </summary>
        private void BackgroundWorkerFormTeam()
        {
            try
            {

                backgroundWorkerTeam = new BackgroundWorker();
                backgroundWorkerTeam.DoWork += BackgroundWorkerTeam_DoWork;
                backgroundWorkerTeam.RunWorkerCompleted += BackgroundWorkerTeam_RunWorkerCompleted;

              
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Downloads the whole employee list on every run, because LastSyncDate is sent empty and
        /// no delta is asked for.
        /// </summary>
        private void BackgroundWorkerTeam_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {

                    pgrsyncteam.Visibility = Visibility.Visible;
                    imgsyncteam.Visibility = Visibility.Hidden;


                });
                var Userid = VellaZa.Properties.Settings.Default.Userid;
                var Loginkey = VellaZa.Properties.Settings.Default.Loginkey;

                WebClient client = new WebClient();

                client.QueryString.Add("Userid", Userid);
                client.QueryString.Add("Tokenkey", Loginkey);
                client.QueryString.Add("LastSyncDate", "");
                string Data = client.DownloadString(CommonFunction.BASE_URL + "viasyncEmployee");
                e.Result = Data;
                if (Data.Length > 10)
                {

                    Productcls objStorList = JsonConvert.DeserializeObject<Productcls>(Data);
                    // AddEmployeeTB is called only when the response holds employees; an empty
                    // list leaves the table as it is.
                    if (objStorList.objEmp.Count > 0)
                    {
                        objSql.AddEmployeeTB(objStorList.objEmp);
                    }


                }



            }
            catch (Exception ex)
            {
                e.Result = null;
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Unlike the product and party syncs, the team sync mark is the time the run finishes, not
        /// the time the request was sent.
        /// </summary>
        private void BackgroundWorkerTeam_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                // A failed run leaves e.Result null. ToString then throws, which skips the date
                // update, and the finally block restores the icon.
                string result = e.Result.ToString();
                if (result.Length > 10)
                {
                    string LastSyncDate = $"{DateTime.Now:yyyy-MM-dd HH:mm}";
                    objSql.UpdateLastSyncTeam(LastSyncDate);
                    filldata();

                }
                

            }
            catch (Exception ex)
            {
                
              
            }

            finally
            {

             

                pgrsyncteam.Visibility = Visibility.Hidden;
                imgsyncteam.Visibility = Visibility.Visible;


            }
        }



        /// <summary>
        /// Creates the party worker and wires its handlers without starting it; CheckSync and the
        /// sync buttons rely on it existing.
        /// </summary>
        private void BackgroundWorkerFormParty()
        {
            try
            {

                backgroundWorkerParty = new BackgroundWorker();
                backgroundWorkerParty.DoWork += BackgroundWorkerParty_DoWork;
                backgroundWorkerParty.RunWorkerCompleted += BackgroundWorkerParty_RunWorkerCompleted;

            



            }
            catch (Exception e)
            {

            }
        }
        private void BackgroundWorkerParty_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                ProductSyncCountPL objSyncSqlite = objSql.getSyncTB();
                string LastsyncDate = objSyncSqlite.LastSyncDateParty;
                // SyncAllOutlet = 1, set by CheckSync when server and local buyer counts differ,
                // forces a full download by blanking the date. It is reset to 0 at once, so only
                // this run is affected.
                if (SyncAllOutlet == 1)
                {
                    LastsyncDate = "";
                }
                SyncAllOutlet = 0;
                this.Dispatcher.Invoke(() =>
                {
                    pgrsyncparty.Visibility = Visibility.Visible;
                    imgparty.Visibility = Visibility.Hidden;
                });
                var Userid = VellaZa.Properties.Settings.Default.Userid;
                var Loginkey = VellaZa.Properties.Settings.Default.Loginkey;

                WebClient client = new WebClient();

                client.QueryString.Add("Userid", Userid);
                client.QueryString.Add("Tokenkey", Loginkey);
                client.QueryString.Add("LastSyncDate", LastsyncDate);
                // Captured before the request, like productSyncStartDate, and stored by the
                // completion handler on success.
                partySyncStartDate = $"{DateTime.Now:yyyy-MM-dd HH:mm}";
                string Data = client.DownloadString(CommonFunction.BASE_URL + "viasyncBuyer");
                e.Result = Data;
                if (Data.Length > 10)
                {
                    // Three lists come back, and each is written only when non-empty, all with the
                    // same updateall flag. For example, a forced full sync passes 1 to all three
                    // calls.
                    int updateall = 0;
                    if (String.IsNullOrEmpty(LastsyncDate))
                    {
                        updateall = 1;
                    }
                    Productcls objStorList = JsonConvert.DeserializeObject<Productcls>(Data);
                    if (objStorList.objAddress.Count > 0)
                    {
                        objSql.AddBuyerCompanyShipmentTB(objStorList.objAddress, updateall);
                    }
                    if (objStorList.objcontact.Count > 0)
                    {
                        objSql.AddCUSTOMERTB(objStorList.objcontact, updateall);
                    }
                    if (objStorList.objRef.Count > 0)
                    {
                        objSql.AddRefShippingNCmpAdressTB(objStorList.objRef, updateall);
                    }
                }
            }
            catch (Exception ex)
            {
                e.Result = null;
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
        private void BackgroundWorkerParty_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                // On failure e.Result is null and the throw skips UpdateLastSyncParty, so the next
                // run asks again from the old date.
                string result = e.Result.ToString();
                if (result.Length > 10)
                {
                    string LastSyncDate = partySyncStartDate;
                    objSql.UpdateLastSyncParty(LastSyncDate);
                    filldata();
                }
                

            }
            catch (Exception ex)
            {


            }

            finally
            {

                pgrsyncparty.Visibility = Visibility.Hidden;
                imgparty.Visibility = Visibility.Visible;


            }
        }

        /// <summary>
        /// Unlike the other factories, this one starts its worker straight away, so the count check
        /// begins as soon as the worker is created.
        /// </summary>
        private void BackgroundWorkerFormCount()
        {
            try
            {

                backgroundWorkerCount = new BackgroundWorker();
                backgroundWorkerCount.DoWork += BackgroundWorkerCount_DoWork;
                backgroundWorkerCount.RunWorkerCompleted += BackgroundWorkerCount_RunWorkerCompleted;
                backgroundWorkerCount.RunWorkerAsync();
              
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Asks the server for its current totals, sending the product sync date; the reply is
        /// parsed only in the completion handler.
        /// </summary>
        private void BackgroundWorkerCount_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                ProductSyncCountPL objSyncSqlite = objSql.getSyncTB();
                string LastsyncDate = objSyncSqlite.LastSyncDate;
                this.Dispatcher.Invoke(() =>
                {

                    pgrcount.Visibility = Visibility.Visible;

                });
                var Userid = VellaZa.Properties.Settings.Default.Userid;
                var Loginkey = VellaZa.Properties.Settings.Default.Loginkey;

                WebClient client = new WebClient();

                client.QueryString.Add("Userid", Userid);
                client.QueryString.Add("Tokenkey", Loginkey);
                client.QueryString.Add("LastSyncDate", LastsyncDate);
                string Data = client.DownloadString(CommonFunction.BASE_URL + "viasyncProductCount");
                // Errors are swallowed here without setting e.Result, so the completion handler
                // meets a null result and does nothing further.
                e.Result = Data;
                
            }
            catch (Exception ex)
            {
            }
        }
        private void BackgroundWorkerCount_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The spinner is hidden before anything that can throw, so it goes away even when
                // the request failed.
                pgrcount.Visibility = Visibility.Hidden;
                string result = e.Result.ToString();
                if (result.Length > 10)
                {
                    ProductSyncCountPL objData = JsonConvert.DeserializeObject<ProductSyncCountPL>(result);
                    // Stores the server totals locally. Convert.ToInt32 throws on a non-numeric
                    // Userid setting, and the catch then skips every later step.
                    objSql.InsertSyncTb(Convert.ToInt32(VellaZa.Properties.Settings.Default.Userid), objData.Product, objData.Employee,objData.availableStock, objData.buyerCount);
                    // When the server asks for a sync, the product worker is started here.
                    // CheckSync skips its own product comparison in that case, so the product
                    // worker is started from only one of the two places.
                    if(objData.isSyncRequired == true)
                    {
                        backgroundWorkerProduct.RunWorkerAsync();
                    }
                    filldata();
                    CheckSync(objData);

                }


            }
            catch (Exception ex)
            {
                
            }
        }
        /// <summary>
        /// Compares the server totals in objpl with the local sync table and starts whichever
        /// workers are out of step. Products and employees are compared by total count, and buyers
        /// by count in either direction.
        /// </summary>
        public void CheckSync(ProductSyncCountPL objpl)
        {
            try
            {
                ProductSyncCountPL objeSyncSqlite = objSql.getSyncTB();
                if (objpl.isSyncRequired == false)
                {
                    if (objpl.Product != objeSyncSqlite.ProductOnPos)
                    {
                        backgroundWorkerProduct.RunWorkerAsync();
                    }
                }
                // Any difference in employee count, e.g. 14 on the server and 12 locally, starts a
                // team sync, which always downloads the full list.
                if (objpl.Employee != objeSyncSqlite.TotalEmpCount)
                {
                    backgroundWorkerTeam.RunWorkerAsync();
                }
                // A buyer count that differs either way, e.g. 120 on the server and 118 locally or
                // the reverse, sets SyncAllOutlet so the party worker downloads everything rather
                // than a delta. Equal counts start nothing.
                if (objpl.buyerCount > objeSyncSqlite.TotalBuyerCountOffline)
                {
                    SyncAllOutlet = 1;
                    backgroundWorkerParty.RunWorkerAsync();
                }
                else if (objpl.buyerCount < objeSyncSqlite.TotalBuyerCountOffline)
                {
                    SyncAllOutlet = 1;
                    backgroundWorkerParty.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Creates the store-credit worker and wires its handlers without starting it.
        /// </summary>
        private void BackgroundWorkerFormGetStoreCredit()
        {
            try
            {

                backgroundWorkerStoreCredit = new BackgroundWorker();
                backgroundWorkerStoreCredit.DoWork += BackgroundWorkerStoreCredit_DoWork;
                backgroundWorkerStoreCredit.RunWorkerCompleted += BackgroundWorkerStoreCredit_RunWorkerCompleted;
            }
            catch (Exception e)
            {
                
            }
        }
        /// <summary>
        /// Looks up the store credit for the customer mobile in GiftMobile, sent as the Mobile
        /// query parameter. Any error is swallowed and leaves e.Result null.
        /// </summary>
        private void BackgroundWorkerStoreCredit_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    pgrinvoice.Visibility = Visibility.Visible;
                });
                var Userid = VellaZa.Properties.Settings.Default.Userid;
                var Loginkey = VellaZa.Properties.Settings.Default.Loginkey;

                WebClient client = new WebClient();

                client.QueryString.Add("Userid", Userid);
                client.QueryString.Add("Tokenkey", Loginkey);
                client.QueryString.Add("Mobile", GiftMobile);
                string Data = client.DownloadString(CommonFunction.BASE_URL + "viaGetStoreCredit");
                e.Result = Data;

            }
            catch (Exception ex)
            {
            }
        }
        private void BackgroundWorkerStoreCredit_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                string result = e.Result.ToString();
                pgrinvoice.Visibility = Visibility.Hidden;
                // Only a decimal reply is shown. For example, "250.00" is copied into
                // txtgiftvoucher, while any other text leaves the field as it was.
                if (CommonFunction.IsDecimal(result))
                {
                    txtgiftvoucher.Text = result;
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
