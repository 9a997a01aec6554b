// Stand-in: the Office viewer this window would host is a renderer that can't be had here. The
// window shows the decrypted courseware file's name and byte size in its place.
using System.IO;
using System.Windows;
using Common;

namespace StudyObnoVel
{
    /// <summary>
    /// 课件窗口：显示 folder 下解密后的课件 name
    /// </summary>
    public partial class DocumentWindow : Window
    {
        public DocumentWindow(string name, string folder)
        {
            InitializeComponent();
            this.Title = @global.ProjectName + " " + name;
            lb_file.Content = name + "（" + new FileInfo(Path.Combine(folder, name)).Length + " 字节）";
        }
    }
}
