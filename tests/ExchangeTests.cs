/*
 * Drives the DownloadMailboxFolder dialogs, both variants picked through SampleStore.Dialog, over
 * a mailbox store kept as directories under a temporary root, and then checks the files they leave
 * behind. Each mailbox is a directory under that root. Each folder holds a .folderclass file with
 * its class and its items as .eml, .vcf or .ics files. Every test builds a fresh root with
 * SampleStore.Create and does its form work inside Ui.Run. The Ui helpers click buttons, answer
 * the next folder browse and block until a message containing "completed" appears, so the file
 * checks run only after a job has finished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrightIdeasSoftware;
using MimeKit;
using Xunit;
using ZenvoTec.Download;
using ZenvoTec.Example;

namespace ZenvoTec.Tests
{
    /// <summary>
    /// The Exchange jobs of DownloadMailboxFolder (both variants) over the stand-in Exchange
    /// store: reading the source mailbox into the cache, and migrating into a chosen mailbox.
    /// </summary>
    public class ExchangeTests
    {
        /// <summary>
        /// The second mailbox of the store: the destination in the migration tests, whose directory
        /// under the root receives the migrated items.
        /// </summary>
        private const string Target = "target@example.com";

        /// <summary>
        /// The example's start command, without a flag, opens the main dialog (not the older
        /// variant of the same name) on the sample mailbox.
        /// </summary>
        [Fact]
        public void ExampleStart_OpensMainDialog()
        {
            string root = SampleStore.Create();
            Form opened = null;

            Ui.Run(() =>
            {
                // The timer is started before Program.Main, so its Tick runs on this thread while
                // the dialog is open. Stopping it first makes it fire once; it then records the
                // first open form and closes it.
                Timer timer = new Timer { Interval = 200 };
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    opened = Application.OpenForms[0];
                    opened.Close();
                };
                timer.Start();
                Program.Main(new[] { root, SampleStore.Mailbox });
            });

            // Assert.IsType checks the exact type, so a form derived from it or a class of the
            // same name in another namespace fails.
            Assert.IsType<ZenvoTec.Download.DownloadMailboxFolder>(opened);
        }

        /// <summary>
        /// An EML export, in the trial mode, reads every checked, non-empty folder and binds each
        /// item with its MIME content; the unchecked Inbox\Sub and the empty Tasks folder are not
        /// read. Main keeps the MIME in its cache under %LOCALAPPDATA%\vendor; the older variant
        /// only passes it through a temporary file.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void ReadingTheSources_ReadsCheckedFolders(int variant)
        {
            string root = SampleStore.Create();
            string output = Ui.TempDir();
            string cache = null;

            Ui.Run(() =>
            {
                dynamic form = SampleStore.Dialog(variant, root);
                form.Show();
                TreeView tree = form.treeView;
                // The first root node's Inbox child has one child, Sub; unchecking it is what
                // later leaves Inbox\Sub out of the export and the cache.
                tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Inbox").Nodes[0].Checked = false;
                // The SelectedIndex setter deselects every other row, so this chooses the second
                // export option alone. The .eml, .ics and .vcf checks below expect that option's
                // output.
                Ui.Field<ObjectListView>(form, "objectListView1").SelectedIndex = 1;
                // This must come before the Browse click, so that the folder dialog Browse opens
                // is answered with the output directory.
                Ui.ChooseFolderOnNextBrowse(output);
                Ui.Click(form, "buttonBrowse");
                Ui.Click(form, "buttonDownloadNow");
                Ui.WaitForMessage("completed");
                cache = Path.Combine(Environment.GetEnvironmentVariable("LOCALAPPDATA"), "vendor", SampleStore.Mailbox);
            });

            string[] expected = { "Hello one", "Hello two" };
            // Single throws unless the export made exactly one directory under the output, so any
            // extra run directory fails the test here.
            string export = Directory.GetDirectories(output).Single();
            // Subjects are sorted before comparing, because the order of files on disk is not
            // fixed; the expected array is already in that order.
            Assert.Equal(expected, Directory.GetFiles(export, "*.eml", SearchOption.AllDirectories).Select(f => MimeMessage.Load(f).Subject).OrderBy(s => s));
            Assert.Single(Directory.GetFiles(export, "*.ics", SearchOption.AllDirectories));
            Assert.Single(Directory.GetFiles(export, "*.vcf", SearchOption.AllDirectories));
            Assert.False(Directory.Exists(Path.Combine(export, "Tasks")));
            // Only variant 1 keeps the cache, so the cache checks apply to it alone.
            if (variant == 1)
            {
                // GetFiles without AllDirectories reads the top of the cached Inbox only, so Sub's
                // mail cannot satisfy this check.
                Assert.Equal(expected, Directory.GetFiles(Path.Combine(cache, "Inbox"), "*.eml").Select(f => MimeMessage.Load(f).Subject).OrderBy(s => s));
                Assert.Contains("SUMMARY:Planning meeting", File.ReadAllText(Directory.GetFiles(Path.Combine(cache, "Calendar"), "*.ics").Single()));
                Assert.Contains("FN:Dana Smith", File.ReadAllText(Directory.GetFiles(Path.Combine(cache, "Contacts"), "*.vcf").Single()));
                Assert.False(Directory.Exists(Path.Combine(cache, "Inbox", "Sub")));
                Assert.False(Directory.Exists(Path.Combine(cache, "Tasks")));
            }
        }

        /// <summary>
        /// With a connected Exchange destination the OFFICE365 row comes first and checked, Change
        /// Mailboxes picks the destination mailbox, and Migrate Now recreates the folders under
        /// that mailbox and saves mail (with delivery time), the contact and the appointment.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void MigrationIntoExchange_WritesTheChosenMailbox(int variant)
        {
            string root = SampleStore.Create();
            // Each entry is folder:class. For example, "Inbox:IPF.Note" creates Target\Inbox with
            // a .folderclass file containing IPF.Note. No Sub folder is made here, so the check on
            // Inbox\Sub below shows the migration created it.
            foreach (string folder in new[] { "Inbox:IPF.Note", "Contacts:IPF.Contact", "Calendar:IPF.Appointment", "Tasks:IPF.Task" })
            {
                string dir = Path.Combine(root, Target, folder.Split(':')[0]);
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, ".folderclass"), folder.Split(':')[1]);
            }

            Ui.Run(() =>
            {
                dynamic form = SampleStore.Dialog(variant, root);
                // These fields are set before Show, and the checks on the option list right after
                // Show depend on them. The connection signs in as the sample mailbox, while the
                // list offers both that mailbox and Target.
                form.destination_connecting_thread = true;
                form.destination_exservices = Program.Connect(root, SampleStore.Mailbox);
                form.destination_defaultusername = SampleStore.Mailbox;
                form.destination_MailBoxList = new List<string> { SampleStore.Mailbox, Target };
                form.Show();

                ObjectListView options = Ui.Field<ObjectListView>(form, "objectListView1");
                // The first row's model is an ExportDataOption; its ExportOption string names the
                // row.
                Assert.Equal("OFFICE365", ((ExportDataOption)((OLVListItem)options.Items[0]).RowObject).ExportOption);
                Assert.True(options.Items[0].Checked);
                Assert.Equal("Migrate Now", Ui.Field<Button>(form, "buttonDownloadNow").Text);

                // The picker opens modally; a timer on this thread answers it with the target.
                string preselected = null;
                Timer timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    // Polls every 50 ms until a visible picker exists. Stopping the timer first
                    // keeps it from answering twice.
                    ChangeMailbox picker = Application.OpenForms.OfType<ChangeMailbox>().FirstOrDefault(f => f.Visible);
                    if (picker != null)
                    {
                        timer.Stop();
                        ListBox list = Ui.Field<ListBox>(picker, "listBoxMailboxes");
                        // Read before changing the selection, so it shows which mailbox the picker
                        // opened on.
                        preselected = (string)list.SelectedItem;
                        list.SelectedItem = Target;
                        Ui.Click(picker, "buttonOK");
                    }
                };
                timer.Start();
                Ui.Click(form, "buttonBrowse");
                // These checks come after the Browse click and rely on the picker having been
                // answered and closed by the timer.
                Assert.Equal(SampleStore.Mailbox, preselected);
                Assert.Equal(Target, Ui.Field<string>(form, "destination_current_selected_mailbox"));

                Ui.Click(form, "buttonDownloadNow");
                Ui.WaitForMessage("completed");
            });

            // Everything migrated is looked for under Target's directory, not under the signed-in
            // mailbox's.
            string box = Path.Combine(root, Target);
            MimeMessage[] inbox = Directory.GetFiles(Path.Combine(box, "Inbox"), "*.eml").Select(f => MimeMessage.Load(f)).ToArray();
            Assert.Equal(new[] { "Hello one", "Hello two" }, inbox.Select(m => m.Subject).OrderBy(s => s));
            // The text after the last semicolon of the Received header is the delivery time; it
            // must equal the fixed value kept in the sample item.
            string received = inbox[0].Headers[HeaderId.Received];
            Assert.Equal(new DateTimeOffset(2026, 3, 2, 10, 0, 0, TimeSpan.Zero), DateTimeOffset.Parse(received.Substring(received.LastIndexOf(';') + 1).Trim()));
            // Sub exists only because the migration created it, with the mail folder class.
            Assert.Equal("IPF.Note", File.ReadAllText(Path.Combine(box, "Inbox", "Sub", ".folderclass")).Trim());
            Assert.Equal("Sub mail", MimeMessage.Load(Directory.GetFiles(Path.Combine(box, "Inbox", "Sub"), "*.eml").Single()).Subject);

            string contact = File.ReadAllText(Directory.GetFiles(Path.Combine(box, "Contacts"), "*.vcf").Single());
            foreach (string line in new[] { "FN:Dana Smith", "N:Smith;Dana;Q;;", "ORG:Acme;Sales", "TITLE:Manager", "EMAIL;TYPE=INTERNET,PREF:dana@example.com",
                "TEL;TYPE=WORK,VOICE:+1 555 0100", "TEL;TYPE=CELL:+1 555 0101", "ADR;TYPE=HOME:;;1 Main St;Springfield;IL;62701;USA", "NOTE:Met at fair" })
            {
                // Appending CRLF makes each expected property match up to the end of its line. N
                // lists family, given and additional names; ADR lists post office box, extended
                // address, street, locality, region, postal code and country, in vCard order.
                Assert.Contains(line + "\r\n", contact);
            }

            string appointment = File.ReadAllText(Directory.GetFiles(Path.Combine(box, "Calendar"), "*.ics").Single());
            foreach (string line in new[] { "SUMMARY:Planning meeting", "DTSTART:20260301T090000Z", "DTEND:20260301T100000Z", "LOCATION:Room 4" })
            {
                Assert.Contains(line + "\r\n", appointment);
            }

            // Nothing went into the signed-in mailbox.
            Assert.Equal(2, Directory.GetFiles(Path.Combine(root, SampleStore.Mailbox, "Inbox"), "*.eml").Length);
            // The predicate counts only .vcf files, so the folder's .folderclass does not break
            // Single.
            Assert.Single(Directory.GetFiles(Path.Combine(root, SampleStore.Mailbox, "Contacts")), f => f.EndsWith(".vcf"));
        }

        /// <summary>
        /// Main's item log gives a row marked Error to a mail whose cached copy cannot be
        /// written and to a contact that the destination refuses.
        /// </summary>
        [Fact]
        public void MigrationIntoExchange_LogsItemsThatFail()
        {
            string root = SampleStore.Create();
            // Where the destination would write its first contact stands a folder.
            Directory.CreateDirectory(Path.Combine(root, Target, "Contacts", "000001.vcf"));
            // Marks Target's Contacts as a contact folder, so the first contact is aimed at the
            // blocked path.
            File.WriteAllText(Path.Combine(root, Target, "Contacts", ".folderclass"), "IPF.Contact");
            string cache = null;

            Ui.Run(() =>
            {
                cache = Path.Combine(Environment.GetEnvironmentVariable("LOCALAPPDATA"), "vendor", SampleStore.Mailbox);
                // A directory at the cached path of the first Inbox mail blocks that write. Its
                // name is what ExportTests.Md5 gives for the mail's key, plus .eml.
                Directory.CreateDirectory(Path.Combine(cache, "Inbox", ExportTests.Md5(SampleStore.Mailbox + "/Inbox/1.eml") + ".eml"));
                dynamic form = SampleStore.Dialog(1, root);
                form.destination_connecting_thread = true;
                // Here the connection signs in as Target and the list holds only Target, so no
                // picker is needed and items go straight into Target.
                form.destination_exservices = Program.Connect(root, Target);
                form.destination_defaultusername = Target;
                form.destination_MailBoxList = new List<string> { Target };
                form.Show();
                Ui.Click(form, "buttonDownloadNow");
                Ui.WaitForMessage("completed");
            });

            // Each row starts with the item's key. The expected file names are _2 for Inbox and _1
            // for Contacts.
            string[] inbox = File.ReadAllLines(Path.Combine(cache, "Inbox", "download-logs_items_2.csv"));
            // The blocked mail's row is marked Error, while the next check shows the other mail
            // still logged Success with its subject and folder.
            Assert.Contains(inbox, r => r.StartsWith(SampleStore.Mailbox + "/Inbox/1.eml,") && r.Contains(",Error,"));
            Assert.Contains(inbox, r => r.Contains(",Hello two,Inbox,Success,"));
            // The refused contact's row carries the Error status followed by a message beginning
            // "error: ".
            Assert.Contains(",Error,error: ", File.ReadAllText(Path.Combine(cache, "Contacts", "download-logs_items_1.csv")));
        }

        /// <summary>
        /// Closing the mailbox picker with Cancel, or with its window's close box, keeps the
        /// destination mailbox it had.
        /// </summary>
        [Fact]
        public void ChangeMailboxes_ClosedWithoutOk_KeepsTheDestination()
        {
            string root = SampleStore.Create();

            Ui.Run(() =>
            {
                dynamic form = SampleStore.Dialog(1, root);
                form.destination_connecting_thread = true;
                form.destination_exservices = Program.Connect(root, SampleStore.Mailbox);
                form.destination_defaultusername = SampleStore.Mailbox;
                form.destination_MailBoxList = new List<string> { SampleStore.Mailbox, Target };
                form.Show();

                // The first pass leaves the picker with Cancel, the second with Close, which ends
                // it without any button.
                foreach (bool cancel in new[] { true, false })
                {
                    Timer timer = new Timer { Interval = 50 };
                    timer.Tick += (s, e) =>
                    {
                        ChangeMailbox picker = Application.OpenForms.OfType<ChangeMailbox>().FirstOrDefault(f => f.Visible);
                        if (picker != null)
                        {
                            timer.Stop();
                            // Target is selected before leaving, so the check shows that a
                            // selection alone, without OK, does not change the destination.
                            Ui.Field<ListBox>(picker, "listBoxMailboxes").SelectedItem = Target;
                            if (cancel)
                            {
                                Ui.Click(picker, "buttonCancel");
                            }
                            else
                            {
                                picker.Close();
                            }
                        }
                    };
                    timer.Start();
                    Ui.Click(form, "buttonBrowse");
                    // Checked after each pass, so either way of closing would fail on its own.
                    Assert.Equal(SampleStore.Mailbox, Ui.Field<string>(form, "destination_current_selected_mailbox"));
                }
            });
        }
    }
}
