/*
 * Runs the IMAP login dialog. Load picks a host from SERVER or from the saved settings file and
 * highlights the matching provider button. The Login click checks the fields, then starts a
 * BackgroundWorker that builds the ImapClient and lists folders. The UI thread waits until that
 * worker sets connecting_thread or errormessage, the only state the two threads share for this
 * handshake. On success it saves the email, a DPAPI-protected password and the host, adds the
 * address to MailBoxList and closes, leaving imap_client, email_address and MailBoxList for the
 * caller to read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Aspose.Email.Mapi;
using Microsoft.Win32;
using System.Management;

namespace ZenvoTec
{
    public partial class IMAPLogin : System.Windows.Forms.Form
    {
        /// <summary>
        /// A fresh worker is created on every Login click, so each attempt gets its own DoWork
        /// subscription.
        /// </summary>
        BackgroundWorker bwloginproccess;
        /// <summary>
        /// Assigned by bw_DoWork; once a login succeeds this client has already listed folders with
        /// the entered host, port, credentials and security mode.
        /// </summary>
        public Aspose.Email.Clients.Imap.ImapClient imap_client { get; set; }
        public string imap_address { get; set; }
        /// <summary>
        /// Put in front of the settings file name in Load, so each value keeps its own saved login;
        /// null adds nothing and leaves the plain file name.
        /// </summary>
        public string accout_type { get; set; }
        public string usertype { get; set; }
        /// <summary>
        /// Becomes non-empty when the worker fails, which ends the wait loop in button1_Click;
        /// cleared before each attempt.
        /// </summary>
        string errormessage = "";
        public string email_address { get; set; }
        /// <summary>
        /// Set true by the worker only after ListFolders returns without error; reset to false at
        /// the start of each attempt.
        /// </summary>
        public bool connecting_thread { get; set; }
        /// <summary>
        /// Replaced by the server's own spelling of the inbox folder when the folder list holds a
        /// name whose lowercase form is "inbox".
        /// </summary>
        string rootFolder = "Inbox";
        /// <summary>
        /// Created in Load, so button1_Click's Add depends on Load having run first.
        /// </summary>
        public System.Collections.Generic.List<string> MailBoxList { get; set; }
        Aspose.Email.Clients.Imap.ImapFolderInfoCollection folderInfoColl;
        /// <summary>
        /// Colours that ColorChangeSelectedTab applies to the selected provider button and to the
        /// other buttons.
        /// </summary>
        private Color ActiveColor = Color.FromArgb(66, 135, 245);
        private Color LeaveColor = Color.FromArgb(232, 239, 250);
        public string box_title { get; set; }
        /// <summary>
        /// Key read once in Load to pick the starting host; null or an unmatched value falls
        /// through to the default branch.
        /// </summary>
        public string SERVER { get; set; }
        /// <summary>
        /// Relative name until Load replaces it with a full path under the roaming AppData folder.
        /// </summary>
        string settingPath = "imap-setting.ini";


        public IMAPLogin()
        {
            InitializeComponent();
        }


        private bool IsValidEmail(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks each field in turn, stopping at the first failure with a message and focus on
        /// that field. The port is only checked for being non-empty here; a non-numeric port fails
        /// later in the worker and shows up as a connection error.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtDomainName.Text))
            {
                MessageBox.Show("Enter IMAP Address");
                txtDomainName.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtusername.Text))
            {
                MessageBox.Show("Enter Email-address");
                txtusername.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtGMailMigrationpassword.Text))
            {
                MessageBox.Show("Enter Password");
                txtGMailMigrationpassword.Focus();
                return;
            }
            if (!IsValidEmail(txtusername.Text))
            {
                MessageBox.Show("Enter a valid Email-address.");
                txtusername.Focus();
                return;
            }
            if (string.IsNullOrEmpty(cmbSecurity.Text))
            {
                MessageBox.Show("Select Security Options.");
                cmbSecurity.Focus();
                return;
            }
            if (string.IsNullOrEmpty(textBoxPort.Text))
            {
                MessageBox.Show("Please Enter IMAP Port Address");
                textBoxPort.Focus();
                return;
            }

            email_address = txtusername.Text;
            // Cleared so that a message from an earlier failed attempt does not end the wait loop
            // at once.
            errormessage = "";
            bwloginproccess = new BackgroundWorker();
            bwloginproccess.WorkerReportsProgress = true;
            bwloginproccess.WorkerSupportsCancellation = true;
            bwloginproccess.DoWork += new DoWorkEventHandler(bw_DoWork);
            // The worker was created on the line above and not yet started, so it is never busy at
            // this point.
            if (!bwloginproccess.IsBusy)
            {
                bwloginproccess.RunWorkerAsync();
            }
            // Pumps the message queue every 100 ms so the worker's Invoke calls onto the UI thread
            // can run. Without DoEvents the worker would block in Invoke and neither flag would
            // ever change.
            while (!connecting_thread && string.IsNullOrEmpty(errormessage))
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            // On failure nothing is saved and the dialog stays open, with the error shown in
            // labelprStatus.
            if (connecting_thread)
            {
                // Write errors are swallowed, so a failed save never blocks a login that already
                // succeeded.
                try
                {
                    // One "KEY:-value" line per field; Load strips these same prefixes when
                    // reading the file back.
                    string message = "";
                    message += "EMAIL:-" + txtusername.Text + Environment.NewLine;
                    message += "PASSWORD:-" + ProtectPassword(txtGMailMigrationpassword.Text) + Environment.NewLine;
                    message += "HOST:-" + txtDomainName.Text + Environment.NewLine;
                    File.WriteAllText(settingPath, message);
                }
                catch
                { }
                MailBoxList.Add(txtusername.Text);
                this.Close();
            }

        }

        /// <summary>
        /// Encodes the text as UTF-8, encrypts it with DPAPI in CurrentUser scope and no extra
        /// entropy, then Base64-encodes it so it fits on one text line. Only the same Windows user
        /// can decrypt it.
        /// </summary>
        private static string ProtectPassword(string password)
        {
            byte[] data = System.Text.Encoding.UTF8.GetBytes(password);
            return Convert.ToBase64String(ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Reverses ProtectPassword. If the text is not Base64 (for example "abc!", where '!' is
        /// not a Base64 character) or DPAPI cannot decrypt it, the stored text is returned
        /// unchanged. This means a plain-text password line still loads.
        /// </summary>
        private static string UnprotectPassword(string stored)
        {
            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser);
                return System.Text.Encoding.UTF8.GetString(data);
            }
            catch (FormatException)
            {
                return stored;
            }
            catch (CryptographicException)
            {
                return stored;
            }
        }

        /// <summary>
        /// Splits AppendPath on backslashes, drops empty pieces and combines the rest one at a
        /// time. For example, "C:\A" with "\B\\c.ini" gives "C:\A\B\c.ini". Passing "\B" to
        /// Path.Combine directly would count as rooted and discard sourcePath. Forward slashes are
        /// not split.
        /// </summary>
        string PathCombine(string sourcePath, string AppendPath)
        {
            string finalPath = sourcePath;
            string[] array = AppendPath.Split('\\');
            foreach (string scoureItem in array)
            {
                if (!string.IsNullOrEmpty(scoureItem))
                {
                    finalPath = Path.Combine(finalPath, scoureItem);
                }
            }
            return finalPath;
        }

        /// <summary>
        /// Runs on the worker thread. Every read of a control and every status update goes through
        /// button1.Invoke, because WinForms controls must only be touched on the thread that
        /// created them.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            connecting_thread = false;
            // Overwritten from cmbSecurity in whichever branch below runs.
            string secuirty_type = "Auto";

            try
            {

                if (this.button1.InvokeRequired)
                {
                    this.button1.Invoke(new MethodInvoker(() =>
                    {
                        secuirty_type = cmbSecurity.Text;
                        // A client left by an earlier attempt is closed before it is replaced.
                        if (imap_client != null) imap_client.Dispose();
                        imap_client = new Aspose.Email.Clients.Imap.ImapClient();
                        imap_client.Host = txtDomainName.Text;
                        imap_client.Username = txtusername.Text;
                        imap_client.Password = txtGMailMigrationpassword.Text;
                        // int.Parse throws for a non-numeric or out-of-range port, for example
                        // "99999999999". Control.Invoke rethrows that exception on this thread,
                        // and the outer catch turns it into an error message.
                        imap_client.Port = int.Parse(textBoxPort.Text);
                    }));
                }
                else
                {
                    secuirty_type = cmbSecurity.Text;
                    if (imap_client != null) imap_client.Dispose();
                    imap_client = new Aspose.Email.Clients.Imap.ImapClient();
                    imap_client.Host = txtDomainName.Text;
                    imap_client.Username = txtusername.Text;
                    imap_client.Password = txtGMailMigrationpassword.Text;
                    imap_client.Port = int.Parse(textBoxPort.Text);
                }

                //authentication mode
                if (secuirty_type == "Auto")
                {
                    imap_client.SecurityOptions = SecurityOptions.Auto;
                }
                else if (secuirty_type == "None")
                {
                    imap_client.SecurityOptions = SecurityOptions.None;
                }
                else if (secuirty_type == "SSLAuto")
                {
                    imap_client.SecurityOptions = SecurityOptions.SSLAuto;
                }
                else if (secuirty_type == "SSLExplicit")
                {
                    imap_client.SecurityOptions = SecurityOptions.SSLExplicit;
                }
                else if (secuirty_type == "SSLImplicit")
                {
                    imap_client.SecurityOptions = SecurityOptions.SSLImplicit;
                }
                else
                {
                    imap_client.SecurityOptions = SecurityOptions.Auto;
                }
                try
                {
                    if (this.button1.InvokeRequired)
                    {
                        this.button1.Invoke(new MethodInvoker(() =>
                        {
                            this.labelprStatus.Text = "Please wait connecting to server";
                        }));
                    }
                    else
                    {
                        this.labelprStatus.Text = "Please wait connecting to server";
                    }
                    // The first call that talks to the server. Any failure from it lands in the
                    // catch below, so a returned folder list is what counts as a successful login.
                    folderInfoColl = imap_client.ListFolders();
                    if (folderInfoColl.Count > 0)
                    {
                        // Compares names in lowercase; if several folders match, the last one in
                        // the list wins.
                        foreach (Aspose.Email.Clients.Imap.ImapFolderInfo folderInfo in folderInfoColl)
                        {
                                if (folderInfo.Name.ToLower() == "inbox")
                                {
                                    rootFolder = folderInfo.Name;
                                }
                        }
                    }
                    if (this.button1.InvokeRequired)
                    {
                        this.button1.Invoke(new MethodInvoker(() =>
                        {
                            this.labelprStatus.Text = "Connected to server successfully";

                        }));
                    }
                    else
                    {
                        this.labelprStatus.Text = "Connected to server successfully";

                    }
                    // Set last, after the success status is shown, so the UI loop only leaves once
                    // the label already reads as connected.
                    connecting_thread = true;
                }
                catch (System.Exception ex)
                {
                    if (this.button1.InvokeRequired)
                    {
                        this.button1.Invoke(new MethodInvoker(() =>
                        {
                            // errormessage is written on the UI thread through Invoke, so the wait
                            // loop sees it non-empty and stops waiting.
                            this.errormessage = ex.Message;
                            this.labelprStatus.Text = "Unable to connect to server : " + ex.Message;
                        }));
                    }
                    else
                    {
                        this.errormessage = ex.Message;
                        this.labelprStatus.Text = "Unable to connect to server : " + ex.Message;
                    }

                    connecting_thread = false;
                }
            }
            catch (System.Exception ex)
            {
                // Catches failures from setting up the client, such as a bad port, and reports
                // them exactly as a connection failure.
                if (this.button1.InvokeRequired)
                {
                    this.button1.Invoke(new MethodInvoker(() =>
                    {
                        this.errormessage = ex.Message;
                        this.labelprStatus.Text = "Unable to connect to server : " + ex.Message;
                    }));
                }
                else
                {
                    this.errormessage = ex.Message;
                    this.labelprStatus.Text = "Unable to connect to server : " + ex.Message;
                }

                connecting_thread = false;
            }
        }

        /// <summary>
        /// Order matters. MailBoxList and the default security option (index 0 = Auto) come first,
        /// then SERVER picks a host and button, and finally a saved settings file can overwrite the
        /// email, password, host and highlight.
        /// </summary>
        private void IMAPLogin_Load(object sender, EventArgs e)
        {
            MailBoxList = new List<string>();
            cmbSecurity.SelectedIndex = 0;
            if (!string.IsNullOrEmpty(box_title))
            {
                this.Text = box_title;
            }

            if (SERVER == "GMAIL")
            {
                this.imap_address = "imap.gmail.com";
                ColorChangeSelectedTab(buttonGmail);
            }
            else if (SERVER == "Yahoo")
            {
                this.imap_address = "imap.mail.yahoo.com";
                ColorChangeSelectedTab(buttonYahooMail);
            }
            else if (SERVER == "Yandex")
            {
                this.imap_address = "imap.yandex.ru";
                ColorChangeSelectedTab(buttonYandexMail);
            }
            else if (SERVER == "HotMail")
            {
                this.imap_address = "outlook.office365.com";
                ColorChangeSelectedTab(buttonOthers);
            }
            else if (SERVER == "GoDaddy")
            {
                this.imap_address = "imap.secureserver.net";
                ColorChangeSelectedTab(buttonGodadday);
            }
            else if (SERVER == "Zoho")
            {
                this.imap_address = "imap.zoho.com";
                ColorChangeSelectedTab(buttonZohoMail);
            }
            else if (SERVER == "Hostinger")
            {
                this.imap_address = "imap.titan.email";
                ColorChangeSelectedTab(buttonHostinger);
            }
            else if (SERVER == "AOL")
            {
                this.imap_address = "imap.aol.com";
                ColorChangeSelectedTab(buttonAOL);
            }
            else
            {
                this.imap_address = "imap.gmail.com";
                ColorChangeSelectedTab(buttonGmail);
            }

            if (!string.IsNullOrEmpty(this.imap_address))
            {

                txtDomainName.Text = this.imap_address;
            }
            else
            {
                txtDomainName.Text = "imap.gmail.com";

            }


            // Any error while locating or reading the settings is swallowed, leaving the values
            // chosen from SERVER in place.
            try
            {


                string appPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                // Settings live in a VENDORAPP folder under roaming AppData, which is created on
                // first use.
                appPath = PathCombine(appPath, "VENDORAPP");
                if (!Directory.Exists(appPath))
                {
                    Directory.CreateDirectory(appPath);
                }
                // For example, an accout_type of "Src" gives the file name "Srcimap-setting.ini".
                settingPath = PathCombine(appPath, accout_type + "imap-setting.ini");

                if (File.Exists(settingPath))
                {
                    string[] lines = File.ReadAllLines(settingPath);
                    foreach (string line in lines)
                    {
                        if (!string.IsNullOrEmpty(line))
                        {
                            // Every line is tested against all three keys; the matching prefix is
                            // removed with Replace and the rest is trimmed.
                            if (line.Contains("EMAIL"))
                            {
                                this.txtusername.Text = line.Replace("EMAIL:-", "").Trim();
                            }

                            if (line.Contains("PASSWORD"))
                            {
                                // Goes through UnprotectPassword, so both DPAPI-protected and
                                // plain-text values fill the box.
                                this.txtGMailMigrationpassword.Text = UnprotectPassword(line.Replace("PASSWORD:-", "").Trim());
                            }
                            if (line.Contains("HOST"))
                            {
                                // Highlights the provider button whose host matches the saved host
                                // exactly; any other host highlights the first provider button.
                                this.txtDomainName.Text = line.Replace("HOST:-", "").Trim();
                                if (txtDomainName.Text == "imap.gmail.com")
                                {
                                    ColorChangeSelectedTab(buttonGmail);
                                }
                                else if (txtDomainName.Text == "imap.mail.yahoo.com")
                                {
                                    ColorChangeSelectedTab(buttonYahooMail);
                                }
                                else if (txtDomainName.Text == "imap.yandex.ru")
                                {
                                    ColorChangeSelectedTab(buttonYandexMail);
                                }
                                else if (txtDomainName.Text == "imap.rediffmailpro.com")
                                {
                                    ColorChangeSelectedTab(buttonRediffMail);
                                }
                                else if (txtDomainName.Text == "imap.zoho.com")
                                {
                                    ColorChangeSelectedTab(buttonZohoMail);
                                }
                                else if (txtDomainName.Text == "imap.secureserver.net")
                                {
                                    ColorChangeSelectedTab(buttonGodadday);
                                }
                                else if (txtDomainName.Text == "outlook.office365.com")
                                {
                                    ColorChangeSelectedTab(buttonOutlook);
                                }
                                else if (txtDomainName.Text == "outlook.office365.com")
                                {
                                    ColorChangeSelectedTab(buttonOutlook);
                                }
                                else if (txtDomainName.Text == "imap.aol.com")
                                {
                                    ColorChangeSelectedTab(buttonAOL);
                                }
                                else if (txtDomainName.Text == "imap.titan.email")
                                {
                                    ColorChangeSelectedTab(buttonHostinger);
                                }
                                else
                                {
                                    ColorChangeSelectedTab(buttonGmail);
                                }

                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets errormessage to a non-empty value and closes without touching MailBoxList, so the
        /// caller finds no address added.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            this.errormessage = "Cancel";
            this.Close();
        }

        /// <summary>
        /// Walks every control in the left panel of the split container, which holds the provider
        /// buttons. The one passed in gets ActiveColor with white text; all others get LeaveColor,
        /// black text and no background image.
        /// </summary>
        private void ColorChangeSelectedTab(Control ctl)
        {
            foreach (Control control in this.splitContainer1.Panel1.Controls)
            {
                if (control == ctl)
                {
                    control.BackColor = ActiveColor;
                    control.ForeColor = Color.White;
                }
                else
                {
                    control.BackColor = LeaveColor;
                    control.ForeColor = Color.Black;
                    try
                    {
                        control.BackgroundImage = null;
                    }
                    catch
                    {
                    }
                }

            }

        }

        /// <summary>
        /// Each provider handler follows the same pattern: highlight its button, fill in its host,
        /// then set the header text. Refresh repaints the header at once, and port and security
        /// stay as the user left them.
        /// </summary>
        private void buttonGmail_Click(object sender, EventArgs e)
        {
            ColorChangeSelectedTab(buttonGmail);
            txtDomainName.Text = "imap.gmail.com";
            this.labelTop.Text = "Login to Gmail/G-suite Email Account";
            this.labelTop.Refresh();
        }

        private void buttonYahooMail_Click(object sender, EventArgs e)
        {
            ColorChangeSelectedTab(buttonYahooMail);
            txtDomainName.Text = "imap.mail.yahoo.com";
            this.labelTop.Text = "Login to Yahoo! Mail Email Account";
            this.labelTop.Refresh();
        }

        private void buttonYandexMail_Click(object sender, EventArgs e)
        {
            ColorChangeSelectedTab(buttonYandexMail);
            txtDomainName.Text = "imap.yandex.ru";
            this.labelTop.Text = "Login to Yandex Email Account";
            this.labelTop.Refresh();
        }

        /// <summary>
        /// Its host is also one of those Load recognises when it highlights the button for a saved
        /// host.
        /// </summary>
        private void buttonRediffMail_Click(object sender, EventArgs e)
        {
            ColorChangeSelectedTab(buttonRediffMail);
            txtDomainName.Text = "imap.rediffmailpro.com";
            this.labelTop.Text = "Login to Rediff Mail Email Account";
            this.labelTop.Refresh();
        }

        private void buttonZohoMail_Click(object sender, EventArgs e)
        {
            ColorChangeSelectedTab(buttonZohoMail);
            txtDomainName.Text = "imap.zoho.com";
            this.labelTop.Text = "Login to Zoho Mail Email Account";
            this.labelTop.Refresh();
        }

        private void buttonGodadday_Click(object sender, EventArgs e)
        {
            ColorChangeSelectedTab(buttonGodadday);
            txtDomainName.Text = "imap.secureserver.net";
            this.labelTop.Text = "Login to Godaddy Email Account";
            this.labelTop.Refresh();
        }

        private void buttonOutlook_Click(object sender, EventArgs e)
        {
            ColorChangeSelectedTab(buttonOutlook);
            txtDomainName.Text = "outlook.office365.com";
            this.labelTop.Text = "Login to Outlook Email Account";
            this.labelTop.Refresh();
        }

        private void buttonHostinger_Click(object sender, EventArgs e)
        {
            ColorChangeSelectedTab(buttonHostinger);
            txtDomainName.Text = "imap.titan.email";
            this.labelTop.Text = "Login to Hostinger Email Account";
            this.labelTop.Refresh();
        }

        /// <summary>
        /// Fills in a fixed host like the other handlers; the server box stays editable, so any
        /// IMAP host can be typed over it.
        /// </summary>
        private void buttonOthers_Click(object sender, EventArgs e)
        {
            ColorChangeSelectedTab(buttonOthers);
            txtDomainName.Text = "imap.hostgator.com";
            this.labelTop.Text = "Login to Imap Email Account";
            this.labelTop.Refresh();
        }

        /// <summary>
        /// Same pattern as the other provider handlers, for the last button in the left panel.
        /// </summary>
        private void buttonAOL_Click(object sender, EventArgs e)
        {
            ColorChangeSelectedTab(buttonAOL);
            txtDomainName.Text = "imap.aol.com";
            this.labelTop.Text = "Login to AOL Email Account";
            this.labelTop.Refresh();
        }

    }
}
