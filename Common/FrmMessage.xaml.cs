/*
 * Modal notice window scaled from a 640x372 design to the primary screen; its static IsSuccess
 * turns a Service reply into true or a shown notice and ends the program on an expired token.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Common
{
    /// <summary>
    /// 提示框：type 0 成功，1、2 警告；点击“知道了”关闭
    /// </summary>
    public partial class FrmMessage : Window
    {
        /// <summary>
        /// Screen size is read once per run, when the class is first used.
        /// </summary>
        private static double width = SystemParameters.PrimaryScreenWidth;
        private static double heigth = SystemParameters.PrimaryScreenHeight;
        private static double width_d = 1920;
        private static double heigth_d = 1080;

        public FrmMessage(int type, string msg)
        {
            InitializeComponent();
            this.Title = @global.ProjectName;
            // On a 1366x768 screen this gives about 455x265.
            this.Width = 640 * width / width_d;
            this.Height = 372 * heigth / heigth_d;
            ImageBrush ib = new ImageBrush();
            ib.ImageSource = ComMethod.getImageSourceByString("img/系统消息背景.png");
            ib.Stretch = Stretch.Fill;
            this.Background = ib;
            // Any type other than 0 gets the prompt title.
            lb_title.Content = type == 0 ? "成功" : "提示";
            // 以下为 640x372 的设计像素，Viewbox 随窗口大小缩放
            Position.LableNoZoom(24, 200, 40, 42.6, 20, lb_title);
            txt_msg.Text = msg;
            txt_msg.FontSize = 24;
            txt_msg.Width = 540;
            txt_msg.Margin = new Thickness(50, 90, 0, 0);
            img_ok.Source = ComMethod.getImageSourceByString("img/知道了.png");
            Position.ImageNoZoom(252, 88, 194, 250, img_ok);
        }

        /// <summary>
        /// 服务器返回是否成功（Status "1"）；否则提示（无法连接时 msg9001），token 失效（1005）时关闭程序
        /// </summary>
        public static bool IsSuccess(baseinfo ret)
        {
            if (ret != null && ret.Status == "1")
                return true;
            // A null reply means no connection or no readable JSON, shown as msg9001.
            FrmMessage fm = new FrmMessage(1, ret == null ? MessageInfo.msg9001 : ret.Msg);
            fm.ShowDialog();
            // Runs only after the dialog is closed, and the method still returns false.
            if (ret != null && ret.Status == "0" && ret.Error_Code == "1005")
                Application.Current.Shutdown();
            return false;
        }

        private void img_ok_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
