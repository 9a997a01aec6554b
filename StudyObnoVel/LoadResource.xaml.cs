using System;
using System.Net;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Web.Script.Serialization;
using System.Threading;
using System.Security.Permissions;
using Common;
using System.Windows.Threading;

namespace StudyObnoVel
{
    /// <summary>
    /// LoadResource.xaml 的交互逻辑
    /// </summary>
    public partial class LoadResource : Window
    {
        // 原始分辨率
        static double width = 1920; static double heigth = 1080;
        static double m_width = 1920;
        static double m_height = 1080;
        public string EncryPath = string.Empty;
        private string m_savepath;
        private bool m_isdownload = false;
        public int DownLoadType = 0; // 1 : 资源下载窗口 2：下载DSO压缩包
        public LoadResource(string DownPath, string SavePath)
        {
            InitializeComponent();

            Title = @global.ProjectName+" 资源下载";

            ImageBrush brush = new ImageBrush();
            brush.ImageSource = ComMethod.getImageSourceByString("img/资源下载框.png");
            brush.Stretch = Stretch.Fill;
            this.Background = brush;
            // The size is scaled by m_width/1920. With m_width at 1920 this gives 816 by 390.
            this.Width = 816 * m_width / width;
            this.Height = 390 * m_height / heigth;
            Lb1Set(m_width, m_height, 23, 7, lb1);
            Lb2Set(m_width, m_height, 3, 26, lb2);
            Lb3Set(m_width, m_height, 42, 38, lb3);
            Lb4Set(m_width, m_height, 10, 57, lb4);
            Lb5Set(m_width, m_height, 28, 78, lb5);
            Lb6Set(m_width, m_height, 47, 68, lb_bfb);
            probarset(m_width, m_height, 11, 69, pbDown);
            m_savepath = SavePath;
            // This probe issues a full GET and closes it, then DownloadHttpFile requests the same
            // URL again. If no download starts, the window closes once shown and the caller reports
            // the failure.
            if (HttpFileExist(DownPath))
            {
                DownloadHttpFile(DownPath, SavePath);
            }
            if (!m_isdownload)
                Dispatcher.BeginInvoke(new Action(Close));
            

        }

        #region 文件下载

        public delegate void ProgressBarSetter(double value);

        public void DownloadHttpFile(string http_url, string save_url)
        {
            WebRequest wRequest;
            WebResponse response = null;
            wRequest = WebRequest.Create(http_url);
            try
            {
                response = wRequest.GetResponse();
            }
            catch (WebException)
            {
            }
            if (response == null)
            {
                return;
            }

            // The bar's Maximum is the byte count from the Content-Length header (-1, shown as 0,
            // when the header is missing); the final update sets it to the bytes actually written.
            pbDown.Maximum = response.ContentLength;
            m_isdownload = true;
            ThreadPool.QueueUserWorkItem(obj =>
            {
                Stream stream = null;
                Stream stream2 = null;
                try
                {
                    stream = response.GetResponseStream();
                    // FileMode.Create truncates any existing file at the save path before writing.
                    stream2 = new FileStream(save_url, FileMode.Create);
                    byte[] buffer = new byte[1024];
                    long currentDownloadSize = 0;
                    int size = stream.Read(buffer, 0, buffer.Length);
                    while (size > 0)
                    {
                        stream2.Write(buffer, 0, size);
                        currentDownloadSize += size;
                        size = stream.Read(buffer, 0, buffer.Length);
                        // This runs on a pool thread, so the count is marshalled to the UI dispatcher.
                        // The long is boxed and passed to a delegate taking a double.
                        if (size > 0)
                            pbDown.Dispatcher.BeginInvoke(new ProgressBarSetter(SetProgressBar), currentDownloadSize);
                    }
                    stream.Close();
                    stream2.Close();
                    // Only after the file is closed, the final update carries the total size as
                    // Maximum too, which is what triggers encryption and closing (an empty body too).
                    pbDown.Dispatcher.BeginInvoke(new Action(() => { pbDown.Maximum = currentDownloadSize; SetProgressBar(currentDownloadSize); }));
                }
                catch (Exception)
                {
                    // A read or write failed (network, disk): the streams are closed and the window closes
                    // with G_IsDownLoad still false, so the caller reports the failure.
                    if (stream != null) stream.Close();
                    if (stream2 != null) stream2.Close();
                    pbDown.Dispatcher.BeginInvoke(new Action(() => { m_isdownload = false; Close(); }));
                }
            });
        }

        // 判断文件是否存在
        private bool HttpFileExist(string http_file_url)
        {
            //设置参数
            WebResponse response = null;
            bool result = false;
            try
            {
                //发送请求并获取相应回应数据
                response = WebRequest.Create(http_file_url).GetResponse();
                // Any exception, including a 404 surfaced as WebException, is treated as "does not
                // exist".
                result = response == null ? false : true;
            }
            catch (Exception)
            {
                //直接捕获异常并返回结果
                result = false;
            }
            finally
            {
                //关闭回应对象
                if (response != null)
                {
                    response.Close();
                }
            }
            return result;
        }

        public void SetProgressBar(double value)
        {
            this.pbDown.Value = value;
            // The percentage is rounded to two decimals. The padding below keys on the string
            // length: "50" gets three spaces, "100" gets two, "12.5" gets one, and longer values
            // get none.
            string str = Math.Round((value / this.pbDown.Maximum) * 100, 2).ToString();
            if (str.Length == 2)
            {
                this.lb_bfb.Content = str + "   %";
            }
            else if (str.Length == 3)
            {
                this.lb_bfb.Content = str + "  %";
            }
            else if (str.Length == 4)
            {
                this.lb_bfb.Content = str + " %";
            }
            else
            {
                this.lb_bfb.Content = str + "%";
            }

            // Only the final update, sent after the file is closed, has the value equal to
            // Maximum (for an empty body both are 0).
            if (value == this.pbDown.Maximum)
            {
                this.lb5.Content = "数据缓存中.....";
                // 下载完成
                @global.G_IsDownLoad = true;
                // Only type 1 encrypts and deletes. Any other value just closes once the download
                // ends.
                if (DownLoadType == 1)// 课程资源下载
                {
                    // 文件下载完成以后，删除掉原始资源压缩文件
                    if (System.IO.File.Exists(m_savepath))
                    {
                        // Encryption runs on the UI thread after the writer has closed the file.
                        ComMethod.EncryptFile(m_savepath, EncryPath);
                        // The plain package is removed only after EncryptFile returns. If it
                        // throws, the original stays on disk.
                        System.IO.File.Delete(m_savepath);
                    }
                }
                
                this.Close();
            }
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 赋值
            Common.baseinfo msg = Common.Service.Post_MingYan(Common.@global.G_token);

            if (null != msg && "1" == msg.Status)
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                // Msg carries the JSON body. The quote is shown only when both Data and Say_Arr
                // are present, and the labels otherwise stay empty.
                mingyaninfo Value = js.Deserialize<mingyaninfo>(msg.Msg);
                if (null != Value)
                {
                    if (null != Value.Data && null != Value.Data.Say_Arr)
                    {
                        lb2.Content = Value.Data.Say_Arr.Content;
                        lb3.Content = "——" + Value.Data.Say_Arr.Author;
                    }
                }
            }
            else
            {
                // Error code 1005 with status "0" shuts down the whole application instead of only
                // the window.
                if (null != msg && "0" == msg.Status && "1005" == msg.Error_Code)
                {
                    FrmMessage frmMessage = new FrmMessage(1, msg.Msg);
                    frmMessage.ShowDialog();
                    Application.Current.Shutdown();
                }
                else
                {
                    FrmMessage frmMessage = new FrmMessage(1, MessageInfo.msg9001);
                    frmMessage.ShowDialog();
                }

            }
            
        }

        #region 全部控件结构的设定
        /// <summary>
        /// 下载中。。。。
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="px"></param>
        /// <param name="py"></param>
        /// <param name="lb"></param>
        public static void Lb1Set(double w, double h, double px, double py, Label lb)
        {
            // All sizes are authored for 1920x1080 and scaled by w/width and h/heigth. At the
            // default values they stay unchanged, so a 42pt font stays 42.
            lb.Width = 180 * w / width;
            lb.Height = 66 * h / heigth;
            lb.FontSize = 42 * w / width;
            Thickness th = new Thickness();
            // Margins scale the remaining free space: px is in 1/128ths of the free width and py
            // in 1/256ths of the free height. For example, for lb1 at 1920 wide, (1920-180)*23/128
            // ≈ 312.7.
            th.Left = px * (w - lb.Width) / 128;
            th.Top = py * (h - lb.Height) / 256;
            lb.Margin = th;
        }
        /// <summary>
        /// 名言展示
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="px"></param>
        /// <param name="py"></param>
        /// <param name="lb"></param>
        public static void Lb2Set(double w, double h, double px, double py, Label lb)
        {
            lb.Width = 760 * w / width;
            lb.Height = 50 * h / heigth;
            lb.FontSize = 32 * w / width;
            Thickness th = new Thickness();
            th.Left = px * (w - lb.Width) / 128;
            th.Top = py * (h - lb.Height) / 256;
            lb.Margin = th;
        }
        /// <summary>
        /// 作者信息
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="px"></param>
        /// <param name="py"></param>
        /// <param name="lb"></param>
        public static void Lb3Set(double w, double h, double px, double py, Label lb)
        {
            lb.Width = 230 * w / width;
            lb.Height = 40 * h / heigth;
            lb.FontSize = 24 * w / width;
            Thickness th = new Thickness();
            th.Left = px * (w - lb.Width) / 128;
            th.Top = py * (h - lb.Height) / 256;
            lb.Margin = th;
        }
        /// <summary>
        /// 正在下载《课程的名称》，学习过程不会消耗您的流量哦~
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="px"></param>
        /// <param name="py"></param>
        /// <param name="lb"></param>
        public static void Lb4Set(double w, double h, double px, double py, Label lb)
        {
            lb.Width = 630 * w / width;
            lb.Height = 32 * h / heigth;
            lb.FontSize = 18 * w / width;
            Thickness th = new Thickness();
            th.Left = px * (w - lb.Width) / 128;
            th.Top = py * (h - lb.Height) / 256;
            lb.Margin = th;
        }
        /// <summary>
        /// 下载状态
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="px"></param>
        /// <param name="py"></param>
        /// <param name="lb"></param>
        public static void Lb5Set(double w, double h, double px, double py, Label lb)
        {
            lb.Width = 220 * w / width;
            lb.Height = 36 * h / heigth;
            lb.FontSize = 20 * w / width;
            Thickness th = new Thickness();
            th.Left = px * (w - lb.Width) / 128;
            th.Top = py * (h - lb.Height) / 256;
            lb.Margin = th;
        }
        /// <summary>
        /// 下载进度百分比
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="px"></param>
        /// <param name="py"></param>
        /// <param name="lb"></param>
        public static void Lb6Set(double w, double h, double px, double py, Label lb)
        {
            lb.Width = 80 * w / width;
            lb.Height = 36 * h / heigth;
            lb.FontSize = 20 * w / width;
            Thickness th = new Thickness();
            th.Left = px * (w - lb.Width) / 128;
            th.Top = py * (h - lb.Height) / 256;
            lb.Margin = th;
        }

        /// <summary>
        /// 下载进度条
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="px"></param>
        /// <param name="py"></param>
        /// <param name="lb"></param>
        public static void probarset(double w, double h, double px, double py, ProgressBar lb)
        {
            lb.Width = 550 * w / width;
            lb.Height = 20 * h / heigth;
            Thickness th = new Thickness();
            th.Left = px * (w - lb.Width) / 128;
            th.Top = py * (h - lb.Height) / 256;
            lb.Margin = th;
        }
        #endregion

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is refused while a download runs and the global flag is false, so the window
            // stays open until the download sets it or fails. The flag is global, so an earlier
            // completed download also lets this window close.
            if (m_isdownload && !@global.G_IsDownLoad)
            {
                FrmMessage frmMessage = new FrmMessage(1, MessageInfo.msg0007);
                frmMessage.Show();
                e.Cancel = true;
            }
        }
    }
    #region 下载框显示的设置
    public static class DispatcherHelper
    {

        /// <summary>
        /// D O E V E N T S
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static void DoEvents()
        {
            // This pushes a nested frame and queues ExitFrames at Background priority. Every
            // higher-priority pending item, such as rendering or input, is processed before the
            // frame ends.
            DispatcherFrame dispatcherFrame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), dispatcherFrame);
            try
            {
                // InvalidOperationException is swallowed, as PushFrame throws it when the
                // dispatcher is shut down or processing is disabled.
                Dispatcher.PushFrame(dispatcherFrame);
            }
            catch (InvalidOperationException)
            {
            }

        }

        /// <summary>
        /// E X I T F R A M E S
        /// </summary>
        /// <param name="frame"></param>
        private static object ExitFrames(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }
    }
    #endregion
}
