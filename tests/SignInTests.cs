using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Identity.Client;
using Xunit;
using ZenvoTec.Download;
using ZenvoTec.Example;
using MainDialog = ZenvoTec.Download.DownloadMailboxFolder;

namespace ZenvoTec.Tests
{
    /// <summary>
    /// Office 365 sign-in as DownloadMailboxFolder uses it: the token check on every exported
    /// item, the refresh button and the help link. Microsoft's sign-in service can't be reached
    /// here, so every renewal fails: MSAL's fresh token cache holds no refresh token for the
    /// account.
    /// </summary>
    public class SignInTests
    {
        private const string Target = "target@example.com";

        private class Account : IAccount
        {
            public Account(string username)
            {
                Username = username;
            }

            public string Username { get; }
            public string Environment => "login.microsoftonline.com";
            public AccountId HomeAccountId => new AccountId(Username, Username, "tenant");
        }

        /// <summary>
        /// Sign-in data as the caller keeps it after a sign-in whose token expires in minutesLeft.
        /// </summary>
        private static AccessParameters Login(string loginType, string mailbox, double minutesLeft, ExchangeService service)
        {
            DateTimeOffset expiry = DateTimeOffset.Now.AddMinutes(minutesLeft);
            return new AccessParameters
            {
                _login_type = loginType,
                ClientId = Guid.NewGuid().ToString(),
                exservices = service,
                currentmailbox = mailbox,
                session_expire_time = expiry,
                authResult = new AuthenticationResult("token", false, mailbox, expiry, expiry, "tenant", new Account(mailbox), null, AccessParameters.Scopes, Guid.Empty),
            };
        }

        /// <summary>
        /// The main dialog on the sample mailbox, set up as the example program does.
        /// </summary>
        private static MainDialog Open(string root)
        {
            return SampleStore.Dialog(1, root);
        }

        /// <summary>
        /// Every text labelTokan shows from now on.
        /// </summary>
        private static List<string> Watch(Form form)
        {
            List<string> shown = new List<string>();
            Label label = Ui.Field<Label>(form, "labelTokan");
            label.TextChanged += (s, e) => { lock (shown) { shown.Add(label.Text); } };
            return shown;
        }

        private static bool Has(List<string> shown, Func<string, bool> match, int count = 1)
        {
            lock (shown)
            {
                return shown.Count(match) >= count;
            }
        }

        /// <summary>
        /// Migrates the sample mailbox into another store's mailbox with the source signed in by
        /// a login of loginType whose token expires in minutesLeft; check gets the form, the login
        /// and labelTokan's texts.
        /// </summary>
        private static void Migrate(string loginType, double minutesLeft, Action<MainDialog, AccessParameters, List<string>> check)
        {
            Ui.Run(() =>
            {
                MainDialog form = Open(SampleStore.Create());
                form.destination_connecting_thread = true;
                form.destination_exservices = Program.Connect(SampleStore.Create(Target), Target);
                form.destination_defaultusername = Target;
                AccessParameters login = Login(loginType, SampleStore.Mailbox, minutesLeft, form.exservices);
                form._access_paramiter = login;
                List<string> shown = Watch(form);
                form.Show();
                Ui.Click(form, "buttonDownloadNow");
                Ui.WaitForMessage("completed");
                check(form, login, shown);
            });
        }

        /// <summary>
        /// A login that is not "MFA" is left alone on every item, even five minutes from expiry.
        /// </summary>
        [Fact]
        public void NonMfaLoginIsNotRenewed()
        {
            Migrate("Password", 5, (form, login, shown) =>
            {
                Application.DoEvents();
                Assert.Empty(shown);
                Assert.Equal("token", login.authResult.AccessToken);
            });
        }

        /// <summary>
        /// An hour from expiry nothing is renewed; each item shows the mailbox, the expiry and the
        /// minutes left.
        /// </summary>
        [Fact]
        public void TokenFarFromExpiryShowsExpiryLine()
        {
            Migrate("MFA", 60, (form, login, shown) =>
            {
                string text = Ui.Field<Label>(form, "labelTokan").Text;
                string prefix = SampleStore.Mailbox + " Tokan Expire Time : " + login.session_expire_time.LocalDateTime + " (Minute :";
                Assert.StartsWith(prefix, text);
                double minutes = double.Parse(text.Substring(prefix.Length).TrimEnd(')'), CultureInfo.CurrentCulture);
                Assert.InRange(minutes, 59, 60);
                Assert.DoesNotContain(shown, t => t.StartsWith("Please wait"));
            });
        }

        /// <summary>
        /// Under 10 minutes from expiry each item renews, and the failed renewal is shown as the
        /// code's MSAL error; the kept result stays.
        /// </summary>
        [Fact]
        public void TokenNearExpiryEndsInRenewalError()
        {
            Migrate("MFA", 5, (form, login, shown) =>
            {
                Ui.WaitUntil(() => Has(shown, t => t.StartsWith("Error acquiring access token: ")));
                Assert.Equal("Please wait -- refresh access token", shown[0]);
                Assert.Equal("token", login.authResult.AccessToken);
            });
        }

        /// <summary>
        /// The refresh button renews the source and the destination however far from expiry.
        /// </summary>
        [Fact]
        public void RefreshButtonRenewsSourceAndDestination()
        {
            Ui.Run(() =>
            {
                string root = SampleStore.Create();
                MainDialog form = Open(root);
                form._access_paramiter = Login("MFA", SampleStore.Mailbox, 60, form.exservices);
                form.destination_exservices = Program.Connect(root, Target);
                form.destination_access_paramiter = Login("MFA", Target, 60, form.destination_exservices);
                List<string> shown = Watch(form);
                form.Show();

                Ui.Click(form, "button16");

                Ui.WaitUntil(() => Has(shown, t => t.StartsWith("Error acquiring access token: "), 2)
                    && Has(shown, t => t.StartsWith(SampleStore.Mailbox + " Tokan Expire Time : "))
                    && Has(shown, t => t.StartsWith(Target + " Tokan Expire Time : ")));
            });
        }

        /// <summary>
        /// Without a service the refresh button signs in afresh and blocks the UI thread on it;
        /// the sign-in must not need that thread, so it ends at once in the code's error box.
        /// </summary>
        [Fact]
        public void FullSignInOnTheUiThreadEndsInErrorBox()
        {
            Ui.Run(() =>
            {
                MainDialog form = Open(SampleStore.Create());
                AccessParameters login = Login("MFA", SampleStore.Mailbox, 60, null);
                login._delete_action = true;
                form._access_paramiter = login;
                form.Show();
                // Should the sign-in wait for this thread, a watchdog breaks the deadlock.
                Thread ui = Thread.CurrentThread;
                new Thread(() => { Thread.Sleep(20000); ui.Interrupt(); }) { IsBackground = true }.Start();

                Ui.Click(form, "button16");

                Ui.WaitUntil(() => { lock (Ui.MessageBoxes) { return Ui.MessageBoxes.Count > 0; } }, 20000);
                Assert.DoesNotContain("interrupted", Ui.MessageBoxes[0]);
                Assert.Null(login.exservices);
            });
        }

        /// <summary>
        /// The help button hands the help page's address to Process.Start, and the dialog
        /// stays open when nothing can open it.
        /// </summary>
        [Fact]
        public void HelpButtonOpensHelpPage()
        {
            const string page = "https://www.vendor.example/setting/disable-ews-throttling-in-exchange-online.html";
            string dir = Ui.TempDir();
            string log = Path.Combine(dir, "opened");
            string path = Environment.GetEnvironmentVariable("PATH");

            // Mono 6.8 runs Process.Start(url) as a program looked up on PATH (its xdg-open
            // fallback fails), so a script at <dir>/https:/... stands in for the browser.
            string browser = Path.Combine(dir, page.Replace("//", "/"));
            Directory.CreateDirectory(Path.GetDirectoryName(browser));
            File.WriteAllText(browser, "#!/bin/sh\necho \"$0\" > '" + log + "'\n");
            Process.Start("chmod", "+x '" + browser + "'").WaitForExit();

            try
            {
                Ui.Run(() =>
                {
                    Form form = Open(SampleStore.Create());
                    form.Show();
                    // With no browser, Process.Start fails and the dialog stays open.
                    Ui.Click(form, "button15");
                    Assert.False(form.IsDisposed);
                    Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
                    Ui.Click(form, "button15");
                    Ui.WaitUntil(() => File.Exists(log) && File.ReadAllText(log).Length > 0);
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }

            Assert.Equal(Path.Combine(dir, page), File.ReadAllText(log).Trim());
        }
    }
}
