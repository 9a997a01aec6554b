 /*
  * Shows one course's chapter list in a scaled window with a top bar of five navigation icons, a
  * user ID label, a QR overlay and a new-message badge. Window_Loaded and Window_SizeChanged
  * recompute every control's size and position from the current window size. Window_Loaded also
  * subscribes showppt to the chapter control and starts a one-second timer that polls for unread
  * system messages; Window_Closed stops that timer. showppt either opens a locally stored file
  * (type "1") or downloads it and records it in a per-course config.ini (type "2"). It stores the
  * paths in instance fields, which the background workers openppt and openoldppt then read, so
  * those fields must be set before a worker starts.
  */
 using System;
 using System.Collections.Generic;
 using System.ComponentModel;
 using System.Windows;
 using System.Windows.Controls;
 using System.Windows.Documents;
 using System.Windows.Input;
 using System.Windows.Media;
 using System.Windows.Media.Imaging;
 using System.Windows.Media.Animation;
 using System.Windows.Shapes;
 
 using System.Web;
 using System.Windows.Interop;
 using System.Windows.Threading;
 using Common;
 
 namespace StudyObnoVel
 {
     /// <summary>
     /// Chapter.xaml 的交互逻辑
     /// </summary>
     public partial class Chapter : Window
     {
         private static double width = SystemParameters.WorkArea.Width;        //屏幕分辨率的宽度
         private static double heigth = SystemParameters.WorkArea.Height; //屏幕分辨率的高度
         private static double width_d = 1920;
         private static double heigth_d = 1080;
        
         public Chapter()
         {
             InitializeComponent();
 
 
 
             // The brush image path is built from ComMethod.basePath. Stretch.Fill makes the image
             // cover the whole window even when the window's aspect ratio differs from the
             // image's.
             ImageBrush ib = new ImageBrush();
             ib.ImageSource = new BitmapImage(new Uri(ComMethod.basePath + "img/内容背景.png", UriKind.RelativeOrAbsolute));
             ib.Stretch = Stretch.Fill;
             this.Background = ib;
 
             Title = Common.global.ProjectName;
 
             // lb_head_MouseEnter measures this whole string, so the three-character "ID:" prefix
             // counts toward its length test.
             lb_head.Content = "ID:" + Common.global.G_UserName;
 
         
         }
 
 
         #region 窗体自动适应比例
         /// <summary>
         /// Repeats the same layout and image loading as Window_Loaded, so a change to one list
         /// must be made in the other too. Because it runs on every resize, it also re-hides the
         /// name note and the QR overlay, which closes them if they were open.
         /// </summary>
         private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
         {
             // The chapter list and QR control are sized by ComMethod helpers. The images and
             // labels below use Common.Position helpers, with the current ActualWidth and
             // ActualHeight passed each time.
             ComMethod.StudentStudyBookTab(this.ActualWidth, this.ActualHeight, 63, 200, uCChapter1);
             ComMethod.StudentStudyErWeiMa(this.ActualWidth, this.ActualHeight,120, 40, uCErWeiMa1);
 
             Common.Position.ImageZoom(165, 105, this.ActualWidth, this.ActualHeight, 65, 10, image2);
 
             // The five top icons share size arguments 85 and 87 and the same second position
             // argument, 10. They differ only in the first position argument, which steps by 7: 2,
             // 9, 16, 23, 30.
             Common.Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 2, 10, img_top1);
             Common.Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 9, 10, img_top2);
             Common.Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 16, 10, img_top3);
             Common.Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 23, 10, img_top4);
             Common.Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 30, 10, img_top5);
 
             //设置底部首页等位置和大小
             Common.Position.ImageZoomRight(85, 34, this.ActualWidth, this.ActualHeight, 2, 30, img_topwz1);
 
             // This is the one hover image that gets width 105 and first position 8; the others
             // use 85 and the same positions as the icons above them.
             Common.Position.ImageZoomRight(105, 34, this.ActualWidth, this.ActualHeight, 8, 30, img_topwz2);
 
             Common.Position.ImageZoomRight(85, 34, this.ActualWidth, this.ActualHeight, 16, 30, img_topwz3);
 
             Common.Position.ImageZoomRight(85, 34, this.ActualWidth, this.ActualHeight, 23, 30, img_topwz4);
 
             Common.Position.ImageZoomRight(85, 34, this.ActualWidth, this.ActualHeight, 30, 30, img_topwz5);
 
             Common.Position.ImageZoomRight(35, 31, this.ActualWidth, this.ActualHeight, 22, 9, img_newmessage);
 
             Common.Position.ImageZoom(397, 142, this.ActualWidth, this.ActualHeight, 2, 6, img_head);
             Common.Position.ImageZoom(118, 56, this.ActualWidth, this.ActualHeight, 102, 49.20, image_return);
 
             Common.Position.LableZoom(260, 60, 34, this.ActualWidth, this.ActualHeight, 12, 14, lb_head);
             Common.Position.LableZoom(660, 46, 28, this.ActualWidth, this.ActualHeight, 16, 34, lb_head_note);
 
             image2.Source = ComMethod.getImageSourceByString("img/项目名称.png"); //加载项目文字
             img_top1.Source = ComMethod.getImageSourceByString("img/首页.png"); //加载模块选择位置的图片
             img_top2.Source = ComMethod.getImageSourceByString("img/教学资源.png"); //加载模块选择位置的图片
             img_top3.Source = ComMethod.getImageSourceByString("img/二维码.png"); //加载模块选择位置的图片
             img_top4.Source = ComMethod.getImageSourceByString("img/消息.png"); //加载模块选择位置的图片
             img_top5.Source = ComMethod.getImageSourceByString("img/师训.png"); //加载模块选择位置的图片
             img_topwz1.Source = ComMethod.getImageSourceByString("img/首页s.png"); //加载底部选择位置的图片
             img_topwz2.Source = ComMethod.getImageSourceByString("img/教学资源s.png"); //加载底部选择位置的图片
             img_topwz3.Source = ComMethod.getImageSourceByString("img/二维码s.png"); //加载底部选择位置的图片
             img_topwz4.Source = ComMethod.getImageSourceByString("img/消息s.png"); //加载底部选择位置的图片
             img_topwz5.Source = ComMethod.getImageSourceByString("img/教案s.png"); //加载底部选择位置的图片
 
             img_head.Source = ComMethod.getImageSourceByString("img/头像.png"); //加载头像位置的图片
             image_return.Source = ComMethod.getImageSourceByString("img/返回.png"); //加载返回位置的图片
             img_newmessage.Source = ComMethod.getImageSourceByString("img/新消息.png"); //加载消息位置的图片
 
             // Both start hidden. The note appears only from lb_head_MouseEnter, and the QR
             // control only from img_top3_MouseDown.
             lb_head_note.Visibility = Visibility.Hidden;
             uCErWeiMa1.Visibility = Visibility.Hidden;
 
 
         }
 
         /// <summary>
         /// Home button. It opens a fresh StudentStudy window on the first category and closes this
         /// one.
         /// </summary>
         private void img_top1_MouseDown(object sender, MouseButtonEventArgs e)
         {
             Common.global.G_ReturnType = 0;
             // Takes the ID of the first element of G_Licateall, so that collection must hold at
             // least one item. Indexing an empty collection throws here.
             Common.global.G_TabType = Common.global.G_Licateall[0].ID;
             StudentStudy temp = new StudentStudy();
             temp.m_NewMessage = 0;
             // The new window is shown before this one closes, so at least one window stays open
             // throughout. Under WPF's default shutdown-on-last-window mode, this keeps the
             // application from exiting.
             temp.Show();
             this.Close();
         }
 
         /// <summary>
         /// Opens StudentStudy with m_Type 4, with no change to the global return or tab values.
         /// </summary>
         private void img_top2_MouseDown(object sender, MouseButtonEventArgs e)
         {
             StudentStudy temp = new StudentStudy();
             temp.m_NewMessage = 0;
             temp.m_Type = 4;
             temp.Show();
             this.Close();
         }
       
 
         /// <summary>
         /// Shows the QR overlay in place. Clicking the overlay itself hides it again.
         /// </summary>
         private void img_top3_MouseDown(object sender, MouseButtonEventArgs e)
         {
             uCErWeiMa1.Visibility = Visibility.Visible;
         }
 
         private void uCErWeiMa1_MouseDown(object sender, MouseButtonEventArgs e)
         {
             uCErWeiMa1.Visibility = Visibility.Hidden;
         }
 
         /// <summary>
         /// Both mode values are set before Show, so the new window and its message control can
         /// read them when they display.
         /// </summary>
         private void img_top4_MouseDown(object sender, MouseButtonEventArgs e)
         {
             StudentStudy temp = new StudentStudy();
             temp.m_NewMessage = 0;
             temp.m_Type = 2;
             temp.uCMessage1.m_Type = 1;
             temp.Show();
             this.Close();
         }
 
         /// <summary>
         /// Passes this window's SelectType through the global G_Type, because the new StudentStudy
         /// instance is created without any link to this window.
         /// </summary>
         private void img_top5_MouseDown(object sender, MouseButtonEventArgs e)
         {
             Common.global.G_Type = SelectType;
             Common.global.G_ReturnType = 1;
             StudentStudy temp = new StudentStudy();
             temp.m_NewMessage = 0;
             temp.m_Type = 1;
             temp.Show();
             this.Close();
         }
 
         private void lb_head_MouseLeave(object sender, MouseEventArgs e)
         {
             lb_head_note.Visibility = Visibility.Hidden;
         }
 
         /// <summary>
         /// The full name note appears only when the label text is longer than 9 characters. For
         /// example, "ID:" plus a 7-character name gives 10 and shows the note, while a 6-character
         /// name gives exactly 9 and does not.
         /// </summary>
         private void lb_head_MouseEnter(object sender, MouseEventArgs e)
         {
             if (lb_head.Content.ToString().Length > 9)
             {
                 lb_head_note.Visibility = Visibility.Visible;
                 lb_head_note.Content = Common.global.G_UserName;
             }
         }
         #endregion
 
         /// <summary>
         /// Each top icon img_topN is paired with img_topwzN. Hovering shows the pair, and leaving
         /// sets it to Collapsed, so it takes no layout space while hidden.
         /// </summary>
         private void img_top1_MouseEnter(object sender, MouseEventArgs e)
         {
             img_topwz1.Visibility = Visibility.Visible;
         }
 
         private void img_top1_MouseLeave(object sender, MouseEventArgs e)
         {
             img_topwz1.Visibility = Visibility.Collapsed;
         }
 
         private void img_top2_MouseEnter(object sender, MouseEventArgs e)
         {
             img_topwz2.Visibility = Visibility.Visible;
         }
 
         private void img_top2_MouseLeave(object sender, MouseEventArgs e)
         {
             img_topwz2.Visibility = Visibility.Collapsed;
         }
 
         private void img_top3_MouseEnter(object sender, MouseEventArgs e)
         {
             img_topwz3.Visibility = Visibility.Visible;
         }
 
         private void img_top3_MouseLeave(object sender, MouseEventArgs e)
         {
             img_topwz3.Visibility = Visibility.Collapsed;
         }
 
         private void img_top4_MouseEnter(object sender, MouseEventArgs e)
         {
             img_topwz4.Visibility = Visibility.Visible;
         }
 
         private void img_top4_MouseLeave(object sender, MouseEventArgs e)
         {
             img_topwz4.Visibility = Visibility.Collapsed;
         }
 
         private void img_top5_MouseEnter(object sender, MouseEventArgs e)
         {
             img_topwz5.Visibility = Visibility.Visible;
         }
 
         private void img_top5_MouseLeave(object sender, MouseEventArgs e)
         {
             img_topwz5.Visibility = Visibility.Collapsed;
         }
 
        /// <summary>
        /// Read only by img_top5_MouseDown, which copies it into Common.global.G_Type.
        /// </summary>
        public int SelectType { get; set; }
        /// <summary>
        /// Setting the course id also pushes it to uCChapter1.Lib_id. showppt uses it as a folder
        /// name with Path.Combine, which throws if it is null, so it must be set before a chapter
        /// raises ShowPPT.
        /// </summary>
        public string M_CourseId {
            get
            {
                // m_courseid is set only through this setter.
                return m_courseid;                
            }
            set
            {
                m_courseid = value;
                uCChapter1.Lib_id = m_courseid;
            }
        }
       
        /// <summary>
        /// Working state for the current showppt call. It is overwritten on each call and read
        /// later by the worker methods and DownLoadUpdateFile.
        /// </summary>
        String m_filename = String.Empty;
        String m_filepath = String.Empty;
        String m_infilepath = String.Empty;
        String m_outfilepath = String.Empty;
        String m_configstr = String.Empty;
        String m_oldname = String.Empty;
        /// <summary>
        /// m_oldpath points to the file name recorded in config.ini, while m_path points to the
        /// name passed in the current call.
        /// </summary>
        String m_oldpath = String.Empty;
        String m_path = String.Empty;

        string m_courseid;

        /// <summary>
        /// DispatcherTimer raises Tick on the window's dispatcher thread, which lets Timer_Tick
        /// change img_newmessage directly.
        /// </summary>
        DispatcherTimer _timer = new DispatcherTimer();
         /// <summary>
         /// Performs the same layout as Window_SizeChanged, then wires up the chapter control and
         /// the message poll.
         /// </summary>
         private void Window_Loaded(object sender, RoutedEventArgs e)
         {
             ComMethod.StudentStudyBookTab(this.ActualWidth, this.ActualHeight, 63, 200, uCChapter1);
             ComMethod.StudentStudyErWeiMa(this.ActualWidth, this.ActualHeight, 120, 40, uCErWeiMa1);
 
             Common.Position.ImageZoom(165, 105, this.ActualWidth, this.ActualHeight, 65, 10, image2);
 
             Common.Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 2, 10, img_top1);
             Common.Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 9, 10, img_top2);
             Common.Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 16, 10, img_top3);
             Common.Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 23, 10, img_top4);
             Common.Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 30, 10, img_top5);
 
             //设置底部首页等位置和大小
             Common.Position.ImageZoomRight(85, 34, this.ActualWidth, this.ActualHeight, 2, 30, img_topwz1);
 
             Common.Position.ImageZoomRight(105, 34, this.ActualWidth, this.ActualHeight, 8, 30, img_topwz2);
 
             Common.Position.ImageZoomRight(85, 34, this.ActualWidth, this.ActualHeight, 16, 30, img_topwz3);
 
             Common.Position.ImageZoomRight(85, 34, this.ActualWidth, this.ActualHeight, 23, 30, img_topwz4);
 
             Common.Position.ImageZoomRight(85, 34, this.ActualWidth, this.ActualHeight, 30, 30, img_topwz5);
 
             Common.Position.ImageZoomRight(35, 31, this.ActualWidth, this.ActualHeight, 22, 9, img_newmessage);
 
             Common.Position.ImageZoom(397, 142, this.ActualWidth, this.ActualHeight, 2, 6, img_head);
             Common.Position.ImageZoom(118, 56, this.ActualWidth, this.ActualHeight, 102, 49.20, image_return);
 
             Common.Position.LableZoom(260, 60, 34, this.ActualWidth, this.ActualHeight, 12, 14, lb_head);
             Common.Position.LableZoom(660, 46, 28, this.ActualWidth, this.ActualHeight, 16, 34, lb_head_note);
 
             image2.Source = ComMethod.getImageSourceByString("img/项目名称.png"); //加载项目文字
             img_top1.Source = ComMethod.getImageSourceByString("img/首页.png"); //加载模块选择位置的图片
             img_top2.Source = ComMethod.getImageSourceByString("img/教学资源.png"); //加载模块选择位置的图片
             img_top3.Source = ComMethod.getImageSourceByString("img/二维码.png"); //加载模块选择位置的图片
             img_top4.Source = ComMethod.getImageSourceByString("img/消息.png"); //加载模块选择位置的图片
             img_top5.Source = ComMethod.getImageSourceByString("img/师训.png"); //加载模块选择位置的图片
             img_topwz1.Source = ComMethod.getImageSourceByString("img/首页s.png"); //加载底部选择位置的图片
             img_topwz2.Source = ComMethod.getImageSourceByString("img/教学资源s.png"); //加载底部选择位置的图片
             img_topwz3.Source = ComMethod.getImageSourceByString("img/二维码s.png"); //加载底部选择位置的图片
             img_topwz4.Source = ComMethod.getImageSourceByString("img/消息s.png"); //加载底部选择位置的图片
             img_topwz5.Source = ComMethod.getImageSourceByString("img/教案s.png"); //加载底部选择位置的图片
 
             img_head.Source = ComMethod.getImageSourceByString("img/头像.png"); //加载头像位置的图片
             image_return.Source = ComMethod.getImageSourceByString("img/返回.png"); //加载返回位置的图片
             img_newmessage.Source = ComMethod.getImageSourceByString("img/新消息.png"); //加载消息位置的图片
 
             lb_head_note.Visibility = Visibility.Hidden;
             uCErWeiMa1.Visibility = Visibility.Hidden;
 
             
            // Routes the chapter control's ShowPPT callback to showppt. Any chapter action raised
            // before Loaded is not handled.
            uCChapter1.showppt += new UCChapter.ShowPPT(showppt);
            // Ticks once per second until Window_Closed stops the timer.
            _timer.Interval = new TimeSpan(0, 0, 1);
            _timer.Tick += new EventHandler(Timer_Tick);
            _timer.Start();
         }

         private void Window_Closed(object sender, EventArgs e)
         {
             // A started DispatcherTimer stays referenced by the dispatcher, so without this it
             // would keep polling after the window closes.
             _timer.Stop();
         }

         /// <summary>
         /// Asks the service for system messages with the session token. When Status is "1", it
         /// parses the JSON in Msg and keeps only entries whose ReadStatus is "0".
         /// </summary>
         private void Timer_Tick(object sender, EventArgs e)
         {
             List<Common.sysMessage> m_sysmessage = new List<Common.sysMessage>();
             Common.baseinfo itemp = Common.Service.Post_SysMessageList(Common.global.G_token);
             // If the call fails or Status is not "1", the list stays empty and the badge keeps
             // whatever visibility it already had.
             if (itemp != null && itemp.Status == "1")
             {
                 System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                 Common.sysMessageinfo sysMessageinfo = serializer.Deserialize<Common.sysMessageinfo>(itemp.Msg);
                 if (sysMessageinfo != null && sysMessageinfo.Data != null && sysMessageinfo.Data.Data != null)
                 {
                     m_sysmessage = sysMessageinfo.Data.Data;
                     // For example, three messages with ReadStatus "1", "0" and "0" leave two
                     // entries, which shows the badge.
                     m_sysmessage = m_sysmessage.FindAll(p => p.ReadStatus == "0");
                 }
             }

             // The badge is only ever made visible here. Nothing in this method hides it again.
             if (m_sysmessage != null && m_sysmessage.Count > 0)
             {
                 img_newmessage.Visibility = Visibility.Visible;
             }
         }

         /// <summary>
         /// Handles a chapter action. type "1" opens the stored file, type "2" downloads it, and
         /// any other type does nothing after the paths are set.
         /// </summary>
         private void showppt(string coursename, string pptpath,string type,string version,string id)
         {
           
             bool isppt = false;
             FrmMessage frmmessage;
             // With no name or no path, it shows msg9002 and sets none of the path fields.
             if (string.IsNullOrEmpty(coursename) || string.IsNullOrEmpty(pptpath))
             {
                 frmmessage = new FrmMessage(1, MessageInfo.msg9002);                
                 frmmessage.ShowDialog();
             }
             else
             {
                 // The remote address is G_Oss_Url with the given path appended, and is used only
                 // by the download branch.
                 m_filepath = Common.global.G_Oss_Url + pptpath;
                 m_filename = coursename;
                 // Any name containing ".zip" anywhere is treated as an archive; everything else
                 // is treated as a presentation. The match is case-sensitive, so "a.ZIP" counts as
                 // a presentation and "a.zip.bak" as an archive.
                 if (m_filename.IndexOf(".zip") == -1)
                     isppt = true;
                 else
                     isppt = false;
                 if (isppt)
                 {
                     // Presentations live under basePath\pptfile\<course> and are decoded into
                     // descFile. Archives live under basePath\zipfile\<course> and are unpacked
                     // into res.
                     m_infilepath = System.IO.Path.Combine(ComMethod.basePath, "pptfile", M_CourseId);
                     m_outfilepath = System.IO.Path.Combine(m_infilepath, "descFile");
                 }
                 else
                 {
                     m_infilepath = System.IO.Path.Combine(ComMethod.basePath, "zipfile", M_CourseId);
                     m_outfilepath = System.IO.Path.Combine(m_infilepath, "res");
                 }
                  m_configstr = System.IO.Path.Combine(m_infilepath, "config.ini");
                  
                     // Reads key id+"name" from section "name". For example, id "12" reads key
                     // "12name", which holds the file name saved by an earlier successful
                     // download.
                     m_oldname = PubMethod.IniReadValue("name", id + "name", m_configstr);
                     m_oldpath = System.IO.Path.Combine(m_infilepath, m_oldname);
                     m_path = System.IO.Path.Combine(m_infilepath, m_filename);
                     if (type == "1")
                     {
                         // A response with Status "0" and Error_Code "1005" shows the server
                         // message and shuts the application down. The else branch keeps the open
                         // path from running after Shutdown returns.
                         Common.baseinfo temp = Common.Service.Post_MingYan(Common.global.G_token);
                         if (temp != null && temp.Status == "0" && temp.Error_Code == "1005")
                         {
                             frmmessage = new FrmMessage(1, temp.Msg);
                             frmmessage.ShowDialog();
                             System.Windows.Application.Current.Shutdown();
                         }
                         else
                         {
                             // A recorded name takes priority. If a name is recorded but that file
                             // is missing, no message is shown. Only when no name is recorded does
                             // the code fall back to m_path and report msg0001 when that file is
                             // missing.
                             if (!string.IsNullOrEmpty(m_oldname))
                             {
                                 if (System.IO.File.Exists(m_oldpath))
                                 {
                                     // The output folder is created and marked Hidden only when it
                                     // does not yet exist. An existing folder keeps its current
                                     // attributes.
                                     if (!System.IO.Directory.Exists(m_outfilepath))
                                     {
                                         System.IO.Directory.CreateDirectory(m_outfilepath);
                                         System.IO.FileAttributes attr_o = System.IO.File.GetAttributes(m_outfilepath);
                                         System.IO.File.SetAttributes(m_outfilepath, attr_o | System.IO.FileAttributes.Hidden);
                                     }
                                     if (isppt)
                                     {
                                         // openoldppt decodes the file on a worker thread while
                                         // the modal FrmWait receives the worker. DocumentWindow
                                         // is created only after the wait dialog closes, and it
                                         // opens the decoded copy by the same name inside
                                         // m_outfilepath.
                                         BackgroundWorker bg = new BackgroundWorker();
                                         bg.WorkerSupportsCancellation = true;
                                         bg.DoWork += new DoWorkEventHandler(openoldppt);
                                         bg.RunWorkerAsync();
                                         FrmWait frmwait = new FrmWait(bg);
                                         frmwait.ShowDialog();
                                         DocumentWindow doc = new DocumentWindow(m_oldname, m_outfilepath);
                                         doc.ShowDialog();
                                     }
                                     else
                                     {
                                         // m_infilepath + "\res\" is the same folder as
                                         // m_outfilepath here. The archive is unpacked there, and
                                         // only if it contains main.swf is that file decoded into
                                         // index.swf and shown.
                                         Common.PubMethod.UnZip(m_oldpath, m_infilepath + "\\res\\");
                                         if (System.IO.File.Exists(m_infilepath + "\\res\\main.swf"))
                                         {
                                             ComMethod.DescFile(m_infilepath + "\\res\\main.swf", m_infilepath + "\\res\\index.swf");
                                             Common.FrmSwf swf = new Common.FrmSwf(m_infilepath + "\\res\\index.swf");
                                             swf.iszip = true;
                                             // FrmSwf receives the res folder as delpath, together
                                             // with the iszip flag.
                                             swf.delpath = m_infilepath + "\\res\\";
                                             swf.ShowDialog();
                                         }
                                     }
                                 }
                             }
                             else
                             {
                                 // Same open steps as above, applied to the file named in this
                                 // call instead of the recorded one.
                                 if (System.IO.File.Exists(m_path))
                                 {
                                     if (!System.IO.Directory.Exists(m_outfilepath))
                                     {
                                         System.IO.Directory.CreateDirectory(m_outfilepath);
                                         System.IO.FileAttributes attr_o = System.IO.File.GetAttributes(m_outfilepath);
                                         System.IO.File.SetAttributes(m_outfilepath, attr_o | System.IO.FileAttributes.Hidden);
                                     }
                                     if (isppt)
                                     {
                                         BackgroundWorker bg = new BackgroundWorker();
                                         bg.WorkerSupportsCancellation = true;
                                         bg.DoWork += new DoWorkEventHandler(openppt);
                                         bg.RunWorkerAsync();
                                         FrmWait frmwait = new FrmWait(bg);
                                         frmwait.ShowDialog();
                                         DocumentWindow doc = new DocumentWindow(m_filename, m_outfilepath);
                                         doc.ShowDialog();
                                     }
                                     else
                                     {
                                         Common.PubMethod.UnZip(m_path, m_infilepath + "\\res\\");
                                         if (System.IO.File.Exists(m_infilepath + "\\res\\main.swf"))
                                         {
                                             ComMethod.DescFile(m_infilepath + "\\res\\main.swf", m_infilepath + "\\res\\index.swf");
                                             Common.FrmSwf swf = new Common.FrmSwf(m_infilepath + "\\res\\index.swf");
                                             swf.iszip = true;
                                             swf.delpath = m_infilepath + "\\res\\";
                                             swf.ShowDialog();
                                         }
                                     }
                                 }
                                 else
                                 {
                                     frmmessage = new FrmMessage(1, Common.MessageInfo.msg0001);
                                     frmmessage.ShowDialog();
                                 }
                             }
                         }
                     }
                     else if (type == "2")
                     {
                         // Any existing copy is removed first, and a failed delete is ignored, so
                         // the download starts without the old file in the way.
                         try
                         {
                             if (System.IO.File.Exists(m_path))
                                 System.IO.File.Delete(m_path);
                         }
                         catch{
                         }
                         if (!System.IO.Directory.Exists(m_infilepath))
                         {
                             System.IO.Directory.CreateDirectory(m_infilepath);
                         }
                         // It checks the remote file before contacting the service, and reports
                         // msg0002 if the file is not there.
                         if (!Common.PubMethod.HttpFileExist(m_filepath))
                         {
                             frmmessage = new FrmMessage(1, Common.MessageInfo.msg0002);
                             frmmessage.ShowDialog();
                         }
                         else
                         {
                             Common.baseinfo temp = Common.Service.Post_MingYan(Common.global.G_token);
                             if (temp != null && temp.Status == "0" && temp.Error_Code == "1005")
                             {
                                 frmmessage = new FrmMessage(1, temp.Msg);
                                 frmmessage.ShowDialog();
                                 System.Windows.Application.Current.Shutdown();
                                 // Stops here so no download starts once shutdown has begun.
                                 return;
                             }
                             try
                             {    
                                 // The flag is reset before the download dialog runs, so a true
                                 // value left from an earlier download can't be read as this one's
                                 // success.
                                 Common.global.G_IsDownLoad = false;
                                 LoadResource loadresource = new LoadResource(m_filepath, m_path);
                                 loadresource.ShowDialog();
                             }
                             catch
                             {
                                 // If the dialog throws, the partial file is removed and the
                                 // failure falls through to the msg0002 branch below.
                                 if (System.IO.File.Exists(m_path))
                                 {
                                     System.IO.File.Delete(m_path);
                                 }
                             }
                             if (Common.global.G_IsDownLoad && System.IO.File.Exists(m_path))
                             {
                                 ComMethod.IniWriteValue("version", id, version, m_configstr);
                                 ComMethod.IniWriteValue("name", id + "name", m_filename, m_configstr);
                                 // Passes the downloaded id back to the chapter control.
                                 uCChapter1.Lesid = id;
                                 frmmessage = new FrmMessage(0, Common.MessageInfo.msg0003);
                                 frmmessage.ShowDialog();
                             }
                             else
                             {
                                 frmmessage = new FrmMessage(1, Common.MessageInfo.msg0002);
                                 frmmessage.ShowDialog();
                             }
                         }
                        
                     }
                 
             }
         }
 
         /// <summary>
         /// DoWork handler that downloads m_filepath synchronously with WebClient into
         /// basePath\pptfile\&lt;course&gt;\&lt;name&gt;. The path is built by string
         /// concatenation, so basePath must end with a separator. On any download error it deletes
         /// the partial file and swallows the exception.
         /// </summary>
         private void DownLoadUpdateFile(object sender, DoWorkEventArgs e)
         {
             if (string.IsNullOrEmpty(m_filepath) || string.IsNullOrEmpty(m_filename))
             {
                 // Sets Cancel on the event args when the remote path or file name is empty.
                 e.Cancel = true;                
             }
             // This handler always writes under pptfile, whatever the file type, unlike showppt,
             // which sends archives to zipfile.
             if (!System.IO.Directory.Exists(ComMethod.basePath + "pptfile\\" + M_CourseId))
             {
                 System.IO.Directory.CreateDirectory(ComMethod.basePath + "pptfile\\" + M_CourseId);
             }
             String path = ComMethod.basePath + "pptfile\\" + M_CourseId + "\\" + m_filename;
             try
             {
                 System.Net.WebClient mywebclient = new System.Net.WebClient();
                 mywebclient.DownloadFile(m_filepath, path);
 
             }
             catch
             {
                 if (System.IO.File.Exists(path)) {
                     System.IO.File.Delete(path);
                 }
             }
         }
         /// <summary>
         /// Runs on the BackgroundWorker thread and touches only string fields and files, never UI
         /// elements. It decodes the recorded file into m_outfilepath under its own name, which is
         /// the name DocumentWindow is given afterward.
         /// </summary>
         private void openoldppt(object sender, DoWorkEventArgs e)
         {
             ComMethod.DescFile(m_oldpath, System.IO.Path.Combine(m_outfilepath, m_oldname));
         }
         /// <summary>
         /// Same as openoldppt, but for the file named in the current showppt call.
         /// </summary>
         private void openppt(object sender, DoWorkEventArgs e)
         {
             ComMethod.DescFile(m_path, System.IO.Path.Combine(m_outfilepath, m_filename));
         }
         
         /// <summary>
         /// Returns to the course list. uCCourse1.NowPage is set from G_PageNum before Show, so the
         /// list reopens on the page saved in the global state.
         /// </summary>
         private void image_return_MouseDown(object sender, MouseButtonEventArgs e)
         {
             Common.global.G_ReturnType = 1;
             StudentStudy temp = new StudentStudy();
             temp.m_NewMessage = 0;
             temp.m_Type = 0;
             temp.uCCourse1.NowPage = Common.global.G_PageNum;
             temp.Show();
             this.Close();
         }
 
         /// <summary>
         /// Opens the password dialog modally. This window stays open behind it.
         /// </summary>
         private void img_head_MouseDown(object sender, MouseButtonEventArgs e)
         {
             PassWordEdit passwordedit = new PassWordEdit();
             passwordedit.ShowDialog();
         }
     
 }
 }
