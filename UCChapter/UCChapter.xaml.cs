/*
 * Builds one row per lesson with its name and an Open or Download button, and raises showppt when
 * a button is clicked; opening or downloading is left to the handlers. Lib_id, m_LesAll and Lesid
 * each rebuild all rows when set, so any setting order ends in the same list, though rows built
 * before Lib_id is set look in a folder with no book ID.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace UCChapter
{
    /// <summary>
    /// 打开（type "1"）或下载（type "2"）一个课件：文件名、Oss_Url 下的路径、版本、课件 ID
    /// </summary>
    public delegate void ShowPPT(string coursename, string pptpath, string type, string version, string id);

    /// <summary>
    /// 一本教材的课件列表：本地 config.ini 中没有该课件或版本不同时“下载”，否则“打开”
    /// </summary>
    public partial class UCChapter : UserControl
    {
        #region 属性设置
        private ShowPPT ppt;

        /// <summary>
        /// Handlers are kept in ppt; a click with none attached does nothing.
        /// </summary>
        public event ShowPPT showppt
        {
            add
            {
                ppt += value;
            }
            remove
            {
                ppt -= value;
            }
        }

        private string lib_id;
        /// <summary>
        /// 教材 ID
        /// </summary>
        public string Lib_id
        {
            get { return lib_id; }
            set
            {
                lib_id = value;
                // Rebuilds because the config.ini path depends on the book ID.
                showLessons();
            }
        }

        /// <summary>
        /// 教材名称
        /// </summary>
        public string Lib_Name
        {
            get { return (string)lb_title.Content; }
            set { lb_title.Content = value; }
        }

        public string Oss_Url { get; set; }

        private List<lesson> m_lesall;
        public List<lesson> m_LesAll
        {
            get { return m_lesall; }
            set
            {
                m_lesall = value;
                // null clears the rows.
                showLessons();
            }
        }

        private string lesid;
        /// <summary>
        /// 刚下载完的课件 ID：该课件改为“打开”
        /// </summary>
        public string Lesid
        {
            get { return lesid; }
            set
            {
                lesid = value;
                // Rebuilds every row from config.ini, so a lesson whose version was just recorded
                // shows Open.
                showLessons();
            }
        }
        #endregion

        public UCChapter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// "1" 打开：本地 config.ini（pptfile 或 zipfile\教材ID\config.ini，[version] 节）记录的版本与课件相同；否则 "2" 下载
        /// </summary>
        private string getType(lesson les)
        {
            // Any File_Name containing ".zip" uses zipfile; a null name uses pptfile.
            string folder = les.File_Name != null && les.File_Name.IndexOf(".zip") != -1 ? "zipfile" : "pptfile";
            string config = Path.Combine(ComMethod.basePath, folder, lib_id ?? string.Empty, "config.ini");
            // Example: book 12, lesson 7, Version "3" reads key 7 of [version] in
            // ...\12\config.ini; "3" gives "1", anything else, a missing file or key included,
            // gives "2".
            return ComMethod.IniReadValue("version", les.ID, config) == les.Version ? "1" : "2";
        }

        private void showLessons()
        {
            panel_lessons.Children.Clear();
            if (m_lesall == null)
                return;
            foreach (lesson les in m_lesall)
            {
                string type = getType(les);
                DockPanel row = new DockPanel { Margin = new Thickness(0, 6, 0, 6) };
                // Tag carries the lesson and CommandParameter the type decided now, for btn_Click.
                Button btn = new Button { Content = type == "1" ? "打开" : "下载", FontSize = 22, Width = 140, Padding = new Thickness(10, 4, 10, 4), Tag = les, CommandParameter = type };
                btn.Click += new RoutedEventHandler(btn_Click);
                // Docked right before the name is added, so the name fills the remaining width.
                DockPanel.SetDock(btn, Dock.Right);
                row.Children.Add(btn);
                row.Children.Add(new TextBlock { Text = les.Les_Name, FontSize = 24, VerticalAlignment = VerticalAlignment.Center });
                panel_lessons.Children.Add(row);
            }
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            lesson les = (lesson)btn.Tag;
            // Sends the type from the last rebuild, not a fresh config.ini check.
            if (ppt != null)
                ppt(les.File_Name, les.File_Path, (string)btn.CommandParameter, les.Version, les.ID);
        }
    }
}
