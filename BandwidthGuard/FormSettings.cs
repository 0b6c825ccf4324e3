/*
 * Settings dialog that copies values from a Config object and a shareware info object into its
 * controls on load, then validates them and writes them back when OK is clicked. The load handler
 * first fills every list: languages, days 1–31, hours 0–23, minutes in steps of five, and MB/GB
 * units. Only then does it select indices from the config, so filling must come first. The OK
 * handler rejects non-integer amounts and asks for confirmation before period counting changes,
 * clearing the period data through the hide form. Setting DialogResult to None keeps the dialog
 * open whenever a check fails or the user declines.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace BandwidthGuard
{
    public class FormSettings : Form
    {
        /// <summary>
        /// Shared settings object, changed in place and only by btnOk_Click, so Cancel leaves it
        /// untouched.
        /// </summary>
        Config _config;
        /// <summary>
        /// Holds the auto-update flag as the string "1" or "0"; it is written to storage through
        /// SaveReg.
        /// </summary>
        JcControl.CucuShareware2 _shareware;
        /// <summary>
        /// Used only to clear the period database when the period settings change.
        /// </summary>
        FormHide _formHide;

        private System.ComponentModel.IContainer components = null;
        private CheckBox cbDisplaySystemInChart;
        private Button btnOk;
        private Button btnCancel;
        private CheckBox cbIsAlarm;
        private Label lblAlarmAmount;
        private Label lblFlowAmount;
        private TextBox tbFlowAmount;
        private TextBox tbAlarmAmount;
        private ComboBox cmbFlowAmountUnit;
        private ComboBox cmbAlarmAmountUnit;
        private Label lblLanguage;
        private ComboBox cmbLanguage;
        private CheckBox cbAutoUpdate;
        private CheckBox cbNotifyStatement;
        private Label lblAccountBeginDate;
        private ComboBox cmbAccountBeginDate;
        private ComboBox cmbBeginHour;
        private ComboBox cmbBeginMinute;
        private ComboBox cmbEndHour;
        private ComboBox cmbEndMinute;
        private Label label1;
        private Label label2;
        private Label label3;
        private CheckBox cbOnlyPeriod;

        /// <summary>
        /// The three references are only stored here, and Load and the OK handler read them later.
        /// </summary>
        public FormSettings(Config config, JcControl.CucuShareware2 shareware,FormHide formHide)
        {
            InitializeComponent();
            _config=config;
            _shareware=shareware;
            _formHide = formHide;
        }

        /// <summary>
        /// Texts are set, then lists are filled, then values are selected; selecting before filling
        /// would fail on empty lists.
        /// </summary>
        private void FormSettings_Load(object sender, EventArgs e)
        {
            LoadString();

            cmbLanguage.Items.Clear();
            foreach (string s in JcControl.JcLang.GetLanguages())
                cmbLanguage.Items.Add(s);
            cmbLanguage.SelectedItem=_config.Language;
            
            FillAccountBeginDate();
            FillPeriod();

            FillUnit(cmbFlowAmountUnit);
            FillUnit(cmbAlarmAmountUnit);

            // Any stored value other than "1" shows as unchecked.
            cbAutoUpdate.Checked = _shareware.Info.AutoUpdate == "1";
            cbDisplaySystemInChart.Checked=_config.DisplaySystemInChart;
            // The account date is a 1-based day of the month, so day 15 maps to index 14.
            cmbAccountBeginDate.SelectedIndex = _config.AccountBeginDate - 1;
            // The designer leaves this box unchecked with the time lists disabled. Checking it
            // here fires cbOnlyPeriod_CheckedChanged, which enables them, so the two stay in step.
            cbOnlyPeriod.Checked=_config.OnlyPeriod;
            cmbBeginHour.SelectedIndex=_config.BeginHour;
            // Minutes are stored as real minutes, and the index is minutes/5. For example, 35
            // gives index 7, which shows "35".
            cmbBeginMinute.SelectedIndex=_config.BeginMinute/5;
            cmbEndHour.SelectedIndex=_config.EndHour;
            cmbEndMinute.SelectedIndex=_config.EndMinute/5;
            cbIsAlarm.Checked = _config.IsAlarm;
            tbFlowAmount.Text = _config.FlowAmount.ToString();
            // The enum's numeric value is used as the index, which matches FillUnit's order of MB
            // then GB.
            cmbFlowAmountUnit.SelectedIndex = (int)_config.FlowAmountUnit;
            tbAlarmAmount.Text = _config.AlarmAmount.ToString();
            cmbAlarmAmountUnit.SelectedIndex = (int)_config.AlarmAmountUnit;
            cbNotifyStatement.Checked = _config.NotifyStatement;
        }

        /// <summary>
        /// Enables the quota and alarm inputs only while alarms are on.
        /// </summary>
        private void cbIsAlarm_CheckedChanged(object sender, EventArgs e)
        {
            lblFlowAmount.Enabled=cbIsAlarm.Checked;
            tbFlowAmount.Enabled=cbIsAlarm.Checked;
            cmbFlowAmountUnit.Enabled=cbIsAlarm.Checked;
            lblAlarmAmount.Enabled=cbIsAlarm.Checked;
            tbAlarmAmount.Enabled=cbIsAlarm.Checked;
            cmbAlarmAmountUnit.Enabled=cbIsAlarm.Checked;
        }

        /// <summary>
        /// Enables the four time lists only while counting is limited to a period.
        /// </summary>
        private void cbOnlyPeriod_CheckedChanged(object sender, EventArgs e)
        {
            cmbBeginHour.Enabled=cbOnlyPeriod.Checked;
            cmbBeginMinute.Enabled = cbOnlyPeriod.Checked;
            cmbEndHour.Enabled = cbOnlyPeriod.Checked;
            cmbEndMinute.Enabled = cbOnlyPeriod.Checked;
        }

        /// <summary>
        /// btnOk has DialogResult OK, so the dialog closes after this handler unless a branch
        /// resets the result to None.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            int temp;
            // The parsed value is discarded and parsed again on write. "1.5", an empty box or a
            // number outside int range is rejected.
            if (!int.TryParse(tbFlowAmount.Text,out temp))
            {
                MessageBox.Show(JcControl.JcLang.GetString("FormSettings.FlowAmountMustBeInteger"));
                this.DialogResult = DialogResult.None;
                tbFlowAmount.Focus();
                return;
            }
            if (!int.TryParse(tbAlarmAmount.Text, out temp))
            {
                MessageBox.Show(JcControl.JcLang.GetString("FormSettings.AlarmAmountMustBeInteger"));
                this.DialogResult = DialogResult.None;
                tbAlarmAmount.Focus();
                return;
            }

            //是否仅计算指定时间段流量
            if(cbOnlyPeriod.Checked&&!_config.OnlyPeriod)
            {
                // Turning period-only counting on needs confirmation. OK clears the stored period
                // data before any setting is written, and Cancel returns with nothing changed.
                if (MessageBox.Show(JcControl.JcLang.GetString("FormSettings.OnlyPeriodHint"), "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    _formHide.ClearPeriodDb();
                }
                else
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }
            else if (_config.OnlyPeriod && !cbOnlyPeriod.Checked)
            {
                if (MessageBox.Show(JcControl.JcLang.GetString("FormSettings.NotOnlyPeriodHint"), "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    _formHide.ClearPeriodDb();
                }
                else
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }
            else if (cmbBeginHour.SelectedIndex != _config.BeginHour ||
                cmbBeginMinute.SelectedIndex * 5 != _config.BeginMinute ||
                cmbEndHour.SelectedIndex != _config.EndHour ||
                cmbEndMinute.SelectedIndex * 5 != _config.EndMinute)
            {
                if (MessageBox.Show(JcControl.JcLang.GetString("FormSettings.PeriodChangeHint"), "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    _formHide.ClearPeriodDb();
                }
                else
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }

            // Writing starts only after every check and prompt above has passed.
            _config.Language = cmbLanguage.SelectedItem.ToString();
            _shareware.Info.AutoUpdate = cbAutoUpdate.Checked ? "1" : "0";
            // The auto-update flag is saved at once, while _config is only updated in memory here.
            _shareware.SaveReg();
            _config.DisplaySystemInChart=cbDisplaySystemInChart.Checked;
            _config.AccountBeginDate=cmbAccountBeginDate.SelectedIndex+1;
            _config.OnlyPeriod=cbOnlyPeriod.Checked;
            _config.BeginHour=cmbBeginHour.SelectedIndex;
            // This reverses the load mapping: index 7 becomes 35 minutes.
            _config.BeginMinute=cmbBeginMinute.SelectedIndex*5;
            _config.EndHour=cmbEndHour.SelectedIndex;
            _config.EndMinute=cmbEndMinute.SelectedIndex*5;
            _config.IsAlarm = cbIsAlarm.Checked;
            // int.Parse cannot fail here because the same text passed TryParse above.
            _config.FlowAmount = int.Parse(tbFlowAmount.Text);
            _config.FlowAmountUnit = (FlowUnit)cmbFlowAmountUnit.SelectedIndex;
            _config.AlarmAmount = int.Parse(tbAlarmAmount.Text);
            _config.AlarmAmountUnit = (FlowUnit)cmbAlarmAmountUnit.SelectedIndex;
            _config.NotifyStatement = cbNotifyStatement.Checked;
        }

        /// <summary>
        /// Adds the days 1 to 31 as ints, so an item's index is its day minus one.
        /// </summary>
        private void FillAccountBeginDate()
        {
            cmbAccountBeginDate.Items.Clear();
            for (int i = 1; i <= 31; i++)
                cmbAccountBeginDate.Items.Add(i);
            cmbAccountBeginDate.SelectedIndex = 0;
        }

        /// <summary>
        /// Adds 24 hour items and 12 minute items (00, 05 … 55), formatted with two digits. The
        /// default index 0 is replaced by Load.
        /// </summary>
        private void FillPeriod()
        {
            cmbBeginHour.Items.Clear();
            cmbBeginMinute.Items.Clear();
            cmbEndHour.Items.Clear();
            cmbEndMinute.Items.Clear();
            for (int i = 0; i <= 23; i++)
            {
                cmbBeginHour.Items.Add(i.ToString("00"));
                cmbEndHour.Items.Add(i.ToString("00"));
            }
            for (int i = 0; i < 60; i += 5)
            {
                cmbBeginMinute.Items.Add(i.ToString("00"));
                cmbEndMinute.Items.Add(i.ToString("00"));
            }
            cmbBeginHour.SelectedIndex = 0;
            cmbBeginMinute.SelectedIndex = 0;
            cmbEndHour.SelectedIndex = 0;
            cmbEndMinute.SelectedIndex = 0;
        }

        /// <summary>
        /// MB is index 0 and GB is index 1. The GB default is replaced by Load.
        /// </summary>
        private void FillUnit(ComboBox cmb)
        {
            cmb.Items.Clear();
            cmb.Items.Add(FlowUnit.MB);
            cmb.Items.Add(FlowUnit.GB);
            cmb.SelectedIndex = 1;
        }

        /// <summary>
        /// Replaces the designer texts with strings looked up by
        /// "FormSettings.&lt;control&gt;.Text" keys; the separator labels keep their fixed ":" and
        /// "-".
        /// </summary>
        private void LoadString()
        {
            this.Text = JcControl.JcLang.GetString("FormSettings.Text");
            lblLanguage.Text = JcControl.JcLang.GetString("FormSettings.lblLanguage.Text");
            cbAutoUpdate.Text = JcControl.JcLang.GetString("FormSettings.cbAutoUpdate.Text");
            cbDisplaySystemInChart.Text = JcControl.JcLang.GetString("FormSettings.cbDisplaySystemInChart.Text");
            lblAccountBeginDate.Text = JcControl.JcLang.GetString("FormSettings.lblAccountBeginDate.Text");
            cbIsAlarm.Text = JcControl.JcLang.GetString("FormSettings.cbIsAlarm.Text");
            cbOnlyPeriod.Text = JcControl.JcLang.GetString("FormSettings.cbOnlyPeriod.Text");
            lblFlowAmount.Text = JcControl.JcLang.GetString("FormSettings.lblFlowAmount.Text");
            lblAlarmAmount.Text = JcControl.JcLang.GetString("FormSettings.lblAlarmAmount.Text");
            cbNotifyStatement.Text = JcControl.JcLang.GetString("FormSettings.cbNotifyStatement.Text");
            btnOk.Text = JcControl.JcLang.GetString("FormSettings.btnOk.Text");
            btnCancel.Text = JcControl.JcLang.GetString("FormSettings.btnCancel.Text");
        }

        /// <summary>
        /// Disposes designer components along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: OK and Cancel are also the Accept and Cancel buttons for Enter and Esc,
        /// and the alarm and period controls start disabled.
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
            this.cmbBeginHour = new System.Windows.Forms.ComboBox();
            this.cmbBeginMinute = new System.Windows.Forms.ComboBox();
            this.cmbEndHour = new System.Windows.Forms.ComboBox();
            this.cmbEndMinute = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cbOnlyPeriod = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cbDisplaySystemInChart
            // 
            this.cbDisplaySystemInChart.AutoSize = true;
            this.cbDisplaySystemInChart.Location = new System.Drawing.Point(12, 91);
            this.cbDisplaySystemInChart.Name = "cbDisplaySystemInChart";
            this.cbDisplaySystemInChart.Size = new System.Drawing.Size(182, 18);
            this.cbDisplaySystemInChart.TabIndex = 3;
            this.cbDisplaySystemInChart.Text = "是否在统计图中显示系统进程";
            this.cbDisplaySystemInChart.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(125, 448);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 22;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(205, 448);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 23;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cbIsAlarm
            // 
            this.cbIsAlarm.AutoSize = true;
            this.cbIsAlarm.Location = new System.Drawing.Point(12, 272);
            this.cbIsAlarm.Name = "cbIsAlarm";
            this.cbIsAlarm.Size = new System.Drawing.Size(122, 18);
            this.cbIsAlarm.TabIndex = 14;
            this.cbIsAlarm.Text = "是否启用流量报警";
            this.cbIsAlarm.UseVisualStyleBackColor = true;
            this.cbIsAlarm.CheckedChanged += new System.EventHandler(this.cbIsAlarm_CheckedChanged);
            // 
            // lblAlarmAmount
            // 
            this.lblAlarmAmount.AutoSize = true;
            this.lblAlarmAmount.Enabled = false;
            this.lblAlarmAmount.Location = new System.Drawing.Point(28, 351);
            this.lblAlarmAmount.Name = "lblAlarmAmount";
            this.lblAlarmAmount.Size = new System.Drawing.Size(67, 14);
            this.lblAlarmAmount.TabIndex = 18;
            this.lblAlarmAmount.Text = "报警流量：";
            // 
            // lblFlowAmount
            // 
            this.lblFlowAmount.AutoSize = true;
            this.lblFlowAmount.Enabled = false;
            this.lblFlowAmount.Location = new System.Drawing.Point(28, 299);
            this.lblFlowAmount.Name = "lblFlowAmount";
            this.lblFlowAmount.Size = new System.Drawing.Size(67, 14);
            this.lblFlowAmount.TabIndex = 15;
            this.lblFlowAmount.Text = "流量额度：";
            // 
            // tbFlowAmount
            // 
            this.tbFlowAmount.Enabled = false;
            this.tbFlowAmount.Location = new System.Drawing.Point(33, 321);
            this.tbFlowAmount.Name = "tbFlowAmount";
            this.tbFlowAmount.Size = new System.Drawing.Size(75, 22);
            this.tbFlowAmount.TabIndex = 16;
            // 
            // tbAlarmAmount
            // 
            this.tbAlarmAmount.Enabled = false;
            this.tbAlarmAmount.Location = new System.Drawing.Point(33, 372);
            this.tbAlarmAmount.Name = "tbAlarmAmount";
            this.tbAlarmAmount.Size = new System.Drawing.Size(75, 22);
            this.tbAlarmAmount.TabIndex = 19;
            // 
            // cmbFlowAmountUnit
            // 
            this.cmbFlowAmountUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFlowAmountUnit.Enabled = false;
            this.cmbFlowAmountUnit.FormattingEnabled = true;
            this.cmbFlowAmountUnit.Location = new System.Drawing.Point(114, 321);
            this.cmbFlowAmountUnit.Name = "cmbFlowAmountUnit";
            this.cmbFlowAmountUnit.Size = new System.Drawing.Size(49, 22);
            this.cmbFlowAmountUnit.TabIndex = 17;
            // 
            // cmbAlarmAmountUnit
            // 
            this.cmbAlarmAmountUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAlarmAmountUnit.Enabled = false;
            this.cmbAlarmAmountUnit.FormattingEnabled = true;
            this.cmbAlarmAmountUnit.Location = new System.Drawing.Point(114, 372);
            this.cmbAlarmAmountUnit.Name = "cmbAlarmAmountUnit";
            this.cmbAlarmAmountUnit.Size = new System.Drawing.Size(49, 22);
            this.cmbAlarmAmountUnit.TabIndex = 20;
            // 
            // lblLanguage
            // 
            this.lblLanguage.AutoSize = true;
            this.lblLanguage.Location = new System.Drawing.Point(13, 13);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Size = new System.Drawing.Size(102, 14);
            this.lblLanguage.TabIndex = 0;
            this.lblLanguage.Text = "Select Language:";
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguage.FormattingEnabled = true;
            this.cmbLanguage.Location = new System.Drawing.Point(12, 30);
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.Size = new System.Drawing.Size(380, 22);
            this.cmbLanguage.TabIndex = 1;
            // 
            // cbAutoUpdate
            // 
            this.cbAutoUpdate.AutoSize = true;
            this.cbAutoUpdate.Location = new System.Drawing.Point(12, 67);
            this.cbAutoUpdate.Name = "cbAutoUpdate";
            this.cbAutoUpdate.Size = new System.Drawing.Size(98, 18);
            this.cbAutoUpdate.TabIndex = 2;
            this.cbAutoUpdate.Text = "是否自动更新";
            this.cbAutoUpdate.UseVisualStyleBackColor = true;
            // 
            // cbNotifyStatement
            // 
            this.cbNotifyStatement.AutoSize = true;
            this.cbNotifyStatement.Location = new System.Drawing.Point(12, 409);
            this.cbNotifyStatement.Name = "cbNotifyStatement";
            this.cbNotifyStatement.Size = new System.Drawing.Size(146, 18);
            this.cbNotifyStatement.TabIndex = 21;
            this.cbNotifyStatement.Text = "是否通知下月电子报表";
            this.cbNotifyStatement.UseVisualStyleBackColor = true;
            // 
            // lblAccountBeginDate
            // 
            this.lblAccountBeginDate.AutoSize = true;
            this.lblAccountBeginDate.Location = new System.Drawing.Point(9, 139);
            this.lblAccountBeginDate.Name = "lblAccountBeginDate";
            this.lblAccountBeginDate.Size = new System.Drawing.Size(115, 14);
            this.lblAccountBeginDate.TabIndex = 4;
            this.lblAccountBeginDate.Text = "每月账单开始日期：";
            // 
            // cmbAccountBeginDate
            // 
            this.cmbAccountBeginDate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAccountBeginDate.FormattingEnabled = true;
            this.cmbAccountBeginDate.Location = new System.Drawing.Point(12, 160);
            this.cmbAccountBeginDate.Name = "cmbAccountBeginDate";
            this.cmbAccountBeginDate.Size = new System.Drawing.Size(96, 22);
            this.cmbAccountBeginDate.TabIndex = 5;
            // 
            // cmbBeginHour
            // 
            this.cmbBeginHour.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBeginHour.Enabled = false;
            this.cmbBeginHour.FormattingEnabled = true;
            this.cmbBeginHour.Location = new System.Drawing.Point(12, 227);
            this.cmbBeginHour.Name = "cmbBeginHour";
            this.cmbBeginHour.Size = new System.Drawing.Size(40, 22);
            this.cmbBeginHour.TabIndex = 7;
            // 
            // cmbBeginMinute
            // 
            this.cmbBeginMinute.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBeginMinute.Enabled = false;
            this.cmbBeginMinute.FormattingEnabled = true;
            this.cmbBeginMinute.Location = new System.Drawing.Point(67, 227);
            this.cmbBeginMinute.Name = "cmbBeginMinute";
            this.cmbBeginMinute.Size = new System.Drawing.Size(40, 22);
            this.cmbBeginMinute.TabIndex = 9;
            // 
            // cmbEndHour
            // 
            this.cmbEndHour.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEndHour.Enabled = false;
            this.cmbEndHour.FormattingEnabled = true;
            this.cmbEndHour.Location = new System.Drawing.Point(132, 227);
            this.cmbEndHour.Name = "cmbEndHour";
            this.cmbEndHour.Size = new System.Drawing.Size(40, 22);
            this.cmbEndHour.TabIndex = 11;
            // 
            // cmbEndMinute
            // 
            this.cmbEndMinute.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEndMinute.Enabled = false;
            this.cmbEndMinute.FormattingEnabled = true;
            this.cmbEndMinute.Location = new System.Drawing.Point(187, 227);
            this.cmbEndMinute.Name = "cmbEndMinute";
            this.cmbEndMinute.Size = new System.Drawing.Size(40, 22);
            this.cmbEndMinute.TabIndex = 13;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(54, 230);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(11, 14);
            this.label1.TabIndex = 8;
            this.label1.Text = ":";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(115, 230);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(11, 14);
            this.label2.TabIndex = 10;
            this.label2.Text = "-";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(174, 230);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(11, 14);
            this.label3.TabIndex = 12;
            this.label3.Text = ":";
            // 
            // cbOnlyPeriod
            // 
            this.cbOnlyPeriod.AutoSize = true;
            this.cbOnlyPeriod.Location = new System.Drawing.Point(12, 203);
            this.cbOnlyPeriod.Name = "cbOnlyPeriod";
            this.cbOnlyPeriod.Size = new System.Drawing.Size(146, 18);
            this.cbOnlyPeriod.TabIndex = 6;
            this.cbOnlyPeriod.Text = "仅计算指定时间段流量";
            this.cbOnlyPeriod.UseVisualStyleBackColor = true;
            this.cbOnlyPeriod.CheckedChanged += new System.EventHandler(this.cbOnlyPeriod_CheckedChanged);
            // 
            // FormSettings
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(404, 483);
            this.Controls.Add(this.cbOnlyPeriod);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbEndMinute);
            this.Controls.Add(this.cmbEndHour);
            this.Controls.Add(this.cmbBeginMinute);
            this.Controls.Add(this.cmbBeginHour);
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
    }
}
