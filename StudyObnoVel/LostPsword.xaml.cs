/*
 * Dialog scaled to the window that opens it; the caller fills in the phone number and the server's
 * caption through write-only properties.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Common;

namespace StudyObnoVel
{
    /// <summary>
    /// 忘记密码、密码过期：请用户拨打项目的客服电话
    /// </summary>
    public partial class LostPsword : Window
    {
        private static double width_d = 1920;
        private static double heigth_d = 1080;

        /// <summary>
        /// 客服电话
        /// </summary>
        public string m_TelPhone
        {
            // Wraps the number in a fixed sentence; setting it again replaces the text.
            set { txt_tel.Text = "请拨打客服电话 " + value + " 找回密码。"; }
        }

        /// <summary>
        /// 服务器的提示（如密码已过期）
        /// </summary>
        public string m_Caption
        {
            set { txt_caption.Text = value; }
        }

        /// <param name="w">打开它的窗口的宽度</param>
        /// <param name="h">打开它的窗口的高度</param>
        public LostPsword(double w, double h)
        {
            InitializeComponent();
            this.Title = @global.ProjectName;
            // A 1366-wide opener gives 831*1366/1920 ≈ 591.2.
            this.Width = 831 * w / width_d;
            // Height uses the opener's height, so the aspect follows the opener, not the design.
            this.Height = 546 * h / heigth_d;
            ImageBrush ib = new ImageBrush();
            ib.ImageSource = ComMethod.getImageSourceByString("img/授权弹窗框.png");
            ib.Stretch = Stretch.Fill;
            this.Background = ib;
            image_close.Source = ComMethod.getImageSourceByString("img/授权框关闭.png");
            img_ok.Source = ComMethod.getImageSourceByString("img/知道了.png");
        }

        /// <summary>
        /// Closes without a result; the dialog returns nothing to its caller.
        /// </summary>
        private void image_close_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
