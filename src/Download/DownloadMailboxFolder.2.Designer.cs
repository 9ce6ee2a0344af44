namespace ZenvoTec
{
    partial class DownloadMailboxFolder
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadMailboxFolder));
            this.objectListView1 = new global::BrightIdeasSoftware.FastObjectListView();
            this.cExport = new global::BrightIdeasSoftware.OLVColumn();
            this.ExportDesc = new global::BrightIdeasSoftware.OLVColumn();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.mergeMbox = new System.Windows.Forms.CheckBox();
            this.checkBoxDelete = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.textFileSize = new System.Windows.Forms.ComboBox();
            this.pMode = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.labelDestination = new System.Windows.Forms.Label();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.buttonDownloadNow = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.prStatus = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.xDownloadStatus = new System.Windows.Forms.ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // objectListView1
            // 
            this.objectListView1.AllowColumnReorder = true;
            this.objectListView1.AllowDrop = true;
            this.objectListView1.CheckBoxes = true;
            this.objectListView1.CheckedAspectName = "exportcheck";
            this.objectListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cExport,
            this.ExportDesc});
            this.objectListView1.Cursor = System.Windows.Forms.Cursors.Default;
            this.objectListView1.FullRowSelect = true;
            this.objectListView1.GridLines = true;
            this.objectListView1.HeaderWordWrap = true;
            this.objectListView1.HideSelection = false;
            this.objectListView1.IncludeColumnHeadersInCopy = true;
            this.objectListView1.Location = new System.Drawing.Point(6, 19);
            this.objectListView1.Name = "objectListView1";
            this.objectListView1.ShowGroups = false;
            this.objectListView1.ShowImagesOnSubItems = true;
            this.objectListView1.Size = new System.Drawing.Size(552, 191);
            this.objectListView1.TabIndex = 33;
            this.objectListView1.UseCompatibleStateImageBehavior = false;
            this.objectListView1.UseSubItemCheckBoxes = true;
            this.objectListView1.View = System.Windows.Forms.View.Details;
            this.objectListView1.VirtualMode = true;
            this.objectListView1.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.objectListView1_ItemChecked);
            this.objectListView1.SelectedIndexChanged += new System.EventHandler(this.objectListView1_SelectedIndexChanged);
            // 
            // cExport
            // 
            this.cExport.AspectName = "ExportOption";
            this.cExport.CellPadding = null;
            this.cExport.Groupable = false;
            this.cExport.HeaderForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.cExport.Text = "Export Option";
            this.cExport.Width = 97;
            // 
            // ExportDesc
            // 
            this.ExportDesc.AspectName = "ExportDesc";
            this.ExportDesc.CellPadding = null;
            this.ExportDesc.FillsFreeSpace = true;
            this.ExportDesc.Text = "Description";
            this.ExportDesc.Width = 357;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.mergeMbox);
            this.groupBox1.Controls.Add(this.checkBoxDelete);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Controls.Add(this.objectListView1);
            this.groupBox1.Location = new System.Drawing.Point(10, 81);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(570, 276);
            this.groupBox1.TabIndex = 34;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "      ------- Export Options ---------";
            // 
            // mergeMbox
            // 
            this.mergeMbox.AutoSize = true;
            this.mergeMbox.Location = new System.Drawing.Point(364, 216);
            this.mergeMbox.Name = "mergeMbox";
            this.mergeMbox.Size = new System.Drawing.Size(114, 17);
            this.mergeMbox.TabIndex = 59;
            this.mergeMbox.Text = "Merge MBOX Files";
            this.mergeMbox.UseVisualStyleBackColor = true;
            this.mergeMbox.Visible = false;
            // 
            // checkBoxDelete
            // 
            this.checkBoxDelete.AutoSize = true;
            this.checkBoxDelete.Location = new System.Drawing.Point(15, 216);
            this.checkBoxDelete.Name = "checkBoxDelete";
            this.checkBoxDelete.Size = new System.Drawing.Size(232, 17);
            this.checkBoxDelete.TabIndex = 58;
            this.checkBoxDelete.Text = "Upload Fresh Data - Delete Uploading Logs";
            this.checkBoxDelete.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.textFileSize);
            this.panel1.Controls.Add(this.pMode);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(3, 242);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(564, 31);
            this.panel1.TabIndex = 37;
            // 
            // textFileSize
            // 
            this.textFileSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.textFileSize.FormattingEnabled = true;
            this.textFileSize.Items.AddRange(new object[] {
            "100-MB",
            "200-MB",
            "500-MB",
            "1-GB",
            "2-GB",
            "3-GB",
            "4-GB",
            "5-GB",
            "6-GB",
            "7-GB",
            "8-GB",
            "9-GB",
            "10-GB",
            "15-GB"});
            this.textFileSize.Location = new System.Drawing.Point(204, 6);
            this.textFileSize.Margin = new System.Windows.Forms.Padding(2);
            this.textFileSize.Name = "textFileSize";
            this.textFileSize.Size = new System.Drawing.Size(172, 21);
            this.textFileSize.TabIndex = 35;
            // 
            // pMode
            // 
            this.pMode.AutoSize = true;
            this.pMode.Location = new System.Drawing.Point(12, 8);
            this.pMode.Margin = new System.Windows.Forms.Padding(2);
            this.pMode.Name = "pMode";
            this.pMode.Size = new System.Drawing.Size(70, 17);
            this.pMode.TabIndex = 33;
            this.pMode.Text = "Split PST";
            this.pMode.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(265, 6);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(0, 13);
            this.label5.TabIndex = 33;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(101, 10);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 13);
            this.label4.TabIndex = 34;
            this.label4.Text = "PST File Size :";
            // 
            // labelDestination
            // 
            this.labelDestination.AutoSize = true;
            this.labelDestination.BackColor = System.Drawing.Color.Transparent;
            this.labelDestination.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDestination.Location = new System.Drawing.Point(12, 23);
            this.labelDestination.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelDestination.Name = "labelDestination";
            this.labelDestination.Size = new System.Drawing.Size(209, 14);
            this.labelDestination.TabIndex = 52;
            this.labelDestination.Text = "Please Select Destination Path :";
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowse.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(112)))), ((int)(((byte)(186)))));
            this.buttonBrowse.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.buttonBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonBrowse.ForeColor = System.Drawing.Color.White;
            this.buttonBrowse.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonBrowse.Location = new System.Drawing.Point(413, 42);
            this.buttonBrowse.Margin = new System.Windows.Forms.Padding(2);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(161, 27);
            this.buttonBrowse.TabIndex = 51;
            this.buttonBrowse.Text = " Browse";
            this.buttonBrowse.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonBrowse.UseVisualStyleBackColor = false;
            this.buttonBrowse.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Enabled = false;
            this.textBox1.Location = new System.Drawing.Point(12, 46);
            this.textBox1.Margin = new System.Windows.Forms.Padding(2);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(397, 20);
            this.textBox1.TabIndex = 50;
            // 
            // buttonDownloadNow
            // 
            this.buttonDownloadNow.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.buttonDownloadNow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonDownloadNow.Location = new System.Drawing.Point(156, 408);
            this.buttonDownloadNow.Name = "buttonDownloadNow";
            this.buttonDownloadNow.Size = new System.Drawing.Size(155, 35);
            this.buttonDownloadNow.TabIndex = 53;
            this.buttonDownloadNow.Text = "Download Now";
            this.buttonDownloadNow.UseVisualStyleBackColor = true;
            this.buttonDownloadNow.Click += new System.EventHandler(this.buttonDownloadNow_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Location = new System.Drawing.Point(317, 408);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(92, 35);
            this.buttonCancel.TabIndex = 54;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // prStatus
            // 
            this.prStatus.AutoSize = true;
            this.prStatus.Location = new System.Drawing.Point(12, 367);
            this.prStatus.Name = "prStatus";
            this.prStatus.Size = new System.Drawing.Size(85, 13);
            this.prStatus.TabIndex = 55;
            this.prStatus.Text = "--------------------------";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(13, 390);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(555, 12);
            this.progressBar1.TabIndex = 56;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.xDownloadStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 460);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(589, 22);
            this.statusStrip1.TabIndex = 57;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // xDownloadStatus
            // 
            this.xDownloadStatus.Name = "xDownloadStatus";
            this.xDownloadStatus.Size = new System.Drawing.Size(82, 17);
            this.xDownloadStatus.Text = "---------------";
            // 
            // DownloadMailboxFolder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(589, 482);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.prStatus);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonDownloadNow);
            this.Controls.Add(this.labelDestination);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "DownloadMailboxFolder";
            this.Text = "Download All Selected Folders";
            this.Load += new System.EventHandler(this.DownloadMailboxFolder_Load);
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private global::BrightIdeasSoftware.FastObjectListView objectListView1;
        private global::BrightIdeasSoftware.OLVColumn cExport;
        private global::BrightIdeasSoftware.OLVColumn ExportDesc;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelDestination;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button buttonDownloadNow;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label prStatus;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox textFileSize;
        private System.Windows.Forms.CheckBox pMode;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel xDownloadStatus;
        private System.Windows.Forms.CheckBox checkBoxDelete;
        private System.Windows.Forms.CheckBox mergeMbox;
    }
}
