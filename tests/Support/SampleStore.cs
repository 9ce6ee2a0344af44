/*
 * Builds a small mailbox on disk and opens the main dialog on it. Create writes each folder as a
 * directory holding a ".folderclass" file with its class string, and adds the items as .eml, .ics
 * and .vcf text files. Dialog connects to that root through Program, passes the same TreeView to
 * ListFolders and then to the form, and sets the form's members late-bound, so either dialog
 * variant works.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ZenvoTec.Download;
using ZenvoTec.Example;

namespace ZenvoTec.Tests
{
    /// <summary>
    /// Makes a small stand-in Exchange store and opens a dialog on it the way the example does.
    /// </summary>
    public static class SampleStore
    {
        public const string Mailbox = "user@example.com";

        /// <summary>
        /// Writes a mailbox with two mails in Inbox, one in Inbox\Sub, an appointment, a contact
        /// and an empty Tasks folder; returns the store's root.
        /// </summary>
        public static string Create(string mailbox = Mailbox)
        {
            // Each call gets its own new root, so stores from separate calls never share files,
            // even for the same mailbox name.
            string root = Ui.TempDir();
            string box = Path.Combine(root, mailbox);
            Folder(box, "Inbox", "IPF.Note");
            Folder(box, "Inbox/Sub", "IPF.Note");
            Folder(box, "Calendar", "IPF.Appointment");
            Folder(box, "Contacts", "IPF.Contact");
            Folder(box, "Tasks", "IPF.Task");
            File.WriteAllText(Path.Combine(box, "Inbox/1.eml"), Mail("Hello one", "alice@example.com", "First body"));
            File.WriteAllText(Path.Combine(box, "Inbox/2.eml"), Mail("Hello two", "bob@example.com", "Second body"));
            File.WriteAllText(Path.Combine(box, "Inbox/Sub/1.eml"), Mail("Sub mail", "carol@example.com", "Third body"));
            // The trailing empty string makes the joined text end with CRLF.
            File.WriteAllText(Path.Combine(box, "Calendar/1.ics"), string.Join("\r\n",
                "BEGIN:VCALENDAR", "VERSION:2.0", "PRODID:-//tests//EN", "BEGIN:VEVENT", "UID:meeting-1@example.com",
                "DTSTART:20260301T090000Z", "DTEND:20260301T100000Z", "SUMMARY:Planning meeting",
                "LOCATION:Room 4", "DESCRIPTION:Quarterly plan", "END:VEVENT", "END:VCALENDAR", ""));
            File.WriteAllText(Path.Combine(box, "Contacts/1.vcf"), string.Join("\r\n",
                "BEGIN:VCARD", "VERSION:3.0", "FN:Dana Smith", "N:Smith;Dana;Q;;", "ORG:Acme;Sales", "TITLE:Manager",
                "EMAIL;TYPE=INTERNET:dana@example.com", "TEL;TYPE=WORK,VOICE:+1 555 0100", "TEL;TYPE=CELL:+1 555 0101",
                "ADR;TYPE=HOME:;;1 Main St;Springfield;IL;62701;USA", "NOTE:Met at fair", "END:VCARD", ""));
            return root;
        }

        /// <summary>
        /// Opens variant 1 (ZenvoTec.Download.DownloadMailboxFolder) or 2 (the older
        /// ZenvoTec.DownloadMailboxFolder) on the mailbox, in trial mode, with every folder checked.
        /// </summary>
        public static dynamic Dialog(int variant, string root, string mailbox = Mailbox)
        {
            TreeView tree = new TreeView { CheckBoxes = true };
            sourceFileList source = Program.ListFolders(Program.Connect(root, mailbox), mailbox, tree);
            // Casting the first branch to Form gives the conditional a common type; any variant
            // other than 1 opens the older dialog.
            dynamic form = variant == 1 ? (Form)new ZenvoTec.Download.DownloadMailboxFolder() : new ZenvoTec.DownloadMailboxFolder();
            form.SoftwareAs = "Demo";
            form.exservices = source.exservices;
            form.treeView = tree;
            // The list holds only this one source.
            form.sourceFileListData = new List<sourceFileList> { source };
            return form;
        }

        private static void Folder(string box, string path, string folderClass)
        {
            // CreateDirectory also makes any missing parents, so "Inbox/Sub" would work even
            // without "Inbox" first.
            Directory.CreateDirectory(Path.Combine(box, path));
            File.WriteAllText(Path.Combine(box, path, ".folderclass"), folderClass);
        }

        private static string Mail(string subject, string from, string body)
        {
            return "From: " + from + "\r\nTo: user@example.com\r\nSubject: " + subject +
                "\r\nDate: Mon, 02 Mar 2026 10:00:00 +0000\r\nMessage-ID: <" + subject.Replace(" ", ".") +
                "@example.com>\r\nMIME-Version: 1.0\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n" + body + "\r\n";
        }
    }
}
