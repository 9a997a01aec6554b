/*
 * Password change dialog: checks the fields locally, then calls Post_ChangePassword with
 * global.G_token and closes only on success.
 */
using System.Windows;
using Common;

namespace StudyObnoVel
{
    /// <summary>
    /// 修改密码：原密码、新密码、确认新密码
    /// </summary>
    public partial class PassWordEdit : Window
    {
        public PassWordEdit()
        {
            InitializeComponent();
            this.Title = @global.ProjectName;
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            // Trimmed, so leading or trailing spaces are never part of a password sent.
            string oldpsw = psw_old.Password.Trim();
            string newpsw = psw_new.Password.Trim();
            FrmMessage fm;
            if (string.IsNullOrEmpty(oldpsw) || string.IsNullOrEmpty(newpsw))
            {
                fm = new FrmMessage(1, "请输入原密码和新密码！");
                fm.ShowDialog();
                return;
            }
            // The repeat box is trimmed the same way before comparing.
            if (newpsw != psw_repeat.Password.Trim())
            {
                fm = new FrmMessage(1, "两次输入的新密码不一致！");
                fm.ShowDialog();
                return;
            }
            // On failure IsSuccess has already shown the server's message, or shut down on an
            // expired token, and the window stays open to retry.
            if (FrmMessage.IsSuccess(Service.Post_ChangePassword(@global.G_token, oldpsw, newpsw)))
            {
                fm = new FrmMessage(0, "密码修改成功！");
                fm.ShowDialog();
                Close();
            }
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
