using Aspose.Email;
using Aspose.Email.Calendar;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using BrightIdeasSoftware;
using Microsoft.Exchange.WebServices.Data;
using ZenvoTec.Download;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ZenvoTec
{
    public partial class DownloadMailboxFolder : Form
    {
        /// <summary>
        /// Compared with "Demo" to cap each folder at 30 items and to stop after the first page,
        /// and with "Full" when Download Now is clicked; any other value, null included, shows the
        /// trial notice but applies no cap unless it is exactly "Demo".
        /// </summary>
        public string SoftwareAs { get; set; }
        /// <summary>
        /// Source EWS connection used by FindItems and by every Bind call in LoadAndSaveMessage;
        /// the worker replaces it with each source mailbox's own service, and again after an MFA
        /// login.
        /// </summary>
        public ExchangeService exservices { get; set; }
        /// <summary>
        /// When its _login_type is "MFA", the worker calls _office365_interface.LoginAgain with it
        /// before each exported folder and uses the returned service as exservices.
        /// </summary>
        public AccessParameters _access_paramiter { get; set; }
        public LoginOffice365Interface _office365_interface { get; set; }
        public List<string> comboFolderList { get; set; }

        /// <summary>
        /// If non-empty when the form loads, it replaces the window caption set by the designer.
        /// </summary>
        public string box_title { get; set; }
        public string selected_folder_path { get; set; }
        /// <summary>
        /// The worker overwrites this with each folder it visits, so after a run it holds the last
        /// folder processed rather than the value passed in by the caller.
        /// </summary>
        public clsFolderList currentFolderInfo { get; set; }
        /// <summary>
        /// Load copies the first source's list here, and the worker swaps in each source's list in
        /// turn before reading its folders.
        /// </summary>
        public List<clsFolderList> FolderList { get; set; }
        /// <summary>
        /// One entry per source mailbox; each carries its own service, folder list and
        /// selected_mailbox, which become exservices, FolderList and DestinationStoreName during
        /// the run. The worker reads Count without a null check, so this must be set before
        /// Download Now.
        /// </summary>
        public List<sourceFileList> sourceFileListData { get; set; }
        /// <summary>
        /// Base name for PST files and for the merged MBOX file; getPSTPath strips .ost or .OST
        /// from it in split mode before adding the index.
        /// </summary>
        public string DestinationStoreName { get; set; }
        /// <summary>
        /// Turns a MapiMessage into a PDF file in pdf mode; errors there are swallowed so one
        /// failing message does not stop its folder.
        /// </summary>
        private PDFCreator pdfcreator = new PDFCreator();

        /// <summary>
        /// Per-folder output directory for the file-based modes, set by the worker before
        /// LoadAndSaveMessage runs; files in it are named by message_counter, so a directory holds
        /// 1.eml, 2.eml and so on.
        /// </summary>
        private string SourceFolderPath = "";
        private string message_content = "";
        /// <summary>
        /// Rows shown in objectListView1, filled once by Load; the row objects' ExportOption values
        /// become export_mode.
        /// </summary>
        private List<ExportDataOption> exportOptionList = new List<ExportDataOption>();
        private string destinationPath = "";
        /// <summary>
        /// Lower-cased ExportOption of the chosen row, for example "PST" becomes "pst"; both the
        /// worker and LoadAndSaveMessage branch on it, so a new option needs a branch in each of
        /// them.
        /// </summary>
        private string export_mode = "pst";

        /// <summary>
        /// Temporary EML path of the mail item being handled; LoadAndSaveMessage sets it before
        /// routing, so ImportMailItems can reuse the downloaded MIME bytes instead of saving the
        /// message again.
        /// </summary>
        private string LocalSourceItemEMLPath = "";
        private string ItemmsProcessStatus = "";
        private string ErrorItemmsProcessStatus = "";
        private string destinationMsgFolder = "";

        private PDFCreator pdf = new PDFCreator();
        private string storename = "";
        /// <summary>
        /// Path of the PST currently open; getPSTPath sets it and the split check in the worker
        /// measures this file.
        /// </summary>
        string pstpath = "";

        /// <summary>
        /// Every descendant node of treeView, flattened by BuildTreeNodeList on load;
        /// CheckFolderForSave looks folders up here by FullPath.
        /// </summary>
        private List<TreeNode> ListTreeNode = new List<TreeNode>();
        /// <summary>
        /// Path of the folder being processed, shown in the status strip together with progress
        /// resets.
        /// </summary>
        private string _folder_path = "";
        /// <summary>
        /// Type of the folder being processed, copied from currentFolderInfo.type alongside
        /// _folder_path.
        /// </summary>
        private string _folder_type = "";

        /// <summary>
        /// True when a destination mailbox is connected; Load then offers OFFICE365 or IMAP as the
        /// first, pre-checked row, and Migrate Now refuses to start without it.
        /// </summary>
        public bool destination_connecting_thread { get; set; }
        
        /// <summary>
        /// IMAP destination: folders are created, selected and subscribed on it, and each message
        /// is appended to its CurrentFolder.
        /// </summary>
        public Aspose.Email.Clients.Imap.ImapClient destination_imap_client { get; set; }
        public string destination_defaultusername { get; set; }
        /// <summary>
        /// Mailboxes offered by the Change Mailboxes dialog; when null or empty, the Browse button
        /// does nothing in office365 mode.
        /// </summary>
        public List<string> destination_MailBoxList { get; set; }
        /// <summary>
        /// Mailbox whose folders O365CreateFolder addresses by mailbox-specific FolderIds; when
        /// empty, the signed-in account's own root folder is bound instead.
        /// </summary>
        public string destination_current_selected_mailbox { get; set; }
        public AccessParameters destination_access_paramiter { get; set; }
        public LoginOffice365Interface destination_office365_interface { get; set; }
        public ExchangeService destination_exservices { get; set; }

        /// <summary>
        /// Split size label copied from the combo box on the UI thread at the start of a run, so
        /// the worker can compare it without touching the control.
        /// </summary>
        string textFileSize1 = "1-GB";
        
        public TreeView treeView { get; set; }
        #region [=========Paramiter========]
        /// <summary>
        /// Page size for FindItems; the worker replaces the view for each folder so Offset starts
        /// again at 0.
        /// </summary>
        ItemView view = new ItemView(35);
        #endregion

        #region [=========IMAP Parameters======]
        /// <summary>
        /// Searched by ImapInitFolderPathID for a folder named exactly Inbox when a destination
        /// folder cannot be created.
        /// </summary>
        ImapFolderInfoCollection folderInfoColl = null;
        /// <summary>
        /// Destination IMAP folder for the current source folder; LoadAndSaveMessage only appends
        /// in imap mode when it is non-null.
        /// </summary>
        ImapFolderInfo ImapCurrentFolder = null;
        /// <summary>
        /// Set once a server rejects a top-level folder with a nonexistent namespace error; from
        /// then on every IMAP folder path is created under Inbox for the life of the form.
        /// </summary>
        bool prefixInbox = false;
        #endregion

        #region [===========Destination Parameters==========]
        /// <summary>
        /// Mail target for the current folder in office365 mode; while it is null, mail items of
        /// that folder are not uploaded.
        /// </summary>
        Microsoft.Exchange.WebServices.Data.Folder dO365CurrentFolder = null;
        /// <summary>
        /// Contact, calendar and task targets; O365CreateFolder sets them only when a destination
        /// mailbox is selected, and each keeps its value across folders until replaced.
        /// </summary>
        Microsoft.Exchange.WebServices.Data.Folder dO365ContactCurrentFolder = null;
        Microsoft.Exchange.WebServices.Data.Folder dO365CalendarCurrentFolder = null;
        Microsoft.Exchange.WebServices.Data.Folder dO365TaskCurrentFolder = null;
        #endregion

        //==================PST Import======================
        FolderInfo currentFolder;
        /// <summary>
        /// Open PST store: CreatePST assigns it, AddFolder and initFolder build folders in it, and
        /// ReleaseStore disposes it.
        /// </summary>
        PersonalStorage pst;
        long splitsize = 0;
        /// <summary>
        /// Set by Cancel on the UI thread and polled by the worker between folders, between pages
        /// and before each item; nothing in this class sets it back to false.
        /// </summary>
        bool cancel_process = false;
        int counter_upload = 0;
        /// <summary>
        /// Suffix for split PST names; getPSTPath uses and then increments it, so the first file is
        /// Name(0).pst and the next Name(1).pst.
        /// </summary>
        int pstindex = 0;

        /// <summary>
        /// Items handled in the current folder: reset per folder, carried across its pages, and
        /// used for progress, the demo cap and output file names.
        /// </summary>
        int message_counter = 0;
        int counter = 0;
        /// <summary>
        /// Split threshold in bytes, chosen from the combo text at the start of a run.
        /// </summary>
        long splitersize = 0;
        long pstspliterSize = 0;
        FindItemsResults<Item> findResults = null;
        /// <summary>
        /// Writer for mbox mode: one per folder, or one for the whole source mailbox when Merge
        /// MBOX Files is checked.
        /// </summary>
        Aspose.Email.Storage.Mbox.MboxrdStorageWriter mboxWriter = null;
        Aspose.Email.Storage.Mbox.MboxStorageWriter sw = null;
        Aspose.Email.Storage.Mbox.MboxStorageWriter mboxStorageWriter = null;

        public DownloadMailboxFolder()
        {
            InitializeComponent();
        }

        String tempPath;
        /// <summary>
        /// Per-mailbox folder under %LOCALAPPDATA%\mailsafe that the worker creates, or empties and
        /// recreates when the delete option is checked.
        /// </summary>
        string LocalSourceStore = "";
        /// <summary>
        /// Runs once when the form loads: applies the caller's title, builds the option rows,
        /// selects the first one and flattens the folder tree. Callers must set treeView,
        /// sourceFileListData and the destination fields before the form is shown.
        /// </summary>
        private void DownloadMailboxFolder_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(box_title))
            {
                this.Text = box_title;
            }

            // The chain of checks guards against a folder info without an EWS folder or a display
            // name; only then is its path taken.
            if (currentFolderInfo != null && currentFolderInfo._ews_folderInfo != null && !string.IsNullOrEmpty(currentFolderInfo._ews_folderInfo.DisplayName))
            {
                selected_folder_path = currentFolderInfo._ews_folderPath;
            }

            // Uses the first source's folders for now; the worker later swaps in each source's
            // list in turn.
            if (sourceFileListData != null && sourceFileListData.Count() > 0)
            {
                FolderList = sourceFileListData[0].FolderList;
            }

            ExportDataOption item;
            // A connected EWS destination takes precedence over an IMAP one when both are set;
            // either adds one pre-checked row ahead of the file formats.
            if (destination_connecting_thread && destination_exservices != null)
            {
                destination_current_selected_mailbox = destination_defaultusername;
                item = new ExportDataOption();
                item.exportcheck = true;
                item.ExportOption = "OFFICE365";
                item.ExportDesc = "Migrate into Office365 and Live Exchange Server";
                exportOptionList.Add(item);

                // Set here as well as by the selection handler so the mode and labels match the
                // pre-checked destination row before anything is clicked.
                export_mode = "office365";
                buttonBrowse.Text = "Change Mailboxes";
                labelDestination.Text = "Please change to Destination Migration Mailbox : ";
            }
            else if (destination_connecting_thread && destination_imap_client != null)
            {
                destination_current_selected_mailbox = destination_defaultusername;
                item = new ExportDataOption();
                item.exportcheck = true;
                item.ExportOption = "IMAP";
                item.ExportDesc = "Migrate into Gmail, Yahoo!Mail, Zoho Mail and any IMAP Email Account";
                exportOptionList.Add(item);

                export_mode = "imap";
                buttonBrowse.Text = "Change Mailboxes";
                labelDestination.Text = "Please change to Destination Migration Mailbox : ";
            }
            else
            {
                buttonBrowse.Text = "Browse";
                labelDestination.Text = "Please Select Destination Path :";
            }

            //add more option

            item = new ExportDataOption();
            // The nine file and PST rows follow whether or not a destination is connected, so the
            // list has ten rows with a destination and nine without.
            item.ExportOption = "PST";
            item.ExportDesc = "Export to Outlook PST";
            exportOptionList.Add(item);

            item = new ExportDataOption();
            item.ExportOption = "EML";
            item.ExportDesc = "Export to Windows Live Message";
            exportOptionList.Add(item);

            item = new ExportDataOption();
            item.ExportOption = "EMLX";
            item.ExportDesc = "Export to MAC EMLX Message";
            exportOptionList.Add(item);

            item = new ExportDataOption();
            item.ExportOption = "MSG";
            item.ExportDesc = "Export to Outlook Message";
            exportOptionList.Add(item);

            item = new ExportDataOption();
            item.ExportOption = "HTML";
            item.ExportDesc = "Export Message to HTML";
            exportOptionList.Add(item);

            item = new ExportDataOption();
            item.ExportOption = "MBOX";
            item.ExportDesc = "Export to MBOX Format";
            exportOptionList.Add(item);

            item = new ExportDataOption();
            item.ExportOption = "ICS";
            item.ExportDesc = "Export Calendar to ICS";
            exportOptionList.Add(item);

            item = new ExportDataOption();
            item.ExportOption = "VCF";
            item.ExportDesc = "Export Contact to vCard (*.vcf)";
            exportOptionList.Add(item);

            item = new ExportDataOption();
            item.ExportOption = "PDF";
            item.ExportDesc = "Export Message to PDF";
            exportOptionList.Add(item);

            //add above export list in listview
            objectListView1.AddObjects(exportOptionList);

            //select ddefault value or first value
            objectListView1.SelectedIndex = 0;

            //select 1 default value
            textFileSize.SelectedIndex = 0;

             //prepare feeders
            foreach (TreeNode node in treeView.Nodes)
            {
                // Only descendants of each root are collected, so a root node itself is never
                // found by CheckFolderForSave; treeView must be non-null here.
                BuildTreeNodeList(ListTreeNode, node);
            }

           tempPath = Path.GetTempPath();
            
        }

        /// <summary>
        /// Select Backup Destination Path Folder
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            // In office365 mode Browse opens the mailbox picker instead of a folder dialog; in
            // imap mode the selection handler disables the button.
            if (export_mode == "office365")
            {
                bool change_status = false;
                // With no mailbox list to offer, the click is ignored.
                if (destination_MailBoxList != null && destination_MailBoxList.Count() > 0)
                {
                    ChangeMailbox FrmMapping = new ChangeMailbox();
                    FrmMapping.MailBoxList = destination_MailBoxList;
                    FrmMapping.exservices = destination_exservices;
                    // The dialog opens on the current choice, falling back to the default account
                    // name when none has been made.
                    if (!string.IsNullOrEmpty(destination_current_selected_mailbox))
                    {
                        FrmMapping._current_selected_mailbox = destination_current_selected_mailbox;
                    }
                    else
                    {
                        FrmMapping._current_selected_mailbox = destination_defaultusername;
                    }
                    FrmMapping.StartPosition = FormStartPosition.CenterParent;
                    // The choice is copied back only when the dialog reports changeAction, so
                    // closing it without a change keeps the previous mailbox.
                    FrmMapping.FormClosed += delegate
                    {
                        if (FrmMapping != null && FrmMapping.changeAction)
                        {
                            change_status = true;
                            destination_current_selected_mailbox = FrmMapping._current_selected_mailbox;
                        }
                        FrmMapping = null;
                    };
                    // ShowDialog blocks until the dialog closes, so the FormClosed handler has
                    // already run when the method returns.
                    FrmMapping.ShowDialog();

                    return;
                }

                return;
            }
            else
            {
                // Every other mode picks a local parent folder for the export.
                FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
                if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                {
                    destinationPath = folderBrowserDialog1.SelectedPath;
                    if (destinationPath != "")
                    {
                        // The current time, formatted by the current culture, is stripped of
                        // characters that are unsafe in a folder name: a time such as 10:05:09
                        // becomes 100509, while slashes and dots in the date become dashes.
                        string dtname = DateTime.Now.ToString();
                        dtname = dtname.Replace(":", "");
                        dtname = dtname.Replace(",", "");
                        dtname = dtname.Replace("\\", "");
                        dtname = dtname.Replace("/", "-");
                        dtname = dtname.Replace(".", "-");
                        // Each pick gets its own mailsafe-<timestamp> subfolder, created at once
                        // so exports can write into it; picking the same parent twice gives two
                        // subfolders unless both picks fall within the same second.
                        destinationPath = PathCombine(destinationPath, "mailsafe-" + dtname);
                        if (!System.IO.Directory.Exists(destinationPath))
                        {
                            System.IO.Directory.CreateDirectory(destinationPath);
                        }

                        textBox1.Text = destinationPath;
                    }
                }
            }
        }

        /// <summary>
        /// Cancel button click event
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            //if button text is cancel then set flag
            if (buttonCancel.Text == "Cancel")
            {
                // The worker polls this flag between items, pages and folders; the half-second
                // pause gives it time to see the flag before the form closes.
                cancel_process = true;
                Thread.Sleep(500);
                Close();
            }
            else
            {
                //else close the form as button will be exit
                Close();
            }
        }

        /// <summary>
        /// Opens the PST at Path for writing, or creates it in Unicode format, and stores it in
        /// pst. The PSTStoreName argument is replaced by the storename field in either mode, so
        /// getPSTPath must run first, as it does when its result is passed as Path.
        /// </summary>
        private void CreatePST(String Path, string PSTStoreName)
        {
            if (this.pMode.Checked)
            {
                PSTStoreName = storename;
            }
            else
            {
                PSTStoreName = storename;
            }

            if (!System.IO.File.Exists(Path))
            {
                pst = Aspose.Email.Storage.Pst.PersonalStorage.Create(Path, FileFormatVersion.Unicode);
            }
            else
            {
                // A file that cannot be opened as a PST is deleted and replaced by a new empty
                // store at the same path.
                try
                {
                    pst = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(Path, true);
                }
                catch
                {
                    System.IO.File.Delete(Path);
                    pst = Aspose.Email.Storage.Pst.PersonalStorage.Create(Path, FileFormatVersion.Unicode);
                }
            }

            //Change default Store Display Name
            if (PSTStoreName != "")
            {
                //ChangeDisplayName() metheod is used to change a PST's store name. It allows the user to customize a PST's store display name.
                pst.Store.ChangeDisplayName(PSTStoreName);

                // Any failure here is ignored, and folders after the failing one in this list are
                // not created.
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
                catch
                {

                }
            }
        }

        /// <summary>
        /// Disposes the open store so its file is closed before a new split file is opened or the
        /// source mailbox is finished; errors are ignored and pst keeps its old reference until
        /// CreatePST replaces it.
        /// </summary>
        private void ReleaseStore()
        {
            try
            {
                pst.Dispose();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Counts checked leaf nodes only: a node with children adds its checked leaves whatever
        /// its own check state. For a root whose children are A (checked, no children) and B
        /// (unchecked, with one checked child), the result is 2; a null collection gives 0.
        /// </summary>
        private int TreeviewCountCheckedNodes(TreeNodeCollection treeNodeCollection)
        {
            int counter = 0;
            if (treeNodeCollection != null)
            {
                foreach (TreeNode node in treeNodeCollection)
                {
                    if (node.Nodes.Count == 0 && node.Checked)
                    {
                        counter++;
                    }
                    else if (node.Nodes.Count > 0)
                    {

                        counter += TreeviewCountCheckedNodes(node.Nodes);
                    }
                }
            }
            return counter;
        }

        /// <summary>
        /// Walks the slash- or backslash-separated path from the PST root, matching names exactly
        /// and creating missing levels without a folder class, and leaves the deepest level in the
        /// currentFolder field.
        /// </summary>
        private string initFolder(String FolderPath)
        {
            try
            {
                while (FolderPath.Contains(@"\\"))
                {
                    FolderPath = FolderPath.Replace(@"\\", @"");
                }

                String[] folders = FolderPath.Split(new string[] { @"\", @"/" }, StringSplitOptions.RemoveEmptyEntries);
                FolderInfo currentFolder = pst.RootFolder;

                // If two subfolders share a name, the last one enumerated is used, since the match
                // does not break out of the loop.
                foreach (String folder in folders)
                {
                    if (pst != null)
                    {
                        try
                        {
                            IEnumerable<FolderInfo> folderEnumerator = currentFolder.EnumerateFolders();
                            bool check_exist = false;
                            foreach (FolderInfo subFolder in folderEnumerator)
                            {
                                if (subFolder.DisplayName == folder)
                                {
                                    check_exist = true;
                                    currentFolder = subFolder;
                                }
                            }

                            if (check_exist == false)
                            {
                                currentFolder = currentFolder.AddSubFolder(folder);
                            }
                        }
                        catch
                        {

                        }
                    }
                }
                this.currentFolder = currentFolder;
            }
            catch
            {

            }

            // Outside the try block currentFolder is the field, so the path returned is the one
            // stored above, or the earlier folder if the walk failed before reaching that
            // assignment; with no earlier folder this call throws.
            return currentFolder.RetrieveFullPath();
        }

        /// <summary>
        /// Returns the PST folder for folderPath, creating missing levels under the root with a
        /// container class derived from FolderType. pst must be open, since its root is read before
        /// any check, and names match case-insensitively, so Inbox and inbox reach the same folder.
        /// </summary>
        public FolderInfo AddFolder(String folderPath, string FolderType)
        {
            while (folderPath.Contains(@"\\"))
            {
                folderPath = folderPath.Replace(@"\\", @"");
            }

            String[] folders = folderPath.Split(new string[] { @"\", @"/" }, StringSplitOptions.RemoveEmptyEntries);

            // Keywords are tested in order, so a type mentioning both calendar and task becomes
            // IPF.Appointment, while a value such as IPF.Note matches no keyword and is kept.
            // FolderType must not be null, as ToLower is called on it.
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
            foreach (String folder in folders)
            {
                if (pst != null)
                {
                    // A level that fails is skipped and the walk continues from the last folder
                    // reached.
                    try
                    {
                        IEnumerable<FolderInfo> folderEnumerator = currentFolder.EnumerateFolders();
                        bool check_exist = false;
                        foreach (FolderInfo subFolder in folderEnumerator)
                        {
                            // When several subfolders match, the last one enumerated wins.
                            if (subFolder.DisplayName.ToLower() == folder.ToLower())
                            {
                                check_exist = true;
                                currentFolder = subFolder;
                            }
                        }

                        if (check_exist == false)
                        {

                            // This name always gets IPF.Note, and the change sticks for any deeper
                            // missing level of the same path.
                            if (folder == "Top-of-Information")
                            {
                                FolderType = "IPF.Note";
                            }
                            else if (FolderType == "")
                            {
                                if (folder == "Inbox")
                                {
                                    FolderType = "IPF.Note";
                                }
                                else if (folder == "Contacts")
                                {
                                    FolderType = "IPF.Contact";
                                }
                                else if (folder == "Calendar")
                                {
                                    FolderType = "IPF.Appointment";
                                }
                                else if (folder == "Journal")
                                {
                                    FolderType = "IPF.Activity";
                                }
                                else if (folder == "Notes")
                                {
                                    FolderType = "IPF.StickyNote";
                                }
                                else if (folder == "Tasks")
                                {
                                    FolderType = "IPF.Task";
                                }
                                else
                                {
                                    FolderType = "IPF.Note";
                                }


                            }

                            currentFolder = currentFolder.AddSubFolder(folder, FolderType);
                        }
                    }
                    catch
                    {

                    }
                }
            }

            return currentFolder;
        }

        /// <summary>
        /// Builds the next PST path in destinationPath and records storename and pstpath for
        /// CreatePST and the split check. In split mode each call gives a new numbered name: a
        /// store named Mailbox.ost yields Mailbox(0), then Mailbox(1) at the next split.
        /// </summary>
        public string getPSTPath(String SelectedFolder)
        {
            if (pMode.Checked)
            {
                storename = DestinationStoreName;
                storename = storename.Replace(".ost", "");
                storename = storename.Replace(".OST", "");

                storename = storename + "(" + pstindex + ")";
                pstindex++;

            }
            else
            {
                storename = DestinationStoreName;
            }

            String pstpath = destinationPath + "\\" + storename + ".pst";
            // A name already taken gets the current time appended, with colons, backslashes,
            // slashes and question marks removed, so an earlier export is not reopened and written
            // into.
            if (System.IO.File.Exists(pstpath))
            {
                String dtname = DateTime.Now.ToString();
                dtname = dtname.Replace(":", "");
                dtname = dtname.Replace(@"\", "");
                dtname = dtname.Replace("/", "");
                dtname = dtname.Replace("?", "");
                pstpath = destinationPath + "\\" + storename + dtname + ".pst";


            }


            this.pstpath = pstpath;
            return pstpath;
        }

        /// <summary>
        /// Appends every descendant of Node to Nodes in depth-first preorder, each child before its
        /// own children; Node itself is not added.
        /// </summary>
        public void BuildTreeNodeList(List<TreeNode> Nodes, TreeNode Node)
        {
            // add the node
            foreach (TreeNode node in Node.Nodes)
            {
                Nodes.Add(node);
                BuildTreeNodeList(Nodes, node);
            }
        }

        /// <summary>
        /// Finds the first flattened node whose FullPath equals fullpath and returns its check
        /// state; a path with no matching node returns false, so such folders are skipped by the
        /// worker.
        /// </summary>
        private bool CheckFolderForSave(string fullpath)
        {
            bool status = false;
            foreach (var item in ListTreeNode)
            {
                if (item.FullPath == fullpath)
                {
                    if (item.Checked)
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
        /// Returns the file length in bytes, or 0 when the file is missing or unreadable, so the
        /// split check treats such a file as below any limit.
        /// </summary>
        private long GetFileSize(string filePath)
        {
            long file_length = 0;
            try
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
                file_length = fileInfo.Length;
            }
            catch
            {

            }
            return file_length;
        }
        
        /// <summary>
        /// Appends each segment of append to sourcePath, splitting on both slash kinds and dropping
        /// segments that are empty or only spaces and dots. PathCombine of C:\out with
        /// Inbox/../Work gives C:\out\Inbox\Work, because .. trims to nothing and is dropped.
        /// </summary>
        private string PathCombine(string sourcePath,string append)
        {
            if(!string.IsNullOrEmpty(append))
            {
                string[] folders = append.Split(new string[] { @"\", @"/" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string folder in folders)
                {
                    if (!string.IsNullOrEmpty(folder) && folder.Trim(' ', '.').Length > 0)
                    {
                        sourcePath = Path.Combine(sourcePath, folder);
                    }
                }
            }

            return sourcePath;
        }

        /// <summary>
        /// Writes the bytes to _FileName, creating or truncating it; a null array leaves an empty
        /// file. Returns true on success and false on any exception.
        /// </summary>
        public bool ByteArrayToFile(string _FileName, byte[] _ByteArray)
        {
            try
            {
                while (_FileName.Contains(@"\\"))
                {
                    _FileName = _FileName.Replace(@"\\", @"");
                }
                // Open file for writing
                System.IO.FileStream _FileStream = new System.IO.FileStream(_FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                // Writes a block of bytes to this stream using data from a byte array.
                if (_ByteArray != null)
                {
                    _FileStream.Write(_ByteArray, 0, _ByteArray.Length);
                }

                // close file stream
                _FileStream.Close();

                return true;
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Returns the string length, or 0 for null, because the NullReferenceException is caught.
        /// </summary>
        private int CountLenght(string str)
        {
            int counter = 0;
            try
            {
                counter = str.Length;
            }
            catch
            {

            }
            return counter;
        }

        /// <summary>
        /// Removes colons and spaces only: "Re: Weekly Plan" becomes "ReWeeklyPlan", and other
        /// characters that file names reject are kept.
        /// </summary>
        String GetValidFileName(String fileName)
        {
            fileName = fileName.Replace(":", "");

            return fileName.Replace(" ", string.Empty);
        }

        /// <summary>
        /// Deletes the directory tree bottom-up: files first, then each subdirectory through this
        /// same method, then the directory itself.
        /// </summary>
        public static void RecursiveDelete(DirectoryInfo baseDir)
        {
            //if the base directory is hidden or read-only, the files can't be deleted    
            baseDir.Attributes = System.IO.FileAttributes.Normal;

            foreach (var childDir in baseDir.GetFiles())
                childDir.Delete();

            foreach (var childDir in baseDir.GetDirectories())
                RecursiveDelete(childDir);

            baseDir.Delete(true);
        }

        
        /// <summary>
        /// Formats a byte count with binary units and at most two decimals: 1536 gives 1.5 KB,
        /// 1048576 gives 1 MB, and 0 or a negative count gives 0 Bytes.
        /// </summary>
        string GetFileSize(double byteCount)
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
        /// Replaces each listed character with a dash; Regex.Escape makes characters such as | and
        /// $ match literally, so "a/b?c" becomes "a-b-c". It returns the cleaned string, not a
        /// flag.
        /// </summary>
        protected string hasSpecialChar(string input)
        {
            string[] excapeChar = new string[] { "\\","|","!","#","$","%","&","/","=","?","»","«","@","£","§","€","{","}","^",";","'","<",">",",","`" };
            string pattern = String.Join("|", excapeChar.Select(s => Regex.Escape(s)));
            return Regex.Replace(input, pattern, "-");
        }
        

        /// <summary>
        /// Saves one page of FindItems results: each item is bound again with its MIME content,
        /// converted through a temporary file and sent to the target chosen by export_mode, and
        /// progress is reported per item. It relies on the worker having prepared the per-folder
        /// target (currentFolder, SourceFolderPath, mboxWriter, a dO365 or IMAP folder) and on
        /// message_counter counting across pages; counter is only the folder total shown in the
        /// status text.
        /// </summary>
        private void LoadAndSaveMessage(int counter, FindItemsResults<Item> findResults)
        {
            if (findResults != null)
            {
                // Called from the worker thread, so the bar is set through Invoke; Maximum is the
                // folder's total, not the page size, because message_counter keeps rising across
                // pages of the same folder.
                if (buttonDownloadNow.InvokeRequired)
                {
                    buttonDownloadNow.Invoke((MethodInvoker)delegate {
                        progressBar1.Maximum = findResults.TotalCount;
                    });
                }
                else
                {
                    progressBar1.Maximum = findResults.TotalCount;
                }

                if (findResults.Items.Count > 0)
                {
                    foreach (var item in findResults)
                    {
                        try
                        {
                            // Checked before each item so Cancel stops within a page instead of at
                            // its end.
                            if (cancel_process)
                            {
                                return;
                            }

                            // Demo runs stop at 30 items per folder, all taken from the first page
                            // of 35; the worker then leaves the folder.
                            if (SoftwareAs == "Demo" && message_counter >= 30)
                            {
                                return;
                            }

                            if (!cancel_process)
                            {
                                // Incremented before saving, so file names and progress start at 1
                                // and a failed item still uses up its number.
                                message_counter++;

                                try
                                {
                                    #region [=======Download Appointment Item ========]
                                    // Appointments and contacts are handled first and jump to
                                    // loopend, so only other item classes reach the MIME mail
                                    // branch; an appointment or contact that fails is skipped, not
                                    // retried as mail.
                                    if (item.ItemClass == "IPM.Appointment")
                                    {
                                        try
                                        {
                                            PropertySet properties = new PropertySet(ItemSchema.MimeContent);
                                            // Search results carry no MIME content, so the item is
                                            // bound again on the source service asking for it.
                                            var ewsAppointment = Microsoft.Exchange.WebServices.Data.Appointment.Bind(this.exservices, item.Id, properties);

                                            // One fixed temporary file is reused for every
                                            // appointment, so items have to be handled one at a
                                            // time.
                                            String icalPath = PathCombine(Path.GetTempPath(), "appointment.ics");

                                            using (System.IO.FileStream fs = new System.IO.FileStream(icalPath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                                            {
                                                fs.Write(ewsAppointment.MimeContent.Content, 0, ewsAppointment.MimeContent.Content.Length);
                                            }

                                            Aspose.Email.Calendar.Appointment appointment = Aspose.Email.Calendar.Appointment.Load(icalPath);

                                            Aspose.Email.MailMessage message = new Aspose.Email.MailMessage();
                                            // The appointment is wrapped as a meeting request
                                            // inside a new message so it can be stored as a
                                            // MapiMessage in a PST or sent to an EWS calendar.
                                            message.AddAlternateView(appointment.RequestApointment());

                                            MapiMessage msg = MapiMessage.FromMailMessage(message);
                                            // Every mode except pst, office365, imap and msg,
                                            // including eml, html, pdf and mbox, writes an .ics
                                            // file named after the item number, for example 7.ics.
                                            if (export_mode == "pst")
                                            {
                                                if (currentFolder != null)
                                                {
                                                    // PST mode adds the meeting request to the folder
                                                    // AddFolder prepared for the current source folder.
                                                    currentFolder.AddMessage(msg);
                                                }
                                            }
                                            else if (export_mode == "office365")
                                            {
                                                if (dO365CalendarCurrentFolder != null)
                                                {
                                                    try
                                                    {
                                                        // Errors from the destination are logged to the
                                                        // console and the item still counts as handled.
                                                        ImportAppointmentItems(dO365CalendarCurrentFolder.Id, msg);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Console.WriteLine(ex.Message);
                                                    }
                                                }
                                            }
                                            else if (export_mode == "imap")
                                            {
                                                if (ImapCurrentFolder != null)
                                                {
                                                    // IMAP keeps messages only, so the meeting
                                                    // request is appended as one.
                                                    String mimepath = PathCombine(Path.GetTempPath(), "appointment.eml");
                                                    msg.Save(mimepath, Aspose.Email.SaveOptions.DefaultEml);
                                                    ImapImportMailItems(mimepath);
                                                    File.Delete(mimepath);
                                                }
                                            }
                                            else if (export_mode == "ics")
                                            {
                                                String savepath = PathCombine(SourceFolderPath, message_counter + ".ics");
                                                appointment.Save(savepath, Aspose.Email.Calendar.AppointmentSaveFormat.Ics);
                                            }
                                            else if (export_mode == "msg")
                                            {
                                                String savepath = PathCombine(SourceFolderPath, message_counter + ".msg");
                                                appointment.Save(savepath, Aspose.Email.Calendar.AppointmentSaveFormat.Msg);
                                            }
                                            else
                                            {
                                                String savepath = PathCombine(SourceFolderPath, message_counter + ".ics");
                                                appointment.Save(savepath, Aspose.Email.Calendar.AppointmentSaveFormat.Ics);
                                            }

                                            ewsAppointment = null;

                                            // The temporary ICS file is removed only on success;
                                            // after a failure the next appointment overwrites it.
                                            File.Delete(icalPath);

                                            goto loopend;
                                        }
                                        catch { }
                                        goto loopend;
                                    }
                                    #endregion

                                    #region [=========Download Contact Item Here ============]
                                    else if (item.ItemClass == "IPM.Contact")
                                    {

                                        try
                                        {
                                            PropertySet properties = new PropertySet(ItemSchema.MimeContent);
                                            // As for appointments, the contact is bound again for
                                            // its MIME content, which is vCard text written to a
                                            // fixed temporary file.
                                            var ewsContact = Microsoft.Exchange.WebServices.Data.Contact.Bind(this.exservices, item.Id, properties);

                                            String vcardPath = PathCombine(Path.GetTempPath(), "contact.vcf");
                                            using (System.IO.FileStream fSource = new System.IO.FileStream(vcardPath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                                            {
                                                fSource.Write(ewsContact.MimeContent.Content, 0, ewsContact.MimeContent.Content.Length);
                                            }
                                            MapiContact contact = MapiContact.FromVCard(vcardPath);
                                            // As for appointments, every mode except pst,
                                            // office365, imap and msg writes a vCard named after
                                            // the item number.
                                            if (export_mode == "pst")
                                            {
                                                if (currentFolder != null)
                                                {
                                                    // The contact is added as a contact item rather than
                                                    // as a message, so the PST keeps it as a contact.
                                                    currentFolder.AddMapiMessageItem(contact);
                                                }
                                            }
                                            else if (export_mode == "office365")
                                            {
                                                if (dO365ContactCurrentFolder != null)
                                                {
                                                    try
                                                    {
                                                        ImportContactItems(dO365ContactCurrentFolder.Id, contact);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Console.WriteLine(ex.Message);
                                                    }
                                                }
                                            }
                                            else if (export_mode == "imap")
                                            {
                                                if (ImapCurrentFolder != null)
                                                {
                                                    // IMAP keeps messages only, so the vCard is
                                                    // appended as the body of a message named after
                                                    // the contact.
                                                    Aspose.Email.MailMessage card = new Aspose.Email.MailMessage();
                                                    // The contact's display name becomes the subject, so
                                                    // the appended message shows the name in the mailbox
                                                    // list.
                                                    card.Subject = contact.NameInfo.DisplayName;
                                                    card.AddAlternateView(Aspose.Email.AlternateView.CreateAlternateViewFromString(File.ReadAllText(vcardPath), System.Text.Encoding.UTF8, "text/vcard"));
                                                    String mimepath = PathCombine(Path.GetTempPath(), "contact.eml");
                                                    MapiMessage.FromMailMessage(card).Save(mimepath, Aspose.Email.SaveOptions.DefaultEml);
                                                    ImapImportMailItems(mimepath);
                                                    File.Delete(mimepath);
                                                }
                                            }
                                            else if (export_mode == "vcf")
                                            {
                                                String savepath = PathCombine(SourceFolderPath, message_counter + ".vcf");
                                                contact.Save(savepath, Aspose.Email.Mapi.ContactSaveFormat.VCard);
                                            }
                                            else if (export_mode == "msg")
                                            {
                                                String savepath = PathCombine(SourceFolderPath, message_counter + ".msg");
                                                contact.Save(savepath, Aspose.Email.Mapi.ContactSaveFormat.Msg);
                                            }
                                            else
                                            {
                                                String savepath = PathCombine(SourceFolderPath, message_counter + ".vcf");
                                                contact.Save(savepath, Aspose.Email.Mapi.ContactSaveFormat.VCard);
                                            }
                                            ewsContact = null;
                                            File.Delete(vcardPath);
                                            goto loopend;
                                        }
                                        catch { }
                                        goto loopend;
                                    }
                                    #endregion

                                    // Every other item class, tasks and notes included, is saved
                                    // through its MIME content as a message.
                                    try
                                    {
                                        #region [============Download Mail Item ============================]
                                        PropertySet properties = new PropertySet(ItemSchema.MimeContent);
                                        var mail = Microsoft.Exchange.WebServices.Data.Item.Bind(this.exservices, item.Id, properties);
                                        // The temporary path is also stored in
                                        // LocalSourceItemEMLPath so ImportMailItems can send these
                                        // same MIME bytes; the file is deleted at the end of this
                                        // branch.
                                        String mimepath = LocalSourceItemEMLPath = PathCombine(Path.GetTempPath(), "tempeml.eml");

                                        using (System.IO.FileStream fSource = new System.IO.FileStream(mimepath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                                        {
                                            fSource.Write(mail.MimeContent.Content, 0, mail.MimeContent.Content.Length);
                                        }

                                        // The MIME is parsed once: the MailMessage feeds the MBOX
                                        // writer and its MapiMessage conversion feeds every other
                                        // mode.
                                        Aspose.Email.MailMessage message = Aspose.Email.MailMessage.Load(mimepath);

                                        MapiMessage msg = MapiMessage.FromMailMessage(message);

                                        if (export_mode == "pst")
                                        {
                                            if (currentFolder != null)
                                            {
                                                currentFolder.AddMessage(msg);
                                            }
                                        }
                                        else if (export_mode == "office365")
                                        {
                                            if (dO365CurrentFolder != null)
                                            {
                                                try
                                                {
                                                    // Upload errors are logged to the console and the
                                                    // item still counts as handled.
                                                    ImportMailItems(dO365CurrentFolder.Id, msg);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Console.WriteLine(ex.Message);
                                                }
                                            }
                                        }
                                        else if (export_mode == "imap")
                                        {
                                            try
                                            {
                                                if (ImapCurrentFolder != null)
                                                {
                                                    // IMAP appends the original MIME file unchanged
                                                    // rather than the converted message.
                                                    ImapImportMailItems(mimepath);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Console.WriteLine(ex.Message);
                                            }

                                        }
                                        else if (export_mode == "eml")
                                        {
                                            String savepath = PathCombine(SourceFolderPath, message_counter + ".eml");
                                            msg.Save(savepath, Aspose.Email.SaveOptions.DefaultEml);
                                        }
                                        else if (export_mode == "emlx")
                                        {
                                            String savepath = PathCombine(SourceFolderPath, message_counter + ".emlx");
                                            msg.Save(savepath, SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.EmlxFormat));
                                        }
                                        else if (export_mode == "vcf")
                                        {
                                            // In vcf mode mail items are still kept, as .eml files
                                            // beside the vCards.
                                            String savepath = PathCombine(SourceFolderPath, message_counter + ".eml");
                                            msg.Save(savepath, SaveOptions.DefaultEml);
                                        }
                                        else if (export_mode == "msg")
                                        {
                                            String savepath = PathCombine(SourceFolderPath, message_counter + ".msg");
                                            msg.Save(savepath, Aspose.Email.SaveOptions.DefaultMsg);
                                        }
                                        else if (export_mode == "html")
                                        {
                                            String savepath = PathCombine(SourceFolderPath, message_counter + ".html");
                                            msg.Save(savepath, Aspose.Email.SaveOptions.DefaultHtml);
                                        }
                                        else if (export_mode == "pdf")
                                        {
                                            try
                                            {
                                                String savepath = PathCombine(SourceFolderPath, message_counter + ".pdf");
                                                // A PDF failure is ignored for that message only.
                                                pdfcreator.CreatePDFFromHTMLFile(msg, savepath);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else if (export_mode == "mbox")
                                        {
                                            // mboxWriter must already be open for this folder, or
                                            // for the source mailbox when merging; if it is null
                                            // the exception is caught and the item is skipped.
                                            mboxWriter.WriteMessage(message);
                                        }


                                        mail = null;
                                        File.Delete(mimepath);

                                        #endregion

                                    }
                                    catch
                                    {

                                    }

                                // All branches meet here so progress and status are updated for
                                // each item, including failed ones.
                                loopend:

                                    try
                                    {
                                        if (buttonDownloadNow.InvokeRequired)
                                        {
                                            // The delegate captures the loop variable item; Invoke
                                            // waits for the UI thread to run it, so it still
                                            // refers to the current item.
                                            buttonDownloadNow.Invoke((MethodInvoker)delegate {
                                                progressBar1.Value = message_counter;
                                                if (item.Subject != null)
                                                {
                                                    prStatus.Text = "Saving Message " + message_counter + "/" + counter + ": ( " + item.Subject + " )";
                                                }
                                            });
                                        }
                                        else
                                        {
                                            progressBar1.Value = message_counter;
                                            if (item.Subject != null)
                                            {
                                                prStatus.Text = "Saving Message " + message_counter + "/" + counter + ": ( " + item.Subject + " )";
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uploads one message to an EWS folder of the destination as raw MIME. It prefers the
        /// temporary EML written by LoadAndSaveMessage and writes the MapiMessage to that same path
        /// only when the file is gone.
        /// </summary>
        private void ImportMailItems(Microsoft.Exchange.WebServices.Data.FolderId folder, MapiMessage message)
        {
            try
            {
                String eml_path = "";
                // The file still exists during the mail branch, because LoadAndSaveMessage deletes
                // it only after routing the item here.
                if (System.IO.File.Exists(LocalSourceItemEMLPath))
                {
                    eml_path = LocalSourceItemEMLPath;
                }
                else
                {
                    eml_path = LocalSourceItemEMLPath;
                    message.Save(eml_path, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.EmlFormat));
                }

                //Convert EML to SUPPORTED stream MIME

                if (System.IO.File.Exists(eml_path))
                {
                    Microsoft.Exchange.WebServices.Data.EmailMessage emailMessage = new Microsoft.Exchange.WebServices.Data.EmailMessage(destination_exservices);

                    using (System.IO.FileStream fSource = new System.IO.FileStream(eml_path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        // Read the source file into a byte array.            
                        byte[] buffer = new byte[fSource.Length];
                        // The buffer is sized from the file length, so the whole MIME is held in
                        // memory at once.
                        int numBytesToRead = (int)fSource.Length;
                        int numBytesRead = 0;
                        while (numBytesToRead > 0)
                        {
                            // Read may return anything from 0 to numBytesToRead.
                            int n = fSource.Read(buffer, numBytesRead, numBytesToRead);
                            // Break when the end of the file is reached.
                            if (n == 0)
                                break;
                            numBytesRead += n;
                            numBytesToRead -= n;
                        }


                        // The MIME goes up unchanged with a UTF-8 charset label, so headers, body
                        // and attachments all come from the source item.
                        emailMessage.MimeContent = new Microsoft.Exchange.WebServices.Data.MimeContent("UTF-8", buffer);
                        fSource.Close();
                    }

                    // Besides the MIME, the saved item gets the source DeliveryTime in a
                    // SystemTime extended property and the value 1 in the property the code names
                    // PidTagMessageFlags.
                    ExtendedPropertyDefinition PidTagMessageFlags = new ExtendedPropertyDefinition(0x0E07, Microsoft.Exchange.WebServices.Data.MapiPropertyType.Integer);
                    emailMessage.SetExtendedProperty(new ExtendedPropertyDefinition(0x0E06, Microsoft.Exchange.WebServices.Data.MapiPropertyType.SystemTime), message.DeliveryTime);
                    emailMessage.SetExtendedProperty(PidTagMessageFlags, 1);

                    try
                    {
                        emailMessage.Save(folder);
                    }
                    catch (Exception ex)
                    {
                        // A save error whose message mentions Meeting is retried as a calendar
                        // item through UploadMIMEAppointment; any other save error drops the item
                        // without a message.
                        if (ex.Message.Contains("Meeting"))
                        {
                            try
                            {
                                UploadMIMEAppointment(destination_exservices, message);
                            }
                            catch (Exception ms)
                            {
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Imports the message into dO365CalendarCurrentFolder, which is set only after a calendar
        /// path was prepared for a selected destination mailbox; without it the message is not
        /// stored.
        /// </summary>
        private void UploadMIMEAppointment(Microsoft.Exchange.WebServices.Data.ExchangeService service, Aspose.Email.Mapi.MapiMessage message)
        {
            try
            {
                if (dO365CalendarCurrentFolder != null)
                {
                    ImportAppointmentItems(dO365CalendarCurrentFolder.Id, message);
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Folds a new GUID's 16 bytes into 32 bits by XORing its four 4-byte words and returns the
        /// result in upper-case hexadecimal without padding, so it can have fewer than 8 digits.
        /// </summary>
        public string GetFormNumber()
        {
            byte[] rndBytes = System.Guid.NewGuid().ToByteArray();
            UInt32 i = BitConverter.ToUInt32(rndBytes, 0) ^ BitConverter.ToUInt32(rndBytes, 4)
                        ^ BitConverter.ToUInt32(rndBytes, 8) ^ BitConverter.ToUInt32(rndBytes, 12);
            return i.ToString("X");
        }

        /// <summary>
        /// Copies a MapiContact into a new EWS contact field by field and saves it to folder. Each
        /// group of fields sits in its own try, so a failure in one group loses only the rest of
        /// that group, and empty values are skipped so they leave the EWS defaults alone.
        /// </summary>
        private void ImportContactItems(Microsoft.Exchange.WebServices.Data.FolderId folder, MapiContact mContact)
        {
            try
            {
                Microsoft.Exchange.WebServices.Data.Contact item_contact = new Microsoft.Exchange.WebServices.Data.Contact(destination_exservices);
                Microsoft.Exchange.WebServices.Data.PhysicalAddressEntry ae_business = new Microsoft.Exchange.WebServices.Data.PhysicalAddressEntry();
                Microsoft.Exchange.WebServices.Data.PhysicalAddressEntry ae_home = new Microsoft.Exchange.WebServices.Data.PhysicalAddressEntry();
                Microsoft.Exchange.WebServices.Data.PhysicalAddressEntry ae_other = new Microsoft.Exchange.WebServices.Data.PhysicalAddressEntry();
                Microsoft.Exchange.WebServices.Data.EmailAddress ea_email1 = new Microsoft.Exchange.WebServices.Data.EmailAddress();
                Microsoft.Exchange.WebServices.Data.EmailAddress ea_email2 = new Microsoft.Exchange.WebServices.Data.EmailAddress();
                Microsoft.Exchange.WebServices.Data.EmailAddress ea_email3 = new Microsoft.Exchange.WebServices.Data.EmailAddress();

                #region [============Full Name Additions =============] 
                String FullName = mContact.NameInfo.DisplayName;
                if (!string.IsNullOrEmpty(FullName))
                {
                    try
                    {
                        item_contact.DisplayName = FullName;
                    }
                    catch
                    {

                    }
                }
                #endregion

                #region [==========ContactName Additions =================]
                try
                {
                    item_contact.GivenName = mContact.NameInfo.GivenName;
                    item_contact.MiddleName = mContact.NameInfo.MiddleName;
                    item_contact.Surname = mContact.NameInfo.Surname;
                    // Contacts are filed as Surname, GivenName regardless of the source's own
                    // filing.
                    item_contact.FileAsMapping = Microsoft.Exchange.WebServices.Data.FileAsMapping.SurnameCommaGivenName;
                }
                catch
                {

                }
                #endregion

                #region [===========Address Info Additions ==============]
                try
                {
                    //Professional Info

                    String CompanyName = mContact.ProfessionalInfo.CompanyName;
                    if (!string.IsNullOrEmpty(CompanyName))
                    {
                        item_contact.CompanyName = CompanyName;
                    }

                    String DepartmentName = mContact.ProfessionalInfo.DepartmentName;
                    if (!string.IsNullOrEmpty(DepartmentName))
                    {
                        item_contact.Department = DepartmentName;
                    }

                    String ManagerName = mContact.ProfessionalInfo.ManagerName;
                    if (!string.IsNullOrEmpty(ManagerName))
                    {
                        item_contact.Manager = ManagerName;
                    }

                    String OfficeLocation = mContact.ProfessionalInfo.OfficeLocation;
                    if (!string.IsNullOrEmpty(OfficeLocation))
                    {
                        item_contact.OfficeLocation = OfficeLocation;
                    }

                    String Profession = mContact.ProfessionalInfo.Profession;
                    if (!string.IsNullOrEmpty(Profession))
                    {
                        item_contact.Profession = Profession;
                    }

                    String Title = mContact.ProfessionalInfo.Title;
                    if (!string.IsNullOrEmpty(Title))
                    {
                        item_contact.JobTitle = Title;
                    }

                    String Assistant = mContact.ProfessionalInfo.Assistant;
                    if (!string.IsNullOrEmpty(Assistant))
                    {
                        item_contact.AssistantName = Assistant;
                    }

                    //PersonalInfo 
                    String PersonalHomePage = mContact.PersonalInfo.PersonalHomePage;

                    String BusinessHomePage = mContact.PersonalInfo.BusinessHomePage;
                    if (!string.IsNullOrEmpty(BusinessHomePage))
                    {
                        item_contact.BusinessHomePage = BusinessHomePage;
                    }

                    String SpouseName = mContact.PersonalInfo.SpouseName;
                    if (!string.IsNullOrEmpty(SpouseName))
                    {
                        item_contact.SpouseName = SpouseName;
                    }


                    // PhysicalAddresses
                        String HomeAddress = mContact.PhysicalAddresses.HomeAddress.Address;
                        // Address is written to Street first and then replaced by Street when that
                        // is present, so when both are filled the Street value is kept.
                        if (!string.IsNullOrEmpty(HomeAddress))
                        {
                            ae_home.Street = HomeAddress;
                        }

                        String HomeCity = mContact.PhysicalAddresses.HomeAddress.City;
                        if (!string.IsNullOrEmpty(HomeCity))
                        {
                            ae_home.City = HomeCity;
                        }

                        String HomeCountry = mContact.PhysicalAddresses.HomeAddress.Country;
                        if (!string.IsNullOrEmpty(HomeCountry))
                        {
                            ae_home.CountryOrRegion = HomeCountry;
                        }

                        String HomeCountryCode = mContact.PhysicalAddresses.HomeAddress.CountryCode;
                        if (!string.IsNullOrEmpty(HomeCountryCode))
                        {
                            // The ?? keeps an existing Country, so CountryCode is used only when
                            // no country name was set; the work and other addresses do not use
                            // their country codes.
                            ae_home.CountryOrRegion = ae_home.CountryOrRegion ?? HomeCountryCode;
                        }

                        String HomePostalCode = mContact.PhysicalAddresses.HomeAddress.PostalCode;
                        if (!string.IsNullOrEmpty(HomePostalCode))
                        {
                            ae_home.PostalCode = HomePostalCode;
                        }

                        String HomePostOfficeBox = mContact.PhysicalAddresses.HomeAddress.PostOfficeBox;

                        String HomeStateOrProvince = mContact.PhysicalAddresses.HomeAddress.StateOrProvince;
                        if (!string.IsNullOrEmpty(HomeStateOrProvince))
                        {
                            ae_home.State = HomeStateOrProvince;
                        }

                        String HomeStreet = mContact.PhysicalAddresses.HomeAddress.Street;
                        if (!string.IsNullOrEmpty(HomeStreet))
                        {
                            ae_home.Street = HomeStreet;
                        }

                        String WorkAddress = mContact.PhysicalAddresses.WorkAddress.Address;
                        if (!string.IsNullOrEmpty(WorkAddress))
                        {
                            ae_business.Street = WorkAddress;
                        }

                        String WorkCity = mContact.PhysicalAddresses.WorkAddress.City;
                        if (!string.IsNullOrEmpty(WorkCity))
                        {
                            ae_business.City = WorkCity;
                        }

                        String WorkCountry = mContact.PhysicalAddresses.WorkAddress.Country;
                        if (!string.IsNullOrEmpty(WorkCountry))
                        {
                            ae_business.CountryOrRegion = WorkCountry;
                        }

                        String WorkCountryCode = mContact.PhysicalAddresses.WorkAddress.CountryCode;

                        String WorkPostalCode = mContact.PhysicalAddresses.WorkAddress.PostalCode;
                        if (!string.IsNullOrEmpty(WorkPostalCode))
                        {
                            ae_business.PostalCode = WorkPostalCode;
                        }

                        String WorkPostOfficeBox = mContact.PhysicalAddresses.WorkAddress.PostOfficeBox;

                        String WorkStateOrProvince = mContact.PhysicalAddresses.WorkAddress.StateOrProvince;
                        if (!string.IsNullOrEmpty(WorkStateOrProvince))
                        {
                            ae_business.State = WorkStateOrProvince;
                        }

                        String WorkStreet = mContact.PhysicalAddresses.WorkAddress.Street;
                        if (!string.IsNullOrEmpty(WorkStreet))
                        {
                            ae_business.Street = WorkStreet;
                        }

                        String OtherAddress = mContact.PhysicalAddresses.OtherAddress.Address;
                        if (!string.IsNullOrEmpty(OtherAddress))
                        {
                            ae_other.Street = OtherAddress;
                        }

                        String OtherCity = mContact.PhysicalAddresses.OtherAddress.City;
                        if (!string.IsNullOrEmpty(OtherCity))
                        {
                            ae_other.City = OtherCity;
                        }

                        String OtherCountry = mContact.PhysicalAddresses.OtherAddress.Country;
                        if (!string.IsNullOrEmpty(OtherCountry))
                        {
                            ae_other.CountryOrRegion = OtherCountry;
                        }

                        String OtherCountryCode = mContact.PhysicalAddresses.OtherAddress.CountryCode;

                        String OtherPostalCode = mContact.PhysicalAddresses.OtherAddress.PostalCode;
                        if (!string.IsNullOrEmpty(OtherPostalCode))
                        {
                            ae_other.PostalCode = OtherPostalCode;
                        }

                        String OtherPostOfficeBox = mContact.PhysicalAddresses.OtherAddress.PostOfficeBox;

                        String OtherStateOrProvince = mContact.PhysicalAddresses.OtherAddress.StateOrProvince;
                        if (!string.IsNullOrEmpty(OtherStateOrProvince))
                        {
                            ae_other.State = OtherStateOrProvince;
                        }

                        String OtherStreet = mContact.PhysicalAddresses.OtherAddress.Street;
                        if (!string.IsNullOrEmpty(OtherStreet))
                        {
                            ae_other.Street = OtherStreet;
                        }

                        // All three address entries are stored, even when every field of one was
                        // empty.
                        item_contact.PhysicalAddresses[Microsoft.Exchange.WebServices.Data.PhysicalAddressKey.Home] = ae_home;
                        item_contact.PhysicalAddresses[Microsoft.Exchange.WebServices.Data.PhysicalAddressKey.Business] = ae_business;
                        item_contact.PhysicalAddresses[Microsoft.Exchange.WebServices.Data.PhysicalAddressKey.Other] = ae_other;
                }
                catch
                {

                }
                #endregion

                #region [==============Email Address Additions ===============]
                try
                {
                    // An email entry is stored only when it has an address; a display name alone
                    // sets the added flag but is then dropped by the null check on Address.
                    bool added1 = false;
                    string Email1DisplayName = mContact.ElectronicAddresses.Email1.DisplayName;
                    if (!string.IsNullOrEmpty(Email1DisplayName))
                    {
                        ea_email1.Name = Email1DisplayName;
                        added1 = true;
                    }
                    string Email1Address = mContact.ElectronicAddresses.Email1.EmailAddress;
                    if (!string.IsNullOrEmpty(Email1Address))
                    {
                        ea_email1.Address = Email1Address;
                        added1 = true;
                    }

                    bool added2 = false;
                    string Email2DisplayName = mContact.ElectronicAddresses.Email2.DisplayName;
                    if (!string.IsNullOrEmpty(Email2DisplayName))
                    {
                        ea_email2.Name = Email2DisplayName;
                        added2 = true;
                    }
                    string Email2Address = mContact.ElectronicAddresses.Email2.EmailAddress;
                    if (!string.IsNullOrEmpty(Email2Address))
                    {
                        ea_email2.Address = Email2Address;
                        added2 = true;
                    }

                    bool added3 = false;
                    string Email3DisplayName = mContact.ElectronicAddresses.Email3.DisplayName;
                    if (!string.IsNullOrEmpty(Email3DisplayName))
                    {
                        ea_email3.Name = Email3DisplayName;
                        added3 = true;
                    }
                    string Email3Address = mContact.ElectronicAddresses.Email3.EmailAddress;
                    if (!string.IsNullOrEmpty(Email3Address))
                    {
                        ea_email3.Address = Email3Address;
                        added3 = true;
                    }


                    if (added1 == true)
                    {
                        if (ea_email1.Address != null)
                            item_contact.EmailAddresses[Microsoft.Exchange.WebServices.Data.EmailAddressKey.EmailAddress1] = ea_email1;
                    }

                    if (added2 == true)
                    {
                        if (ea_email2.Address != null)
                            item_contact.EmailAddresses[Microsoft.Exchange.WebServices.Data.EmailAddressKey.EmailAddress2] = ea_email2;
                    }

                    if (added3 == true)
                    {
                        if (ea_email3.Address != null)
                            item_contact.EmailAddresses[Microsoft.Exchange.WebServices.Data.EmailAddressKey.EmailAddress3] = ea_email3;
                    }


                }
                catch
                {

                }
                #endregion

                #region [==================Telephone Contacts Additions ========================]
                try
                {
                    String AssistantTelephoneNumber = mContact.Telephones.AssistantTelephoneNumber;
                    if (!string.IsNullOrEmpty(AssistantTelephoneNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.AssistantPhone] = AssistantTelephoneNumber;
                    }

                    String Business2TelephoneNumber = mContact.Telephones.Business2TelephoneNumber;
                    if (!string.IsNullOrEmpty(Business2TelephoneNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.BusinessPhone2] = Business2TelephoneNumber;
                    }

                    String BusinessTelephoneNumber = mContact.Telephones.BusinessTelephoneNumber;
                    if (!string.IsNullOrEmpty(BusinessTelephoneNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.BusinessPhone] = BusinessTelephoneNumber;
                    }

                    String CallbackTelephoneNumber = mContact.Telephones.CallbackTelephoneNumber;
                    if (!string.IsNullOrEmpty(CallbackTelephoneNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.Callback] = CallbackTelephoneNumber;
                    }

                    // Fax numbers come from the electronic addresses of the source but are stored
                    // among the EWS phone numbers.
                    String HomeFaxNumber = mContact.ElectronicAddresses.HomeFax.FaxNumber;
                    if (!string.IsNullOrEmpty(HomeFaxNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.HomeFax] = HomeFaxNumber;
                    }

                    String BusinessFaxNumber = mContact.ElectronicAddresses.BusinessFax.FaxNumber;
                    if (!string.IsNullOrEmpty(BusinessFaxNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.BusinessFax] = BusinessFaxNumber;
                    }

                    String CarTelephoneNumber = mContact.Telephones.CarTelephoneNumber;
                    if (!string.IsNullOrEmpty(CarTelephoneNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.CarPhone] = CarTelephoneNumber;
                    }

                    String CompanyMainTelephoneNumber = mContact.Telephones.CompanyMainTelephoneNumber;
                    if (!string.IsNullOrEmpty(CompanyMainTelephoneNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.CompanyMainPhone] = CompanyMainTelephoneNumber;
                    }

                    String Home2TelephoneNumber = mContact.Telephones.Home2TelephoneNumber;
                    if (!string.IsNullOrEmpty(Home2TelephoneNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.HomePhone2] = Home2TelephoneNumber;
                    }

                    String HomeTelephoneNumber = mContact.Telephones.HomeTelephoneNumber;
                    if (!string.IsNullOrEmpty(HomeTelephoneNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.HomePhone] = HomeTelephoneNumber;
                    }

                    String IsdnNumber = mContact.Telephones.IsdnNumber;
                    if (!string.IsNullOrEmpty(IsdnNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.Isdn] = IsdnNumber;
                    }

                    String MobileTelephoneNumber = mContact.Telephones.MobileTelephoneNumber;
                    if (!string.IsNullOrEmpty(MobileTelephoneNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.MobilePhone] = MobileTelephoneNumber;
                    }

                    String OtherTelephoneNumber = mContact.Telephones.OtherTelephoneNumber;
                    if (!string.IsNullOrEmpty(OtherTelephoneNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.OtherTelephone] = OtherTelephoneNumber;
                    }

                    String PagerTelephoneNumber = mContact.Telephones.PagerTelephoneNumber;
                    if (!string.IsNullOrEmpty(PagerTelephoneNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.Pager] = PagerTelephoneNumber;
                    }

                    String PrimaryTelephoneNumber = mContact.Telephones.PrimaryTelephoneNumber;
                    if (!string.IsNullOrEmpty(PrimaryTelephoneNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.PrimaryPhone] = PrimaryTelephoneNumber;
                    }

                    String RadioTelephoneNumber = mContact.Telephones.RadioTelephoneNumber;
                    if (!string.IsNullOrEmpty(RadioTelephoneNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.RadioPhone] = RadioTelephoneNumber;
                    }

                    String TelexNumber = mContact.Telephones.TelexNumber;
                    if (!string.IsNullOrEmpty(TelexNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.Telex] = TelexNumber;
                    }

                    String TtyTddPhoneNumber = mContact.Telephones.TtyTddPhoneNumber;
                    if (!string.IsNullOrEmpty(TtyTddPhoneNumber))
                    {
                        item_contact.PhoneNumbers[Microsoft.Exchange.WebServices.Data.PhoneNumberKey.TtyTddPhone] = TtyTddPhoneNumber;
                    }

                    String Initials = mContact.NameInfo.Initials;
                    if (!string.IsNullOrEmpty(Initials))
                    {
                        item_contact.Initials = Initials;
                    }

                    String Nickname = mContact.NameInfo.Nickname;
                    if (!string.IsNullOrEmpty(Nickname))
                    {
                        item_contact.NickName = Nickname;
                    }

                    // The contact's notes become the EWS contact body.
                    String Description = mContact.Body;
                    if (!string.IsNullOrEmpty(Description))
                    {
                        item_contact.Body = Description;
                    }
                }
                catch
                {
                }
                #endregion
                try
                {
                    // Save errors are only logged to the console, while an error outside the field
                    // groups is shown in a message box.
                    item_contact.Save(folder);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Copies body, attachments, start, subject, location and end into a new EWS appointment
        /// and saves it. When the conversion fails, nothing is saved.
        /// </summary>
        private void ImportAppointmentItems(Microsoft.Exchange.WebServices.Data.FolderId folder, MapiMessage message)
        {

            try
            {
                Microsoft.Exchange.WebServices.Data.Appointment appointmentNew = new Microsoft.Exchange.WebServices.Data.Appointment(destination_exservices);

                MapiCalendar mCalendar = new MapiCalendar();

                try
                {
                    // The cast throws when the message does not convert to a calendar item; the
                    // rethrow passes that to the outer catch, which logs it.
                    mCalendar = (MapiCalendar)message.ToMapiMessageItem();

                    appointmentNew.Body = mCalendar.Body;

                    if (mCalendar.Attachments.Count > 0)
                    {
                        foreach (var item_attachment in mCalendar.Attachments)
                        {
                            try
                            {
                                // Each attachment is copied by name and bytes; one that fails is
                                // left out and the rest are still added.
                                appointmentNew.Attachments.AddFileAttachment(item_attachment.FileName, item_attachment.BinaryData);
                            }
                            catch
                            {

                            }
                        }
                    }

                    appointmentNew.Start = mCalendar.StartDate;

                    appointmentNew.Subject = mCalendar.Subject;

                    appointmentNew.Location = mCalendar.Location;

                    appointmentNew.End = mCalendar.EndDate;
                }
                catch
                {
                    throw;
                }

                try
                {
                    // Save errors are swallowed here, unlike conversion errors, which reach the
                    // console.
                    appointmentNew.Save(folder);
                }
                catch (Exception ex)
                {
                }


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// Creates an EWS email item with class IPM.StickyNote, a plain-text body and the message
        /// subject, and saves it to folder; every error is swallowed, so a failed note leaves no
        /// trace.
        /// </summary>
        private void ImportStickyNoteItems(Microsoft.Exchange.WebServices.Data.FolderId folder, MapiMessage message)
        {
            try
            {
                Microsoft.Exchange.WebServices.Data.EmailMessage emailNew = new Microsoft.Exchange.WebServices.Data.EmailMessage(destination_exservices);

                try
                {
                    emailNew.Body = new Microsoft.Exchange.WebServices.Data.MessageBody(Microsoft.Exchange.WebServices.Data.BodyType.Text, message.Body);

                    emailNew.ItemClass = "IPM.StickyNote";

                    emailNew.Subject = message.Subject;
                }
                catch
                {

                }

                try
                {
                    emailNew.Save(folder);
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
        /// Converts the message to a MapiTask and saves it to folder as an EWS task with body,
        /// attachments, subject, start and due date. The cast sits outside the inner try, so a
        /// message that is not a task reaches the outer catch and nothing is saved.
        /// </summary>
        private void ImportActivityItems(Microsoft.Exchange.WebServices.Data.FolderId folder, MapiMessage message)
        {
            try
            {
                Microsoft.Exchange.WebServices.Data.Task taskNew = new Microsoft.Exchange.WebServices.Data.Task(destination_exservices);
                MapiTask mTask = new MapiTask();

                mTask = (MapiTask)message.ToMapiMessageItem();

                try
                {
                    taskNew.Body = mTask.Body;

                    if (mTask.Attachments.Count > 0)
                    {
                        foreach (var item in mTask.Attachments)
                        {
                            try
                            {
                                taskNew.Attachments.AddFileAttachment(item.FileName, item.BinaryData);
                            }
                            catch
                            {

                            }
                        }
                    }

                    taskNew.StartDate = mTask.StartDate;

                    taskNew.Subject = mTask.Subject;
                    taskNew.DueDate = mTask.DueDate;
                }
                catch
                {

                }

                try
                {
                    taskNew.Save(folder);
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
        /// Saves the same task fields as ImportActivityItems to folder: body, attachments, start,
        /// subject and due date; a message that does not convert to a MapiTask is dropped without
        /// any message.
        /// </summary>
        private void ImportTaskItems(Microsoft.Exchange.WebServices.Data.FolderId folder, MapiMessage message)
        {
            try
            {
                Microsoft.Exchange.WebServices.Data.Task taskNew = new Microsoft.Exchange.WebServices.Data.Task(destination_exservices);
                MapiTask mTask = new MapiTask();

                mTask = (MapiTask)message.ToMapiMessageItem();

                try
                {
                    taskNew.Body = mTask.Body;

                    if (mTask.Attachments.Count > 0)
                    {
                        foreach (var item in mTask.Attachments)
                        {
                            try
                            {
                                taskNew.Attachments.AddFileAttachment(item.FileName, item.BinaryData);
                            }
                            catch
                            {

                            }
                        }
                    }

                    taskNew.StartDate = mTask.StartDate;

                    taskNew.Subject = mTask.Subject;

                    taskNew.DueDate = mTask.DueDate;
                }
                catch
                {

                }

                try
                {
                    taskNew.Save(folder);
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
        /// Appends the MIME file at MimePath to the folder currently selected on the destination
        /// client, so the worker has to select the target folder first; errors are logged and the
        /// item is skipped.
        /// </summary>
        private void ImapImportMailItems(string MimePath)
        {
            try
            {
                destination_imap_client.AppendMessage(destination_imap_client.CurrentFolder.Name, MimePath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

            }
        }

        /// <summary>
        /// Makes sure every level of folderPath exists on the IMAP destination, joining levels with
        /// the server's delimiter, and returns the info of the deepest one, or null on failure.
        /// Slashes become spaces and square brackets are removed before splitting, so only
        /// backslashes separate levels.
        /// </summary>
        private ImapFolderInfo ImapCreateFolder(String folderPath, string FolderType)
        {
            try
            {
                ImapFolderInfo finfo = null;

            // A namespace error restarts from here with prefixInbox set; searchpath is declared
            // after the label, so each restart begins with an empty path.
            createfolder:
                if (prefixInbox && folderPath.ToLower() != "inbox")
                {
                    folderPath = "Inbox" + @"\" + folderPath;
                }
                folderPath = folderPath.Replace("/", " ");
                folderPath = folderPath.Replace("[", "");
                folderPath = folderPath.Replace("]", "");

                String searchpath = "";
                try
                {
                    String[] folders = folderPath.Split(new string[] { @"\", @"/" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (String folder in folders)
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(folder))
                            {
                                // searchpath grows one level at a time: for Projects\Work on a
                                // server using / it checks Projects, then Projects/Work, and ends
                                // as Projects/Work/ with a trailing delimiter.
                                searchpath = searchpath + folder;

                                if (!destination_imap_client.ExistFolder(searchpath))
                                {
                                    destination_imap_client.CreateFolder(searchpath);
                                }
                                searchpath = searchpath + destination_imap_client.Delimiter;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only this server reply triggers the Inbox retry; any other error on
                            // a level is ignored and the walk goes on to the next level.
                            if (ex.Message.Contains("NO Client tried to access nonexistent namespace"))
                            {
                                prefixInbox = true;

                                goto createfolder;

                            }
                        }

                    }
                }
                catch
                {

                }

                // Removes the trailing delimiter added after the last level, assuming a
                // one-character delimiter; with no levels searchpath is empty, Substring throws
                // and the method returns null.
                folderPath = searchpath.Substring(0, (searchpath.Length) - 1);

                // The full path is checked once more so GetFolderInfo is only asked for a folder
                // that exists.
                if (destination_imap_client.ExistFolder(folderPath))
                {
                    finfo = destination_imap_client.GetFolderInfo(folderPath);
                }
                else
                {
                    destination_imap_client.CreateFolder(folderPath);
                    finfo = destination_imap_client.GetFolderInfo(folderPath);
                }

                return finfo;
            }
            catch (Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// IMAP create folder at first level to avoid exists message
        /// </summary>
        /// <param name="folderpath"></param>
        /// <param name="folderType"></param>
        /// <returns></returns>
        private ImapFolderInfo ImapInitFolderPathID(string folderpath, string folderType)
        {
            ImapFolderInfo finfo = null;
            try
            {
                // ImapCreateFolder returns null instead of throwing for most errors, so both a
                // null result and the catch below fall back to the first folder in folderInfoColl
                // named exactly Inbox; with no such entry the result stays null and
                // LoadAndSaveMessage skips IMAP appends for that folder.
                finfo = ImapCreateFolder(folderpath, folderType);

                if (finfo == null && folderInfoColl != null)
                {
                    foreach (var dataItem in folderInfoColl)
                    {
                        if (dataItem.Name == "Inbox")
                        {
                            finfo = dataItem;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                if (folderInfoColl != null)
                {
                    foreach (var dataItem in folderInfoColl)
                    {
                        if (dataItem.Name == "Inbox")
                        {
                            finfo = dataItem;
                            break;
                        }
                    }
                }
            }
            return finfo;
        }

        /// <summary>
        /// Returns the EWS destination folder for folderPath: either a well-known folder or a chain
        /// of subfolders under the message root, created as needed. Mailbox-specific FolderIds are
        /// used when destination_current_selected_mailbox is set, otherwise the signed-in account's
        /// root is bound, and any error returns null.
        /// </summary>
        private Microsoft.Exchange.WebServices.Data.Folder O365CreateFolder(String folderPath, string FolderType)
        {

            try
            {
                bool getContactFolder = false;
                bool getCalendarFolder = false;

                String[] folders = folderPath.Split(new string[] { @"\", @"/" }, StringSplitOptions.None);

                // The type is normalised by keyword as in AddFolder; a plain IPF.Note passes
                // through unchanged.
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

                if (folderPath.ToLower().Contains("contact"))
                {
                    getContactFolder = true;
                }
                else if (folderPath.ToLower().Contains("calendar"))
                {
                    getCalendarFolder = true;
                }

                Microsoft.Exchange.WebServices.Data.Folder current_folder = null;
                Microsoft.Exchange.WebServices.Data.FolderId folderId = null;

                if (!string.IsNullOrEmpty(destination_current_selected_mailbox))
                {
                    // With a selected mailbox only a FolderId is built and nothing is bound yet,
                    // so current_folder stays null until a subfolder is found or created; a path
                    // with no levels then returns null.
                    folderId = new Microsoft.Exchange.WebServices.Data.FolderId(Microsoft.Exchange.WebServices.Data.WellKnownFolderName.MsgFolderRoot, destination_current_selected_mailbox);
                }
                else
                {
                    current_folder = Microsoft.Exchange.WebServices.Data.Folder.Bind(destination_exservices, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.MsgFolderRoot);
                    folderId = current_folder.Id;
                }

                // Any path containing contact, calendar or task anywhere, in any case, goes to the
                // matching well-known folder instead of a subfolder: Inbox\Task lists goes to
                // Tasks. Only with a selected mailbox are the dO365 contact, calendar and task
                // fields set.
                if (folderPath.ToLower().Contains("contact"))
                {
                    if (!string.IsNullOrEmpty(destination_current_selected_mailbox))
                    {
                        folderId = new Microsoft.Exchange.WebServices.Data.FolderId(Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Contacts, destination_current_selected_mailbox);
                        dO365ContactCurrentFolder = current_folder = Microsoft.Exchange.WebServices.Data.Folder.Bind(destination_exservices, folderId);
                        return current_folder;
                    }
                    else
                    {
                        current_folder = Microsoft.Exchange.WebServices.Data.Folder.Bind(destination_exservices, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Contacts);
                        return current_folder;
                    }

                }
                else if (folderPath.ToLower().Contains("calendar"))
                {
                    if (!string.IsNullOrEmpty(destination_current_selected_mailbox))
                    {
                        folderId = new Microsoft.Exchange.WebServices.Data.FolderId(Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Calendar, destination_current_selected_mailbox);
                        dO365CalendarCurrentFolder = current_folder = Microsoft.Exchange.WebServices.Data.Folder.Bind(destination_exservices, folderId);
                        return current_folder;
                    }
                    else
                    {
                        current_folder = Microsoft.Exchange.WebServices.Data.Folder.Bind(destination_exservices, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Calendar);
                        return current_folder;
                    }

                }
                else if (folderPath.ToLower().Contains("task"))
                {
                    if (!string.IsNullOrEmpty(destination_current_selected_mailbox))
                    {
                        folderId = new Microsoft.Exchange.WebServices.Data.FolderId(Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Tasks, destination_current_selected_mailbox);
                        dO365TaskCurrentFolder = current_folder = Microsoft.Exchange.WebServices.Data.Folder.Bind(destination_exservices, folderId);
                        return current_folder;
                    }
                    else
                    {
                        current_folder = Microsoft.Exchange.WebServices.Data.Folder.Bind(destination_exservices, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Tasks);
                        return current_folder;
                    }

                }
                else
                {
                    foreach (String folder in folders)
                    {
                        if (!string.IsNullOrEmpty(folder))
                        {
                            if (destination_exservices != null)
                            {
                                try
                                {
                                    // FolderView(Int32.MaxValue) fetches all children of the
                                    // current level in one call; names match case-insensitively
                                    // and the last match wins.
                                    Microsoft.Exchange.WebServices.Data.FindFoldersResults findFolderResults = destination_exservices.FindFolders(folderId, new Microsoft.Exchange.WebServices.Data.FolderView(Int32.MaxValue));

                                    bool found = false;
                                    foreach (Microsoft.Exchange.WebServices.Data.Folder sub_folder in findFolderResults)
                                    {

                                        if (getContactFolder)
                                        {
                                            if (sub_folder.FolderClass == "IPF.Contact")
                                            {
                                                dO365ContactCurrentFolder = sub_folder;
                                            }
                                        }
                                        else if (getCalendarFolder)
                                        {
                                            if (sub_folder.FolderClass == "IPF.Appointment")
                                            {
                                                dO365CalendarCurrentFolder = sub_folder;
                                            }
                                        }
                                        if (sub_folder.DisplayName.ToLower() == folder.ToLower())
                                        {
                                            found = true;
                                            current_folder = sub_folder;
                                            folderId = sub_folder.Id;
                                        }
                                    }
                                    if (found == false)
                                    {

                                        // As in AddFolder, a type guessed from the first missing
                                        // name is reused for deeper missing levels of the same
                                        // path.
                                        if (FolderType == "")
                                        {
                                            if (folder == "Inbox")
                                            {
                                                FolderType = "IPF.Note";
                                            }
                                            else if (folder == "Contacts")
                                            {
                                                FolderType = "IPF.Contact";
                                            }
                                            else if (folder == "Calendar")
                                            {
                                                FolderType = "IPF.Appointment";
                                            }
                                            else if (folder == "Journal")
                                            {
                                                FolderType = "IPF.Activity";
                                            }
                                            else if (folder == "Tasks")
                                            {
                                                FolderType = "IPF.Task";
                                            }
                                            else
                                            {
                                                FolderType = "IPF.Note";
                                            }
                                        }

                                        Microsoft.Exchange.WebServices.Data.Folder createfolder = new Microsoft.Exchange.WebServices.Data.Folder(destination_exservices);

                                        createfolder.DisplayName = folder;
                                        createfolder.FolderClass = FolderType;
                                        // The new folder is saved under the current level and
                                        // becomes the parent for the next level.
                                        createfolder.Save(folderId);

                                        current_folder = createfolder;
                                        folderId = createfolder.Id;
                                    }
                                }
                                catch (Exception folderEx)
                                {
                                    // A failing level is logged and skipped; the next level is
                                    // looked up under the last folder reached.
                                    Console.WriteLine(folderEx.Message);
                                }
                            }
                        }
                    }
                    return current_folder;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Initialize first Office 365 folder path to avoid create already exits exception
        /// </summary>
        /// <param name="folderpath"></param>
        /// <param name="folderType"></param>
        /// <returns></returns>
        private Microsoft.Exchange.WebServices.Data.Folder O365InitFolderPathID(string folderpath, string folderType)
        {
            try
            {
                // A null result from O365CreateFolder is returned as is; the worker then leaves
                // dO365CurrentFolder null and mail items of that folder are not uploaded.
                return O365CreateFolder(folderpath, folderType);
            }
            catch (Exception ex)
            {
                return Microsoft.Exchange.WebServices.Data.Folder.Bind(destination_exservices, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Inbox);
            }
        }

        /// <summary>
        /// Runs the whole export for every source mailbox and every checked folder, then restores
        /// the controls and reports completion. For each source it swaps in that mailbox's service,
        /// folder list and name, opens the PST or merged MBOX, and for each folder prepares the
        /// destination for export_mode before paging its items into LoadAndSaveMessage; controls
        /// are touched through Invoke whenever the call is off the UI thread.
        /// </summary>
        private async void bw_DoWorkSaveMailbox(object sender, DoWorkEventArgs e)
        {
            try {
            FindItemsResults<Item> findResults = null;

            if (progressBar1.InvokeRequired)
            {
                progressBar1.Invoke((MethodInvoker)delegate
                {
                    prStatus.Text = "Please wait ... downloading process will be started";
                });
            }
            else
            {
                prStatus.Text = "Please wait ... downloading process will be started";
            }

            // An empty source list skips straight to the completion steps.
            if (sourceFileListData.Count > 0)
            {
                foreach (sourceFileList sourceFileList in sourceFileListData)
                {
                    // Every helper reads these fields, so a source's service and folder list must
                    // be in place before any of its folders are read.
                    exservices = sourceFileList.exservices;
                    FolderList = sourceFileList.FolderList;

                    DestinationStoreName = sourceFileList.selected_mailbox;

                    var appdataFolder = System.Environment.ExpandEnvironmentVariables("%LOCALAPPDATA%");

                    // Each source mailbox gets its own folder under local application data.
                    LocalSourceStore = PathCombine(appdataFolder, @"mailsafe\" + sourceFileList.selected_mailbox);

                    if (!System.IO.Directory.Exists(LocalSourceStore))
                    {
                        System.IO.Directory.CreateDirectory(LocalSourceStore);
                    }
                    else
                    {
                        try
                        {
                            // With the delete option checked, the existing folder is removed with
                            // its contents and recreated empty; a failure leaves it as it was.
                            if (checkBoxDelete.Checked)
                            {
                                RecursiveDelete(new System.IO.DirectoryInfo(LocalSourceStore));
                                System.IO.Directory.CreateDirectory(LocalSourceStore);
                            }
                        }
                        catch
                        {

                        }
                    }

                    try
                    {

                        // A source without a folder list exports nothing, but the loop moves on to
                        // the next source.
                        if (FolderList != null)
                        {
                            if (progressBar1.InvokeRequired)
                            {
                                progressBar1.Invoke((MethodInvoker)delegate
                                {
                                    progressBar1.Value = 0;
                                    buttonCancel.Text = "Cancel";
                                    buttonDownloadNow.Enabled = false;
                                    // The combo text is read here on the UI thread; the
                                    // comparisons below use the copy.
                                    textFileSize1 = textFileSize.Text;
                                    objectListView1.Enabled = false;
                                });
                            }
                            else
                            {
                                progressBar1.Value = 0;
                                buttonCancel.Text = "Cancel";
                                buttonDownloadNow.Enabled = false;
                                textFileSize1 = textFileSize.Text;
                                objectListView1.Enabled = false;
                            }
                            // The default applies when the text matches no entry. Sizes are
                            // binary: n-MB is n × 1048576 bytes and n-GB is n × 1073741824, so
                            // 15-GB is 16106127360.
                            splitersize = 209715200; // 200 MB

                            if (textFileSize1 == "100-MB")
                            {
                                splitersize = 104857600; // 100 MB
                            }
                            else if (textFileSize1 == "200-MB")
                            {
                                splitersize = 209715200; // 200 MB
                            }
                            else if (textFileSize1 == "500-MB")
                            {
                                splitersize = 524288000; // 500 MB
                            }
                            else if (textFileSize1 == "1-GB")
                            {
                                splitersize = 1073741824; // 1 GB
                            }
                            else if (textFileSize1 == "2-GB")
                            {
                                splitersize = 2147483648; // 2 GB
                            }
                            else if (textFileSize1 == "3-GB")
                            {
                                splitersize = 3221225472; // 3 GB
                            }
                            else if (textFileSize1 == "4-GB")
                            {
                                splitersize = 4294967296; // 4 GB
                            }
                            else if (textFileSize1 == "5-GB")
                            {
                                splitersize = 5368709120; // 5 GB
                            }
                            else if (textFileSize1 == "6-GB")
                            {
                                splitersize = 6442450944; // 6 GB
                            }
                            else if (textFileSize1 == "7-GB")
                            {
                                splitersize = 7516192768; // 7 GB
                            }
                            else if (textFileSize1 == "8-GB")
                            {
                                splitersize = 8589934592; // 8 GB
                            }
                            else if (textFileSize1 == "9-GB")
                            {
                                splitersize = 9663676416; // 9 GB
                            }
                            else if (textFileSize1 == "10-GB")
                            {
                                splitersize = 10737418240; // 10 GB
                            }
                            else if (textFileSize1 == "15-GB")
                            {
                                splitersize = 16106127360; // 15 GB
                            }
                            // Without a source service nothing is exported for this mailbox,
                            // though the completion steps after the source loop still run.
                            if (exservices != null)
                            {
                                if (export_mode == "pst")
                                {
                                    // One PST is opened per source mailbox; getPSTPath runs first
                                    // as the argument, which also sets storename for the display
                                    // name.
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
                                    if (mergeMbox.Checked)
                                    {
                                        // Merged MBOX writes every folder of this mailbox into one
                                        // file named after it in destinationPath.
                                        String mboxfilepath = PathCombine(destinationPath, DestinationStoreName + ".mbox");
                                        mboxWriter = new Aspose.Email.Storage.Mbox.MboxrdStorageWriter(mboxfilepath, true);
                                    }
                                }

                                foreach (clsFolderList clsFolderInfo in FolderList)
                                {
                                    try
                                    {
                                        currentFolderInfo = clsFolderInfo;
                                        // A fresh view puts Offset back to 0; reusing the previous
                                        // folder's view would start this folder at the previous
                                        // folder's last offset.
                                        view = new ItemView(35);
                                        // Cancel ends the folder loop; the PST and merged MBOX are
                                        // still closed after the loop.
                                        if (cancel_process) { break; }

                                        // Only folders whose tree node is checked are exported;
                                        // unknown paths are skipped, and so are top-level nodes,
                                        // which BuildTreeNodeList does not collect.
                                        if (CheckFolderForSave(clsFolderInfo.TreeNode.FullPath))
                                        {
                                            try
                                            {
                                                _folder_path = currentFolderInfo._ews_folderPath.ToString();
                                                _folder_type = currentFolderInfo.type;

                                                if (prStatus.InvokeRequired)
                                                {
                                                    prStatus.Invoke((MethodInvoker)delegate
                                                    {
                                                        progressBar1.Value = 0;
                                                        xDownloadStatus.Text = " -----Folder ---- " + _folder_path;
                                                    });
                                                }
                                                else
                                                {
                                                    progressBar1.Value = 0;
                                                    xDownloadStatus.Text = " -----Folder ---- " + _folder_path;
                                                }

                                                if (_access_paramiter != null && _access_paramiter._login_type == "MFA")
                                                {
                                                   // For MFA logins the source service is renewed
                                                   // before each exported folder.
                                                   exservices = await _office365_interface.LoginAgain(_access_paramiter);
                                                }

                                                if (currentFolderInfo._ews_folderInfo != null)
                                                {
                                                    if (currentFolderInfo._ews_folderInfo != null)
                                                    {
                                                        int counter = 0;
                                                        message_counter = 0;

                                                        // Folders with no items are skipped before any
                                                        // destination folder is created, so empty folders
                                                        // are not reproduced.
                                                        counter = currentFolderInfo._ews_folderInfo.TotalCount;
                                                        if (counter > 0)
                                                        {
                                                            String folderPath = currentFolderInfo._ews_folderPath;
                                                            // Each pass shortens runs of backslashes, so runs of
                                                            // up to eight collapse to one: a run of four becomes
                                                            // two, then one.
                                                            folderPath = folderPath.Replace(@"\\", @"\");
                                                            folderPath = folderPath.Replace(@"\\", @"\");
                                                            folderPath = folderPath.Replace(@"\\", @"\");
                                                            // Parentheses, colons, angle brackets, asterisks and
                                                            // question marks become the ||| marker, which the
                                                            // regex below restores around numbers and the file
                                                            // modes turn into dashes.
                                                            folderPath = folderPath.Replace("(", "|||");
                                                            folderPath = folderPath.Replace(")", "|||");
                                                            folderPath = folderPath.Replace(":", "|||");
                                                            folderPath = folderPath.Replace("<", "|||");
                                                            folderPath = folderPath.Replace(">", "|||");
                                                            folderPath = folderPath.Replace("*", "|||");
                                                            folderPath = folderPath.Replace("?", "|||");
                                                            // Trailing spaces and backslashes are removed so the
                                                            // last level is not empty.
                                                            folderPath = folderPath.TrimEnd(' ', '\\');

                                                            // [|||] is a character class equal to [|], so the
                                                            // pattern matches pipes, digits, pipes and brackets
                                                            // a number that was wrapped in brackets or colons
                                                            // again. For example "Archive (12)" becomes "Archive
                                                            // |||12|||" and then "Archive (12)", while "Notes:
                                                            // old" has no digits and keeps its marker as
                                                            // "Notes||| old".
                                                            Regex regex = new Regex(@"([|||]+)(\d+)([|||]+)");

                                                            folderPath = regex.Replace(folderPath, "($2)");

                                                            if (export_mode == "pst")
                                                            {
                                                                // PST mode uses the raw EWS path, which AddFolder
                                                                // splits and matches itself.
                                                                currentFolder = AddFolder(currentFolderInfo._ews_folderPath, currentFolderInfo.type);
                                                            }
                                                            else if (export_mode == "office365")
                                                            {
                                                                if (destination_access_paramiter != null && destination_access_paramiter._login_type == "MFA")
                                                                {
                                                                    // The destination service is renewed for MFA before
                                                                    // its folders are prepared.
                                                                    destination_exservices = await destination_office365_interface.LoginAgain(destination_access_paramiter);
                                                                }
                                                                dO365CurrentFolder = O365InitFolderPathID(folderPath, currentFolderInfo.type);
                                                            }
                                                            else if (export_mode == "imap")
                                                            {
                                                                // IMAP also takes the raw path and an empty type.
                                                                ImapCurrentFolder = ImapInitFolderPathID(currentFolderInfo._ews_folderPath, "");
                                                                try
                                                                {
                                                                    if (ImapCurrentFolder != null)
                                                                    {
                                                                        // Selecting the folder directs later appends, since
                                                                        // ImapImportMailItems appends to CurrentFolder;
                                                                        // subscribing makes it appear in mail clients that
                                                                        // list subscribed folders only.
                                                                        destination_imap_client.SelectFolder(ImapCurrentFolder.Name);
                                                                        destination_imap_client.SubscribeFolder(destination_imap_client.CurrentFolder.Name);
                                                                    }
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    Console.WriteLine(ex.Message);
                                                                }


                                                            }
                                                            else if (export_mode == "eml")
                                                            {
                                                                // File modes mirror the folder tree under
                                                                // destinationPath with markers turned into dashes,
                                                                // so Notes||| old becomes Notes- old.
                                                                SourceFolderPath = PathCombine(destinationPath, folderPath.Replace("|||", "-"));
                                                                System.IO.Directory.CreateDirectory(SourceFolderPath);
                                                            }
                                                            else if (export_mode == "emlx")
                                                            {
                                                                SourceFolderPath = PathCombine(destinationPath, folderPath.Replace("|||", "-"));
                                                                System.IO.Directory.CreateDirectory(SourceFolderPath);
                                                            }
                                                            else if (export_mode == "vcf" || export_mode == "ics" || export_mode == "html")
                                                            {
                                                                SourceFolderPath = PathCombine(destinationPath, folderPath.Replace("|||", "-"));
                                                                System.IO.Directory.CreateDirectory(SourceFolderPath);
                                                            }
                                                            else if (export_mode == "pdf")
                                                            {
                                                                SourceFolderPath = PathCombine(destinationPath, folderPath.Replace("|||", "-"));
                                                                System.IO.Directory.CreateDirectory(SourceFolderPath);
                                                            }
                                                            else if (export_mode == "msg")
                                                            {
                                                                SourceFolderPath = PathCombine(destinationPath, folderPath.Replace("|||", "-"));
                                                                System.IO.Directory.CreateDirectory(SourceFolderPath);
                                                            }
                                                            else if (export_mode == "mbox")
                                                            {
                                                                if (!mergeMbox.Checked)
                                                                {
                                                                    // For per-folder MBOX the path is tidied: doubled
                                                                    // backslashes and .mbox are removed, and a trailing
                                                                    // backslash is cut so the file path below has a
                                                                    // single separator.
                                                                    SourceFolderPath = PathCombine(destinationPath, folderPath.Replace("|||", "-"));
                                                                    SourceFolderPath = SourceFolderPath.Replace(@"\\", @"\");
                                                                    SourceFolderPath = SourceFolderPath.Replace(".mbox", "");
                                                                    SourceFolderPath = SourceFolderPath.Trim();

                                                                    try
                                                                    {
                                                                        if (!string.IsNullOrEmpty(SourceFolderPath) && SourceFolderPath.Length > 0 && SourceFolderPath.Substring(SourceFolderPath.Length - 1, 1) == @"\")
                                                                        {
                                                                            SourceFolderPath = SourceFolderPath.Substring(0, SourceFolderPath.Length - 1);
                                                                        }

                                                                        if (!System.IO.Directory.Exists(SourceFolderPath))
                                                                        {
                                                                            System.IO.Directory.CreateDirectory(SourceFolderPath);
                                                                        }
                                                                    }
                                                                    catch
                                                                    {

                                                                    }
                                                                    // The file is named after the folder's display name
                                                                    // with reserved characters and any mbox text
                                                                    // removed, so a folder named Sent: Items gets Sent
                                                                    // Items.mbox inside its own directory.
                                                                    String SourceFolderName = currentFolderInfo._ews_folderInfo.DisplayName;
                                                                    SourceFolderName = SourceFolderName.Replace("<", "");
                                                                    SourceFolderName = SourceFolderName.Replace(">", "");
                                                                    SourceFolderName = SourceFolderName.Replace(":", "");
                                                                    SourceFolderName = SourceFolderName.Replace("\"", "");
                                                                    SourceFolderName = SourceFolderName.Replace("/", "");
                                                                    SourceFolderName = SourceFolderName.Replace("\\", "");
                                                                    SourceFolderName = SourceFolderName.Replace("|", "");
                                                                    SourceFolderName = SourceFolderName.Replace("?", "");
                                                                    SourceFolderName = SourceFolderName.Replace("*", "");
                                                                    SourceFolderName = SourceFolderName.Replace(".mbox", "");
                                                                    SourceFolderName = SourceFolderName.Replace("mbox", "");

                                                                    String mboxfilepath = SourceFolderPath + "\\" + SourceFolderName + ".mbox";
                                                                    mboxWriter = new Aspose.Email.Storage.Mbox.MboxrdStorageWriter(mboxfilepath, true);
                                                                }
                                                            }

                                                            // An error while paging ends this folder and the
                                                            // loop moves on to the next one.
                                                            try
                                                            {
                                                                // Pages of 35 items are read until the server
                                                                // reports no more or Cancel is pressed; a folder of
                                                                // 80 items is read at offsets 0, 35 and 70.
                                                                do
                                                                {
                                                                    findResults = exservices.FindItems(currentFolderInfo._ews_folderInfo.Id, view);
                                                                    if (findResults != null)
                                                                    {
                                                                        if (findResults.Items.Count > 0)
                                                                        {
                                                                            // Split mode checks the PST size before each page,
                                                                            // so a file can pass the limit by up to one page;
                                                                            // once it has, the store is closed, the next
                                                                            // numbered PST is opened and the folder path is
                                                                            // rebuilt in it.
                                                                            if (export_mode == "pst" && pMode.Checked == true && splitersize != 0L && splitersize > 0)
                                                                            {
                                                                                try
                                                                                {
                                                                                    //if file size is over the split size then close this file and create another file
                                                                                    if (GetFileSize(pstpath) >= (splitersize))
                                                                                    {
                                                                                        ReleaseStore();
                                                                                        CreatePST(getPSTPath(destinationPath), DestinationStoreName);
                                                                                        currentFolder = AddFolder(currentFolderInfo._ews_folderPath, currentFolderInfo.type);
                                                                                    }
                                                                                }
                                                                                catch
                                                                                {

                                                                                }
                                                                            }
                                                                            // counter is the folder total, shown next to
                                                                            // message_counter in the status text.
                                                                            LoadAndSaveMessage(counter, findResults);

                                                                            if (SoftwareAs == "Demo")
                                                                            {
                                                                                // Demo runs read only the first page of each folder.
                                                                                break;
                                                                            }
                                                                            else
                                                                            {
                                                                                if (findResults != null)
                                                                                {
                                                                                    // The server supplies the next offset, and view
                                                                                    // keeps it for the next FindItems call.
                                                                                    if (findResults.NextPageOffset != null)
                                                                                    {
                                                                                        view.Offset = findResults.NextPageOffset.Value;
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                } while (cancel_process == false && findResults.MoreAvailable);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                            }

                                                            // Progress is reset between folders so the bar
                                                            // starts empty for the next one.
                                                            if (prStatus.InvokeRequired)
                                                            {
                                                                prStatus.Invoke((MethodInvoker)delegate
                                                                {
                                                                    progressBar1.Value = 0;
                                                                    xDownloadStatus.Text = " -----Folder ---- " + _folder_path;
                                                                    prStatus.Text = "Please wait loading next folder message : ";
                                                                    prStatus.Refresh();
                                                                });
                                                            }
                                                            else
                                                            {
                                                                progressBar1.Value = 0;
                                                                xDownloadStatus.Text = " -----Folder ---- " + _folder_path;
                                                                prStatus.Text = "Please wait loading next folder message : ";
                                                                prStatus.Refresh();
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch
                                            {

                                            }


                                        }
                                    }
                                    catch { }

                                    // Per-folder MBOX writers are closed after each folder so the
                                    // file is complete before the next folder opens its own.
                                    if (!mergeMbox.Checked && export_mode == "mbox")
                                    {
                                        if (mboxWriter != null)
                                        {
                                            mboxWriter.Dispose();
                                        }
                                    }
                                }

                                // The PST is closed once per source mailbox, after its last folder
                                // or after Cancel.
                                if (export_mode == "pst")
                                {
                                    ReleaseStore();
                                }

                                // The merged MBOX file is closed once per source mailbox, after
                                // all its folders.
                                if (mergeMbox.Checked && export_mode == "mbox")
                                {
                                    if (mboxWriter != null)
                                    {
                                        mboxWriter.Dispose();
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                }



                // The controls come back for another run and the Cancel button now reads Exit, so
                // clicking it just closes the form.
                if (progressBar1.InvokeRequired)
                {
                    progressBar1.Invoke((MethodInvoker)delegate
                    {
                        progressBar1.Value = 0;
                        buttonCancel.Text = "Exit";
                        xDownloadStatus.Text = " --------- ";
                        buttonDownloadNow.Enabled = true;
                        objectListView1.Enabled = true;
                        if (!string.IsNullOrEmpty(destinationPath))
                        {
                            // The output folder is opened through Process.Start when one was
                            // chosen, ignoring errors; migrations with no local path skip this.
                            try { System.Diagnostics.Process.Start(destinationPath); } catch { }
                        }
                        prStatus.Text = "File Conversion process has been completed";
                    });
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
                    prStatus.Text = "File Conversion process has been completed";
                }
            }

            // This second status message replaces the completion text set just above.
            if (progressBar1.InvokeRequired)
            {
                progressBar1.Invoke((MethodInvoker)delegate
                {
                    prStatus.Text = "Downloading process has been completd";
                });
            }
            else
            {
                prStatus.Text = "Downloading process has been completd";
            }

            // After a cancel the form closes without a message; otherwise the user is told the run
            // finished.
            if (cancel_process)
            {
                if (progressBar1.InvokeRequired)
                {
                    progressBar1.Invoke((MethodInvoker)delegate
                    {
                        Close();
                    });
                }
                else
                {
                    Close();
                }
            }
            else
            {
                MessageBox.Show("File Conversion process has been completed", "Notification Message!");
            }
            // Cancel closes the form while the worker runs, so its last Invoke calls can fail.
            } catch (InvalidOperationException) { }
        }

        /// <summary>
        /// Returns the last non-empty segment split on either slash, for example Work for
        /// Inbox\Work\, or null for an empty or separator-only path.
        /// </summary>
        public string GetLastPathSegment(string path)
        {
            return path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
        }

        /// <summary>
        /// [UI BUTTON EVENT]
        /// Button Download
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonDownloadNow_Click(object sender, EventArgs e)
        {
            // Any value other than Full, null included, shows the trial notice; the run still
            // starts afterwards.
            if (SoftwareAs != "Full")
            {
                MessageBox.Show("This is trail version of software, trail version export the only 30 emails from each folders", "Notification Message!");
            }

            // The button text, set by the option handler, decides between file export and
            // migration.
            if (buttonDownloadNow.Text == "Download Now")
            {
                // File exports need a folder chosen through Browse first.
                if (destinationPath == "")
                {
                    MessageBox.Show("Please select destination path where you want to save mailbox", "Notification Message!");
                }
                else
                {
                    // Each click starts a new worker; the worker disables this button during the
                    // run so a second run cannot start alongside it.
                    BackgroundWorker bw1 = new BackgroundWorker();
                    bw1.DoWork += new DoWorkEventHandler(bw_DoWorkSaveMailbox);
                    bw1.RunWorkerAsync();
                }
            }
            else if (buttonDownloadNow.Text == "Migrate Now")
            {
                // Migration needs a connected destination but no local path.
                if (destination_connecting_thread)
                {
                    //do migration on listed folder list
                    BackgroundWorker bw1 = new BackgroundWorker();
                    bw1.DoWork += new DoWorkEventHandler(bw_DoWorkSaveMailbox);
                    bw1.RunWorkerAsync();

                }
                else
                {
                    MessageBox.Show("Please login to IMAP or Office 365 Email Account", "Notification Message!");
                }
            }
        }
        #region [==========Listview Panel Click ========]
        /// <summary>
        /// Keeps the option list single-choice and applies the chosen option: it checks the
        /// selected row, unchecks the others, sets export_mode and relabels the destination
        /// controls for that mode.
        /// </summary>
        private void objectListView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            //if selected item is available then set checkbox check
            OLVListItem olvItem = objectListView1.SelectedItem;
            if (olvItem != null)
            {
                olvItem.Checked = true;// key line: If the user selects a row manually, makes sure it is checked.

                // Get a list of all of the items and convert them to an array list
                ArrayList items = new ArrayList(ObjectListView.EnumerableToArray(objectListView1.Objects, true));
                // Remove the row selected by the user.
                items.Remove(olvItem.RowObject);
                // Uncheck all other rows
                objectListView1.UncheckObjects(items);
            }

            //get selected object
            Object selObj = objectListView1.SelectedObject;

            //if selected object is null then reject
            if (selObj == null)
            {
                return;
            }

            //cast selected object to ExportDataOption object type as this is selected value
            ExportDataOption export = (ExportDataOption)selObj;

            // Lower-casing turns the row's ExportOption into the mode strings compared elsewhere,
            // such as OFFICE365 into office365.
            export_mode = export.ExportOption.ToLower();
            //check the export mode is PST then enable destionation option PST panel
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

                // The mailbox picker in button1_Click handles office365 only, so Browse is
                // disabled for IMAP.
                if (export_mode == "imap")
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
                // MBOX, ICS and VCF show the merge box, though only mbox mode reads it during a
                // run.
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
        /// Works with the selection handler: selecting the checked row runs that handler, which
        /// sets the mode, so between them at most one row stays checked and the checked row's
        /// option is the active one.
        /// </summary>
        private void objectListView1_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (e.Item is OLVListItem olvItem)
            {
                if (e.Item.Checked)
                {
                    // key line: If the user checks a row, make sure it is also selected.
                    objectListView1.SelectedItem = olvItem;
                    // Get a list of all of the items and convert them to an array list
                    ArrayList items = new ArrayList(ObjectListView.EnumerableToArray(objectListView1.Objects, true));
                    // Remove the row selected by the user.
                    items.Remove(olvItem.RowObject);
                    // Uncheck all other rows
                    objectListView1.UncheckObjects(items);
                }
            }
        }
        #endregion
    }
}
