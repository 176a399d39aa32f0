/*
 * Builds this invoice window's whole interface in code: a left navigation menu, a header with a
 * back link, a progress bar, a bar with Generate Invoice and Print actions, and a bordered,
 * scrollable invoice body. InitializeComponent creates every control, stores it in its field and
 * places it, so other code can fill those text blocks and lists only after that call. Each list is
 * a ListView whose GridView columns bind to named members of its items. Each navigation handler
 * here shows another window and then closes this one.
 */
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json.Linq;
using System;
using System.Data.SQLite;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace VellaZa.Pages
{
    public partial class InvoiceViewOffline : Window
    {
        /// <summary>
        /// These fields are null until InitializeComponent runs. Each is assigned there once, as
        /// its control is created and added to the tree.
        /// </summary>
        internal TextBlock txtposId;
        internal TextBlock txtName;
        internal ProgressBar pgrinvoice;
        internal StackPanel stkinvoice;
        /// <summary>
        /// This is created collapsed, so the Generate Invoice action stays hidden until something
        /// sets its Visibility.
        /// </summary>
        internal Border brdgenrateinvoice;
        /// <summary>
        /// This wraps the entire invoice body with a white background and a black one-pixel border,
        /// and it is the ScrollViewer's content.
        /// </summary>
        internal Border grdprint;
        internal Image imglogo;
        internal TextBlock txtsaletype;
        internal TextBlock txtaddresstype;
        internal TextBlock txtoutlet;
        internal TextBlock txtaddress1;
        internal TextBlock txtaddress2;
        internal TextBlock txtaddress3;
        internal TextBlock txtMobile;
        internal TextBlock txtemail;
        internal ListView lsttax;
        internal TextBlock txtinvoiceheading;
        internal TextBlock txtinoiveno;
        internal TextBlock txtduedateheading;
        internal TextBlock txtduedate;
        internal TextBlock txtewaybillheading;
        internal TextBlock txtewaybillno;
        internal TextBlock txtdateheading;
        internal TextBlock txtdate;
        internal TextBlock txtdueamtheading;
        internal TextBlock txtdueamt;
        internal TextBlock txtsupplierheading;
        internal TextBlock txtsupplierno;
        internal TextBlock txtbuyertype;
        internal TextBlock txtbuyername;
        internal TextBlock txtbuyeraddress1;
        internal TextBlock txtbuyeraddress2;
        internal TextBlock txtbuyeraddress3;
        internal TextBlock txtbuyermobile;
        internal TextBlock txtbuyeremail;
        internal ListView lstbuyertax;
        internal TextBlock txtshiptotype;
        internal TextBlock txtshiptoName;
        internal TextBlock txtshipaddress1;
        internal TextBlock txtshipaddress2;
        internal TextBlock txtshipaddress3;
        internal TextBlock txtshipMobile;
        internal TextBlock txtshipEmail;
        internal TextBlock txtnoofitem;
        /// <summary>
        /// This is distinct from txtposId, which differs only in case. That field sits in the
        /// window header, while this one sits above the product list.
        /// </summary>
        internal TextBlock txtposid;
        internal TextBlock txttime;
        /// <summary>
        /// The Rate heading is a TextBlock rather than a plain string, so its text can be changed
        /// later through this field without rebuilding the product list's columns.
        /// </summary>
        internal TextBlock txtrateheading;
        internal ListView lstproduct;
        internal TextBlock txtsubtotalQty;
        internal TextBlock txtsubtotal;
        internal Border brdtax;
        internal ListView lstprdtax;
        internal TextBlock txtpaybleAmt;
        internal TextBlock txtamtword;
        internal ListView lstpaymentmode;
        internal TextBlock txtpaidAmt;
        internal TextBlock txtblanceamt;
        internal Border brdtaxmrp;
        internal ListView lstprdtaxmrp;
        /// <summary>
        /// This grid has two auto-height rows. Row 0 holds six heading borders (HSN/SAC, Discount,
        /// Taxable Value and three tax headings), and row 1 holds lsthsn. That list's nine bound
        /// columns are HSN, discount, taxable value and a rate plus an amount for each of the three
        /// taxes: 3 + 3×2 = 9.
        /// </summary>
        internal Grid grdhsn;
        internal Border brdhsn;
        internal Border brddiscount;
        internal Border brdtaxval;
        internal Border brdtax1;
        internal TextBlock txttax1heading;
        internal Grid grdtax1;
        internal Border brdtax2;
        internal TextBlock txttax2heading;
        internal Grid grdtax2;
        internal Border brdtax3;
        internal TextBlock txttax3heading;
        internal Grid grdtax3;
        internal ListView lsthsn;
        /// <summary>
        /// This uses the same six equal-width columns as grdhsn inside the same StackPanel, so each
        /// total sits under its heading.
        /// </summary>
        internal Grid grdtotaltax;
        internal Border brdtotal;
        internal Border brddiscounttotal;
        internal TextBlock txtdiscount;
        internal Border brdtaxtotal;
        internal TextBlock txttaxtotal;
        internal Border brdtaxval1;
        internal Grid grdtaxtotal1;
        internal TextBlock txttax1total;
        internal Border brdtaxval2;
        internal Grid grdtaxtotal2;
        internal TextBlock txttax2total;
        internal Border brdtaxval3;
        internal Grid grdtaxtotal3;
        internal TextBlock txttax3total;
        internal TextBlock txtamtpayble;
        internal TextBlock txttdsAmt;
        internal TextBlock txtcmpname;
        internal Border brdterandcondition;
        internal TextBlock txtremarks;
        internal TextBlock txttermandcondition;
        internal TextBlock txtraisedby;

        /// <summary>
        /// DockPanel docks children in the order they are added. The menu goes to the left, then
        /// the header, progress bar and action bar stack at the top. The ScrollViewer is added last
        /// and undocked, so the default LastChildFill gives it the remaining space; anything added
        /// after it would take that place instead.
        /// </summary>
        public void InitializeComponent()
        {
            DockPanel root = new DockPanel();

            StackPanel menu = new StackPanel { Width = 200 };
            menu.Children.Add(CreateMenuItem("Home", BackButton_Click));
            menu.Children.Add(CreateMenuItem("Ledger", Button_Click_Openledger));
            menu.Children.Add(CreateMenuItem("Proforma History", Button_Click_OpenProformaHistory));
            menu.Children.Add(CreateMenuItem("Orders", Button_Click_OpenOrder));
            menu.Children.Add(CreateMenuItem("My Stock", Button_Click_OpenMyStock));
            menu.Children.Add(CreateMenuItem("Performance", Button_Click_performance));
            menu.Children.Add(CreateMenuItem("Cash In Hand", Button_Click_OpenCash));
            menu.Children.Add(CreateMenuItem("Settings", Button_Click_OpenSettings));
            DockPanel.SetDock(menu, Dock.Left);
            root.Children.Add(menu);

            StackPanel header = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(10) };
            PackIcon backIcon = new PackIcon { Kind = PackIconKind.ArrowLeft, VerticalAlignment = VerticalAlignment.Center, Cursor = Cursors.Hand };
            backIcon.MouseLeftButtonUp += BackButton_Click;
            header.Children.Add(backIcon);
            TextBlock backText = new TextBlock { Text = "Back", Margin = new Thickness(5, 0, 20, 0), Cursor = Cursors.Hand };
            backText.MouseLeftButtonUp += BackButton_Click;
            header.Children.Add(backText);
            txtposId = AddText(header);
            txtName = AddText(header);
            DockPanel.SetDock(header, Dock.Top);
            root.Children.Add(header);

            pgrinvoice = new ProgressBar { Height = 4 };
            DockPanel.SetDock(pgrinvoice, Dock.Top);
            root.Children.Add(pgrinvoice);

            stkinvoice = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            brdgenrateinvoice = new Border { Padding = new Thickness(10), Cursor = Cursors.Hand, Child = new TextBlock { Text = "Generate Invoice" }, Visibility = Visibility.Collapsed };
            brdgenrateinvoice.MouseLeftButtonUp += Button_Click_genrateinvoice;
            stkinvoice.Children.Add(brdgenrateinvoice);
            stkinvoice.Children.Add(CreateMenuItem("Print", PrintSimpleTextButton_Click));
            DockPanel.SetDock(stkinvoice, Dock.Top);
            root.Children.Add(stkinvoice);

            StackPanel invoice = new StackPanel { Margin = new Thickness(10) };

            StackPanel seller = new StackPanel();
            imglogo = new Image { Height = 60, HorizontalAlignment = HorizontalAlignment.Left };
            seller.Children.Add(imglogo);
            txtsaletype = AddText(seller);
            txtaddresstype = AddText(seller);
            txtoutlet = AddText(seller);
            txtaddress1 = AddText(seller);
            txtaddress2 = AddText(seller);
            txtaddress3 = AddText(seller);
            txtMobile = AddText(seller);
            txtemail = AddText(seller);
            lsttax = CreateList(null, "taxname");
            seller.Children.Add(lsttax);
            invoice.Children.Add(seller);

            StackPanel details = new StackPanel();
            txtinvoiceheading = AddText(details);
            txtinoiveno = AddText(details);
            txtduedateheading = AddText(details);
            txtduedate = AddText(details);
            txtewaybillheading = AddText(details);
            txtewaybillno = AddText(details);
            txtdateheading = AddText(details);
            txtdate = AddText(details);
            txtdueamtheading = AddText(details);
            txtdueamt = AddText(details);
            txtsupplierheading = AddText(details);
            txtsupplierno = AddText(details);
            invoice.Children.Add(details);

            StackPanel buyer = new StackPanel();
            txtbuyertype = AddText(buyer);
            txtbuyername = AddText(buyer);
            txtbuyeraddress1 = AddText(buyer);
            txtbuyeraddress2 = AddText(buyer);
            txtbuyeraddress3 = AddText(buyer);
            txtbuyermobile = AddText(buyer);
            txtbuyeremail = AddText(buyer);
            lstbuyertax = CreateList(null, "taxname");
            buyer.Children.Add(lstbuyertax);
            invoice.Children.Add(buyer);

            StackPanel shipTo = new StackPanel();
            txtshiptotype = AddText(shipTo);
            txtshiptoName = AddText(shipTo);
            txtshipaddress1 = AddText(shipTo);
            txtshipaddress2 = AddText(shipTo);
            txtshipaddress3 = AddText(shipTo);
            txtshipMobile = AddText(shipTo);
            txtshipEmail = AddText(shipTo);
            invoice.Children.Add(shipTo);

            StackPanel items = new StackPanel();
            txtnoofitem = AddText(items);
            txtposid = AddText(items);
            txttime = AddText(items);
            txtrateheading = new TextBlock { Text = "Rate" };
            lstproduct = CreateList(new object[] { "Item Code", "Product", "Narration", "HSN/SAC", "Qty", txtrateheading, "Disc", "Tax", "Amount" },
                "ItemCode", "ProductName", "narration", "HSNSAC", "Quantity", "Rate", "DisPer", "Tax", "Amount");
            items.Children.Add(lstproduct);
            txtsubtotalQty = AddText(items);
            txtsubtotal = AddText(items);
            invoice.Children.Add(items);

            lstprdtax = CreateList(null, "TaxName", "TaxAmt");
            brdtax = new Border { Child = lstprdtax };
            invoice.Children.Add(brdtax);

            StackPanel payment = new StackPanel();
            txtpaybleAmt = AddText(payment);
            txtamtword = AddText(payment);
            lstpaymentmode = CreateList(null, "strReceiptSr", "PaymendMode");
            payment.Children.Add(lstpaymentmode);
            txtpaidAmt = AddText(payment);
            txtblanceamt = AddText(payment);
            invoice.Children.Add(payment);

            lstprdtaxmrp = CreateList(null, "TaxName", "TaxAmt");
            brdtaxmrp = new Border { Child = lstprdtaxmrp };
            invoice.Children.Add(brdtaxmrp);

            grdhsn = new Grid();
            grdhsn.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grdhsn.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            brdhsn = new Border { Child = new TextBlock { Text = "HSN/SAC" } };
            AddColumn(grdhsn, brdhsn);
            brddiscount = new Border { Child = new TextBlock { Text = "Discount" } };
            AddColumn(grdhsn, brddiscount);
            brdtaxval = new Border { Child = new TextBlock { Text = "Taxable Value" } };
            AddColumn(grdhsn, brdtaxval);
            StackPanel tax1 = new StackPanel();
            txttax1heading = AddText(tax1);
            grdtax1 = new Grid();
            tax1.Children.Add(grdtax1);
            brdtax1 = new Border { Child = tax1 };
            AddColumn(grdhsn, brdtax1);
            StackPanel tax2 = new StackPanel();
            txttax2heading = AddText(tax2);
            grdtax2 = new Grid();
            tax2.Children.Add(grdtax2);
            brdtax2 = new Border { Child = tax2 };
            AddColumn(grdhsn, brdtax2);
            StackPanel tax3 = new StackPanel();
            txttax3heading = AddText(tax3);
            grdtax3 = new Grid();
            tax3.Children.Add(grdtax3);
            brdtax3 = new Border { Child = tax3 };
            AddColumn(grdhsn, brdtax3);
            lsthsn = CreateList(null, "HSNSEC", "Disscount", "Taxvalue", "Tax1Rate", "Tax1Amount", "Tax2Rate", "Tax2Amount", "Tax3Rate", "Tax3Amount");
            Grid.SetRow(lsthsn, 1);
            Grid.SetColumnSpan(lsthsn, grdhsn.ColumnDefinitions.Count);
            grdhsn.Children.Add(lsthsn);
            invoice.Children.Add(grdhsn);

            grdtotaltax = new Grid();
            brdtotal = new Border { Child = new TextBlock { Text = "Total" } };
            AddColumn(grdtotaltax, brdtotal);
            txtdiscount = new TextBlock();
            brddiscounttotal = new Border { Child = txtdiscount };
            AddColumn(grdtotaltax, brddiscounttotal);
            txttaxtotal = new TextBlock();
            brdtaxtotal = new Border { Child = txttaxtotal };
            AddColumn(grdtotaltax, brdtaxtotal);
            grdtaxtotal1 = new Grid();
            txttax1total = AddText(grdtaxtotal1);
            brdtaxval1 = new Border { Child = grdtaxtotal1 };
            AddColumn(grdtotaltax, brdtaxval1);
            grdtaxtotal2 = new Grid();
            txttax2total = AddText(grdtaxtotal2);
            brdtaxval2 = new Border { Child = grdtaxtotal2 };
            AddColumn(grdtotaltax, brdtaxval2);
            grdtaxtotal3 = new Grid();
            txttax3total = AddText(grdtaxtotal3);
            brdtaxval3 = new Border { Child = grdtaxtotal3 };
            AddColumn(grdtotaltax, brdtaxval3);
            invoice.Children.Add(grdtotaltax);

            StackPanel footer = new StackPanel();
            txtamtpayble = AddText(footer);
            txttdsAmt = AddText(footer);
            txtcmpname = AddText(footer);
            invoice.Children.Add(footer);

            StackPanel terms = new StackPanel();
            txtremarks = AddText(terms);
            txttermandcondition = AddText(terms);
            brdterandcondition = new Border { Child = terms };
            invoice.Children.Add(brdterandcondition);

            txtraisedby = AddText(invoice);

            grdprint = new Border
            {
                Child = invoice,
                Background = Brushes.White,
                BorderBrush = Brushes.Black,
                BorderThickness = new Thickness(1)
            };
            ScrollViewer scroll = new ScrollViewer { Content = grdprint };
            root.Children.Add(scroll);

            Content = root;
        }

        /// <summary>
        /// The handler is attached to MouseLeftButtonUp on the whole row. Handlers declared with
        /// RoutedEventArgs can be passed here because MouseButtonEventArgs derives from it.
        /// </summary>
        private static StackPanel CreateMenuItem(string text, MouseButtonEventHandler handler)
        {
            StackPanel item = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(10), Cursor = Cursors.Hand };
            item.Children.Add(new TextBlock { Text = text });
            item.MouseLeftButtonUp += handler;
            return item;
        }

        /// <summary>
        /// Text wraps instead of being clipped. Because each call appends to the panel, the order
        /// of calls sets the visual order; in a Grid, the text lands in row 0, column 0.
        /// </summary>
        private static TextBlock AddText(Panel panel)
        {
            TextBlock text = new TextBlock { TextWrapping = TextWrapping.Wrap };
            panel.Children.Add(text);
            return text;
        }

        private static ListView CreateList(object[] headers, params string[] members)
        {
            // One column per member, bound by name, so a row shows its values rather than the
            // name of its type. Without headers the heading row is hidden: those lists either
            // need none or, like the HSN list, have their headings in the grid above them.
            GridView view = new GridView();
            // When headers are given, they are indexed in step with members, so they need at least
            // as many entries. lstproduct passes nine of each. An entry may be a string or an
            // element.
            for (int i = 0; i < members.Length; i++)
            {
                view.Columns.Add(new GridViewColumn { Header = headers == null ? null : headers[i], DisplayMemberBinding = new Binding(members[i]) });
            }
            if (headers == null)
            {
                view.ColumnHeaderContainerStyle = new Style(typeof(GridViewColumnHeader));
                view.ColumnHeaderContainerStyle.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Collapsed));
            }
            return new ListView { View = view };
        }

        /// <summary>
        /// Each call appends a default star-width column, so a grid's columns share its width
        /// equally, and it puts the element in the new last index. Because grdhsn has six columns
        /// after these calls, lsthsn's span must be set after the last AddColumn.
        /// </summary>
        private static void AddColumn(Grid grid, UIElement element)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.SetColumn(element, grid.ColumnDefinitions.Count - 1);
            grid.Children.Add(element);
        }

        /// <summary>
        /// Showing the next window before closing this one keeps a window open throughout, which
        /// matters under WPF's default OnLastWindowClose shutdown mode.
        /// </summary>
        private void Button_Click_performance(object sender, RoutedEventArgs e)
        {
            try
            {
                Pages.PerformanceReport window = new Pages.PerformanceReport();
                window.Show();
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
        private void Button_Click_Openledger(object sender, RoutedEventArgs e)
        {
            Pages.Ledger window = new Pages.Ledger();
            window.Show();
            this.Close();
        }
        private void Button_Click_OpenSettings(object sender, RoutedEventArgs e)
        {
            Pages.Settings window = new Pages.Settings();
            window.Show();
            this.Close();
        }
        private void Button_Click_OpenCash(object sender, RoutedEventArgs e)
        {
            try
            {
                Pages.CashLedger window = new Pages.CashLedger();
                window.Show();
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
        private void Button_Click_OpenOrder(object sender, RoutedEventArgs e)
        {
            // The Orders, Proforma History, order history and purchase handlers all open
            // StockTransferInwards and differ only in the code they pass to its constructor.
            Pages.StockTransferInwards window = new Pages.StockTransferInwards("10");
            window.Show();
            this.Close();
        }
        private void Button_Click_OpenProformaHistory(object sender, RoutedEventArgs e)
        {
            Pages.StockTransferInwards window = new Pages.StockTransferInwards("31");
            window.Show();
            this.Close();
        }
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = new MainWindow(null, 0);
            mainWindow.Show();
            this.Close();
        }
        private void Button_Click_OpenOrderHistory(object sender, RoutedEventArgs e)
        {
            Pages.StockTransferInwards window = new Pages.StockTransferInwards("8");
            window.Show();
            this.Close();
        }
        private void Button_Click_OpenMyStock(object sender, RoutedEventArgs e)
        {
            try
            {
                Pages.MyStock window = new Pages.MyStock();
                window.Show();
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
                Pages.StockTransferInwards window = new Pages.StockTransferInwards("12");
                window.Show();
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
