/*
 * Confirmation dialog whose answer the caller reads from global.IsExit after ShowDialog returns.
 */
using System.Windows;
using Common;

namespace StudyObnoVel
{
    /// <summary>
    /// 退出确认：结果保存在 global.IsExit
    /// </summary>
    public partial class FrmExit : Window
    {
        public FrmExit()
        {
            InitializeComponent();
            this.Title = @global.ProjectName;
            // Reset so cancelling or closing reads as no even after an earlier yes.
            @global.IsExit = false;
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            @global.IsExit = true;
            Close();
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
