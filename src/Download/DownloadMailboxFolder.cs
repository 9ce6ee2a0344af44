/*
 * Exports or migrates the checked mailbox folders. On load the form fills the option list and
 * flattens the folder tree, the option handlers set export_mode, and the download button starts a
 * BackgroundWorker that walks every source mailbox, every checked folder and every 35-item page of
 * each folder. Each item is first cached on disk in a per-mailbox local store, under a name made
 * from an MD5 of its Exchange id. From that cache it is written into a PST, a per-folder or merged
 * MBOX writer, loose EML/EMLX/MSG/HTML/PDF/ICS/VCF files, another Exchange mailbox or an IMAP
 * folder. Shared fields carry the current target folder, the current cache path and the cancel
 * flag between the worker and the helpers, so the per-folder setup in bw_DoWorkSaveMailbox must
 * run before LoadAndSaveMessage. Token expiry is checked on every reported item, and progress and
 * a CSV log are written per folder.
 */
using Aspose.Email.Clients.Imap;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using BrightIdeasSoftware;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Identity.Client;
using Microsoft.IdentityModel.Tokens;
using ZenvoTec.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ZenvoTec.Download
{
    public partial class DownloadMailboxFolder : Form
    {
        /// <summary>
        /// Counts the items handled in the current folder. bw_DoWorkSaveMailbox resets it to 0 for
        /// each folder. It drives the progress bar, numbers the exported files (1.eml, 2.eml and so
        /// on) and caps a Demo run at 30 items per folder.
        /// </summary>
        private int message_counter = 0;
        /// <summary>
        /// PDF writer used by the "pdf" branch of LoadAndSaveMessage to render each mail item into
        /// its own numbered file.
        /// </summary>
        private PDFCreator pdfcreator = new PDFCreator();

        /// <summary>
        /// Licence mode, compared as text. "Demo" limits each folder to 30 items and one page of
        /// results; any value other than "Full" makes the download button show the trial notice
        /// first.
        /// </summary>
        public string SoftwareAs { get; set; }
        /// <summary>
        /// Source EWS service. bw_DoWorkSaveMailbox replaces it with each source list entry's
        /// service before reading that mailbox's folders, and ReportingMessage checks its token on
        /// every item.
        /// </summary>
        public ExchangeService exservices { get; set; }

        /// <summary>
        /// Sign-in data for the source mailbox, handed to RefreshTokan so its token can be renewed
        /// during a long run.
        /// </summary>
        public AccessParameters _access_paramiter { get; set; } = null;
        /// <summary>
        /// Output directory of the folder being exported in the file formats. It is set per folder
        /// in bw_DoWorkSaveMailbox from destinationPath plus the cleaned folder path, and
        /// LoadAndSaveMessage writes numbered files into it.
        /// </summary>
        private string SourceFolderPath = "";
        private string message_content = "";
        public List<string> comboFolderList { get; set; }
        /// <summary>
        /// Rows shown in the option list. Load fills it once, optionally starting with the
        /// migration row.
        /// </summary>
        List<ExportDataOption> exportOptionList = new List<ExportDataOption>();

        public string box_title { get; set; }
        public string selected_folder_path { get; set; }

        /// <summary>
        /// Folder in progress. The worker sets it for each entry of FolderList and reads its EWS
        /// path, type, total count and id.
        /// </summary>
        public clsFolderList currentFolderInfo { get; set; }
        public List<clsFolderList> FolderList { get; set; }
        /// <summary>
        /// One entry per source mailbox, each with its service, folder list and selected mailbox
        /// name. The worker reads its Count directly, so it must be set before a job starts.
        /// </summary>
        public List<sourceFileList> sourceFileListData { get; set; }

        /// <summary>
        /// Chosen output directory. button1_Click sets it to a new time-stamped subfolder, and
        /// while it is empty the "Download Now" path refuses to start.
        /// </summary>
        private string destinationPath = "";
        /// <summary>
        /// Lowercased ExportOption of the checked list row, such as "pst", "eml", "office365" or
        /// "imap". Every branch in the worker and in LoadAndSaveMessage compares against these
        /// lowercase strings.
        /// </summary>
        private string export_mode = "pst";
        /// <summary>
        /// Path of the cached MIME file for the item being processed. LoadAndSaveMessage sets it
        /// before dispatching the item, and ImportMailItems reads it, so it must refer to the same
        /// item when the import runs.
        /// </summary>
        private string LocalSourceItemEMLPath = "";

        private string ItemmsProcessStatus = "";
        private string ErrorItemmsProcessStatus = "";
        private string destinationMsgFolder = "";
        /// <summary>
        /// MBOX writer in use: a new one per folder, or one for the whole mailbox when mergeMbox is
        /// checked.
        /// </summary>
        private MboxrdStorageWriter mboxWriter;
        private PDFCreator pdf = new PDFCreator();

        /// <summary>
        /// Display name of the current PST, recomputed by getPSTPath. CreatePST uses it in place of
        /// its own name argument.
        /// </summary>
        private string storename = "";
        /// <summary>
        /// Path of the PST being written. The split check measures this file before each page.
        /// </summary>
        private string pstpath = "";
        private long splitsize;
        /// <summary>
        /// Set on the UI thread by buttonCancel_Click and polled by the worker before each item,
        /// each folder and each page.
        /// </summary>
        private bool cancel_process = false;
        private MboxStorageWriter sw;
        /// <summary>
        /// PST folder that receives items. The worker assigns the AddFolder result for each folder
        /// and again after a split.
        /// </summary>
        private FolderInfo currentFolder;
        /// <summary>
        /// Open PST store. CreatePST creates or opens it, and ReleaseStore closes it.
        /// </summary>
        PersonalStorage pst;
        /// <summary>
        /// Running number appended to split PST names. It starts at 0 and goes up on every
        /// split-mode call to getPSTPath, so the first file is name(0).pst and the next is
        /// name(1).pst.
        /// </summary>
        private int pstindex = 0;
        private string tempPath = "";

        private int counter_upload = 0;
        private MboxStorageWriter mboxStorageWriter;

        /// <summary>
        /// Flattened descendants of the tree's root nodes. Load fills it once, and
        /// CheckFolderForSave searches it by FullPath.
        /// </summary>
        List<TreeNode> ListTreeNode = new List<TreeNode>();
        /// <summary>
        /// Split limit in bytes, chosen from textFileSize1 when a job starts. A value of 0 or less
        /// turns the split check off.
        /// </summary>
        private long splitersize;
        private long pstspliterSize;
        private FindItemsResults<Item> findResults;
        /// <summary>
        /// IMAP folder list that ImapInitFolderPathID searches for an "Inbox" fallback.
        /// </summary>
        private ImapFolderInfoCollection folderInfoColl;
        /// <summary>
        /// IMAP target for the current source folder. While it is null, LoadAndSaveMessage skips
        /// the IMAP append.
        /// </summary>
        private ImapFolderInfo ImapCurrentFolder;

        /// <summary>
        /// Path and type of the folder in progress. They are kept as fields so the UI delegates can
        /// show the path.
        /// </summary>
        private string _folder_path = "";
        private string _folder_type = "";

        /// <summary>
        /// Copy of the size combo's text. It is taken inside an Invoke so the worker thread reads a
        /// string rather than the control.
        /// </summary>
        private string textFileSize1 = "1-GB";
       
        /// <summary>
        /// Base name for the PST and merged MBOX files. It is set from each source list entry's
        /// selected_mailbox.
        /// </summary>
        public string DestinationStoreName { get; set; }

        /// <summary>
        /// True once a destination account has been connected. Together with destination_exservices
        /// or destination_imap_client it decides whether the migration row is offered and whether
        /// "Migrate Now" may start.
        /// </summary>
        public bool destination_connecting_thread { get; set; } = false;
        public ImapClient destination_imap_client { get; set; }
        public string destination_defaultusername { get; set; }
        public List<string> destination_MailBoxList { get; set; }
        /// <summary>
        /// Mailbox the migration writes into. O365CreateFolder uses it to address that mailbox's
        /// well-known folders; when it is empty, the signed-in user's own folders are used instead.
        /// </summary>
        public string destination_current_selected_mailbox { get; set; }
        public AccessParameters destination_access_paramiter { get; set; } = null;
        public ExchangeService destination_exservices { get; set; }

        //Office365 Server Parameters
        private Folder dO365CurrentFolder;

        /// <summary>
        /// Destination folders for contacts, calendar items and tasks. O365CreateFolder fills them
        /// when a folder path names such a folder, and LoadAndSaveMessage imports contacts and
        /// appointments only while the matching field is not null.
        /// </summary>
        private Folder dO365ContactCurrentFolder;
        private Folder dO365CalendarCurrentFolder;
        private Folder dO365TaskCurrentFolder;
      
        ItemView view = new ItemView(35);
        /// <summary>
        /// Folder tree of the caller. It must be set before the form loads, because the load
        /// handler walks its nodes.
        /// </summary>
        public TreeView treeView { get; set; }
        private int counter;
        /// <summary>
        /// Once an IMAP server rejects a top-level folder, this stays true and every later folder
        /// is created under Inbox for the rest of the form's life.
        /// </summary>
        private bool prefixInbox;
        /// <summary>
        /// Per-mailbox cache directory under the local application data folder. Every downloaded
        /// item is written here before it is converted.
        /// </summary>
        private string LocalSourceStore = "";
        /// <summary>
        /// Set to true while a token refresh runs and reset to false only when the refresh
        /// succeeds.
        /// </summary>
        private bool ews_refresh;

        public DownloadMailboxFolder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the option list and the flattened node list. When a destination Exchange service
        /// or IMAP client is connected, the migration row goes first and is pre-checked, so
        /// selecting row 0 at the end picks it over PST.
        /// </summary>
        private void DownloadMailboxFolder_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(box_title))
            {
                this.Text = box_title;
            }

            // Uses the EWS path of the folder the form was opened for, but only when its folder
            // info carries a display name.
            if (currentFolderInfo != null && currentFolderInfo._ews_folderInfo != null && !string.IsNullOrEmpty(currentFolderInfo._ews_folderInfo.DisplayName))
            {
                selected_folder_path = currentFolderInfo._ews_folderPath;
            }

            // The first source entry's folders are used until the worker loads each entry's own
            // list.
            if (sourceFileListData != null && sourceFileListData.Count() > 0)
            {
                FolderList = sourceFileListData[0].FolderList;
            }

            ExportDataOption exportData = new ExportDataOption();

            // A connected Exchange destination takes priority over IMAP when both are set.
            if (destination_connecting_thread && destination_exservices != null)
            {
                destination_current_selected_mailbox = destination_defaultusername;

                exportData = new ExportDataOption();
                exportData.exportcheck = true;
                exportData.ExportOption = "OFFICE365";
                exportData.ExportDesc = "Migrate into Office365 and Live Exchange Server";
                exportOptionList.Add(exportData);

                export_mode = "office365";
                buttonBrowse.Text = "Change Mailboxes";
                labelDestination.Text = "Please change to Destination Migration Mailbox : ";
            }
            else if(destination_connecting_thread && destination_imap_client != null)
            {
                destination_current_selected_mailbox = destination_defaultusername;

                exportData = new ExportDataOption();
                exportData.exportcheck = true;
                exportData.ExportOption = "IMAP";
                exportData.ExportDesc = "Migrate into Gmail, Yahoo!Mail, Zoho Mail and any IMAP Email Account";
                exportOptionList.Add(exportData);

                export_mode = "imap";
                buttonBrowse.Text = "Change Mailboxes";
                labelDestination.Text = "Please change to Destination Migration Mailbox : ";
            }
            else
            {
                buttonBrowse.Text = "Browse";
                labelDestination.Text = "Please Select Destination Path :";
            }

            //Outlook Professional Options
            exportData = new ExportDataOption();
            exportData.ExportOption = "PST";
            exportData.ExportDesc = "Export to Outlook PST";
            exportOptionList.Add(exportData);

            exportData = new ExportDataOption();
            exportData.ExportOption = "EML";
            exportData.ExportDesc = "Export to Windows Live Message";
            exportOptionList.Add(exportData);

            exportData = new ExportDataOption();
            exportData.ExportOption = "EMLX";
            exportData.ExportDesc = "Export to MAC EMLX Message";
            exportOptionList.Add(exportData);

            exportData = new ExportDataOption();
            exportData.ExportOption = "MSG";
            exportData.ExportDesc = "Export to Outlook Message";
            exportOptionList.Add(exportData);

            exportData = new ExportDataOption();
            exportData.ExportOption = "HTML";
            exportData.ExportDesc = "Export Message to HTML";
            exportOptionList.Add(exportData);

            exportData = new ExportDataOption();
            exportData.ExportOption = "MBOX";
            exportData.ExportDesc = "Export to MBOX Format";
            exportOptionList.Add(exportData);

            exportData = new ExportDataOption();
            exportData.ExportOption = "ICS";
            exportData.ExportDesc = "Export Calendar to ICS";
            exportOptionList.Add(exportData);

            exportData = new ExportDataOption();
            exportData.ExportOption = "VCF";
            exportData.ExportDesc = "Export Contact to vCard (*.vcf)";
            exportOptionList.Add(exportData);

            exportData = new ExportDataOption();
            exportData.ExportOption = "PDF";
            exportData.ExportDesc = "Export Message to PDF";
            exportOptionList.Add(exportData);

            // Selecting row 0 raises objectListView1_SelectedIndexChanged, which sets export_mode
            // and the button labels from that row.
            objectListView1.AddObjects(exportOptionList);
            objectListView1.SelectedIndex = 0;

            // Index 0 is "100-MB" in the designer list. The worker copies this text into
            // textFileSize1 when a job starts.
            textFileSize.SelectedIndex = 0;

            // Only the descendants of each root are added to ListTreeNode, so CheckFolderForSave
            // never matches a root node itself.
            foreach (TreeNode node in treeView.Nodes)
            {
                BuildTreeNodeList(ListTreeNode, node);
            }

            tempPath = Path.GetTempPath();
        }

        /// <summary>
        /// Browse button. In office365 mode it opens the mailbox picker for the destination; in
        /// every other mode it opens a folder picker for file output.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (export_mode == "office365")
            {
                bool change_status = false;

                if (destination_MailBoxList != null && destination_MailBoxList.Count > 0)
                {
                    // The picker receives the destination mailbox list and service, with the
                    // current mailbox preselected, or the default one when no mailbox has been
                    // chosen yet.
                    ChangeMailbox frmMapping = new ChangeMailbox();
                    frmMapping.MailBoxList = destination_MailBoxList;
                    frmMapping.exservices = destination_exservices;

                    if (!string.IsNullOrEmpty(destination_current_selected_mailbox))
                    {
                        frmMapping._current_selected_mailbox = destination_current_selected_mailbox;
                    }
                    else
                    {
                        frmMapping._current_selected_mailbox = destination_defaultusername;
                    }

                    frmMapping.StartPosition = FormStartPosition.CenterParent;
                    // The closing handler copies the picked mailbox back only when the picker
                    // reports changeAction, so closing without a change keeps the previous choice.
                    frmMapping.FormClosed += (_, arg) =>
                    {
                        if (frmMapping != null && frmMapping.changeAction)
                        {
                            change_status = true;
                            destination_current_selected_mailbox = frmMapping._current_selected_mailbox;
                        }

                        frmMapping = null;
                    };

                    // ShowDialog blocks until the picker closes, so the handler above has run by
                    // the time this click handler returns.
                    frmMapping.ShowDialog();
                }
            }
            else
            {
                FolderBrowserDialog fldBrowserDlg1 = new FolderBrowserDialog();

                if ((fldBrowserDlg1.ShowDialog() == DialogResult.OK))
                {
                    destinationPath = fldBrowserDlg1.SelectedPath;

                    if (destinationPath != "")
                    {
                        // Builds a folder-safe stamp from the current time as formatted by the
                        // current culture. ':', ',' and '\' are dropped, and '/' and '.' become
                        // '-', so a time part of 14:07:09 becomes 140709 and date separators turn
                        // into dashes.
                        string filestr = DateTime.Now.ToString();
                        filestr = filestr.Replace(":", "");
                        filestr = filestr.Replace(",", "");
                        filestr = filestr.Replace("\\", "");
                        filestr = filestr.Replace("/", "-");
                        filestr = filestr.Replace(".", "-");
                        // The stamped subfolder is created at once, so each confirmed Browse gives
                        // a fresh output folder.
                        destinationPath = PathCombine(destinationPath, "vendor-" + filestr);
                        if (!Directory.Exists(destinationPath))
                        {
                            Directory.CreateDirectory(destinationPath);
                        }

                        textBox1.Text = destinationPath;
                    }
                }
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (buttonCancel.Text == "Cancel")
            {
                cancel_process = true;
                System.Threading.Thread.Sleep(500);
                // The half-second pause gives the worker a chance to see the flag between items
                // before the form closes.
                this.Close();
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Opens or creates the PST at Path. The PSTStoreName argument is replaced by storename in
        /// both branches, so getPSTPath must run first to set that field.
        /// </summary>
        private void CreatePST(string Path, string PSTStoreName)
        {
            if (pMode.Checked)
            {
               PSTStoreName = storename;
            }
            else { PSTStoreName = storename; }

            if (!File.Exists(Path))
            {
                // A new file is created in Unicode format.
                pst = PersonalStorage.Create(Path, FileFormatVersion.Unicode);
            }
            else
            {
                // An existing file is opened for writing. If it cannot be opened, it is deleted
                // and a new Unicode PST is created in its place.
                try { pst = PersonalStorage.FromFile(Path, true); }
                catch (Exception) { File.Delete(Path); pst = PersonalStorage.Create(Path, FileFormatVersion.Unicode); }
            }
            // With a non-empty name, the store is renamed and the standard folders are added. An
            // exception from any of these calls ends the list silently, so a reopened PST that
            // already has some of them is still returned for use.
            if (PSTStoreName != "")
            {
                pst.Store.ChangeDisplayName(PSTStoreName);

                try
                {
                    pst.CreatePredefinedFolder("Calendar", StandardIpmFolder.Appointment);
                    pst.CreatePredefinedFolder("Contacts", StandardIpmFolder.Contacts);
                    pst.CreatePredefinedFolder("Journal", StandardIpmFolder.Journal);
                    pst.CreatePredefinedFolder("Inbox", StandardIpmFolder.Inbox);
                    pst.CreatePredefinedFolder("Outbox", StandardIpmFolder.Outbox);
                    pst.CreatePredefinedFolder("Sent Items", StandardIpmFolder.SentItems);
                    pst.CreatePredefinedFolder("Drafts", StandardIpmFolder.Drafts);
                }
                catch { }
            }
        }

        /// <summary>
        /// Disposes the PST so the file is closed before a split opens the next one or the job
        /// ends. Errors, including a null store, are ignored.
        /// </summary>
        private void ReleaseStore()
        {
            try
            {
                pst.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Counts checked leaf nodes only. A node with children is counted through its children,
        /// whatever its own check state: a parent with three children of which two are checked adds
        /// 2. A null collection gives 0.
        /// </summary>
        private int TreeviewCountCheckedNodes(TreeNodeCollection treeNodeCollection)
        {
            int count = 0;

            if (treeNodeCollection != null)
            {
                foreach (TreeNode node in treeNodeCollection)
                {
                    if (node.Nodes.Count == 0 && node.Checked)
                    {
                        count += 1;
                    }
                    else if (node.Nodes.Count > 0)
                    {
                        count += TreeviewCountCheckedNodes(node.Nodes);
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Walks or builds a PST folder path from the root, matching names with exact case, and
        /// stores the last folder in this.currentFolder before returning its full path. Doubled
        /// backslashes are stripped out and the rest is split on backslash and slash; each missing
        /// segment is added without a folder type.
        /// </summary>
        private string initFolder(string FolderPath)
        {
            try
            {
                while (FolderPath.Contains(@"\\"))
                {
                    FolderPath = FolderPath.Replace(@"\\", "");
                }

                string[] pathsplit = FolderPath.Split(new string[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries);

                FolderInfo currentFolder = pst.RootFolder;

                foreach (string path in pathsplit)
                {
                    if (pst != null)
                    {
                        try
                        {
                            IEnumerable<FolderInfo> folderenum = currentFolder.EnumerateFolders();
                            bool found = false;

                            foreach (FolderInfo sub_folder in folderenum)
                            {
                                // The loop does not break, so when two subfolders share a name,
                                // the last one enumerated becomes the current folder.
                                if (sub_folder.DisplayName == path)
                                {
                                    found = true;
                                    currentFolder = sub_folder;
                                }
                            }

                            if (!found)
                            {
                                currentFolder = currentFolder.AddSubFolder(path);
                            }
                        }
                        catch { }
                    }
                }

                this.currentFolder = currentFolder;
            }
            catch
            {
            }

            // If anything above throws, the path returned is that of whatever this.currentFolder
            // held before the call.
            return this.currentFolder.RetrieveFullPath();
        }

        /// <summary>
        /// Finds or creates the PST folder for a source path, matching names without regard to
        /// case, and returns the deepest folder reached. FolderType is lowercased, so it must not
        /// be null. A segment whose lookup or creation throws leaves currentFolder at its parent,
        /// so the later segments are created one level higher.
        /// </summary>
        public FolderInfo AddFolder(string folderPath, string FolderType)
        {
            while (folderPath.Contains(@"\\"))
            {
                folderPath = folderPath.Replace(@"\\", "");
            }

            string[] pathsplit = folderPath.Split(new string[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries);

            // Maps the type by keyword, checked in this order: appointment or calendar, then
            // activity or journal, then task, then stickynote, then contact. "Calendar" gives
            // IPF.Appointment, "Tasks" gives IPF.Task and "IPF.Contact" gives IPF.Contact, while
            // an unmatched type such as "IPF.Note" passes through unchanged.
            if (FolderType == "Appointment" || FolderType.ToLower().Contains("calendar") || FolderType.ToLower().Contains("appointment"))
            {
                FolderType = "IPF.Appointment";
            }
            else if (FolderType == "Activity" || FolderType == "journal" || FolderType.ToLower().Contains("journal") || FolderType.ToLower().Contains("activity"))
            {
                FolderType = "IPF.Activity";
            }
            else if (FolderType == "Task" || FolderType == "task" || FolderType.ToLower().Contains("task"))
            {
                FolderType = "IPF.Task";
            }
            else if (FolderType == "Notes" || FolderType == "note" || FolderType.ToLower().Contains("stickynote"))
            {
                FolderType = "IPF.StickyNote";
            }
            else if (FolderType == "Contact" || FolderType == "contact" || FolderType.ToLower().Contains("contact"))
            {
                FolderType = "IPF.Contact";
            }

            FolderInfo currentFolder = pst.RootFolder;

            foreach (string path in pathsplit)
            {
                if (pst != null)
                {
                    try
                    {
                        IEnumerable<FolderInfo> folderenum = currentFolder.EnumerateFolders();
                        bool found = false;

                        foreach (FolderInfo sub_folder in folderenum)
                        {
                            if (sub_folder.DisplayName.ToLower() == path.ToLower())
                            {
                                found = true;
                                currentFolder = sub_folder;
                            }
                        }

                        if (!found)
                        {
                            // A segment named "Top-of-Information" forces IPF.Note, and an empty
                            // type is guessed from the segment name. FolderType is one variable
                            // for the whole loop, so the type chosen for the first created segment
                            // is reused for deeper created segments: creating "Contacts\Work" when
                            // neither exists makes both IPF.Contact.
                            if (path == "Top-of-Information") { FolderType = "IPF.Note"; }

                            if (FolderType == "")
                            {
                                if (path == "Inbox") { FolderType = "IPF.Note"; }
                                else if (path == "Contacts") { FolderType = "IPF.Contact"; }
                                else if (path == "Calendar") { FolderType = "IPF.Appointment"; }
                                else if (path == "Journal") { FolderType = "IPF.Activity"; }
                                else if (path == "Notes") { FolderType = "IPF.StickyNote"; }
                                else if (path == "Tasks") { FolderType = "IPF.Task"; }
                                else FolderType = "IPF.Note";
                            }
                            currentFolder = currentFolder.AddSubFolder(path, FolderType);
                        }
                    }
                    catch { }
                }
            }

            return currentFolder;
        }

        /// <summary>
        /// Builds the output PST path and records it in pstpath; the file goes into
        /// destinationPath. In split mode (pMode), ".ost" or ".OST" is removed from the store name
        /// and the running index is added, so "box.ost" gives "box(0).pst", then "box(1).pst" on
        /// the next split.
        /// </summary>
        public string getPSTPath(string SelectedFolder)
        {
            if (pMode.Checked)
            {
                storename = DestinationStoreName;
                storename = storename.Replace(".ost", "");
                storename = storename.Replace(".OST", "");
                storename = storename + "(" + pstindex.ToString() + ")";
                pstindex++;
            }
            else { storename = DestinationStoreName; }
            // Without split mode the name is the store name as given, so each mailbox gets its own
            // file.
            string pstpath = destinationPath + @"\" + storename + ".pst";
            if (File.Exists(pstpath))
            {
                string newname = DateTime.Now.ToString();
                newname = newname.Replace(":", "");
                newname = newname.Replace(@"\", "");
                newname = newname.Replace("/", "");
                newname = newname.Replace("?", "");
                // If the file already exists, a stamp from the current time, with ':', '\', '/'
                // and '?' removed, is inserted before ".pst", so an earlier export is left in
                // place.
                pstpath = destinationPath + @"\" + storename + newname + ".pst";
            }
            this.pstpath = pstpath;
            return pstpath;
        }

        /// <summary>
        /// Appends every descendant of Node depth first, each parent before its children. Node
        /// itself is not added.
        /// </summary>
        public void BuildTreeNodeList(List<TreeNode> Nodes, TreeNode Node)
        {
            foreach (TreeNode TN in Node.Nodes)
            {
                Nodes.Add(TN);
                BuildTreeNodeList(Nodes, TN);
            }
        }

        /// <summary>
        /// Finds the node whose FullPath equals fullpath and returns its check state. The first
        /// match decides, and no match returns false, so folders missing from the list are skipped.
        /// </summary>
        private bool CheckFolderForSave(string fullpath)
        {
            bool status = false;

            foreach (TreeNode node in ListTreeNode)
            {
                if (node.FullPath == fullpath)
                {
                    if (node.Checked)
                    {
                        status = true;
                        break;
                    }
                    else
                    {
                        status = false;
                        break;
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Returns the file length in bytes, or 0 when the file is missing or unreadable, so a PST
        /// that has not been written yet never triggers a split.
        /// </summary>
        private long GetFileSize(string filePath)
        {
            long file_length = 0;
            try
            {
                FileInfo file_info = new FileInfo(filePath);
                file_length = file_info.Length;
            }
            catch
            {
            }

            return file_length;
        }

        /// <summary>
        /// Appends each non-empty segment of append, split on backslash and slash, with
        /// Path.Combine, so mixed separators come out uniform: "C:\out" plus "Inbox/Sub\" gives
        /// "C:\out\Inbox\Sub". A null or empty append returns sourcePath unchanged.
        /// </summary>
        private string PathCombine(string sourcePath, string append)
        {
            if (!string.IsNullOrEmpty(append))
            {
                string[] str_split = append.Split(new string[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries);

                for (int index = 0; index < str_split.Count(); index++)
                {
                    if (!string.IsNullOrEmpty(str_split[index]))
                    {
                        sourcePath = Path.Combine(sourcePath, str_split[index]);
                    }
                }
            }

            return sourcePath;
        }

        /// <summary>
        /// Writes the bytes to a new or truncated file and returns true; a null array leaves an
        /// empty file. Doubled backslashes are removed from the name first, and any failure returns
        /// false.
        /// </summary>
        public bool ByteArrayToFile(string _FileName, byte[] _ByteArray)
        {
            try
            {
                while (_FileName.Contains(@"\\"))
                {
                    _FileName = _FileName.Replace(@"\\", "");
                }

                FileStream _FileStream = new FileStream(_FileName, FileMode.Create, FileAccess.Write);

                if (_ByteArray != null)
                {
                    _FileStream.Write(_ByteArray, 0, _ByteArray.Length);
                }

                _FileStream.Close();
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Returns the length of str, or 0 for null because the exception is swallowed.
        /// </summary>
        private int CountLenght(string str)
        {
            int length = 0;

            try
            {
                length = str.Length;
            }
            catch
            { }

            return length;
        }

        /// <summary>
        /// Removes colons and every space, so "Re: Plan A" becomes "RePlanA".
        /// </summary>
        private string GetValidFileName(string fileName)
        {
            fileName = fileName.Replace(":", "");
            return fileName.Replace(" ", string.Empty);
        }

        /// <summary>
        /// Hashes the id with MD5 over its bytes in the system default code page and returns 32
        /// lowercase hex digits. The same Exchange id always maps to the same cache file name
        /// across runs, which is what lets LoadAndSaveMessage reuse a file and log "Already
        /// Download Items". On failure an empty string is returned.
        /// </summary>
        private string getUniqueId(string input)
        {
            StringBuilder strFileMd5Hash = new StringBuilder();
            try
            {
                byte[] ByteArr = Encoding.Default.GetBytes(input);

                System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();

                byte[] arrFileMd5Hash = md5.ComputeHash(ByteArr);

                for (int i = 0; i < arrFileMd5Hash.Length; i++)
                    strFileMd5Hash.Append(arrFileMd5Hash[i].ToString("x2"));
            }
            catch { }

            return strFileMd5Hash.ToString();
        }

        /// <summary>
        /// Clears the directory's attributes, deletes its files, recurses into each subdirectory
        /// and finally removes the directory. An exception, such as one from a locked file,
        /// propagates to the caller.
        /// </summary>
        public static void RecursiveDelete(DirectoryInfo baseDir)
        {
            baseDir.Attributes = FileAttributes.Normal;
            foreach (var childDir in baseDir.GetFiles())
                childDir.Delete();

            foreach (var childDir in baseDir.GetDirectories())
                RecursiveDelete(childDir);

            baseDir.Delete(true);
        }

        /// <summary>
        /// Formats a byte count in binary units with up to two decimals. 1536 gives "1.5 KB",
        /// 1073741824 gives "1 GB", and 0 or a negative count gives "0 Bytes".
        /// </summary>
        private string GetFileSize(double byteCount)
        {
            string size = "0 Bytes";

            if (byteCount >= 1073741824.0)

                size = String.Format("{0:##.##}", byteCount / 1073741824.0) + " GB";

            else if (byteCount >= 1048576.0)

                size = String.Format("{0:##.##}", byteCount / 1048576.0) + " MB";

            else if (byteCount >= 1024.0)

                size = String.Format("{0:##.##}", byteCount / 1024.0) + " KB";

            else if (byteCount > 0 && byteCount < 1024.0)

                size = byteCount.ToString() + " Bytes";

            return size;
        }

        /// <summary>
        /// Escapes each listed character into one regex alternation and replaces every match with
        /// "-", so "a/b?c" becomes "a-b-c".
        /// </summary>
        protected string hasSpecialChar(string input)
        {
            string[] specialCharacters = { @"\", "|", "!", "#", "$", "%", "&", "/", "=", "?", "»", "«", "@", "£", "§", "€", "{", "}", "^", ";", "'", "<", ">", ",", "`" };

            string specialFilter = string.Join("|", specialCharacters.Select(s => Regex.Escape(s)));
            return Regex.Replace(input, @specialFilter, "-");
        }

        /// <summary>
        /// Writes one page of EWS results to the cache and then to the target chosen by
        /// export_mode, adding one log row per item. counter is the folder's total item count and
        /// appears after the slash in the status text. The caller must have prepared the target for
        /// the mode: currentFolder, a dO365 folder, ImapCurrentFolder, SourceFolderPath or
        /// mboxWriter.
        /// </summary>
        private void LoadAndSaveMessage(int counter, FindItemsResults<Item> findResults, string folderPath)
        {
            if (findResults != null)
            {
                if (buttonDownloadNow.InvokeRequired)
                {
                    // This runs on the BackgroundWorker thread, so control updates go through
                    // Invoke. Maximum is the folder's TotalCount rather than the page size, so the
                    // bar spans all pages of the folder.
                    buttonDownloadNow.Invoke(new MethodInvoker(delegate { progressBar1.Maximum = findResults.TotalCount; }));
                }
                else
               progressBar1.Maximum = findResults.TotalCount;

                // The cache folder mirrors the cleaned source path under LocalSourceStore.
                // CreateDirectory does nothing when the folder already exists.
                string local_folderpath = PathCombine(LocalSourceStore, folderPath);

                if (!File.Exists(local_folderpath))
                {
                    Directory.CreateDirectory(local_folderpath);
                }

                // The log name carries the page's item count, so with 35-item pages most pages of
                // a folder share one file name.
                string logPath = PathCombine(local_folderpath, "download-logs_items_" + findResults.Items.Count.ToString() + ".csv");

                LogWriter logger = new LogWriter();
                logger.LogWriterOpen(logPath);

                if (findResults.Items.Count > 0)
                {
                    foreach (Item item in findResults)
                    {
                        // Cancel is checked before each item, so it takes effect after the item
                        // that is in progress.
                        if (cancel_process)
                        {       
                            break;
                        }
                        // message_counter is per folder, so the Demo cap is 30 items per folder
                        // rather than per run.
                        if (SoftwareAs == "Demo" && message_counter >= 30)
                        {
                            break;
                        }
                        if (!cancel_process)
                        {
                            message_counter++;

                            try
                            {
                                LogItem _log1 = new LogItem();

                                // Appointments are fetched with their MIME content and kept as an
                                // .ics file named by the MD5 of their id. An existing file is
                                // reused without a new download.
                                if ((item.ItemClass == "IPM.Appointment"))
                                {
                                    try
                                    {
                                        _log1.ItemsId = item.Id.UniqueId;

                                        PropertySet properties = new PropertySet(ItemSchema.MimeContent);

                                        Appointment _appointMent = Appointment.Bind(exservices, item.Id, properties);

                                        LocalSourceItemEMLPath = PathCombine(local_folderpath, getUniqueId(item.Id.UniqueId) + ".ics");

                                        if (!File.Exists(LocalSourceItemEMLPath))
                                        {
                                            using (FileStream fileStream = new FileStream(LocalSourceItemEMLPath, FileMode.Create, FileAccess.Write))
                                            {
                                                fileStream.Write(_appointMent.MimeContent.Content, 0, _appointMent.MimeContent.Content.Length);
                                            }

                                            _log1.comments = "Download Items"; 
                                        }
                                        else
                                        {
                                            _log1.comments = "Already Download Items";
                                        }

                                        // The cached iCalendar is reloaded with Aspose and wrapped
                                        // as an alternate view in an empty MailMessage, so it can
                                        // become a MapiMessage for the PST and Exchange paths.
                                        Aspose.Email.Calendar.Appointment meeting = Aspose.Email.Calendar.Appointment.Load(LocalSourceItemEMLPath);

                                        Aspose.Email.MailMessage message = new Aspose.Email.MailMessage();

                                        message.AddAlternateView(meeting.RequestApointment());

                                        Aspose.Email.Mapi.MapiMessage msg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(message);

                                        // Modes not named below, such as eml or pdf, fall into the
                                        // last branch and write the appointment as a numbered .ics
                                        // file.
                                        if (export_mode == "pst")
                                        {
                                            if (currentFolder != null)
                                            {
                                                try
                                                {
                                                    currentFolder.AddMessage(msg);

                                                    _log1.ItemsStatus = "Success";
                                                }
                                                catch (Exception ex)
                                                {
                                                    _log1.ItemsStatus = "Error";
                                                    _log1.comments = ex.Message;
                                                }
                                            }
                                        }
                                        else if (export_mode == "office365")
                                        {
                                            if (dO365CalendarCurrentFolder != null)
                                            {
                                                try
                                                {
                                                    // The whole MapiMessage is handed to
                                                    // ImportAppointmentItems, which converts it to a
                                                    // calendar item.
                                                    ImportAppointmentItems(dO365CalendarCurrentFolder.Id, msg);

                                                    _log1.ItemsStatus = "Success";
                                                }
                                                catch (Exception exa)
                                                {
                                                    _log1.ItemsStatus = "Error";
                                                    _log1.comments = exa.Message;

                                                    System.Console.WriteLine(exa.Message);
                                                }
                                            }
                                        }
                                        else if (export_mode == "imap")
                                        {
                                            if (ImapCurrentFolder != null)
                                            {
                                                // IMAP keeps messages only, so the meeting request
                                                // is appended as one, saved beside the cached .ics.
                                                string exportemlPath = Path.ChangeExtension(LocalSourceItemEMLPath, ".eml");
                                                msg.Save(exportemlPath, Aspose.Email.SaveOptions.DefaultEml);
                                                ImapImportMailItems(exportemlPath);

                                                _log1.ItemsStatus = "Success";
                                            }
                                        }
                                        else if (export_mode == "ics")
                                        {
                                            string exportPath = PathCombine(SourceFolderPath, message_counter.ToString() + ".ics");

                                            meeting.Save(exportPath, Aspose.Email.Calendar.AppointmentSaveFormat.Ics);

                                            _log1.ItemsStatus = "Success";
                                        }
                                        else if (export_mode == "msg")
                                        {
                                            string exportPath = PathCombine(SourceFolderPath, message_counter.ToString() + ".msg");

                                            meeting.Save(exportPath, Aspose.Email.Calendar.AppointmentSaveFormat.Msg);
                                            _log1.ItemsStatus = "Success";
                                        }
                                        else
                                        {
                                            string exportPath = PathCombine(SourceFolderPath, message_counter.ToString() + ".ics");

                                            meeting.Save(exportPath, Aspose.Email.Calendar.AppointmentSaveFormat.Ics);

                                            _log1.ItemsStatus = "Success";
                                        }

                                        _appointMent = null;

                                        _log1.ItemsSubject = msg.Subject;
                                        _log1.ItemsFolder = folderPath;
                                        _log1.DateTime = DateTime.Now;
                                    }
                                    catch (Exception ex)
                                    {
                                        _log1.ItemsStatus = "Error";
                                        _log1.comments = ex.Message;
                                    }

                                    // The log row is written even when an earlier step throws,
                                    // because the write sits after the inner catch.
                                    logger.Write(_log1);
                                }
                                else if (item.ItemClass == "IPM.Contact")
                                {
                                    try
                                    {
                                        PropertySet properties = new PropertySet(ItemSchema.MimeContent);
                                        Contact contact = Contact.Bind(exservices, item.Id, properties);

                                        _log1.ItemsId = item.Id.UniqueId;

                                        LocalSourceItemEMLPath = PathCombine(local_folderpath, getUniqueId(item.Id.UniqueId) + ".vcf");

                                        if (!File.Exists(LocalSourceItemEMLPath))
                                        {
                                            using (FileStream fileStream = new FileStream(LocalSourceItemEMLPath, FileMode.Create, FileAccess.Write))
                                            {
                                                fileStream.Write(contact.MimeContent.Content, 0, contact.MimeContent.Content.Length);
                                            }
                                        }

                                        Aspose.Email.Mapi.MapiContact mapiContact = Aspose.Email.Mapi.MapiContact.FromVCard(LocalSourceItemEMLPath);

                                        if (export_mode == "pst")
                                        {
                                            if (currentFolder != null)
                                            {
                                                try
                                                {
                                                    // The item is a MapiContact, so it is added with
                                                    // AddMapiMessageItem.
                                                    currentFolder.AddMapiMessageItem(mapiContact);

                                                    _log1.ItemsStatus = "Success";
                                                }
                                                catch (Exception ex)
                                                {
                                                    _log1.ItemsStatus = "Error";
                                                    _log1.comments = ex.Message;
                                                }
                                            }
                                        }
                                        else if (export_mode == "office365")
                                        {
                                            if (dO365ContactCurrentFolder != null)
                                            {
                                                try
                                                {
                                                    // The returned status string is "success" or the
                                                    // error, which the row keeps as its comment.
                                                    string contactStatus = ImportContactItems(dO365ContactCurrentFolder.Id, mapiContact);
                                                    _log1.ItemsStatus = contactStatus == "success" ? "Success" : "Error";
                                                    _log1.comments = contactStatus;
                                                }
                                                catch (Exception ex)
                                                {
                                                    _log1.ItemsStatus = "Error";
                                                    _log1.comments = ex.Message;
                                                }
                                            }
                                        }
                                        else if (export_mode == "imap")
                                        {
                                            if (ImapCurrentFolder != null)
                                            {
                                                // IMAP keeps messages only, so the vCard is appended
                                                // as the body of a message named after the contact.
                                                Aspose.Email.MailMessage card = new Aspose.Email.MailMessage();
                                                card.Subject = mapiContact.NameInfo.DisplayName;
                                                card.AddAlternateView(Aspose.Email.AlternateView.CreateAlternateViewFromString(File.ReadAllText(LocalSourceItemEMLPath), Encoding.UTF8, "text/vcard"));
                                                string exportemlPath = Path.ChangeExtension(LocalSourceItemEMLPath, ".eml");
                                                Aspose.Email.Mapi.MapiMessage.FromMailMessage(card).Save(exportemlPath, Aspose.Email.SaveOptions.DefaultEml);
                                                ImapImportMailItems(exportemlPath);

                                                _log1.ItemsStatus = "Success";
                                            }
                                        }
                                        else if (export_mode == "vcf")
                                        {
                                            // File names come from message_counter, so a folder's
                                            // contacts become 1.vcf, 2.vcf and so on in
                                            // SourceFolderPath.
                                            string exportPath = PathCombine(SourceFolderPath, message_counter.ToString() + ".vcf");

                                            mapiContact.Save(exportPath, Aspose.Email.Mapi.ContactSaveFormat.VCard);

                                            _log1.ItemsStatus = "Success";
                                        }
                                        else if (export_mode == "msg")
                                        {
                                            string exportPath = PathCombine(SourceFolderPath, message_counter.ToString() + ".msg");

                                            mapiContact.Save(exportPath, Aspose.Email.Mapi.ContactSaveFormat.Msg);

                                            _log1.ItemsStatus = "Success";
                                        }
                                        else
                                        {
                                            string exportPath = PathCombine(SourceFolderPath, message_counter.ToString() + ".vcf");

                                            mapiContact.Save(exportPath, Aspose.Email.Mapi.ContactSaveFormat.VCard);

                                            _log1.ItemsStatus = "Success"; 
                                        }

                                        contact = null;
                                        _log1.ItemsSubject = mapiContact.NameInfo.DisplayName;
                                        _log1.ItemsFolder = folderPath;
                                        _log1.DateTime = DateTime.Now;
                                        logger.Write(_log1);
                                    }
                                    catch(Exception ex)
                                    {
                                        // A contact that fails to load or convert writes its
                                        // row here.
                                        _log1.ItemsStatus = "Error";
                                        _log1.comments = ex.Message;
                                        _log1.ItemsFolder = folderPath;
                                        _log1.DateTime = DateTime.Now;
                                        logger.Write(_log1);
                                    }
                                }
                                else
                                {
                                    // Mail and every other item class go through an .eml cache.
                                    // The item is bound from EWS only when that file is missing,
                                    // so a rerun without "Download Fresh Data" does not download
                                    // it again.
                                    try
                                    {
                                        PropertySet properties = new PropertySet(ItemSchema.MimeContent);

                                        _log1.ItemsId = item.Id.UniqueId;

                                        LocalSourceItemEMLPath = PathCombine(local_folderpath, getUniqueId(item.Id.UniqueId) + ".eml");

                                        if (!File.Exists(LocalSourceItemEMLPath))
                                        {
                                            Item message = Item.Bind(exservices, item.Id, properties);

                                            using (FileStream fileStream = new FileStream(LocalSourceItemEMLPath, FileMode.Create, FileAccess.Write))
                                            {
                                                fileStream.Write(message.MimeContent.Content, 0, message.MimeContent.Content.Length);
                                            }

                                            _log1.comments = "Download Items";
                                        }
                                        else
                                        {
                                            _log1.comments = "Already Download Items";
                                        }

                                        // The cached file is loaded in two forms: message1
                                        // (MailMessage) feeds the MBOX writer, and msg
                                        // (MapiMessage) feeds the other targets.
                                        Aspose.Email.MailMessage message1 = Aspose.Email.MailMessage.Load(LocalSourceItemEMLPath);
                                        Aspose.Email.Mapi.MapiMessage msg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(message1);

                                        if (export_mode == "pst")
                                        {
                                            if (currentFolder != null)
                                            {
                                                try
                                                {
                                                    currentFolder.AddMessage(msg);

                                                    _log1.ItemsStatus = "Success";
                                                }
                                                catch (Exception ex)
                                                {
                                                    _log1.ItemsStatus = "Error";
                                                    _log1.comments = ex.Message;
                                                }
                                            }
                                        }
                                        else if (export_mode == "office365")
                                        {
                                            if (dO365CurrentFolder != null)
                                            {
                                                try
                                                {
                                                    // ImportMailItems swallows its own errors, so this
                                                    // branch logs Success unless the call itself throws.
                                                    ImportMailItems(dO365CurrentFolder.Id, msg);

                                                    _log1.ItemsStatus = "Success";
                                                }
                                                catch (Exception ex)
                                                {
                                                    _log1.ItemsStatus = "Error";
                                                    _log1.comments = ex.Message;
                                                }
                                            }
                                        }
                                        else if (export_mode == "imap")
                                        {
                                            try
                                            {
                                                if (ImapCurrentFolder != null)
                                                {
                                                    // The cached EML file is appended as it is, so the
                                                    // IMAP copy keeps the source MIME.
                                                    ImapImportMailItems(LocalSourceItemEMLPath);

                                                    _log1.ItemsStatus = "Success";
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                _log1.ItemsStatus = "Error";
                                                _log1.comments = ex.Message;
                                            }
                                        }
                                        else if (export_mode == "eml")
                                        {
                                            string exportemlPath = PathCombine(SourceFolderPath, message_counter.ToString() + ".eml");

                                            msg.Save(exportemlPath, Aspose.Email.SaveOptions.DefaultEml);

                                            _log1.ItemsStatus = "Success";
                                        }
                                        else if (export_mode == "emlx")
                                        {
                                            string exportPath = PathCombine(SourceFolderPath, message_counter.ToString() + ".emlx");

                                            msg.Save(exportPath, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.EmlxFormat));

                                            _log1.ItemsStatus = "Success";
                                        }
                                        else if (export_mode == "vcf")
                                        {
                                            string exportemlPath = PathCombine(SourceFolderPath, message_counter.ToString() + ".eml");

                                            msg.Save(exportemlPath, Aspose.Email.SaveOptions.DefaultEml);

                                            _log1.ItemsStatus = "Success"; 
                                        }
                                        else if (export_mode == "msg")
                                        {
                                            string exportPath = PathCombine(SourceFolderPath, message_counter.ToString() + ".msg");

                                            msg.Save(exportPath, Aspose.Email.SaveOptions.DefaultMsg);

                                            _log1.ItemsStatus = "Success"; 
                                        }
                                        else if (export_mode == "html")
                                        {
                                            string exportPath = PathCombine(SourceFolderPath, message_counter.ToString() + ".html");

                                            msg.Save(exportPath, Aspose.Email.SaveOptions.DefaultHtml);

                                            _log1.ItemsStatus = "Success";
                                        }
                                        else if (export_mode == "pdf")
                                        {
                                            try
                                            {
                                                string exportPath = PathCombine(SourceFolderPath, message_counter.ToString() + ".pdf");

                                                // The PDF branch has its own catch, so a rendering
                                                // failure is logged as an error row.
                                                pdfcreator.CreatePDFFromHTMLFile(msg, exportPath);

                                                _log1.ItemsStatus = "Success";
                                            }
                                            catch (Exception ex)
                                            {
                                                _log1.ItemsStatus = "Error";
                                                _log1.comments = ex.Message;
                                            }
                                        }
                                        else if (export_mode == "mbox")
                                        {
                                            // Writes through whichever MBOX writer the worker
                                            // opened: the folder's file or the merged one.
                                            mboxWriter.WriteMessage(message1);

                                            _log1.ItemsStatus = "Success";
                                        }

                                        _log1.ItemsSubject = msg.Subject;
                                        _log1.ItemsFolder = folderPath;
                                        _log1.DateTime = DateTime.Now;
                                        logger.Write(_log1);
                                    }
                                    catch (Exception ex)
                                    {
                                        _log1.ItemsStatus = "Error";
                                        _log1.comments = ex.Message;
                                        _log1.ItemsFolder = folderPath;
                                        _log1.DateTime = DateTime.Now;
                                        logger.Write(_log1);
                                    }
                                }

                                // Progress and status go to the UI thread. ReportingMessage also
                                // checks both tokens, so token expiry is checked once for every
                                // item that has a subject.
                                try
                                {
                                    if (buttonDownloadNow.InvokeRequired)
                                    {
                                        buttonDownloadNow.Invoke(new MethodInvoker(delegate
                                        {
                                            // If message_counter passes Maximum the assignment
                                            // throws, and the catch below drops that update.
                                            progressBar1.Value = message_counter;

                                            if (item.Subject != null)
                                            {
                                                prstatus.Text = "Saving Message " + message_counter.ToString() + "/" + counter.ToString() + ": ( " + item.Subject + " )";

                                                ReportingMessage(prstatus.Text, message_counter);
                                            }

                                        }));
                                    }
                                    else
                                    {
                                        progressBar1.Value = message_counter;

                                        if (item.Subject != null)
                                        {
                                            prstatus.Text = "Saving Message " + message_counter.ToString() + "/" + counter.ToString() + ": ( " + item.Subject + " )";

                                            ReportingMessage(prstatus.Text, message_counter);
                                        }
                                    }
                                }
                                catch { }
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                logger.LogWriterClose();
            }
        }

        /// <summary>
        /// Uploads one mail item into the destination Exchange folder as raw MIME. It reuses the
        /// cache file at LocalSourceItemEMLPath, or first saves message there as EML if the file is
        /// gone, so the uploaded MIME matches what was downloaded.
        /// </summary>
        private void ImportMailItems(FolderId folder, Aspose.Email.Mapi.MapiMessage message)
        {
            try
            {
                string emlpath = "";

                if (File.Exists(LocalSourceItemEMLPath))
                {
                    emlpath = LocalSourceItemEMLPath;
                }
                else
                {
                    emlpath = LocalSourceItemEMLPath;
                    message.Save(emlpath, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.EmlFormat));
                }

                if (File.Exists(emlpath))
                {
                    // The item is created on the destination service and saved only in the folder
                    // passed in.
                    EmailMessage emailMessage = new EmailMessage(destination_exservices);
                    using (FileStream fs = new FileStream(emlpath, FileMode.Open, FileAccess.Read))
                    {
                        // Reads the whole file in a loop because Read may return fewer bytes than
                        // requested; a return of 0 ends the loop early.
                        byte[] buffer = new byte[fs.Length];
                        int toRead = (int)fs.Length;
                        int read = 0;
                        while (toRead > 0)
                        {
                            int r = fs.Read(buffer, read, toRead);
                            if (r == 0)
                                break;
                            read += r;
                            toRead -= r;
                        }
                        // The bytes are passed through unchanged; "UTF-8" is only the character
                        // set label given with them.
                        emailMessage.MimeContent = new MimeContent("UTF-8", buffer);
                        fs.Close();
                    }
                    // Before saving, property 0x0E06 receives the source DeliveryTime and integer
                    // property 0x0E07 is set to 1, so the stored item carries the source delivery
                    // time.
                    ExtendedPropertyDefinition PidTagMessageStatus = new ExtendedPropertyDefinition(0x0E07, MapiPropertyType.Integer);

                    emailMessage.SetExtendedProperty(new ExtendedPropertyDefinition(0x0E06, MapiPropertyType.SystemTime), message.DeliveryTime);
                    emailMessage.SetExtendedProperty(PidTagMessageStatus, 1);

                    try
                    {
                        emailMessage.Save(folder);
                    }
                    catch (Exception ex)
                    {
                        // A save error whose message mentions "Meeting" is retried as an
                        // appointment in the destination calendar folder. Other save errors are
                        // dropped.
                        if (ex.Message.Contains("Meeting"))
                        {
                            try
                            {
                                UploadMIMEAppointment(destination_exservices, message);
                            }
                            catch (Exception elx)
                            { }
                        }
                    }

                    emailMessage = null;
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sends the message to ImportAppointmentItems only when a destination calendar folder has
        /// been bound; otherwise nothing is uploaded.
        /// </summary>
        private void UploadMIMEAppointment(ExchangeService service, Aspose.Email.Mapi.MapiMessage message)
        {
            try
            {
                if (dO365CalendarCurrentFolder != null)
                {
                    ImportAppointmentItems(dO365CalendarCurrentFolder.Id, message);
                }
            }
            catch (Exception ex)
            {}
        }

        /// <summary>
        /// Creates a unique form id
        /// </summary>
        public string GetFormNumber()
        {
            // Folds the 16 random bytes of a new GUID into 32 bits by XOR-ing its four 4-byte
            // words, and formats the result as upper-case hex without leading zeros, so the text
            // is 1 to 8 characters long.
            byte[] guid_bytes = Guid.NewGuid().ToByteArray();

            uint part1 = BitConverter.ToUInt32(guid_bytes, 0) ^
                         BitConverter.ToUInt32(guid_bytes, 4);

            uint part2 = BitConverter.ToUInt32(guid_bytes, 8) ^
                         BitConverter.ToUInt32(guid_bytes, 12);

            return (part1 ^ part2).ToString("X");
        }

        /// <summary>
        /// Builds a new Exchange contact from a MapiContact field by field, saves it into folder
        /// and returns "success", or "error: " followed by the message. Each field group has its
        /// own try, so a failure in one group leaves the others set, and empty strings are never
        /// copied.
        /// </summary>
        public string ImportContactItems(FolderId folder, Aspose.Email.Mapi.MapiContact mContact)
        {
            try
            {
                Contact contactItem = new Contact(destination_exservices);

                PhysicalAddressEntry w = new PhysicalAddressEntry();
                PhysicalAddressEntry h = new PhysicalAddressEntry();
                PhysicalAddressEntry o = new PhysicalAddressEntry();

                EmailAddress EmailAddress1 = new EmailAddress();
                EmailAddress EmailAddress2 = new EmailAddress();
                EmailAddress EmailAddress3 = new EmailAddress();

                if (mContact.NameInfo != null)
                {
                    string dispName = mContact.NameInfo.DisplayName;
                    if (!string.IsNullOrEmpty(dispName))
                    {
                        try
                        {
                            contactItem.DisplayName = dispName;
                        }
                        catch { }
                    }

                    try
                    {
                        if (mContact.NameInfo.GivenName != null) contactItem.GivenName = mContact.NameInfo.GivenName;
                        if (mContact.NameInfo.MiddleName != null) contactItem.MiddleName = mContact.NameInfo.MiddleName;
                        if (mContact.NameInfo.Surname != null) contactItem.Surname = mContact.NameInfo.Surname;
                    }
                    catch { }
                }

                try
                {
                    if (mContact.ProfessionalInfo != null)
                    {
                        if (mContact.ProfessionalInfo.CompanyName != null) { string cn = mContact.ProfessionalInfo.CompanyName; if (!string.IsNullOrEmpty(cn)) contactItem.CompanyName = cn; }
                        if (mContact.ProfessionalInfo.DepartmentName != null) { string dn = mContact.ProfessionalInfo.DepartmentName; if (!string.IsNullOrEmpty(dn)) contactItem.Department = dn; }
                        if (mContact.ProfessionalInfo.ManagerName != null) { string mn = mContact.ProfessionalInfo.ManagerName; if (!string.IsNullOrEmpty(mn)) contactItem.Manager = mn; }
                        if (mContact.ProfessionalInfo.OfficeLocation != null) { string ol = mContact.ProfessionalInfo.OfficeLocation; if (!string.IsNullOrEmpty(ol)) contactItem.OfficeLocation = ol; }
                        if (mContact.ProfessionalInfo.Profession != null) { string pf = mContact.ProfessionalInfo.Profession; if (!string.IsNullOrEmpty(pf)) contactItem.Profession = pf; }
                        if (mContact.ProfessionalInfo.Title != null) { string jt = mContact.ProfessionalInfo.Title; if (!string.IsNullOrEmpty(jt)) contactItem.JobTitle = jt; }
                        if (mContact.ProfessionalInfo.Assistant != null) { string an = mContact.ProfessionalInfo.Assistant; if (!string.IsNullOrEmpty(an)) contactItem.AssistantName = an; }
                    }

                    if (mContact.PersonalInfo != null)
                    {
                        if (mContact.PersonalInfo.BusinessHomePage != null) { string bp = mContact.PersonalInfo.BusinessHomePage; if (!string.IsNullOrEmpty(bp)) contactItem.BusinessHomePage = bp; }
                        if (mContact.PersonalInfo.SpouseName != null) { string sn = mContact.PersonalInfo.SpouseName; if (!string.IsNullOrEmpty(sn)) contactItem.SpouseName = sn; }
                    }

                    if (mContact.PhysicalAddresses != null)
                    {
                        //HomeAddress
                        if (mContact.PhysicalAddresses.HomeAddress != null)
                        {
                            // Address is copied first and Street overwrites it when both are
                            // present. A country code, when present, stands in for a missing
                            // country.
                            if (mContact.PhysicalAddresses.HomeAddress.Address != null) { string ad = mContact.PhysicalAddresses.HomeAddress.Address; if (!string.IsNullOrEmpty(ad)) h.Street = ad; }
                            if (mContact.PhysicalAddresses.HomeAddress.City != null) { string hct = mContact.PhysicalAddresses.HomeAddress.City; if (!string.IsNullOrEmpty(hct)) h.City = hct; }
                            if (mContact.PhysicalAddresses.HomeAddress.Country != null) { string hc = mContact.PhysicalAddresses.HomeAddress.Country; if (!string.IsNullOrEmpty(hc)) h.CountryOrRegion = hc; }
                            if (mContact.PhysicalAddresses.HomeAddress.CountryCode != null) { string hcc = mContact.PhysicalAddresses.HomeAddress.CountryCode; if (!string.IsNullOrEmpty(hcc)) h.CountryOrRegion = h.CountryOrRegion ?? hcc; }
                            if (mContact.PhysicalAddresses.HomeAddress.PostalCode != null) { string hpc = mContact.PhysicalAddresses.HomeAddress.PostalCode; if (!string.IsNullOrEmpty(hpc)) h.PostalCode = hpc; }
                            if (mContact.PhysicalAddresses.HomeAddress.StateOrProvince != null) { string hsp = mContact.PhysicalAddresses.HomeAddress.StateOrProvince; if (!string.IsNullOrEmpty(hsp)) h.State = hsp; }
                            if (mContact.PhysicalAddresses.HomeAddress.Street != null) { string hs = mContact.PhysicalAddresses.HomeAddress.Street; if (!string.IsNullOrEmpty(hs)) h.Street = hs; }
                        }
                        //WorkAddress
                        if (mContact.PhysicalAddresses.WorkAddress != null)
                        {
                            if (mContact.PhysicalAddresses.WorkAddress.Address != null) { string wa = mContact.PhysicalAddresses.WorkAddress.Address; if (!string.IsNullOrEmpty(wa)) w.Street = wa; }
                            if (mContact.PhysicalAddresses.WorkAddress.City != null) { string wc = mContact.PhysicalAddresses.WorkAddress.City; if (!string.IsNullOrEmpty(wc)) w.City = wc; }
                            if (mContact.PhysicalAddresses.WorkAddress.Country != null) { string wcc = mContact.PhysicalAddresses.WorkAddress.Country; if (!string.IsNullOrEmpty(wcc)) w.CountryOrRegion = wcc; }
                            if (mContact.PhysicalAddresses.WorkAddress.PostalCode != null) { string wpc = mContact.PhysicalAddresses.WorkAddress.PostalCode; if (!string.IsNullOrEmpty(wpc)) w.PostalCode = wpc; }
                            if (mContact.PhysicalAddresses.WorkAddress.StateOrProvince != null) { string wps = mContact.PhysicalAddresses.WorkAddress.StateOrProvince; if (!string.IsNullOrEmpty(wps)) w.State = wps; }
                            if (mContact.PhysicalAddresses.WorkAddress.Street != null) { string ws = mContact.PhysicalAddresses.WorkAddress.Street; if (!string.IsNullOrEmpty(ws)) w.Street = ws; }
                        }
                        //OtherAddress
                        if (mContact.PhysicalAddresses.OtherAddress != null)
                        {
                            if (mContact.PhysicalAddresses.OtherAddress.Address != null) { string ocaa = mContact.PhysicalAddresses.OtherAddress.Address; if (!string.IsNullOrEmpty(ocaa)) o.Street = ocaa; }
                            if (mContact.PhysicalAddresses.OtherAddress.City != null) { string occa = mContact.PhysicalAddresses.OtherAddress.City; if (!string.IsNullOrEmpty(occa)) o.City = occa; }
                            if (mContact.PhysicalAddresses.OtherAddress.Country != null) { string occc = mContact.PhysicalAddresses.OtherAddress.Country; if (!string.IsNullOrEmpty(occc)) o.CountryOrRegion = occc; }
                            if (mContact.PhysicalAddresses.OtherAddress.PostalCode != null) { string ocpc = mContact.PhysicalAddresses.OtherAddress.PostalCode; if (!string.IsNullOrEmpty(ocpc)) o.PostalCode = ocpc; }
                            if (mContact.PhysicalAddresses.OtherAddress.StateOrProvince != null) { string ocsp = mContact.PhysicalAddresses.OtherAddress.StateOrProvince; if (!string.IsNullOrEmpty(ocsp)) o.State = ocsp; }
                            if (mContact.PhysicalAddresses.OtherAddress.Street != null) { string ocs = mContact.PhysicalAddresses.OtherAddress.Street; if (!string.IsNullOrEmpty(ocs)) o.Street = ocs; }
                        }

                        // All three address entries are assigned whenever PhysicalAddresses
                        // exists, including entries that stayed empty.
                        contactItem.PhysicalAddresses[PhysicalAddressKey.Home] = h;
                        contactItem.PhysicalAddresses[PhysicalAddressKey.Business] = w;
                        contactItem.PhysicalAddresses[PhysicalAddressKey.Other] = o;
                    }
                }
                catch { }

                try
                {
                    // statusN records that an email entry got any value, but an entry is stored
                    // only when its address is set, so a display name alone is dropped.
                    bool status1 = false;
                    bool status2 = false;
                    bool status3 = false;

                    if (mContact.ElectronicAddresses != null)
                    {
                        if (mContact.ElectronicAddresses.Email1 != null)
                        {
                            string email1 = mContact.ElectronicAddresses.Email1.DisplayName;
                            if (!string.IsNullOrEmpty(email1))
                            {
                                EmailAddress1.Name = email1;
                                status1 = true;
                            }

                            string email1a = mContact.ElectronicAddresses.Email1.EmailAddress;
                            if (!string.IsNullOrEmpty(email1a))
                            {
                                EmailAddress1.Address = email1a;
                                status1 = true;
                            }
                        }

                        if (mContact.ElectronicAddresses.Email2 != null)
                        {
                            string email2 = mContact.ElectronicAddresses.Email2.DisplayName;
                            if (!string.IsNullOrEmpty(email2))
                            {
                                EmailAddress2.Name = email2;
                                status2 = true;
                            }

                            string email2a = mContact.ElectronicAddresses.Email2.EmailAddress;
                            if (!string.IsNullOrEmpty(email2a))
                            {
                                EmailAddress2.Address = email2a;
                                status2 = true;
                            }
                        }

                        if (mContact.ElectronicAddresses.Email3 != null)
                        {
                            string email3 = mContact.ElectronicAddresses.Email3.DisplayName;
                            if (!string.IsNullOrEmpty(email3))
                            {
                                EmailAddress3.Name = email3;
                                status3 = true;
                            }

                            string email3a = mContact.ElectronicAddresses.Email3.EmailAddress;
                            if (!string.IsNullOrEmpty(email3a))
                            {
                                EmailAddress3.Address = email3a;
                                status3 = true;
                            }
                        }
                    }

                    if (status1 && EmailAddress1.Address != null)
                    {
                        contactItem.EmailAddresses[EmailAddressKey.EmailAddress1] = EmailAddress1;
                    }
                    if (status2 && EmailAddress2.Address != null)
                    {
                        contactItem.EmailAddresses[EmailAddressKey.EmailAddress2] = EmailAddress2;
                    }
                    if (status3 && EmailAddress3.Address != null)
                    {
                        contactItem.EmailAddresses[EmailAddressKey.EmailAddress3] = EmailAddress3;
                    }
                }
                catch { }

                // Everything up to the body sits in one try block. An exception from any read
                // here, such as a null Telephones or ElectronicAddresses, leaves the remaining
                // phone numbers, initials, nickname and body unset.
                try
                {
                    string assistantTelephoneNumber = mContact.Telephones.AssistantTelephoneNumber;
                    if (!string.IsNullOrEmpty(assistantTelephoneNumber))
                    {
                        contactItem.PhoneNumbers[PhoneNumberKey.AssistantPhone] = assistantTelephoneNumber;
                    }

                    string business2TelephoneNumber = mContact.Telephones.Business2TelephoneNumber;
                    if (!string.IsNullOrEmpty(business2TelephoneNumber))
                    {
                        contactItem.PhoneNumbers[PhoneNumberKey.BusinessPhone2] = business2TelephoneNumber;
                    }

                    string businessTelephoneNumber = mContact.Telephones.BusinessTelephoneNumber;
                    if (!string.IsNullOrEmpty(businessTelephoneNumber))
                    {
                        contactItem.PhoneNumbers[PhoneNumberKey.BusinessPhone] = businessTelephoneNumber;
                    }

                    string callbackTelephoneNumber = mContact.Telephones.CallbackTelephoneNumber;
                    if (!string.IsNullOrEmpty(callbackTelephoneNumber))
                    {
                        contactItem.PhoneNumbers[PhoneNumberKey.Callback] = callbackTelephoneNumber;
                    }

                    if (mContact.ElectronicAddresses.HomeFax != null)
                    {
                        string faxHome = mContact.ElectronicAddresses.HomeFax.FaxNumber;
                        if (!string.IsNullOrEmpty(faxHome))
                        {
                            contactItem.PhoneNumbers[PhoneNumberKey.HomeFax] = faxHome;
                        }
                    }

                    if (mContact.ElectronicAddresses.BusinessFax != null)
                    {
                        string faxBusiness = mContact.ElectronicAddresses.BusinessFax.FaxNumber;
                        if (!string.IsNullOrEmpty(faxBusiness))
                        {
                            contactItem.PhoneNumbers[PhoneNumberKey.BusinessFax] = faxBusiness;
                        }
                    }

                    if (mContact.Telephones != null)
                    {
                        string carPhone = mContact.Telephones.CarTelephoneNumber;
                        if (!string.IsNullOrEmpty(carPhone))
                        {
                            contactItem.PhoneNumbers[PhoneNumberKey.CarPhone] = carPhone;
                        }

                        string companyMainTelephoneNumber = mContact.Telephones.CompanyMainTelephoneNumber;
                        if (!string.IsNullOrEmpty(companyMainTelephoneNumber))
                        {
                            contactItem.PhoneNumbers[PhoneNumberKey.CompanyMainPhone] = companyMainTelephoneNumber;
                        }

                        string homeTelephone2 = mContact.Telephones.Home2TelephoneNumber;
                        if (!string.IsNullOrEmpty(homeTelephone2))
                        {
                            contactItem.PhoneNumbers[PhoneNumberKey.HomePhone2] = homeTelephone2;
                        }

                        string homeTelephone = mContact.Telephones.HomeTelephoneNumber;
                        if (!string.IsNullOrEmpty(homeTelephone))
                        {
                            contactItem.PhoneNumbers[PhoneNumberKey.HomePhone] = homeTelephone;
                        }

                        string isdnNumber = mContact.Telephones.IsdnNumber;
                        if (!string.IsNullOrEmpty(isdnNumber))
                        {
                            contactItem.PhoneNumbers[PhoneNumberKey.Isdn] = isdnNumber;
                        }

                        string mobileTelephoneNumber = mContact.Telephones.MobileTelephoneNumber;
                        if (!string.IsNullOrEmpty(mobileTelephoneNumber))
                        {
                            contactItem.PhoneNumbers[PhoneNumberKey.MobilePhone] = mobileTelephoneNumber;
                        }

                        string otherTelephone = mContact.Telephones.OtherTelephoneNumber;
                        if (!string.IsNullOrEmpty(otherTelephone))
                        {
                            contactItem.PhoneNumbers[PhoneNumberKey.OtherTelephone] = otherTelephone;
                        }

                        string pager = mContact.Telephones.PagerTelephoneNumber;
                        if (!string.IsNullOrEmpty(pager))
                        {
                            contactItem.PhoneNumbers[PhoneNumberKey.Pager] = pager;
                        }

                        string primaryPhone = mContact.Telephones.PrimaryTelephoneNumber;
                        if (!string.IsNullOrEmpty(primaryPhone))
                        {
                            contactItem.PhoneNumbers[PhoneNumberKey.PrimaryPhone] = primaryPhone;
                        }

                        string radioTelephoneNumber = mContact.Telephones.RadioTelephoneNumber;
                        if (!string.IsNullOrEmpty(radioTelephoneNumber))
                        {
                            contactItem.PhoneNumbers[PhoneNumberKey.RadioPhone] = radioTelephoneNumber;
                        }

                        string telexNumber = mContact.Telephones.TelexNumber;
                        if (!string.IsNullOrEmpty(telexNumber))
                        {
                            contactItem.PhoneNumbers[PhoneNumberKey.Telex] = telexNumber;
                        }

                        string ttyTddPhoneNumber = mContact.Telephones.TtyTddPhoneNumber;
                        if (!string.IsNullOrEmpty(ttyTddPhoneNumber))
                        {
                            contactItem.PhoneNumbers[PhoneNumberKey.TtyTddPhone] = ttyTddPhoneNumber;
                        }
                    }

                    string INITIALS = mContact.NameInfo.Initials;
                    if (!string.IsNullOrEmpty(INITIALS))
                    {
                        contactItem.Initials = INITIALS;
                    }

                    string NickName = mContact.NameInfo.Nickname;
                    if (!string.IsNullOrEmpty(NickName))
                    {
                        contactItem.NickName = NickName;
                    }

                    string bodyContent = mContact.Body;
                    if (!string.IsNullOrEmpty(bodyContent))
                    {
                        contactItem.Body = bodyContent;
                    }
                }
                catch { }

                // Save errors are returned as a string rather than thrown.
                try
                {
                    contactItem.Save(folder);
                    return "success";
                }
                catch (Exception ex)
                {
                    return "error: " + ex.Message;
                }
            }
            catch (Exception ex)
            {
                return "error: " + ex.Message;
            }
        }

        /// <summary>
        /// Creates an Exchange appointment from a message that Aspose can convert to MapiCalendar,
        /// copying body, attachments, start, subject, location and end, and saves it into folder.
        /// A failed conversion is passed on to the caller, and nothing is saved; save errors are
        /// swallowed.
        /// </summary>
        private void ImportAppointmentItems(FolderId folder, Aspose.Email.Mapi.MapiMessage message)
        {
            try
            {
                Microsoft.Exchange.WebServices.Data.Appointment wapt = new Appointment(destination_exservices);

                Aspose.Email.Mapi.MapiCalendar appointment = new Aspose.Email.Mapi.MapiCalendar();

                try
                {
                    //To convert MapiMessage to MapiCalendar used below code snippet                   

                    appointment = (Aspose.Email.Mapi.MapiCalendar)message.ToMapiMessageItem();

                    wapt.Body = appointment.Body;

                    if (appointment.Attachments.Count > 0)
                    {
                        foreach (Aspose.Email.Mapi.MapiAttachment item in appointment.Attachments)
                        {
                            try
                            {
                                // An attachment that cannot be added is skipped, and the rest are
                                // still copied.
                                wapt.Attachments.AddFileAttachment(item.FileName, item.BinaryData);
                            }
                            catch { }
                        }
                    }

                    wapt.Start = appointment.StartDate;
                    wapt.Subject = appointment.Subject;
                    wapt.Location = appointment.Location;
                    wapt.End = appointment.EndDate;
                }
                catch { throw; }

                try
                {
                    wapt.Save(folder);
                    return;
                }
                catch (Exception ex)
                {

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Stores a note as an EmailMessage with item class IPM.StickyNote, a plain-text body and
        /// the subject. Errors are swallowed.
        /// </summary>
        private void ImportStickyNoteItems(FolderId folder, Aspose.Email.Mapi.MapiMessage message)
        {
            try
            {
                Microsoft.Exchange.WebServices.Data.EmailMessage email = new EmailMessage(destination_exservices);

                try
                {
                    email.Body = new MessageBody(BodyType.Text, message.Body);
                    email.ItemClass = "IPM.StickyNote";

                    email.Subject = message.Subject;
                }
                catch { }

                try
                {
                    email.Save(folder);
                    return;
                }
                catch (Exception ex)
                {

                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Converts the message to MapiTask and saves an Exchange Task with its body, attachments,
        /// start date, subject and due date. The cast sits outside the inner try, so a message that
        /// is not a task goes to the outer catch and nothing is saved.
        /// </summary>
        private void ImportActivityItems(FolderId folder, Aspose.Email.Mapi.MapiMessage message)
        {
            try
            {
                Microsoft.Exchange.WebServices.Data.Task wtask = new Microsoft.Exchange.WebServices.Data.Task(destination_exservices);

                Aspose.Email.Mapi.MapiTask activity = new Aspose.Email.Mapi.MapiTask();

                activity = (Aspose.Email.Mapi.MapiTask)message.ToMapiMessageItem();

                try
                {
                    wtask.Body = activity.Body;

                    if (activity.Attachments.Count > 0)
                    {
                        foreach (Aspose.Email.Mapi.MapiAttachment item in activity.Attachments)
                        {
                            try
                            {
                                wtask.Attachments.AddFileAttachment(item.FileName, item.BinaryData);
                            }
                            catch { }
                        }
                    }

                    wtask.StartDate = activity.StartDate;
                    wtask.Subject = activity.Subject;
                    wtask.DueDate = activity.DueDate;
                }
                catch { }

                try
                {
                    wtask.Save(folder);
                    return;
                }
                catch (Exception ex)
                {

                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Follows the same steps as ImportActivityItems for task items, with the same rule that a
        /// failed cast saves nothing.
        /// </summary>
        private void ImportTaskItems(FolderId folder, Aspose.Email.Mapi.MapiMessage message)
        {
            try
            {
                Microsoft.Exchange.WebServices.Data.Task wtask = new Microsoft.Exchange.WebServices.Data.Task(destination_exservices);

                Aspose.Email.Mapi.MapiTask task = new Aspose.Email.Mapi.MapiTask();

                task = (Aspose.Email.Mapi.MapiTask)message.ToMapiMessageItem();

                try
                {
                    wtask.Body = task.Body;

                    if (task.Attachments.Count > 0)
                    {
                        foreach (Aspose.Email.Mapi.MapiAttachment item in task.Attachments)
                        {
                            try
                            {
                                wtask.Attachments.AddFileAttachment(item.FileName, item.BinaryData);
                            }
                            catch { }
                        }
                    }

                    wtask.StartDate = task.StartDate;
                    wtask.Subject = task.Subject;
                    wtask.DueDate = task.DueDate;
                }
                catch { }

                try
                {
                    wtask.Save(folder);
                    return;
                }
                catch (Exception ex)
                {

                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Appends the MIME file at MimePath to the IMAP client's selected folder, which
        /// bw_DoWorkSaveMailbox selected for this source folder. With no folder selected nothing is
        /// sent, and errors go only to the console.
        /// </summary>
        private void ImapImportMailItems(string MimePath)
        {
            try
            {
                if (destination_imap_client != null)
                {
                    if (destination_imap_client.CurrentFolder != null && destination_imap_client.CurrentFolder.Name != null)
                    {
                        // The target is whatever folder the client has selected at this moment,
                        // not the ImapCurrentFolder field.
                        destination_imap_client.AppendMessage(destination_imap_client.CurrentFolder.Name, MimePath);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Makes sure each level of folderPath exists on the IMAP server and returns the info of
        /// the deepest folder, or null on any failure. Levels are joined with the server's
        /// delimiter: with "/", the path "Inbox\Work\Q1" checks and creates "Inbox", "Inbox/Work"
        /// and "Inbox/Work/Q1" in turn.
        /// </summary>
        private ImapFolderInfo ImapCreateFolder(string folderPath, string FolderType)
        {
            try
            {
                ImapFolderInfo imapFolder = null;

                string temmodifypath = "";
                bool retry = true;

                while (retry)
                {
                    retry = false;

                    // After a namespace error, every path except Inbox itself is placed under
                    // Inbox.
                    if (prefixInbox && folderPath.ToLower() != "inbox")
                    {
                        folderPath = "Inbox\\" + folderPath;
                    }

                    // Slashes become spaces before the split, so a source name containing "/"
                    // stays one level; square brackets are removed.
                    folderPath = folderPath.Replace("/", " ");
                    folderPath = folderPath.Replace("[", "");
                    folderPath = folderPath.Replace("]", "");

                    temmodifypath = "";

                    try
                    {
                        foreach (string item in folderPath.Split(new string[] { "\\", "/" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(item))
                                {
                                    temmodifypath += item;

                                    // Each level is checked with its full prefix, so existing
                                    // parents are reused and only missing levels are created.
                                    if (!destination_imap_client.ExistFolder(temmodifypath))
                                    {
                                        destination_imap_client.CreateFolder(temmodifypath);
                                    }

                                    // The delimiter is added after every level, so the string
                                    // always ends with one delimiter.
                                    temmodifypath += destination_imap_client.Delimiter;
                                }
                            }
                            catch (Exception ex)
                            {
                                // This server reply means top-level folders are not allowed. The
                                // flag is set and the whole path is tried again under Inbox; other
                                // errors on a level are ignored and the walk goes on with the next
                                // level.
                                if (ex.Message.Contains("NO Client tried to access nonexistent namespace"))
                                {
                                    prefixInbox = true;
                                    retry = true;
                                    break;
                                }
                            }
                        }
                    }
                    catch { }
                }

                // Drops the one-character delimiter added after the last level. An empty path
                // leaves temmodifypath empty, so Substring throws and null is returned.
                folderPath = temmodifypath.Substring(0, temmodifypath.Length - 1);

                if (destination_imap_client.ExistFolder(folderPath))
                {
                    imapFolder = destination_imap_client.GetFolderInfo(folderPath);
                }
                else
                {
                    destination_imap_client.CreateFolder(folderPath);
                    imapFolder = destination_imap_client.GetFolderInfo(folderPath);
                }

                return imapFolder;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the IMAP folder for the source path, falling back to the folder named "Inbox" in
        /// folderInfoColl when creation gives null or throws. Without that collection the result is
        /// null, and LoadAndSaveMessage then skips the folder's items.
        /// </summary>
        private ImapFolderInfo ImapInitFolderPathID(string folderpath, string folderType)
        {
            ImapFolderInfo folder = null;

            try
            {
                folder = ImapCreateFolder(folderpath, folderType);

                if (folder == null)
                {
                    if (folderInfoColl != null)
                    {
                        foreach (ImapFolderInfo ifolder in folderInfoColl)
                        {
                            if (ifolder.Name == "Inbox")
                            {
                                folder = ifolder;
                                break;
                            }
                        }
                    }
                }

                return folder;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                if (folderInfoColl != null)
                {
                    foreach (ImapFolderInfo ifolder in folderInfoColl)
                    {
                        if (ifolder.Name == "Inbox")
                        {
                            folder = ifolder;
                            break;
                        }
                    }
                }
            }

            return folder;
        }

        /// <summary>
        /// Resolves the destination Exchange folder for a source path and returns it, or null on
        /// error. Paths that contain contact, calendar or task anywhere, in any case, map straight
        /// to that well-known folder. Other paths are walked from the message root, matching names
        /// without regard to case and creating missing folders with the mapped folder class.
        /// </summary>
        private Folder O365CreateFolder(string folderPath, string FolderType)
        {
            try
            {
                bool contactFolder = false;
                bool calendarFolder = false;

                string[] pathsplit = folderPath.Split(new string[] { @"\", "/" }, StringSplitOptions.None);

                if (FolderType.ToLower().Contains("appointment") || FolderType.ToLower().Contains("calendar"))
                {
                    FolderType = "IPF.Appointment";
                }
                else if (FolderType.ToLower().Contains("activity") || FolderType.ToLower().Contains("journal"))
                {
                    FolderType = "IPF.Activity";
                }
                else if (FolderType.ToLower().Contains("task") || FolderType.ToLower().Contains("task"))
                {
                    FolderType = "IPF.Task";
                }
                else if (FolderType.ToLower().Contains("StickyNote") || FolderType.ToLower().Contains("stickynote"))
                {
                    FolderType = "IPF.StickyNote";
                }
                else if (FolderType.ToLower().Contains("contact") || FolderType.ToLower().Contains("contact"))
                {
                    FolderType = "IPF.Contact";
                }

                // This is a case-insensitive substring test, so "Inbox\Contact requests" also
                // counts as a contact folder.
                if (folderPath.ToLower().Contains("contact"))
                {
                    contactFolder = true;
                }
                else if (folderPath.ToLower().Contains("calendar"))
                {
                    calendarFolder = true;
                }

                Folder folder = null;

                FolderId folderId = null;

                // With a selected mailbox, the root is addressed by mailbox without a bind;
                // otherwise the signed-in user's root is bound.
                if (!string.IsNullOrEmpty(destination_current_selected_mailbox))
                {
                    folderId = new FolderId(WellKnownFolderName.MsgFolderRoot, destination_current_selected_mailbox);
                }
                else
                {
                    folder = Folder.Bind(destination_exservices, WellKnownFolderName.MsgFolderRoot);
                    folderId = folder.Id;
                }

                if (folderPath.ToLower().Contains("contact"))
                {
                    if (!string.IsNullOrEmpty(destination_current_selected_mailbox))
                    {
                        folderId = new FolderId(WellKnownFolderName.Contacts, destination_current_selected_mailbox);
                        // Only the mailbox-qualified branches store the bound folder in
                        // dO365ContactCurrentFolder, dO365CalendarCurrentFolder or
                        // dO365TaskCurrentFolder, which LoadAndSaveMessage needs before it imports
                        // contacts and calendar items.
                        dO365ContactCurrentFolder = folder = Folder.Bind(destination_exservices, folderId);
                        return folder;
                    }
                    else
                    {
                        folder = Folder.Bind(destination_exservices, WellKnownFolderName.Contacts);
                        return folder;
                    }
                }
                else if (folderPath.ToLower().Contains("calendar"))
                {
                    if (!string.IsNullOrEmpty(destination_current_selected_mailbox))
                    {
                        folderId = new FolderId(WellKnownFolderName.Calendar, destination_current_selected_mailbox);
                        dO365CalendarCurrentFolder = folder = Folder.Bind(destination_exservices, folderId);
                        return folder;
                    }
                    else
                    {
                        folder = Folder.Bind(destination_exservices, WellKnownFolderName.Calendar);
                        return folder;
                    }
                }
                else if (folderPath.ToLower().Contains("task"))
                {
                    if (!string.IsNullOrEmpty(destination_current_selected_mailbox))
                    {
                        folderId = new FolderId(WellKnownFolderName.Tasks, destination_current_selected_mailbox);
                        dO365TaskCurrentFolder = folder = Folder.Bind(destination_exservices, folderId);
                        return folder;
                    }
                    else
                    {
                        folder = Folder.Bind(destination_exservices, WellKnownFolderName.Tasks);
                        return folder;
                    }
                }
                else
                {
                    // The split keeps empty segments, and the IsNullOrEmpty check skips them. For
                    // each segment, the children of the current folder are listed with a view of
                    // Int32.MaxValue.
                    foreach (string path in pathsplit)
                    {
                        if (!string.IsNullOrEmpty(path) && destination_exservices != null)
                        {
                            try
                            {
                                // Only the direct children of folderId are searched; folderId then
                                // moves down one level per segment.
                                FindFoldersResults folderenum_Reusult = destination_exservices.FindFolders(folderId, new FolderView(Int32.MaxValue));
                                bool found = false;

                                foreach (Folder sub_folder in folderenum_Reusult)
                                {
                                    if (contactFolder)
                                    {
                                        if (sub_folder.FolderClass == "IPF.Contact")
                                        {
                                            dO365ContactCurrentFolder = sub_folder;
                                        }
                                    }
                                    else if (calendarFolder)
                                    {
                                        if (sub_folder.FolderClass == "IPF.Appointment")
                                        {
                                            dO365CalendarCurrentFolder = sub_folder;
                                        }
                                    }

                                    if (sub_folder.DisplayName.ToLower() == path.ToLower())
                                    {
                                        found = true;
                                        folder = sub_folder;
                                        folderId = sub_folder.Id;
                                    }
                                }

                                // As in AddFolder, the folder class chosen for the first created
                                // segment carries over to deeper segments created in the same
                                // call.
                                if (!found)
                                {
                                    if (FolderType == "")
                                    {
                                        if (path == "Inbox") { FolderType = "IPF.Note"; }
                                        else if (path == "Contacts") { FolderType = "IPF.Contact"; }
                                        else if (path == "Calendar") { FolderType = "IPF.Appointment"; }
                                        else if (path == "Journal") { FolderType = "IPF.Activity"; }
                                        else if (path == "Tasks") { FolderType = "IPF.Task"; }
                                        else FolderType = "IPF.Note";
                                    }

                                    // The new folder is saved under the current parent, and both
                                    // folder and folderId move to it so the next segment is
                                    // created inside it.
                                    Folder newfolder = new Folder(destination_exservices);
                                    newfolder.DisplayName = path;
                                    newfolder.FolderClass = FolderType;
                                    newfolder.Save(folderId);

                                    folder = newfolder;
                                    folderId = newfolder.Id;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A segment that fails leaves folderId at its parent, so the later
                                // segments are created there.
                                System.Console.WriteLine(ex.Message);
                            }
                        }
                    }

                    return folder;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns O365CreateFolder's result. A null result is passed through unchanged.
        /// </summary>
        private Folder O365InitFolderPathID(string folderpath, string folderType)
        {
            try
            {
                return O365CreateFolder(folderpath, folderType);
            }
            catch (Exception ex)
            {
                // Only a thrown exception falls back to the signed-in user's Inbox.
                return Folder.Bind(destination_exservices, WellKnownFolderName.Inbox);
            }
        }

        /// <summary>
        /// Checks one account's token and renews it when needed. Callers do not await this async
        /// void method, so it runs alongside the export. Only "MFA" logins are handled: with a
        /// service present, the token is renewed when fewer than 10 minutes remain, for example at
        /// 7 minutes left but not at 25; without a service, a full sign-in builds a new one.
        /// </summary>
        private async void RefreshTokan(ExchangeService temp_exchangeservices, AccessParameters _access_paramiter_temp)
        {
            string TokanStatus = "Please wait ....";

            double timeDiff = 0;
            DateTime now = DateTime.Now;

            if (_access_paramiter_temp != null && _access_paramiter_temp._login_type == "MFA")
            {
                if (_access_paramiter_temp.exservices != null)
                {
                    try
                    {
                        DateTimeOffset time = _access_paramiter_temp.session_expire_time;

                        TokanStatus = _access_paramiter_temp.currentmailbox + " Tokan Expire Time : " + _access_paramiter_temp.session_expire_time.LocalDateTime.ToString();
                        // If reading the expiry throws, timeDiff stays 0 and the renewal below
                        // runs.
                        timeDiff = _access_paramiter_temp.session_expire_time.LocalDateTime.Subtract(now).TotalMinutes;

                        TokanStatus += " (Minute :" + timeDiff.ToString() + ")";
                    }
                    catch
                    {

                    }

                    try
                    {
                        if (timeDiff < 10)
                        {
                            ews_refresh = true;
                            if (labelTokan.InvokeRequired)
                            {
                                labelTokan.Invoke(new MethodInvoker(delegate { labelTokan.Text = "Please wait -- refresh access token"; }));
                            }
                            else labelTokan.Text = "Please wait -- refresh access token";

                            if (_access_paramiter_temp != null)
                            {
                                try
                                {
                                    AuthenticationResult authResult = null;

                                    try
                                    {
                                        // The renewed result is stored back in authResult and set
                                        // on the existing service's credentials, so later EWS
                                        // calls through that object use the new token. Assigning
                                        // temp_exchangeservices changes only this method's
                                        // parameter.
                                        authResult = _access_paramiter_temp.authResult = await _access_paramiter_temp.RefreshAccessToken(_access_paramiter_temp.authResult, _access_paramiter_temp);

                                        if (authResult != null)
                                        {
                                            _access_paramiter_temp.exservices.Credentials = new OAuthCredentials(authResult.AccessToken);

                                            temp_exchangeservices = _access_paramiter_temp.exservices;
                                        }

                                        if (labelTokan.InvokeRequired)
                                        {
                                            labelTokan.Invoke(new MethodInvoker(delegate { labelTokan.Text = "Refresh tokan Successfully: " + _access_paramiter_temp.authResult.Account.Username; }));
                                        }
                                        else labelTokan.Text = "Refresh tokan Successfully: " + _access_paramiter_temp.authResult.Account.Username;

                                        ews_refresh = false;
                                    }
                                    catch (MsalException msalEx)
                                    {
                                        labelTokan.Text = "Error acquiring access token: " + msalEx.Message;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    labelTokan.Text = ex.Message;
                                }
                            }
                        }
                    }
                    catch (Exception exx)
                    {
                        labelTokan.Text = exx.Message;
                    }
                }
                else
                {
                    try
                    {
                        if (labelTokan.InvokeRequired)
                        {
                            labelTokan.Invoke(new MethodInvoker(delegate { labelTokan.Text = "Please wait -- refresh access token"; }));
                        }
                        else labelTokan.Text = "Please wait -- refresh access token";

                        if (_access_paramiter_temp == null)
                        {
                            _access_paramiter_temp = new AccessParameters();
                        }
                        try
                        {
                            AuthenticationResult authResult = null;

                            try
                            {
                                ews_refresh = true;

                                // Full sign-in path, taken when the access parameters hold no
                                // service. A public client with the common authority of the public
                                // Azure cloud is built, and the token is obtained fresh when
                                // _delete_action is set or renewed otherwise. .Result blocks this
                                // method until MSAL answers.
                                var options = new PublicClientApplicationOptions
                                {
                                    ClientId = _access_paramiter_temp.ClientId,
                                    TenantId = _access_paramiter_temp.TenantId,
                                };

                                // default to the Microsoft Global cloud
                                string TenantType = "common";
                                _access_paramiter_temp.Tenant_type = TenantType;

                                IPublicClientApplication app = PublicClientApplicationBuilder
                                    .CreateWithApplicationOptions(options)
                                    .WithAuthority(AzureCloudInstance.AzurePublic, TenantType, true)
                                    .Build();

                                if (_access_paramiter_temp._delete_action)
                                {
                                    authResult = _access_paramiter_temp.authResult = _access_paramiter_temp.GetAccessToken(_access_paramiter_temp).Result;
                                }
                                else
                                {
                                    authResult = _access_paramiter_temp.authResult = _access_paramiter_temp.RefreshAccessToken(_access_paramiter_temp.authResult, _access_paramiter_temp).Result;
                                }

                                var account = app.GetAccountsAsync().Result;

                                ews_refresh = false;
                            }
                            catch (MsalException msalEx)
                            {
                                MessageBox.Show("Error acquiring access token: " + msalEx.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }

                            try
                            {
                                if (authResult != null)
                                {
                                    // A new EWS service is built for the Office 365 endpoint with
                                    // the bearer token and an X-AnchorMailbox header naming the
                                    // account, then probed with FindFolders on the message root.
                                    // The 900000 ms timeout, 15 minutes, is set only after the
                                    // probe succeeds.
                                    _access_paramiter_temp.exservices = new ExchangeService();
                                    _access_paramiter_temp.exservices.Url = new Uri("https://outlook.office365.com/EWS/Exchange.asmx");

                                    _access_paramiter_temp.exservices.Credentials = new OAuthCredentials(authResult.AccessToken);
                                    _access_paramiter_temp.exservices.HttpHeaders.Add("X-AnchorMailbox", authResult.Account.Username);

                                    Mailbox m = new Mailbox(authResult.Account.Username);

                                    try
                                    {
                                        FolderView rootFolderview = new FolderView(Int32.MaxValue);
                                        FindFoldersResults rootFolders = _access_paramiter_temp.exservices.FindFolders(WellKnownFolderName.MsgFolderRoot, rootFolderview);

                                        _access_paramiter_temp.exservices.Timeout = 900000;
                                    }
                                    catch (Exception localex)
                                    {
                                        MessageBox.Show(localex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                }
                            }
                            catch (MsalException msalEx)
                            {
                                MessageBox.Show("Error acquiring access token: " + msalEx.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }                                             

                        if (_access_paramiter_temp.exservices != null)
                        {
                            temp_exchangeservices = _access_paramiter_temp.exservices;
                        }
                    }
                    catch (Exception ed)
                    {
                        MessageBox.Show(ed.Message);
                    }

                    try
                    {
                        DateTimeOffset time = _access_paramiter_temp.session_expire_time;

                        TokanStatus = _access_paramiter_temp.currentmailbox + " Tokan Expire Time : " + _access_paramiter_temp.session_expire_time.LocalDateTime.ToString();
                        timeDiff = _access_paramiter_temp.session_expire_time.LocalDateTime.Subtract(now).TotalMinutes;

                        TokanStatus += " (Minute :" + timeDiff.ToString() + ")";
                    }
                    catch { }
                }

                // Ends by showing the expiry line built above, or "Please wait ...." if the expiry
                // could not be read.
                if (labelTokan.InvokeRequired)
                {
                    labelTokan.Invoke(new MethodInvoker(delegate { labelTokan.Text = TokanStatus; }));
                }
                else labelTokan.Text = TokanStatus;
            }
        }

        /// <summary>
        /// Forced variant used by the refresh button. For an MFA login with a service, it renews
        /// the token without the 10-minute test; without a service, it runs the same full sign-in
        /// as the other overload. The expiry line is shown afterwards in both cases.
        /// </summary>
        private async void RefreshTokan(bool refresh, ExchangeService temp_exchangeservices, AccessParameters _access_paramiter_temp)
        {
            string TokanStatus = "Please wait ....";

            double timeDiff = 0;
            DateTime now = DateTime.Now;

            if (_access_paramiter_temp != null && _access_paramiter_temp._login_type == "MFA")
            {
                if (_access_paramiter_temp.exservices != null)
                {
                    try
                    {
                        ews_refresh = true;

                        if (labelTokan.InvokeRequired)
                        {
                            labelTokan.Invoke(new MethodInvoker(delegate { labelTokan.Text = "Please wait -- refresh access token"; }));
                        }
                        else labelTokan.Text = "Please wait -- refresh access token";

                        if (_access_paramiter_temp != null)
                        {
                            try
                            {
                                AuthenticationResult authResult = null;

                                try
                                {
                                    // Same renewal as the timed overload: the result, the service
                                    // credentials and the success label follow with no expiry
                                    // test.
                                    authResult = _access_paramiter_temp.authResult = await _access_paramiter_temp.RefreshAccessToken(_access_paramiter_temp.authResult, _access_paramiter);

                                    if (authResult != null)
                                    {
                                        _access_paramiter_temp.exservices.Credentials = new OAuthCredentials(_access_paramiter_temp.authResult.AccessToken);

                                        temp_exchangeservices = _access_paramiter_temp.exservices;
                                    }

                                    if (labelTokan.InvokeRequired)
                                    {
                                        labelTokan.Invoke(new MethodInvoker(delegate { labelTokan.Text = "Refresh tokan Successfully: " + _access_paramiter_temp.authResult.Account.Username; }));
                                    }
                                    else labelTokan.Text = "Refresh tokan Successfully: " + _access_paramiter_temp.authResult.Account.Username;

                                    ews_refresh = false;
                                }
                                catch (MsalException msalEx)
                                {
                                    labelTokan.Text = "Error acquiring access token: " + msalEx.Message;
                                }
                            }
                            catch (Exception ex)
                            {
                                labelTokan.Text = ex.Message;
                            }
                        }
                    }
                    catch (Exception exx)
                    {
                        labelTokan.Text = exx.Message;
                    }
                }
                else
                {
                    try
                    {
                        if (labelTokan.InvokeRequired)
                        {
                            labelTokan.Invoke(new MethodInvoker(delegate { labelTokan.Text = "Please wait -- refresh access token"; }));
                        }
                        else labelTokan.Text = "Please wait -- refresh access token";

                        if (_access_paramiter == null)
                        {
                            _access_paramiter = new AccessParameters();
                        }
                        try
                        {
                            AuthenticationResult authResult = null;

                            try
                            {
                                ews_refresh = true;

                                var options = new PublicClientApplicationOptions
                                {
                                    ClientId = _access_paramiter_temp.ClientId,
                                    TenantId = _access_paramiter_temp.TenantId,
                                };

                                // default to the Microsoft Global cloud
                                string TenantType = "common";
                                _access_paramiter_temp.Tenant_type = TenantType;

                                IPublicClientApplication app = PublicClientApplicationBuilder
                                    .CreateWithApplicationOptions(options)
                                    .WithAuthority(AzureCloudInstance.AzurePublic, TenantType, true)
                                    .Build();

                                if (_access_paramiter_temp._delete_action)
                                {
                                    authResult = _access_paramiter_temp.authResult = _access_paramiter_temp.GetAccessToken(_access_paramiter_temp).Result;
                                }
                                else
                                {
                                    authResult = _access_paramiter_temp.authResult = _access_paramiter_temp.RefreshAccessToken(_access_paramiter_temp.authResult, _access_paramiter_temp).Result;
                                }

                                var account = app.GetAccountsAsync().Result;

                                ews_refresh = false;
                            }
                            catch (MsalException msalEx)
                            {
                                MessageBox.Show("Error acquiring access token: " + msalEx.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }

                            try
                            {
                                if (authResult != null)
                                {
                                    _access_paramiter_temp.exservices = new ExchangeService();
                                    _access_paramiter_temp.exservices.Url = new Uri("https://outlook.office365.com/EWS/Exchange.asmx");

                                    _access_paramiter_temp.exservices.Credentials = new OAuthCredentials(authResult.AccessToken);
                                    _access_paramiter_temp.exservices.HttpHeaders.Add("X-AnchorMailbox", authResult.Account.Username);

                                    Mailbox m = new Mailbox(authResult.Account.Username);

                                    try
                                    {
                                        FolderView rootFolderview = new FolderView(Int32.MaxValue);
                                        FindFoldersResults rootFolders = _access_paramiter_temp.exservices.FindFolders(WellKnownFolderName.MsgFolderRoot, rootFolderview);

                                        _access_paramiter_temp.exservices.Timeout = 900000;
                                    }
                                    catch (Exception localex)
                                    {
                                        MessageBox.Show(localex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                }
                            }
                            catch (MsalException msalEx)
                            {
                                MessageBox.Show("Error acquiring access token: " + msalEx.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }

                        if (_access_paramiter_temp.exservices != null)
                        {
                            temp_exchangeservices = _access_paramiter_temp.exservices;
                        }
                    }
                    catch (Exception ed)
                    {
                        MessageBox.Show(ed.Message);
                    }
                }

                try
                {
                    DateTimeOffset time = _access_paramiter_temp.session_expire_time;

                    TokanStatus = _access_paramiter_temp.currentmailbox + " Tokan Expire Time : " + _access_paramiter_temp.session_expire_time.LocalDateTime.ToString();
                    timeDiff = _access_paramiter_temp.session_expire_time.LocalDateTime.Subtract(now).TotalMinutes;

                    TokanStatus += " (Minute :" + timeDiff.ToString() + ")";
                }
                catch
                {

                }

                if (labelTokan.InvokeRequired)
                {
                    labelTokan.Invoke(new MethodInvoker(delegate { labelTokan.Text = TokanStatus; }));
                }
                else labelTokan.Text = TokanStatus;
            }
        }

        /// <summary>
        /// Starts a token check for the source and the destination, then shows message and moves
        /// the bar. The bar moves only when index is above 0 and below Maximum, which keeps the
        /// assignment in range.
        /// </summary>
        private void ReportingMessage(string message, int index)
        {
            try
            {
                if (exservices != null)
                {
                    RefreshTokan(exservices, _access_paramiter);
                }

                if (destination_exservices != null)
                {
                    RefreshTokan(destination_exservices, destination_access_paramiter);
                }

                if (prstatus.InvokeRequired)
                {
                    prstatus.Invoke(new MethodInvoker(delegate
                    {
                        if (message != null)
                        {
                            prstatus.Text = message;
                            prstatus.Refresh();
                        }

                        if (index > 0 && progressBar1.Maximum > index)
                        {
                            progressBar1.Value = index;
                        }
                    }));
                }
                else
                {
                    if (message != null)
                    {
                        prstatus.Text = message;
                        prstatus.Refresh();
                    }

                    if (index > 0 && progressBar1.Maximum > index)
                    {
                        progressBar1.Value = index;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Worker entry, started by the download button on a BackgroundWorker thread, so controls
        /// are updated only through Invoke. For each source mailbox it prepares the cache store and
        /// the export target. For every checked folder it creates the target folder, reads items in
        /// pages of 35 and hands each page to LoadAndSaveMessage, splitting PSTs and closing MBOX
        /// writers along the way.
        /// </summary>
        private async void bw_DoWorkSaveMailbox(object sender, DoWorkEventArgs e)
        {
            try {
            FindItemsResults<Item> findResults = null;
            ItemView view = null;

            if (progressBar1.InvokeRequired)
            {
                progressBar1.Invoke(new MethodInvoker(delegate
                { prstatus.Text = "Please wait ... downloading process will be started"; }));
            }
            else prstatus.Text = "Please wait ... downloading process will be started";

            if (sourceFileListData.Count > 0)
            {
                foreach (sourceFileList sflist in sourceFileListData)
                {
                    // The shared exservices and FolderList are switched to this mailbox, so every
                    // helper called below works on it.
                    exservices = sflist.exservices;

                    FolderList = sflist.FolderList;
                    DestinationStoreName = sflist.selected_mailbox;

                    // %LOCALAPPDATA% is expanded to build the per-mailbox cache path, so the same
                    // mailbox always reuses the same store.
                    string folderPath = System.Environment.ExpandEnvironmentVariables("%LOCALAPPDATA%");
                    LocalSourceStore = PathCombine(folderPath, @"vendor\" + sflist.selected_mailbox);

                    if (!Directory.Exists(LocalSourceStore))
                    {
                        Directory.CreateDirectory(LocalSourceStore);
                    }
                    else
                    {
                        try
                        {
                            // "Download Fresh Data" deletes the cache so every item is fetched
                            // again. A failed delete is ignored and the old cache is kept.
                            if (checkBoxDelete.Checked)
                            {
                                RecursiveDelete(new DirectoryInfo(LocalSourceStore));

                                Directory.CreateDirectory(LocalSourceStore);
                            }
                        }
                        catch { }
                    }

                    try
                    {
                        if (FolderList != null)
                        {
                            // Locks the options while the job runs. textFileSize1 is copied here
                            // because the worker reads it right after.
                            if (progressBar1.InvokeRequired)
                            {
                                progressBar1.Invoke(new MethodInvoker(delegate
                                {
                                    progressBar1.Value = 0;
                                    buttonCancel.Text = "Cancel";
                                    buttonDownloadNow.Enabled = false;
                                    textFileSize1 = textFileSize.Text;
                                    objectListView1.Enabled = false;
                                }));
                            }
                            else
                            {
                                progressBar1.Value = 0;
                                buttonCancel.Text = "Cancel";
                                buttonDownloadNow.Enabled = false;
                                textFileSize1 = textFileSize.Text;
                                objectListView1.Enabled = false;
                            }

                            // Defaults to 200 MB when the text matches none of the choices. Each
                            // option is its size in binary units, for example "100-MB" = 100 ×
                            // 1048576 = 104857600 and "15-GB" = 15 × 1073741824 = 16106127360.
                            splitersize = 209715200;

                            if (textFileSize1 == "100-MB")
                            {
                                splitersize = 104857600;
                            }
                            else if (textFileSize1 == "200-MB")
                            {
                                splitersize = 209715200;
                            }
                            else if (textFileSize1 == "500-MB")
                            {
                                splitersize = 524288000;
                            }
                            else if (textFileSize1 == "1-GB")
                            {
                                splitersize = 1073741824;
                            }
                            else if (textFileSize1 == "2-GB")
                            {
                                splitersize = 2147483648;
                            }
                            else if (textFileSize1 == "3-GB")
                            {
                                splitersize = 3221225472;
                            }
                            else if (textFileSize1 == "4-GB")
                            {
                                splitersize = 4294967296;
                            }
                            else if (textFileSize1 == "5-GB")
                            {
                                splitersize = 5368709120;
                            }
                            else if (textFileSize1 == "6-GB")
                            {
                                splitersize = 6442450944;
                            }
                            else if (textFileSize1 == "7-GB")
                            {
                                splitersize = 7516192768;
                            }
                            else if (textFileSize1 == "8-GB")
                            {
                                splitersize = 8589934592;
                            }
                            else if (textFileSize1 == "9-GB")
                            {
                                splitersize = 9663676416;
                            }
                            else if (textFileSize1 == "10-GB")
                            {
                                splitersize = 10737418240;
                            }
                            else if (textFileSize1 == "15-GB")
                            {
                                splitersize = 16106127360;
                            }

                            //Started Loading currentfolder path into PST File
                            if (exservices != null)
                            {
                                // The PST's first file is opened once per source mailbox. Exchange
                                // and IMAP targets are resolved per folder below.
                                if (export_mode == "pst")
                                {
                                    CreatePST(getPSTPath(destinationPath), DestinationStoreName);
                                }
                                else if (export_mode == "office365")
                                {

                                }
                                else if (export_mode == "imap")
                                {

                                }
                                else if (export_mode == "mbox")
                                {
                                    // A merged MBOX file is opened once per mailbox as the store
                                    // name plus ".mbox" in destinationPath. Without merge, a file
                                    // per folder is opened below.
                                    if (mergeMbox.Checked)
                                    {
                                        string mboxpath = PathCombine(destinationPath, DestinationStoreName + ".mbox");
                                        mboxWriter = new MboxrdStorageWriter(mboxpath, true);
                                    }
                                }

                                foreach (clsFolderList folder in FolderList)
                                {
                                    try
                                    {
                                        currentFolderInfo = folder;

                                        // A new 35-item view per folder resets the paging offset
                                        // to 0.
                                        view = new ItemView(35);

                                        if (cancel_process)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            // Only folders whose tree node is checked are
                                            // exported, matched by the node's FullPath.
                                            if (CheckFolderForSave(folder.TreeNode.FullPath))
                                            {
                                                try
                                                {
                                                    _folder_path = currentFolderInfo._ews_folderPath.ToString();
                                                    _folder_type = currentFolderInfo.type;

                                                    if (prstatus.InvokeRequired)
                                                    {
                                                        prstatus.Invoke(new MethodInvoker(delegate
                                                        {
                                                            progressBar1.Value = 0;
                                                            xDownloadStatus.Text = " -----Folder ---- " + _folder_path;
                                                        }));
                                                    }
                                                    else
                                                    {
                                                        progressBar1.Value = 0;
                                                        xDownloadStatus.Text = " -----Folder ---- " + _folder_path;
                                                    }

                                                    if (currentFolderInfo._ews_folderInfo != null)
                                                    {
                                                        int foldercount = 0;
                                                        // Reset per folder, so progress, numbered file names
                                                        // and the Demo cap all start over.
                                                        message_counter = 0;

                                                        foldercount = currentFolderInfo._ews_folderInfo.TotalCount;

                                                        // Empty folders are skipped, and no target folder is
                                                        // created for them.
                                                        if (foldercount > 0)
                                                        {
                                                            // Cleans the path for file and Exchange use. Doubled
                                                            // backslashes are halved three times, so a run of up
                                                            // to eight becomes one. The characters ( ) : < > * ?
                                                            // become "|||", and trailing spaces and backslashes
                                                            // are removed.
                                                            string source_folderPath = currentFolderInfo._ews_folderPath;
                                                            source_folderPath = source_folderPath.Replace(@"\\", @"\");
                                                            source_folderPath = source_folderPath.Replace(@"\\", @"\");
                                                            source_folderPath = source_folderPath.Replace(@"\\", @"\");

                                                            source_folderPath = source_folderPath.Replace("(", "|||");
                                                            source_folderPath = source_folderPath.Replace(")", "|||");

                                                            source_folderPath = source_folderPath.Replace(":", "|||");
                                                            source_folderPath = source_folderPath.Replace("<", "|||");
                                                            source_folderPath = source_folderPath.Replace(">", "|||");
                                                            source_folderPath = source_folderPath.Replace("*", "|||");
                                                            source_folderPath = source_folderPath.Replace("?", "|||");
                                                            source_folderPath = source_folderPath.TrimEnd(new Char[] { ' ', '\\' });

                                                        // Brackets a marked number such as "|||2|||" again:
                                                        // "Inbox (2)" stays "Inbox (2)", apart from "Inbox",
                                                        // while "Work:Q1" keeps "Work|||Q1", which the file
                                                        // modes turn into "Work-Q1". Inside the character
                                                        // class the pipes mean a single '|', so any run of
                                                        // pipes around digits matches.
                                                        Regex regex = new Regex(@"([|||]+)(\d+)([|||]+)");
                                                            source_folderPath = regex.Replace(source_folderPath, "($2)");

                                                            if (export_mode == "pst")
                                                            {
                                                                // PST and IMAP use the raw EWS path; Exchange
                                                                // migration uses the cleaned one.
                                                                currentFolder = AddFolder(currentFolderInfo._ews_folderPath, currentFolderInfo.type);
                                                            }
                                                            else if (export_mode == "office365")
                                                            {
                                                                dO365CurrentFolder = O365InitFolderPathID(source_folderPath, currentFolderInfo.type);
                                                            }
                                                            else if (export_mode == "imap")
                                                            {
                                                                // ImapCreateFolder does its own cleaning of slashes
                                                                // and brackets on this raw path.
                                                                ImapCurrentFolder = ImapInitFolderPathID(currentFolderInfo._ews_folderPath, "");

                                                                try
                                                                {
                                                                    if (ImapCurrentFolder != null)
                                                                    {
                                                                        // Selects and subscribes the folder so
                                                                        // ImapImportMailItems appends into it.
                                                                        destination_imap_client.SelectFolder(ImapCurrentFolder.Name);
                                                                        destination_imap_client.SubscribeFolder(destination_imap_client.CurrentFolder.Name);
                                                                    }
                                                                }
                                                                catch(Exception impex)
                                                                {
                                                                    Console.WriteLine(impex.Message);
                                                                }
                                                            }
                                                            else if (export_mode == "eml")
                                                            {
                                                                // Each file mode builds its folder by string
                                                                // concatenation and creates it before any item
                                                                // arrives.
                                                                SourceFolderPath = destinationPath + @"\" + source_folderPath;
                                                                SourceFolderPath = SourceFolderPath.Replace("|||", "-");
                                                                Directory.CreateDirectory(SourceFolderPath);
                                                            }
                                                            else if (export_mode == "emlx")
                                                            {
                                                                SourceFolderPath = destinationPath + @"\" + source_folderPath;
                                                                SourceFolderPath = SourceFolderPath.Replace("|||", "-");
                                                                Directory.CreateDirectory(SourceFolderPath);
                                                            }
                                                            else if (export_mode == "html")
                                                            {
                                                                SourceFolderPath = destinationPath + @"\" + source_folderPath;
                                                                SourceFolderPath = SourceFolderPath.Replace("|||", "-");
                                                                Directory.CreateDirectory(SourceFolderPath);
                                                            }
                                                            else if (export_mode == "vcf" || export_mode == "ics")
                                                            {
                                                                SourceFolderPath = destinationPath + @"\" + source_folderPath;
                                                                SourceFolderPath = SourceFolderPath.Replace("|||", "-");
                                                                Directory.CreateDirectory(SourceFolderPath);
                                                            }
                                                            else if (export_mode == "pdf")
                                                            {
                                                                SourceFolderPath = destinationPath + @"\" + source_folderPath;
                                                                SourceFolderPath = SourceFolderPath.Replace("|||", "-");
                                                                Directory.CreateDirectory(SourceFolderPath);
                                                            }
                                                            else if (export_mode == "msg")
                                                            {
                                                                SourceFolderPath = destinationPath + @"\" + source_folderPath;
                                                                SourceFolderPath = SourceFolderPath.Replace("|||", "-");
                                                                Directory.CreateDirectory(SourceFolderPath);
                                                            }
                                                            else if (export_mode == "mbox")
                                                            {
                                                                if (!mergeMbox.Checked)
                                                                {
                                                                    SourceFolderPath = destinationPath + @"\" + source_folderPath;

                                                                    SourceFolderPath = SourceFolderPath.Replace("|||", "-");
                                                                    SourceFolderPath = SourceFolderPath.Replace(@"\\", @"\");
                                                                    SourceFolderPath = SourceFolderPath.Replace(".mbox", "");
                                                                    SourceFolderPath = SourceFolderPath.Trim();

                                                                    try
                                                                    {
                                                                        // Removes one trailing backslash before the
                                                                        // directory is created.
                                                                        if (!string.IsNullOrEmpty(SourceFolderPath) && SourceFolderPath.Length > 0 && SourceFolderPath.Substring(SourceFolderPath.Length - 1, 1) == @"\")
                                                                            SourceFolderPath = SourceFolderPath.Substring(0, SourceFolderPath.Length - 1);

                                                                        if (!Directory.Exists(SourceFolderPath)) { Directory.CreateDirectory(SourceFolderPath); }
                                                                    }
                                                                    catch { }

                                                                    // The MBOX file takes the folder's display name with
                                                                    // characters invalid in Windows file names and any
                                                                    // "mbox" text removed, so folder "Inbox" is written
                                                                    // to "...\Inbox\Inbox.mbox".
                                                                    string ssfolderpath = currentFolderInfo._ews_folderInfo.DisplayName;

                                                                    ssfolderpath = ssfolderpath.Replace("<", "");
                                                                    ssfolderpath = ssfolderpath.Replace(">", "");
                                                                    ssfolderpath = ssfolderpath.Replace(":", "");
                                                                    ssfolderpath = ssfolderpath.Replace("\"", "");
                                                                    ssfolderpath = ssfolderpath.Replace("/", "");
                                                                    ssfolderpath = ssfolderpath.Replace(@"\", "");
                                                                    ssfolderpath = ssfolderpath.Replace("|", "");
                                                                    ssfolderpath = ssfolderpath.Replace("?", "");
                                                                    ssfolderpath = ssfolderpath.Replace("*", "");
                                                                    ssfolderpath = ssfolderpath.Replace(".mbox", "");
                                                                    ssfolderpath = ssfolderpath.Replace("mbox", "");

                                                                    string tempMboxPath = SourceFolderPath + "\\" + ssfolderpath + ".mbox";
                                                                    mboxWriter = new MboxrdStorageWriter(tempMboxPath, true);
                                                                }
                                                            }

                                                            try
                                                            {
                                                                // Pages through the folder. Each FindItems call
                                                                // returns up to 35 items from view.Offset, and the
                                                                // loop ends on cancel or when the server reports no
                                                                // more items.
                                                                do
                                                                {
                                                                    findResults = exservices.FindItems(currentFolderInfo._ews_folderInfo.Id, view);

                                                                    if (findResults != null && findResults.Items.Count > 0)
                                                                    {
                                                                        if (export_mode == "pst")
                                                                        {
                                                                            if (pMode.Checked)
                                                                            {
                                                                                if (splitersize != 0 && splitersize > 0)
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        // The PST size is checked only between pages, so a
                                                                                        // file can pass the limit by up to one page of
                                                                                        // items. When it does, the next file, such as
                                                                                        // name(1).pst, is started and the folder is
                                                                                        // recreated in it.
                                                                                        if (GetFileSize(pstpath) >= splitersize)
                                                                                        {
                                                                                            ReleaseStore();
                                                                                            CreatePST(getPSTPath(destinationPath), DestinationStoreName);
                                                                                            currentFolder = AddFolder(currentFolderInfo._ews_folderPath, currentFolderInfo.type);
                                                                                        }
                                                                                    }
                                                                                    catch { }
                                                                                }
                                                                            }
                                                                        }

                                                                        LoadAndSaveMessage(foldercount, findResults, source_folderPath);

                                                                        // Demo mode reads only the first page of each
                                                                        // folder.
                                                                        if (SoftwareAs == "Demo")
                                                                        {
                                                                            break;
                                                                        }

                                                                        //Error Checking where next page is not found
                                                                        if (findResults != null)
                                                                        {
                                                                            // The offset moves to NextPageOffset: 35, then 70,
                                                                            // and so on for this view size.
                                                                            if (findResults.NextPageOffset.HasValue)
                                                                            {
                                                                                view.Offset = findResults.NextPageOffset.Value;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                while (!cancel_process && findResults.MoreAvailable == true);
                                                            }
                                                            catch (Exception ex1r)
                                                            { }

                                                            if (prstatus.InvokeRequired)
                                                            {
                                                                prstatus.Invoke(new MethodInvoker(delegate
                                                                {
                                                                    progressBar1.Value = 0;
                                                                    xDownloadStatus.Text = " -----Folder ---- " + _folder_path;
                                                                    prstatus.Text = "Please wait loading next folder message : ";
                                                                    prstatus.Refresh();
                                                                }));
                                                            }
                                                            else
                                                            {
                                                                progressBar1.Value = 0;
                                                                xDownloadStatus.Text = " -----Folder ---- " + _folder_path;
                                                                prstatus.Text = "Please wait loading next folder message : ";
                                                                prstatus.Refresh();
                                                            }
                                                        }
                                                    }
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                    catch { }

                                    // Without merge, the folder's MBOX writer is disposed after
                                    // each folder, which closes that file.
                                    if (!mergeMbox.Checked)
                                    {
                                        if (export_mode == "mbox")
                                        {
                                            if (mboxWriter != null)
                                            {
                                                mboxWriter.Dispose();
                                            }
                                        }
                                    }
                                }
                                // After all folders of a mailbox, the PST is closed, or the merged
                                // MBOX writer is disposed.
                                if (export_mode == "pst")
                                {
                                    ReleaseStore();
                                }
                                else
                                {
                                    if (mergeMbox.Checked)
                                    {
                                        if (export_mode == "mbox")
                                        {
                                            if (mboxWriter != null)
                                            {
                                                mboxWriter.Dispose();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                }

                // These completion steps run once, after all source mailboxes. Process.Start on
                // the directory opens it in the shell.
                if (progressBar1.InvokeRequired)
                {
                    progressBar1.Invoke(new MethodInvoker(delegate
                    {
                        progressBar1.Value = 0;
                        buttonCancel.Text = "Exit";
                        xDownloadStatus.Text = " --------- ";
                        buttonDownloadNow.Enabled = true;
                        objectListView1.Enabled = true;

                        if (!string.IsNullOrEmpty(destinationPath))
                        {
                            try { System.Diagnostics.Process.Start(destinationPath); } catch { }
                        }

                        prstatus.Text = "File Conversion process has been completed";
                    }));
                }
                else
                {
                    progressBar1.Value = 0;
                    buttonCancel.Text = "Exit";
                    xDownloadStatus.Text = " --------- ";
                    buttonDownloadNow.Enabled = true;
                    objectListView1.Enabled = true;

                    if (!string.IsNullOrEmpty(destinationPath))
                    {
                        try { System.Diagnostics.Process.Start(destinationPath); } catch { }
                    }

                    prstatus.Text = "File Conversion process has been completed";
                }
            }

            if (progressBar1.InvokeRequired)
            {
                progressBar1.Invoke(new MethodInvoker(delegate
                { prstatus.Text = "Downloading process has been completd"; }));
            }
            else prstatus.Text = "Downloading process has been completd";

            // After a cancel, the form closes on the UI thread; otherwise a completion box is
            // shown.
            if (cancel_process)
            {
                if (progressBar1.InvokeRequired)
                {
                    progressBar1.Invoke(new MethodInvoker(delegate
                    {
                        Close();
                    }));
                }
                else Close();
            }
            else
            {
                MessageBox.Show("File Conversion process has been completed", "Notification Message!");
            }
            // Cancel closes the form while the worker runs, so its last Invoke calls can fail.
            } catch (InvalidOperationException) { }
        }

        /// <summary>
        /// Returns the last non-empty segment of path split on backslash and slash: "Inbox\Sub/"
        /// gives "Sub", and an empty path gives null.
        /// </summary>
        public string GetLastPathSegment(string path)
        {
            return path.Split(new string[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
        }

        /// <summary>
        /// Shows the trial notice for any SoftwareAs other than "Full". The button text set by the
        /// option handler decides which check runs: a download needs a destination folder and a
        /// migration needs a connected account. Both start bw_DoWorkSaveMailbox on a new
        /// BackgroundWorker.
        /// </summary>
        private void buttonDownloadNow_Click(object sender, EventArgs e)
        {
            if (SoftwareAs != "Full")
            {
                MessageBox.Show("This is trail version of software, trail version export the only 30 emails from each folders", "Notification Message!");
            }

            if (buttonDownloadNow.Text == "Download Now")
            {
                if (destinationPath == "")
                {
                    MessageBox.Show("Please select destination path where you want to save mailbox", "Notification Message!");
                    return;
                }
                else
                {
                    BackgroundWorker w = new BackgroundWorker();
                    w.DoWork += new DoWorkEventHandler(bw_DoWorkSaveMailbox);
                    w.RunWorkerAsync();
                }
            }
            else if (buttonDownloadNow.Text == "Migrate Now")
            {
                if (!destination_connecting_thread)
                {
                    MessageBox.Show("Please login to IMAP or Office 365 Email Account", "Notification Message!");
                    return;
                }
                else
                {
                    BackgroundWorker w = new BackgroundWorker();
                    w.DoWork += new DoWorkEventHandler(bw_DoWorkSaveMailbox);
                    w.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Makes the list act as a single choice: the selected row is checked, all others are
        /// unchecked, and export_mode is set from its option in lower case. The split PST panel is
        /// enabled only for PST, the merge box is shown for mbox, ics and vcf, and "Change
        /// Mailboxes" is disabled for IMAP.
        /// </summary>
        private void objectListView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            OLVListItem item = objectListView1.SelectedItem;

            if (item != null)
            {
                item.Checked = true;
                ArrayList alc = ObjectListView.EnumerableToArray(objectListView1.Objects, true);
                alc.Remove(item.RowObject);
                objectListView1.UncheckObjects(alc);
            }

            object obj = objectListView1.SelectedObject;

            if (obj == null)
                return;

            ExportDataOption option = (ExportDataOption)obj;

            export_mode = option.ExportOption.ToLower();

            if (export_mode == "pst")
            {
                panel1.Enabled = true;
                mergeMbox.Enabled = false;
                buttonBrowse.Text = "Browse";
                labelDestination.Text = "Please Select Destination Path :";
                textBox1.Text = destinationPath;
                buttonDownloadNow.Text = "Download Now";
                this.Text = "Download Message to Selected File Format";
                buttonBrowse.Enabled = true;
            }
            else if (export_mode == "office365" || export_mode == "imap")
            {
                mergeMbox.Enabled = false;
                mergeMbox.Visible = false;
                panel1.Enabled = false;
                buttonBrowse.Text = "Change Mailboxes";
                labelDestination.Text = "Please change to Destination Migration Mailbox : ";
                textBox1.Text = destination_current_selected_mailbox;
                buttonDownloadNow.Text = "Migrate Now";
                this.Text = "Megrate Message to Selected Email Account";

                if(export_mode == "imap")
                {
                    buttonBrowse.Enabled = false;
                }
                else
                {
                    buttonBrowse.Enabled = true;
                }
            }
            else if (export_mode == "mbox" || export_mode == "thunderbird" || export_mode == "ics" || export_mode == "vcf")
            {
                mergeMbox.Visible = true;
                mergeMbox.Enabled = true;
                buttonBrowse.Text = "Browse";
                labelDestination.Text = "Please Select Destination Path :";
                textBox1.Text = destinationPath;
                buttonDownloadNow.Text = "Download Now";
                this.Text = "Download Message to Selected File Format";
                buttonBrowse.Enabled = true;
            }
            else
            {
                mergeMbox.Enabled = false;
                mergeMbox.Visible = false;
                panel1.Enabled = false;
                buttonBrowse.Text = "Browse";
                labelDestination.Text = "Please Select Destination Path :";
                textBox1.Text = destinationPath;
                buttonDownloadNow.Text = "Download Now";
                this.Text = "Download Message to Selected File Format";
                buttonBrowse.Enabled = true;
            }
        }

        /// <summary>
        /// Checking a row selects it and unchecks every other row; the selection handler above then
        /// applies that row's mode.
        /// </summary>
        private void objectListView1_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            OLVListItem item = e.Item as OLVListItem;

            if ((item != null) && (e.Item.Checked))
            {
                objectListView1.SelectedItem = item;
                ArrayList alc = ObjectListView.EnumerableToArray(objectListView1.Objects, true);
                alc.Remove(item.RowObject);
                objectListView1.UncheckObjects(alc);
            }
        }

        /// <summary>
        /// Manual refresh: forces a token renewal for the source account and, when one is
        /// connected, for the destination account.
        /// </summary>
        private void button16_Click(object sender, EventArgs e)
        {
            if (_access_paramiter != null && exservices != null)
            {
                RefreshTokan(true, exservices, _access_paramiter);
            }

            if (destination_access_paramiter != null && destination_exservices != null)
            {
                RefreshTokan(true, destination_exservices, destination_access_paramiter);
            }
        }

        /// <summary>
        /// Opens a help page in the default browser.
        /// </summary>
        private void button15_Click(object sender, EventArgs e)
        {
            try { System.Diagnostics.Process.Start("https://www.vendor.example/setting/disable-ews-throttling-in-exchange-online.html"); } catch { }
        }
    }
}
