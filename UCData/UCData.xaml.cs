/*
 * Shows the resource folder list and, when a folder is picked, that folder's files in the embedded
 * UCDataDetail, without parsing server replies itself. Each request to Service.get_ResourceList
 * goes through returnData, which passes a successful reply's Msg to loadresource with type 1 for
 * folders or 2 for files. The public setters m_ResourceData and m_ResourceDetailData then fill the
 * folder list or switch to the file view. Load and download events of the detail control are
 * relayed outward through loadresource and downloadfile.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Common;
using UCDataDetail;

namespace UCData
{
    /// <summary>
    /// 服务器返回内容；type：1 资源文件夹列表，2 一个文件夹的文件
    /// </summary>
    public delegate void LoadResource(string retString, int type);
    /// <summary>
    /// 下载文件；type 1 为单个或最后一个文件，2 为批量下载中之前的文件
    /// </summary>
    public delegate void DownLoadFile(string url, string path, int type);

    /// <summary>
    /// 教学资源页：文件夹列表，点击文件夹显示其文件（UCDataDetail）
    /// </summary>
    public partial class UCData : UserControl
    {
        #region 属性设置
        /// <summary>
        /// Backing delegates of the two events, null until subscribed and checked before each call.
        /// </summary>
        private LoadResource loadres;
        private DownLoadFile downfile;

        public event LoadResource loadresource
        {
            add
            {
                loadres += value;
            }
            remove
            {
                loadres -= value;
            }
        }

        public event DownLoadFile downloadfile
        {
            add
            {
                downfile += value;
            }
            remove
            {
                downfile -= value;
            }
        }

        private int m_type;
        /// <summary>
        /// 0 显示并加载资源文件夹列表
        /// </summary>
        public int m_Type
        {
            get { return m_type; }
            set
            {
                m_type = value;
                // Only the value 0 acts. Any other value is stored without changing the view.
                if (m_type == 0)
                {
                    list_folder.Visibility = Visibility.Visible;
                    uCDataDetail1.Visibility = Visibility.Hidden;
                    // Folder ID "0" requests the top level, and the reply is passed on as type 1.
                    returnData(Service.get_ResourceList(@global.G_token, "0", string.Empty, "1", "1"), 1);
                }
            }
        }

        private List<studyresource> m_resourcedata;
        /// <summary>
        /// 资源文件夹
        /// </summary>
        public List<studyresource> m_ResourceData
        {
            get { return m_resourcedata; }
            set
            {
                m_resourcedata = value;
                list_folder.ItemsSource = m_resourcedata;
            }
        }

        /// <summary>
        /// 当前文件夹的文件，交给 UCDataDetail 显示
        /// </summary>
        public List<studyresourceMore> m_ResourceDetailData
        {
            // The files are kept only in the detail control, so getting and setting both go
            // through its DetaiList.
            get { return uCDataDetail1.DetaiList; }
            set
            {
                uCDataDetail1.DetaiList = value;
                // After files are shown, only setting m_Type to 0 brings the folder list back.
                list_folder.Visibility = Visibility.Hidden;
                uCDataDetail1.Visibility = Visibility.Visible;
            }
        }
        #endregion

        public UCData()
        {
            InitializeComponent();
            // Subscribed once in the constructor, so the detail control's events are relayed for
            // the control's whole life.
            uCDataDetail1.loadresourcedetail += new LoadResourceDetail(loadresourcedetail);
            uCDataDetail1.downloadfiledetail += new DownLoadFileDetail(downloadfiledetail);
            this.Loaded += new RoutedEventHandler(UserControl_Loaded);
        }

        /// <summary>
        /// 窗口打开时已显示（课程章节的“教学资源”）：加载资源文件夹列表
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // An instance hidden at load time requests nothing until its host sets m_Type to 0.
            if (Visibility == Visibility.Visible)
                m_Type = 0;
        }

        /// <summary>
        /// 成功的返回交给 loadresource；失败时提示，token 失效（1005）时关闭程序
        /// </summary>
        private void returnData(baseinfo ret, int type)
        {
            // IsSuccess runs before the handler check, so its failure handling happens even when
            // nobody is subscribed; a success with no subscriber is dropped.
            if (FrmMessage.IsSuccess(ret) && loadres != null)
                loadres(ret.Msg, type);
        }

        private void list_folder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            studyresource folder = list_folder.SelectedItem as studyresource;
            if (folder == null)
                return;
            // Clearing the selection lets the same folder be chosen again; the clearing raises
            // this handler once more with no selection, which the null check above ends.
            list_folder.SelectedItem = null;
            // The detail control is told which folder it shows before the request is sent.
            uCDataDetail1.file_pid = folder.ID;
            returnData(Service.get_ResourceList(@global.G_token, folder.ID.ToString(), string.Empty, "1", "1"), 2);
        }

        /// <summary>
        /// 文件夹内的查询结果即该文件夹的文件
        /// </summary>
        private void loadresourcedetail(string retString, int type)
        {
            // The detail control's type is ignored and always sent as 2, so the host treats the
            // reply as a folder's files.
            if (loadres != null)
                loadres(retString, 2);
        }

        private void downloadfiledetail(string url, string path, int type)
        {
            // Passed on unchanged, type included.
            if (downfile != null)
                downfile(url, path, type);
        }
    }
}
