namespace ZenvoTec
{
    partial class IMAPLogin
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IMAPLogin));
            this.label9 = new System.Windows.Forms.Label();
            this.textBoxPort = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cmbSecurity = new System.Windows.Forms.ComboBox();
            this.txtDomainName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtGMailMigrationpassword = new System.Windows.Forms.TextBox();
            this.txtusername = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelprStatus = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.buttonAOL = new System.Windows.Forms.Button();
            this.buttonOthers = new System.Windows.Forms.Button();
            this.buttonHostinger = new System.Windows.Forms.Button();
            this.buttonOutlook = new System.Windows.Forms.Button();
            this.buttonGodadday = new System.Windows.Forms.Button();
            this.buttonZohoMail = new System.Windows.Forms.Button();
            this.buttonRediffMail = new System.Windows.Forms.Button();
            this.buttonYandexMail = new System.Windows.Forms.Button();
            this.buttonYahooMail = new System.Windows.Forms.Button();
            this.buttonGmail = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.labelTop = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(22, 186);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(35, 13);
            this.label9.TabIndex = 14;
            this.label9.Text = "Port : ";
            // 
            // textBoxPort
            // 
            this.textBoxPort.Location = new System.Drawing.Point(109, 183);
            this.textBoxPort.Name = "textBoxPort";
            this.textBoxPort.Size = new System.Drawing.Size(244, 20);
            this.textBoxPort.TabIndex = 13;
            this.textBoxPort.Text = "993";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(22, 221);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(85, 13);
            this.label8.TabIndex = 12;
            this.label8.Text = "Security Option :";
            // 
            // cmbSecurity
            // 
            this.cmbSecurity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSecurity.FormattingEnabled = true;
            this.cmbSecurity.Items.AddRange(new object[] {
            "Auto",
            "None",
            "SSLAuto",
            "SSLExplicit",
            "SSLImplicit"});
            this.cmbSecurity.Location = new System.Drawing.Point(109, 218);
            this.cmbSecurity.Name = "cmbSecurity";
            this.cmbSecurity.Size = new System.Drawing.Size(244, 21);
            this.cmbSecurity.TabIndex = 11;
            // 
            // txtDomainName
            // 
            this.txtDomainName.Location = new System.Drawing.Point(109, 142);
            this.txtDomainName.Name = "txtDomainName";
            this.txtDomainName.Size = new System.Drawing.Size(244, 20);
            this.txtDomainName.TabIndex = 10;
            this.txtDomainName.Text = "imap.gmail.com";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(22, 145);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Imap Server :";
            // 
            // txtGMailMigrationpassword
            // 
            this.txtGMailMigrationpassword.Location = new System.Drawing.Point(109, 83);
            this.txtGMailMigrationpassword.Name = "txtGMailMigrationpassword";
            this.txtGMailMigrationpassword.Size = new System.Drawing.Size(244, 20);
            this.txtGMailMigrationpassword.TabIndex = 5;
            this.txtGMailMigrationpassword.UseSystemPasswordChar = true;
            // 
            // txtusername
            // 
            this.txtusername.Location = new System.Drawing.Point(109, 48);
            this.txtusername.Name = "txtusername";
            this.txtusername.Size = new System.Drawing.Size(244, 20);
            this.txtusername.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(22, 86);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(62, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Password : ";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 51);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Email Address :";
            // 
            // button2
            // 
            this.button2.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.Location = new System.Drawing.Point(276, 298);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(77, 29);
            this.button2.TabIndex = 1;
            this.button2.Text = "Cancel";
            this.button2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.button1.Location = new System.Drawing.Point(162, 298);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(108, 29);
            this.button1.TabIndex = 0;
            this.button1.Text = "Login";
            this.button1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.CornflowerBlue;
            this.panel1.Location = new System.Drawing.Point(13, 115);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(340, 1);
            this.panel1.TabIndex = 15;
            // 
            // labelprStatus
            // 
            this.labelprStatus.AutoSize = true;
            this.labelprStatus.Location = new System.Drawing.Point(22, 273);
            this.labelprStatus.Name = "labelprStatus";
            this.labelprStatus.Size = new System.Drawing.Size(52, 13);
            this.labelprStatus.TabIndex = 16;
            this.labelprStatus.Text = "---------------";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.Crimson;
            this.label5.Location = new System.Drawing.Point(19, 338);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(101, 13);
            this.label5.TabIndex = 17;
            this.label5.Text = "Note : Enable IMAP";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.Crimson;
            this.label6.Location = new System.Drawing.Point(19, 357);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(352, 13);
            this.label6.TabIndex = 18;
            this.label6.Text = "Gmail settings : Enable IMAP, Less secure ON, 2 STEP Verification-- OFF";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.CornflowerBlue;
            this.panel2.Location = new System.Drawing.Point(8, 262);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(345, 1);
            this.panel2.TabIndex = 19;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(10);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.splitContainer1.Panel1.Controls.Add(this.buttonAOL);
            this.splitContainer1.Panel1.Controls.Add(this.buttonOthers);
            this.splitContainer1.Panel1.Controls.Add(this.buttonHostinger);
            this.splitContainer1.Panel1.Controls.Add(this.buttonOutlook);
            this.splitContainer1.Panel1.Controls.Add(this.buttonGodadday);
            this.splitContainer1.Panel1.Controls.Add(this.buttonZohoMail);
            this.splitContainer1.Panel1.Controls.Add(this.buttonRediffMail);
            this.splitContainer1.Panel1.Controls.Add(this.buttonYandexMail);
            this.splitContainer1.Panel1.Controls.Add(this.buttonYahooMail);
            this.splitContainer1.Panel1.Controls.Add(this.buttonGmail);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel3);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxPort);
            this.splitContainer1.Panel2.Controls.Add(this.cmbSecurity);
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Panel2.Controls.Add(this.txtusername);
            this.splitContainer1.Panel2.Controls.Add(this.label6);
            this.splitContainer1.Panel2.Controls.Add(this.txtGMailMigrationpassword);
            this.splitContainer1.Panel2.Controls.Add(this.label5);
            this.splitContainer1.Panel2.Controls.Add(this.label2);
            this.splitContainer1.Panel2.Controls.Add(this.labelprStatus);
            this.splitContainer1.Panel2.Controls.Add(this.label4);
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Panel2.Controls.Add(this.label1);
            this.splitContainer1.Panel2.Controls.Add(this.label9);
            this.splitContainer1.Panel2.Controls.Add(this.button2);
            this.splitContainer1.Panel2.Controls.Add(this.button1);
            this.splitContainer1.Panel2.Controls.Add(this.txtDomainName);
            this.splitContainer1.Panel2.Controls.Add(this.label8);
            this.splitContainer1.Size = new System.Drawing.Size(666, 428);
            this.splitContainer1.SplitterDistance = 263;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 20;
            // 
            // buttonAOL
            // 
            this.buttonAOL.BackColor = System.Drawing.Color.LightSeaGreen;
            this.buttonAOL.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonAOL.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.buttonAOL.FlatAppearance.BorderSize = 0;
            this.buttonAOL.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.buttonAOL.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.buttonAOL.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAOL.Font = new System.Drawing.Font("MS Reference Specialty", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAOL.ForeColor = System.Drawing.Color.White;
            this.buttonAOL.Location = new System.Drawing.Point(0, 379);
            this.buttonAOL.Name = "buttonAOL";
            this.buttonAOL.Size = new System.Drawing.Size(263, 41);
            this.buttonAOL.TabIndex = 29;
            this.buttonAOL.Text = "AOL";
            this.buttonAOL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAOL.UseVisualStyleBackColor = false;
            this.buttonAOL.Click += new System.EventHandler(this.buttonAOL_Click);
            // 
            // buttonOthers
            // 
            this.buttonOthers.BackColor = System.Drawing.Color.LightSeaGreen;
            this.buttonOthers.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonOthers.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.buttonOthers.FlatAppearance.BorderSize = 0;
            this.buttonOthers.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.buttonOthers.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.buttonOthers.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonOthers.Font = new System.Drawing.Font("MS Reference Specialty", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonOthers.ForeColor = System.Drawing.Color.White;
            this.buttonOthers.Location = new System.Drawing.Point(0, 338);
            this.buttonOthers.Name = "buttonOthers";
            this.buttonOthers.Size = new System.Drawing.Size(263, 41);
            this.buttonOthers.TabIndex = 25;
            this.buttonOthers.Text = "Imap or Others Account";
            this.buttonOthers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonOthers.UseVisualStyleBackColor = false;
            this.buttonOthers.Click += new System.EventHandler(this.buttonOthers_Click);
            // 
            // buttonHostinger
            // 
            this.buttonHostinger.BackColor = System.Drawing.Color.LightSeaGreen;
            this.buttonHostinger.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonHostinger.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.buttonHostinger.FlatAppearance.BorderSize = 0;
            this.buttonHostinger.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonHostinger.Font = new System.Drawing.Font("MS Reference Specialty", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonHostinger.ForeColor = System.Drawing.Color.White;
            this.buttonHostinger.Location = new System.Drawing.Point(0, 298);
            this.buttonHostinger.Name = "buttonHostinger";
            this.buttonHostinger.Size = new System.Drawing.Size(263, 40);
            this.buttonHostinger.TabIndex = 28;
            this.buttonHostinger.Text = "Hostinger Web Mail";
            this.buttonHostinger.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonHostinger.UseVisualStyleBackColor = false;
            this.buttonHostinger.Click += new System.EventHandler(this.buttonHostinger_Click);
            // 
            // buttonOutlook
            // 
            this.buttonOutlook.BackColor = System.Drawing.Color.LightSeaGreen;
            this.buttonOutlook.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonOutlook.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.buttonOutlook.FlatAppearance.BorderSize = 0;
            this.buttonOutlook.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonOutlook.Font = new System.Drawing.Font("MS Reference Specialty", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonOutlook.ForeColor = System.Drawing.Color.White;
            this.buttonOutlook.Location = new System.Drawing.Point(0, 257);
            this.buttonOutlook.Name = "buttonOutlook";
            this.buttonOutlook.Size = new System.Drawing.Size(263, 41);
            this.buttonOutlook.TabIndex = 27;
            this.buttonOutlook.Text = "Outlook/MSN/HotMail";
            this.buttonOutlook.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonOutlook.UseVisualStyleBackColor = false;
            this.buttonOutlook.Click += new System.EventHandler(this.buttonOutlook_Click);
            // 
            // buttonGodadday
            // 
            this.buttonGodadday.BackColor = System.Drawing.Color.LightSeaGreen;
            this.buttonGodadday.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonGodadday.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.buttonGodadday.FlatAppearance.BorderSize = 0;
            this.buttonGodadday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonGodadday.Font = new System.Drawing.Font("MS Reference Specialty", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonGodadday.ForeColor = System.Drawing.Color.White;
            this.buttonGodadday.Location = new System.Drawing.Point(0, 217);
            this.buttonGodadday.Name = "buttonGodadday";
            this.buttonGodadday.Size = new System.Drawing.Size(263, 40);
            this.buttonGodadday.TabIndex = 26;
            this.buttonGodadday.Text = "GoDaddy";
            this.buttonGodadday.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonGodadday.UseVisualStyleBackColor = false;
            this.buttonGodadday.Click += new System.EventHandler(this.buttonGodadday_Click);
            // 
            // buttonZohoMail
            // 
            this.buttonZohoMail.BackColor = System.Drawing.Color.LightSeaGreen;
            this.buttonZohoMail.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonZohoMail.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.buttonZohoMail.FlatAppearance.BorderSize = 0;
            this.buttonZohoMail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonZohoMail.Font = new System.Drawing.Font("MS Reference Specialty", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonZohoMail.ForeColor = System.Drawing.Color.White;
            this.buttonZohoMail.Location = new System.Drawing.Point(0, 174);
            this.buttonZohoMail.Name = "buttonZohoMail";
            this.buttonZohoMail.Size = new System.Drawing.Size(263, 43);
            this.buttonZohoMail.TabIndex = 24;
            this.buttonZohoMail.Text = "Zoho Mail";
            this.buttonZohoMail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonZohoMail.UseVisualStyleBackColor = false;
            this.buttonZohoMail.Click += new System.EventHandler(this.buttonZohoMail_Click);
            // 
            // buttonRediffMail
            // 
            this.buttonRediffMail.BackColor = System.Drawing.Color.LightSeaGreen;
            this.buttonRediffMail.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonRediffMail.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.buttonRediffMail.FlatAppearance.BorderSize = 0;
            this.buttonRediffMail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRediffMail.Font = new System.Drawing.Font("MS Reference Specialty", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRediffMail.ForeColor = System.Drawing.Color.White;
            this.buttonRediffMail.Location = new System.Drawing.Point(0, 129);
            this.buttonRediffMail.Name = "buttonRediffMail";
            this.buttonRediffMail.Size = new System.Drawing.Size(263, 45);
            this.buttonRediffMail.TabIndex = 23;
            this.buttonRediffMail.Text = "Rediff! Mail";
            this.buttonRediffMail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonRediffMail.UseVisualStyleBackColor = false;
            this.buttonRediffMail.Click += new System.EventHandler(this.buttonRediffMail_Click);
            // 
            // buttonYandexMail
            // 
            this.buttonYandexMail.BackColor = System.Drawing.Color.LightSeaGreen;
            this.buttonYandexMail.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonYandexMail.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.buttonYandexMail.FlatAppearance.BorderSize = 0;
            this.buttonYandexMail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonYandexMail.Font = new System.Drawing.Font("MS Reference Specialty", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonYandexMail.ForeColor = System.Drawing.Color.White;
            this.buttonYandexMail.Location = new System.Drawing.Point(0, 84);
            this.buttonYandexMail.Name = "buttonYandexMail";
            this.buttonYandexMail.Size = new System.Drawing.Size(263, 45);
            this.buttonYandexMail.TabIndex = 22;
            this.buttonYandexMail.Text = "Yandex Mail";
            this.buttonYandexMail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonYandexMail.UseVisualStyleBackColor = false;
            this.buttonYandexMail.Click += new System.EventHandler(this.buttonYandexMail_Click);
            // 
            // buttonYahooMail
            // 
            this.buttonYahooMail.BackColor = System.Drawing.Color.LightSeaGreen;
            this.buttonYahooMail.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonYahooMail.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.buttonYahooMail.FlatAppearance.BorderSize = 0;
            this.buttonYahooMail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonYahooMail.Font = new System.Drawing.Font("MS Reference Specialty", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonYahooMail.ForeColor = System.Drawing.Color.White;
            this.buttonYahooMail.Location = new System.Drawing.Point(0, 39);
            this.buttonYahooMail.Name = "buttonYahooMail";
            this.buttonYahooMail.Size = new System.Drawing.Size(263, 45);
            this.buttonYahooMail.TabIndex = 21;
            this.buttonYahooMail.Text = "Yahoo! Mail";
            this.buttonYahooMail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonYahooMail.UseVisualStyleBackColor = false;
            this.buttonYahooMail.Click += new System.EventHandler(this.buttonYahooMail_Click);
            // 
            // buttonGmail
            // 
            this.buttonGmail.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.buttonGmail.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonGmail.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.buttonGmail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonGmail.Font = new System.Drawing.Font("MS Reference Specialty", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonGmail.ForeColor = System.Drawing.Color.White;
            this.buttonGmail.Location = new System.Drawing.Point(0, 0);
            this.buttonGmail.Name = "buttonGmail";
            this.buttonGmail.Size = new System.Drawing.Size(263, 39);
            this.buttonGmail.TabIndex = 20;
            this.buttonGmail.Text = "Gmail / G-suite";
            this.buttonGmail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonGmail.UseVisualStyleBackColor = false;
            this.buttonGmail.Click += new System.EventHandler(this.buttonGmail_Click);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.panel3.Controls.Add(this.labelTop);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(402, 36);
            this.panel3.TabIndex = 20;
            // 
            // labelTop
            // 
            this.labelTop.AutoSize = true;
            this.labelTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTop.ForeColor = System.Drawing.Color.White;
            this.labelTop.Location = new System.Drawing.Point(10, 12);
            this.labelTop.Name = "labelTop";
            this.labelTop.Size = new System.Drawing.Size(219, 13);
            this.labelTop.TabIndex = 0;
            this.labelTop.Text = "Login to Gmail/G-suite Email Account";
            // 
            // IMAPLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(666, 428);
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IMAPLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Login to Gmail, Yahoo! Mail, Yandex and Zoho etc.";
            this.Load += new System.EventHandler(this.IMAPLogin_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox textBoxPort;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox cmbSecurity;
        private System.Windows.Forms.TextBox txtDomainName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtGMailMigrationpassword;
        private System.Windows.Forms.TextBox txtusername;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelprStatus;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button buttonOthers;
        private System.Windows.Forms.Button buttonHostinger;
        private System.Windows.Forms.Button buttonOutlook;
        private System.Windows.Forms.Button buttonGodadday;
        private System.Windows.Forms.Button buttonZohoMail;
        private System.Windows.Forms.Button buttonRediffMail;
        private System.Windows.Forms.Button buttonYandexMail;
        private System.Windows.Forms.Button buttonYahooMail;
        private System.Windows.Forms.Button buttonGmail;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label labelTop;
        private System.Windows.Forms.Button buttonAOL;
    }
}
