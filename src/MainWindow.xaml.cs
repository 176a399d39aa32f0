/*
 * Sets up the point-of-sale billing window: the constructor builds the item grid, binds keyboard
 * shortcuts, reads settings from a local database through DbConnection and calls a fixed sequence
 * of BackgroundWorkerForm setup methods. Column widths are worked out once from the screen's work
 * area and copied into each of the 15 starting rows, so the headers and rows share one width.
 * Store settings decide which bill-type panels appear and whether the signed-in user is preset as
 * salesperson. filldata shows product, employee and party sync counts, and Fillpaymode fills the
 * payment-mode list.
 */
using VellaZa.Properties;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.IO.Ports;
using System.Net.Http;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using WindowPosPL;
using Path = System.IO.Path;

namespace VellaZa

{
    public partial class MainWindow : Window
    {

        public List<StateLstPL> lstStateList;
        /// <summary>
        /// Reuses StateLstPL for payment modes, with the State property holding the mode name;
        /// Fillpaymode replaces this list on each call.
        /// </summary>
        public List<StateLstPL> lstPaymentModeList;

        /// <summary>
        /// Names of the window's popups, added in a fixed order in the constructor; it holds 13
        /// entries.
        /// </summary>
        public List<string> ojbPoplst;

        /// <summary>
        /// True only when the isNarationAllowed setting is exactly "1"; it sets the number of grid
        /// columns (12 with narration, 11 without) and the narration visibility of each row.
        /// </summary>
        bool isNarationAllowed;

        /// <summary>
        /// Grid width is the work-area width minus 200, and crntwidth is the even share of it given
        /// to each column header and row.
        /// </summary>
        double Mainwidth;
        double crntwidth;
        ViewInvoicePL objresult;
        int PageType;
        DbConnection objSql;

        int AutoPrint;
        int DefaultBillType;

        bool issyncProduct;
        bool ischasSelected;
        bool isDraft;
        List<string> objsales = new List<string>();
        List<User> mData = new List<User>();
        /// <summary>
        /// Starts at -2 and becomes 0 in the constructor when the SalePerson setting is 1.
        /// </summary>
        int OpenPostion = -2;
        int ClickedPos;
        bool isclickentertag;
        string DraftInvoiceSr = "";
        TextBox txtboxspltbill;

        decimal TotalGrosAmt;
        decimal cgstAmtPer;
        decimal sgstAmtPer;
        decimal igstAmtPer;
        decimal NetAmtD;

        /// <summary>
        /// Defaults to 8, the same code that shows stkpurchase when it appears in
        /// allowPOSBillingNumbers.
        /// </summary>
        int UserBillType = 8;

        bool isCustomerDiscount;
        decimal couponDiscountAmt;

        bool isRateClick;
        bool checkData;

        #region Barcode
        string OldBarcode = "";
        bool barcodesearchAdd;
        bool isbarcodeblank;
        bool checkPrdclick;
        bool BarcodeSearch;
        string SearchBarcode = "";

        #endregion

        #region Search

        BackgroundWorker backgroundWorkerSearch;
        string Search = "";
        bool isclicked;
        bool isAlreadyAdded;
        ListViewItem oldItem;
        BackgroundWorker backgroundWorker1;
        List<ProductPL> ojbStorLst;
        int ProductId;
        bool checkProductclick;

        #endregion
        ProductPL objSelected;
        int InvoiceType;

        decimal grossAmt;
        decimal ttBilAmt;
        decimal taxAmt;
        decimal payAmt;
        decimal paidAmt;
        decimal taxPercent;
        decimal netAmt;
        decimal rounoffAmt;

        int ProductPos = -1;
        int billType;

        BackgroundWorker backgroundWorkerPaymode;
        BackgroundWorker backgroundProductTax;
        BackgroundWorker backgroundGenrateOrder;
        BackgroundWorker backgroundWorkerDayEnd;
        BackgroundWorker backgroundWorkerSaleperson;
        List<AutoFillUserInfoCls> objSaleslst;
        string SearchTextSales = "";
        bool Clicksales;
        string SalesUserId = "";

        decimal TendorAmt;

        string StateName = "";
        bool ClickSerial;
        BackgroundWorker backgroundWorkerSerialNumber;
        List<productWithTagsTBPL> objSerialLst;
        string SearchTextSerialNumber = "";
        BackgroundWorker backgroundWorkerBarcode;
        bool isBarcode;
        BackgroundWorker backgroundWorkerOutlet;
        BackgroundWorker backgroundWorkerDiscountCoupon;
        BackgroundWorker backgroundWorkerAddress;
        private int BuyerCompanyShipmentTBSr = 0;
        private string personEmail = "";
        private string PersonName = "";
        private string CountryCode = "";
        private string Mobile = "";
        private string BusinessName = "";
        private string Address = "";
        private string State = "";
        private string City = "";
        private string Pincode = "";
        private string Gstin = "";
        private List<BuyerCompanyShipmentTBPL> objAddresslst;
        private bool isselectedAddress;
        private bool isselectedAddresscmp;
        private bool ClickAddressLst;
        private int pType = 1;
        private bool isselectedState;
        BuyerCompanyShipmentTBPLWinow objPrdTax = new BuyerCompanyShipmentTBPLWinow();

        /// <summary>
        /// Payment amounts are kept as text, with cash, card, wallet and gift voucher starting at
        /// "0".
        /// </summary>
        string CashAmt = "0";
        string CardAmt = "0";
        string WalletAmt = "0";

        string CardAmtRefernce = "";
        string WalletRefernce = "";
        string Bankrefernce = "";

        string BankAmt = "";
        string GiftVoucher = "0";

        string SearchTextAddress = "";
        BackgroundWorker backgroundWorkerProduct;
        int SyncAllOutlet;
        List<billingPaymentModeJsonCls> lstsplitbill = new List<billingPaymentModeJsonCls>();

        string GiftMobile = "";
        string strproductID = "";
        BackgroundWorker backgroundWorkerTeam;
        BackgroundWorker backgroundWorkerParty;
        BackgroundWorker backgroundWorkerCount;

        string OutletState = "";

        private BackgroundWorker backgroundWorkerStoreCredit;

        billingNTB objlst = new billingNTB();

        #region constructer

        /// <summary>
        /// Builds the billing screen; a null objresult opens an empty bill, otherwise FilleditData
        /// loads it for editing. Any exception during setup is shown in a message box, and a
        /// failure part way leaves the remaining steps undone.
        /// </summary>
        public MainWindow(ViewInvoicePL objresult, int PageType)
        {
            {
                // One try covers all setup, so the first exception shows its message and skips
                // every later step, including settings, counts and the remaining worker setup.
                try
                {
                    this.objresult = objresult;
                    // Must run before any named control is touched, because txtpendingupload and
                    // the headers below are created here.
                    InitializeComponent();

                   
                    // The same DbConnection instance later supplies the settings, the sync counts
                    // and any other queries made through objSql.
                    objSql = new DbConnection(0);
                    // Adding "" turns the count into the text shown in the pending-upload box.
                    txtpendingupload.Text = objSql.getPendingOrdersCount() + "";
                    this.PageType = PageType;

                    #region shortcut

                    // Four shortcuts are bound: Ctrl+N, End, Ctrl+E and Ctrl+D. Reusing the
                    // variable is harmless because each CommandBinding keeps its own
                    // RoutedCommand.
                    RoutedCommand firstCommand = new RoutedCommand();
                    firstCommand.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
                    CommandBindings.Add(new CommandBinding(firstCommand, MyCommandExecuted));

                    firstCommand = new RoutedCommand();
                    firstCommand.InputGestures.Add(new KeyGesture(Key.End));
                    CommandBindings.Add(new CommandBinding(firstCommand, MyCommandSubmit));

                    firstCommand = new RoutedCommand();
                    firstCommand.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control));
                    CommandBindings.Add(new CommandBinding(firstCommand, MyCommandOpenEmployee));

                    firstCommand = new RoutedCommand();
                    firstCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control));
                    CommandBindings.Add(new CommandBinding(firstCommand, MyCommandSubmitDraft));

                    #endregion

                    // Example: a 1366-wide work area gives lstdata 1386 and Mainwidth 1166, so
                    // each column is 1166 / 12 ≈ 97.2 with narration or 1166 / 11 = 106 without.
                    var width = SystemParameters.WorkArea.Width;
                    lstdata.Width = width + 20;
                    Mainwidth = width - 200;
                    string isNraration = "0";
                    // A null or empty setting leaves isNraration at "0", so narration stays off.
                    if (!String.IsNullOrEmpty(Properties.Settings.Default.isNarationAllowed))
                    {

                        isNraration = Properties.Settings.Default.isNarationAllowed;
                    }

                    if (isNraration == "1")
                    {
                        isNarationAllowed = true;
                    }

                    if (isNarationAllowed == true)
                    {
                        crntwidth = Mainwidth / 12;
                    }
                    else
                    {
                        // Hiding the narration header leaves 11 visible headers, which is why the
                        // width is divided by 11 here.
                        txtNarrationHeader.Visibility = Visibility.Collapsed;
                        crntwidth = Mainwidth / 11;
                    }

                    // Mainwidth + 150 equals work-area width minus 50, the same width given to
                    // popadd below.
                    grdaddress.Width = Mainwidth + 150;
                    txttagHeader.Width = crntwidth;
                    txtNarrationHeader.Width = crntwidth;
                    txtQtyHeader.Width = crntwidth;
                    txtUnitHeader.Width = crntwidth;
                    txtRateHeader.Width = crntwidth;
                    txtPromoHeader.Width = crntwidth;
                    txtDisHeader.Width = crntwidth;
                    txtPriceHeader.Width = crntwidth;
                    txtCgstHeader.Width = crntwidth;
                    txtsgstHeader.Width = crntwidth;
                    txtigstHeader.Width = crntwidth;
                    txtbillamtHeader.Width = crntwidth;

                    // The BackgroundWorkerForm methods run in this fixed order, all before
                    // FilleditData and before the settings are read.
                    BackgroundWorkerFormPaymode();
                    BackgroundWorkerFormGenrate();
                    BackgroundWorkerForm();
                    BackgroundWorkerFormProductTax();
                    BackgroundWorkerFormSales();
                    BackgroundWorkerFormGetStoreCredit();
                    BackgroundWorkerFormSerialNumber();
                    BackgroundWorkerFormBarcode();
                    BackgroundWorkerFormAddress();
                    BackgroundWorkerFormSeaqrchText();
                    BackgroundWorkerFormDayEnd();
                    BackgroundWorkerFormDiscountCoupon();
                    // Builds 15 empty rows numbered 1 to 15; width and narration visibility are
                    // stored as strings, with "Visible" and "Collapsed" matching the Visibility
                    // names.
                    for (var i = 1; i <= 15; i++)
                    {
                        User user = new User();
                        user.Sr = (i);

                        user.width = crntwidth.ToString();
                        if (isNarationAllowed == true)
                        {
                            user.Narationvisible = "Visible";
                        }
                        else
                        {
                            user.Narationvisible = "Collapsed";
                        }
                        mData.Add(user);
                    }

                    // Clearing ItemsSource first makes the ListView drop any earlier source before
                    // it binds mData. A plain List sends no change notices, so later edits to
                    // mData need the same rebinding to appear.
                    lstdata.ItemsSource = null;
                    lstdata.ItemsSource = mData;

                    txtName.Text = Properties.Settings.Default.Name;
                    txtposId.Text = "POS id: " + Properties.Settings.Default.Userid;

                    // Shows today's date as two-digit day, three-letter month and four-digit year,
                    // separated by dashes.
                    txtdate.Text = DateTime.Today.ToString("dd-MMM-yyyy");
                    popadd.Width = width - 50;
                    // Two KeyDown handlers end up attached, this one and MainWindow_KeyDown below,
                    // and both run on each key press in the order they were added.
                    this.KeyDown += new KeyEventHandler(labelBarCode_PreviewKeyDown);

                    BackgroundWorkerFormOutlet();

                    #region Popup list
                    ojbPoplst = new List<string>();
                    ojbPoplst.Add("popState");
                    ojbPoplst.Add("popaddressNew");
                    ojbPoplst.Add("popSyncProduct");
                    ojbPoplst.Add("popSaleperson");
                    ojbPoplst.Add("popaddress");
                    ojbPoplst.Add("popAddressList");
                    ojbPoplst.Add("popAddressListcmp");
                    ojbPoplst.Add("PaymentMode");
                    ojbPoplst.Add("popSerialNumber");
                    ojbPoplst.Add("popproduct");
                    ojbPoplst.Add("popadd");
                    ojbPoplst.Add("popsplitbill");
                    ojbPoplst.Add("PopEndDayreport");
                    #endregion

                    this.KeyDown += new KeyEventHandler(MainWindow_KeyDown);

                    // The invoice is loaded before the settings are read, so any field
                    // FilleditData sets that is also set below, such as the salesperson, ends up
                    // with the later value.
                    if (objresult != null)
                    {
                        FilleditData();
                    }

                    int SalePersonStatus = 0;
                    // Both are reset to 0 and then replaced by the values from the settings table.
                    this.AutoPrint = 0;
                    this.DefaultBillType = 0;
                    SettingsTBPL getsetting = new SettingsTBPL();
                    getsetting = objSql.getSettingsTBAll();
                    DefaultBillType = getsetting.DefaultBillType;
                    SalePersonStatus = getsetting.SalePerson;
                    AutoPrint = getsetting.AutoPrint;
                    String BillTypeSetting = getsetting.allowPOSBillingNumbers;

                    // allowPOSBillingNumbers is a comma list matched exactly: "8,18" shows
                    // stkpurchase, stksalereturn and brdsale, and "29" shows stkpurchasereturn. An
                    // entry with a space, such as " 18", matches nothing, and a null or empty
                    // setting leaves all these panels as the XAML defines them.
                    if (!String.IsNullOrEmpty(BillTypeSetting))
                    {
                        bool isShow = false;
                        string[] strArray = BillTypeSetting.Split(',');
                        for (int i = 0; i < strArray.Length; i++)
                        {

                            if (strArray[i].ToString() == "8")
                            {
                                isShow = true;
                                stkpurchase.Visibility = Visibility.Visible;
                            }

                            if (strArray[i].ToString() == "29")
                            {
                                stkpurchasereturn.Visibility = Visibility.Visible;
                                isShow = true;
                            }

                            if (strArray[i].ToString() == "18")
                            {
                                isShow = true;
                                stksalereturn.Visibility = Visibility.Visible;
                            }
                        }

                        if (isShow == true)
                        {
                            brdsale.Visibility = Visibility.Visible;
                        }

                    }

                    // With the SalePerson setting at 1, the signed-in user becomes the salesperson
                    // and OpenPostion moves from -2 to 0.
                    if (SalePersonStatus == 1)
                    {
                        txtsaleperson.Text = Properties.Settings.Default.Name;
                        SalesUserId = Properties.Settings.Default.Userid;
                        OpenPostion = 0;
                    }

                    // The remaining setup runs in this order: day-end check, states, sync counts,
                    // then the count, product, team and party worker setups.
                    OpenDayEnd();
                    Fillstate();
                    filldata();
                    BackgroundWorkerFormCount();
                    BackgroundWorkerFormProduct();
                    BackgroundWorkerFormTeam();
                    BackgroundWorkerFormParty();


                    // Focus starts in the mobile box so the operator can type a customer number at
                    // once.
                    txtMobile.Focus();
                    txtappversion.Text = CommonFunction.GetAppVersion();
                }
                catch (Exception e) { MessageBox.Show(e.Message); }
            }
        }

        #endregion

        #region Count

        /// <summary>
        /// Fills the six sync-count boxes from a single getSyncTB record; the server values and the
        /// values on this device are shown side by side for products, employees and parties.
        /// </summary>
        void filldata()
        {
            ProductSyncCountPL getcount = objSql.getSyncTB();
            txtproductcountserver.Text = getcount.Product + "";
            txttempcountserver.Text = getcount.Employee + "";
            txttempcountpos.Text = getcount.TotalEmpCount + "";
            txtserverpartycount.Text = getcount.buyerCount + "";
            txtdevicepartycount.Text = getcount.TotalBuyerCountOffline + "";
            txtproductcountPos.Text = getcount.ProductOnPos + "";
        }

        #endregion

        #region Paymode


        /// <summary>
        /// Builds a new list on each call with five modes in fixed order: Cash, Card, Wallet, Bank,
        /// Split. Focus then moves to the list so a mode can be picked with the keyboard.
        /// </summary>
        private void Fillpaymode()
        {
            lstPaymentModeList = new List<StateLstPL>();
            StateLstPL objstate = new StateLstPL();

            objstate = new StateLstPL();
            objstate.State = "Cash";
            lstPaymentModeList.Add(objstate);

            objstate = new StateLstPL();
            objstate.State = "Card";
            lstPaymentModeList.Add(objstate);

            objstate = new StateLstPL();
            objstate.State = "Wallet";
            lstPaymentModeList.Add(objstate);

            objstate = new StateLstPL();
            objstate.State = "Bank";
            lstPaymentModeList.Add(objstate);

            objstate = new StateLstPL();
            objstate.State = "Split";
            lstPaymentModeList.Add(objstate);


            // Assigning a new list each time replaces whatever the ListBox showed before.
            lstpaymentmode.ItemsSource = lstPaymentModeList;
            lstpaymentmode.Focus();
        }

        #endregion

    }

}
