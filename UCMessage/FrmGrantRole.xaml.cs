/*
 * Shows a dialog where the user types an 11-digit phone number and presses one of two image
 * buttons, and reports the result through shared @global fields (g_phonereturndata, G_Phone,
 * optype). The constructor sizes and places every control by scaling a 1920x1080 design to the
 * primary screen, using static helpers that all follow the same margin scheme. The first button
 * validates the number and posts action "1" through Service.Post_Phone. In Type 2 the second
 * button posts action "2". Type must be set after construction, because its setter writes to
 * controls that InitializeComponent creates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using System.ComponentModel;
using Common;

namespace UCMessage
{
    /// <summary>
    /// FrmGrantRole.xaml 的交互逻辑
    /// </summary>
    public partial class FrmGrantRole : Window
    {
        /// <summary>
        /// Screen size is read once, when the class is first used, so a resolution change while the
        /// program runs does not affect windows created later.
        /// </summary>
        private static double width = SystemParameters.PrimaryScreenWidth;
        private static double heigth = SystemParameters.PrimaryScreenHeight;
        /// <summary>
        /// Images resolve under the process's current working directory, which depends on where the
        /// program was started and is not necessarily the executable's folder; the trailing
        /// backslash lets relative paths be appended directly.
        /// </summary>
        private static string basePath = Environment.CurrentDirectory + "\\";
        /// <summary>
        /// Design resolution that every pixel size below is scaled from, e.g. the 831-wide window
        /// becomes 831*1280/1920 = 554 on a 1280-wide screen.
        /// </summary>
        private static double width_d = 1920;
        private static double heigth_d = 1080;

        /// <summary>
        /// Stays 0 until Type is set; only 1 and 2 select images and outcomes, and any other value
        /// makes the handlers skip every Type-specific step.
        /// </summary>
        private int type;
        public int Type
        {
            get
            {
                return type;
            }
            set
            {
                this.type = value;
                // Type 1 reloads the same images the constructor already set; type 2 swaps in the
                // confirm-change and cancel-reminder images.
                if (type == 1)
                {
                    this.img_btn1.Source = getImageSourceByString( "img/授权同意.png");
                    this.img_btn2.Source = getImageSourceByString( "img/授权不同意.png");
                }
                else if (type == 2)
                {

                    this.img_btn1.Source = getImageSourceByString( "img/确认修改.png");
                    this.img_btn2.Source =getImageSourceByString( "img/取消提醒.png");
                }
            }
        }
        public FrmGrantRole()
        {
            InitializeComponent();
            // In the designer the screen-based sizing and file-based images are skipped, so the
            // XAML layout is shown as authored.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.Width = 831 * width / width_d;
                this.Height = 546 * heigth / heigth_d;
                // Centres the window on the primary screen using the size just scaled.
                Left = ( width - this.Width) / 2;
                Top = ( heigth - this.Height) / 2;
                // Both separators share px 5; py 22 and 100 are 256ths of the leftover screen
                // height.
                splitSet( width, heigth,  5, 22, separator1);
                splitSet( width, heigth,  5, 100, separator2);
                this.Title =@global.ProjectName;
                ImageBrush ib = new ImageBrush();
                ib.ImageSource = getImageSourceByString( "img/授权弹窗框.png");
                ib.Stretch = Stretch.Fill;
                this.Background = ib;
                lbTitleSet( width, heigth, 20, 6, lb_title);
                image_close.Source = getImageSourceByString( "img/授权框关闭.png");
                imgCloseSet( width, heigth, 52, 8, image_close);

                lbText1Set( width, heigth, 4, 30, lb_text1);
                lb_text2.Content = "选中既视为同意以下所填写手机号接收学习云系统消息短信提醒。";
                lbText2Set( width, heigth, 14, 45, lb_text2);
                // Hidden rather than Collapsed, so the label keeps its layout space while showing
                // nothing.
                lb_text3.Visibility = Visibility.Hidden;
                lb_text4.Content = "手机号：";
                // The phone label reuses the first label's size and shares py 88 with the text
                // box, so the two line up on one row.
                lbText1Set( width, heigth,  4,  88, lb_text4);
                TextBoxSet( width, heigth, 14, 88, txt_phone);
                img_btn1.Source = getImageSourceByString( "img/授权同意.png");
                // At 1920x1080 this 205x64 button gets a left margin of 15*(1920-205)/128 ≈ 201
                // and a top margin of 113*(1080-64)/256 ≈ 448; img_btn2 at px 32 starts near 429.
                imgArgreeSet( width, heigth, 15, 113, img_btn1);
                img_btn2.Source = getImageSourceByString( "img/授权不同意.png");
                imgArgreeSet( width, heigth, 32, 113, img_btn2);
            }
        }
        /// <summary>
        /// 关闭图片设置
        /// </summary>
        public static void imgCloseSet(double w, double h, double px, double py, Image img)
        {
            // Size scales with the screen, then the margin puts the top-left corner at px/128 of
            // the width left over after the element and py/256 of the leftover height; both are
            // measured against the screen, not the window.
            img.Width = 36 * w / width_d;
            img.Height = 35 * h / heigth_d;
            img.Margin = new Thickness(px * (w - img.Width) / 128, py * (h - img.Height) / 256, 0, 0);
        }
        /// <summary>
        /// 按钮图片设置
        /// </summary>
        public static void imgArgreeSet(double w, double h, double px, double py, Image img)
        {
            img.Width = 205 * w / width_d;
            img.Height = 64 * h / heigth_d;
            img.Margin = new Thickness(px * (w - img.Width) / 128, py * (h - img.Height) / 256, 0, 0);
        }
        /// <summary>
        /// 标题文字设置
        /// </summary>
        public static void lbTitleSet(double w, double h, double px, double py, Label lb)
        {
            lb.Width = 341 * w / width_d;
            lb.Height = 52 * h / heigth_d;
            // Font size follows the width ratio only, so on a screen with another aspect ratio
            // text keeps its horizontal proportion.
            lb.FontSize = 32 * w / width_d;
            lb.Margin = new Thickness(px * (w - lb.Width) / 128, py * (h - lb.Height) / 256, 0, 0);
        }
        /// <summary>
        /// 横线设置
        /// </summary>
        public static void splitSet(double w, double h, double px, double py, Separator lb)
        {
            lb.Width = 700 * w / width_d;
            lb.Height = 2 * h / heigth_d;
            lb.Margin = new Thickness(px * (w - lb.Width) / 128, py * (h - lb.Height) / 256, 0, 0);
        }

        /// <summary>
        /// 标签设置
        /// </summary>
        public static void lbText1Set(double w, double h, double px, double py, Label lb)
        {
            lb.Width = 130 * w / width_d;
            lb.Height = 44 * h / heigth_d;
            lb.FontSize = 24 * w / width_d;
            lb.Margin = new Thickness(px * (w - lb.Width) / 128, py * (h - lb.Height) / 256, 0, 0);
        }
        /// <summary>
        /// 标签设置
        /// </summary>
        public static void lbText2Set(double w, double h, double px, double py, Label lb)
        {
            lb.Width = 680 * w / width_d;
            lb.Height = 50 * h / heigth_d;
            lb.FontSize = 20 * w / width_d;
            lb.Margin = new Thickness(px * (w - lb.Width) / 128, py * (h - lb.Height) / 256, 0, 0);
        }
        /// <summary>
        /// 文本框设置
        /// </summary>
        public static void TextBoxSet(double w, double h, double px, double py, TextBox lb)
        {
            lb.Width = 300 * w / width_d;
            lb.Height = 36 * h / heigth_d;
            lb.FontSize = 20 * w / width_d;
            lb.Margin = new Thickness(px * (w - lb.Width) / 128, py * (h - lb.Height) / 256, 0, 0);
        }
        /// <summary>
        /// Type 1 clears g_phonereturndata and closes; type 2 posts action "2" with an empty phone
        /// and, on Status "1", stores the returned Msg and sets optype 3.
        /// </summary>
        private void img_btn2_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (type == 1)
            {
                @global.g_phonereturndata = string.Empty;
            }
            else if (type == 2)
            {
                baseinfo temp = Service.Post_Phone("2", @global.G_token, string.Empty);
                // A null response shows nothing; the window closes with the shared fields
                // unchanged.
                if (temp != null)
                {
                    if (temp.Status == "1")
                    {
                        @global.g_phonereturndata = temp.Msg;
                        @global.optype = 3;
                    }
                    else if (temp.Status == "0"&&temp.Error_Code=="1005")
                    {
                        //token失效，通知用户重新登陆并关闭程序
                        FrmMessage fm = new FrmMessage(1, temp.Msg);
                        fm.ShowDialog();
                        // Shutdown does not end this method, so execution still continues to the
                        // Close call below.
                        Application.Current.Shutdown();
                    }
                    else
                    {
                        FrmMessage fm = new FrmMessage(1, MessageInfo.msg9001);
                        fm.ShowDialog();
                        // Returning without Close keeps the dialog open so the user can try again.
                        return;
                    }
                }
            }
            Close();
        }

        /// <summary>
        /// On Status "1" both the returned Msg and the submitted number are recorded, and optype
        /// becomes 1 or 2 to match Type; any other Type leaves optype as it was.
        /// </summary>
        private void img_btn1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // checkPhone has already shown its own message, and the dialog stays open.
            if (!checkPhone(txt_phone.Text.Trim()))
            {
                return;
            };

            baseinfo temp = Service.Post_Phone("1", @global.G_token, txt_phone.Text.Trim());
            if (temp != null)
            {
                if (temp.Status == "1")
                {
                    @global.g_phonereturndata = temp.Msg;
                    @global.G_Phone = txt_phone.Text.Trim();

                    if (type == 1)
                        @global.optype = 1;
                    else if (type == 2)
                        @global.optype = 2;
                }
                else if (temp.Status == "0"&&temp.Error_Code=="1005")
                {
                    //token失效，通知用户重新登陆并关闭程序
                    FrmMessage fm = new FrmMessage(1, temp.Msg);
                    fm.ShowDialog();
                    Application.Current.Shutdown();
                }
                else
                {
                    FrmMessage fm = new FrmMessage(1, MessageInfo.msg9001);
                    fm.ShowDialog();
                    return;
                }
            }
            Close();
        }

        /// <summary>
        /// Enter loads the "s" image for the current Type and the matching Leave handler restores
        /// the plain one.
        /// </summary>
        private void img_btn1_MouseEnter(object sender, MouseEventArgs e)
        {
            if (type == 1)
                this.img_btn1.Source =getImageSourceByString("img/授权同意s.png");
            else if (type == 2)
                this.img_btn1.Source = getImageSourceByString("img/确认修改s.png");
        }

        private void img_btn1_MouseLeave(object sender, MouseEventArgs e)
        {
            if (type == 1)
                this.img_btn1.Source = getImageSourceByString("img/授权同意.png");
            else if (type == 2)
                this.img_btn1.Source = getImageSourceByString("img/确认修改.png");
        }

        private void img_btn2_MouseEnter(object sender, MouseEventArgs e)
        {
            if (type == 1)
                this.img_btn2.Source = getImageSourceByString("img/授权不同意s.png");
            else if (type == 2)
                this.img_btn2.Source = getImageSourceByString("img/取消提醒s.png");
        }

        private void img_btn2_MouseLeave(object sender, MouseEventArgs e)
        {
            if (type == 1)
                this.img_btn2.Source = getImageSourceByString("img/授权不同意.png");
            else if (type == 2)
                this.img_btn2.Source = getImageSourceByString("img/取消提醒.png");
        }
        private void image_close_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Closing through the icon sets optype 4 without calling the service or touching
            // g_phonereturndata or G_Phone.
            @global.optype = 4;
            Close();
        }

        private static ImageSource getImageSourceByString(string path)
        {
            return PubMethod.getImageSourceByPath(basePath+path);
        }

        /// <summary>
        /// Checks stop at the first failure, each showing a message: empty gives msg1005, while
        /// wrong length or non-digits give msg1006; e.g. "1380013800" (10 characters) fails on
        /// length and "1380013800a" on digits.
        /// </summary>
        private bool checkPhone(string phone)
        {
            if (string.IsNullOrEmpty(phone))
            {
                FrmMessage fm = new FrmMessage(1, MessageInfo.msg1005);
                fm.ShowDialog();
                return false;
            }
            if (phone.Length != 11)
            {
                FrmMessage fm = new FrmMessage(1, MessageInfo.msg1006);
                fm.ShowDialog();
                return false;
            }
            if (!isNumberic(phone))
            {
                FrmMessage fm = new FrmMessage(1, MessageInfo.msg1006);
                fm.ShowDialog();
                return false;
            }

            return true;
        }

        private bool isNumberic(string message)
        {
            // Only the ASCII digits 0-9: \d would also pass full-width and other Unicode digits.
            System.Text.RegularExpressions.Regex rex =
              new System.Text.RegularExpressions.Regex(@"^[0-9]+$");
            // The anchors force the whole string to match; an empty string fails because + needs
            // at least one digit.
            if (rex.IsMatch(message))
            {
                return true;
            }
            else
                return false;
        }
    }
}
