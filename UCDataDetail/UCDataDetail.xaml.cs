/*
 * Shows a list of downloadable resources in a ListView sized to the primary screen, searches the
 * server by file name, sorts on column header clicks and passes chosen downloads to its host. The
 * host subscribes to loadresourcedetail and downloadfiledetail and assigns DetaiList. Assigning a
 * different list rebinds listView1 through OnChanged, and sorting works by assigning a reordered
 * copy. Search results are not parsed here; the raw message string goes to the host. A server
 * reply with status "0" and error code "1005" shows its message and shuts the application down,
 * both in search and before each download.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common;
using System.Windows.Interop;
using UCMessage;

namespace UCDataDetail
{
    /// <summary>
    /// Raised with the raw message text of a successful search; this control always passes type 1.
    /// </summary>
    public delegate void LoadResourceDetail(string retString, int type);
    /// <summary>
    /// Receives a download URL and a full target path; type is 1 for a single download or the last
    /// item of a batch, and 2 for earlier batch items.
    /// </summary>
    public delegate void DownLoadFileDetail(string url, string path, int type);

    /// <summary>
    /// Interaction logic for UCDataDetail.xaml
    /// </summary>
    public partial class UCDataDetail : UserControl
    {
        #region 属性设置
        private LoadResourceDetail loadresdetail;
        private DownLoadFileDetail downloadfile;

        /// <summary>
        /// Explicit accessors keep the handlers in the private fields, which the click handlers
        /// invoke directly.
        /// </summary>
        public event LoadResourceDetail loadresourcedetail
        {
            add
            {
                loadresdetail += value;
            }
            remove
            {
                loadresdetail -= value;
            }
        }

        public event DownLoadFileDetail downloadfiledetail
        {
            add
            {
                downloadfile += value;
            }
            remove
            {
                downloadfile -= value;
            }
        }

        /// <summary>
        /// Items bound to listView1; each row's check box writes into its item's IsCheck.
        /// </summary>
        private List<studyresourceMore> detaiList;
        public List<studyresourceMore> DetaiList
        {
            get { return detaiList; }
            set
            {
                // This is a reference check, so reassigning the same list does nothing and an
                // in-place change needs an explicit OnChanged call; sorting always builds a new
                // list, so it always rebinds.
                if (detaiList == value) return;
                this.detaiList = value;
                this.OnChanged();
            }


        }
        #endregion

        #region 构造初始化.
        /// <summary>
        /// Screen size is read once, when the type is initialized; the layout methods scale their
        /// 1920x1080 design sizes against it.
        /// </summary>
        private static double width = SystemParameters.PrimaryScreenWidth;
        private static double heigth = SystemParameters.PrimaryScreenHeight;
        /// <summary>
        /// Images resolve against the working directory as it was at type initialization, so the
        /// directory the process starts in decides where image files are looked for.
        /// </summary>
        private static string basePath = System.Environment.CurrentDirectory + @"\";
        static double width_d = 1920;
        static double heigth_d = 1080;

        public string oss_url = "";
        /// <summary>
        /// Sent as the second argument of get_ResourceList on each search.
        /// </summary>
        public int file_pid = 0;

        /// <summary>
        /// Each flag is 1 when the next click on its column sorts descending and 2 when it sorts
        /// ascending; the four columns toggle independently of each other.
        /// </summary>
        int m_sort1 = 1;//文件名称
        int m_sort2 = 1;//格式
        int m_sort3 = 1;//大小
        int m_sort4 = 1;//上传时间

        public UCDataDetail()
        {
            this.InitializeComponent();
            // Image loading and screen scaling are skipped in the designer.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                ImageBrush v_imgbrush = new ImageBrush();
                v_imgbrush.ImageSource = getImageSourceByString("img/资料列表背景页.png");
                v_imgbrush.Stretch = System.Windows.Media.Stretch.Fill;
                this.Background = v_imgbrush;
                image_search.Source = getImageSourceByString("img/查询.png");
                SearchImageSet(width, heigth, 26, 11, image_search);
                image_down.Source = getImageSourceByString("img/离线下载.png");
                DownImageSet(width, heigth, 32, 11, image_down);                

                SearchTextSet(width, heigth, 4.3, 11.5, textBox1);
                DataDetailListSet(width, heigth, 8, 52, listView1);

                // DetaiList is still null here, so listView1 stays empty until the host assigns a
                // list.
                this.OnChanged();
            }
        }
        #endregion

        #region 功能函数

        /// <summary>
        /// Clearing ItemsSource first makes the ListView rebuild its rows even when the same List
        /// instance is bound again, because a List raises no change notifications.
        /// </summary>
        public void OnChanged()
        {
            listView1.ItemsSource = null; 
            listView1.ItemsSource = DetaiList;
        }


        public static void DataDetailListSet(double w, double h, double px, double py, ListView lb)
        {
            // Sizes scale linearly from the 1920x1080 design; on a 1280x720 screen this gives
            // about 693 by 367, with a font size of about 10.7.
            lb.Width = 1040 * w / width_d;
            lb.Height = 550 * h / heigth_d;
            lb.FontSize = 16 * w / width_d;
            Thickness m_Margin = new Thickness();

            // The element is placed at px/128 of the free width and py/256 of the free height; for
            // example, px 8 puts one sixteenth of the horizontal slack on the left.
            m_Margin.Left = px * (w - lb.Width) / 128;
            m_Margin.Top = py * (h - lb.Height) / 256;
            lb.Margin = m_Margin;
        }
        public static void SearchImageSet(double w, double h, double px, double py, Image img)
        {
            img.Width = 62 * w / width_d;
            img.Height = 44 * h / heigth_d;

            Thickness m_Margin = new Thickness();

            // On a 1920x1080 screen with px 26 and py 11, the 62 by 44 image gets a left margin of
            // 26*1858/128 ≈ 377.4 and a top margin of 11*1036/256 ≈ 44.5.
            m_Margin.Left = px * (w - img.Width) / 128;
            m_Margin.Top = py * (h - img.Height) / 256;
            img.Margin = m_Margin;
        }
        public static void DownImageSet(double w, double h, double px, double py, Image img)
        {
            // Uses the same scaling and margin rule as SearchImageSet, with a 103 by 42 design
            // size.
            img.Width = 103 * w / width_d;
            img.Height = 42 * h / heigth_d;

            Thickness m_Margin = new Thickness();

            m_Margin.Left = px * (w - img.Width) / 128;
            m_Margin.Top = py * (h - img.Height) / 256;
            img.Margin = m_Margin;
        }
        public static void SearchTextSet(double w, double h, double px, double py, TextBox ttbox)
        {
            ttbox.Width = 300 * w / width_d;
            ttbox.Height = 40 * h / heigth_d;
            // As in the list, font size follows the width ratio only.
            ttbox.FontSize = 20 * w / width_d;
            Thickness m_Margin = new Thickness();

            m_Margin.Left = px * (w - ttbox.Width) / 128;
            m_Margin.Top = py * (h - ttbox.Height) / 256;
            ttbox.Margin = m_Margin;
        }

        private void image_search_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The box text is sent unchanged, so an empty box searches with an empty name.
            string file_name = textBox1.Text;

            baseinfo retlist = Common.Service.get_ResourceList(Common.global.G_token, file_pid.ToString(), file_name, "1", "1");
            // A null reply is ignored, and the list stays as it is.
            if (retlist != null)
            {
                if (retlist.Status == "1")
                {
                    // Status "1" passes the raw Msg to the host with type 1; the control does not
                    // fill DetaiList from it itself.
                    loadresdetail(retlist.Msg, 1);
                }
                else
                {
                    // Status "0" with error code 1005 ends the application after the modal message
                    // closes; any other failure only shows the message.
                    if (retlist.Status == "0" && retlist.Error_Code == "1005")
                    {
                        FrmMessage fm = new FrmMessage(1, retlist.Msg);
                        fm.ShowDialog();
                        Application.Current.Shutdown();
                    }
                    else
                    {
                        FrmMessage fm = new FrmMessage(1, retlist.Msg);
                        fm.ShowDialog();
                    }

                }
            }
        }

        /// <summary>
        /// Downloads the single row whose label was clicked: it asks for a folder, checks the URL,
        /// checks the session and then passes the job to the host with type 1.
        /// </summary>
        private void BtnInfo_Click(object sender, RoutedEventArgs e)
        {
            string savePath = "";
            //提示框显示浏览的文件夹
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            // The WinForms dialog needs an IWin32Window owner, so the handle of the WPF window is
            // wrapped in SelectFolder to make the dialog modal to this window.
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            System.Windows.Forms.IWin32Window win32Window = new SelectFolder(hwndSource.Handle);
            //Dialog show
            dialog.ShowDialog(win32Window);

            string path = dialog.SelectedPath;
            // A cancelled dialog leaves SelectedPath empty, and nothing happens.
            if (string.IsNullOrEmpty(path))
            {
            }
            else
            {
                Label lab = sender as Label;
                // The row item comes from the clicked label's DataContext, so this handler works
                // only on labels inside a list row.
                studyresourceMore list = lab.DataContext as studyresourceMore;
                savePath = GetSavePath(path, list.Resou_Name, list.File_Ext);

                // A file missing on the server stops the download here, before the session check.
                if (!PubMethod.HttpFileExist(list.DownUrl))
                {
                    FrmMessage fm = new FrmMessage(1, MessageInfo.msg0002);
                    fm.ShowDialog();
                    return;
                }

                // Only the status of this reply is used; code 1005 ends the application instead of
                // downloading.
                baseinfo baseInfo = Common.Service.Post_MingYan(Common.global.G_token);
                if (baseInfo != null && baseInfo.Status == "0" && baseInfo.Error_Code == "1005")
                {
                    FrmMessage fm = new FrmMessage(1, baseInfo.Msg);
                    fm.ShowDialog();
                    Application.Current.Shutdown();
                    return;
                }

                // The host performs the transfer itself.
                downloadfile(list.DownUrl, savePath, 1);
            }
        }

        private void FileDetail_Click(object sender, MouseButtonEventArgs e)
        {
            Label lab = sender as Label;
            studyresourceMore list = lab.DataContext as studyresourceMore;

            FrmMessageDetail msgdetail = new FrmMessageDetail();
            // Only the item's Remark text is shown, in a modal detail window.
            msgdetail.m_Detail = list.Remark;
            msgdetail.ShowDialog();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            studyresourceMore lv = cb.DataContext as studyresourceMore;
            // IsChecked is a nullable bool, so an indeterminate box also counts as unchecked.
            if (cb.IsChecked == true)
            {
                lv.IsCheck = true;
            }
            else
                lv.IsCheck = false;
        }

        private static ImageSource getImageSourceByString(string path)
        {
            // basePath already ends with a backslash, so path is appended without a separator.
            return PubMethod.getImageSourceByPath(basePath + path);
        }

        /// <summary>
        /// Builds name.ext and replaces each character the OS forbids in file names with '_'; for
        /// example, name "a/b:c" with ext "pdf" gives "a_b_c.pdf". A result made only of dots and
        /// spaces, such as "." from an empty name and extension, has its dots replaced and becomes
        /// "_", so it can no longer be "." or "..".
        /// </summary>
        private static string GetSavePath(string folder, string name, string ext)
        {
            string fileName = name + "." + ext;
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(c, '_');
            if (fileName.Trim('.', ' ').Length == 0)
                fileName = fileName.Replace('.', '_');
            return System.IO.Path.Combine(folder, fileName);
        }

        private void file_MouseDown(object sender, MouseButtonEventArgs e)
        {
            List<studyresourceMore> selectFile = new List<studyresourceMore>();
            // Selection is read from the IsCheck flags on the items, so it survives sorting and
            // rebinding.
            foreach (studyresourceMore r in listView1.Items)
            {
                if (r.IsCheck == true)
                    selectFile.Add(r);
            }
            if (selectFile.Count > 0)
            {
                //提示框显示浏览的文件夹
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
                System.Windows.Forms.IWin32Window win32Window = new SelectFolder(hwndSource.Handle);
                //Dialog show
                dialog.ShowDialog(win32Window);

                string path = dialog.SelectedPath;
                if (string.IsNullOrEmpty(path))
                    return;

                // Items are checked and handed off in list order. A file missing on the server
                // shows one message and stops the loop, and by then the earlier items have already
                // been passed to the host.
                for(int i=0;i<selectFile.Count;i++)
                {
                    string savePath = GetSavePath(path, selectFile[i].Resou_Name, selectFile[i].File_Ext);

                    if (!PubMethod.HttpFileExist(selectFile[i].DownUrl))
                    {
                        FrmMessage fm = new FrmMessage(1, MessageInfo.msg0002);
                        fm.ShowDialog();
                        break;
                    }

                    // The session is checked again before every item, so a 1005 reply partway
                    // through shuts the application down after some items were already passed on.
                    baseinfo baseInfo = Common.Service.Post_MingYan(Common.global.G_token);
                    if (baseInfo != null && baseInfo.Status == "0" && baseInfo.Error_Code == "1005")
                    {
                        FrmMessage fm = new FrmMessage(1, baseInfo.Msg);
                        fm.ShowDialog();
                        Application.Current.Shutdown();
                        return;
                    }

                    // Type 1 marks the final item of the batch and 2 marks all earlier ones, so a
                    // batch of one sends only type 1; if the loop stops early, no item is sent
                    // with type 1.
                    if (i == selectFile.Count - 1)
                        downloadfile(selectFile[i].DownUrl, savePath, 1);
                    else
                        downloadfile(selectFile[i].DownUrl, savePath, 2);
                }
            }
            else
            {
                // With nothing checked, the click only shows a prompt.
                FrmMessage fm = new FrmMessage(1, "请选择所要下载文件");
                fm.ShowDialog();
            }
        }

        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            // Clicks on the header row's padding area have no column, and before a list is assigned
            // there is nothing to sort; the check below covers both.
            if (e.OriginalSource is GridViewColumnHeader)
            {
                // Sorting matches on header text, so the header captions must equal these literals
                // exactly.
                GridViewColumn column = (e.OriginalSource as GridViewColumnHeader).Column;

                if (column != null && column.Header != null && DetaiList != null)
                {
                    //按名称排序
                    if (column.Header.ToString() == "文件名称")
                    {
                        if (m_sort1 == 1)
                        {
                            // The first click on a column sorts descending, and each later click
                            // on the same column reverses the order; the new list rebinds through
                            // the DetaiList setter.
                            DetaiList = DetaiList.OrderByDescending(p => p.File_Name).ToList();
                            m_sort1 = 2;
                        }
                        else if (m_sort1 == 2)
                        {
                            DetaiList = DetaiList.OrderBy(p => p.File_Name).ToList();
                            m_sort1 = 1;
                        }
                    }
                    else if (column.Header.ToString() == "格式")
                    {
                        if (m_sort2 == 1)
                        {
                            DetaiList = DetaiList.OrderByDescending(p => p.File_Ext).ToList();
                            m_sort2 = 2;
                        }
                        else if (m_sort2 == 2)
                        {
                            DetaiList = DetaiList.OrderBy(p => p.File_Ext).ToList();
                            m_sort2 = 1;
                        }
                    }
                    else if (column.Header.ToString() == "大小")
                    {
                        if (m_sort3 == 1)
                        {
                            // Size is the file's byte count, so this orders the files by size.
                            DetaiList = DetaiList.OrderByDescending(p => p.Size).ToList();
                            m_sort3 = 2;
                        }
                        else if (m_sort3 == 2)
                        {
                            // OrderBy and OrderByDescending are stable, so rows with equal values
                            // keep their previous relative order.
                            DetaiList = DetaiList.OrderBy(p => p.Size).ToList();
                            m_sort3 = 1;
                        }
                    }
                    else if (column.Header.ToString() == "上传时间")
                    {
                        if (m_sort4 == 1)
                        {
                            DetaiList = DetaiList.OrderByDescending(p => p.Updated_At).ToList();
                            m_sort4 = 2;
                        }
                        else if (m_sort4 == 2)
                        {
                            // Reassigning the list leaves each item's IsCheck untouched, so
                            // checked rows stay checked after a sort.
                            DetaiList = DetaiList.OrderBy(p => p.Updated_At).ToList();
                            m_sort4 = 1;
                        }
                    }
                }
            }
        }
        #endregion

    }


}
