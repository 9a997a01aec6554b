// Stand-in: the Flash player this window would host is a renderer that can't be had here. The
// window shows the course animation's file name and byte size in its place.
using System;
using System.IO;
using System.Windows;

namespace Common
{
    /// <summary>
    /// 课程动画窗口；iszip 为 true 时关闭后删除解压目录 delpath
    /// </summary>
    public partial class FrmSwf : Window
    {
        public bool iszip = false;
        public string delpath = string.Empty;

        public FrmSwf(string swfPath)
        {
            InitializeComponent();
            this.Title = @global.ProjectName;
            lb_file.Content = Path.GetFileName(swfPath) + "（" + new FileInfo(swfPath).Length + " 字节）";
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (iszip && Directory.Exists(delpath))
                Directory.Delete(delpath, true);
        }
    }
}
