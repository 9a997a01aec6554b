/*
 * Shows one page of books from the current category's Lib_Arr, a list of groups in which each
 * group is one page, and raises showBook with a book's ID when it is clicked. Setting
 * m_TeachingInfo or NowPage rebuilds the page through showPage. showPage clamps the page index
 * into range and passes the group with global.G_Oss_Url to ComMethod.saveImgToLocal. It then reads
 * each cover from the path ComMethod.getBookImgPath gives. A click stores the page in
 * global.G_PageNum before raising the event, so a caller can later restore NowPage from it.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common;

namespace UCCourse
{
    /// <summary>
    /// 课程页：当前课程分类的一页教材（封面、名称），可翻页；点击教材打开其课件
    /// </summary>
    public partial class UCCourse : UserControl
    {
        #region 属性设置
        /// <summary>
        /// Backing delegate for showBook; it is null while nobody subscribes, so the click handler
        /// checks it before calling.
        /// </summary>
        private ShowBooKDetail showbook;

        /// <summary>
        /// 点击教材，参数为教材 ID
        /// </summary>
        public event ShowBooKDetail showBook
        {
            add
            {
                showbook += value;
            }
            remove
            {
                showbook -= value;
            }
        }

        /// <summary>
        /// 0 首页，1 师训
        /// </summary>
        public int m_Type { get; set; }

        private licate m_teachinginfo;
        /// <summary>
        /// 当前课程分类，同时保存在 global.G_Teachinfo
        /// </summary>
        public licate m_TeachingInfo
        {
            get { return m_teachinginfo; }
            set
            {
                m_teachinginfo = value;
                // The page index is not reset here, so a page number left from an earlier category
                // is clamped by showPage.
                @global.G_Teachinfo = value;
                showPage();
            }
        }

        /// <summary>
        /// showPage may overwrite this field directly, without the setter, when it falls outside
        /// the current groups.
        /// </summary>
        private int nowpage = 0;
        /// <summary>
        /// 当前页（Lib_Arr 的第几组）；打开教材时保存在 global.G_PageNum，供返回时恢复
        /// </summary>
        public int NowPage
        {
            get { return nowpage; }
            set
            {
                nowpage = value;
                showPage();
            }
        }
        #endregion

        public UCCourse()
        {
            InitializeComponent();
        }

        private void showPage()
        {
            // Clearing first means a null or empty category leaves the panel empty.
            panel_books.Children.Clear();
            List<List<teachbookall>> groups = m_teachinginfo == null ? null : m_teachinginfo.Lib_Arr;
            // Paging buttons appear only with two or more groups: one group, none or null hide
            // both.
            btn_prev.Visibility = btn_next.Visibility = groups != null && groups.Count > 1 ? Visibility.Visible : Visibility.Hidden;
            if (groups == null || groups.Count == 0)
                return;
            // The index is clamped to the range from zero to Count minus one, for example 5
            // becomes 2 with three groups and -1 becomes 0; Count is known to be at least 1 here.
            if (nowpage >= groups.Count)
                nowpage = groups.Count - 1;
            if (nowpage < 0)
                nowpage = 0;
            ComMethod.saveImgToLocal(@global.G_Oss_Url, groups[nowpage]);
            foreach (teachbookall book in groups[nowpage])
            {
                // Tag carries the book ID back to the click handler, and the transparent
                // background makes the whole panel clickable, not only the image and text.
                StackPanel sp = new StackPanel { Margin = new Thickness(20), Cursor = Cursors.Hand, Tag = book.ID, Background = Brushes.Transparent };
                Image img = new Image { Height = 240, Stretch = Stretch.Uniform };
                string path = ComMethod.getBookImgPath(book);
                // A missing cover leaves the image empty but still 240 high, so the layout stays
                // even.
                if (File.Exists(path))
                    img.Source = PubMethod.getImageSourceByPath(path);
                sp.Children.Add(img);
                sp.Children.Add(new TextBlock { Text = book.Lib_Name, FontSize = 22, TextAlignment = TextAlignment.Center, TextWrapping = TextWrapping.Wrap });
                sp.MouseLeftButtonDown += new MouseButtonEventHandler(book_MouseLeftButtonDown);
                panel_books.Children.Add(sp);
            }
        }

        private void book_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            @global.G_PageNum = nowpage;
            if (showbook != null)
                showbook((string)((StackPanel)sender).Tag);
        }

        private void btn_prev_Click(object sender, RoutedEventArgs e)
        {
            // Assigning NowPage rather than the field also redraws the page.
            if (nowpage > 0)
                NowPage = nowpage - 1;
        }

        private void btn_next_Click(object sender, RoutedEventArgs e)
        {
            if (m_teachinginfo != null && nowpage < m_teachinginfo.Lib_Arr.Count - 1)
                NowPage = nowpage + 1;
        }
    }
}
