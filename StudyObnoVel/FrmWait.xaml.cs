/*
 * Waiting dialog that closes itself when the given BackgroundWorker completes.
 */
using System.ComponentModel;
using System.Windows;
using Common;

namespace StudyObnoVel
{
    /// <summary>
    /// 等待框：后台任务结束时关闭
    /// </summary>
    public partial class FrmWait : Window
    {
        public FrmWait(BackgroundWorker bg)
        {
            InitializeComponent();
            this.Title = @global.ProjectName;
            // Create it before the worker can finish; a completion raised earlier never reaches
            // this handler and the window stays open.
            bg.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bg_RunWorkerCompleted);
        }

        private void bg_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Close();
        }
    }
}
