namespace BandwidthGuard
{
    partial class FormSettings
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSettings));
            this.cbDisplaySystemInChart = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cbIsAlarm = new System.Windows.Forms.CheckBox();
            this.lblAlarmAmount = new System.Windows.Forms.Label();
            this.lblFlowAmount = new System.Windows.Forms.Label();
            this.tbFlowAmount = new System.Windows.Forms.TextBox();
            this.tbAlarmAmount = new System.Windows.Forms.TextBox();
            this.cmbFlowAmountUnit = new System.Windows.Forms.ComboBox();
            this.cmbAlarmAmountUnit = new System.Windows.Forms.ComboBox();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.cbAutoUpdate = new System.Windows.Forms.CheckBox();
            this.cbNotifyStatement = new System.Windows.Forms.CheckBox();
            this.lblAccountBeginDate = new System.Windows.Forms.Label();
            this.cmbAccountBeginDate = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cbDisplaySystemInChart
            // 
            this.cbDisplaySystemInChart.AutoSize = true;
            this.cbDisplaySystemInChart.Location = new System.Drawing.Point(12, 91);
            this.cbDisplaySystemInChart.Name = "cbDisplaySystemInChart";
            this.cbDisplaySystemInChart.Size = new System.Drawing.Size(182, 18);
            this.cbDisplaySystemInChart.TabIndex = 0;
            this.cbDisplaySystemInChart.Text = "是否在统计图中显示系统进程";
            this.cbDisplaySystemInChart.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(125, 393);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 8;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(205, 393);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cbIsAlarm
            // 
            this.cbIsAlarm.AutoSize = true;
            this.cbIsAlarm.Location = new System.Drawing.Point(12, 211);
            this.cbIsAlarm.Name = "cbIsAlarm";
            this.cbIsAlarm.Size = new System.Drawing.Size(122, 18);
            this.cbIsAlarm.TabIndex = 1;
            this.cbIsAlarm.Text = "是否启用流量报警";
            this.cbIsAlarm.UseVisualStyleBackColor = true;
            this.cbIsAlarm.CheckedChanged += new System.EventHandler(this.cbIsAlarm_CheckedChanged);
            // 
            // lblAlarmAmount
            // 
            this.lblAlarmAmount.AutoSize = true;
            this.lblAlarmAmount.Enabled = false;
            this.lblAlarmAmount.Location = new System.Drawing.Point(28, 290);
            this.lblAlarmAmount.Name = "lblAlarmAmount";
            this.lblAlarmAmount.Size = new System.Drawing.Size(67, 14);
            this.lblAlarmAmount.TabIndex = 5;
            this.lblAlarmAmount.Text = "报警流量：";
            // 
            // lblFlowAmount
            // 
            this.lblFlowAmount.AutoSize = true;
            this.lblFlowAmount.Enabled = false;
            this.lblFlowAmount.Location = new System.Drawing.Point(28, 238);
            this.lblFlowAmount.Name = "lblFlowAmount";
            this.lblFlowAmount.Size = new System.Drawing.Size(67, 14);
            this.lblFlowAmount.TabIndex = 2;
            this.lblFlowAmount.Text = "流量额度：";
            // 
            // tbFlowAmount
            // 
            this.tbFlowAmount.Enabled = false;
            this.tbFlowAmount.Location = new System.Drawing.Point(33, 260);
            this.tbFlowAmount.Name = "tbFlowAmount";
            this.tbFlowAmount.Size = new System.Drawing.Size(75, 22);
            this.tbFlowAmount.TabIndex = 3;
            // 
            // tbAlarmAmount
            // 
            this.tbAlarmAmount.Enabled = false;
            this.tbAlarmAmount.Location = new System.Drawing.Point(33, 311);
            this.tbAlarmAmount.Name = "tbAlarmAmount";
            this.tbAlarmAmount.Size = new System.Drawing.Size(75, 22);
            this.tbAlarmAmount.TabIndex = 6;
            // 
            // cmbFlowAmountUnit
            // 
            this.cmbFlowAmountUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFlowAmountUnit.Enabled = false;
            this.cmbFlowAmountUnit.FormattingEnabled = true;
            this.cmbFlowAmountUnit.Location = new System.Drawing.Point(114, 260);
            this.cmbFlowAmountUnit.Name = "cmbFlowAmountUnit";
            this.cmbFlowAmountUnit.Size = new System.Drawing.Size(49, 22);
            this.cmbFlowAmountUnit.TabIndex = 4;
            // 
            // cmbAlarmAmountUnit
            // 
            this.cmbAlarmAmountUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAlarmAmountUnit.Enabled = false;
            this.cmbAlarmAmountUnit.FormattingEnabled = true;
            this.cmbAlarmAmountUnit.Location = new System.Drawing.Point(114, 311);
            this.cmbAlarmAmountUnit.Name = "cmbAlarmAmountUnit";
            this.cmbAlarmAmountUnit.Size = new System.Drawing.Size(49, 22);
            this.cmbAlarmAmountUnit.TabIndex = 7;
            // 
            // lblLanguage
            // 
            this.lblLanguage.AutoSize = true;
            this.lblLanguage.Location = new System.Drawing.Point(13, 13);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Size = new System.Drawing.Size(102, 14);
            this.lblLanguage.TabIndex = 10;
            this.lblLanguage.Text = "Select Language:";
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguage.FormattingEnabled = true;
            this.cmbLanguage.Location = new System.Drawing.Point(12, 30);
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.Size = new System.Drawing.Size(380, 22);
            this.cmbLanguage.TabIndex = 11;
            // 
            // cbAutoUpdate
            // 
            this.cbAutoUpdate.AutoSize = true;
            this.cbAutoUpdate.Location = new System.Drawing.Point(12, 67);
            this.cbAutoUpdate.Name = "cbAutoUpdate";
            this.cbAutoUpdate.Size = new System.Drawing.Size(98, 18);
            this.cbAutoUpdate.TabIndex = 12;
            this.cbAutoUpdate.Text = "是否自动更新";
            this.cbAutoUpdate.UseVisualStyleBackColor = true;
            // 
            // cbNotifyStatement
            // 
            this.cbNotifyStatement.AutoSize = true;
            this.cbNotifyStatement.Location = new System.Drawing.Point(12, 348);
            this.cbNotifyStatement.Name = "cbNotifyStatement";
            this.cbNotifyStatement.Size = new System.Drawing.Size(146, 18);
            this.cbNotifyStatement.TabIndex = 13;
            this.cbNotifyStatement.Text = "是否通知下月电子报表";
            this.cbNotifyStatement.UseVisualStyleBackColor = true;
            // 
            // lblAccountBeginDate
            // 
            this.lblAccountBeginDate.AutoSize = true;
            this.lblAccountBeginDate.Location = new System.Drawing.Point(9, 139);
            this.lblAccountBeginDate.Name = "lblAccountBeginDate";
            this.lblAccountBeginDate.Size = new System.Drawing.Size(115, 14);
            this.lblAccountBeginDate.TabIndex = 14;
            this.lblAccountBeginDate.Text = "每月账单开始日期：";
            // 
            // cmbAccountBeginDate
            // 
            this.cmbAccountBeginDate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAccountBeginDate.FormattingEnabled = true;
            this.cmbAccountBeginDate.Location = new System.Drawing.Point(12, 160);
            this.cmbAccountBeginDate.Name = "cmbAccountBeginDate";
            this.cmbAccountBeginDate.Size = new System.Drawing.Size(96, 22);
            this.cmbAccountBeginDate.TabIndex = 15;
            // 
            // FormSettings
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(404, 428);
            this.Controls.Add(this.cmbAccountBeginDate);
            this.Controls.Add(this.lblAccountBeginDate);
            this.Controls.Add(this.cbNotifyStatement);
            this.Controls.Add(this.cbAutoUpdate);
            this.Controls.Add(this.cmbLanguage);
            this.Controls.Add(this.lblLanguage);
            this.Controls.Add(this.cmbAlarmAmountUnit);
            this.Controls.Add(this.cmbFlowAmountUnit);
            this.Controls.Add(this.tbAlarmAmount);
            this.Controls.Add(this.tbFlowAmount);
            this.Controls.Add(this.lblFlowAmount);
            this.Controls.Add(this.lblAlarmAmount);
            this.Controls.Add(this.cbIsAlarm);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.cbDisplaySystemInChart);
            this.Font = new System.Drawing.Font("Tahoma", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Settings";
            this.Load += new System.EventHandler(this.FormSettings_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox cbDisplaySystemInChart;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox cbIsAlarm;
        private System.Windows.Forms.Label lblAlarmAmount;
        private System.Windows.Forms.Label lblFlowAmount;
        private System.Windows.Forms.TextBox tbFlowAmount;
        private System.Windows.Forms.TextBox tbAlarmAmount;
        private System.Windows.Forms.ComboBox cmbFlowAmountUnit;
        private System.Windows.Forms.ComboBox cmbAlarmAmountUnit;
        private System.Windows.Forms.Label lblLanguage;
        private System.Windows.Forms.ComboBox cmbLanguage;
        private System.Windows.Forms.CheckBox cbAutoUpdate;
        private System.Windows.Forms.CheckBox cbNotifyStatement;
        private System.Windows.Forms.Label lblAccountBeginDate;
        private System.Windows.Forms.ComboBox cmbAccountBeginDate;
    }
}
