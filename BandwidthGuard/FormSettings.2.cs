/*
 * Settings dialog that copies values from a Config object and the shareware info into its controls
 * when it loads, and writes them back when OK is clicked. On load it fills the language,
 * billing-day and unit lists first and only then selects entries from the stored values, because a
 * selection needs the items to exist. Several fields are stored as numbers and shown as list
 * positions, so the order in which the lists are filled is part of the mapping. Cancel writes
 * nothing back.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace BandwidthGuard
{
    public partial class FormSettings : Form
    {
        private Config _config;
        private JcControl.CucuShareware2 _shareware;

        public FormSettings(Config config, JcControl.CucuShareware2 shareware)
        {
            InitializeComponent();

            this._config = config;
            this._shareware = shareware;
        }

        private void FormSettings_Load(object sender, EventArgs e)
        {
            LoadString();
            cmbLanguage.Items.Clear();
            foreach (string lang in JcControl.JcLang.GetLanguages())
                cmbLanguage.Items.Add(lang);
            cmbLanguage.SelectedItem = _config.Language;

            // Lists must be filled before the index assignments below, or setting SelectedIndex
            // would fail on an empty list.
            FillAccountBeginDate();
            FillUnit(cmbFlowAmountUnit);
            FillUnit(cmbAlarmAmountUnit);

            cbAutoUpdate.Checked = (_shareware.Info.AutoUpdate == "1");
            cbDisplaySystemInChart.Checked = _config.DisplaySystemInChart;
            // Day N sits at index N-1, so a stored 15 selects the item 15.
            cmbAccountBeginDate.SelectedIndex = _config.AccountBeginDate - 1;
            // The designer starts the alarm controls disabled, and CheckedChanged fires only when
            // the value changes, so a stored true enables them here and a stored false leaves them
            // disabled.
            cbIsAlarm.Checked = _config.IsAlarm;
            
            tbFlowAmount.Text = _config.FlowAmount.ToString();
            // The enum value is used directly as a list position, so FillUnit must add units in
            // the enum's numeric order.
            cmbFlowAmountUnit.SelectedIndex = (int)_config.FlowAmountUnit;
            tbAlarmAmount.Text = _config.AlarmAmount.ToString();
            cmbAlarmAmountUnit.SelectedIndex = (int)_config.AlarmAmountUnit;

            cbNotifyStatement.Checked = _config.NotifyStatement;
        }

        /// <summary>
        /// Enables or disables the two amount rows together so they follow the alarm checkbox.
        /// </summary>
        private void cbIsAlarm_CheckedChanged(object sender, EventArgs e)
        {
            lblFlowAmount.Enabled = cbIsAlarm.Checked;
            tbFlowAmount.Enabled = cbIsAlarm.Checked;
            cmbFlowAmountUnit.Enabled = cbIsAlarm.Checked;
            lblAlarmAmount.Enabled = cbIsAlarm.Checked;
            tbAlarmAmount.Enabled = cbIsAlarm.Checked;
            cmbAlarmAmountUnit.Enabled = cbIsAlarm.Checked;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            int flow;
            // Both numbers are checked before anything is written, so a bad entry leaves the
            // config untouched; setting DialogResult to None keeps the dialog open despite the
            // button's OK result.
            if(!int.TryParse(tbFlowAmount.Text, out flow))
            {
                MessageBox.Show(JcControl.JcLang.GetString("FormSettings.FlowAmountMustBeInteger"));
                this.DialogResult = DialogResult.None;
                tbFlowAmount.Focus();
                return;
            }
            int alarm;
            if (!int.TryParse(tbAlarmAmount.Text, out alarm))
            {
                MessageBox.Show(JcControl.JcLang.GetString("FormSettings.AlarmAmountMustBeInteger"));
                this.DialogResult = DialogResult.None;
                tbAlarmAmount.Focus();
                return;
            }

            
            _config.Language = cmbLanguage.SelectedItem.ToString();
            // Auto-update is stored as "1" or "0" in the shareware info and saved at once, unlike
            // the Config fields, which are only assigned here.
            _shareware.Info.AutoUpdate = cbAutoUpdate.Checked ? "1" : "0";
            _shareware.SaveReg();
            _config.DisplaySystemInChart = cbDisplaySystemInChart.Checked;
            _config.AccountBeginDate = cmbAccountBeginDate.SelectedIndex + 1;
            _config.IsAlarm = cbIsAlarm.Checked;
            // Cannot throw, since the same text already passed TryParse above.
            _config.FlowAmount = int.Parse(tbFlowAmount.Text);
            _config.FlowAmountUnit = (FlowUnit)cmbFlowAmountUnit.SelectedIndex;
            _config.AlarmAmount = int.Parse(tbAlarmAmount.Text);
            _config.AlarmAmountUnit = (FlowUnit)cmbAlarmAmountUnit.SelectedIndex;

            _config.NotifyStatement = cbNotifyStatement.Checked;
        }

        private void FillAccountBeginDate()
        {
            cmbAccountBeginDate.Items.Clear();
            // Only days 1 to 28 are offered, so a billing day exists in every month.
            for (int i = 1; i <= 28; i++)
                cmbAccountBeginDate.Items.Add(i);
            cmbAccountBeginDate.SelectedIndex = 0;
        }

        private void FillUnit(ComboBox cmb)
        {
            cmb.Items.Clear();
            cmb.Items.Add(FlowUnit.MB);
            cmb.Items.Add(FlowUnit.GB);
            // Defaults to GB; Load overrides it from the config.
            cmb.SelectedIndex = 1;
        }

        /// <summary>
        /// Replaces the designer's built-in captions with strings looked up by key in the current
        /// language.
        /// </summary>
        private void LoadString()
        {
            this.Text = JcControl.JcLang.GetString("FormSettings.Text");
            lblLanguage.Text = JcControl.JcLang.GetString("FormSettings.lblLanguage.Text");
            cbAutoUpdate.Text = JcControl.JcLang.GetString("FormSettings.cbAutoUpdate.Text");
            cbDisplaySystemInChart.Text = JcControl.JcLang.GetString("FormSettings.cbDisplaySystemInChart.Text");
            lblAccountBeginDate.Text = JcControl.JcLang.GetString("FormSettings.lblAccountBeginDate.Text");
            cbIsAlarm.Text = JcControl.JcLang.GetString("FormSettings.cbIsAlarm.Text");
            lblFlowAmount.Text = JcControl.JcLang.GetString("FormSettings.lblFlowAmount.Text");
            lblAlarmAmount.Text = JcControl.JcLang.GetString("FormSettings.lblAlarmAmount.Text");
            cbNotifyStatement.Text = JcControl.JcLang.GetString("FormSettings.cbNotifyStatement.Text");
            btnOk.Text = JcControl.JcLang.GetString("FormSettings.btnOk.Text");
            btnCancel.Text = JcControl.JcLang.GetString("FormSettings.btnCancel.Text");
        }
    }
}
