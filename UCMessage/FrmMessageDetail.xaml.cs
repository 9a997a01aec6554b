/*
 * Shows one system message in a window with a title label, a detail text box and an image button
 * that only closes it. The constructor scales the window size from a 1920x1080 design to the
 * primary screen and stretches a background image over it. Its child controls are placed through
 * Position helpers at sizes the screen ratio does not change. Content arrives by setting m_Title
 * and m_Detail, whose setters write straight to their controls. The static helpers in the region
 * compute a screen-scaled size and margin for an image, label or text box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Common;

namespace UCMessage
{
    /// <summary>
    /// FrmMessageDetail.xaml 的交互逻辑
    /// </summary>
    public partial class FrmMessageDetail : Window
    {
        private static double width = SystemParameters.PrimaryScreenWidth;
        private static double heigth = SystemParameters.PrimaryScreenHeight;
        /// <summary>
        /// Image paths are joined to the current working directory, not the executable's folder.
        /// </summary>
        private static string basePath = Environment.CurrentDirectory + "\\";
        private static double width_d = 1920;
        private static double heigth_d = 1080;

        private string m_title;
        private string m_time;
        private string m_detail;
        public string m_Title
        {
            get
            {
                return m_title;
            }
            set
            {
                this.m_title = value;
                // The prefix is replaced by a single space rather than removed, so such titles
                // keep a leading space; titles without it are shown unchanged.
                lb_title.Content = m_title.Replace("系统消息：", " ");
            }
        }
        public string m_Time
        {
            get
            {
                return m_time;
            }
            set
            {
                this.m_time = value;
            }
        }
        public string m_Detail
        {
            get
            {
                return m_detail;
            }
            set
            {
                this.m_detail = value;
                // The text box shows the detail as given, with no trimming or formatting.
                txt_detail.Text = m_detail;
            }
        }

        public FrmMessageDetail()
        {
            InitializeComponent();
            this.Title = @global.ProjectName;
            // Only the window size follows the screen, e.g. 986x573 stays as is at 1920x1080 and
            // becomes about 657x382 at 1280x720.
            this.Width = 986 * width / width_d;
            this.Height = 573 * heigth / heigth_d;
            ImageBrush ib = new ImageBrush();
            ib.ImageSource =getImageSourceByString("img/系统消息背景.png");
            ib.Stretch = Stretch.Fill;
            this.Background = ib;
            img_ok.Source =getImageSourceByString("img/知道了.png");
            //按钮图片的尺寸不缩放
            Position.ImageNoZoom(252, 88, 391, 465, img_ok);
            Position.LableNoZoom(24, 100, 40, 42.6, 105.6, lb_tag1);
            Position.LableNoZoom(24, 764, 40, 126.5, 105.6, lb_title);
            Position.LableNoZoom(24, 100, 40, 42.6, 162.5, lb_tag2);
            Position.TextBoxNoZoom(24, 800, 300, 140.0, 167.6, txt_detail);
            // Line height is a fixed 40 units set as an attached property on the text box, not
            // scaled with the screen.
            TextBlock.SetLineHeight(txt_detail, 40);
        }
        private static ImageSource getImageSourceByString(string path)
        {
            return PubMethod.getImageSourceByPath(basePath+path);
        }

        private void img_ok_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Closing is the only effect; no shared state changes.
            Close();
        }

        #region 左侧自定义图片设置 方法

        /// <summary>
        /// Margin is px/128 of the leftover screen width and py/256 of the leftover height; e.g. at
        /// 1920 wide, px 64 centres the 252-wide image, since 64*(1920-252)/128 = 834 =
        /// (1920-252)/2.
        /// </summary>
        public static void imgBtnSet(double w, double h, double px, double py, Image img)
        {
            img.Width = 252 * w / width_d;
            img.Height = 88 * h / heigth_d;
            img.Margin = new Thickness(px * (w - img.Width) / 128, py * (h - img.Height) / 256, 0, 0);
        }

        /// <summary>
        /// 标题文字设置
        /// </summary>
        public static void TitleLableSet(double w, double h, double px, double py, Label lb)
        {
            lb.Width = 100 * w / width_d;
            lb.Height = 40 * h / heigth_d;
            // Font size follows the width ratio only, e.g. 24 becomes 16 on a 1280-wide screen.
            lb.FontSize = 24 * w / width_d;
            lb.Margin = new Thickness(px * (w - lb.Width) / 128, py * (h - lb.Height) / 256, 0, 0);
        }
        /// <summary>
        /// 标签设置
        /// </summary>
        public static void TimeLableSet(double w, double h, double px, double py, Label lb)
        {
            lb.Width = 220 * w / width_d;
            lb.Height = 40 * h / heigth_d;
            lb.FontSize = 24 * w / width_d;
            lb.Margin = new Thickness(px * (w - lb.Width) / 128, py * (h - lb.Height) / 256, 0, 0);
        }

        /// <summary>
        /// 标签设置
        /// </summary>
        public static void captionlableSet(double w, double h, double px, double py, Label lb)
        {
            lb.Width = 764 * w / width_d;
            lb.Height = 40 * h / heigth_d;
            lb.FontSize = 24 * w / width_d;
            lb.Margin = new Thickness(px * (w - lb.Width) / 128, py * (h - lb.Height) / 256, 0, 0);
        }
        /// <summary>
        /// 详情文本框设置
        /// </summary>
        public static void txtDetailSet(double w, double h, double px, double py, TextBox txt)
        {
            txt.Width = 800 * w / width_d;
            txt.Height = 300 * h / heigth_d;
            txt.FontSize = 24 * w / width_d;
            txt.Margin = new Thickness(px * (w - txt.Width) / 128, py * (h - txt.Height) / 256, 0, 0);
        }
        #endregion
    }
}
