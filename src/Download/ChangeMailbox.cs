/*
 * The destination mailbox picker that "Change Mailboxes" opens in office365 mode. The caller sets
 * MailBoxList, exservices and _current_selected_mailbox, shows the form and reads changeAction and
 * _current_selected_mailbox once it has closed: OK stores the chosen mailbox and sets changeAction;
 * Cancel or closing the window leaves both as they were.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Exchange.WebServices.Data;

namespace ZenvoTec.Download
{
    public partial class ChangeMailbox : Form
    {
        private List<string> mailBoxList = new List<string>();

        public ChangeMailbox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The mailboxes offered; setting it fills the list and keeps the current selection.
        /// </summary>
        public List<string> MailBoxList
        {
            get { return mailBoxList; }
            set
            {
                mailBoxList = value ?? new List<string>();
                listBoxMailboxes.Items.Clear();
                foreach (string mailbox in mailBoxList)
                {
                    listBoxMailboxes.Items.Add(mailbox);
                }
                SelectCurrent();
            }
        }

        /// <summary>
        /// The destination service the mailboxes belong to; kept for the caller.
        /// </summary>
        public ExchangeService exservices { get; set; }

        private string currentSelectedMailbox;

        /// <summary>
        /// The mailbox selected when the form opens, and the chosen one after OK.
        /// </summary>
        public string _current_selected_mailbox
        {
            get { return currentSelectedMailbox; }
            set
            {
                currentSelectedMailbox = value;
                SelectCurrent();
            }
        }

        /// <summary>
        /// True only when the form was closed with OK on a chosen mailbox.
        /// </summary>
        public bool changeAction { get; private set; }

        /// <summary>
        /// Selects the current mailbox in the list, matching without regard to case.
        /// </summary>
        private void SelectCurrent()
        {
            listBoxMailboxes.SelectedIndex = -1;
            for (int i = 0; i < listBoxMailboxes.Items.Count; i++)
            {
                if (string.Equals((string)listBoxMailboxes.Items[i], currentSelectedMailbox, StringComparison.OrdinalIgnoreCase))
                {
                    listBoxMailboxes.SelectedIndex = i;
                    break;
                }
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (listBoxMailboxes.SelectedItem == null)
            {
                MessageBox.Show("Please select a mailbox.", "Change Mailbox", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            currentSelectedMailbox = (string)listBoxMailboxes.SelectedItem;
            changeAction = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
