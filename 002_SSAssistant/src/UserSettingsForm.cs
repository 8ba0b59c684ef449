using System;
using System.Windows.Forms;

namespace SSAssistant
{
    /// <summary>
    /// 偏好設定：OK saves the preference to the user settings and to settings.json; Cancel keeps
    /// the old value.
    /// </summary>
    public partial class UserSettingsForm : Form
    {
        public UserSettingsForm()
        {
            InitializeComponent();
            chkElvoNoSwitchNotification.Checked = Properties.Settings.Default.ElvoNoSwitchNotification;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.ElvoNoSwitchNotification = chkElvoNoSwitchNotification.Checked;
            Properties.Settings.Default.Save();
            Managers.SettingManager.Save();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
