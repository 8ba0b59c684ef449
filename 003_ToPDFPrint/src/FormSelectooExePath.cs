/*
 * Shows a small dialog for choosing the soffice.exe file. The Select button opens a file dialog
 * filtered to that file name and copies the chosen path into a read-only text box, which the
 * ooExePath property returns. OK closes the form with DialogResult.OK only when a path is present,
 * and Cancel closes it with DialogResult.Cancel.
 */
using Newtonsoft.Json;
using System;
using System.Windows.Forms;

namespace ToPDFPrint
{
    /// <summary>
    /// 選擇 OpenOffice 安裝路徑
    /// </summary>
    public class FormSelectooExePath : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Disabled in InitializeComponent, so only BtnSelect_Click can fill it.
        /// </summary>
        private TextBox txtooExePath;
        public FormSelectooExePath()
        {
            InitializeComponent();
        }
        private Button btnSelect;
        private Label lblPath;
        private OpenFileDialog openFileDialog1;
        private void BtnSelect_Click(object sender, EventArgs e)
        {
            // 選擇 soffice.exe
            openFileDialog1.Filter = "執行檔 (soffice.exe)|soffice.exe";
            // If the file dialog is cancelled, any path already chosen stays as it was.
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                txtooExePath.Text = openFileDialog1.FileName;
            }
        }
        /// <summary>
        /// Returns "" when nothing was chosen, so callers should read it only after the dialog
        /// returned OK.
        /// </summary>
        public string ooExePath
        {
            get { return txtooExePath.Text; }
        }
        private Button btnOK;
        private Button btnCancel;
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        private void BtnOK_Click(object sender, EventArgs e)
        {
            // Keeps the form open with a prompt until a file has been picked.
            if (txtooExePath.Text == "")
            {
                MessageBox.Show("請選擇檔案路徑");
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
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
            txtooExePath = new TextBox();
            btnSelect = new Button();
            lblPath = new Label();
            btnOK = new Button();
            btnCancel = new Button();
            openFileDialog1 = new OpenFileDialog();
            SuspendLayout();
            // 
            // txtooExePath
            // 
            txtooExePath.Enabled = false;
            txtooExePath.Location = new System.Drawing.Point(12, 27);
            txtooExePath.Name = "txtooExePath";
            txtooExePath.Size = new System.Drawing.Size(444, 22);
            txtooExePath.TabIndex = 0;
            // 
            // btnSelect
            // 
            btnSelect.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSelect.Location = new System.Drawing.Point(475, 25);
            btnSelect.Name = "btnSelect";
            btnSelect.Size = new System.Drawing.Size(85, 23);
            btnSelect.TabIndex = 1;
            btnSelect.Text = "選擇";
            btnSelect.UseVisualStyleBackColor = true;
            btnSelect.Click += BtnSelect_Click;
            // 
            // lblPath
            // 
            lblPath.AutoSize = true;
            lblPath.Location = new System.Drawing.Point(13, 9);
            lblPath.Name = "lblPath";
            lblPath.Size = new System.Drawing.Size(103, 12);
            lblPath.TabIndex = 2;
            lblPath.Text = "soffice.exe完整路徑";
            // 
            // btnOK
            // 
            btnOK.Location = new System.Drawing.Point(475, 63);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(85, 23);
            btnOK.TabIndex = 3;
            btnOK.Text = "完成";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += BtnOK_Click;
            // 
            // btnCancel
            // 
            btnCancel.Location = new System.Drawing.Point(371, 63);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(85, 23);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "取消";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += BtnCancel_Click;
            // 
            // openFileDialog1
            // 
            openFileDialog1.FileName = "openFileDialog1";
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(580, 98);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(lblPath);
            Controls.Add(btnSelect);
            Controls.Add(txtooExePath);
            Name = "FormSelectooExePath";
            Text = "選擇國家發展委員會ODF文件應用工具路徑";
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
