namespace SSAssistant
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.結束ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.label_processState = new System.Windows.Forms.Label();
            this.label_version = new System.Windows.Forms.Label();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.btnRestartSignServer = new System.Windows.Forms.Button();
            this.btnStartSignServer = new System.Windows.Forms.Button();
            this.btnStopSignServer = new System.Windows.Forms.Button();
            this.label_lastUpdateTime = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pnlUpdateInfo = new System.Windows.Forms.Panel();
            this.label_updateInfo = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.功能ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.開啟程式所在目錄ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.檢視LogLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.匯出紀錄EToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.結束XToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.設定ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.偏好設定ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.關於AToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnTEST = new System.Windows.Forms.Button();
            this.contextMenuStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.pnlUpdateInfo.SuspendLayout();
            this.panel2.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.BackColor = System.Drawing.SystemColors.Window;
            this.textBox1.Location = new System.Drawing.Point(12, 160);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(358, 103);
            this.textBox1.TabIndex = 15;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIcon1.BalloonTipText = "提示文字";
            this.notifyIcon1.BalloonTipTitle = "提示標題";
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "安鈦簽章元件管理程式";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.結束ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(99, 26);
            // 
            // 結束ToolStripMenuItem
            // 
            this.結束ToolStripMenuItem.Name = "結束ToolStripMenuItem";
            this.結束ToolStripMenuItem.Size = new System.Drawing.Size(98, 22);
            this.結束ToolStripMenuItem.Text = "結束";
            this.結束ToolStripMenuItem.Click += new System.EventHandler(this.結束ToolStripMenuItem_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.Enabled = false;
            this.btnUpdate.Font = new System.Drawing.Font("微軟正黑體", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.btnUpdate.Location = new System.Drawing.Point(2, 109);
            this.btnUpdate.Margin = new System.Windows.Forms.Padding(4);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(89, 34);
            this.btnUpdate.TabIndex = 12;
            this.btnUpdate.Text = "更新";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Visible = false;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // label_processState
            // 
            this.label_processState.AutoSize = true;
            this.label_processState.Font = new System.Drawing.Font("微軟正黑體", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.label_processState.Location = new System.Drawing.Point(52, 22);
            this.label_processState.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label_processState.Name = "label_processState";
            this.label_processState.Size = new System.Drawing.Size(44, 17);
            this.label_processState.TabIndex = 2;
            this.label_processState.Text = "[狀態]";
            this.label_processState.TextChanged += new System.EventHandler(this.label_processState_TextChanged);
            // 
            // label_version
            // 
            this.label_version.AutoSize = true;
            this.label_version.Font = new System.Drawing.Font("微軟正黑體", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.label_version.Location = new System.Drawing.Point(52, 47);
            this.label_version.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label_version.Name = "label_version";
            this.label_version.Size = new System.Drawing.Size(44, 17);
            this.label_version.TabIndex = 4;
            this.label_version.Text = "[版本]";
            // 
            // timer
            // 
            this.timer.Interval = 2000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // btnRestartSignServer
            // 
            this.btnRestartSignServer.Font = new System.Drawing.Font("微軟正黑體", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.btnRestartSignServer.Location = new System.Drawing.Point(2, 4);
            this.btnRestartSignServer.Margin = new System.Windows.Forms.Padding(2);
            this.btnRestartSignServer.Name = "btnRestartSignServer";
            this.btnRestartSignServer.Size = new System.Drawing.Size(89, 34);
            this.btnRestartSignServer.TabIndex = 9;
            this.btnRestartSignServer.Text = "重啟簽章元件";
            this.btnRestartSignServer.UseVisualStyleBackColor = true;
            this.btnRestartSignServer.Click += new System.EventHandler(this.btnRestartSignServer_Click);
            // 
            // btnStartSignServer
            // 
            this.btnStartSignServer.Font = new System.Drawing.Font("微軟正黑體", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.btnStartSignServer.Location = new System.Drawing.Point(2, 39);
            this.btnStartSignServer.Margin = new System.Windows.Forms.Padding(2);
            this.btnStartSignServer.Name = "btnStartSignServer";
            this.btnStartSignServer.Size = new System.Drawing.Size(89, 34);
            this.btnStartSignServer.TabIndex = 10;
            this.btnStartSignServer.Text = "啟動簽章元件";
            this.btnStartSignServer.UseVisualStyleBackColor = true;
            this.btnStartSignServer.Click += new System.EventHandler(this.btnStartSignServer_Click);
            // 
            // btnStopSignServer
            // 
            this.btnStopSignServer.Font = new System.Drawing.Font("微軟正黑體", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.btnStopSignServer.Location = new System.Drawing.Point(2, 74);
            this.btnStopSignServer.Margin = new System.Windows.Forms.Padding(2);
            this.btnStopSignServer.Name = "btnStopSignServer";
            this.btnStopSignServer.Size = new System.Drawing.Size(89, 34);
            this.btnStopSignServer.TabIndex = 11;
            this.btnStopSignServer.Text = "停止簽章元件";
            this.btnStopSignServer.UseVisualStyleBackColor = true;
            this.btnStopSignServer.Click += new System.EventHandler(this.btnStopSignServer_Click);
            // 
            // label_lastUpdateTime
            // 
            this.label_lastUpdateTime.AutoSize = true;
            this.label_lastUpdateTime.Font = new System.Drawing.Font("微軟正黑體", 8F, System.Drawing.FontStyle.Bold);
            this.label_lastUpdateTime.ForeColor = System.Drawing.Color.DimGray;
            this.label_lastUpdateTime.Location = new System.Drawing.Point(75, 26);
            this.label_lastUpdateTime.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label_lastUpdateTime.Name = "label_lastUpdateTime";
            this.label_lastUpdateTime.Size = new System.Drawing.Size(37, 15);
            this.label_lastUpdateTime.TabIndex = 7;
            this.label_lastUpdateTime.Text = "[時間]";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.pnlUpdateInfo);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label_processState);
            this.groupBox1.Controls.Add(this.label_version);
            this.groupBox1.Font = new System.Drawing.Font("微軟正黑體", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.groupBox1.Location = new System.Drawing.Point(12, 31);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(358, 123);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "簽章元件";
            // 
            // pnlUpdateInfo
            // 
            this.pnlUpdateInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlUpdateInfo.Controls.Add(this.label_updateInfo);
            this.pnlUpdateInfo.Controls.Add(this.label3);
            this.pnlUpdateInfo.Controls.Add(this.label_lastUpdateTime);
            this.pnlUpdateInfo.Location = new System.Drawing.Point(6, 66);
            this.pnlUpdateInfo.Name = "pnlUpdateInfo";
            this.pnlUpdateInfo.Size = new System.Drawing.Size(346, 51);
            this.pnlUpdateInfo.TabIndex = 8;
            this.pnlUpdateInfo.Visible = false;
            // 
            // label_updateInfo
            // 
            this.label_updateInfo.AutoSize = true;
            this.label_updateInfo.Font = new System.Drawing.Font("微軟正黑體", 10F, System.Drawing.FontStyle.Bold);
            this.label_updateInfo.ForeColor = System.Drawing.Color.DimGray;
            this.label_updateInfo.Location = new System.Drawing.Point(75, 6);
            this.label_updateInfo.Name = "label_updateInfo";
            this.label_updateInfo.Size = new System.Drawing.Size(74, 18);
            this.label_updateInfo.TabIndex = 6;
            this.label_updateInfo.Text = "[更新資訊]";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("微軟正黑體", 10F);
            this.label3.Location = new System.Drawing.Point(5, 6);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 18);
            this.label3.TabIndex = 5;
            this.label3.Text = "更新資訊:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微軟正黑體", 10F);
            this.label1.Location = new System.Drawing.Point(11, 22);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 18);
            this.label1.TabIndex = 1;
            this.label1.Text = "狀態:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("微軟正黑體", 10F);
            this.label2.Location = new System.Drawing.Point(11, 47);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 18);
            this.label2.TabIndex = 3;
            this.label2.Text = "版本:";
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.btnTEST);
            this.panel2.Controls.Add(this.btnUpdate);
            this.panel2.Controls.Add(this.btnStopSignServer);
            this.panel2.Controls.Add(this.btnStartSignServer);
            this.panel2.Controls.Add(this.btnRestartSignServer);
            this.panel2.Location = new System.Drawing.Point(376, 31);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(94, 232);
            this.panel2.TabIndex = 8;
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.SystemColors.Window;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.功能ToolStripMenuItem,
            this.設定ToolStripMenuItem,
            this.關於AToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.menuStrip1.Size = new System.Drawing.Size(482, 24);
            this.menuStrip1.TabIndex = 16;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // 功能ToolStripMenuItem
            // 
            this.功能ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.開啟程式所在目錄ToolStripMenuItem,
            this.檢視LogLToolStripMenuItem,
            this.匯出紀錄EToolStripMenuItem,
            this.toolStripSeparator1,
            this.結束XToolStripMenuItem});
            this.功能ToolStripMenuItem.Name = "功能ToolStripMenuItem";
            this.功能ToolStripMenuItem.Size = new System.Drawing.Size(66, 20);
            this.功能ToolStripMenuItem.Text = "選單 (&M)";
            // 
            // 開啟程式所在目錄ToolStripMenuItem
            // 
            this.開啟程式所在目錄ToolStripMenuItem.Name = "開啟程式所在目錄ToolStripMenuItem";
            this.開啟程式所在目錄ToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.開啟程式所在目錄ToolStripMenuItem.Text = "開啟程式所在目錄";
            this.開啟程式所在目錄ToolStripMenuItem.Click += new System.EventHandler(this.開啟程式所在目錄ToolStripMenuItem_Click);
            // 
            // 檢視LogLToolStripMenuItem
            // 
            this.檢視LogLToolStripMenuItem.Name = "檢視LogLToolStripMenuItem";
            this.檢視LogLToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.檢視LogLToolStripMenuItem.Text = "檢視簽章元件 Log (&L)";
            this.檢視LogLToolStripMenuItem.ToolTipText = "檢視簽章元件 log";
            this.檢視LogLToolStripMenuItem.Click += new System.EventHandler(this.檢視LogLToolStripMenuItem_Click);
            // 
            // 匯出紀錄EToolStripMenuItem
            // 
            this.匯出紀錄EToolStripMenuItem.Name = "匯出紀錄EToolStripMenuItem";
            this.匯出紀錄EToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.匯出紀錄EToolStripMenuItem.Text = "匯出紀錄 (&E)";
            this.匯出紀錄EToolStripMenuItem.ToolTipText = "匯出簽章元件管理程式紀錄";
            this.匯出紀錄EToolStripMenuItem.Click += new System.EventHandler(this.匯出紀錄EToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(185, 6);
            // 
            // 結束XToolStripMenuItem
            // 
            this.結束XToolStripMenuItem.Name = "結束XToolStripMenuItem";
            this.結束XToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.結束XToolStripMenuItem.Text = "結束(&X)";
            this.結束XToolStripMenuItem.Click += new System.EventHandler(this.結束XToolStripMenuItem_Click);
            // 
            // 設定ToolStripMenuItem
            // 
            this.設定ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.偏好設定ToolStripMenuItem});
            this.設定ToolStripMenuItem.Name = "設定ToolStripMenuItem";
            this.設定ToolStripMenuItem.Size = new System.Drawing.Size(58, 20);
            this.設定ToolStripMenuItem.Text = "設定(&S)";
            // 
            // 偏好設定ToolStripMenuItem
            // 
            this.偏好設定ToolStripMenuItem.Name = "偏好設定ToolStripMenuItem";
            this.偏好設定ToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.偏好設定ToolStripMenuItem.Text = "偏好設定(&P)";
            this.偏好設定ToolStripMenuItem.Click += new System.EventHandler(this.偏好設定ToolStripMenuItem_Click);
            // 
            // 關於AToolStripMenuItem
            // 
            this.關於AToolStripMenuItem.Name = "關於AToolStripMenuItem";
            this.關於AToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.關於AToolStripMenuItem.Text = "關於(&A)";
            this.關於AToolStripMenuItem.Click += new System.EventHandler(this.關於AToolStripMenuItem_Click);
            // 
            // btnTEST
            // 
            this.btnTEST.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTEST.Font = new System.Drawing.Font("微軟正黑體", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.btnTEST.Location = new System.Drawing.Point(1, 194);
            this.btnTEST.Margin = new System.Windows.Forms.Padding(4);
            this.btnTEST.Name = "btnTEST";
            this.btnTEST.Size = new System.Drawing.Size(89, 34);
            this.btnTEST.TabIndex = 13;
            this.btnTEST.Text = "TEST";
            this.btnTEST.UseVisualStyleBackColor = true;
            this.btnTEST.Click += new System.EventHandler(this.btnTEST_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(482, 275);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.panel2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(498, 314);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "安鈦簽章元件管理程式";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.contextMenuStrip1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.pnlUpdateInfo.ResumeLayout(false);
            this.pnlUpdateInfo.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.Label label_processState;
        private System.Windows.Forms.Label label_version;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Button btnRestartSignServer;
        private System.Windows.Forms.Button btnStartSignServer;
        private System.Windows.Forms.Button btnStopSignServer;
        private System.Windows.Forms.Label label_lastUpdateTime;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label_updateInfo;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 結束ToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 功能ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem 關於AToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 開啟程式所在目錄ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 檢視LogLToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 結束XToolStripMenuItem;
        private System.Windows.Forms.Panel pnlUpdateInfo;
        private System.Windows.Forms.ToolStripMenuItem 匯出紀錄EToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 設定ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 偏好設定ToolStripMenuItem;
        private System.Windows.Forms.Button btnTEST;
    }
}
