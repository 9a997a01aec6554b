/*
 * Each public method ends in NoZoom or Zoom, or repeats Zoom's math, and sets Width, Height and
 * the whole Margin, so a margin set earlier is replaced; the Label and text variants set FontSize
 * first.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    /// <summary>
    /// 控件定位：NoZoom 按设计像素原样设置；Zoom 按实际大小 / 1920x1080 缩放，
    /// 左（右）边距为剩余宽度的 px/128，上边距为剩余高度的 py/256
    /// </summary>
    public static class Position
    {
        private static double width_d = 1920;
        private static double heigth_d = 1080;

        private static void NoZoom(double w, double h, double left, double top, FrameworkElement fe)
        {
            fe.Width = w;
            fe.Height = h;
            fe.Margin = new Thickness(left, top, 0, 0);
        }

        public static void ImageNoZoom(double w, double h, double left, double top, Image img)
        {
            NoZoom(w, h, left, top, img);
        }

        public static void LableNoZoom(double font, double w, double h, double left, double top, Label lb)
        {
            lb.FontSize = font;
            NoZoom(w, h, left, top, lb);
        }

        public static void TextBoxNoZoom(double font, double w, double h, double left, double top, TextBox txt)
        {
            txt.FontSize = font;
            NoZoom(w, h, left, top, txt);
        }

        public static void PasswordBoxNoZoom(double font, double w, double h, double left, double top, PasswordBox psw)
        {
            psw.FontSize = font;
            NoZoom(w, h, left, top, psw);
        }

        internal static void Zoom(double w, double h, double actualW, double actualH, double px, double py, FrameworkElement fe)
        {
            // Example: design 1700x800 in 1366x768 gives about 1209.5x568.9; px 64 puts the left
            // margin at 64*(1366-1209.5)/128 ≈ 78.3, half the leftover, so 64 and 128 center it.
            fe.Width = w * actualW / width_d;
            fe.Height = h * actualH / heigth_d;
            // An element larger than the area gets a negative leftover and so a negative margin.
            fe.Margin = new Thickness(px * (actualW - fe.Width) / 128, py * (actualH - fe.Height) / 256, 0, 0);
        }

        public static void ImageZoom(double w, double h, double actualW, double actualH, double px, double py, Image img)
        {
            Zoom(w, h, actualW, actualH, px, py, img);
        }

        /// <summary>
        /// 同 ImageZoom，但边距从右边算起（用于靠右对齐的图片）
        /// </summary>
        public static void ImageZoomRight(double w, double h, double actualW, double actualH, double px, double py, Image img)
        {
            img.Width = w * actualW / width_d;
            img.Height = h * actualH / heigth_d;
            // The px share goes to the right margin and the left margin stays zero.
            img.Margin = new Thickness(0, py * (actualH - img.Height) / 256, px * (actualW - img.Width) / 128, 0);
        }

        public static void LableZoom(double w, double h, double font, double actualW, double actualH, double px, double py, Label lb)
        {
            // Font scales with width only, e.g. 24 at 1366 wide is about 17.1; the font is the
            // third argument here but the first in LableNoZoom.
            lb.FontSize = font * actualW / width_d;
            Zoom(w, h, actualW, actualH, px, py, lb);
        }
    }
}
