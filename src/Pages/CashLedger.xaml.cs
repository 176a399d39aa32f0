/*
 * Shows a cash ledger for a date range in a WPF window. The constructor stores the range, sizes
 * the list to the screen work area and starts a background worker. The worker's DoWork fetches the
 * raw response from a web service, and its completion handler turns the JSON into numbered rows
 * and totals on the UI thread. The navigation buttons each open another window and then close this
 * one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace VellaZa.Pages {
    public partial class CashLedger:Window {
        double width;
        /// <summary>
        /// Rows bound to lstproduct. The list is rebuilt on every completed load and stays null
        /// until a load finishes.
        /// </summary>
        List<WindowPosPL.CashLedgerPL> mData;
        string fromDate;
        string toDate;
        DbConnection objSql;
        BackgroundWorker backgroundWorker1;
        ListViewItem oldItem;
        /// <summary>The cash in hand of this month so far, the range the bill lists default to.</summary>
        public CashLedger() : this(string.Format("{0:01-MMM-yyyy}", System.DateTime.Now), string.Format("{0:dd-MMM-yyyy}", System.DateTime.Now)) {
        }
        /// <summary>
        /// The dates are sent to the service exactly as given. They are stored before the worker
        /// starts because DoWork reads the fields. Sizing example: a work area of 1920 by 1040
        /// gives a header 1880 wide and a list 740 high.
        /// </summary>
        public CashLedger(string fromDate,string toDate) {
            InitializeComponent();
            objSql=new DbConnection(0);
            this.fromDate=fromDate;
            this.toDate=toDate;
            txtName.Text=Properties.Settings.Default.Name;
            txtposId.Text="POS id: "+Properties.Settings.Default.Userid;
            width=SystemParameters.WorkArea.Width;
            double height=SystemParameters.WorkArea.Height;
            lstproduct.Height=height-300.0;
            width-=40.0;
            grdorderheader.Width=width;
            BackgroundWorkerForm();
        }
        /// <summary>
        /// Both handlers are attached before RunWorkerAsync, so the completion handler cannot be
        /// missed. An exception while starting is swallowed, and then no load happens.
        /// </summary>
        void BackgroundWorkerForm() {
            try {
                backgroundWorker1=new BackgroundWorker();
                backgroundWorker1.DoWork+=new DoWorkEventHandler(BackgroundWorker1_DoWork);
                backgroundWorker1.RunWorkerCompleted+=new RunWorkerCompletedEventHandler(BackgroundWorker1_RunWorkerCompleted);
                backgroundWorker1.RunWorkerAsync();
            } catch(Exception) {
            }
        }
        /// <summary>
        /// This runs off the UI thread, so it only reads settings and fields and touches no
        /// controls. If DownloadString throws, the exception reaches the completion handler as
        /// e.Error.
        /// </summary>
        void BackgroundWorker1_DoWork(object sender,DoWorkEventArgs e) {
            string value=Properties.Settings.Default.Userid;
            string value2=Properties.Settings.Default.Loginkey;
            WebClient webClient=new WebClient();
            webClient.QueryString.Add("Userid",value);
            webClient.QueryString.Add("Tokenkey",value2);
            webClient.QueryString.Add("fromDate",fromDate);
            webClient.QueryString.Add("toDate",toDate);
            webClient.QueryString.Add("type","2");
            string result="";
            // WebClient appends the five query-string pairs to BASE_URL followed by
            // "viaGetCashinHand".
            result=webClient.DownloadString(CommonFunction.BASE_URL+"viaGetCashinHand");
            e.Result=result;
        }
        void BackgroundWorker1_RunWorkerCompleted(object sender,System.ComponentModel.RunWorkerCompletedEventArgs e) {
            try {
                // If DoWork threw, reading e.Result throws here and the catch below hides the
                // progress bar and shows the error to the user.
                string s=e.Result.ToString();
                pgrinvoice.Visibility=System.Windows.Visibility.Collapsed;
                mData=new List<WindowPosPL.CashLedgerPL>();
                WindowPosPL.CashInHandcls cashInHandcls=Newtonsoft.Json.JsonConvert.DeserializeObject<WindowPosPL.CashInHandcls>(s);
                // If objDeposit is null, the list and totals keep their earlier contents, although
                // the progress bar is already hidden.
                if(cashInHandcls.objDeposit!=null) {
                    // Gives the rows a 1-based serial in the order the service returned them.
                    int num=0;
                    foreach(WindowPosPL.CashDesposiPL item in cashInHandcls.objDeposit) {
                        num++;
                        WindowPosPL.CashLedgerPL cashLedgerPL=new WindowPosPL.CashLedgerPL();
                        cashLedgerPL.Sr=num;
                        cashLedgerPL.Date=string.Format("{0:dd-MMM-yyyy HH:mm}",item.CreateDt);
                        cashLedgerPL.CreateDt=item.CreateDt;
                        cashLedgerPL.VchNo=item.sr.ToString();
                        // Each branch depends on CashType. Type 3 uses outletName, counts as money
                        // in and takes its voucher type from billType. Type 1 uses payMode, counts
                        // as in and is "Add Cash". Type 4 uses payMode, counts as out and takes
                        // its voucher type from billType. Any other value, such as 2, uses
                        // payMode, counts as out and is "Withdrawal".
                        if(item.CashType==3) {
                            cashLedgerPL.ToParty=item.outletName;
                        } else {
                            cashLedgerPL.ToParty=item.payMode;
                        }
                        if(item.CashType==1 || item.CashType==3) {
                            cashLedgerPL.InAmt=item.DepositAmount.ToString("0.00");
                        } else {
                            cashLedgerPL.OutAmt=item.DepositAmount.ToString("0.00");
                        }
                        if(item.CashType==3 || item.CashType==4) {
                            // If billType cannot convert to a 16-bit integer, the exception goes
                            // to the catch below and none of the rows are bound.
                            cashLedgerPL.VchType=CommonFunction.saleInvoiceType(System.Convert.ToInt16(item.billType));
                        } else if(item.CashType==1) {
                            cashLedgerPL.VchType="Add Cash";
                        } else {
                            cashLedgerPL.VchType="Withdrawal";
                        }
                        cashLedgerPL.CashType=item.CashType;
                        cashLedgerPL.remarks=item.remarks;
                        mData.Add(cashLedgerPL);
                    }
                    // List<T> raises no change notifications, so the new list is assigned as a
                    // fresh source. Later edits to mData would not appear in the view.
                    lstproduct.ItemsSource=null;
                    lstproduct.ItemsSource=mData;
                    txtopeningamt.Text=cashInHandcls.ttOpeningAMT.ToString("0.00");
                    txtintotal.Text=cashInHandcls.ttinAMT.ToString("0.00");
                    txtOuttotal.Text=cashInHandcls.ttOutAMT.ToString("0.00");
                    // The closing balance is computed here from the three server totals, not from
                    // the rows. For example, opening 500 plus in 200 minus out 150 shows 550.00.
                    txtclossingamt.Text=(cashInHandcls.ttOpeningAMT+cashInHandcls.ttinAMT-cashInHandcls.ttOutAMT).ToString("0.00");
                }
            } catch(Exception ex) {
                pgrinvoice.Visibility=System.Windows.Visibility.Collapsed;
                // When DoWork failed, reading e.Result throws a wrapper exception, so e.Error
                // gives the message of the original failure.
                MessageBox.Show(e.Error != null ? e.Error.Message : ex.Message);
            }
        }
        void ListViewItem_PreviewMouseLeftButtonDown(object sender,MouseButtonEventArgs e) {
        }
        void Button_Click_performance(object sender,RoutedEventArgs e) {
            try {
                PerformanceReport performanceReport=new PerformanceReport();
                performanceReport.Show();
                Close();
            } catch(Exception) {
            }
        }
        void Button_Click_Openledger(object sender,RoutedEventArgs e) {
            Ledger ledger=new Ledger();
            ledger.Show();
            Close();
        }
        void Button_Click_OpenSettings(object sender,RoutedEventArgs e) {
            Settings settings=new Settings();
            settings.Show();
            Close();
        }
        /// <summary>
        /// Opens a fresh ledger with the default range, from the first of this month to today,
        /// which reloads the data before this window closes.
        /// </summary>
        void Button_Click_OpenCash(object sender,RoutedEventArgs e) {
            try {
                CashLedger cashInHand=new CashLedger();
                cashInHand.Show();
                Close();
            } catch(Exception) {
            }
        }
        void Button_Click_OpenOrder(object sender,RoutedEventArgs e) {
            // The history, proforma, order and purchase buttons all open the same window and
            // differ only in the code string they pass.
            StockTransferInwards orderHistory=new StockTransferInwards("10");
            orderHistory.Show();
            Close();
        }
        void Button_Click_OpenProformaHistory(object sender,RoutedEventArgs e) {
            StockTransferInwards orderHistory=new StockTransferInwards("31");
            orderHistory.Show();
            Close();
        }
        void BackButton_Click(object sender,RoutedEventArgs e) {
            // Returns to the main window, built with null and 0.
            MainWindow mainWindow=new MainWindow(null,0);
            mainWindow.Show();
            Close();
        }
        void Button_Click_OpenOrderHistory(object sender,RoutedEventArgs e) {
            StockTransferInwards orderHistory=new StockTransferInwards("8");
            orderHistory.Show();
            Close();
        }
        void Button_Click_OpenMyStock(object sender,RoutedEventArgs e) {
            try {
                MyStock myStock=new MyStock();
                myStock.Show();
                Close();
            } catch(Exception) {
            }
        }
        void Button_Click_OpenMyPurchase(object sender,RoutedEventArgs e) {
            try {
                StockTransferInwards purchase = new StockTransferInwards("12");
                purchase.Show();
                Close();
            } catch(Exception) {
            }
        }
    }
}
