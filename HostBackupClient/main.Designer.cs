namespace HostBackupClient
{
    partial class main
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(main));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnsaveSetting = new System.Windows.Forms.Button();
            this.btnBackdir = new System.Windows.Forms.Button();
            this.txtuserPwd = new System.Windows.Forms.TextBox();
            this.btntestconnection = new System.Windows.Forms.Button();
            this.txtuserName = new System.Windows.Forms.TextBox();
            this.txtipPath = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lsvBackPath = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtTimeOut = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cbxDayTime = new System.Windows.Forms.ComboBox();
            this.cbxWeekTime = new System.Windows.Forms.ComboBox();
            this.ckbWeek = new System.Windows.Forms.CheckedListBox();
            this.rdbWeek = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.txtDay = new System.Windows.Forms.TextBox();
            this.rdbDay = new System.Windows.Forms.RadioButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnSavePlan = new System.Windows.Forms.Button();
            this.btnSavePath = new System.Windows.Forms.Button();
            this.btndelPath = new System.Windows.Forms.Button();
            this.btnAddPath = new System.Windows.Forms.Button();
            this.btnAbout = new System.Windows.Forms.Button();
            this.btnLookLog = new System.Windows.Forms.Button();
            this.btncurrentSetting = new System.Windows.Forms.Button();
            this.btnFastexe = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.btnSaveEmallSetting = new System.Windows.Forms.Button();
            this.btntestemall = new System.Windows.Forms.Button();
            this.cbxStartEmail = new System.Windows.Forms.CheckBox();
            this.txtToPath = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.txtStmp = new System.Windows.Forms.TextBox();
            this.txtMailPwd = new System.Windows.Forms.TextBox();
            this.txtmailLogin = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btnTaskStartOrClose = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.btnsaveSetting);
            this.groupBox1.Controls.Add(this.btnBackdir);
            this.groupBox1.Controls.Add(this.txtuserPwd);
            this.groupBox1.Controls.Add(this.btntestconnection);
            this.groupBox1.Controls.Add(this.txtuserName);
            this.groupBox1.Controls.Add(this.txtipPath);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(4, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(572, 99);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "参数配置";
            // 
            // btnsaveSetting
            // 
            this.btnsaveSetting.Location = new System.Drawing.Point(491, 66);
            this.btnsaveSetting.Name = "btnsaveSetting";
            this.btnsaveSetting.Size = new System.Drawing.Size(62, 23);
            this.btnsaveSetting.TabIndex = 13;
            this.btnsaveSetting.Text = "保存设置";
            this.btnsaveSetting.UseVisualStyleBackColor = true;
            this.btnsaveSetting.Click += new System.EventHandler(this.btnsaveSetting_Click);
            // 
            // btnBackdir
            // 
            this.btnBackdir.Location = new System.Drawing.Point(491, 41);
            this.btnBackdir.Name = "btnBackdir";
            this.btnBackdir.Size = new System.Drawing.Size(62, 23);
            this.btnBackdir.TabIndex = 8;
            this.btnBackdir.Text = "还原目录";
            this.btnBackdir.UseVisualStyleBackColor = true;
            this.btnBackdir.Click += new System.EventHandler(this.btnBackdir_Click);
            // 
            // txtuserPwd
            // 
            this.txtuserPwd.Location = new System.Drawing.Point(300, 63);
            this.txtuserPwd.Name = "txtuserPwd";
            this.txtuserPwd.PasswordChar = '*';
            this.txtuserPwd.Size = new System.Drawing.Size(168, 21);
            this.txtuserPwd.TabIndex = 5;
            // 
            // btntestconnection
            // 
            this.btntestconnection.Location = new System.Drawing.Point(491, 16);
            this.btntestconnection.Name = "btntestconnection";
            this.btntestconnection.Size = new System.Drawing.Size(62, 23);
            this.btntestconnection.TabIndex = 12;
            this.btntestconnection.Text = "测试连接";
            this.btntestconnection.UseVisualStyleBackColor = true;
            this.btntestconnection.Click += new System.EventHandler(this.btntestconnection_Click);
            // 
            // txtuserName
            // 
            this.txtuserName.Location = new System.Drawing.Point(47, 63);
            this.txtuserName.Name = "txtuserName";
            this.txtuserName.Size = new System.Drawing.Size(181, 21);
            this.txtuserName.TabIndex = 4;
            // 
            // txtipPath
            // 
            this.txtipPath.Location = new System.Drawing.Point(48, 27);
            this.txtipPath.Name = "txtipPath";
            this.txtipPath.Size = new System.Drawing.Size(421, 21);
            this.txtipPath.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(264, 68);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "密码：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "账号：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "地址：";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lsvBackPath);
            this.groupBox3.Location = new System.Drawing.Point(272, 0);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(202, 232);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "备份列表";
            // 
            // lsvBackPath
            // 
            this.lsvBackPath.AllowColumnReorder = true;
            this.lsvBackPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lsvBackPath.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.lsvBackPath.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lsvBackPath.FullRowSelect = true;
            this.lsvBackPath.GridLines = true;
            this.lsvBackPath.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lsvBackPath.Location = new System.Drawing.Point(3, 17);
            this.lsvBackPath.Name = "lsvBackPath";
            this.lsvBackPath.Size = new System.Drawing.Size(196, 212);
            this.lsvBackPath.TabIndex = 0;
            this.lsvBackPath.UseCompatibleStateImageBehavior = false;
            this.lsvBackPath.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "备份文件路径";
            this.columnHeader1.Width = 400;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.txtTimeOut);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.cbxDayTime);
            this.groupBox2.Controls.Add(this.cbxWeekTime);
            this.groupBox2.Controls.Add(this.ckbWeek);
            this.groupBox2.Controls.Add(this.rdbWeek);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.txtDay);
            this.groupBox2.Controls.Add(this.rdbDay);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(266, 232);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "计划任务";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(81, 203);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(65, 12);
            this.label8.TabIndex = 10;
            this.label8.Text = "小时后超时";
            // 
            // txtTimeOut
            // 
            this.txtTimeOut.Location = new System.Drawing.Point(47, 200);
            this.txtTimeOut.MaxLength = 3;
            this.txtTimeOut.Name = "txtTimeOut";
            this.txtTimeOut.Size = new System.Drawing.Size(28, 21);
            this.txtTimeOut.TabIndex = 9;
            this.txtTimeOut.Text = "72";
            this.txtTimeOut.TextChanged += new System.EventHandler(this.txtTimeOut_TextChanged);
            this.txtTimeOut.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtTimeOut_KeyPress);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(24, 203);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(17, 12);
            this.label7.TabIndex = 8;
            this.label7.Text = "第";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(215, 115);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(41, 12);
            this.label6.TabIndex = 7;
            this.label6.Text = "时执行";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(215, 33);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 6;
            this.label5.Text = "时执行";
            // 
            // cbxDayTime
            // 
            this.cbxDayTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxDayTime.FormattingEnabled = true;
            this.cbxDayTime.Items.AddRange(new object[] {
            "00:00",
            "01:00",
            "02:00",
            "03:00",
            "04:00",
            "05:00",
            "06:00",
            "07:00",
            "08:00",
            "09:00",
            "10:00",
            "11:00",
            "12:00",
            "13:00",
            "14:00",
            "15:00",
            "16:00",
            "17:00",
            "18:00",
            "19:00",
            "20:00",
            "21:00",
            "22:00",
            "23:00"});
            this.cbxDayTime.Location = new System.Drawing.Point(135, 31);
            this.cbxDayTime.Name = "cbxDayTime";
            this.cbxDayTime.Size = new System.Drawing.Size(74, 20);
            this.cbxDayTime.TabIndex = 6;
            // 
            // cbxWeekTime
            // 
            this.cbxWeekTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxWeekTime.FormattingEnabled = true;
            this.cbxWeekTime.Items.AddRange(new object[] {
            "00:00",
            "01:00",
            "02:00",
            "03:00",
            "04:00",
            "05:00",
            "06:00",
            "07:00",
            "08:00",
            "09:00",
            "10:00",
            "11:00",
            "12:00",
            "13:00",
            "14:00",
            "15:00",
            "16:00",
            "17:00",
            "18:00",
            "19:00",
            "20:00",
            "21:00",
            "22:00",
            "23:00"});
            this.cbxWeekTime.Location = new System.Drawing.Point(135, 113);
            this.cbxWeekTime.Name = "cbxWeekTime";
            this.cbxWeekTime.Size = new System.Drawing.Size(74, 20);
            this.cbxWeekTime.TabIndex = 5;
            // 
            // ckbWeek
            // 
            this.ckbWeek.CheckOnClick = true;
            this.ckbWeek.FormattingEnabled = true;
            this.ckbWeek.Items.AddRange(new object[] {
            "周一",
            "周二",
            "周三",
            "周四",
            "周五",
            "周六",
            "周日"});
            this.ckbWeek.Location = new System.Drawing.Point(47, 66);
            this.ckbWeek.Name = "ckbWeek";
            this.ckbWeek.Size = new System.Drawing.Size(82, 116);
            this.ckbWeek.TabIndex = 4;
            this.ckbWeek.SelectedIndexChanged += new System.EventHandler(this.ckbWeek_SelectedIndexChanged);
            // 
            // rdbWeek
            // 
            this.rdbWeek.AutoSize = true;
            this.rdbWeek.Location = new System.Drawing.Point(16, 113);
            this.rdbWeek.Name = "rdbWeek";
            this.rdbWeek.Size = new System.Drawing.Size(35, 16);
            this.rdbWeek.TabIndex = 4;
            this.rdbWeek.Text = "每";
            this.rdbWeek.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(115, 34);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(17, 12);
            this.label4.TabIndex = 3;
            this.label4.Text = "天";
            // 
            // txtDay
            // 
            this.txtDay.Location = new System.Drawing.Point(79, 30);
            this.txtDay.MaxLength = 2;
            this.txtDay.Name = "txtDay";
            this.txtDay.Size = new System.Drawing.Size(33, 21);
            this.txtDay.TabIndex = 2;
            this.txtDay.TextChanged += new System.EventHandler(this.txtDay_TextChanged);
            this.txtDay.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDay_KeyPress);
            // 
            // rdbDay
            // 
            this.rdbDay.AutoSize = true;
            this.rdbDay.Checked = true;
            this.rdbDay.Location = new System.Drawing.Point(16, 32);
            this.rdbDay.Name = "rdbDay";
            this.rdbDay.Size = new System.Drawing.Size(59, 16);
            this.rdbDay.TabIndex = 1;
            this.rdbDay.TabStop = true;
            this.rdbDay.Text = "每间隔";
            this.rdbDay.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.btnSavePlan);
            this.panel2.Controls.Add(this.btnSavePath);
            this.panel2.Controls.Add(this.btndelPath);
            this.panel2.Controls.Add(this.btnAddPath);
            this.panel2.Controls.Add(this.groupBox2);
            this.panel2.Controls.Add(this.groupBox3);
            this.panel2.Location = new System.Drawing.Point(4, 215);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(572, 232);
            this.panel2.TabIndex = 9;
            // 
            // btnSavePlan
            // 
            this.btnSavePlan.Location = new System.Drawing.Point(491, 125);
            this.btnSavePlan.Name = "btnSavePlan";
            this.btnSavePlan.Size = new System.Drawing.Size(62, 23);
            this.btnSavePlan.TabIndex = 12;
            this.btnSavePlan.Text = "保存计划";
            this.btnSavePlan.UseVisualStyleBackColor = true;
            this.btnSavePlan.Click += new System.EventHandler(this.btnSavePlan_Click);
            // 
            // btnSavePath
            // 
            this.btnSavePath.Location = new System.Drawing.Point(490, 85);
            this.btnSavePath.Name = "btnSavePath";
            this.btnSavePath.Size = new System.Drawing.Size(62, 23);
            this.btnSavePath.TabIndex = 11;
            this.btnSavePath.Text = "保存列表";
            this.btnSavePath.UseVisualStyleBackColor = true;
            this.btnSavePath.Click += new System.EventHandler(this.btnSavePath_Click);
            // 
            // btndelPath
            // 
            this.btndelPath.Location = new System.Drawing.Point(490, 47);
            this.btndelPath.Name = "btndelPath";
            this.btndelPath.Size = new System.Drawing.Size(62, 23);
            this.btndelPath.TabIndex = 10;
            this.btndelPath.Text = "删除路径";
            this.btndelPath.UseVisualStyleBackColor = true;
            this.btndelPath.Click += new System.EventHandler(this.btndelPath_Click);
            // 
            // btnAddPath
            // 
            this.btnAddPath.Location = new System.Drawing.Point(490, 12);
            this.btnAddPath.Name = "btnAddPath";
            this.btnAddPath.Size = new System.Drawing.Size(62, 23);
            this.btnAddPath.TabIndex = 6;
            this.btnAddPath.Text = "添加路径";
            this.btnAddPath.UseVisualStyleBackColor = true;
            this.btnAddPath.Click += new System.EventHandler(this.btnAddPath_Click);
            // 
            // btnAbout
            // 
            this.btnAbout.Location = new System.Drawing.Point(486, 18);
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Size = new System.Drawing.Size(62, 23);
            this.btnAbout.TabIndex = 15;
            this.btnAbout.Text = "关于我们";
            this.btnAbout.UseVisualStyleBackColor = true;
            this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
            // 
            // btnLookLog
            // 
            this.btnLookLog.Location = new System.Drawing.Point(300, 18);
            this.btnLookLog.Name = "btnLookLog";
            this.btnLookLog.Size = new System.Drawing.Size(62, 23);
            this.btnLookLog.TabIndex = 14;
            this.btnLookLog.Text = "查看日志";
            this.btnLookLog.UseVisualStyleBackColor = true;
            this.btnLookLog.Click += new System.EventHandler(this.btnLookLog_Click);
            // 
            // btncurrentSetting
            // 
            this.btncurrentSetting.Location = new System.Drawing.Point(207, 18);
            this.btncurrentSetting.Name = "btncurrentSetting";
            this.btncurrentSetting.Size = new System.Drawing.Size(62, 23);
            this.btncurrentSetting.TabIndex = 11;
            this.btncurrentSetting.Text = "当前配置";
            this.btncurrentSetting.UseVisualStyleBackColor = true;
            this.btncurrentSetting.Click += new System.EventHandler(this.btncurrentSetting_Click);
            // 
            // btnFastexe
            // 
            this.btnFastexe.Location = new System.Drawing.Point(114, 18);
            this.btnFastexe.Name = "btnFastexe";
            this.btnFastexe.Size = new System.Drawing.Size(62, 23);
            this.btnFastexe.TabIndex = 9;
            this.btnFastexe.Text = "立即同步";
            this.btnFastexe.UseVisualStyleBackColor = true;
            this.btnFastexe.Click += new System.EventHandler(this.btnFastexe_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox5.Controls.Add(this.btnSaveEmallSetting);
            this.groupBox5.Controls.Add(this.btntestemall);
            this.groupBox5.Controls.Add(this.cbxStartEmail);
            this.groupBox5.Controls.Add(this.txtToPath);
            this.groupBox5.Controls.Add(this.label12);
            this.groupBox5.Controls.Add(this.txtStmp);
            this.groupBox5.Controls.Add(this.txtMailPwd);
            this.groupBox5.Controls.Add(this.txtmailLogin);
            this.groupBox5.Controls.Add(this.label9);
            this.groupBox5.Controls.Add(this.label10);
            this.groupBox5.Controls.Add(this.label11);
            this.groupBox5.Location = new System.Drawing.Point(3, 107);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(572, 105);
            this.groupBox5.TabIndex = 6;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "邮箱配置";
            // 
            // btnSaveEmallSetting
            // 
            this.btnSaveEmallSetting.Location = new System.Drawing.Point(491, 64);
            this.btnSaveEmallSetting.Name = "btnSaveEmallSetting";
            this.btnSaveEmallSetting.Size = new System.Drawing.Size(62, 23);
            this.btnSaveEmallSetting.TabIndex = 11;
            this.btnSaveEmallSetting.Text = "保存邮件";
            this.btnSaveEmallSetting.UseVisualStyleBackColor = true;
            this.btnSaveEmallSetting.Click += new System.EventHandler(this.btnSaveEmallSetting_Click);
            // 
            // btntestemall
            // 
            this.btntestemall.Location = new System.Drawing.Point(491, 35);
            this.btntestemall.Name = "btntestemall";
            this.btntestemall.Size = new System.Drawing.Size(62, 23);
            this.btntestemall.TabIndex = 10;
            this.btntestemall.Text = "测试邮件";
            this.btntestemall.UseVisualStyleBackColor = true;
            this.btntestemall.Click += new System.EventHandler(this.btntestemall_Click);
            // 
            // cbxStartEmail
            // 
            this.cbxStartEmail.AutoSize = true;
            this.cbxStartEmail.Location = new System.Drawing.Point(491, 15);
            this.cbxStartEmail.Name = "cbxStartEmail";
            this.cbxStartEmail.Size = new System.Drawing.Size(72, 16);
            this.cbxStartEmail.TabIndex = 9;
            this.cbxStartEmail.Text = "启用报警";
            this.cbxStartEmail.UseVisualStyleBackColor = true;
            this.cbxStartEmail.Click += new System.EventHandler(this.cbxStartEmail_Click);
            // 
            // txtToPath
            // 
            this.txtToPath.Location = new System.Drawing.Point(331, 61);
            this.txtToPath.Name = "txtToPath";
            this.txtToPath.Size = new System.Drawing.Size(139, 21);
            this.txtToPath.TabIndex = 8;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(272, 65);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(65, 12);
            this.label12.TabIndex = 7;
            this.label12.Text = "收信地址：";
            // 
            // txtStmp
            // 
            this.txtStmp.Location = new System.Drawing.Point(73, 61);
            this.txtStmp.Name = "txtStmp";
            this.txtStmp.Size = new System.Drawing.Size(156, 21);
            this.txtStmp.TabIndex = 5;
            // 
            // txtMailPwd
            // 
            this.txtMailPwd.Location = new System.Drawing.Point(331, 21);
            this.txtMailPwd.Name = "txtMailPwd";
            this.txtMailPwd.PasswordChar = '*';
            this.txtMailPwd.Size = new System.Drawing.Size(139, 21);
            this.txtMailPwd.TabIndex = 4;
            this.txtMailPwd.UseSystemPasswordChar = true;
            // 
            // txtmailLogin
            // 
            this.txtmailLogin.Location = new System.Drawing.Point(73, 21);
            this.txtmailLogin.Name = "txtmailLogin";
            this.txtmailLogin.Size = new System.Drawing.Size(156, 21);
            this.txtmailLogin.TabIndex = 3;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(12, 64);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 12);
            this.label9.TabIndex = 2;
            this.label9.Text = "SMTP地址：";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(272, 25);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 12);
            this.label10.TabIndex = 1;
            this.label10.Text = "邮箱密码：";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(12, 24);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(65, 12);
            this.label11.TabIndex = 0;
            this.label11.Text = "邮箱帐号：";
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Controls.Add(this.btnTaskStartOrClose);
            this.groupBox4.Controls.Add(this.btnHelp);
            this.groupBox4.Controls.Add(this.btnAbout);
            this.groupBox4.Controls.Add(this.btnFastexe);
            this.groupBox4.Controls.Add(this.btnLookLog);
            this.groupBox4.Controls.Add(this.btncurrentSetting);
            this.groupBox4.Location = new System.Drawing.Point(3, 446);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(572, 54);
            this.groupBox4.TabIndex = 12;
            this.groupBox4.TabStop = false;
            // 
            // btnTaskStartOrClose
            // 
            this.btnTaskStartOrClose.Location = new System.Drawing.Point(21, 18);
            this.btnTaskStartOrClose.Name = "btnTaskStartOrClose";
            this.btnTaskStartOrClose.Size = new System.Drawing.Size(62, 23);
            this.btnTaskStartOrClose.TabIndex = 17;
            this.btnTaskStartOrClose.Text = "启用任务";
            this.btnTaskStartOrClose.UseVisualStyleBackColor = true;
            this.btnTaskStartOrClose.Click += new System.EventHandler(this.btnTaskStartOrClose_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(393, 18);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(62, 23);
            this.btnHelp.TabIndex = 16;
            this.btnHelp.Text = "帮助中心";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(582, 503);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "main";
            this.Text = "新网备份平台客户端";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.main_FormClosing);
            this.Load += new System.EventHandler(this.main_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtuserPwd;
        private System.Windows.Forms.TextBox txtuserName;
        private System.Windows.Forms.TextBox txtipPath;
        private System.Windows.Forms.ListView lsvBackPath;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cbxDayTime;
        private System.Windows.Forms.ComboBox cbxWeekTime;
        private System.Windows.Forms.CheckedListBox ckbWeek;
        private System.Windows.Forms.RadioButton rdbWeek;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtDay;
        private System.Windows.Forms.RadioButton rdbDay;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnAddPath;
        private System.Windows.Forms.Button btnBackdir;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtTimeOut;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.TextBox txtStmp;
        private System.Windows.Forms.TextBox txtMailPwd;
        private System.Windows.Forms.TextBox txtmailLogin;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtToPath;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Button btnFastexe;
        private System.Windows.Forms.CheckBox cbxStartEmail;
        private System.Windows.Forms.Button btnsaveSetting;
        private System.Windows.Forms.Button btntestconnection;
        private System.Windows.Forms.Button btnSaveEmallSetting;
        private System.Windows.Forms.Button btntestemall;
        private System.Windows.Forms.Button btndelPath;
        private System.Windows.Forms.Button btncurrentSetting;
        private System.Windows.Forms.Button btnLookLog;
        private System.Windows.Forms.Button btnAbout;
        private System.Windows.Forms.Button btnSavePlan;
        private System.Windows.Forms.Button btnSavePath;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button btnTaskStartOrClose;
        private System.Windows.Forms.Button btnHelp; 
    }
}
