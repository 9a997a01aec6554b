/*
 * Messages page with three views, system notices, the feedback list and one feedback thread,
 * switched by m_Type and m_Msgid. Each server request goes through returnData. It passes a
 * successful reply's Msg with a type code to loadsysmessage. The control parses no replies; the
 * public setters m_SysData, m_QuestionData, m_Msgid and m_Has_Many fill the views. Sent feedback
 * or replies are acknowledged by setting m_ReturnTag, which clears the text box and reloads. The
 * SMS checkbox opens FrmGrantRole and passes global.g_phonereturndata on through clickphone.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace UCMessage
{
    /// <summary>
    /// 短信提醒设置后回传服务器的返回内容（global.g_phonereturndata）
    /// </summary>
    public delegate void ClickPhone(string str);
    /// <summary>
    /// 服务器返回内容；type：1 系统消息列表，2 反馈列表，3 反馈已提交，4 一条反馈，5 回复已提交
    /// </summary>
    public delegate void LoadSysMessage(string retString, string type);

    /// <summary>
    /// 消息页：系统消息、意见反馈、短信提醒
    /// </summary>
    public partial class UCMessage : UserControl
    {
        #region 属性设置
        /// <summary>
        /// Backing delegates of the two events, null until subscribed and checked before each call.
        /// </summary>
        private ClickPhone clickphonedata;
        private LoadSysMessage loadsysmsg;

        public event ClickPhone clickphone
        {
            add
            {
                clickphonedata += value;
            }
            remove
            {
                clickphonedata -= value;
            }
        }

        public event LoadSysMessage loadsysmessage
        {
            add
            {
                loadsysmsg += value;
            }
            remove
            {
                loadsysmsg -= value;
            }
        }

        private int m_type;
        /// <summary>
        /// 1 显示并加载系统消息，2 显示并加载意见反馈
        /// </summary>
        public int m_Type
        {
            get { return m_type; }
            set
            {
                // Each set hides the thread view and, for 1 or 2, sends one request; any other
                // value collapses all three views and loads nothing.
                m_type = value;
                list_sys.Visibility = m_type == 1 ? Visibility.Visible : Visibility.Collapsed;
                panel_question.Visibility = m_type == 2 ? Visibility.Visible : Visibility.Collapsed;
                panel_thread.Visibility = Visibility.Collapsed;
                if (m_type == 1)
                    returnData(Service.Post_SysMessageList(@global.G_token), "1");
                else if (m_type == 2)
                    returnData(Service.Post_QuestionList(@global.G_token), "2");
            }
        }

        private sysMessagedata m_sysdata;
        public sysMessagedata m_SysData
        {
            get { return m_sysdata; }
            set
            {
                m_sysdata = value;
                // A null value clears the list instead of failing on Data.
                list_sys.ItemsSource = m_sysdata == null ? null : m_sysdata.Data;
            }
        }

        private bool m_check;
        /// <summary>
        /// 短信提醒是否开启
        /// </summary>
        public bool m_Check
        {
            get { return m_check; }
            set
            {
                m_check = value;
                // m_check holds the confirmed state; cb_phone_Click sets the box back to it after
                // each click.
                cb_phone.IsChecked = m_check;
            }
        }

        private List<question> m_questiondata;
        public List<question> m_QuestionData
        {
            get { return m_questiondata; }
            set
            {
                m_questiondata = value;
                list_question.ItemsSource = m_questiondata;
            }
        }

        private bool m_newreturn;
        /// <summary>
        /// 有未读的反馈回复
        /// </summary>
        public bool m_NewReturn
        {
            get { return m_newreturn; }
            set
            {
                m_newreturn = value;
                // Hidden, not Collapsed, so the badge keeps its layout space.
                img_newreturn.Visibility = m_newreturn ? Visibility.Visible : Visibility.Hidden;
            }
        }

        private string m_msgid;
        /// <summary>
        /// 当前显示的反馈
        /// </summary>
        public string m_Msgid
        {
            get { return m_msgid; }
            set
            {
                m_msgid = value;
                // The thread text comes from the feedback list already loaded; if it is not loaded
                // or has no matching ID, the text is empty.
                question q = m_questiondata == null ? null : m_questiondata.FirstOrDefault(p => p.ID == m_msgid);
                txt_thread.Text = q == null ? string.Empty : q.Content;
                list_sys.Visibility = Visibility.Collapsed;
                panel_question.Visibility = Visibility.Collapsed;
                // Only the thread view is shown here; its replies arrive separately through
                // m_Has_Many.
                panel_thread.Visibility = Visibility.Visible;
            }
        }

        private List<questionreply> m_has_many;
        /// <summary>
        /// 当前反馈的回复
        /// </summary>
        public List<questionreply> m_Has_Many
        {
            get { return m_has_many; }
            set
            {
                m_has_many = value;
                list_reply.ItemsSource = m_has_many;
            }
        }

        private int m_returntag;
        /// <summary>
        /// 1 反馈已提交：清空并刷新反馈列表；2 回复已提交：清空并刷新当前反馈
        /// </summary>
        public int m_ReturnTag
        {
            get { return m_returntag; }
            set
            {
                m_returntag = value;
                // The setter does not compare with the old value, so setting the same tag again
                // repeats the work; values other than 1 and 2 are only stored.
                if (m_returntag == 1)
                {
                    txt_question.Text = string.Empty;
                    // Through m_Type this reloads the feedback list (type "2") and returns to the
                    // list view.
                    m_Type = 2;
                }
                else if (m_returntag == 2)
                {
                    txt_reply.Text = string.Empty;
                    // Reloads the open thread by m_msgid, so the new reply appears; the reply is
                    // passed on as type "4".
                    returnData(Service.Post_QuestionDetail(@global.G_token, m_msgid), "4");
                }
            }
        }
        #endregion

        public UCMessage()
        {
            InitializeComponent();
            if (!DesignerProperties.GetIsInDesignMode(this))
                img_newreturn.Source = ComMethod.getImageSourceByString("img/新消息.png");
        }

        /// <summary>
        /// 成功的返回交给 loadsysmessage；失败时提示，token 失效（1005）时关闭程序
        /// </summary>
        private void returnData(baseinfo ret, string type)
        {
            // IsSuccess runs before the handler check, so its failure handling happens even with
            // no subscriber.
            if (FrmMessage.IsSuccess(ret) && loadsysmsg != null)
                loadsysmsg(ret.Msg, type);
        }

        /// <summary>
        /// Clicking a tab reloads it even when it is already shown.
        /// </summary>
        private void lb_sys_MouseDown(object sender, RoutedEventArgs e)
        {
            m_Type = 1;
        }

        private void lb_question_MouseDown(object sender, RoutedEventArgs e)
        {
            m_Type = 2;
        }

        private void list_sys_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            sysMessage sysdata = list_sys.SelectedItem as sysMessage;
            if (sysdata == null)
                return;
            // The dialog is modal, so the notice is marked read only after it closes.
            FrmMessageDetail frmDetail = new FrmMessageDetail();
            frmDetail.m_Detail = sysdata.Msg_Content;
            frmDetail.m_Time = sysdata.Created_at;
            frmDetail.m_Title = sysdata.Msg_Title;
            frmDetail.ShowDialog();
            // The result of marking it read is not checked; setting m_Type to 1 then requests the
            // list again, so the read state can be refreshed.
            Service.Post_ChangeStatus(@global.G_token, sysdata.ID);
            m_Type = 1;
        }

        private void list_question_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            question q = list_question.SelectedItem as question;
            if (q == null)
                return;
            // Only requests the thread; the view switches when m_Msgid is set from the reply.
            returnData(Service.Post_QuestionDetail(@global.G_token, q.ID), "4");
        }

        private void btn_question_Click(object sender, RoutedEventArgs e)
        {
            // The text is trimmed before sending; on success the reply goes out as type "3", and
            // the box is cleared only when m_ReturnTag becomes 1.
            returnData(Service.Post_Question(@global.G_token, txt_question.Text.Trim()), "3");
        }

        private void btn_reply_Click(object sender, RoutedEventArgs e)
        {
            // Uses the thread last set through m_Msgid; the box is cleared only when m_ReturnTag
            // becomes 2.
            returnData(Service.Post_QuestionReply(@global.G_token, m_msgid, txt_reply.Text.Trim()), "5");
        }

        /// <summary>
        /// 未开启时打开授权（Type 1），已开启时打开修改/取消（Type 2），结果交给 clickphone
        /// </summary>
        private void cb_phone_Click(object sender, RoutedEventArgs e)
        {
            // WPF toggles IsChecked before Click fires, and this undoes it, so the box changes
            // only when m_Check is set.
            cb_phone.IsChecked = m_check;
            // Cleared first: if nothing is written while the dialog is open, clickphone gets an
            // empty string rather than an older reply.
            @global.g_phonereturndata = string.Empty;
            FrmGrantRole frm = new FrmGrantRole();
            frm.Type = m_check ? 2 : 1;
            frm.lb_title.Content = "短信提醒";
            frm.lb_text1.Content = "短信提醒：";
            if (m_check)
                frm.txt_phone.Text = @global.G_Phone;
            frm.ShowDialog();
            // Invoked after every close of the dialog, whatever was chosen in it.
            if (clickphonedata != null)
                clickphonedata(@global.g_phonereturndata);
        }
    }
}
