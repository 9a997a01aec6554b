using System.Windows;

namespace StudyObnoVel
{
    /// <summary>
    /// App.xaml 的交互逻辑：从登录窗口启动
    /// </summary>
    public partial class App : Application
    {
    }
}
