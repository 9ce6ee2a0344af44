/*
 * These tests drive each DownloadMailboxFolder variant end to end and then read every output back
 * with an independent parser: MimeKit for EML, EMLX, MSG and MBOX, the PST store reader, and the
 * PDF reader. Every run goes through the same steps. The sample store is built, the dialog opens,
 * Start selects the list row for the format and applies the test's setup, the next folder browse
 * is queued, and Browse and Download are clicked. The test then waits for a "completed" message
 * box and opens the single time-stamped folder under the chosen directory. The cache test also
 * shares state with the exporter through Ui.MessageBoxes and the LOCALAPPDATA cache folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using BrightIdeasSoftware;
using MimeKit;
using PdfSharp.Pdf.IO;
using Xunit;
using ZenvoTec.Download;

namespace ZenvoTec.Tests
{
    /// <summary>
    /// The file exports of DownloadMailboxFolder (both variants) from the stand-in Exchange
    /// mailbox, each output read back with a served package.
    /// </summary>
    public class ExportTests
    {
        /// <summary>
        /// The mailbox folder name names several things: the output PST file, the PST store display
        /// name, the merged MBOX file and a segment of the cache path.
        /// </summary>
        private const string Box = SampleStore.Mailbox;

        /// <summary>
        /// This is the cross product of 2 variants and 10 formats, giving 20 cases. "MBOX merged"
        /// is not a list row: Start selects "MBOX" from its first word, and the setup callback
        /// checks mergeMbox.
        /// </summary>
        public static IEnumerable<object[]> Formats =>
            from variant in new[] { 1, 2 }
            from format in new[] { "PST", "EML", "EMLX", "MSG", "HTML", "PDF", "MBOX", "MBOX merged", "ICS", "VCF" }
            select new object[] { variant, format };

        /// <summary>
        /// Every format writes the checked folders into the time-stamped output folder: a PST
        /// with the folders, their classes and items; numbered mail files per source folder;
        /// one MBOX per folder or one merged per mailbox; numbered .ics/.vcf files.
        /// </summary>
        [Theory]
        [MemberData(nameof(Formats))]
        public void EachFormat_WritesTheCheckedFoldersReadably(int variant, string format)
        {
            string root = SampleStore.Create();
            // Start runs the setup only after the format row is selected and before the folder
            // browse, so the merge checkbox applies to the MBOX option that is already selected.
            string output = Export(variant, root, format, form =>
            {
                if (format == "MBOX merged")
                {
                    Ui.Field<CheckBox>(form, "mergeMbox").Checked = true;
                    // Merged mode sets no folder path, so appointments and contacts would land
                    // in the working directory: only mail folders are exported here.
                    Uncheck(form, "Calendar", "Contacts");
                }
            });
            // Output folders follow the source tree by name, so Sub sits inside Inbox here as
            // well.
            string inbox = Path.Combine(output, "Inbox"), sub = Path.Combine(inbox, "Sub");

            switch (format)
            {
                case "PST":
                    using (PersonalStorage pst = PersonalStorage.FromFile(Path.Combine(output, Box + ".pst"), false))
                    {
                        Assert.Equal(Box, pst.Store.DisplayName);
                        // Folder fails the test unless exactly one child has this name and its
                        // container class matches.
                        FolderInfo pstInbox = Folder(pst.RootFolder, "Inbox", "IPF.Note");
                        Assert.Equal(new[] { "Hello one", "Hello two" }, pstInbox.EnumerateMapiMessages().Select(m => m.Subject));
                        Assert.Equal("Sub mail", Folder(pstInbox, "Sub", "IPF.Note").EnumerateMapiMessages().Single().Subject);
                        // The cast fails unless the item comes back as a calendar item; the
                        // subject and location are then compared as one array.
                        MapiCalendar meeting = (MapiCalendar)Folder(pst.RootFolder, "Calendar", "IPF.Appointment").EnumerateMapiMessages().Single().ToMapiMessageItem();
                        Assert.Equal(new[] { "Planning meeting", "Room 4" }, new[] { meeting.Subject, meeting.Location });
                        MapiContact dana = (MapiContact)Folder(pst.RootFolder, "Contacts", "IPF.Contact").EnumerateMapiMessages().Single().ToMapiMessageItem();
                        Assert.Equal(new[] { "Dana Smith", "dana@example.com" }, new[] { dana.NameInfo.DisplayName, dana.ElectronicAddresses.Email1.EmailAddress });
                    }
                    break;
                case "EML":
                    // Numbering starts at 1 in each folder and follows source order, so Sub begins
                    // again at 1.eml.
                    AssertMail(MimeMessage.Load(Path.Combine(inbox, "1.eml")), "Hello one", "alice@example.com", "First body");
                    AssertMail(MimeMessage.Load(Path.Combine(inbox, "2.eml")), "Hello two", "bob@example.com", "Second body");
                    AssertMail(MimeMessage.Load(Path.Combine(sub, "1.eml")), "Sub mail", "carol@example.com", "Third body");
                    break;
                case "EMLX":
                    // Apple's layout: the byte count on the first line, the message, a plist.
                    byte[] emlx = File.ReadAllBytes(Path.Combine(inbox, "1.emlx"));
                    // EMLX layout, worked example: if the first line is "1234", newline is 4. The
                    // message then occupies bytes 5 to 1238, and everything after byte 1238 must
                    // contain the plist.
                    int newline = Array.IndexOf(emlx, (byte)'\n');
                    // int.Parse throws if the first line is not a plain number, which fails the
                    // test for a missing byte count.
                    int length = int.Parse(Encoding.ASCII.GetString(emlx, 0, newline));
                    AssertMail(MimeMessage.Load(new MemoryStream(emlx, newline + 1, length)), "Hello one", "alice@example.com", "First body");
                    Assert.Contains("<plist", Encoding.UTF8.GetString(emlx, newline + 1 + length, emlx.Length - newline - 1 - length));
                    break;
                case "MSG":
                    // MSG files are converted back to EML so the same AssertMail checks apply.
                    AssertMail(FromMsg(Path.Combine(inbox, "1.msg")), "Hello one", "alice@example.com", "First body");
                    AssertMail(FromMsg(Path.Combine(sub, "1.msg")), "Sub mail", "carol@example.com", "Third body");
                    // In MSG output, the meeting subject and the contact display name become the
                    // message subject.
                    Assert.Equal("Planning meeting", FromMsg(Path.Combine(output, "Calendar", "1.msg")).Subject);
                    Assert.Equal("Dana Smith", FromMsg(Path.Combine(output, "Contacts", "1.msg")).Subject);
                    break;
                case "HTML":
                    string html = File.ReadAllText(Path.Combine(inbox, "2.html"));
                    Assert.All(new[] { "Hello two", "bob@example.com", "Second body" }, s => Assert.Contains(s, html));
                    break;
                case "PDF":
                    // Import mode only reads the document; the title and author metadata must
                    // carry the subject and the sender address.
                    using (var pdf = PdfReader.Open(Path.Combine(sub, "1.pdf"), PdfDocumentOpenMode.Import))
                    {
                        Assert.True(pdf.PageCount >= 1);
                        Assert.Equal(new[] { "Sub mail", "carol@example.com" }, new[] { pdf.Info.Title, pdf.Info.Author });
                    }
                    break;
                case "MBOX":
                    // Each folder gets one MBOX file named after itself inside its own output
                    // folder, with messages in source order.
                    Assert.Equal(new[] { "Hello one", "Hello two" }, Mbox(Path.Combine(inbox, "Inbox.mbox")).Select(m => m.Subject));
                    AssertMail(Mbox(Path.Combine(sub, "Sub.mbox")).Single(), "Sub mail", "carol@example.com", "Third body");
                    break;
                case "MBOX merged":
                    // Merged mode writes one file at the output root, named after the mailbox,
                    // with Inbox mail before Sub mail.
                    Assert.Equal(new[] { "Hello one", "Hello two", "Sub mail" }, Mbox(Path.Combine(output, Box + ".mbox")).Select(m => m.Subject));
                    Assert.False(File.Exists(Path.Combine(inbox, "Inbox.mbox")));
                    break;
                case "ICS":
                    // An ICS run also writes the contacts as .vcf files, which the check below
                    // confirms.
                    string ics = File.ReadAllText(Path.Combine(output, "Calendar", "1.ics"));
                    Assert.All(new[] { "SUMMARY:Planning meeting", "LOCATION:Room 4", "DTSTART:20260301T090000Z", "DTEND:20260301T100000Z" },
                        s => Assert.Contains(s + "\r\n", ics));
                    Assert.Contains("FN:Dana Smith\r\n", File.ReadAllText(Path.Combine(output, "Contacts", "1.vcf")));
                    break;
                case "VCF":
                    string vcf = File.ReadAllText(Path.Combine(output, "Contacts", "1.vcf"));
                    // N and ADR follow vCard field order: family;given;middle;prefix;suffix, and
                    // PO box;extended;street;city;region;postal code;country.
                    Assert.All(new[] { "FN:Dana Smith", "N:Smith;Dana;Q;;", "ORG:Acme;Sales", "TITLE:Manager", "EMAIL;TYPE=INTERNET:dana@example.com",
                        "TEL;TYPE=WORK,VOICE:+1 555 0100", "TEL;TYPE=CELL:+1 555 0101", "ADR;TYPE=HOME:;;1 Main St;Springfield;IL;62701;USA", "NOTE:Met at fair" },
                        s => Assert.Contains(s + "\r\n", vcf));
                    // A VCF run also writes the calendar as .ics files.
                    Assert.Contains("SUMMARY:Planning meeting", File.ReadAllText(Path.Combine(output, "Calendar", "1.ics")));
                    break;
            }
        }

        /// <summary>
        /// Sibling folders told apart only by a bracketed number keep a folder each, and a task
        /// is exported with the mail.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void EmlExport_KeepsNumberedSiblingsAndTasks(int variant)
        {
            string root = SampleStore.Create();
            string box = Path.Combine(root, Box);
            foreach (string n in new[] { "1", "2" })
            {
                // Two sibling folders differ only by the bracketed number. Each gets a mail class
                // and a copy of Inbox/1.eml with its own subject, so each output file shows which
                // folder it came from.
                Directory.CreateDirectory(Path.Combine(box, "Archive (" + n + ")"));
                File.WriteAllText(Path.Combine(box, "Archive (" + n + ")", ".folderclass"), "IPF.Note");
                File.WriteAllText(Path.Combine(box, "Archive (" + n + ")", "1.eml"), File.ReadAllText(Path.Combine(box, "Inbox", "1.eml")).Replace("Hello one", "Archived " + n));
            }
            // Tasks must already exist in the sample store, or WriteAllText throws. The trailing
            // empty string ends the calendar with CRLF.
            File.WriteAllText(Path.Combine(box, "Tasks", "1.ics"), string.Join("\r\n", "BEGIN:VCALENDAR", "VERSION:2.0", "BEGIN:VTODO",
                "UID:task-1@example.com", "SUMMARY:Call back", "DESCRIPTION:Ring Dana", "END:VTODO", "END:VCALENDAR", ""));

            string output = Export(variant, root, "EML", null);

            Assert.Equal("Archived 1", MimeMessage.Load(Path.Combine(output, "Archive (1)", "1.eml")).Subject);
            Assert.Equal("Archived 2", MimeMessage.Load(Path.Combine(output, "Archive (2)", "1.eml")).Subject);
            // The task comes out as mail: its SUMMARY becomes the subject and its DESCRIPTION is
            // in the text body.
            MimeMessage task = MimeMessage.Load(Path.Combine(output, "Tasks", "1.eml"));
            Assert.Equal("Call back", task.Subject);
            Assert.Contains("Ring Dana", task.TextBody);
        }

        /// <summary>
        /// Split PST names the files &lt;mailbox&gt;(0).pst, (1).pst, and starts the next one
        /// before a folder's page once the file has passed the chosen size (100 MB): when the
        /// status shows the last Inbox mail, (0) is grown past 100 MB by a sparse extension while
        /// the worker waits for that status update, so Inbox\Sub goes into (1).
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void SplitPst_StartsTheNextFileOncePastTheSize(int variant)
        {
            string root = SampleStore.Create();
            string chosen = Ui.TempDir(), first = null;
            // The value stays 0 until the handler grows the file. It records the pre-growth length
            // and also keeps the handler from firing twice.
            long written = 0;

            Ui.Run(() =>
            {
                Form form = Start(variant, root, "PST", chosen, f => Ui.Field<CheckBox>(f, "pMode").Checked = true);
                // Exactly one time-stamped folder must exist as soon as the run starts; the first
                // split file is numbered (0).
                first = Path.Combine(Directory.GetDirectories(chosen).Single(), Box + "(0).pst");
                // The status label has a different field name in each variant.
                Label status = Ui.Field<Label>(form, variant == 1 ? "prstatus" : "prStatus");
                status.TextChanged += (s, e) =>
                {
                    // Inbox holds two mails, so "Saving Message 2/2" marks the last Inbox item.
                    if (status.Text.StartsWith("Saving Message 2/2") && written == 0)
                    {
                        // FileShare.ReadWrite lets this open succeed while the exporter still has
                        // the file open.
                        using (FileStream stream = new FileStream(first, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                        {
                            written = stream.Length;
                            // 100 * 1048576 = 104,857,600 bytes are appended, which puts (0) past
                            // the chosen split size before Inbox\Sub is written.
                            stream.SetLength(written + 100 * 1048576);
                        }
                    }
                };
                Ui.WaitForMessage("completed");
            });

            using (FileStream stream = new FileStream(first, FileMode.Open, FileAccess.Write))
            {
                // Truncating back to the recorded length removes the appended bytes, so the store
                // reader sees only what the exporter wrote.
                stream.SetLength(written);
            }
            // Inbox and Contacts stay in (0); only Sub moves to (1).
            Assert.Equal(2, Count(first, "Inbox"));
            Assert.Equal(1, Count(first, "Contacts"));
            using (PersonalStorage pst = PersonalStorage.FromFile(first.Replace("(0)", "(1)"), false))
            {
                Assert.Equal(1, Folder(Folder(pst.RootFolder, "Inbox", "IPF.Note"), "Sub", "IPF.Note").ContentCount);
            }
            // Exactly two PST files are expected, so no (2) may be started.
            Assert.Equal(2, Directory.GetFiles(Path.GetDirectoryName(first), "*.pst").Length);
        }

        /// <summary>
        /// Each item is cached once under LOCALAPPDATA by the MD5 of its id and every page
        /// leaves its CSV log; a second run exports the cached copy ("Already Download Items")
        /// without binding again, and "Download Fresh Data" clears the cache.
        /// </summary>
        [Fact]
        public void Cache_IsReusedUntilFreshDataIsAsked()
        {
            string root = SampleStore.Create();
            string source = Path.Combine(root, Box, "Inbox", "1.eml");
            var subjects = new List<string>();
            var logs = new List<string>();

            Ui.Run(() =>
            {
                Form form = SampleStore.Dialog(1, root);
                form.Show();
                // The cache lives in LOCALAPPDATA\vendor\<mailbox>\<folder>.
                string cache = Path.Combine(Environment.GetEnvironmentVariable("LOCALAPPDATA"), "vendor", Box, "Inbox");
                // Three runs on one form. Run 0 binds and caches. Run 1 happens after the source
                // changed but still exports the cached "Hello one". Run 2 checks checkBoxDelete,
                // so the cache is cleared and the changed mail is read.
                for (int run = 0; run < 3; run++)
                {
                    string chosen = Ui.TempDir();
                    Ui.Field<CheckBox>(form, "checkBoxDelete").Checked = run == 2;
                    // The list is cleared under the same lock other users hold, so a previous
                    // run's messages are gone before this run.
                    lock (Ui.MessageBoxes)
                    {
                        Ui.MessageBoxes.Clear();
                    }
                    Start(form, "EML", chosen);
                    Ui.WaitForMessage("completed");
                    // The cached file name is the MD5 hex of "<mailbox>/Inbox/1.eml", computed by
                    // Md5 below, plus ".eml".
                    string cached = Path.Combine(cache, Md5(Box + "/Inbox/1.eml") + ".eml");
                    Assert.Equal(run == 2 ? "Changed one" : "Hello one", MimeMessage.Load(cached).Subject);
                    subjects.Add(MimeMessage.Load(Path.Combine(Directory.GetDirectories(chosen).Single(), "Inbox", "1.eml")).Subject);
                    logs.Add(File.ReadAllText(Path.Combine(cache, "download-logs_items_2.csv")));
                    // A changed source shows whether the next run binds the item again.
                    File.WriteAllText(source, File.ReadAllText(source).Replace("Hello one", "Changed one"));
                }
            });

            Assert.Equal(new[] { "Hello one", "Hello one", "Changed one" }, subjects);
            // The split accepts both CRLF and LF line ends and drops blank lines.
            string[] rows = logs[1].Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.StartsWith("ItemsId,ItemsSubject,ItemsFolder,ItemsStatus,comments,DateTime", rows[0]);
            // The second run's log has a header plus four rows. Two "Download Items" rows come
            // from run 0 and two "Already Download Items" rows from run 1, so the log builds up
            // across runs until the cache is cleared.
            Assert.Equal(5, rows.Length);
            Assert.Equal(2, rows.Count(r => r.Contains(",Success,Download Items,")));
            Assert.Equal(2, rows.Count(r => r.Contains(",Success,Already Download Items,")));
            // Columns are id, subject, folder, status, comment and time; the id is the
            // mailbox-relative path.
            Assert.Contains(Box + "/Inbox/1.eml,Hello one,Inbox,Success,Download Items,", rows[1]);
            // After "Download Fresh Data" the log starts again, so no cached-item rows remain.
            Assert.DoesNotContain("Already", logs[2]);
        }

        /// <summary>
        /// With SoftwareAs "Demo" the trial notice shows and each folder stops at 30 items.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void TrialMode_ShowsTheNoticeAndStopsEachFolderAt30(int variant)
        {
            string root = SampleStore.Create();
            // AddMails adds mails 3 to 40, so Inbox holds 40.
            AddMails(root, 40);
            string output = Export(variant, root, "EML", null);

            // "trail version" is matched exactly as the notice spells it.
            Assert.Contains(Ui.MessageBoxes, m => m.Contains("trail version"));
            // 40 Inbox mails are cut to 30. Sub keeps its single mail because the limit applies
            // per folder.
            Assert.Equal(30, Directory.GetFiles(Path.Combine(output, "Inbox"), "*.eml").Length);
            Assert.Single(Directory.GetFiles(Path.Combine(output, "Inbox", "Sub"), "*.eml"));
        }

        /// <summary>
        /// Cancel stops the run between items and closes the form.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void Cancel_StopsBetweenItemsAndClosesTheForm(int variant)
        {
            string root = SampleStore.Create();
            AddMails(root, 40);
            string chosen = Ui.TempDir();
            int atCancel = 0, later = 0;

            Ui.Run(() =>
            {
                Form form = Start(variant, root, "EML", chosen, null);
                Func<int> written = () => Directory.GetFiles(chosen, "*.eml", SearchOption.AllDirectories).Length;
                // Waiting for three files makes sure the cancel lands mid-run rather than before
                // the first item.
                Ui.WaitUntil(() => written() >= 3);
                atCancel = written();
                Ui.Click(form, "buttonCancel");
                // The form must be disposed or at least hidden right after Cancel returns.
                Assert.True(form.IsDisposed || !form.Visible);
                DateTime until = DateTime.Now.AddSeconds(2);
                // A two-second pause gives a worker that is still running time to write more
                // files.
                Ui.WaitUntil(() => DateTime.Now > until);
                later = written();
            });

            // At most one more file may appear after cancel, namely the item that was in progress.
            Assert.InRange(later, atCancel, atCancel + 1);
            Assert.DoesNotContain(Ui.MessageBoxes, m => m.Contains("completed"));
        }

        /// <summary>
        /// Runs one export to the end and returns the time-stamped output folder.
        /// </summary>
        private static string Export(int variant, string root, string format, Action<Form> setup)
        {
            string chosen = Ui.TempDir();
            Ui.Run(() =>
            {
                Start(variant, root, format, chosen, setup);
                Ui.WaitForMessage("completed");
            });
            // Single fails the test unless the run created exactly one output folder.
            return Directory.GetDirectories(chosen).Single();
        }

        /// <summary>
        /// Opens the dialog, picks the format, lets setup adjust it, browses to
        /// chosen and starts the download.
        /// </summary>
        private static Form Start(int variant, string root, string format, string chosen, Action<Form> setup)
        {
            Form form = SampleStore.Dialog(variant, root);
            form.Show();
            // Only the first word names the list row, so "MBOX merged" selects "MBOX".
            Start(form, format.Split(' ')[0], chosen, setup);
            return form;
        }

        private static void Start(Form form, string format, string chosen, Action<Form> setup = null)
        {
            ObjectListView options = Ui.Field<ObjectListView>(form, "objectListView1");
            // First throws if no row's ExportDataOption has this ExportOption, which fails the
            // test.
            options.SelectedIndex = Enumerable.Range(0, options.Items.Count)
                .First(i => ((ExportDataOption)((OLVListItem)options.Items[i]).RowObject).ExportOption == format);
            setup?.Invoke(form);
            // The browse answer has to be queued before buttonBrowse is clicked, because the click
            // opens the folder dialog at once.
            Ui.ChooseFolderOnNextBrowse(chosen);
            Ui.Click(form, "buttonBrowse");
            Ui.Click(form, "buttonDownloadNow");
        }

        private static void Uncheck(Form form, params string[] folders)
        {
            TreeView tree = Ui.Field<TreeView>(form, "treeView");
            // Only direct children of the first root node are matched, by their displayed text.
            foreach (TreeNode node in tree.Nodes[0].Nodes.Cast<TreeNode>().Where(n => folders.Contains(n.Text)))
            {
                node.Checked = false;
            }
        }

        /// <summary>Adds mails 3..count to the Inbox, copies of the first with new subjects.</summary>
        private static void AddMails(string root, int count)
        {
            string inbox = Path.Combine(root, Box, "Inbox");
            string mail = File.ReadAllText(Path.Combine(inbox, "1.eml"));
            for (int i = 3; i <= count; i++)
            {
                // Worked example: i = 7 gives "07.eml" with subject "Mail 7" and a Message-ID
                // beginning "<m7@", so each copy stays distinct.
                File.WriteAllText(Path.Combine(inbox, i.ToString("00") + ".eml"), mail.Replace("Hello one", "Mail " + i).Replace("<Hello.one@", "<m" + i + "@"));
            }
        }

        private static FolderInfo Folder(FolderInfo parent, string name, string folderClass)
        {
            // Single fails on a missing or duplicated name.
            FolderInfo folder = parent.EnumerateFolders().Single(f => f.DisplayName == name);
            Assert.Equal(folderClass, folder.ContainerClass);
            return folder;
        }

        /// <summary>Items in a top folder of a store file.</summary>
        private static int Count(string pstPath, string folder)
        {
            using (PersonalStorage pst = PersonalStorage.FromFile(pstPath, false))
            {
                // This counts only the items directly in the named top-level folder.
                return pst.RootFolder.EnumerateFolders().Single(f => f.DisplayName == folder).ContentCount;
            }
        }

        private static void AssertMail(MimeMessage message, string subject, string from, string body)
        {
            Assert.Equal(subject, message.Subject);
            // Exactly one From mailbox is required.
            Assert.Equal(from, message.From.Mailboxes.Single().Address);
            Assert.Contains(body, message.TextBody);
        }

        private static MimeMessage FromMsg(string path)
        {
            MemoryStream eml = new MemoryStream();
            using (FileStream msg = File.OpenRead(path))
            {
                MsgKit.Converter.ConvertMsgToEml(msg, eml);
            }
            // The stream is rewound after conversion so MimeKit parses from the first byte.
            eml.Position = 0;
            return MimeMessage.Load(eml);
        }

        private static List<MimeMessage> Mbox(string path)
        {
            List<MimeMessage> messages = new List<MimeMessage>();
            using (FileStream stream = File.OpenRead(path))
            {
                // The mbox-mode parser returns messages in file order until the stream ends.
                MimeParser parser = new MimeParser(stream, MimeFormat.Mbox);
                while (!parser.IsEndOfStream)
                {
                    messages.Add(parser.ParseMessage());
                }
            }
            return messages;
        }

        internal static string Md5(string id)
        {
            using (MD5 md5 = MD5.Create())
            {
                // The id is encoded with Encoding.Default, and each hash byte becomes two
                // lowercase hex digits, giving a 32-character name.
                return string.Concat(md5.ComputeHash(Encoding.Default.GetBytes(id)).Select(b => b.ToString("x2")));
            }
        }
    }
}
