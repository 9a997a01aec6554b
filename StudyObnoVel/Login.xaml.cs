/*
 * Drives the login window, from laying out its images and input boxes through remembered accounts
 * to the sign-in call. The constructor positions every control and then calls showNamePsw, which
 * loads up to three saved account/password pairs from pswd.ini into the name and psw fields. When
 * the password box gets focus, pswBox_GotFocus matches the typed account against those slots to
 * fill the password and the remember flag. LoginIn checks the input, calls Service.Post_LoginIn,
 * parses the nested JSON reply into the global session values and calls saveNamePsw, which reads
 * m_Rember to write or clear the INI slots. On success, the click or Enter handlers open
 * StudentStudy and close this window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common;
using System.Windows.Interop;
using System.Windows.Shapes;
using System.Web.Script.Serialization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
namespace StudyObnoVel
{
    /// <summary>
    /// Login.xaml 的交互逻辑
    /// </summary>
    public partial class Login : System.Windows.Window
    {
        #region 变量
        /// <summary>
        /// 记住密码状态变量
        /// </summary>
        bool m_rember = false;
        /// <summary>
        /// 记住密码状态属性
        /// </summary>
        public bool m_Rember
        {
            // Every assignment also swaps image_rember's picture, so the checkbox image always
            // follows the flag whether it is set by a click, by autofill or by showNamePsw.
            set
            {
                m_rember = value;
                if (m_rember)
                    image_rember.Source = ComMethod.getImageSourceByString("img/记住密码.png");
                else
                    image_rember.Source = ComMethod.getImageSourceByString("img/不记住密码.png");
            }
            get
            {
                return m_rember;
            }
        }
        /// <summary>
        /// 用户名
        /// </summary>
        String username = String.Empty;

        /// <summary>
        /// 密码
        /// </summary>
        String password = String.Empty;

        /// <summary>
        /// Three remembered-account slots mirroring keys name1..name3 and psw1..psw3 in pswd.ini;
        /// the psw values hold the stored text, not plain passwords, and go through DecodePsw
        /// before use.
        /// </summary>
        string name1 = string.Empty;
        string name2 = string.Empty;
        string name3 = string.Empty;
        string psw1 = string.Empty;
        string psw2 = string.Empty;
        string psw3 = string.Empty;
        /// <summary>
        /// 上次带入密码时的账号
        /// </summary>
        string fillname = null;
        #endregion

        #region 事件处理
        /// <summary>
        /// 初始化
        /// </summary>
        public Login()
        {
            // Controls from the XAML exist only after InitializeComponent, so it must run before
            // any of the positioning and image calls below.
            this.InitializeComponent();
            this.Title = global.ProjectName;
            //添加背景
            ImageBrush imageBrush = new ImageBrush();
            imageBrush.ImageSource = ComMethod.getImageSourceByString("img/背景.png");
            imageBrush.Stretch = Stretch.Fill;
            this.Background = imageBrush;
            Title = global.ProjectName;
            //定位
            Position.ImageNoZoom(241, 78, (1124 - 282), 708, btn_login);
            btn_login.Source = ComMethod.getImageSourceByString("img/登录按钮.png");
            Position.ImageNoZoom(165, 105, (1121 - 235), 41, image_name);
            image_name.Source = ComMethod.getImageSourceByString("img/项目名称.png");
            Position.ImageNoZoom(119, 29, (1163 - 119), 631, image_psw);
            image_psw.Source = ComMethod.getImageSourceByString("img/忘记密码按钮.png");
            Position.ImageNoZoom(119, 29, (919 - 119), 631, image_check);
            image_check.Source = ComMethod.getImageSourceByString("img/记住密码d.png");
            Position.ImageNoZoom(52, 52, (792 - 52), 624, image_rember);
            //退出按钮
            Position.ImageNoZoom(89, 88, (1881 - 88), 50, img_exit);
            img_exit.Source = ComMethod.getImageSourceByString("img/登录退出按钮.png");
            Position.TextBoxNoZoom(36, 320, 58, 815, 405, txt_name);
            Position.TextBoxNoZoom(36, 320, 58, 815, 529, txt_note);
            // pswBox gets the same layout arguments as txt_note, so the note text lies over the
            // password box and serves as its placeholder.
            Position.PasswordBoxNoZoom(36, 320, 58, 815, 529, pswBox);
            txt_name.Focus();
            //带入记住密码信息    
            this.showNamePsw();
        }

        /// <summary>
        /// 登录动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
      
        private void btn_login_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // LoginIn shows its own error dialogs, so a false result needs no handling here; only
            // on true is the next window shown before this one is closed.
            if (LoginIn())
            {
                StudentStudy ss = new StudentStudy();                
                ss.uCCourse1.m_Type = 0;
                ss.m_NewMessage = 1;
                ss.Show();
                this.Close();
            }
        }

        /// <summary>
        /// 鼠标选中密码框，按回车键登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pswBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the password box runs the same sign-in and window switch as
            // clicking the login image.
            if (e.Key == Key.Enter)
            {
                if (LoginIn())
                {
                    StudentStudy ss = new StudentStudy();
                    ss.uCCourse1.m_Type = 0;
                    ss.m_NewMessage = 1;
                    ss.Show();
                    this.Close();
                }
            }
        }


        #region 用户登录
        /// <summary>
        /// 用户登录
        /// </summary>
        /// <returns></returns>
        private bool LoginIn()
        {
            // Both values are trimmed, so surrounding spaces are never sent or saved.
            string name = txt_name.Text.Trim();
            string psw = pswBox.Password.Trim();

            // The account box holds the placeholder text whenever it was left empty (see
            // txt_name_LostFocus), so that text counts as no input.
            if (string.IsNullOrEmpty(name) || name == "请输入账号")
            {
                FrmMessage frmMsg = new FrmMessage(1, MessageInfo.msg1001);
                frmMsg.ShowDialog();
                return false;
            }
            if (string.IsNullOrEmpty(psw) || psw == "请输入密码")
            {
                FrmMessage frmMsg = new FrmMessage(1, MessageInfo.msg1002);
                frmMsg.ShowDialog();
                return false;
            }
            // A null reply means the request itself failed, and it is reported with the generic
            // msg9001 message.
            baseinfo lrin = Service.Post_LoginIn(name, psw, global.G_Sub_Id);
            if (lrin == null)
            {
                FrmMessage frmMsg = new FrmMessage(1, MessageInfo.msg9001);
                frmMsg.ShowDialog();
                return false;
            }
            // Status "0" is the refused-login branch. The project phone is fetched first, so if
            // that fetch fails the user sees msg9001 instead of the refusal. Error code "1007"
            // opens the password dialog with the server message as its caption. Any other
            // non-empty Msg is shown as is. With an empty Msg, control falls through to the
            // parsing below.
            if (lrin.Status == "0")
            {
                
                baseinfo dataPhone = Service.get_ProjectPhone(global.G_Sub_Id);
                if (dataPhone == null)
                {
                    FrmMessage frmMsg = new FrmMessage(1, MessageInfo.msg9001);
                    frmMsg.ShowDialog();
                    return false;
                }
                if (!string.IsNullOrEmpty(lrin.Error_Code)&&lrin.Error_Code == "1007")//修改密码
                {
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    projectPhone data = js.Deserialize<projectPhone>(dataPhone.Msg);
                    if (data == null || data.Data == null)
                    {
                        return false;
                    }
                    LostPsword lp = new LostPsword(this.ActualWidth, this.ActualHeight);
                    lp.m_TelPhone = data.Data.Sub_Tel;
                    lp.m_Caption = lrin.Msg;
                    lp.ShowDialog();
                    return false;
                }
                if (!string.IsNullOrEmpty(lrin.Msg))
                {
                    FrmMessage frmMsg = new FrmMessage(1, lrin.Msg);
                    frmMsg.ShowDialog();
                    return false;
                }             
                
            }
            // On the success path, lrin.Msg is itself a JSON string. It is first parsed as
            // baseinfo only to read its Status, then parsed again as LoginInfo at 219 to reach
            // Data. Example: an inner Status of "1" continues, "0" shows its Msg in a type-2
            // dialog, and any other value reaches the msg9001 branch near the end.
            JavaScriptSerializer js2 = new JavaScriptSerializer();
            baseinfo data2 = js2.Deserialize<baseinfo>(lrin.Msg);
            if (data2 == null)
            {
                FrmMessage frmMsg = new FrmMessage(1, MessageInfo.msg9001);
                frmMsg.ShowDialog();
                return false;
            }
            if (data2.Status == "0")
            {
                FrmMessage frmMsg = new FrmMessage(2, data2.Msg);
                frmMsg.ShowDialog();
                return false;
            }
            if (data2.Status == "1")
            {
                LoginInfo info = js2.Deserialize<LoginInfo>(lrin.Msg);
                if (info == null)
                {
                    FrmMessage frmMsg = new FrmMessage(2, MessageInfo.msg9001);
                    frmMsg.ShowDialog();
                    return false;
                }
                if (info.Status == "0")
                {
                    FrmMessage frmMsg = new FrmMessage(2, info.Msg);
                    frmMsg.ShowDialog();
                    return false;
                }
                else
                {
                    if (info.Data != null)
                    {
                        // Session values are stored and saveNamePsw runs before the subject checks
                        // below, so the account is saved or cleared even if those checks later
                        // return false.
                        global.G_UserName = name;
                        global.G_token = info.Data.Token;
                        global.G_QrCodeUrl = info.Data.QrCodeUrl;
                        saveNamePsw();
                        if (info.Data.SubInfo != null)
                        {
                            global.G_DataALL = info.Data.SubInfo;
                            // If Sub_Info is null, the checks below are skipped and the method
                            // still returns true without setting G_Licateall or G_TabType.
                            if (global.G_DataALL.Sub_Info != null)
                            {
                                global.G_Oss_Url = global.G_DataALL.Oss_Url;
                                global.G_Licateall = global.G_DataALL.Sub_Info;
                                // The first subject's ID becomes the selected tab; the count test
                                // is repeated in the next check, which rejects an empty list.
                                if (global.G_Licateall.Count > 0)
                                    global.G_TabType = global.G_Licateall[0].ID;
                                if (!(global.G_Licateall.Count > 0))
                                {
                                    FrmMessage frmMsg = new FrmMessage(1, MessageInfo.msg9003);
                                    frmMsg.ShowDialog();
                                    return false;
                                }
                                // Only the first subject's Lib_Arr is checked, and its first entry
                                // is then passed to saveImgToLocal together with the OSS URL.
                                if (!(global.G_Licateall[0].Lib_Arr.Count > 0))
                                {
                                    FrmMessage frmMsg = new FrmMessage(1, MessageInfo.msg9004);
                                    frmMsg.ShowDialog();
                                    return false;
                                }
                                ComMethod.saveImgToLocal(global.G_DataALL.Oss_Url, global.G_Licateall[0].Lib_Arr[0]);
                            }
                        }
                        else
                        {
                            FrmMessage frmMsg = new FrmMessage(1, MessageInfo.msg9001);
                            frmMsg.ShowDialog();
                            return false;
                        }
                    }
                    else
                    {
                        FrmMessage frmMsg = new FrmMessage(1, MessageInfo.msg9001);
                        frmMsg.ShowDialog();
                        return false;
                    }
                }
            }
            else
            {
                FrmMessage frmMsg = new FrmMessage(1, MessageInfo.msg9001);
                frmMsg.ShowDialog();
                return false;
            }
            return true;
        }

        #endregion
        /// <summary>
        /// 登录按钮特效（进入）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_login_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover swaps build the BitmapImage from basePath directly, unlike the
            // getImageSourceByString calls used elsewhere; leaving restores the normal image.
            btn_login.Source = new BitmapImage(new Uri(ComMethod.basePath + "img/登录按钮s.png", UriKind.RelativeOrAbsolute));
        }
        /// <summary>
        /// 登录按钮特效(离开)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_login_MouseLeave(object sender, MouseEventArgs e)
        {
            btn_login.Source = new BitmapImage(new Uri(ComMethod.basePath + "img/登录按钮.png", UriKind.RelativeOrAbsolute));
        }
        /// <summary>
        /// 账号框事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_name_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clears the placeholder on focus only when it is still showing, so typed account text
            // is kept.
            if (txt_name.Text == "请输入账号")
                txt_name.Text = string.Empty;
        }
        /// <summary>
        /// 账号框事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_name_LostFocus(object sender, RoutedEventArgs e)
        {
            // Restores the placeholder only when the box is exactly empty; a box holding only
            // spaces keeps them.
            if (txt_name.Text == string.Empty)
                txt_name.Text = "请输入账号";
        }

        /// <summary>
        /// Clicking the placeholder text hides it and moves focus into the real password box
        /// beneath it.
        /// </summary>
        private void txt_note_GotFocus(object sender, RoutedEventArgs e)
        {
            txt_note.Visibility = Visibility.Hidden;
            pswBox.Focus();
        }

        /// <summary>
        /// The placeholder is shown again whenever focus leaves, whatever the box contains.
        /// </summary>
        private void pswBox_LostFocus(object sender, RoutedEventArgs e)
        {
            txt_note.Visibility = Visibility.Visible;
            txt_note.Text = "请输入密码";
        }

        /// <summary>
        /// fillname records the account last used for autofill. Refocusing with the same account
        /// returns early, so a password typed or edited by hand is not overwritten.
        /// </summary>
        private void pswBox_GotFocus(object sender, RoutedEventArgs e)
        {
            txt_note.Visibility = Visibility.Hidden;
            // 账号未变时保留已输入的密码和记住密码的选择
            if (fillname == txt_name.Text.Trim())
                return;
            fillname = txt_name.Text.Trim();
            // Slots are tried in order 1, 2, 3, and the first matching name wins. Example: name2
            // is "alice" and the account box reads "alice", so psw2 is decoded into the box and
            // the remember flag turns on. An account with no match clears both the password and
            // the flag.
            if (name1 == txt_name.Text.Trim())
            {
                pswBox.Password = DecodePsw(psw1);
                m_Rember = true;
            }
            else if (name2 == txt_name.Text.Trim())
            {
                pswBox.Password = DecodePsw(psw2);
                m_Rember = true;
            }
            else if (name3 == txt_name.Text.Trim())
            {
                pswBox.Password = DecodePsw(psw3);
                m_Rember = true;
            }
            else
            {
                m_Rember = false;
                pswBox.Password = string.Empty;
            }
        }
        /// <summary>
        /// 忘记密码按钮特效（进入）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image_psw_MouseEnter(object sender, MouseEventArgs e)
        {
            image_psw.Source = new BitmapImage(new Uri(ComMethod.basePath + "img/忘记密码按钮s.png", UriKind.RelativeOrAbsolute));
        }
        /// <summary>
        /// 忘记密码按钮特效(离开)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image_psw_MouseLeave(object sender, MouseEventArgs e)
        {
            image_psw.Source = new BitmapImage(new Uri(ComMethod.basePath + "img/忘记密码按钮.png", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// 忘记密码按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image_psw_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Unlike the phone fetch inside LoginIn, this path also requires Status "1" before
            // parsing the reply. A reply that parses to nothing, or that has no Data, closes
            // silently with no message.
            baseinfo dataPhone = Service.get_ProjectPhone(global.G_Sub_Id);
            if (dataPhone == null||dataPhone.Status!="1")
            {
                FrmMessage frmMsg = new FrmMessage(1, MessageInfo.msg9001);
                frmMsg.ShowDialog();

                return;
            }
            JavaScriptSerializer js = new JavaScriptSerializer();
            projectPhone data = js.Deserialize<projectPhone>(dataPhone.Msg);
            if (data == null||data.Data==null)
            {
                return;
            }
            // The dialog receives this window's current rendered size.
            LostPsword lp = new LostPsword(this.ActualWidth, this.ActualHeight);
            lp.m_TelPhone = data.Data.Sub_Tel;
            lp.ShowDialog();
        }
        /// <summary>
        /// 记住密码控件特效(进入)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image_check_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover images for the remember label; the checked state itself is shown by
            // image_rember through the m_Rember setter.
            image_check.Source = ComMethod.getImageSourceByString("img/记住密码s.png");
        }
        /// <summary>
        /// 记住密码控件(离开)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image_check_MouseLeave(object sender, MouseEventArgs e)
        {
            image_check.Source = ComMethod.getImageSourceByString("img/记住密码d.png");
        }
        /// <summary>
        /// 记住密码控件图片切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image_check_MouseDown(object sender, MouseButtonEventArgs e)
        {

            // The label and the checkbox image both toggle the same property, so clicking either
            // one flips the same stored choice.
            if (m_Rember)
                m_Rember = false;
            else
                m_Rember = true;
        }
        private void image_rember_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_Rember)
                m_Rember = false;
            else
                m_Rember = true;
        }
        /// <summary>
        /// 显示账号密码
        /// </summary>
        private void showNamePsw()
        {
            // The remember flag starts off and is only turned on later by a slot match in
            // pswBox_GotFocus. Any exception while reading the INI is swallowed, leaving the slot
            // fields with whatever values they had reached.
            try
            {
                m_Rember = false;
                name1 = ComMethod.IniReadValue("info", "name1", System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                name2 = ComMethod.IniReadValue("info", "name2", System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                name3 = ComMethod.IniReadValue("info", "name3", System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));

                psw1 = ComMethod.IniReadValue("info", "psw1", System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                psw2 = ComMethod.IniReadValue("info", "psw2", System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                psw3 = ComMethod.IniReadValue("info", "psw3", System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));

            }
            catch
            {
            }

            // Both boxes are cleared, so nothing is filled in until the password box gets focus
            // and the autofill runs.
            txt_name.Text = string.Empty;
            pswBox.Password = string.Empty;

        }
        /// <summary>
        /// 保存账号密码
        /// </summary>
        private void saveNamePsw()
        {
            // The slots are read again from the file so the choice below reflects what is on disk
            // at save time.
            if (m_Rember)
            {
                ComMethod.IniWriteValue("config", "rember", "true", System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                name1 = ComMethod.IniReadValue("info", "name1", System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                name2 = ComMethod.IniReadValue("info", "name2", System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                name3 = ComMethod.IniReadValue("info", "name3", System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));

                psw1 = ComMethod.IniReadValue("info", "psw1", System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                psw2 = ComMethod.IniReadValue("info", "psw2", System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                psw3 = ComMethod.IniReadValue("info", "psw3", System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));

                // The first slot that is empty or already holds this account receives it, tested
                // in order 1, 2, 3. Because an empty slot 1 is tested before slot 2 is matched,
                // "bob" stored only in slot 2 is written again into an empty slot 1.
                if (string.IsNullOrEmpty(name1) && string.IsNullOrEmpty(psw1))
                {
                    ComMethod.IniWriteValue("info", "name1", txt_name.Text.Trim(), System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                    ComMethod.IniWriteValue("info", "psw1", EncodePsw(pswBox.Password.Trim()), System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));

                }
                else if (txt_name.Text.Trim() == name1)
                {
                    ComMethod.IniWriteValue("info", "psw1", EncodePsw(pswBox.Password.Trim()), System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                }
                else  if (string.IsNullOrEmpty(name2) && string.IsNullOrEmpty(psw2))
                {
                    ComMethod.IniWriteValue("info", "name2", txt_name.Text.Trim(), System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                    ComMethod.IniWriteValue("info", "psw2", EncodePsw(pswBox.Password.Trim()), System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                }
                else if (txt_name.Text.Trim() == name2)
                {
                    ComMethod.IniWriteValue("info", "psw2", EncodePsw(pswBox.Password.Trim()), System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                }
                else  if (string.IsNullOrEmpty(name3) && string.IsNullOrEmpty(psw3))
                {
                    ComMethod.IniWriteValue("info", "name3", txt_name.Text.Trim(), System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                    ComMethod.IniWriteValue("info", "psw3", EncodePsw(pswBox.Password.Trim()), System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                }
                else if (txt_name.Text.Trim() == name3)
                {
                    ComMethod.IniWriteValue("info", "psw3", EncodePsw(pswBox.Password.Trim()), System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                }
                else
                {
                    // When all three slots hold other accounts, slots 2 and 3 shift down and the
                    // new account goes into slot 3, dropping the old slot 1. Example: alice, bob,
                    // carol plus dave gives bob, carol, dave. psw2 and psw3 are copied in their
                    // stored form, without being decoded and encoded again.
                    ComMethod.IniWriteValue("info", "name1", name2, System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                    ComMethod.IniWriteValue("info", "psw1", psw2, System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));

                    ComMethod.IniWriteValue("info", "name2", name3, System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                    ComMethod.IniWriteValue("info", "psw2", psw3, System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));

                    ComMethod.IniWriteValue("info", "name3", txt_name.Text.Trim(), System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                    ComMethod.IniWriteValue("info", "psw3", EncodePsw(pswBox.Password.Trim()), System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                }


            }
            else
            {
                // With remember off, every slot whose stored name equals this account is blanked,
                // name and password both. Each slot is read straight from the file, not from the
                // cached fields.
                ComMethod.IniWriteValue("config", "rember", "false", System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                // 不记住密码：删除该账号已保存的账号和密码
                for (int i = 1; i <= 3; i++)
                {
                    if (ComMethod.IniReadValue("info", "name" + i, System.IO.Path.Combine(ComMethod.basePath, "pswd.ini")) == txt_name.Text.Trim())
                    {
                        ComMethod.IniWriteValue("info", "name" + i, string.Empty, System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                        ComMethod.IniWriteValue("info", "psw" + i, string.Empty, System.IO.Path.Combine(ComMethod.basePath, "pswd.ini"));
                    }
                }
            }
        }

        /// <summary>
        /// 记住的密码以当前 Windows 用户的数据保护（DPAPI）加密后保存
        /// </summary>
        private static string EncodePsw(string psw)
        {
            // The password is taken as UTF-8 bytes, protected with DPAPI in CurrentUser scope with
            // no extra entropy, and turned into Base64 so it fits in an INI value. Only the same
            // Windows user can unprotect it.
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(psw), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// 解密记住的密码；旧版本只以 Base64 保存的密码照旧读出
        /// </summary>
        private static string DecodePsw(string psw)
        {
            try
            {
                // Only CryptographicException is caught, which covers Base64 data that DPAPI
                // cannot unprotect; such text is passed to ComMethod.DecodeBase64 instead. Input
                // that is not valid Base64 fails earlier in FromBase64String and is not caught
                // here.
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(psw), null, DataProtectionScope.CurrentUser));
            }
            catch (CryptographicException)
            {
                return ComMethod.DecodeBase64(psw);
            }
        }

        /// <summary>
        /// Joins basePath and the relative name by plain string concatenation, the same way the
        /// hover handlers build their images.
        /// </summary>
        private ImageSource getImageSourceByName(string pathName)
        {

            ImageSource source = new BitmapImage(new Uri(ComMethod.basePath + pathName, UriKind.RelativeOrAbsolute));
            return source;

        }
        #endregion

        /// <summary>
        /// 关闭界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_exit_MouseDown(object sender, MouseButtonEventArgs e)
        {
              // The pressed image is shown while the confirm dialog is open. After the modal
              // returns, global.IsExit decides whether to close; otherwise the normal image is
              // restored.
              img_exit.Source = ComMethod.getImageSourceByString("img/登录退出按钮d.png");

            FrmExit frmexit = new FrmExit();
            frmexit.ShowDialog();
            if (global.IsExit)
                this.Close();
            else
            {
                img_exit.Source = ComMethod.getImageSourceByString("img/登录退出按钮.png");
            }

        }
        /// <summary>
        /// Acts only when the element sits directly in a Canvas. It gets one more than the highest
        /// ZIndex among its siblings. Example: siblings at 0 and 3 give 4; with no siblings,
        /// DefaultIfEmpty yields 0, so the element gets 1.
        /// </summary>
        public static void BringToFront(Image element)
        {
            if (element == null) return;
            var parent = element.Parent as Canvas;
            if (parent == null) return;
            var maxZ = parent.Children.OfType<UIElement>()
                .Where(x => x != element)
                .Select(x => Panel.GetZIndex(x))
                .DefaultIfEmpty(0)
                .Max();
            Panel.SetZIndex(element, maxZ + 1);
        }
    }
}
