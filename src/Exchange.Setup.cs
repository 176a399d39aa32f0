/*
 * Builds an exchange window around an existing invoice. The constructor binds keyboard shortcuts,
 * sizes the grid columns from the screen's work area and starts the background worker setups. It
 * then seeds a 15-row grid of User rows, prefills those rows from the invoice when one is passed,
 * reads bill and salesperson settings from the database, and builds the state name list.
 * FilleditData turns each billed product and its GST lines into a grid row whose exchange quantity
 * starts at zero. It recomputes price, tax and bill amounts for each row, then fills the customer
 * address and totals. mData is the one list behind the grid; the constructor and FilleditData each
 * rebuild it and rebind it to lstdata.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowPosPL;


namespace VellaZa
{
    public partial class Exchange : Window
    {
        /// <summary>
        /// State names for the state picker, replaced with a new 36-entry list on each Fillstate
        /// call.
        /// </summary>
        public List<StateLstPL> lstStateList;
        /// <summary>
        /// Names of the window's popups, filled once in the constructor.
        /// </summary>
        public List<string> ojbPoplst;
        List<string> objsales = new List<string>();
        /// <summary>
        /// True only when the isNarationAllowed setting is exactly "1"; it decides both the column
        /// count and whether each row's narration cell is shown.
        /// </summary>
        bool isNarationAllowed;
        /// <summary>
        /// Width shared by the grid columns: the work-area width minus 200.
        /// </summary>
        double Mainwidth;
        /// <summary>
        /// Width of a single grid column: Mainwidth split into 13 parts with narration or 12
        /// without.
        /// </summary>
        double crntwidth;
        /// <summary>
        /// Invoice being exchanged; when null the grid keeps its 15 blank rows and no prefill
        /// happens.
        /// </summary>
        ViewInvoicePL objresult;

        DbConnection objSql;
        /// <summary>
        /// AutoPrint and DefaultBillType are filled from the settings table at the end of the
        /// constructor.
        /// </summary>
        private int AutoPrint;
        private int DefaultBillType;
        private bool isDraft;
        private TextBox txtboxspltbill;
        private bool isclickentertag;
        private decimal cgstAmtPer;
        private decimal sgstAmtPer;
        private decimal igstAmtPer;
        private int ClickedPos;
        private decimal TotalGrosAmt;
        private bool isRateClick;
        private bool checkData;
        private bool barcodesearchAdd;
        private bool isbarcodeblank;
        private bool checkPrdclick;
        private bool BarcodeSearch;
        private BackgroundWorker backgroundWorkerSearch;
        private bool isclicked;
        private bool isAlreadyAdded;
        private ListViewItem oldItem;
        private BackgroundWorker backgroundWorker1;
        private List<ProductPL> ojbStorLst;
        private int ProductId;
        private bool checkProductclick;
        private ProductPL objSelected;
        private int InvoiceType;
        private decimal grossAmt;
        private decimal ttBilAmt;
        private decimal taxAmt;
        private decimal payAmt;
        private decimal paidAmt;
        private decimal taxPercent;
        private decimal netAmt;
        private decimal rounoffAmt;
        private int billType;
        private decimal TendorAmt;
        private BackgroundWorker backgroundWorkerPaymode;
        private BackgroundWorker backgroundProductTax;
        private BackgroundWorker backgroundGenrateOrder;
        private BackgroundWorker backgroundWorkerSaleperson;
        private List<AutoFillUserInfoCls> objSaleslst;
        private bool Clicksales;
        private bool ClickSerial;
        private BackgroundWorker backgroundWorkerSerialNumber;
        private List<productWithTagsTBPL> objSerialLst;
        private BackgroundWorker backgroundWorkerBarcode;
        private bool isBarcode;
        private BackgroundWorker backgroundWorkerOutlet;
        private BackgroundWorker backgroundWorkerAddress;
        private int BuyerCompanyShipmentTBSr;
        private List<BuyerCompanyShipmentTBPL> objAddresslst;
        private bool isselectedAddress;
        private bool isselectedAddresscmp;
        private bool ClickAddressLst;
        private bool isselectedState;
        /// <summary>
        /// Backing list for lstdata. List&lt;T&gt; raises no change events, so every rebuild is
        /// followed by resetting ItemsSource.
        /// </summary>
        private List<User> mData = new List<User>();
        /// <summary>
        /// Starts at -2 and becomes 0 only when the settings ask for the logged-in user as
        /// salesperson.
        /// </summary>
        private int OpenPostion = -2;
        /// <summary>
        /// Set by FilleditData to the serial of the invoice being exchanged; stays empty otherwise.
        /// </summary>
        private string DraftInvoiceSr = "";
        private string OldBarcode = "";
        private string SearchBarcode = "";
        private string Search = "";
        private int ProductPos = -1;
        private string StateName = "";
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
        private int pType = 1;
        /// <summary>
        /// Payment amounts are held as strings and start at "0" rather than empty.
        /// </summary>
        private string CashAmt = "0";
        private string CardAmt = "0";
        private string WalletAmt = "0";
        private string CardAmtRefernce = "";
        private string WalletRefernce = "";
        private List<billingPaymentModeJsonCls> lstsplitbill = new List<billingPaymentModeJsonCls>();
        private billingNTB objlst = new billingNTB();
        private string SearchTextSales = "";
        /// <summary>
        /// Set from the logged-in user id when the salesperson setting is on.
        /// </summary>
        private string SalesUserId = "";
        private string SearchTextSerialNumber = "";
        private string strproductID = "";
        private string OutletState = "";
        private BuyerCompanyShipmentTBPLWinow objPrdTax = new BuyerCompanyShipmentTBPLWinow();
        private string SearchTextAddress = "";

        /// <summary>
        /// Every setup step runs inside one try block, so any exception stops the remaining steps
        /// and only its message is shown.
        /// </summary>
        public Exchange(ViewInvoicePL objresult)
        {
            try
            {
                // Stored before any other step because FilleditData, called later in this
                // constructor, reads it.
                this.objresult = objresult;

                InitializeComponent();
                objSql = new DbConnection(0);
                // Each shortcut gets its own RoutedCommand; the variable is reused, but every
                // binding keeps its own command instance.
                RoutedCommand ctrlN = new RoutedCommand();
                ctrlN.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
                this.CommandBindings.Add(new CommandBinding(ctrlN, MyCommandExecuted));

                ctrlN = new RoutedCommand();
                // End has no modifier, so pressing it anywhere in the window runs the submit
                // handler.
                ctrlN.InputGestures.Add(new KeyGesture(Key.End));
                this.CommandBindings.Add(new CommandBinding(ctrlN, MyCommandSubmit));

                ctrlN = new RoutedCommand();
                ctrlN.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control));
                this.CommandBindings.Add(new CommandBinding(ctrlN, MyCommandOpenEmployee));

                double Width1 = 0.0;
                // WorkArea excludes the taskbar. For example, a 1366-wide work area gives lstdata
                // a width of 1386 and Mainwidth 1166.
                Width1 = System.Windows.SystemParameters.WorkArea.Width;

                lstdata.Width = Width1 + 20;
                Mainwidth = Width1 - 200;


                string NarationAllowed = "0";
                if (!string.IsNullOrEmpty(VellaZa.Properties.Settings.Default.isNarationAllowed))
                {
                    NarationAllowed = VellaZa.Properties.Settings.Default.isNarationAllowed;
                }

                // Any setting value other than "1", including a missing one, leaves narration off.
                if (NarationAllowed == "1")
                {
                    isNarationAllowed = true;
                }
                if (isNarationAllowed)
                {

                    // Thirteen columns share the width when narration is shown; with Mainwidth
                    // 1166 each column is about 89.7 wide.
                    crntwidth = Mainwidth / 13;
                }
                else
                {
                    // Without narration its header is collapsed and 12 columns share the width,
                    // about 97.2 each for 1166.
                    txtNarrationHeader.Visibility = Visibility.Collapsed;
                    crntwidth = Mainwidth / 12;
                }

                grdaddress.Width = Mainwidth + 150;
                txttagHeader.Width = crntwidth;
                // The narration header still gets a width even when collapsed; collapsed elements
                // take up no layout space.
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
                txtttQtyHeader.Width = crntwidth;
                // The worker setups run before the rows are built and before FilleditData.
                BackgroundWorkerFormPaymode();
                BackgroundWorkerFormGenrate();
                BackgroundWorkerForm();
                BackgroundWorkerFormProductTax();
                BackgroundWorkerFormSales();
                BackgroundWorkerFormSerialNumber();
                BackgroundWorkerFormBarcode();
                BackgroundWorkerFormAddress();


                BackgroundWorkerFormSeaqrchText();

                // Seeds 15 blank rows numbered 1 to 15; FilleditData later replaces them with rows
                // numbered from 0.
                for (int Tmp = 1; Tmp <= 15; Tmp++)
                {
                    User obj = new User();
                    obj.Sr = Tmp;
                    // Row width is stored as text for binding.
                    obj.width = crntwidth+"";
                    if (isNarationAllowed)
                    {

                        // Visibility is passed as the enum name string so each row's narration
                        // cell can follow the setting.
                        obj.Narationvisible = "Visible";
                    }
                    else
                    {
                        obj.Narationvisible = "Collapsed";
                    }
                    mData.Add(obj);
                }
                // Clearing ItemsSource first makes the ListView rebuild its items from the list.
                lstdata.ItemsSource = null;
                lstdata.ItemsSource = mData;

                txtName.Text = VellaZa.Properties.Settings.Default.Name;
                txtposId.Text = "POS id: " + VellaZa.Properties.Settings.Default.Userid;
                // Shows today's date as day, abbreviated month name and four-digit year in the
                // current culture.
                txtdate.Text = DateTime.Today.ToString("dd-MMM-yyyy");


                popadd.Width = Width1 - 50;


                BackgroundWorkerFormOutlet();

                ojbPoplst = new List<string>();
                // Twelve popup names are registered here in a fixed order.
                ojbPoplst.Add("popState");
                ojbPoplst.Add("popaddressNew");
                ojbPoplst.Add("popSyncProduct");
                ojbPoplst.Add("popSaleperson");
                ojbPoplst.Add("popaddress");
                ojbPoplst.Add("popAddressList");
                ojbPoplst.Add("popAddressListcmp");
                ojbPoplst.Add("popSerialNumber");

                ojbPoplst.Add("popproduct");

                ojbPoplst.Add("popadd");
                ojbPoplst.Add("popsplitbill");
                ojbPoplst.Add("PopEndDayreport");


                // Window-wide key handling is hooked up only after the grid and popups are
                // prepared.
                this.KeyDown += new KeyEventHandler(MainWindow_KeyDown);



                // Prefill happens before the settings read below.
                if (objresult != null)
                {
                    FilleditData();
                }

                int chkSalespersonName = 0;
                AutoPrint = 0;
                DefaultBillType = 0;
                int PrinterType = 0;
                // PrinterType is read but kept only as a local.
                objSql.getSettingsTB(out DefaultBillType, out chkSalespersonName, out AutoPrint, out PrinterType);
                // Runs after FilleditData, so when this setting is 1 the invoice's assigned
                // salesperson name is overwritten by the logged-in user's name.
                if (chkSalespersonName == 1)
                {

                    txtsaleperson.Text = VellaZa.Properties.Settings.Default.Name;
                    SalesUserId = VellaZa.Properties.Settings.Default.Userid;
                    OpenPostion = 0;
                }

                // Built last, so it still runs when no invoice is passed, but not when an earlier
                // step throws.
                Fillstate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Rebuilds the grid from objresult.objBill, one row per billed product. It keeps at least
        /// 15 rows, so 3 products give 15 rows with 12 blank ones, while 20 products give 20 rows.
        /// Each filled row takes its GST percentages from the bill's tax lines for the same
        /// product. The row shows the billed quantity as ttQuantity and starts the exchange
        /// Quantity at "0". Price, GST amounts and BillAmt are recomputed from the row's own text
        /// fields. After the rows are rebound, the salesperson name, customer address and totals
        /// are filled in that order.
        /// </summary>
        private void FilleditData()
        {
            mData.Clear();
            billingPdfCls obj = objresult.objBill;
            // The invoice serial is kept as text for later use as the draft reference.
            DraftInvoiceSr = objresult.objBill.objBill.sr + "";

            int length = 15;

            if (obj.objPrds.Count > 15)
            {
                length = obj.objPrds.Count();
            }
            // Row numbers here start at 0, unlike the 1-based rows seeded in the constructor.
            for (int Tmp = 0; Tmp < length; Tmp++)
            {
                User obj1 = new User();
                obj1.objPrdtaxt = new List<ProductTaxPL>();
                obj1.Sr = Tmp;
                obj1.width = crntwidth + "";

                if (isNarationAllowed)
                {

                    obj1.Narationvisible = "Visible";
                }
                else
                {
                    obj1.Narationvisible = "Collapsed";
                }


                if (obj.objPrds != null)
                {
                    if (obj.objPrds.Count > Tmp)
                    {

                        decimal IGST = 0.00m;
                        decimal CGST = 0.00m;
                        decimal SGST = 0.00m;
                        billingProductNTB objbillingproductTB = obj.objPrds[Tmp];
                        // Tax lines are matched to the product by productID, so every tax line of
                        // that product is visited.
                        IEnumerable<billingProductTaxsNTB> objflist = obj.objPrdTxs.Where(c => c.productID.Equals(objbillingproductTB.productID));

                        foreach (billingProductTaxsNTB objPro2 in objflist)
                        {
                            ProductTaxPL objPrdTax = new ProductTaxPL();

                            // Only SGST, CGST and IGST lines fill fields and get taxFor 2. A line
                            // with any other name still adds a ProductTaxPL with none of these
                            // fields set.
                            if (objPro2.taxName == "SGST" || objPro2.taxName == "CGST" || objPro2.taxName == "IGST")
                            {
                                objPrdTax.HsnSac = objPro2.HsnSac;
                                objPrdTax.UnitType = objbillingproductTB.unit;
                                objPrdTax.productID = objPro2.productID.ToString();
                                objPrdTax.taxName = objPro2.taxName;
                                // "G29" drops trailing zeros, so 5.500 becomes "5.5".
                                objPrdTax.taxAmt = objPro2.taxAmt.ToString("G29");
                                objPrdTax.taxPercent = objPro2.taxPer;

                                if (objPro2.taxName == "SGST")
                                {
                                    SGST = objPro2.taxPer;
                                    // Rates are kept on the row as two-decimal text; the
                                    // recalculation below parses them back from that text.
                                    obj1.SGST = objPro2.taxPer.ToString("0.00");
                                }
                                else if (objPro2.taxName == "CGST")
                                {
                                    CGST = objPro2.taxPer;
                                    obj1.CGST = objPro2.taxPer.ToString("0.00");
                                }
                                else if (objPro2.taxName == "IGST")
                                {
                                    obj1.IGST = objPro2.taxPer.ToString("0.00");
                                    IGST = objPro2.taxPer;
                                }

                                objPrdTax.taxFor = 2;
                            }

                            obj1.objPrdtaxt.Add(objPrdTax);
                        }

                        obj1.ProductSr = objbillingproductTB.sr;
                        obj1.ProdId = objbillingproductTB.productID + "";
                        obj1.ItemName = objbillingproductTB.name;

                        if (objbillingproductTB.ExchangeQty != 0)
                        {
                            // The total quantity adds any quantity already exchanged; for example,
                            // qty 3 with ExchangeQty 1 shows "4".
                            obj1.ttQuantity = (objbillingproductTB.qty + objbillingproductTB.ExchangeQty).ToString("G29");

                        }
                        else
                        {
                            obj1.ttQuantity = objbillingproductTB.qty.ToString("G29");

                        }
                       
                        // The exchange quantity always starts at zero, so the price and tax
                        // amounts computed below come out as 0 for a freshly filled row.
                        obj1.Quantity = "0";
                        obj1.Narration = objbillingproductTB.narration;
                        obj1.Unittype = objbillingproductTB.unit;
                        obj1.ProductCode = objbillingproductTB.ProductCode;
                        obj1.Promotion = RoundDecimal(objbillingproductTB.PromoDiscount);

                        obj1.stkRefRefSr = "";
                        // Math.Round on a decimal rounds halves to even, so 2.5 becomes 2 and 3.5
                        // becomes 4.
                        obj1.availableStock = Convert.ToInt32(Math.Round(objbillingproductTB.qty, 0));
                        obj1.Rate = objbillingproductTB.netRate.ToString("G29");
                        obj1.strRate = obj1.Rate;


                        // A tag number, when present, replaces the product code on the row and
                        // also becomes the stock reference.
                        if (!string.IsNullOrEmpty(objbillingproductTB.tagNumber))
                        {
                            obj1.stkRefSr = objbillingproductTB.tagNumber;
                            obj1.ProductCode = objbillingproductTB.tagNumber;
                        }
                        else
                        {
                            obj1.stkRefSr = string.Empty;
                        }

                        obj1.HSNSac = objbillingproductTB.HsnSac;
                        obj1.Disccount = objbillingproductTB.disPer.ToString("G29");


                        decimal Amount = 0.00m;
                        decimal IgstAmt = 0.00m;
                        decimal SgstAmt = 0.00m;
                        decimal CgstAmt = 0.00m;
                        decimal Qty = 0.00m;
                        decimal strtsteRate = 0.00m;
                        decimal Discount = 0.00m;

                        // Values are read back from the row's strings, so the amounts match what
                        // the row displays.
                        if (CommonFunction.IsDecimal(obj1.Quantity))
                        {
                            Qty = Convert.ToDecimal(obj1.Quantity);
                        }
                        if (CommonFunction.IsDecimal(obj1.Rate))
                        {
                            strtsteRate = Convert.ToDecimal(obj1.Rate);
                        }

                        if (CommonFunction.IsDecimal(obj1.Disccount))
                        {
                            Discount = Convert.ToDecimal(obj1.Disccount);
                        }
                        if (CommonFunction.IsDecimal(obj1.IGST))
                        {
                            IGST = Convert.ToDecimal(obj1.IGST);
                        }
                        if (CommonFunction.IsDecimal(obj1.SGST))
                        {
                            SGST = Convert.ToDecimal(obj1.SGST);
                        }
                        if (CommonFunction.IsDecimal(obj1.CGST))
                        {
                            CGST = Convert.ToDecimal(obj1.CGST);
                        }

                        // Worked example with quantity 2, rate 100 and discount 10: 200 minus 20
                        // gives 180.
                        Amount = strtsteRate * Qty;

                        if (Discount > Decimal.Zero)
                        {
                            Amount = Amount - ((Amount * Discount) / 100);
                        }
                        obj1.Price = Amount.ToString("0.00");

                        // Tax is added only when there is an amount or the row comes from a saved
                        // product. Continuing the example, 9% CGST and 9% SGST add 16.2 each.
                        if (Amount > 0 || obj1.ProductSr > 0)
                        {
                            if (IGST > 0)
                            {
                                IgstAmt = (Amount * IGST) / (100);
                            }
                        }
                        if (Amount > 0 || obj1.ProductSr > 0)
                        {
                            if (SGST > 0)
                            {
                                SgstAmt = (Amount * SGST) / (100);
                            }
                        }
                        if (Amount > 0 || obj1.ProductSr > 0)
                        {
                            if (CGST > 0)
                            {
                                CgstAmt = (Amount * CGST) / 100;
                            }
                        }

                        // The bill amount is the discounted amount plus all three GST amounts; the
                        // example gives 180 + 16.2 + 16.2 = 212.4.
                        Amount = Amount + IgstAmt + SgstAmt + CgstAmt;

                        obj1.IgstAmt = RoundDecimal(IgstAmt);
                        obj1.CgstAmt = RoundDecimal(CgstAmt);
                        obj1.SgstAmt = RoundDecimal(SgstAmt);
                        obj1.BillAmt = RoundDecimal(Amount);




                    }
                }
                mData.Add(obj1);
            }
            // Rebinding is needed because mData was cleared and refilled in place.
            lstdata.ItemsSource = null;
            lstdata.ItemsSource = mData;
            // This name may be replaced later in the constructor by the logged-in user when the
            // salesperson setting is on.
            txtsaleperson.Text =  obj.objBill.assignToName;
             FilladdressCustomer(objresult, obj);
            // Totals are computed only after the rows are rebound and the customer address is
            // filled.
            calculatePrice();

        }

        /// <summary>
        /// Builds a fresh list of 36 state and territory names in a fixed order, mostly
        /// alphabetical. Every call replaces lstStateList instead of adding to it.
        /// </summary>
        private void Fillstate()
        {
          
            lstStateList = new List<StateLstPL>();
            
            // A new StateLstPL is created for each name; reusing one instance would put the same
            // object in the list many times, all showing the last name set.
            StateLstPL objls = new StateLstPL();
            objls.State = "Andhra Pradesh";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Andaman and Nicobar Islands";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Arunachal Pradesh";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Assam";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Bihar";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Chandigarh";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Chhattisgarh";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Dadar and Nagar Haveli";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Daman and Diu";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Delhi";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Goa";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Gujarat";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Haryana";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Himachal Pradesh";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Jammu and Kashmir";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Jharkhand";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Karnataka";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Kerala";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Lakshadweep";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Madhya Pradesh";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Maharashtra";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Manipur";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Meghalaya";
            lstStateList.Add(objls);

            

            // The fixed order continues here without a break; the entries in this half run from
            // Mizoram to West Bengal.
            objls = new StateLstPL();
            objls.State = "Mizoram";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Nagaland";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Orissa";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Pondicherry";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Punjab";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Rajasthan";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Sikkim";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Tamil Nadu";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Telangana";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Tripura";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            // Uttarakhand comes before Uttar Pradesh, so the list is not strictly sorted.
            objls.State = "Uttarakhand";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "Uttar Pradesh";
            lstStateList.Add(objls);
            objls = new StateLstPL();
            objls.State = "West Bengal";
            lstStateList.Add(objls);
        }
    }
}
