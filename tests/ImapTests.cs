using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using MailKit;
using MailKit.Search;
using MimeKit;
using Xunit;

namespace ZenvoTec.Tests
{
    /// <summary>
    /// IMAP sign-in through IMAPLogin and migration into the IMAP account through both variants
    /// of DownloadMailboxFolder, on the local Dovecot of stubs/dovecot/start.sh (IMAP_HOST,
    /// IMAP_PORT, IMAP_USER and IMAP_PASSWORD override its defaults).
    /// </summary>
    public class ImapTests
    {
        private static readonly string Host = Environment.GetEnvironmentVariable("IMAP_HOST") ?? "127.0.0.1";
        private static readonly string Port = Environment.GetEnvironmentVariable("IMAP_PORT") ?? "10143";
        private static readonly string User = Environment.GetEnvironmentVariable("IMAP_USER") ?? "test@example.com";
        private static readonly string Password = Environment.GetEnvironmentVariable("IMAP_PASSWORD") ?? "secret";
        private static readonly Color Active = Color.FromArgb(66, 135, 245);

        /// <summary>
        /// A fresh application-data folder (where Mono puts ApplicationData) for the settings file.
        /// </summary>
        public ImapTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Ui.TempDir());
        }

        private static string SettingsFile(string accountType)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), "VENDORAPP", accountType + "imap-setting.ini");
        }

        /// <summary>
        /// Shows the login dialog as a caller sets it up.
        /// </summary>
        private static IMAPLogin Open(string server = null, string accountType = null)
        {
            IMAPLogin login = new IMAPLogin { SERVER = server, accout_type = accountType };
            login.Show();
            return login;
        }

        /// <summary>
        /// Types the account into the open dialog (security None) and clicks Login, which returns
        /// once the attempt has ended.
        /// </summary>
        private static void Login(IMAPLogin login, string user, string password, string port)
        {
            Ui.Field<TextBox>(login, "txtDomainName").Text = Host;
            Ui.Field<TextBox>(login, "txtusername").Text = user;
            Ui.Field<TextBox>(login, "txtGMailMigrationpassword").Text = password;
            Ui.Field<TextBox>(login, "textBoxPort").Text = port;
            Ui.Field<ComboBox>(login, "cmbSecurity").SelectedItem = "None";
            Ui.Click(login, "button1");
        }

        /// <summary>
        /// Name of the highlighted provider button.
        /// </summary>
        private static string Highlighted(IMAPLogin login)
        {
            return Ui.Field<SplitContainer>(login, "splitContainer1").Panel1.Controls.Cast<Control>().Single(c => c.BackColor == Active).Name;
        }

        /// <summary>
        /// A MailKit connection to the account, failing clearly when no server answers.
        /// </summary>
        private static MailKit.Net.Imap.ImapClient Connect()
        {
            using (TcpClient probe = new TcpClient())
            {
                try
                {
                    probe.Connect(Host, int.Parse(Port));
                }
                catch (SocketException ex)
                {
                    throw new InvalidOperationException("No IMAP server at " + Host + ":" + Port + "; start it with stubs/dovecot/start.sh", ex);
                }
            }
            MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient();
            client.Connect(Host, int.Parse(Port), MailKit.Security.SecureSocketOptions.None);
            client.Authenticate(User, Password);
            return client;
        }

        /// <summary>
        /// Empties the account: every folder but INBOX goes, INBOX loses its mail and nothing stays
        /// subscribed.
        /// </summary>
        private static void Reset()
        {
            using (MailKit.Net.Imap.ImapClient client = Connect())
            {
                foreach (IMailFolder folder in client.GetFolders(client.PersonalNamespaces[0]).OrderByDescending(f => f.FullName.Length))
                {
                    folder.Unsubscribe();
                    if (folder.FullName != "INBOX")
                    {
                        folder.Delete();
                    }
                }
                client.Inbox.Open(FolderAccess.ReadWrite);
                client.Inbox.AddFlags(client.Inbox.Search(SearchQuery.All), MessageFlags.Deleted, true);
                client.Inbox.Expunge();
                client.Disconnect(true);
            }
        }

        /// <summary>
        /// Load takes the host from SERVER, then from the settings file of its accout_type (plain
        /// password lines still load), and highlights the matching provider button; a provider
        /// button fills its host and header.
        /// </summary>
        [Fact]
        public void Opening_PicksHostAndProviderButton()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile("Dst")));
            File.WriteAllText(SettingsFile("Dst"), "EMAIL:-a@example.com\nPASSWORD:-abc!\nHOST:-imap.zoho.com\n");

            Ui.Run(() =>
            {
                IMAPLogin login = Open("Yahoo");
                Assert.Equal("imap.mail.yahoo.com", Ui.Field<TextBox>(login, "txtDomainName").Text);
                Assert.Equal("buttonYahooMail", Highlighted(login));

                Ui.Click(login, "buttonYandexMail");
                Assert.Equal("imap.yandex.ru", Ui.Field<TextBox>(login, "txtDomainName").Text);
                Assert.Equal("Login to Yandex Email Account", Ui.Field<Label>(login, "labelTop").Text);
                Assert.Equal("buttonYandexMail", Highlighted(login));

                login = Open("Yahoo", "Dst");
                Assert.Equal("imap.zoho.com", Ui.Field<TextBox>(login, "txtDomainName").Text);
                Assert.Equal("a@example.com", Ui.Field<TextBox>(login, "txtusername").Text);
                Assert.Equal("abc!", Ui.Field<TextBox>(login, "txtGMailMigrationpassword").Text);
                Assert.Equal("buttonZohoMail", Highlighted(login));
            });
        }

        /// <summary>
        /// Missing or malformed fields are named in a message box and a wrong password shows the
        /// server's reason; each time the dialog stays open and saves nothing. Cancel then closes
        /// it without adding an address.
        /// </summary>
        [Fact]
        public void Login_RefusedAttemptsStayOpen_CancelAddsNothing()
        {
            Connect().Dispose();

            Ui.Run(() =>
            {
                IMAPLogin login = Open();
                TextBox host = Ui.Field<TextBox>(login, "txtDomainName");
                Label status = Ui.Field<Label>(login, "labelprStatus");

                host.Text = "";
                Ui.Click(login, "button1");
                Login(login, "not-an-address", Password, Port);
                Login(login, User, Password, "");
                Assert.Equal(new[] { "Enter IMAP Address", "Enter a valid Email-address.", "Please Enter IMAP Port Address" }, Ui.MessageBoxes);
                Assert.Equal("---------------", status.Text);

                Login(login, User, "wrong", Port);
                Assert.Equal("Unable to connect to server : Authentication failed.", status.Text);
                Assert.False(login.connecting_thread);
                Assert.True(login.Visible);
                Assert.False(File.Exists(SettingsFile("")));

                Ui.Click(login, "button2");
                Assert.True(login.IsDisposed);
                Assert.Empty(login.MailBoxList);
            });
        }

        /// <summary>
        /// Good credentials list the folders, save the address, the protected password and the
        /// host, add the address, leave the client connected and close; reopening loads them back.
        /// </summary>
        [Fact]
        public void Login_WithGoodCredentials_SavesAndHandsOnTheClient()
        {
            Connect().Dispose();

            Ui.Run(() =>
            {
                IMAPLogin login = Open("GMAIL", "Src");
                Login(login, User, Password, Port);

                Assert.True(login.connecting_thread);
                Assert.True(login.IsDisposed);
                Assert.Equal(new List<string> { User }, login.MailBoxList);
                Assert.True(Ui.Field<MailKit.Net.Imap.ImapClient>(login.imap_client, "client").IsAuthenticated);
                login.imap_client.Dispose();

                string[] lines = File.ReadAllLines(SettingsFile("Src"));
                Assert.Equal("EMAIL:-" + User, lines[0]);
                Assert.Equal("HOST:-" + Host, lines[2]);
                byte[] stored = Convert.FromBase64String(lines[1].Substring("PASSWORD:-".Length));
                Assert.Equal(Password, Encoding.UTF8.GetString(ProtectedData.Unprotect(stored, null, DataProtectionScope.CurrentUser)));

                login = Open("GMAIL", "Src");
                Assert.Equal(User, Ui.Field<TextBox>(login, "txtusername").Text);
                Assert.Equal(Password, Ui.Field<TextBox>(login, "txtGMailMigrationpassword").Text);
                Assert.Equal(Host, Ui.Field<TextBox>(login, "txtDomainName").Text);
            });
        }

        /// <summary>
        /// With a signed-in IMAP destination the IMAP row comes first and checked, and Migrate Now
        /// creates each checked folder level by level with the server's delimiter, subscribes it
        /// and appends its mail.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void MigrationIntoImap_CopiesFoldersAndMail(int variant)
        {
            Reset();
            string root = SampleStore.Create();
            string deep = Path.Combine(root, SampleStore.Mailbox, "Archive", "2025");
            Directory.CreateDirectory(deep);
            File.WriteAllText(Path.Combine(deep, "..", ".folderclass"), "IPF.Note");
            File.WriteAllText(Path.Combine(deep, ".folderclass"), "IPF.Note");
            File.Copy(Path.Combine(root, SampleStore.Mailbox, "Inbox", "Sub", "1.eml"), Path.Combine(deep, "1.eml"));

            Ui.Run(() =>
            {
                IMAPLogin login = Open();
                Login(login, User, Password, Port);
                Assert.True(login.connecting_thread);

                dynamic form = SampleStore.Dialog(variant, root);
                form.destination_connecting_thread = true;
                form.destination_imap_client = login.imap_client;
                form.destination_defaultusername = login.email_address;
                form.destination_MailBoxList = login.MailBoxList;
                form.Show();

                BrightIdeasSoftware.ObjectListView options = Ui.Field<BrightIdeasSoftware.ObjectListView>(form, "objectListView1");
                Assert.Equal("IMAP", ((ZenvoTec.Download.ExportDataOption)((BrightIdeasSoftware.OLVListItem)options.Items[0]).RowObject).ExportOption);
                Assert.True(options.Items[0].Checked);
                Assert.Equal("Migrate Now", Ui.Field<Button>(form, "buttonDownloadNow").Text);

                Ui.Click(form, "buttonDownloadNow");
                Ui.WaitForMessage("completed");
                login.imap_client.Dispose();
            });

            using (MailKit.Net.Imap.ImapClient client = Connect())
            {
                Func<IMailFolder, string[]> subjects = folder =>
                {
                    folder.Open(FolderAccess.ReadOnly);
                    return folder.Fetch(0, -1, MessageSummaryItems.Envelope).Select(m => m.Envelope.Subject).OrderBy(s => s).ToArray();
                };
                string[] all = client.GetFolders(client.PersonalNamespaces[0]).Select(f => f.FullName).ToArray();
                string[] subscribed = client.GetFolders(client.PersonalNamespaces[0], true).Select(f => f.FullName).ToArray();
                Assert.Equal(new[] { "Archive", "Archive/2025", "Calendar", "Contacts", "INBOX", "INBOX/Sub" }, all.OrderBy(n => n, StringComparer.Ordinal));
                // The empty Archive is only made as a level of Archive/2025, and only migrated
                // folders are subscribed.
                Assert.Equal(all.Where(n => n != "Archive").OrderBy(n => n), subscribed.OrderBy(n => n));
                Assert.Equal(new[] { "Hello one", "Hello two" }, subjects(client.Inbox));
                Assert.Equal(new[] { "Sub mail" }, subjects(client.GetFolder("INBOX/Sub")));
                Assert.Equal(new[] { "Sub mail" }, subjects(client.GetFolder("Archive/2025")));
                Assert.Contains("Third body", client.GetFolder("Archive/2025").GetMessage(0).TextBody);
                // Calendar items and contacts go up as messages carrying them.
                Assert.Equal(new[] { "Planning meeting" }, subjects(client.GetFolder("Calendar")));
                Assert.Equal(new[] { "Dana Smith" }, subjects(client.GetFolder("Contacts")));
                Assert.Contains("FN:Dana Smith", client.GetFolder("Contacts").GetMessage(0).BodyParts.OfType<TextPart>().Single().Text);
            }
        }
    }
}
