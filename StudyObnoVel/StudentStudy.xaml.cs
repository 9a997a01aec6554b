/*
 * Runs the student's main study window. A row of five image buttons along the top switches the
 * integer page mode m_Type, and its setter passes the mode to the course panel and shows or hides
 * the course, resource, message and QR-code panels. The embedded panels raise events carrying raw
 * JSON server replies; the handlers here deserialize them, write the typed data back into the same
 * panel, and show a dialog on failure. Each handler that checks a reply treats status "0" with
 * error code "1005" by showing its message and shutting the application down. After load, a timer
 * fetches unread system messages once to drive the new-message badge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using Common;
using UCData;
using UCCourse;
using System.ComponentModel;
using UCShiXueChapter;
using System.Web.Script.Serialization;
using System.Windows.Threading;
using UCMessage;

namespace StudyObnoVel
{
    /// <summary>
    /// StudentStudy.xaml 的交互逻辑
    /// </summary>
    public partial class StudentStudy : Window
    {
        int m_type;
        /// <summary>
        /// Current page mode. Modes 0 and 1 both show the course panel, 2 shows messages, 3
        /// overlays the QR code and 4 shows teaching resources. Any other value falls back to the
        /// course layout.
        /// </summary>
        public int m_Type
        {
            get { return m_type; }
            set
            {
                m_type = value;
                // The course panel also receives the mode, because modes 0 and 1 use the same
                // panel and differ only there and in showBook.
                uCCourse1.m_Type = m_type;
                // Setting the mode always re-runs the panel switch, even when the value does not
                // change.
                setModuleByType(m_type);
            }
        }
        /// <summary>
        /// URL of the last download request, recorded by downloadfile and read by downmyfile.
        /// </summary>
        string m_url;
        public string m_Url
        {
            get { return m_url; }
            set { m_url = value; }
        }
        /// <summary>
        /// Local target path of the last download request, recorded by downloadfile and read by
        /// downmyfile.
        /// </summary>
        string m_path;
        public string m_Path
        {
            get { return m_path; }
            set { m_path = value; }
        }
        /// <summary>
        /// Success flag of the HTTP download run by downmyfile.
        /// </summary>
        bool m_flag;
        public bool m_Flag
        {
            get { return m_flag; }
            set { m_flag = value; }
        }
        /// <summary>
        /// Poll for unread system messages. It is started at the end of Window_Loaded and stopped
        /// on its first tick.
        /// </summary>
        DispatcherTimer _timer = new DispatcherTimer();//定义DispatcherTimer的对象

        /// <summary>
        /// When this is 1, Timer_Tick also opens the newest unread message in a detail dialog
        /// instead of only showing the badge.
        /// </summary>
        int m_newmessage;
        public int m_NewMessage
        {
            get { return m_newmessage; }
            set { m_newmessage = value; }
        }

        /// <summary>
        /// Builds the window and connects the panels' callbacks to the handlers below, so the
        /// panels deliver raw replies and this class interprets them.
        /// </summary>
        public StudentStudy()
        {
            InitializeComponent();
            ImageBrush brush = new ImageBrush();
            brush.ImageSource = ComMethod.getImageSourceByString("img/内容背景.png");
            brush.Stretch = Stretch.Fill;
            this.Background = brush;
            // Each panel event passes the server's reply as a string, which the matching handler
            // deserializes.
            this.uCCourse1.showBook += new ShowBooKDetail(showBook);
            this.uCMessage1.clickphone += new ClickPhone(clickphone);
            this.uCMessage1.loadsysmessage += new LoadSysMessage(loadsysmessage);
            this.uCData1.loadresource += new UCData.LoadResource(loadresource);
            this.uCData1.downloadfile += new DownLoadFile(downloadfile);
            this.Title = @global.ProjectName;
            // Assigning through the property hides every panel except the course list before the
            // window is first shown.
            m_Type = 0;
            // A return type of 1 means a specific teaching record was left in G_Teachinfo to
            // reopen. It is consumed once by resetting the flag to 0, so the next window built
            // falls back to the first entry of G_Licateall.
            if (@global.G_ReturnType == 1)
            {
                this.uCCourse1.m_TeachingInfo = @global.G_Teachinfo;
                @global.G_ReturnType = 0;
            }
            else
            {
                // With an empty G_Licateall no teaching info is assigned to the course panel here.
                if (@global.G_Licateall.Count > 0)
                    this.uCCourse1.m_TeachingInfo = @global.G_Licateall[0];
            }

            // lb_head_MouseEnter measures this whole string, including the three-character "ID:"
            // prefix.
            lb_head.Content = "ID:" + @global.G_UserName;
        }

        /// <summary>
        /// 获取新消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Timer_Tick(object sender, EventArgs e)
        {
            // Stopping first turns the repeating DispatcherTimer into a one-shot delay, so no tick
            // runs again while the dialogs below are open.
            _timer.Stop();
            // Starts empty, so a failed or malformed reply leaves the badge as it was.
            List<sysMessage> sysMessagelist = new List<sysMessage>();
            // Status "1" means success, and Msg then holds a nested JSON string with the message
            // list, which is parsed separately.
            baseinfo retinfo = Service.Post_SysMessageList(@global.G_token);
            if (retinfo != null && retinfo.Status == "1")
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                sysMessageinfo sysinfo = serializer.Deserialize<sysMessageinfo>(retinfo.Msg);
                if (sysinfo != null && sysinfo.Data != null && sysinfo.Data.Data != null)
                {
                    sysMessagelist = sysinfo.Data.Data;
                    // Keeps only entries whose ReadStatus is "0", i.e. unread ones.
                    sysMessagelist = sysMessagelist.FindAll(p => p.ReadStatus == "0");
                }
            }
            else if (retinfo != null && retinfo.Status == "0" && retinfo.Error_Code == "1005")
            {
                // Expired session: once the user closes this dialog the whole application exits.
                FrmMessage frText = new FrmMessage(1, retinfo.Msg);
                frText.ShowDialog();
                Application.Current.Shutdown();
            }
            if (sysMessagelist != null && sysMessagelist.Count > 0)
            {
                // Newest first, so index 0 is the latest unread message.
                sysMessagelist = sysMessagelist.OrderByDescending(p => p.Created_at).ToList();
                sysMessage sysdata = sysMessagelist[0];
                if (sysdata != null)
                {
                    img_newmessage.Visibility = Visibility.Visible;
                    // Without this mode only the badge is shown, and the messages stay unread on
                    // the server.
                    if (m_NewMessage == 1)
                    {
                        FrmMessageDetail frmDetail = new FrmMessageDetail();
                        frmDetail.m_Detail = sysdata.Msg_Content;
                        frmDetail.m_Time = sysdata.Created_at;
                        frmDetail.m_Title = sysdata.Msg_Title;
                        frmDetail.ShowDialog();
                        // Marks only the shown message as read on the server. The local list is
                        // not fetched again, so the badge check below uses the count from before
                        // this call. Example: with three unread messages, one is shown and marked,
                        // Count is still 3, so the badge stays; with exactly one, the badge is
                        // hidden.
                        Service.Post_ChangeStatus(@global.G_token, sysdata.ID);
                        if (sysMessagelist.Count > 1)
                            img_newmessage.Visibility = Visibility.Visible;
                        else
                            img_newmessage.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a book by ID across every group of G_Teachinfo.Lib_Arr, which is a list of
        /// lists, and returns the first match. When nothing matches, or there is no teaching info,
        /// it returns a new empty teachbookall instead of null, so callers receive an object whose
        /// fields are at their defaults.
        /// </summary>
        private teachbookall getTeachBookAll(string bookid)
        {
            teachbookall teachbook = new teachbookall();
            if (@global.G_Teachinfo == null || @global.G_Teachinfo.Lib_Arr == null || @global.G_Teachinfo.Lib_Arr.Count == 0)
            {
                return teachbook;
            }
            for (int j = 0; j < @global.G_Teachinfo.Lib_Arr.Count; j++)
            {
                foreach (teachbookall book in @global.G_Teachinfo.Lib_Arr[j])
                {
                    if (book.ID == bookid)
                    {
                        return book;
                    }
                }
            }
            return teachbook;
        }

        /// <summary>
        /// Opens the chapter window for the chosen book and closes this one. Mode 1 opens
        /// ChapterShiXun and every other mode opens Chapter; both receive the same course ID,
        /// selection type, lesson list, library ID and name, and OSS URL.
        /// </summary>
        void showBook(string bookid)
        {
            teachbookall teachbook = getTeachBookAll(bookid);
            if (m_Type == 1)
            {
                ChapterShiXun chapter = new ChapterShiXun();
                chapter.SelectType = @global.G_Type;
                chapter.M_CourseId = bookid;
                if (teachbook != null)
                {
                    chapter.uCShiXunChapter1.m_LesAll = teachbook.Les_Arr;
                    chapter.uCShiXunChapter1.Lib_id = teachbook.ID;
                    chapter.uCShiXunChapter1.Lib_Name = teachbook.Lib_Name;
                    chapter.uCShiXunChapter1.Oss_Url = @global.G_Oss_Url;
                }
                chapter.Show();
                this.Close();
            }
            else
            {
                Chapter chapter = new Chapter();
                chapter.SelectType = @global.G_Type;
                chapter.M_CourseId = bookid;
                if (teachbook != null)
                {
                    chapter.uCChapter1.m_LesAll = teachbook.Les_Arr;
                    chapter.uCChapter1.Lib_id = teachbook.ID;
                    chapter.uCChapter1.Lib_Name = teachbook.Lib_Name;
                    chapter.uCChapter1.Oss_Url = @global.G_Oss_Url;
                }
                chapter.Show();
                this.Close();
            }
        }

        /// <summary>
        /// Handles the reply to a setting change made in the message panel. The same JSON is read
        /// twice: first as baseinfo for the common status fields, then as statusChangeinfo.
        /// global.optype tells which change was made: 1 and 2 set the panel's check, 3 clears it, 4
        /// leaves it untouched and skips the success dialog, and any other value leaves the check
        /// but still shows success.
        /// </summary>
        void clickphone(string phonedata)
        {
            if (string.IsNullOrEmpty(phonedata))
                return;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            baseinfo info=serializer.Deserialize<baseinfo>(phonedata);
            if (info != null && info.Status == "1")
            {
                statusChangeinfo retinfo = serializer.Deserialize<statusChangeinfo>(phonedata);
                if (retinfo != null)
                {
                    if (retinfo.Status == "1")
                    {
                        if (@global.optype == 1)
                            uCMessage1.m_Check = true;
                        else if (@global.optype == 2)
                            uCMessage1.m_Check = true;
                        else if (@global.optype == 3)
                            uCMessage1.m_Check = false;
                        if (@global.optype != 4)
                        {
                            FrmMessage frMessage = new FrmMessage(0, "设置成功！");
                            frMessage.ShowDialog();
                        }
                    }
                    else
                    {
                        // Only reached when the first pass saw status "1" but the second object
                        // reports another status.
                        FrmMessage frMessage = new FrmMessage(1, "设置失败！");
                        frMessage.ShowDialog();
                    }
                }
            }
            else if (info.Status == "0" && info.Error_Code == "1005")
            {
                FrmMessage frText = new FrmMessage(1, info.Msg);
                frText.ShowDialog();
                Application.Current.Shutdown();
            }
            else
            {
                // Any other failure shows the generic MessageInfo.msg9001 message and leaves the
                // panel unchanged.
                FrmMessage frMessage = new FrmMessage(1, MessageInfo.msg9001);
                frMessage.ShowDialog();
            }

        }

        /// <summary>
        /// Dispatches message-panel replies by the string type the panel passes: "1" system message
        /// list, "2" question list, "3" and "5" feedback results, "4" reply details. The baseinfo
        /// pass only checks the status, and each branch then deserializes the full JSON again into
        /// its own shape. An unknown type with a successful status does nothing.
        /// </summary>
        void loadsysmessage(string retString, string type)
        {
            if (string.IsNullOrEmpty(retString))
                return;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            baseinfo info = serializer.Deserialize<baseinfo>(retString);
            if (info != null && info.Status == "1")
            {
                if (type == "1")
                {
                    serializer = new JavaScriptSerializer();
                    sysMessageinfo sysinfo = serializer.Deserialize<sysMessageinfo>(retString);
                    if (sysinfo != null && sysinfo.Data != null && sysinfo.Data.Data != null)
                    {
                        this.uCMessage1.m_SysData = sysinfo.Data;
                        // Counts entries with ReadStatus "0". The badge is shown when at least one
                        // is unread and hidden otherwise, so reloading the list can clear it.
                        int num = 0;
                        foreach (sysMessage sysMessage in sysinfo.Data.Data)
                        {
                            if (sysMessage.ReadStatus == "0")
                            {
                                num += 1;
                            }
                        }
                        if(num>0)
                        img_newmessage.Visibility = Visibility.Visible;
                        else
                        img_newmessage.Visibility = Visibility.Collapsed;
                    }
                }
                else if (type == "2")
                {
                    // Cleared first so the flag ends true only if some question has Is_Read "1";
                    // the loop stops at the first such entry.
                    uCMessage1.m_NewReturn = false;
                    serializer = new JavaScriptSerializer();
                    questionInfo questioninfo = serializer.Deserialize<questionInfo>(retString);
                    if (questioninfo != null && questioninfo.Data != null)
                    {
                        this.uCMessage1.m_QuestionData = questioninfo.Data;
                        if (questioninfo.Data.Count > 0)
                        {
                            foreach (question q in questioninfo.Data)
                            {
                                if (q.Is_Read == "1")
                                {
                                    uCMessage1.m_NewReturn = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (type == "3")
                {
                    serializer = new JavaScriptSerializer();
                    statusChangeinfo retinfo = serializer.Deserialize<statusChangeinfo>(retString);
                    if (retinfo != null)
                    {
                        if (retinfo.Status == "1")
                        {
                            // m_ReturnTag tells the panel which kind of submission succeeded: 1
                            // for type "3", 2 for type "5".
                            uCMessage1.m_ReturnTag = 1;
                            FrmMessage frMessage = new FrmMessage(0, "反馈成功！");
                            frMessage.ShowDialog();
                        }
                    }
                }
                else if (type == "4")
                {
                    serializer = new JavaScriptSerializer();
                    questionreturnInfo questioninfo = serializer.Deserialize<questionreturnInfo>(retString);
                    if (questioninfo != null && questioninfo.Data != null)
                    {
                        // Passes the returned record's ID and its Get_Has_Many list to the panel
                        // for display.
                        uCMessage1.m_Msgid = questioninfo.Data.ID;
                        uCMessage1.m_Has_Many = questioninfo.Data.Get_Has_Many;
                    }
                }
                else if (type == "5")
                {
                    serializer = new JavaScriptSerializer();
                    statusChangeinfo retinfo = serializer.Deserialize<statusChangeinfo>(retString);
                    if (retinfo != null)
                    {
                        if (retinfo.Status == "1")
                        {
                            uCMessage1.m_ReturnTag = 2;
                            FrmMessage frMessage = new FrmMessage(0, "反馈成功！");
                            frMessage.ShowDialog();
                        }
                    }
                }
            }
            else if (info.Status == "0" && info.Error_Code == "1005")
            {
                FrmMessage frText = new FrmMessage(1, info.Msg);
                frText.ShowDialog();
                Application.Current.Shutdown();
            }
            else
            {
                FrmMessage frMessage = new FrmMessage(1, MessageInfo.msg9001);
                frMessage.ShowDialog();
            }
        }

        /// <summary>
        /// Handles resource-panel replies the same way, keyed by an int: 1 fills the resource list
        /// and 2 fills the detail of one resource. The status pass deserializes into resourcereturn
        /// and reads it through its baseinfo type. Any other type with a successful status does
        /// nothing.
        /// </summary>
        void loadresource(string retString, int type)
        {
            if (string.IsNullOrEmpty(retString))
                return;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            baseinfo info = serializer.Deserialize<resourcereturn>(retString);
            if (info != null && info.Status == "1")
            {
                if (type == 1)
                {
                    serializer = new JavaScriptSerializer();
                    resourcereturn retinfo = serializer.Deserialize<resourcereturn>(retString);
                    if (retinfo != null && retinfo.Data != null)
                    {
                        this.uCData1.m_ResourceData = retinfo.Data;
                    }
                }
                else if (type == 2)
                {
                    serializer = new JavaScriptSerializer();
                    resourcedetailreturn retinfo = serializer.Deserialize<resourcedetailreturn>(retString);
                    if (retinfo != null && retinfo.Data != null)
                    {
                        this.uCData1.m_ResourceDetailData = retinfo.Data;
                    }
                }
            }
            else if (info.Status == "0" && info.Error_Code == "1005")
            {
                FrmMessage frText = new FrmMessage(1, info.Msg);
                frText.ShowDialog();
                Application.Current.Shutdown();
            }
            else
            {
                FrmMessage frMessage = new FrmMessage(1, MessageInfo.msg9001);
                frMessage.ShowDialog();
            }

        }

        /// <summary>
        /// Downloads a file through the modal LoadResource dialog after several pre-checks; each
        /// failed check shows a message and returns. The checks are a missing URL or path, a file
        /// already at the target path, and a URL for which PubMethod.HttpFileExist returns false.
        /// </summary>
        void downloadfile(string url, string path,int type)
        {
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(path))
            {
                FrmMessage frMessage = new FrmMessage(1, MessageInfo.msg9001);
                frMessage.ShowDialog();
                return;
            }
            // Stored in fields so downmyfile can read the same values.
            m_Url = url;
            m_Path = path;
            if (File.Exists(path))
            {
                FrmMessage frText = new FrmMessage(1, MessageInfo.msg0006);
                frText.ShowDialog();
                return;
            }
            if (!PubMethod.HttpFileExist(m_Url))
            {
                FrmMessage frText = new FrmMessage(1, MessageInfo.msg0002);
                frText.ShowDialog();
                return;
            }
            // The reply from Post_MingYan is only checked for the 1005 session error here. Any
            // other result, including null, lets the download go ahead.
            baseinfo info = Service.Post_MingYan(@global.G_token);
            if (info != null && info.Status == "0" && info.Error_Code == "1005")
            {
                FrmMessage frText = new FrmMessage(1, info.Msg);
                frText.ShowDialog();
                Application.Current.Shutdown();
                return;
            }

            // Reset before the modal dialog, so afterwards the flag is true only if it was set
            // while the dialog ran.
            @global.G_IsDownLoad = false;
            LoadResource loadresource = new LoadResource(m_Url, m_Path);
            loadresource.ShowDialog();
            // Only type 1 reports the outcome; other types return silently once the dialog closes.
            if (type == 1)
            {
                if (@global.G_IsDownLoad)
                {
                    FrmMessage frText = new FrmMessage(0, MessageInfo.msg0005);
                    frText.ShowDialog();
                }
                else
                {
                    FrmMessage frText = new FrmMessage(1, MessageInfo.msg0002);
                    frText.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Has the signature of a BackgroundWorker DoWork handler. It downloads m_Url to m_Path
        /// synchronously on the calling thread and stores the result in m_Flag.
        /// </summary>
        void downmyfile(object sender, DoWorkEventArgs e)
        {
            m_Flag = PubMethod.HttpDownload(m_Url, m_Path);
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void button4_Click(object sender, RoutedEventArgs e)
        {
            // Shows the login window, then closes this one.
            Login login = new Login();
            login.Show();
            this.Close();
        }

        /// <summary>
        /// Sizing depends on ActualWidth and ActualHeight, which are only valid after layout, so
        /// all panel placement and icon images are set here instead of in the constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ComMethod.StudentStudyBookTab(this.ActualWidth, this.ActualHeight, 63, 180, this.uCCourse1);
            ComMethod.StudentStudyData(this.ActualWidth, this.ActualHeight, 63, 200, this.uCData1);
            ComMethod.StudentStudyMessage(this.ActualWidth, this.ActualHeight, 63, 180, this.uCMessage1);
            // The QR panel is sized from the screen work area held in the static fields at the
            // bottom, not from the window size.
            ComMethod.StudentStudyErWeiMa(width, heigth, 120, 40, this.uCErWeiMa1);

            Position.ImageZoom(165, 105, this.ActualWidth, this.ActualHeight, 65, 10, image2);
            image2.Source = ComMethod.getImageSourceByString("img/项目名称.png");
            // Uses the mode set in the constructor to choose the first button's exit or home
            // image.
            setTop1StatusByType(m_Type);
            // The five buttons share the same size and vertical offset and differ only in their
            // horizontal argument.
            Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 2, 10, img_top1);
            Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 9, 10, img_top2);
            Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 16, 10, img_top3);
            Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 23, 10, img_top4);
            Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 30, 10, img_top5);

            // Caption images go in a second row under the buttons; they start visible until a
            // mouse leave collapses them.
            Position.ImageZoomRight(85, 34, this.ActualWidth, this.ActualHeight, 2, 32, img_topwz1);
            Position.ImageZoomRight(105, 34, this.ActualWidth, this.ActualHeight, 8, 32, img_topwz2);
            Position.ImageZoomRight(85, 34, this.ActualWidth, this.ActualHeight, 16, 32, img_topwz3);
            Position.ImageZoomRight(85, 34, this.ActualWidth, this.ActualHeight, 23, 32, img_topwz4);
            Position.ImageZoomRight(85, 34, this.ActualWidth, this.ActualHeight, 30, 32, img_topwz5);

            Position.ImageZoomRight(35, 31, this.ActualWidth, this.ActualHeight, 22, 9, img_newmessage);

            Position.ImageZoom(397, 142, this.ActualWidth, this.ActualHeight, 2, 6, img_head);
            Position.LableZoom(260, 60, 34, this.ActualWidth, this.ActualHeight, 12, 14, lb_head);
            Position.LableZoom(660, 46, 28, this.ActualWidth, this.ActualHeight, 16, 34, lb_head_note);
            img_top2.Source = ComMethod.getImageSourceByString("img/教学资源.png");
            img_topwz2.Source = ComMethod.getImageSourceByString("img/教学资源s.png");
            img_top3.Source = ComMethod.getImageSourceByString("img/二维码.png");
            img_topwz3.Source = ComMethod.getImageSourceByString("img/二维码s.png");
            img_top4.Source = ComMethod.getImageSourceByString("img/消息.png");
            img_topwz4.Source = ComMethod.getImageSourceByString("img/消息s.png");
            img_top5.Source = ComMethod.getImageSourceByString("img/师训.png");
            img_topwz5.Source = ComMethod.getImageSourceByString("img/教案s.png");
            img_newmessage.Source = ComMethod.getImageSourceByString("img/新消息.png");
            img_head.Source = ComMethod.getImageSourceByString("img/头像.png");
            // Hidden, not Collapsed, so the label keeps its layout space while waiting for a long
            // name.
            lb_head_note.Visibility = Visibility.Hidden;

            // Started last, after every control it touches has been placed. Because Timer_Tick
            // stops the timer, the poll runs once, about one second after load.
            _timer.Interval = new TimeSpan(0, 0, 1);
            _timer.Tick += new EventHandler(Timer_Tick);
            _timer.Start();
        }

        private void image1_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {

        }

        /// <summary>
        /// The first button's caption follows the mode: the exit caption in mode 0 and the home
        /// caption otherwise, matching what a click does.
        /// </summary>
        private void img_top1_MouseEnter(object sender, MouseEventArgs e)
        {
            img_topwz1.Visibility = Visibility.Visible;
            if (m_type == 0)
                img_topwz1.Source = ComMethod.getImageSourceByString("img/退出s.png");
            else
                img_topwz1.Source = ComMethod.getImageSourceByString("img/首页s.png");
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
        /// In mode 0 the first button exits: it shows the pressed exit icon and asks for
        /// confirmation with FrmExit. The window closes only if global.IsExit was set; otherwise
        /// the normal icon is restored. In any other mode the button returns to mode 0.
        /// </summary>
        private void img_top1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_type == 0)
            {
                btnClickImage(1);
                FrmExit exit = new FrmExit();
                exit.ShowDialog();
                if (@global.IsExit)
                    Close();
                else
                    img_top1.Source = ComMethod.getImageSourceByString("img/退出.png");
            }
            else
            {
                btnClickImage(0);
                m_Type = 0;
                img_top1.Source = ComMethod.getImageSourceByString("img/退出.png");
            }
        }

        /// <summary>
        /// Resource tab: sets mode 4 and resets the resource panel's own m_Type to 0 each time it
        /// is opened.
        /// </summary>
        private void img_top2_MouseDown(object sender, MouseButtonEventArgs e)
        {
            btnClickImage(2);
            m_Type = 4;
            uCData1.m_Type = 0;
        }

        /// <summary>
        /// QR tab: mode 3 only makes the QR panel visible, so it appears over whichever panel was
        /// showing.
        /// </summary>
        private void img_top3_MouseDown(object sender, MouseButtonEventArgs e)
        {
            btnClickImage(3);
            m_Type = 3;
        }

        /// <summary>
        /// Message tab: sets mode 2 and puts the message panel's own m_Type to 1.
        /// </summary>
        private void img_top4_MouseDown(object sender, MouseButtonEventArgs e)
        {
            btnClickImage(4);
            m_Type = 2;
            uCMessage1.m_Type = 1;
        }

        /// <summary>
        /// Fifth tab: mode 1 keeps the course panel but makes showBook open ChapterShiXun. The
        /// first button becomes a home button.
        /// </summary>
        private void img_top5_MouseDown(object sender, MouseButtonEventArgs e)
        {
            btnClickImage(5);
            m_Type = 1;
            img_top1.Source = ComMethod.getImageSourceByString("img/首页.png");
        }

        /// <summary>
        /// Shows the full user name in a separate label when the header text is longer than nine
        /// characters. Example: the name "abcdefg" gives "ID:abcdefg", which is 10 characters, so
        /// the note appears; a six-character name gives exactly 9, so it does not.
        /// </summary>
        private void lb_head_MouseEnter(object sender, MouseEventArgs e)
        {
            if (lb_head.Content.ToString().Length > 9)
            {
                lb_head_note.Visibility = Visibility.Visible;
                lb_head_note.Content = @global.G_UserName;
            }
        }

        private void lb_head_MouseLeave(object sender, MouseEventArgs e)
        {
            lb_head_note.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 根据页面设置顶部按钮状态
        /// </summary>
        /// <param name="type"></param>
        private void setTop1StatusByType(int type)
        {
            // Chosen from the field m_type, so the result reflects the current mode whatever value
            // is passed. Mode 0 gives the exit icon and caption, every other mode the home ones.
            if (m_type == 0)
            {
                img_top1.Source = ComMethod.getImageSourceByString("img/退出.png");
                img_topwz1.Source = ComMethod.getImageSourceByString("img/退出s.png");
            }
            else
            {
                img_top1.Source = ComMethod.getImageSourceByString("img/首页.png");
                img_topwz1.Source = ComMethod.getImageSourceByString("img/首页s.png");
            }
        }

        /// <summary>
        /// 根据页面设置内容
        /// </summary>
        /// <param name="type"></param>
        private void setModuleByType(int type)
        {
            // Each case sets all four panels except case 3, which only makes the QR panel visible
            // and leaves the others as they were. Modes 0, 1 and any unknown value produce the
            // same course layout.
            switch (type)
            {
                case 0:
                    uCCourse1.Visibility = Visibility.Visible;
                    uCData1.Visibility = Visibility.Hidden;
                    uCMessage1.Visibility = Visibility.Hidden;
                    uCErWeiMa1.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    uCCourse1.Visibility = Visibility.Visible;
                    uCData1.Visibility = Visibility.Hidden;
                    uCMessage1.Visibility = Visibility.Hidden;
                    uCErWeiMa1.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    uCCourse1.Visibility = Visibility.Hidden;
                    uCData1.Visibility = Visibility.Hidden;
                    uCMessage1.Visibility = Visibility.Visible;
                    uCErWeiMa1.Visibility = Visibility.Hidden;
                    break;
                case 3:
                    uCErWeiMa1.Visibility = Visibility.Visible;
                    break;
                case 4:
                    uCCourse1.Visibility = Visibility.Hidden;
                    uCData1.Visibility = Visibility.Visible;
                    uCMessage1.Visibility = Visibility.Hidden;
                    uCErWeiMa1.Visibility = Visibility.Hidden;
                    break;
                default:
                    uCCourse1.Visibility = Visibility.Visible;
                    uCData1.Visibility = Visibility.Hidden;
                    uCMessage1.Visibility = Visibility.Hidden;
                    uCErWeiMa1.Visibility = Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// Fetches the lessons of one book and stores the parsed result in global.G_lessonInfo. On
        /// any failure that global is not touched.
        /// </summary>
        public void getChapterData(string bookid)
        {
            baseinfo retInfo = Service.Post_Lesson(@global.G_token, "1", bookid, "");
            if (retInfo != null && retInfo.Status == "1")
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                @global.G_lessonInfo = serializer.Deserialize<lessonInfo>(retInfo.Msg);
            }
            else if (retInfo != null && retInfo.Status == "0" && retInfo.Error_Code == "1005")
            {
                FrmMessage frText = new FrmMessage(1, retInfo.Msg);
                frText.ShowDialog();
                Application.Current.Shutdown();
            }
            else
            {
                FrmMessage frMessage = new FrmMessage(1, MessageInfo.msg9001);
                frMessage.ShowDialog();
            }
        }

        /// <summary>
        /// Refreshes the five top icons. It re-applies their size and position from the current
        /// window size, then gives button number type its pressed "d" image and the others their
        /// normal image. Button 1 shows the exit icon for types 0 and 1 and the home icon for 2 to
        /// 5. An out-of-range type only repositions the icons.
        /// </summary>
        private void btnClickImage(int type)
        {
            Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 2, 10, img_top1);
            Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 9, 10, img_top2);
            Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 16, 10, img_top3);
            Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 23, 10, img_top4);
            Position.ImageZoomRight(85, 87, this.ActualWidth, this.ActualHeight, 30, 10, img_top5);
            if (type == 0)
            {
                img_top1.Source = ComMethod.getImageSourceByString("img/退出.png");
                img_top2.Source = ComMethod.getImageSourceByString("img/教学资源.png");
                img_top3.Source = ComMethod.getImageSourceByString("img/二维码.png");
                img_top4.Source = ComMethod.getImageSourceByString("img/消息.png");
                img_top5.Source = ComMethod.getImageSourceByString("img/师训.png");
            }
            else if (type == 1)
            {
                img_top1.Source = ComMethod.getImageSourceByString("img/退出d.png");
                img_top2.Source = ComMethod.getImageSourceByString("img/教学资源.png");
                img_top3.Source = ComMethod.getImageSourceByString("img/二维码.png");
                img_top4.Source = ComMethod.getImageSourceByString("img/消息.png");
                img_top5.Source = ComMethod.getImageSourceByString("img/师训.png");
            }
            else if (type == 2)
            {
                img_top1.Source = ComMethod.getImageSourceByString("img/首页.png");
                img_top2.Source = ComMethod.getImageSourceByString("img/教学资源d.png");
                img_top3.Source = ComMethod.getImageSourceByString("img/二维码.png");
                img_top4.Source = ComMethod.getImageSourceByString("img/消息.png");
                img_top5.Source = ComMethod.getImageSourceByString("img/师训.png");
            }
            else if (type == 3)
            {
                img_top1.Source = ComMethod.getImageSourceByString("img/首页.png");
                img_top2.Source = ComMethod.getImageSourceByString("img/教学资源.png");
                img_top3.Source = ComMethod.getImageSourceByString("img/二维码d.png");
                img_top4.Source = ComMethod.getImageSourceByString("img/消息.png");
                img_top5.Source = ComMethod.getImageSourceByString("img/师训.png");
            }
            else if (type == 4)
            {
                img_top1.Source = ComMethod.getImageSourceByString("img/首页.png");
                img_top2.Source = ComMethod.getImageSourceByString("img/教学资源.png");
                img_top3.Source = ComMethod.getImageSourceByString("img/二维码.png");
                img_top4.Source = ComMethod.getImageSourceByString("img/消息d.png");
                img_top5.Source = ComMethod.getImageSourceByString("img/师训.png");
            }
            else if (type == 5)
            {
                img_top1.Source = ComMethod.getImageSourceByString("img/首页.png");
                img_top2.Source = ComMethod.getImageSourceByString("img/教学资源.png");
                img_top3.Source = ComMethod.getImageSourceByString("img/二维码.png");
                img_top4.Source = ComMethod.getImageSourceByString("img/消息.png");
                img_top5.Source = ComMethod.getImageSourceByString("img/师训d.png");
            }
        }

        private void img_head_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the avatar opens the password editing dialog modally.
            PassWordEdit frpass = new PassWordEdit();
            frpass.ShowDialog();
        }

        /// <summary>
        /// Read once when the class is first used, so later changes to the screen work area do not
        /// reach the QR panel size.
        /// </summary>
        static double width = SystemParameters.WorkArea.Width;
        static double heigth = SystemParameters.WorkArea.Height;

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {

        }
    }
}
