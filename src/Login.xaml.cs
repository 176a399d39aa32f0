/*
 * Signs a user in to the point-of-sale app and checks whether a newer app version must be
 * installed. A local database lookup can open the main window at once, while a background request
 * checks the same credentials with the server. The server's JSON reply either shows an error,
 * moves to an OTP step or calls LoginPage, which saves the profile to settings and opens the main
 * window unless the local path already did. A separate worker compares the installed version with
 * the server's and can open an update popup that downloads the installer to the desktop.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowPosPL;

namespace VellaZa
{
    /// <summary>
    /// Interaction logic for Login.xaml
    /// </summary>
    public partial class Login : Window
    {
        /// <summary>
        /// Opened once in the constructor and shared by the local login lookup, the user-table
        /// inserts and the settings insert.
        /// </summary>
        DbConnection objSql;
        /// <summary>
        /// Written on the UI thread by LoginUser and read later on the worker thread by CheckLogin,
        /// so LoginUser must set them before it starts backgroundWorker1.
        /// </summary>
        string UserName = "", Password = "";
        /// <summary>
        /// True when the local lookup has already opened the main window. LoginPage then only
        /// refreshes the saved settings and does not open a second main window.
        /// </summary>
        public bool Redircted = false;
        BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Holds the server's login reply. The OTP send, the OTP submit and LoginPage all read it,
        /// so they are only valid after BackgroundWorker1_RunWorkerCompleted has set it.
        /// </summary>
        WindowPosPL.LoginPL objPl;
        BackgroundWorker backgroundWorkerOTP;
        BackgroundWorker backgroundWorkerSubmitOTP;
        BackgroundWorker backgroundWorkerCount;
        /// <summary>
        /// Holds the server's version reply. The update popup, isCompulsory and DownloadFile read
        /// it, and it stays null if the version check failed.
        /// </summary>
        AppversionPL objpl;
        public Login()
        {
            InitializeComponent();
            // TextBox.KeyUpEvent and PasswordBox.KeyUpEvent are the same inherited routed event,
            // so both handlers see every key release in the window. Each handler therefore filters
            // on OriginalSource.
            this.AddHandler(PasswordBox.KeyUpEvent, new KeyEventHandler(TextBox_KeyUp));
            this.AddHandler(TextBox.KeyUpEvent, new KeyEventHandler(TextBoxLogin_KeyUp));
            // The workers are created before any input can trigger them, because the key handlers
            // and buttons call RunWorkerAsync on these fields.
            BackgroundWorkerForm();
            BackgroundWorkerFormOTP();
            BackgroundWorkerFormSubmitOTP();
            objSql = new DbConnection(1);
            txtappversion.Text = CommonFunction.GetAppVersion();
            // Starts the version check at once, so the update popup can appear while the user is
            // still typing.
            BackgroundWorkerFormCount();
            this.KeyDown += MainWindow_KeyDown;
            objSql.DeletePendingProduct();
        }

        private void MainWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape behaves like the popup's cancel button. A compulsory update closes the login
            // window, and an optional one just dismisses the popup.
            if (e.Key == Key.Escape)
            {
                if (popUpdate.IsOpen)
                {
                    if (isCompulsory())
                    {
                        this.Close();
                    }
                    else
                    {
                        this.IsHitTestVisible = true;
                        this.Opacity = 1;
                        popUpdate.IsOpen = false;
                    }
                }
            }
        }

        private void TextBoxLogin_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter is marked handled in any TextBox, but it only submits when the OTP box has
            // focus. For example, Enter in the login id box does nothing.
            if (e.Key == Key.Return && e.OriginalSource is TextBox)
            {
                e.Handled = true;
                if (txtotp.IsFocused)
                {
                    backgroundWorkerSubmitOTP.RunWorkerAsync();
                }
            }
        }
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && e.OriginalSource is PasswordBox)
            {
                e.Handled = true;
                LoginUser();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            LoginUser();
        }
        /// <summary>
        /// Checks input locally, then tries the local database. If that finds the user, it saves
        /// the basic profile, opens the main window and still runs the server check in the
        /// background. Otherwise only the server check runs, and its completion handler decides
        /// what happens next.
        /// </summary>
        private void LoginUser()
        {
        try
        {
                UserName = txtloginid.Text.ToString().Trim();
                Password = txtPassword.Password.ToString().Trim();

                // Stops before any lookup when the id fails the e-mail check or the trimmed
                // password is empty.
                if (!CommonFunction.EmailIsValid(UserName))
                {
                    MessageBox.Show("Login Failed. Enter valid LoginId.");
                    return;
                }
                if (Password.Length == 0)
                {
                    MessageBox.Show("Login Failed. Enter Password.");
                    return;
                }
                AutoFillUserInfoCls objUserInfo = objSql.getEmpLoyeeCalid(UserName, Password);
                // A UserID above zero means the local database knows these credentials. Redircted
                // is set before the worker starts so that the server's later success does not open
                // the main window again.
                if (objUserInfo.UserID > 0)
                {
                    objSql.InsertUserTb(objUserInfo.UserID);
                    Properties.Settings.Default.Name = objUserInfo.Name;
                    Properties.Settings.Default.Mobile = objUserInfo.Mobile;
                    Properties.Settings.Default.LoginID = objUserInfo.LoginID;
                    Properties.Settings.Default.Userid = objUserInfo.UserID.ToString();
                    Properties.Settings.Default.Save();

                    Redircted = true;
                    backgroundWorker1.RunWorkerAsync();
                    SyncOutletDetails.BackgroundWorkerForm();
                    MainWindow mainWindow = new MainWindow(null, 1);
                    mainWindow.Show();
                    this.Close();
                }
                else
                {
                    backgroundWorker1.RunWorkerAsync();
                    Redircted = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Runs on the worker thread. Both credentials go in the query string after EncodeData, and
        /// the raw response text becomes the worker's result.
        /// </summary>
        public void CheckLogin(DoWorkEventArgs e)
        {
            WebClient pageCall = new WebClient();
            pageCall.QueryString.Add("EmailId", EncodeData(UserName));
            pageCall.QueryString.Add("Password", EncodeData(Password));
            string responsebody = pageCall.DownloadString(CommonFunction.BASE_URL + "CheckLoginPOSN");
            e.Result = responsebody;
        }
        /// <summary>
        /// Replaces "%" first so that escapes added by the later replacements are not escaped
        /// again. For example, "a&amp;b" becomes "a%26b", whereas replacing "%" last would turn it
        /// into "a%2526b". The "&lt;/br&gt;" sequence becomes a newline before the remaining angle
        /// brackets are stripped.
        /// </summary>
        public string EncodeData(string data)
        {
            try
            {
                data = data.Replace("%", "%25");
                data = data.Replace("&", "%26");
                data = data.Replace("+", "%2B");
                data = data.Replace("#", "%23");
                data = data.Replace("=", "%3D");
                data = data.Replace("^", "%5E");
                data = data.Replace("~", "%7E");
                data = data.Replace(" ", "%20");
                data = data.Replace("</br>", "\n");
                data = data.Replace("<", "");
                data = data.Replace(">", "");
            }
            catch (Exception)
            {
            }
            return data;
        }
        private void BackgroundWorkerForm()
        {
            try
            {
                backgroundWorker1 = new BackgroundWorker();
                backgroundWorker1.DoWork += BackgroundWorker1_DoWork;
                backgroundWorker1.RunWorkerCompleted += BackgroundWorker1_RunWorkerCompleted;
            }
            catch (Exception)
            {
            }
        }
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // DoWork runs on a thread-pool thread, so changes to controls must be marshalled
                // through the Dispatcher.
                this.Dispatcher.Invoke(() =>
                {
                    prgsubmit.Visibility = Visibility.Visible;
                    btnlogin.Visibility = Visibility.Hidden;
                });
                // Any failure is swallowed here, which leaves e.Result null. ToString in the
                // completion handler then throws, and that handler's catch shows the exception
                // text.
                CheckLogin(e);
            }
            catch (Exception)
            {
            }
        }
        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                prgsubmit.Visibility = Visibility.Hidden;
                btnlogin.Visibility = Visibility.Visible;
                // Runs on the UI thread. The checks are ordered: status codes 2, 4 and 5 come
                // first, then the IP flag, then LoginSuccess. Only a reply that passes all of them
                // reaches the OTP-or-login branch.
                string result = e.Result.ToString();
                objPl = JsonConvert.DeserializeObject<WindowPosPL.LoginPL>(result);
                // Status 2 produces one of two messages, depending on whether licenseExpiryDate is
                // later than CommonFunction.checkDateTime.
                if (objPl.LoginIntStatus == 2 && objPl.licenseExpiryDate > CommonFunction.checkDateTime)
                {
                    MessageBox.Show(string.Format("Your CRM Account has expired on : {0:dd-MMM-yyyy}. Plz contact support at 5550100123.", objPl.licenseExpiryDate));
                }
                else if (objPl.LoginIntStatus == 2)
                {
                    MessageBox.Show(string.Format("Your CRM Account Has No License. Plz contact support at 5550100123.", objPl.licenseExpiryDate));

                }
                else if (objPl.LoginIntStatus == 4)
                {
                    MessageBox.Show(string.Format("Login Failed. Not Working."));
                }
                else if (objPl.LoginIntStatus == 5)
                {
                    MessageBox.Show(string.Format("Login Failed. Invalid Password."));
                }
                else if (!objPl.isIPAddresLogin)
                {
                    MessageBox.Show("Failed! Access Denied.");
                }
                else if (!objPl.LoginSuccess)
                {
                    MessageBox.Show("Login Failed!");
                }
                else
                {
                    if (string.IsNullOrEmpty(objPl.loginIps))
                    {
                        objPl.loginIps = "";
                    }
                    if (objPl.Name != null && objPl.Name.Length > 0)
                    {
                        // Colons in the name are turned into spaces before the name is shown or
                        // saved. For example, "A:B" becomes "A B".
                        objPl.Name = objPl.Name.Replace(':', ' ');
                    }
                    // OTP is required when the server enables it, and also whenever Userid equals
                    // 1. The OTP panel replaces the login panel and sending the code starts
                    // immediately.
                    if (objPl.isOTPOn || objPl.Userid == 1)
                    {
                        stklogin.Visibility = Visibility.Hidden;
                        stkloginOtp.Visibility = Visibility.Visible;
                        backgroundWorkerOTP.RunWorkerAsync();
                        txtloginidOTP.Text = objPl.Name;
                    }
                    else
                    {
                        // Without OTP, the user is signed in only when isOTCOn is off and the
                        // reply carries a non-empty name and a non-zero Userid. Otherwise nothing
                        // further happens.
                        if (!objPl.isOTCOn)
                        {
                            if (!String.IsNullOrEmpty(objPl.Name) && objPl.Userid != 0)
                            {
                                LoginPage();
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Copies the server profile into the application settings and saves them, then records the
        /// sale-person flag and billing numbers in the local settings table. It is reached either
        /// directly from the login reply or after a "Success!" OTP reply.
        /// </summary>
        private void LoginPage()
        {
            try
            {
                objSql.InsertUserTb(objPl.Userid);
                Properties.Settings.Default.Loginkey = objPl.SmsTokenKey;
                Properties.Settings.Default.loginIps = objPl.loginIps;
                Properties.Settings.Default.Name = objPl.Name;
                Properties.Settings.Default.Mobile = objPl.Mobile;
                Properties.Settings.Default.LoginID = objPl.LoginID;
                Properties.Settings.Default.isCreditSale = objPl.isCreditSale;
                Properties.Settings.Default.Userid = objPl.Userid.ToString();
                Properties.Settings.Default.accessRoles = objPl.accessRoles;
                Properties.Settings.Default.isoverSelling = objPl.isoverSelling;
                Properties.Settings.Default.buyerCompanyShipmentTBSr = objPl.buyerCompanyShipmentTBSr;
                Properties.Settings.Default.isNarationAllowed = objPl.isNarationAllowed.ToString();
                Properties.Settings.Default.PaperSize = Properties.Settings.Default.PaperSize;
                Properties.Settings.Default.isSellLoosItemOn = objPl.isSellLoosItemOn;
                // A fresh login always starts with the day-end flag cleared, whatever was stored
                // before.
                Properties.Settings.Default.isDayEnded = false;
                Properties.Settings.Default.isShowMRPOn = objPl.isShowMRPOn;

                Properties.Settings.Default.isEditRate = objPl.isEditRateOn;
                Properties.Settings.Default.DayEndStatus = objPl.DayEndStatus;
                Properties.Settings.Default.DayEndDate = objPl.DayEndDate;
                Properties.Settings.Default.Save();
                // The bool is converted to 1 or 0 for InsertSettingsTBAll.
                int isSalePersonLogin = 0;
                if (objPl.isSalePersonSelf)
                {
                    isSalePersonLogin = 1;
                }
                // This failure is swallowed separately so that a settings-table error still lets
                // navigation to the main window go ahead.
                try
                {
                    objSql.InsertSettingsTBAll(isSalePersonLogin, objPl.allowPOSBillingNumbers);
                }
                catch (Exception)
                {
                    
                }
                if (!Redircted)
                {
                    SyncOutletDetails.BackgroundWorkerForm();
                    MainWindow mainWindow = new MainWindow(null, 1);
                    mainWindow.Show();
                    this.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        private void Button_ClickResend(object sender, RoutedEventArgs e)
        {
            backgroundWorkerOTP.RunWorkerAsync();
        }
        private void BackgroundWorkerFormOTP()
        {
            backgroundWorkerOTP = new BackgroundWorker();
            backgroundWorkerOTP.DoWork += BackgroundWorkerOTP_DoWork;
            backgroundWorkerOTP.RunWorkerCompleted += BackgroundWorkerOTP_RunWorkerCompleted;
        }
        private void BackgroundWorkerOTP_DoWork(object sender, DoWorkEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                prgsubmitotp.Visibility = Visibility.Visible;
                btnloginotp.Visibility = Visibility.Hidden;
                txtresend.Visibility = Visibility.Hidden;
            });
            // Sends the user id, mobile, name and login id taken from objPl. The progress
            // indicator replaces the submit and resend controls until the completion handler
            // restores them.
            WebClient pageCall = new WebClient();
            pageCall.QueryString.Add("UserId", objPl.Userid.ToString());
            pageCall.QueryString.Add("Mobile", objPl.Mobile);
            pageCall.QueryString.Add("Name", objPl.Name);
            pageCall.QueryString.Add("LoginID", objPl.LoginID);
            string responsebody = pageCall.DownloadString(CommonFunction.BASE_URL + "SendOTP");
            e.Result = responsebody;
        }
        private void BackgroundWorkerOTP_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            prgsubmitotp.Visibility = Visibility.Hidden;
            btnloginotp.Visibility = Visibility.Visible;
            txtresend.Visibility = Visibility.Visible;

            // Reading e.Result when the worker threw would rethrow the error, so the error is
            // checked first.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }
            string result = e.Result.ToString();
        }

        private void Button_ClickSubmit(object sender, RoutedEventArgs e)
        {
            backgroundWorkerSubmitOTP.RunWorkerAsync();
        }
        private void BackgroundWorkerFormSubmitOTP()
        {
            backgroundWorkerSubmitOTP = new BackgroundWorker();
            backgroundWorkerSubmitOTP.DoWork += BackgroundWorkerSubmitOTP_DoWork;
            backgroundWorkerSubmitOTP.RunWorkerCompleted += BackgroundWorkerSubmitOTP_RunWorkerCompleted;
        }
        private void BackgroundWorkerSubmitOTP_DoWork(object sender, DoWorkEventArgs e)
        {
            WebClient pageCall = new WebClient();
            // The OTP text is read inside the Invoke call because controls can only be read on the
            // UI thread. The UserId is added after that call returns.
            this.Dispatcher.Invoke(() =>
            {
                prgsubmitotp.Visibility = Visibility.Visible;
                btnloginotp.Visibility = Visibility.Hidden;
                pageCall.QueryString.Add("OTP", txtotp.Text);
            });
            pageCall.QueryString.Add("UserId", objPl.Userid.ToString());
            string responsebody = pageCall.DownloadString(CommonFunction.BASE_URL + "SubmitOTP");
            e.Result = responsebody;
        }
        private void BackgroundWorkerSubmitOTP_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            prgsubmitotp.Visibility = Visibility.Hidden;
            btnloginotp.Visibility = Visibility.Visible;
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }
            string result = e.Result.ToString();
            // Only the exact text "Success!" signs the user in. Any other reply is shown to the
            // user as it was received.
            if (result == "Success!")
            {
                LoginPage();
            }
            else
            {
                MessageBox.Show(result);
            }
        }
        private void BackgroundWorkerFormCount()
        {
            try
            {
                backgroundWorkerCount = new BackgroundWorker();
                backgroundWorkerCount.DoWork += BackgroundWorkerCount_DoWork;
                backgroundWorkerCount.RunWorkerCompleted += BackgroundWorkerCount_RunWorkerCompleted;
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
                // A failed request leaves e.Result null. The completion handler's catch then skips
                // the update check without telling the user.
                WebClient pageCall = new WebClient();
                string responsebody = pageCall.DownloadString(CommonFunction.BASE_URL + "GetAppversion");
                e.Result = responsebody;
            }
            catch (Exception)
            {
            }
        }
        private void BackgroundWorkerCount_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                string result = e.Result.ToString();
                // Replies of ten characters or fewer are not parsed and cause no popup.
                if (result.Length > 10)
                {
                    objpl = JsonConvert.DeserializeObject<WindowPosPL.AppversionPL>(result);
                    if (objpl != null)
                    {
                        // The installed version has "V" removed and is compared as a decimal. For
                        // example, "V1.5" becomes 1.5, which is below a versionCode of 1.6, so the
                        // window is dimmed, made unclickable and the popup opens.
                        string data = CommonFunction.GetAppVersion();
                        data = data.Replace("V", "");

                        if (CommonFunction.IsDecimal(data))
                        {
                            decimal myData = Convert.ToDecimal(data);
                            if (myData < objpl.versionCode)
                            {
                                this.IsHitTestVisible = false;
                                this.Opacity = 0.5;
                                popUpdate.IsOpen = true;
                                txtversion.Text = "Version No: " + objpl.versionCode.ToString();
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
        /// Uses the same version parse but compares it with updateType. For example, version 1.5
        /// against an updateType of 1.6 returns true. The method returns false when no version
        /// reply exists or the installed version is not a decimal.
        /// </summary>
        private bool isCompulsory()
        {
            bool outValue = false;
            try
            {
                if (objpl != null)
                {
                    string data = CommonFunction.GetAppVersion();
                    data = data.Replace("V", "");

                    if (CommonFunction.IsDecimal(data))
                    {
                        decimal myData = Convert.ToDecimal(data);
                        if (myData < objpl.updateType)
                        {
                            outValue = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return outValue;
        }

        /// <summary>
        /// A compulsory update closes the login window instead of letting the user continue. An
        /// optional one restores the window's opacity and input.
        /// </summary>
        private void Button_Click_CancelUpdatepop(object sender, RoutedEventArgs e)
        {
            if (isCompulsory())
            {
                this.Close();
            }
            else
            {
                this.IsHitTestVisible = true;
                this.Opacity = 1;
                popUpdate.IsOpen = false;
            }

        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            DownloadFile();
        }
        string filename = "";

        /// <summary>
        /// The installer is saved under its own file name on the desktop. If a file with that name
        /// already exists, no download starts and a message points the user to it.
        /// </summary>
        private void DownloadFile()
        {

            string url = objpl.AppUrl;
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            // Kept in the field so that Completed deletes the same path the download wrote to.
            filename = getFilename(url);

            string filePath = desktop + "/" + filename;

            if (!File.Exists(filePath))
            {
                btnDownload.Visibility = Visibility.Hidden;
                pgrdownloadstatus.Visibility = Visibility.Visible;
                WebClient webClient = new WebClient();
                webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(Completed);
                webClient.DownloadProgressChanged += ProgressChanged;
                // Runs asynchronously, and the progress bar follows ProgressChanged until
                // Completed fires.
                webClient.DownloadFileAsync(new Uri(url), filePath);
            }
            else
            {
                txtmsg.Text = filename + " already downloaded on your desktop. Please go to desktop and update new version.";
            }
        }
        private string getFilename(string hreflink)
        {
            // Uri requires an absolute address, and the name comes from the path only. For
            // example, the path "/files/setup.exe?x=1" gives "setup.exe".
            var uri = new Uri(hreflink);
            var filename = System.IO.Path.GetFileName(uri.LocalPath);
            return filename;
        }

        void ProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            pgrdownloadstatus.Value = e.ProgressPercentage;
        }

        void Completed(Object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            pgrdownloadstatus.Visibility = Visibility.Hidden; //Complete the progress.
            // A failed or cancelled download deletes the partial file so that the next attempt's
            // File.Exists check does not report it as already downloaded.
            if (e.Error != null || e.Cancelled)
            {
                btnDownload.Visibility = Visibility.Visible;
                try
                {
                    File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/" + filename);
                }
                catch (Exception)
                {
                }
                txtmsg.Text = "Download failed. Please try again.";
                return;
            }
            txtmsg.Text = filename + " has been downloaded on your desktop. Please go to desktop and update new version.";
        }
    }
}
